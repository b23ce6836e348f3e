/*
 * Data contract for one stored OneDriveBiz account. It has the same token, Title, ServiceID and
 * UserID members as OneDriveDBAccount, plus Domain and Username strings stored with the account.
 */
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace CalsaRex
{
    [DataContract]
    public class OneDriveBizDBAccount
    {
        [DataMember]
        public int ID { get; set; }

        [DataMember]
        public int UserID { get; set; }

        [DataMember]
        public string Title { get; set; }

        [DataMember]
        public string Domain { get; set; }

        [DataMember]
        public string Username { get; set; }

        [DataMember]
        public string RefreshToken { get; set; }
        
        [DataMember]
        public string ServiceID { get; set; }
        
        [DataMember]
        public string AccessToken { get; set; }

    }
}
