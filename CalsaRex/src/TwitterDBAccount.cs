/*
 * Token-and-secret account record with the same members as SmugmugDBAccount; the two are separate
 * types, so a change to one does not carry over to the other.
 */
using System.Runtime.Serialization;

namespace CalsaRex
{
	[DataContractAttribute]
    public class TwitterDBAccount
    {
        [DataMemberAttribute]
        public int ID { get; set; }
        [DataMemberAttribute]
        public string AccessToken { get; set; }
        [DataMemberAttribute]
        public string AccessTokenSecret { get; set; }
        [DataMemberAttribute]
        public string Title { get; set; }
        [DataMemberAttribute]
        public int UserID { get; set; }
        [DataMemberAttribute]
        public string ServiceID { get; set; }
    }
}
