/*
 * Data contract row that stores an access token together with its secret, along with the owning
 * UserID, a display title and a service identifier.
 */
using System.Runtime.Serialization;

namespace CalsaRex
{
	[DataContractAttribute]
    public class SmugmugDBAccount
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
