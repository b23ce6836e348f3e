/*
 * Data contract for one stored Box account owned by UserID. It keeps both an AuthToken and an
 * AccessToken string, alongside a Title and a ServiceID.
 */
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace CalsaRex
{
    [DataContract]
    public class BoxDBAccount
    {
        [DataMember]
        public int ID { get; set; }

        [DataMember]
        public string Title { get; set; }

        [DataMember]
        public int UserID { get; set; }
        
        [DataMember]
        public string AuthToken { get; set; }

        [DataMember]
        public string ServiceID { get; set; }

        
        [DataMember]
        public string AccessToken { get; set; }

    }
}
