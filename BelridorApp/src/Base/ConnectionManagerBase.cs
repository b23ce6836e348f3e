using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using BelriDor.Models;
using BelriDor.ViewModels;
using NLog;

namespace BelriDor.Base
{
    /// <summary>
    /// Browsing and changing one account's storage: each change is made on the storage by the
    /// provider's override, then stored in the account's cache, which raises the cache events the
    /// browsers follow. Operations a provider does not override are not supported.
    /// </summary>
    public abstract class ConnectionManagerBase
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        protected ConnectionManagerBase(AccountBase account)
        {
            Account = account;
        }

        protected AccountBase Account { get; }

        #region Browsing

        public virtual BrowserItemViewModel ToFileEntryViewModel(FileEntryBase entry)
        {
            return new StorageContentItemViewModel(entry);
        }

        public BrowserItemViewModel GetStorageRootFolder()
        {
            return ToFileEntryViewModel(Account.Api.GetRootFolder());
        }

        /// <summary>
        /// Extra folders shown under the root (e.g. shared items); none by default.
        /// </summary>
        public virtual IEnumerable<BrowserItemViewModel> GetStorageSpecialFolders()
        {
            return Enumerable.Empty<BrowserItemViewModel>();
        }

        /// <summary>
        /// Lists the folder on the storage and stores the listing in the cache, which gives the
        /// entries their FullName.
        /// </summary>
        public List<FileEntryBase> GetFolderContent(FileEntryBase folder)
        {
            var content = LoadFolderContent(folder);
            Account.Cache.SetFolderContent(folder, content);
            return content;
        }

        /// <summary>
        /// Looks the path up in the cache; null when it is not cached.
        /// </summary>
        public virtual FileEntryBase GetItemByPath(string path, bool isDirectory = true)
        {
            return Account.Cache.GetItemByPath(path, isDirectory);
        }

        public void RefreshQuota()
        {
            Account.Quota = LoadQuota();
        }

        public virtual string GetShareLink(FileEntryBase item)
        {
            throw NotSupported("share links");
        }

        #endregion

        #region Changes

        public FileEntryBase CreateDirectory(string name, FileEntryBase parent)
        {
            var directory = CreateDirectoryOnStorage(name, parent);
            Account.Cache.Add(parent, directory);
            return directory;
        }

        public void Remove(FileEntryBase item)
        {
            RemoveFromStorage(item);
            Account.Cache.Remove(item.ItemId);
        }

        public void Rename(FileEntryBase item, string newName)
        {
            var newFullName = CommonHelper.PathCombine(CommonHelper.GetParent(item.FullName), newName);
            RenameOnStorage(item, newName);
            Account.Cache.Rename(item, newFullName);
        }

        #endregion

        #region Search

        /// <summary>
        /// Search done by the storage itself; used when Api.SupportSearch is true.
        /// </summary>
        public virtual IEnumerable<BrowserItemViewModel> SearchNatively(string regex)
        {
            throw NotSupported("search");
        }

        /// <summary>
        /// Lists every folder under root and adds the entries whose name matches the regular
        /// expression (case-insensitive) to results on the UI thread. A folder that cannot be
        /// listed is skipped; cancellation is checked before each folder.
        /// </summary>
        public void SearchRecursively(FileEntryBase root, string regex,
            ObservableCollection<BrowserItemViewModel> results, CancellationToken cancellationToken)
        {
            var pattern = new Regex(regex, RegexOptions.IgnoreCase);
            var folders = new Queue<FileEntryBase>();
            folders.Enqueue(root);
            while (folders.Count > 0)
            {
                cancellationToken.ThrowIfCancellationRequested();
                var folder = folders.Dequeue();
                List<FileEntryBase> content;
                try
                {
                    content = GetFolderContent(folder);
                }
                catch (Exception ex)
                {
                    Logger.Warn(ex, "Search skips {0}", folder.FullName);
                    continue;
                }

                foreach (var item in content)
                {
                    if (pattern.IsMatch(item.Name))
                    {
                        var found = ToFileEntryViewModel(item);
                        CommonHelper.Invoke(() => results.Add(found));
                    }

                    if (item.IsDirectory)
                        folders.Enqueue(item);
                }
            }
        }

        #endregion

        #region Storage operations (provider overrides)

        protected virtual List<FileEntryBase> LoadFolderContent(FileEntryBase folder)
        {
            throw NotSupported("folder listing");
        }

        protected virtual FileEntryBase CreateDirectoryOnStorage(string name, FileEntryBase parent)
        {
            throw NotSupported("creating folders");
        }

        protected virtual void RemoveFromStorage(FileEntryBase item)
        {
            throw NotSupported("removing items");
        }

        /// <summary>
        /// Renames on the storage and updates the item's ID if the storage changes it.
        /// </summary>
        protected virtual void RenameOnStorage(FileEntryBase item, string newName)
        {
            throw NotSupported("renaming");
        }

        protected virtual StorageQuota LoadQuota()
        {
            throw NotSupported("quota");
        }

        private NotSupportedException NotSupported(string operation)
        {
            return new NotSupportedException($"{Account.ProviderDisplayName} does not support {operation}");
        }

        #endregion
    }
}
