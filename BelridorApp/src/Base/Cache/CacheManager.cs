/*
 * Keeps a per-account cache of file and folder entries in two LiteDB collections: the entries, and
 * the time each folder's listing was last loaded. Entries link to their folder by ParentItemId and
 * are found by ItemId or by slash-separated FullName. Each write (add, remove, rename, replace a
 * folder's content) takes one lock, updates the collection, then raises an event through
 * CommonHelper.CallEventHandlersAsync; reads take no lock. The events are static, so subscribers
 * hear changes from every account's CacheManager.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using BelriDor.Base.Storage;
using BelriDor.Models;

namespace BelriDor.Base.Cache
{
	public sealed class CacheManager
	{
		public static event EventHandler<ContentUpdatedEventArgs> ContentUpdated;
		public static event EventHandler<ItemAddedEventArgs> ItemAdded;
		public static event EventHandler<ItemRemovedEventArgs> ItemRemoved;
		public static event EventHandler<ItemUpdatedEventArgs> ItemUpdated;
		private const double ContentOutDateTimeInMinues = 1.00d;
		private readonly AccountBase _account;
		private readonly LiteDB.ILiteCollection<FileEntryBase> _cache;
		private readonly LiteDB.ILiteCollection<ContentLoadTime> _loadTimes;
		private readonly object _syncLock = new object();

		public CacheManager(AccountBase account)
		{
			_account = account;
			_cache = Db.GetCacheDatabase(account.ID).GetCollection<FileEntryBase>("Content");
			_loadTimes = Db.GetCacheDatabase(account.ID).GetCollection<ContentLoadTime>("ContentLoadTime");
			// Indexes back the child lookups below, which all filter by ParentItemId and often by
			// IsDirectory.
			_cache.EnsureIndex(c => c.ParentItemId);
			_cache.EnsureIndex(c => c.IsDirectory);
		}

		public void Add(FileEntryBase parent, FileEntryBase item)
		{
			lock (_syncLock)
			{
				// FullName is derived from the parent, and Upsert makes re-adding an existing
				// entry replace it.
				item.FullName = CommonHelper.PathCombine(parent.FullName, item.Name);
				_cache.Upsert(item);
				OnItemAdded(item);
			}
		}

		/// <summary>
		/// Sorted by IsDirectory
		/// </summary>
		public IEnumerable<FileEntryBase> GetContent(FileEntryBase directory)
		{
			// Ordering by a bool descending puts directories (true) before files.
			return _cache.Find(c => c.ParentItemId == directory.ItemId).OrderByDescending(c => c.IsDirectory);
		}

		public FileEntryBase GetItemByPath(string path, bool isDirectory)
		{
			if (path == "/")
			{
				// The root comes from the account's API, not the cache.
				return _account.Api.GetRootFolder();
			}

			// Lookup only matches entries whose ItemId is the MD5 hash of this path.
			var id = CommonHelper.CalculateMd5Hash(path);
			return _cache.FindOne(c => c.ItemId == id && c.IsDirectory == isDirectory);
		}

		public IEnumerable<FileEntryBase> GetSubFolders(FileEntryBase directory)
		{
			return _cache.Find(c => c.ParentItemId == directory.ItemId && c.IsDirectory);
		}

		public bool HasContent(FileEntryBase item)
		{
			return _cache.FindOne(c => c.ParentItemId == item.ItemId) != null;
		}

		public bool HasRecentContent(FileEntryBase folder)
		{
			if (folder.AccountId == LocalAccount.LocalAccountId)
			{
				return false;
			}

			// The load time is looked up by folder.ID, while content is matched by ItemId.
			var contentLoadTime = _loadTimes.FindOne(c => c.FolderId == folder.ID);
			if (contentLoadTime == null)
			{
				return false;
			}

			if (HasContent(folder)) // is any item exists
			{
				// check out dated
				return (DateTime.Now - contentLoadTime.Time).TotalMinutes < ContentOutDateTimeInMinues;
			}

			return false;
		}

		public bool HasSubFolders(FileEntryBase dir)
		{
			return _cache.FindOne(c => c.ParentItemId == dir.ItemId && c.IsDirectory) != null;
		}

		public void Remove(string itemId)
		{
			lock (_syncLock)
			{
				var item = _cache.FindOne(c => c.ItemId == itemId);
				_cache.Delete(item.ItemId);
				// The trailing "/" keeps siblings out: removing "/a/b" deletes "/a/b/c" but not
				// "/a/bc".
				_cache.DeleteMany(c => c.FullName.StartsWith(item.FullName + "/"));
				OnItemRemoved(item);
			}
		}

		public void RemoveEntireCache()
		{
			lock (_syncLock)
			{
				Db.DeleteCacheDatabase(_account.ID);
			}
		}

		public void UpdateContentLoadTime(FileEntryBase folder)
		{
			var time = new ContentLoadTime(folder.ID);
			_loadTimes.Upsert(time);
		}
		
		public void Rename(FileEntryBase item, string fullFileName)
		{
			lock (_syncLock)
			{
				var oldFullName = item.FullName;
				_cache.DeleteMany(c => c.ItemId == item.ItemId);
				// Both deletes must run before FullName is reassigned; descendants are dropped
				// rather than moved to the new path.
				_cache.DeleteMany(c => c.FullName.StartsWith(item.FullName + "/"));
				item.Name = fullFileName.GetName();
				item.FullName = fullFileName;
				_cache.Insert(item);
				OnItemUpdated(oldFullName, item);
			}
		}

		public void SetFolderContent(FileEntryBase parent, List<FileEntryBase> items)
		{
			lock (_syncLock)
			{
				_cache.DeleteMany(c => c.ParentItemId == parent.ItemId);
				// Renaming runs before FullName is built so stored paths use the deduplicated
				// names.
				RenameDuplicateItemsIfExist(items);
				foreach (var item in items)
				{
					item.FullName = CommonHelper.PathCombine(parent.FullName, item.Name);
				}
				_cache.Insert(items);
				// Refreshing the load time makes HasRecentContent report this folder as recent for
				// the next minute.
				UpdateContentLoadTime(parent);
				OnContentUpdated(parent, items);
			}
		}

		private void OnContentUpdated(FileEntryBase folder, List<FileEntryBase> content)
		{
			var handlers = ContentUpdated.GetInvocationList();
			var args = new ContentUpdatedEventArgs(folder, content);
			CommonHelper.CallEventHandlersAsync(this, handlers, args);
		}

		private void OnItemAdded(FileEntryBase item)
		{
			var handlers = ItemAdded.GetInvocationList();
			var args = new ItemAddedEventArgs(item);
			CommonHelper.CallEventHandlersAsync(this, handlers, args);
		}

		private void OnItemRemoved(FileEntryBase item)
		{
			var handlers = ItemRemoved.GetInvocationList();
			var args = new ItemRemovedEventArgs(item);
			CommonHelper.CallEventHandlersAsync(this, handlers, args);
		}

		private void OnItemUpdated(string oldFullName, FileEntryBase item)
		{
			var handlers = ItemUpdated.GetInvocationList();
			var args = new ItemUpdatedEventArgs(oldFullName, item);
			CommonHelper.CallEventHandlersAsync(this, handlers, args);
		}
		private static void RenameDuplicateItemsIfExist(List<FileEntryBase> items)
		{
			// Skip(1) keeps the first of each name unchanged; only later copies are regrouped and
			// numbered.
			var grouped = items.GroupBy(c => c.Name)
						  .SelectMany(grp => grp.Skip(1))
						  .GroupBy(c => c.Name);

			// Oke, we have grouped all duplicates which exist in list now
			foreach (var group in grouped)
			{
				var count = group.Count();
				for (var i = 0; i < count; i++)
				{
					var file = group.ElementAt(i);
					if (file.IsDirectory)
					{
						// dir-name(1)
						file.Name = string.Format("{0}({1})", file.Name, i + 1);
					}
					else
					{
						// file___(1).txt
						var nameWithoutExtension = Path.GetFileNameWithoutExtension(file.Name);
						// Example: three "a.txt" entries with Extension ".txt" become "a.txt",
						// "a(1).txt", "a(2).txt"; two "docs" directories become "docs", "docs(1)".
						file.Name = string.Format("{0}({1}){2}", nameWithoutExtension, i + 1, file.Extension);
					}
				}
			}
		}
	}
}
