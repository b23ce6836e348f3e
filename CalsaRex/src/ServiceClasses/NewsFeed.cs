/*
 * Serializable news entry that pairs an ID and a timestamp with its content text, exchanged
 * through data contracts.
 */
using System;
using System.Runtime.Serialization;

namespace CalsaRex.ServiceClasses
{
    [DataContractAttribute]
    public class NewsFeed
    {
        [DataMemberAttribute]
        public int ID { get; set; }
        [DataMemberAttribute]
        public DateTime Time { get; set; }
        [DataMemberAttribute]
        public string Content { get; set; }
    }
}
