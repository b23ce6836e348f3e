/*
 * Serializable record made only of integer keys, with no text or dates of its own.
 */
using System.Runtime.Serialization;

namespace CalsaRex
{
    [DataContractAttribute]
    public class Referal
    {
        [DataMemberAttribute]
        public int Id { get; set; }
        [DataMemberAttribute]
        public int UserId { get; set; }
        [DataMemberAttribute]
        public int MaterId { get; set; }
    }
}
