/*
 * Data contract for one feedback message: title and content text, the sending UserID, an app
 * version string and a CreationDate timestamp.
 */
using System;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace CalsaRex
{
    [DataContract]
    public class Feedback
    {
        [DataMember]
        public int ID { get; set; }

        [DataMember]
        public System.DateTime CreationDate { get; set; }

        [DataMember]
        public string Title { get; set; }

        [DataMember]
        public string Content { get; set; }

        [DataMember]
        public int UserID { get; set; }

        [DataMember]
        public String AppVersion { get; set; }
    }
}
