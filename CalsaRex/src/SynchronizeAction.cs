/*
 * TaskAction subtype that names a source and a destination, each as an account type string, an
 * account ID and a path. It serializes polymorphically because TaskAction lists it as a known
 * type.
 */
using System.Runtime.Serialization;

namespace CalsaRex
{
	[DataContractAttribute]
    public class SynchronizeAction : TaskAction
    {
        [DataMemberAttribute]
        public string FromAccountType { get; set; }
        [DataMemberAttribute]
        public int FromAccountID { get; set; }
        [DataMemberAttribute]
        public string FromPath { get; set; }
        [DataMemberAttribute]
        public string ToPath { get; set; }
        [DataMemberAttribute]
        public string ToAccountType { get; set; }
        [DataMemberAttribute]
        public int ToAccountID { get; set; }
    }
}
