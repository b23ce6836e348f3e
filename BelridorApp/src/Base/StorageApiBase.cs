using System;
using System.IO;
using BelriDor.Base.Browser;
using BelriDor.Base.Enums;
using BelriDor.Models;

namespace BelriDor.Base
{
    /// <summary>
    /// Client of one account's storage (AccountBase.Api and TransferApi).
    /// </summary>
    public abstract class StorageApiBase
    {
        protected StorageApiBase(AccountBase account)
        {
            Account = account;
        }

        protected AccountBase Account { get; }

        /// <summary>
        /// Copy the storage can do by itself, without streaming the content.
        /// </summary>
        public virtual TransferSupport CopySupport => TransferSupport.None;

        public virtual TransferSupport MoveSupport => TransferSupport.None;

        /// <summary>
        /// When true, ConnectionManager.SearchNatively is used instead of walking the folders.
        /// </summary>
        public virtual bool SupportSearch => false;

        /// <summary>
        /// An empty entry of this account; providers with their own entry class override it.
        /// </summary>
        public virtual FileEntryBase CreateFileEntry()
        {
            return new FileEntryBase(Account.ID);
        }

        /// <summary>
        /// The account's root "/", named after the account.
        /// </summary>
        public virtual FileEntryBase GetRootFolder()
        {
            var root = CreateFileEntry();
            root.ID = "/";
            root.FullName = "/";
            root.Name = Account.Title;
            root.IsDirectory = true;
            root.Type = StorageEntryType.Root;
            return root;
        }

        /// <summary>
        /// Asked for files whose Size is -1 (unknown).
        /// </summary>
        public abstract long GetFileSize(FileEntryBase file);

        #region Transfers

        /// <summary>
        /// The file's content, read from the start.
        /// </summary>
        public abstract Stream OpenRead(FileEntryBase file);

        /// <summary>
        /// Writes size bytes of content as the file name in folder and returns the new entry,
        /// adding to properties.TransferredBytes as it writes (UploadUri and Tag are free for a
        /// resumable upload). On a social account the folder may be a WallPostEntry: the file is
        /// posted with its Message. Not supported by read-only storages.
        /// </summary>
        public virtual FileEntryBase Upload(Stream content, FileEntryBase folder, string name, long size, TransferProperties properties)
        {
            throw NotSupported("uploading");
        }

        /// <summary>
        /// Copy by the storage itself into a folder of the same account; used as CopySupport allows.
        /// </summary>
        public virtual FileEntryBase Copy(FileEntryBase item, FileEntryBase folder)
        {
            throw NotSupported("copying");
        }

        /// <summary>
        /// Move by the storage itself into a folder of the same account; used as MoveSupport allows.
        /// </summary>
        public virtual FileEntryBase Move(FileEntryBase item, FileEntryBase folder)
        {
            throw NotSupported("moving");
        }

        /// <summary>
        /// Writes the content to the storage's stream, counting the bytes written in
        /// properties.TransferredBytes from 0.
        /// </summary>
        protected static void CopyContent(Stream content, Stream destination, TransferProperties properties)
        {
            properties.TransferredBytes = 0;
            var buffer = new byte[81920];
            int read;
            while ((read = content.Read(buffer, 0, buffer.Length)) > 0)
            {
                destination.Write(buffer, 0, read);
                properties.TransferredBytes += read;
            }
        }

        private NotSupportedException NotSupported(string operation)
        {
            return new NotSupportedException($"{Account.ProviderDisplayName} does not support {operation}");
        }

        #endregion
    }
}
