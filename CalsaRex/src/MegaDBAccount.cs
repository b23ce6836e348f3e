/*
 * Data contract for one stored Mega account. Like FtpDBAccount it is authenticated by a Username
 * and Password rather than tokens, with a Title, a ServiceID and the owning UserID.
 */
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace CalsaRex
{
    [DataContract]
    public class MegaDBAccount
    {
        [DataMember]
        public int ID { get; set; }

        [DataMember]
        public string Username { get; set; }
        
        [DataMember]
        public string Password { get; set; }
        
        [DataMember]
        public string Title { get; set; }
        
        [DataMember]
        public int UserID { get; set; }
        
        [DataMember]
        public string ServiceID { get; set; }

    }
}
