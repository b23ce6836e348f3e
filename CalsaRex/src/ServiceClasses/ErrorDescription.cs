/*
 * Serializable wrapper around a single public description string field.
 */
using System.Runtime.Serialization;

namespace CalsaRex.ServiceClasses
{
    [DataContractAttribute]
    public class ErrorDescription
    {
        [DataMember]
        public string Description;
    }
}
