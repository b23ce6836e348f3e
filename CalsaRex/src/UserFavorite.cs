/*
 * Serializable record that pairs a user with one account, identified by its AccountID together
 * with an AccountType string.
 */
using System.Runtime.Serialization;

namespace CalsaRex
{
    [DataContractAttribute]
    public class UserFavorite
    {
        [DataMemberAttribute]
        public int ID { get; set; }
        [DataMemberAttribute]
        public int UserID { get; set; }
        [DataMemberAttribute]
        public int AccountID { get; set; }
        [DataMemberAttribute]
        public string AccountType { get; set; }

    }
}
