/*
 * Data contract for one stored GoogleDrive account: a RefreshToken and AccessToken pair tied to
 * UserID, a Title, a ServiceID and a RootFolderID string kept with the account.
 */
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace CalsaRex
{
    [DataContract]
    public class GoogleDriveDBAccount
    {
        [DataMember]
        public int ID { get; set; }

        [DataMember]
        public int UserID { get; set; }

        [DataMember]
        public string RefreshToken { get; set; }
        
        [DataMember]
        public string Title { get; set; }

        [DataMember]
        public string ServiceID { get; set; }

        [DataMember]
        public string AccessToken { get; set; }

        [DataMember]
        public string RootFolderID { get; set; }
    }
}
