/*
 * Data contract row for an account that keeps a single access token, with no refresh token or
 * secret, plus title, user and service IDs.
 */
using System.Runtime.Serialization;

namespace CalsaRex
{
    [DataContractAttribute]
    public class VKDBAccount
    {
        [DataMemberAttribute]
        public int ID { get; set; }
        [DataMemberAttribute]
        public string AccessToken { get; set; }
        [DataMemberAttribute]
        public string Title { get; set; }
        [DataMemberAttribute]
        public int UserID { get; set; }
        [DataMemberAttribute]
        public string ServiceID { get; set; }
    }
}
