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
    }
}
