/*
 * Serializable release record with version text, a change text, a link and an integer Test value;
 * its Date is nullable, so a release can have no date.
 */
using System;
using System.Runtime.Serialization;

namespace CalsaRex
{
    [DataContractAttribute]
    public class Update
    {
        [DataMemberAttribute]
        public int ID { get; set; }
        [DataMemberAttribute]
        public string VersionNumber { get; set; }
        [DataMemberAttribute]
        public string Changes { get; set; }
        [DataMemberAttribute]
        public string UrlLink { get; set; }
        [DataMemberAttribute]
        public DateTime? Date { get; set; }
        [DataMemberAttribute]
        public int Test { get; set; }

    }
}
