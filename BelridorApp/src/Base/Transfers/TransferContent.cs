/*
 * Tracks what a transfer will move, grouping source items into collections keyed by folder path.
 * Initialize seeds a root "/" collection with the selected items. Unless the source API can copy
 * or move the whole selection natively, it also queues folder listings on a parallel worker that
 * add one collection per folder, recursively. It then waits on the worker before setting
 * IsInitialized. TotalSize and FilesCount are raised as items are discovered and recomputed when
 * items are removed, failed or reset. A map from each source item to its destination entry is
 * filled through SetResult.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using BelriDor.Base.Enums;
using BelriDor.Base.Misc;
using BelriDor.Models;

namespace BelriDor.Base.Transfers
{
    public class TransferContent
    {
        private readonly List<TransferCollection> _collections;

        private readonly List<FileEntryBase> _items;

        /// <summary>
        /// Keyed by source item and holding the entry created at the destination; written by
        /// SetResult and read by GetResult and GetResults.
        /// </summary>
        private readonly Dictionary<FileEntryBase, FileEntryBase> _results;

        private readonly Transfer _transfer;

        /// <summary>
        /// Guards Initialize and Remove; AddCollection locks on the collection list instead.
        /// </summary>
        private readonly object _syncLock = new object();

        private ParallelTasksWorker _worker;

        private long _filesCount;

        public TransferContent(Transfer transfer, List<FileEntryBase> items)
        {
            _results = new Dictionary<FileEntryBase, FileEntryBase>();
            _collections = new List<TransferCollection>();
            _transfer = transfer;
            _items = items;

            _transfer.ItemStateChanged += TransferOnItemStateChanged;
        }

        public long TotalSize { get; private set; }

        public bool IsInitialized { get; private set; }

        public long FilesCount
        {
            get { return _filesCount; }
            // Every assignment raises FilesDiscovered, including each single increment during
            // discovery and each recount in RefreshSize.
            private set
            {
                _filesCount = value;
                FilesDiscovered?.Invoke(this, new TransferItemsDiscoveredEventArgs(_transfer, FilesCount));
            }
        }

        public event EventHandler<TransferItemsDiscoveredEventArgs> FilesDiscovered;

        public TransferCollection GetCollection(string path)
        {
            // SingleOrDefault returns null when no collection has the path and throws if more than
            // one does.
            return _collections.SingleOrDefault(_ => _.Path == path);
        }

        public IEnumerable<FileEntryBase> GetFailedFiles()
        {
            return _collections.SelectMany(c => c.Items)
                .Where(c => c.TransferProperties.State == ItemTransferState.Failed);
        }

        public void ResetFailedItems()
        {
            var failedFiles = GetFailedFiles();
            foreach (var failedFile in failedFiles)
            {
                // Setting an item back to Pending makes it count toward TotalSize again, so the
                // size is recomputed after the loop.
                _transfer.UpdateItemStatus(failedFile, ItemTransferState.Pending);
            }
            RefreshSize();
        }

        public IEnumerable<TransferCollection> GetCollectionsThatCanBeTransferred()
        {
            // Only the root collection gets a destination in Initialize; collections added by
            // discovery are excluded until SetDestinationFolder is called on them.
            return _collections.Where(c => c.IsUnfinished() && c.DestinationFolder != null);
        }

        public void Initialize()
        {
            lock (_syncLock)
            {
                _worker = new ParallelTasksWorker(3);

                // The root is added only when no collection exists yet, so calling Initialize
                // again does not duplicate it.
                if (_collections.Count == 0)
                {
                    AddCollection("/", _items).SetDestinationFolder(_transfer.DestinationFolder);
                }

                // A native copy or move hands whole folders to the storage API, so no folder
                // listing is needed.
                if (!IsFullyNativeTransfer())
                {
                    BuildFoldersTree();
                }
                _worker.Wait();
                IsInitialized = true;
            }
        }

        public void Remove(TransferCollection collection, FileEntryBase item)
        {
            lock (_syncLock)
            {
                collection.Items.Remove(item);
                if (item.IsDirectory)
                {
                    var itemPath = item.FullName;
                    // The trailing "/" keeps sibling paths out: removing "/a/b" drops "/a/b" and
                    // "/a/b/c" but not "/a/bc".
                    var collections =
                        _collections.Where(c => c.Path == itemPath || c.Path.StartsWith($"{itemPath}/")).ToList();
                    foreach (var collectionToRemove in collections)
                    {
                        _collections.Remove(collectionToRemove);
                    }
                }
                RefreshSize();
            }
        }

        internal FileEntryBase GetResult(FileEntryBase sourceItem)
        {
            // Returns null for a source item with no recorded result.
            if (!_results.ContainsKey(sourceItem))
            {
                return null;
            }
            return _results[sourceItem];
        }

        internal List<FileEntryBase> GetResults()
        {
            return _results.Select(c => c.Value).ToList();
        }

        private void RefreshSize()
        {
            // Failed and any other states drop out of TotalSize, while FilesCount still counts
            // every file; for example, files of 10, 20 and 30 bytes with the 20 failed give
            // TotalSize 40 and FilesCount 3.
            Predicate<ItemTransferState> countsTowardSize = state =>
            {
                switch (state)
                {
                    case ItemTransferState.Pending:
                    case ItemTransferState.Active:
                    case ItemTransferState.Completed:
                        return true;
                    default:
                        return false;
                }
            };
            var allFiles = GetAllFiles();
            TotalSize = allFiles
                .Where(c => countsTowardSize(c.TransferProperties.State))
                .Sum(c => c.Size);
            FilesCount = allFiles.Count();
        }

        internal void SetResult(FileEntryBase sourceItem, FileEntryBase destinationItem)
        {
            _results[sourceItem] = destinationItem;
        }

        public TransferCollection AddCollection(string path, List<FileEntryBase> items)
        {
            foreach (var fileEntryBase in items)
            {
                // Each item gets fresh TransferProperties here, wiping any state it carried
                // before.
                fileEntryBase.TransferProperties = new TransferProperties();
                if (!fileEntryBase.IsDirectory)
                {
                    // A size of -1 is looked up from the source API, one call per such file, on
                    // the calling thread.
                    if (fileEntryBase.Size == -1)
                    {
                        fileEntryBase.Size = _transfer.SourceAccount.TransferApi
                            .GetFileSize(fileEntryBase);
                    }
                    // Runs on worker threads during discovery, so the counts change under a lock.
                    lock (_collections)
                    {
                        TotalSize += fileEntryBase.Size;
                        FilesCount++;
                    }
                }
            }
            // Directories are not counted here; their files are counted when their own collection
            // is added by discovery.
            var collection = new TransferCollection(path, items);

            lock (_collections)
            {
                _collections.Add(collection);
            }

            return collection;
        }

        private void BuildFoldersTree()
        {
            // A copy: the listings queued here add collections while the loop runs.
            foreach (var directory in _collections.SelectMany(c => c.Items).Where(c => c.IsDirectory).ToList())
            {
                // Skips folders that already have a collection, so a repeated Initialize does not
                // list the same folder twice.
                if (!_collections.Exists(c => c.Path == directory.FullName))
                {
                    _worker.AddNewWorkItem(() => LoadFolderContent(directory));
                }
            }
        }

        private IEnumerable<FileEntryBase> GetAllFiles()
        {
            return _collections.SelectMany(c => c.Items).Where(c => !c.IsDirectory);
        }

        private void LoadFolderContent(FileEntryBase folder)
        {
            // Runs on a worker thread; it adds this folder's collection, then queues one listing
            // per subfolder, so discovery walks the tree breadth by breadth until no folders
            // remain.
            var content = _transfer.SourceAccount.ConnectionManager.GetFolderContent(folder);
            AddCollection(folder.FullName, content);
            var dirList = content.Where(c => c.IsDirectory);

            foreach (var dir in dirList)
            {
                _worker.AddNewWorkItem(() => LoadFolderContent(dir));
            }
        }

        private bool IsFullyNativeTransfer()
        {
            // A transfer that crosses storages always needs the folder tree.
            if (!_transfer.IsWithinStorage)
            {
                return false;
            }
            var api = _transfer.SourceAccount.Api;
            // The selection counts as folders if any item is a directory, and the API must report
            // at least that support level for the matching transfer type.
            var transferSupport = _items.Any(c => c.IsDirectory)
                ? TransferSupport.FileAndSubFolders
                : TransferSupport.FileOnly;

            var copyCondition = _transfer.Type == TransferType.Copy && api.CopySupport >= transferSupport;
            var moveCondition = _transfer.Type == TransferType.Move && api.MoveSupport >= transferSupport;
            return copyCondition || moveCondition;
        }

        public void StopInitialization()
        {
            // The worker exists only after Initialize has run, hence the null check.
            _worker?.Cancel();
        }

        private void TransferOnItemStateChanged(object sender, TransferItemStateChangedEventArgs args)
        {
            // Only failures trigger a recount, because a failed file leaves TotalSize; the way
            // back to Pending goes through ResetFailedItems, which recounts itself.
            if (args.NewState == ItemTransferState.Failed)
            {
                RefreshSize();
            }
        }
    }
}
