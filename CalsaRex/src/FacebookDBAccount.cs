/*
 * Data contract for one stored Facebook account. It holds a single AccessToken with no secret or
 * refresh token, plus a Title, a ServiceID and the owning UserID.
 */
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace CalsaRex
{
    [DataContract]
    public class FacebookDBAccount
    {
        [DataMember]
        public int ID { get; set; }

        [DataMember]
        public string AccessToken { get; set; }

        [DataMember]
        public string Title { get; set; }

        [DataMember]
        public int UserID { get; set; }

        [DataMember]
        public string ServiceID { get; set; }
    }
}
