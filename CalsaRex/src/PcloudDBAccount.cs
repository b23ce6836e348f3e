/*
 * Data contract record that ties one stored account to a user, with a display title, an access
 * token and a service identifier.
 */
using System.Runtime.Serialization;

namespace CalsaRex
{
	[DataContractAttribute]
    public class PcloudDBAccount
    {
        [DataMemberAttribute]
        public int ID { get; set; }
        [DataMemberAttribute]
        public int UserID { get; set; }
        [DataMemberAttribute]
        public string Title { get; set; }
        [DataMemberAttribute]
        public string AccessToken { get; set; }
        [DataMemberAttribute]
        public string ServiceID { get; set; }
    }
}
