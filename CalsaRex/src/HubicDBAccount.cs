/*
 * Data contract for one stored Hubic account with a RefreshToken and AccessToken. Besides the
 * UserID key it has a virtual User reference, which is also serialized as a DataMember.
 */
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace CalsaRex
{
    [DataContract]
    public class HubicDBAccount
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
        public string AccessToken { get; set; }

        [DataMember]
        public string ServiceID { get; set; }

        [DataMember]
        public virtual User User { get; set; }
    }
}
