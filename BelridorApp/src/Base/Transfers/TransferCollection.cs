using System.Collections.Generic;
using System.Linq;
using BelriDor.Models;

namespace BelriDor.Base.Transfers
{
    /// <summary>
    /// The items of one source folder (Path; "/" for the selected items) and the destination
    /// folder they go to, known once that folder exists at the destination.
    /// </summary>
    public class TransferCollection
    {
        public TransferCollection(string path, List<FileEntryBase> items)
        {
            Path = path;
            Items = items;
        }

        public string Path { get; }

        public List<FileEntryBase> Items { get; }

        public FileEntryBase DestinationFolder { get; private set; }

        /// <summary>
        /// True while an item still waits to be transferred.
        /// </summary>
        public bool IsUnfinished()
        {
            return Items.Any(i => i.TransferProperties.State == ItemTransferState.Pending);
        }

        public void SetDestinationFolder(FileEntryBase folder)
        {
            DestinationFolder = folder;
        }
    }
}
