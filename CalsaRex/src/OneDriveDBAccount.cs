/*
 * Data contract for one stored OneDrive account using a RefreshToken and AccessToken pair, tied to
 * UserID with a display Title and a ServiceID. OneDriveBizDBAccount has these members plus two
 * more.
 */
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace CalsaRex
{
    [DataContract]
    public class OneDriveDBAccount
    {
        [DataMember]
        public int ID { get; set; }

        [DataMember]
        public int UserID { get; set; }

        [DataMember]
        public string Title { get; set; }

        [DataMember]
        public string RefreshToken { get; set; }
        
        [DataMember]
        public string ServiceID { get; set; }
        
        [DataMember]
        public string AccessToken { get; set; }

    }
}
