/*
 * Carry the data of a transfer's events: the file count so far during discovery, an item's old and
 * new state, and a progress signal whose listeners read the current figures from the Transfer
 * itself.
 */
using System;
using BelriDor.Models;

namespace BelriDor.Base.Transfers
{
    /// <summary>
    /// Raised each time discovery adds a file; FilesCount is the count so far.
    /// </summary>
    public class TransferItemsDiscoveredEventArgs : EventArgs
    {
        public TransferItemsDiscoveredEventArgs(Transfer transfer, long filesCount)
        {
            Transfer = transfer;
            FilesCount = filesCount;
        }

        public Transfer Transfer { get; }

        public long FilesCount { get; }
    }

    public class TransferItemStateChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Transfer raises this under its item lock, so one item's successive events chain each
        /// OldState to the previous NewState without interleaving.
        /// </summary>
        public TransferItemStateChangedEventArgs(FileEntryBase item, ItemTransferState newState, ItemTransferState oldState)
        {
            Item = item;
            NewState = newState;
            OldState = oldState;
        }

        public FileEntryBase Item { get; }

        public ItemTransferState NewState { get; }

        public ItemTransferState OldState { get; }
    }

    public class TransferProgressUpdatedEventArgs : EventArgs
    {
        public TransferProgressUpdatedEventArgs(Transfer transfer)
        {
            Transfer = transfer;
        }

        public Transfer Transfer { get; }
    }
}
