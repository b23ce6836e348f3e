/*
 * Data contract for one stored AmazonCloud account owned by UserID, with an access and refresh
 * token pair, a Title and a ServiceID.
 */
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace CalsaRex
{
    [DataContract]
    public class AmazonCloudDBAccount
    {
        [DataMember]
        public int ID { get; set; }

        [DataMember]
        public string Title { get; set; }

        [DataMember]
        public int UserID { get; set; }

        [DataMember]
        public string AccessToken { get; set; }

        [DataMember]
        public string RefreshToken { get; set; }

        [DataMember]
        public string ServiceID { get; set; }

        /// <summary>
        /// MetaUrl and ContentUrl are kept per account next to its tokens.
        /// </summary>
        [DataMember]
        public string MetaUrl { get; set; }

        [DataMember]
        public string ContentUrl { get; set; }
    }
}
