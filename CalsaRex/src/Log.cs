/*
 * One log entry: Content text and its Time, owned by UserId. That name's casing differs from the
 * UserID used elsewhere, and it is also the serialized member name.
 */
using System;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace CalsaRex
{
    [DataContract]
    public class Log
    {
        [DataMember]
        public int ID { get; set; }

        [DataMember]
        public System.DateTime Time { get; set; }

        [DataMember]
        public int UserId { get; set; }

        [DataMember]
        public string Content { get; set; }
    }
}
