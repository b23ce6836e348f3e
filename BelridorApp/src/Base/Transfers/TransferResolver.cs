using System;
using BelriDor.Models;

namespace BelriDor.Base.Transfers
{
    /// <summary>
    /// Answers the questions a transfer meets: a file that already exists at the destination, too
    /// little free space there, a folder that cannot be created. The transfer asks from the thread
    /// running Start, one question at a time.
    /// </summary>
    public abstract class TransferResolver
    {
        /// <summary>
        /// Also asked for a folder the storage copies or moves by itself, which cannot be merged.
        /// </summary>
        public abstract FileExistsAction ResolveFileExists(FileEntryBase file);

        /// <summary>
        /// Asked before the transfer becomes active; the checker measures the space again.
        /// </summary>
        public abstract NotEnoughSpaceAction ResolveNotEnoughSpace(FreeSpaceChecker checker, long additionalBytesNeeded);

        /// <summary>
        /// Retry tries to create the folder again.
        /// </summary>
        public abstract FolderCreationErrorAction ResolveFolderCreationError(FileEntryBase folder, Exception exception);
    }
}
