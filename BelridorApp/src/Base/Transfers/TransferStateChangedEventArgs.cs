/*
 * Carries a transfer's state change to event handlers: the transfer plus the state it entered and
 * the one it left.
 */
using System;

namespace BelriDor.Base.Transfers
{
    public class TransferStateChangedEventArgs : EventArgs
    {
        public Transfer Transfer { get; }

        public TransferState NewState { get; }

        public TransferState OldState { get; }

        /// <summary>
        /// Takes the new state before the old one.
        /// </summary>
        public TransferStateChangedEventArgs(Transfer transfer, TransferState newState, TransferState oldState)
        {
            Transfer = transfer;
            NewState = newState;
            OldState = oldState;
        }
    }
}
