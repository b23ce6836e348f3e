/*
 * Describes one backup step as a TaskAction: which source account (type name plus ID) and which
 * items to read, and which target account and path to write them to.
 */
using System.Xml.Serialization;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace CalsaRex
{
    [DataContract]
    public class BackupAction : TaskAction
    {
        [DataMember]
        public string FromAccountType { get; set; }

        [DataMember]
        public int FromAccountID { get; set; }

        /// <summary>
        /// ItemList is one string, so the separator used between items is set by whoever builds and
        /// reads it.
        /// </summary>
        [DataMember]
        public string ItemList { get; set; }

        [DataMember]
        public string ToPath { get; set; }
        
        [DataMember]
        public string ToAccountType { get; set; }

        [DataMember]
        public int ToAccountID { get; set; }
    }
}
