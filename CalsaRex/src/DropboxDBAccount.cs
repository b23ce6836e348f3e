/*
 * Data contract for one stored Dropbox account owned by UserID and authenticated by an AccessToken
 * and AccessTokenSecret pair. CopyDBAccount and FlickrDBAccount have the same members.
 */
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace CalsaRex
{
    [DataContract]
    public class DropboxDBAccount
    {
        [DataMember]
        public int ID { get; set; }

        [DataMember]
        public int UserID { get; set; }

        [DataMember]
        public string AccessToken { get; set; }

        [DataMember]
        public string AccessTokenSecret { get; set; }

        [DataMember]
        public string Title { get; set; }

        [DataMember]
        public string ServiceID { get; set; }
    }
}
