/*
 * Serializable record of one user transaction, with type, status and details as free strings, and
 * a non-nullable Date that is DateTime.MinValue when unset.
 */
using System;
using System.Runtime.Serialization;

namespace CalsaRex
{
    [DataContract]
    public class Transaction
    {
        [DataMemberAttribute]
        public int ID { get; set; }
        [DataMemberAttribute]
        public int UserId { get; set; }
        [DataMemberAttribute]
        public string Type { get; set; }
        [DataMemberAttribute]
        public string Status { get; set; }
        [DataMemberAttribute]
        public DateTime Date { get; set; }
        [DataMemberAttribute]
        public string Details { get; set; }
    }
}
