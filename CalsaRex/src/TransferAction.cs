/*
 * TaskAction subtype that describes a source account and a destination account, each by type and
 * ID, with a folder on each side and a Files value.
 */
using System.Runtime.Serialization;

namespace CalsaRex
{
	[DataContractAttribute]
    public class TransferAction : TaskAction
    {
        [DataMemberAttribute]
        public string FromAccountType { get; set; }
        [DataMemberAttribute]
        public string ToAccountType { get; set; }
        [DataMemberAttribute]
        public int FromAccountID { get; set; }
        [DataMemberAttribute]
        public int ToAccountID { get; set; }
        /// <summary>
        /// Files is one string rather than a collection.
        /// </summary>
        [DataMemberAttribute]
        public string Files { get; set; }
        [DataMemberAttribute]
        public string ToFolder { get; set; }
        [DataMemberAttribute]
        public string FromFolder { get; set; }
    }
}
