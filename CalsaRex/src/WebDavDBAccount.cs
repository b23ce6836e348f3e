/*
 * Data contract row for an account reached through a server name, a user name, a password and an
 * integer AuthType; unlike the token records, it has no ServiceID.
 */
using System.Runtime.Serialization;

namespace CalsaRex
{
    [DataContractAttribute]
    public class WebDavDBAccount
    {
        [DataMemberAttribute]
        public int ID { get; set; }
        [DataMemberAttribute]
        public int UserID { get; set; }
        [DataMemberAttribute]
        public string Title { get; set; }
        [DataMemberAttribute]
        public string ServerName { get; set; }
        [DataMemberAttribute]
        public string UserName { get; set; }
        /// <summary>
        /// Password is a DataMember, so it is written out whenever the object is serialized.
        /// </summary>
        [DataMemberAttribute]
        public string Password { get; set; }
        [DataMemberAttribute]
        public int AuthType { get; set; }
    }
}
