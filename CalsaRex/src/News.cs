/*
 * Data contract for one news item: its Content text and the Time attached to it, keyed by ID.
 */
using System;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace CalsaRex
{
    [DataContract]
    public class News
    {
        [DataMember]
        public int ID { get; set; }

        [DataMember]
        public System.DateTime Time { get; set; }

        [DataMember]
        public string Content { get; set; }
    }
}
