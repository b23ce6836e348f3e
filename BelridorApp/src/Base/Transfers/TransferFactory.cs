using System.Collections.Generic;
using BelriDor.Models;

namespace BelriDor.Base.Transfers
{
    public static class TransferFactory
    {
        /// <summary>
        /// Transfers one file to the destination and waits for it; with a WallPostEntry of a
        /// social account as destination, this posts the file with the entry's message. Null when
        /// the transfer does not complete.
        /// </summary>
        public static Transfer Start(FileEntryBase source, FileEntryBase destination)
        {
            var transfer = new Transfer(new List<FileEntryBase> { source }, destination, TransferType.Copy);
            transfer.Start();
            return transfer.State == TransferState.Completed ? transfer : null;
        }
    }
}
