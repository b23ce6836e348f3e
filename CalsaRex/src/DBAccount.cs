/*
 * Account summary with an ID, a display Title and an integer Type code, but no per-service
 * credentials.
 */
using System;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace CalsaRex
{
    [DataContract]
    public class DBAccount
    {
        [DataMember]
        public int ID { get; set; }

        [DataMember]
        public string Title { get; set; }
        
        [DataMember]
        public int Type { get; set; }
    }
}
