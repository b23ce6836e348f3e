/*
 * Data contract record for a stored account that carries both a refresh token and an access token,
 * alongside the user, title and service identifiers.
 */
using System.Runtime.Serialization;

namespace CalsaRex
{
    [DataContractAttribute]
    public class PicasaDBAccount
    {
        [DataMemberAttribute]
        public int ID { get; set; }
        [DataMemberAttribute]
        public string RefreshToken { get; set; }
        [DataMemberAttribute]
        public int UserID { get; set; }
        [DataMemberAttribute]
        public string Title { get; set; }
        [DataMemberAttribute]
        public string ServiceID { get; set; }
        [DataMemberAttribute]
        public string AccessToken { get; set; }
    }
}
