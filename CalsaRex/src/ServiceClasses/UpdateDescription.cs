/*
 * Serializable pair of a version string and a description string.
 */
using System;
using System.Runtime.Serialization;

namespace CalsaRex.ServiceClasses
{
    [DataContractAttribute]
    public class UpdateDescription
    {
        /// <summary>
        /// The backing fields carry no attributes; the DataMember attributes sit on the properties,
        /// so the serializer reads and writes through their getters and setters.
        /// </summary>
        string _version;
        string _description;
        [DataMemberAttribute]
        public string Version
        {
            get { return _version; }
            set { _version = value; }
        }
        [DataMemberAttribute]
        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }
    }
}
