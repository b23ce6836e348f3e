/*
 * Data contract row that records a key string for a user, with activation and expiration dates;
 * both dates are non-nullable, so unset values default to DateTime.MinValue.
 */
using System;
using System.Runtime.Serialization;

namespace CalsaRex
{
    [DataContractAttribute]
    public class SerialKeysDB
    {
        [DataMemberAttribute]
        public int ID { get; set; }
        [DataMemberAttribute]
        public int UserID { get; set; }
        [DataMemberAttribute]
        public string Key { get; set; }
        [DataMemberAttribute]
        public DateTime ExpirationDate { get; set; }
        [DataMemberAttribute]
        public DateTime ActivationDate { get; set; }
    }
}
