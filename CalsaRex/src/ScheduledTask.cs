/*
 * Serializable description of one scheduled job: it carries a ScheduleID key, a date window and a
 * trigger time, and it keeps its type, settings and status as free-form strings.
 */
using System;
using System.Runtime.Serialization;

namespace CalsaRex
{
    [DataContractAttribute]
    public class ScheduledTask
    {
        [DataMemberAttribute]
        public int ID { get; set; }
        [DataMemberAttribute]
        public int ScheduleID { get; set; }
        [DataMemberAttribute]
        public string Title { get; set; }
        [DataMemberAttribute]
        public bool Enabled { get; set; }
        /// <summary>
        /// These dates are non-nullable, so an unset date serializes as DateTime.MinValue rather
        /// than being left out.
        /// </summary>
        [DataMemberAttribute]
        public DateTime StartDate { get; set; }
        [DataMemberAttribute]
        public DateTime EndDate { get; set; }
        /// <summary>
        /// время срабатывания
        /// </summary>
        [DataMemberAttribute]
        public DateTime TriggerTime { get; set; }
        /// <summary>
        /// TaskType, Setting and TaskStatus are plain strings, so nothing here limits them to a
        /// fixed set of values.
        /// </summary>
        [DataMemberAttribute]
        public string TaskType { get; set; }
        [DataMemberAttribute]
        public string Setting { get; set; }
        [DataMemberAttribute]
        public string TaskStatus { get; set; }
        [DataMemberAttribute]
        public string StatusDescription { get; set; }
    }
}
