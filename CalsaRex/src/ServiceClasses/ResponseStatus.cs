/*
 * Generic response envelope with a status string, an Id, an error message and a Data payload held
 * as a string, so structured results travel as text.
 */
using System.Runtime.Serialization;

namespace CalsaRex.ServiceClasses
{
    [DataContractAttribute]
    public class ResponseStatus
    {
        [DataMemberAttribute]
        public string Status { get; set; }
        [DataMemberAttribute]
        public int Id { get; set; }
        [DataMemberAttribute]
        public string Error { get; set; }
        [DataMemberAttribute]
        public string Data { get; set; }
    }
}
