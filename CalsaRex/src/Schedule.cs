/*
 * Per-user schedule record that holds an integer interval and an on/off flag, serialized through
 * data contracts.
 */
using System.Runtime.Serialization;

namespace CalsaRex
{
    [DataContract]
    public class Schedule
    {
        [DataMember]
        public int ID { get; set; }
        [DataMember]
        public int UserID { get; set; }
        [DataMember]
        public int Interval { get; set; }
        [DataMember]
        public bool Enabled { get; set; }
    }
}
