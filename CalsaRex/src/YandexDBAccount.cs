/*
 * Account record with refresh and access tokens, a title, and user and service IDs, carried in
 * AccountList's Yandex list.
 */
using System.Runtime.Serialization;

namespace CalsaRex
{
    [DataContractAttribute]
    public class YandexDBAccount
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
        public string AccessToken { get; set; }
        [DataMemberAttribute]
        public string ServiceID { get; set; }
    }
}
