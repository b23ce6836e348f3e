/*
 * Data contract row for a stored account that keeps only a refresh token, with no access token
 * field, plus user, title and service identifiers.
 */
using System.Runtime.Serialization;

namespace CalsaRex
{
    [DataContractAttribute]
    public class SkydriveDBAccount
    {
        [DataMemberAttribute]
        public int ID { get; set; }
        [DataMemberAttribute]
        public int UserID { get; set; }
        [DataMemberAttribute]
        public string Title { get; set; }
        [DataMemberAttribute]
        public string RefreshToken { get; set; }
        [DataMemberAttribute]
        public string ServiceID { get; set; }
    }
}
