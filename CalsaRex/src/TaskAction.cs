/*
 * Abstract base for task actions, holding the shared ID, the owning TaskID, descriptive and status
 * texts, and a Setting string.
 */
using System.Runtime.Serialization;

namespace CalsaRex
{
    /// <summary>
    /// These KnownType entries let DataContractSerializer write and read the three subtypes
    /// wherever a TaskAction is expected. A new subtype must be added here, or serializing it
    /// fails.
    /// </summary>
    [KnownType(typeof(TransferAction))]
    [KnownType(typeof(SynchronizeAction))]
    [KnownType(typeof(BackupAction))]
    [DataContractAttribute]
    public abstract class TaskAction
    {
        [DataMemberAttribute]
        public int ID { get; set; }
        [DataMemberAttribute]
        public int TaskID { get; set; }
        [DataMemberAttribute]
        public string Description { get; set; }
        [DataMemberAttribute]
        public string Status { get; set; }
        [DataMemberAttribute]
        public string StatusDescription { get; set; }
        [DataMemberAttribute]
        public string Setting { get; set; }
        [DataMemberAttribute]
        public string Name { get; set; }
    }
}
