/*
 * Data contract for one stored FTP account, authenticated by server, port, user name and password
 * instead of tokens. SecurityMode is free text.
 */
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace CalsaRex
{
    [DataContract]
    public class FtpDBAccount
    {
        [DataMember]
        public int ID { get; set; }

        [DataMember]
        public int UserID { get; set; }

        [DataMember]
        public string Title{ get; set; }

        [DataMember]
        public string Server { get; set; }

        /// <summary>
        /// Port is a plain int with no check here, so 0 or values above 65535 pass through.
        /// </summary>
        [DataMember]
        public int Port { get; set; }

        [DataMember]
        public string UserName { get; set; }

        [DataMember]
        public string Password { get; set; }

        [DataMember]
        public string SecurityMode{ get; set; }
    }
}
