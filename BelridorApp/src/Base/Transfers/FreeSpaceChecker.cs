using System;
using System.IO;
using System.Linq;
using BelriDor.Base.Storage;

namespace BelriDor.Base.Transfers
{
    /// <summary>
    /// Compares the bytes a transfer still has to write with the free space at its destination:
    /// the drive holding the folder for the local disks, the account's quota otherwise.
    /// </summary>
    public class FreeSpaceChecker
    {
        private readonly Transfer _transfer;

        public FreeSpaceChecker(Transfer transfer)
        {
            _transfer = transfer;
        }

        /// <summary>
        /// 0 when the remaining bytes fit.
        /// </summary>
        public long GetAmountOfAdditionalBytesNeeded()
        {
            var needed = _transfer.TotalSize - _transfer.TransferredBytes;
            var free = GetFreeSpace();
            return needed > free ? needed - free : 0;
        }

        private long GetFreeSpace()
        {
            var account = _transfer.DestinationAccount;
            if (account.ID == LocalAccount.LocalAccountId)
            {
                // The drive whose root is the longest start of the folder's path.
                var path = _transfer.DestinationFolder.ID;
                return DriveInfo.GetDrives()
                    .Where(d => d.IsReady && path.StartsWith(d.RootDirectory.FullName, StringComparison.OrdinalIgnoreCase))
                    .OrderByDescending(d => d.RootDirectory.FullName.Length)
                    .First().AvailableFreeSpace;
            }

            try
            {
                account.ConnectionManager.RefreshQuota();
            }
            catch (NotSupportedException)
            {
                // A storage that reports no quota is not checked.
                return long.MaxValue;
            }

            return account.Quota.FreeSpace;
        }
    }
}
