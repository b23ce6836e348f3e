using System;
using System.Collections.Generic;
using System.Linq;
using BelriDor.Base.Browser;
using BelriDor.Base.Enums;
using BelriDor.Base.Misc;
using BelriDor.Models;
using NLog;

namespace BelriDor.Base.Transfers
{
    /// <summary>
    /// Copies or moves items into a folder, on the same account or another. Start blocks: it
    /// discovers the folder tree (TransferContent), checks the free space, then goes through the
    /// collections from the top, making each folder before its content and streaming the files
    /// from the source account's TransferApi to the destination's, or letting the source storage
    /// copy or move an item itself where it can. Progress is kept by TransferProgress. Stop
    /// pauses (running files finish); Start again resumes with the items still pending, and after
    /// ResetFailedItems retries the failed ones.
    /// </summary>
    public class Transfer
    {
        #region Fields

        private const int ParallelFiles = 3;
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        private readonly TransferContent _content;
        private readonly TransferProgress _progress;

        /// <summary>
        /// Source folders of a move, removed once empty.
        /// </summary>
        private readonly List<FileEntryBase> _movedFolders = new List<FileEntryBase>();

        private readonly object _runLock = new object();
        private readonly object _itemLock = new object();
        private ParallelTasksWorker _worker;
        private volatile bool _isStopped;

        #endregion

        #region Constructors

        public Transfer(List<FileEntryBase> items, FileEntryBase destination, TransferType type)
        {
            SourceAccount = AccountsManager.Instance.Get(items.First().AccountId);
            DestinationAccount = AccountsManager.Instance.Get(destination.AccountId);
            DestinationFolder = destination;
            Type = type;
            _content = new TransferContent(this, items);
            _progress = new TransferProgress(this);
        }

        #endregion

        #region Events

        public event EventHandler<TransferItemStateChangedEventArgs> ItemStateChanged;

        public event EventHandler<TransferStateChangedEventArgs> StateChanged;

        public event EventHandler<TransferProgressUpdatedEventArgs> ProgressUpdated
        {
            add { _progress.Updated += value; }
            remove { _progress.Updated -= value; }
        }

        public event EventHandler<TransferItemsDiscoveredEventArgs> ItemsDiscovered
        {
            add { _content.FilesDiscovered += value; }
            remove { _content.FilesDiscovered -= value; }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Without one, an existing file is replaced, a short space is ignored and a folder that
        /// cannot be made fails.
        /// </summary>
        public TransferResolver Resolver { get; set; }

        public FileEntryBase DestinationFolder { get; }

        /// <summary>
        /// The account of the first item.
        /// </summary>
        public AccountBase SourceAccount { get; }

        public AccountBase DestinationAccount { get; }

        public bool IsWithinStorage => SourceAccount.ID == DestinationAccount.ID;

        public TransferType Type { get; }

        public TransferState State { get; private set; }

        public bool IsInitialized => _content.IsInitialized;

        public float CurrentProgress => _progress.Current;

        public long TotalSize => _content.TotalSize;

        public long TransferredBytes => _progress.TransferredBytes;

        public long FilesCount => _content.FilesCount;

        public int FailedFilesCount => _progress.FailedFilesCount;

        public int UploadedFilesCount => _progress.UploadedFilesCount;

        public long Speed => _progress.Speed;

        public TimeSpan? RemainingTime => _progress.RemainingTime;

        /// <summary>
        /// A copy, as files start and finish on other threads.
        /// </summary>
        public IEnumerable<FileEntryBase> ActiveFiles => _progress.ActiveFiles.ToArray();

        #endregion

        #region Public Methods

        public void Start()
        {
            lock (_runLock)
            {
                _isStopped = false;
                try
                {
                    SetState(TransferState.Initializing);
                    // After a stop or a failure this lists only the folders not listed yet.
                    _content.Initialize();
                    if (!_isStopped && !HasEnoughSpace())
                    {
                        Stop();
                    }

                    if (!_isStopped)
                    {
                        SetState(TransferState.Active);
                        TransferCollections();
                    }

                    if (_isStopped)
                    {
                        SetState(TransferState.Stopped);
                        return;
                    }

                    RemoveMovedFolders();
                    _progress.Update();
                    SetState(_content.GetFailedFiles().Any() ? TransferState.Failed : TransferState.Completed);
                }
                catch (Exception ex)
                {
                    Logger.Error(ex, "Transfer to {0} failed", DestinationFolder.FullName);
                    SetState(TransferState.Failed);
                }
            }
        }

        /// <summary>
        /// Items not started yet stay pending; files being transferred finish.
        /// </summary>
        public void Stop()
        {
            _isStopped = true;
            _content.StopInitialization();
            _worker?.Cancel();
            if (State == TransferState.Initializing || State == TransferState.Active)
            {
                SetState(TransferState.Stopped);
            }
        }

        /// <summary>
        /// The entries created at the destination.
        /// </summary>
        public List<FileEntryBase> GetResults()
        {
            return _content.GetResults();
        }

        public IEnumerable<FileEntryBase> GetFailedItems()
        {
            return _content.GetFailedFiles();
        }

        public void ResetFailedItems()
        {
            _content.ResetFailedItems();
        }

        public void UpdateItemStatus(FileEntryBase item, ItemTransferState state)
        {
            // One change at a time, so the listeners' counters see every change.
            lock (_itemLock)
            {
                var oldState = item.TransferProperties.State;
                item.TransferProperties.State = state;
                ItemStateChanged?.Invoke(this, new TransferItemStateChangedEventArgs(item, state, oldState));
            }
        }

        #endregion

        #region Methods

        private void SetState(TransferState state)
        {
            var oldState = State;
            if (oldState == state)
            {
                return;
            }

            State = state;
            StateChanged?.Invoke(this, new TransferStateChangedEventArgs(this, state, oldState));
        }

        private bool HasEnoughSpace()
        {
            // Moving within one storage takes no extra space.
            if (IsWithinStorage && Type == TransferType.Move)
            {
                return true;
            }

            var checker = new FreeSpaceChecker(this);
            var needed = checker.GetAmountOfAdditionalBytesNeeded();
            var action = needed == 0
                ? NotEnoughSpaceAction.Continue
                : Resolver?.ResolveNotEnoughSpace(checker, needed) ?? NotEnoughSpaceAction.Continue;
            return action == NotEnoughSpaceAction.Continue;
        }

        /// <summary>
        /// A collection can go once its folder exists at the destination; the folders it makes
        /// let its sub-collections go next. The files of one collection go in parallel.
        /// </summary>
        private void TransferCollections()
        {
            TransferCollection collection;
            while (!_isStopped && (collection = _content.GetCollectionsThatCanBeTransferred().FirstOrDefault()) != null)
            {
                var folder = collection.DestinationFolder;
                var existingItems = GetDestinationContent(folder);
                _worker = new ParallelTasksWorker(ParallelFiles);
                foreach (var item in collection.Items.Where(i => i.TransferProperties.State == ItemTransferState.Pending).ToList())
                {
                    if (_isStopped)
                    {
                        break;
                    }

                    var existing = existingItems.FirstOrDefault(e => e.Name == item.Name && e.IsDirectory == item.IsDirectory);
                    if (item.IsDirectory && !IsNative(item))
                    {
                        TransferFolder(collection, item, existing);
                    }
                    else if (existing == null || AskFileExists(item) == FileExistsAction.Replace)
                    {
                        _worker.AddNewWorkItem(() => TransferFile(item, folder, existing));
                    }
                    else
                    {
                        // A skipped item leaves the transfer and its totals.
                        _content.Remove(collection, item);
                    }
                }

                _worker.Wait();
            }
        }

        /// <summary>
        /// Makes the folder at the destination, or takes the one of that name already there, and
        /// points the folder's collection at it.
        /// </summary>
        private void TransferFolder(TransferCollection collection, FileEntryBase folder, FileEntryBase existing)
        {
            var destination = existing;
            while (destination == null)
            {
                try
                {
                    destination = DestinationAccount.ConnectionManager.CreateDirectory(folder.Name, collection.DestinationFolder);
                }
                catch (Exception ex)
                {
                    var action = Resolver?.ResolveFolderCreationError(folder, ex) ?? FolderCreationErrorAction.ThrowError;
                    if (action == FolderCreationErrorAction.Skip)
                    {
                        _content.Remove(collection, folder);
                        return;
                    }

                    if (action == FolderCreationErrorAction.ThrowError)
                    {
                        Fail(folder, ex);
                        return;
                    }
                }
            }

            _content.GetCollection(folder.FullName).SetDestinationFolder(destination);
            if (Type == TransferType.Move)
            {
                _movedFolders.Add(folder);
            }

            UpdateItemStatus(folder, ItemTransferState.Completed);
        }

        /// <summary>
        /// Runs on the worker. A replaced item is removed from the destination first.
        /// </summary>
        private void TransferFile(FileEntryBase item, FileEntryBase folder, FileEntryBase existing)
        {
            try
            {
                UpdateItemStatus(item, ItemTransferState.Active);
                if (existing != null)
                {
                    DestinationAccount.ConnectionManager.Remove(existing);
                }

                FileEntryBase result;
                if (!IsNative(item))
                {
                    using (var content = SourceAccount.TransferApi.OpenRead(item))
                    {
                        result = DestinationAccount.TransferApi.Upload(content, folder, item.Name, item.Size, item.TransferProperties);
                    }

                    if (Type == TransferType.Move)
                    {
                        SourceAccount.ConnectionManager.Remove(item);
                    }
                }
                else if (Type == TransferType.Copy)
                {
                    result = SourceAccount.Api.Copy(item, folder);
                }
                else
                {
                    result = SourceAccount.Api.Move(item, folder);
                    // The storage has moved it; only the cache still lists it.
                    SourceAccount.Cache.Remove(item.ItemId);
                }

                if (IsListed(folder))
                {
                    DestinationAccount.Cache.Add(folder, result);
                }

                lock (_itemLock)
                {
                    _content.SetResult(item, result);
                }

                UpdateItemStatus(item, ItemTransferState.Completed);
            }
            catch (Exception ex)
            {
                Fail(item, ex);
            }
        }

        /// <summary>
        /// Removes the moved source folders that are empty now, deepest first; a folder still
        /// holding skipped or failed items stays.
        /// </summary>
        private void RemoveMovedFolders()
        {
            foreach (var folder in _movedFolders.OrderByDescending(f => f.FullName.Length).ToList())
            {
                if (!SourceAccount.ConnectionManager.GetFolderContent(folder).Any())
                {
                    SourceAccount.ConnectionManager.Remove(folder);
                    _movedFolders.Remove(folder);
                }
            }
        }

        private void Fail(FileEntryBase item, Exception ex)
        {
            Logger.Warn(ex, "{0} was not transferred", item.FullName);
            item.TransferProperties.ErrorDetails = ex.Message;
            UpdateItemStatus(item, ItemTransferState.Failed);
        }

        private FileExistsAction AskFileExists(FileEntryBase item)
        {
            return Resolver?.ResolveFileExists(item) ?? FileExistsAction.Replace;
        }

        /// <summary>
        /// True when the source storage copies or moves the item itself (same account only).
        /// </summary>
        private bool IsNative(FileEntryBase item)
        {
            var support = Type == TransferType.Copy ? SourceAccount.Api.CopySupport : SourceAccount.Api.MoveSupport;
            return IsWithinStorage && support >= (item.IsDirectory ? TransferSupport.FileAndSubFolders : TransferSupport.FileOnly);
        }

        /// <summary>
        /// A special folder (the wall post of a social account) is neither listed nor cached.
        /// </summary>
        private static bool IsListed(FileEntryBase folder)
        {
            return folder.Type != StorageEntryType.SpecialFolder;
        }

        private List<FileEntryBase> GetDestinationContent(FileEntryBase folder)
        {
            return IsListed(folder) ? DestinationAccount.ConnectionManager.GetFolderContent(folder) : new List<FileEntryBase>();
        }

        #endregion
    }
}
