/*
 * Data contract for one stored Evernote account. Like DropboxDBAccount it has a token and secret
 * pair, and it adds a NoteStoreUrl string, all tied to the owning UserID.
 */
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace CalsaRex
{
    [DataContract]
    public class EvernoteDBAccount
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
        public string NoteStoreUrl { get; set; }

        [DataMember]
        public string ServiceID { get; set; }
    }
}
