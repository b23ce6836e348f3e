/*
 * Event data for cache changes, each naming an account id and the path of the folder whose listing
 * changed. For the item events, that folder is the parent of the item's FullName. ContentUpdated
 * names the folder itself and carries its whole new listing.
 */
using System;
using System.Collections.Generic;
using BelriDor.Models;

namespace BelriDor.Base.Cache
{
    /// <summary>
    /// Names the account and the folder whose shown content changed.
    /// </summary>
    public abstract class CacheEventArgs : EventArgs
    {
        protected CacheEventArgs(int accountId, string folderPath)
        {
            AccountId = accountId;
            FolderPath = folderPath;
        }

        public int AccountId { get; }

        public string FolderPath { get; }
    }

    public class ContentUpdatedEventArgs : CacheEventArgs
    {
        public ContentUpdatedEventArgs(FileEntryBase folder, List<FileEntryBase> content)
            : base(folder.AccountId, folder.FullName)
        {
            Content = content;
        }

        public List<FileEntryBase> Content { get; }
    }

    public class ItemAddedEventArgs : CacheEventArgs
    {
        public ItemAddedEventArgs(FileEntryBase item)
            : base(item.AccountId, CommonHelper.GetParent(item.FullName))
        {
            Item = item;
        }

        public FileEntryBase Item { get; }
    }

    public class ItemRemovedEventArgs : CacheEventArgs
    {
        public ItemRemovedEventArgs(FileEntryBase item)
            : base(item.AccountId, CommonHelper.GetParent(item.FullName))
        {
            Item = item;
        }

        public FileEntryBase Item { get; }
    }

    public class ItemUpdatedEventArgs : CacheEventArgs
    {
        /// <summary>
        /// FolderPath comes from the new FullName, so after a move between folders the old parent
        /// can be found only through OldFullName.
        /// </summary>
        public ItemUpdatedEventArgs(string oldFullName, FileEntryBase item)
            : base(item.AccountId, CommonHelper.GetParent(item.FullName))
        {
            OldFullName = oldFullName;
            Item = item;
        }

        public string OldFullName { get; }

        public FileEntryBase Item { get; }
    }
}
