/*
 * Data contract for one stored AmazonS3 account. It holds a key pair (AccessKey and
 * SecretAccessKey) rather than tokens, plus a Title, a ServiceID and the owning UserID.
 */
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace CalsaRex
{
    [DataContract]
    public class AmazonS3DBAccounts
    {
        [DataMember]
        public int ID { get; set; }

        [DataMember]
        public string AccessKey { get; set; }
        
        [DataMember]
        public string SecretAccessKey { get; set; }
        
        [DataMember]
        public string Title { get; set; }
        
        [DataMember]
        public int UserID { get; set; }
        
        [DataMember]
        public string ServiceID { get; set; }
    }
}
