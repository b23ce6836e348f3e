/*
 * Keeps the browser's current folder and its item list, and keeps both in step with cache and
 * account events. OpenFolder loads a folder's content, waiting for it if needed, and swaps
 * CurrentFolder and Items together under _lock. Cache events go through ContentChangedEventRunner.
 * It runs the matching handler only when the event's account and folder path are the ones being
 * shown, and then refreshes the matching tree node. Account events either refresh navigation, when
 * the home folder is shown, or re-announce the home folder's subfolders.
 */
namespace BelriDor.ViewModels.Browser
{
    using GalaSoft.MvvmLight;
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows.Controls;
    using BelriDor.Base;
    using BelriDor.Base.Cache;
    using BelriDor.Base.Browser;
    using BelriDor.Models;

    /// <summary>
    /// Manages the content of the browser (items, and the current folder).
    /// </summary>
    public class BrowserContent : ViewModelBase
    {
        private readonly BrowserViewModel _browser;
        private BrowserItemViewModel _currentFolder;
        private Collection<BrowserItemViewModel> _items;
        /// <summary>
        /// Guards the CurrentFolder and Items pair. OpenFolder replaces both under it and every
        /// cache handler runs under it, so a handler never applies changes to the item list of
        /// another folder.
        /// </summary>
        private readonly object _lock = new object();

        public BrowserContent(BrowserViewModel browser)
        {
            _browser = browser;
            HomeFolder = new MyAccountsViewModel();
            // Each handler below runs only through ContentChangedEventRunner, so it can assume
            // CurrentFolder is set and matches the event's account and folder.
            CacheManager.ItemRemoved += (o, args) => { ContentChangedEventRunner(args, OnItemRemoved); };
            CacheManager.ContentUpdated += (o, args) => { ContentChangedEventRunner(args, OnContentUpdated); };
            CacheManager.ItemUpdated += (o, args) => { ContentChangedEventRunner(args, OnItemUpdated); };
            CacheManager.ItemAdded += (o, args) => { ContentChangedEventRunner(args, OnItemAdded); };
            AccountsManager.Instance.AccountAdded += OnAccountsCollectionChanged;
            AccountsManager.Instance.AccountRemoved += OnAccountsCollectionChanged;
            AccountsManager.Instance.AccountUpdated += OnAccountsCollectionChanged;
        }

        public BrowserItemViewModel HomeFolder { get; }

        public Collection<BrowserItemViewModel> Items
        {
            get { return _items; }
            private set
            {
                _items = value;
                RaisePropertyChanged(() => Items);
            }
        }

        public BrowserItemViewModel CurrentFolder
        {
            get { return _currentFolder; }
            private set
            {
                _currentFolder = value;
                RaisePropertyChanged(() => CurrentFolder);
            }
        }

        internal void OpenFolder(BrowserItemViewModel folder, bool refresh)
        {
            // IsBusy is raised only when GetContent has not already finished, and the finally
            // clears it even when Wait throws.
            var task = folder.GetContent(refresh);
            if (!task.IsCompleted)
            {
                _browser.IsBusy = true;
                try
                {
                    task.Wait();
                }
                finally
                {
                    _browser.IsBusy = false;
                }
            }
            // Sharing the handlers' lock means an event for the old folder either runs fully
            // before the swap or is turned away afterwards by the path check.
            lock (_lock)
            {
                CurrentFolder = folder;
                Items = task.Result;
            }
        }

        /// <summary>
        /// Synchronize items (called from a background thread).
        /// Only called when current folder content is updated.
        /// Will not be called for a virtual folder such as My Accounts that contains other folders.
        /// </summary>
        private void OnContentUpdated(CacheEventArgs args)
        {
            var myArgs = (ContentUpdatedEventArgs)args;
            var content = myArgs.Content;
            foreach (var item in content)
            {
                // Matching by ID and directory flag lets a renamed entry keep its view model and
                // only get a new model.
                var existing = Items.SingleOrDefault(c => c.ID == item.ID && c.IsDirectory == item.IsDirectory);
                if (existing == null)
                {
                    var vm = CurrentFolder.Account.ConnectionManager.ToFileEntryViewModel(item);
                    CommonHelper.Invoke(() => { Items.Add(vm); });
                }
                else
                {
                    existing.Model = item;
                }
            }

            // Removal matches by name. ToList takes a snapshot, so Items can change while the lazy
            // query is walked. Example: Items a and b with content a and c gives a updated, c
            // added and b removed.
            var toDelete = Items.ToList().Where(existingItem => content.All(r => r.Name != existingItem.Model.Name));
            foreach (var item in toDelete)
            {
                CommonHelper.Invoke(() => { Items.Remove(item); });
            }
        }

        /// <summary>
        /// Update ui (called from a background thread).
        /// </summary>
        private void OnItemAdded(CacheEventArgs args)
        {
            var myArgs = (ItemAddedEventArgs)args;
            var vm = CurrentFolder.Account.ConnectionManager.ToFileEntryViewModel(myArgs.Item);
            CommonHelper.Invoke(() => { Items.Add(vm); });
        }

        /// <summary>
        /// Update ui (called from a background thread).
        /// </summary>
        private void OnItemRemoved(CacheEventArgs args)
        {
            var myArgs = (ItemRemovedEventArgs)args;
            var toDelete = Items.SingleOrDefault(c => c.Model.Name == myArgs.Item.Name && c.IsDirectory == myArgs.Item.IsDirectory);
            CommonHelper.Invoke(() => { Items.Remove(toDelete); });
        }

        /// <summary>
        /// Update ui (called from a background thread).
        /// </summary>
        private void OnItemUpdated(CacheEventArgs args)
        {
            var myArgs = (ItemUpdatedEventArgs)args;
            // The entry is found by its full name from before the change, so a renamed or moved
            // entry is still located.
            var toUpdate = Items.SingleOrDefault(c => c.Model.FullName == myArgs.OldFullName && c.IsDirectory == myArgs.Item.IsDirectory);
            if (toUpdate != null)
                toUpdate.Model = myArgs.Item;
        }

        private void ContentChangedEventRunner(CacheEventArgs args, Action<CacheEventArgs> handler)
        {
            // This unlocked check drops events for other accounts early, and it is repeated under
            // the lock because CurrentFolder can change meanwhile. Example: with account A shown
            // at /docs, an event for A at /docs/sub passes here but fails the path check below.
            if (CurrentFolder == null || CurrentFolder.Model.AccountId != args.AccountId)
                return;

            lock (_lock)
            {
                if (CurrentFolder == null || CurrentFolder.Model.AccountId != args.AccountId || CurrentFolder.FullName != args.FolderPath)
                    return;
                handler(args);
                CommonHelper.Invoke(() => UpdateBrowserTree(args));
            }
        }

        private void OnAccountsCollectionChanged(object sender, AccountEventArgs e)
        {
            // The home folder lists the accounts, so a full navigation refresh rebuilds it.
            // Elsewhere only its subfolder view is re-announced for the tree.
            if (CurrentFolder == HomeFolder)
            {
                _browser.Navigation.Refresh();
                return;
            }

            HomeFolder.RaisePropertyChanged("SubFoldersView");
        }

        private void UpdateBrowserTree(CacheEventArgs args)
        {
            // Select the item for which there is a change to refresh the tree.
            var treeItems = _browser.Window.TreeView.GetCurrentItems();
            // A tree node matches on its data context's account ID and full path. With no tree
            // items, nothing is refreshed.
            var toUpdate = (treeItems == null) ? null : treeItems.FirstOrDefault(c => ((BrowserItemViewModel)c.DataContext).Account.ID == args.AccountId && ((BrowserItemViewModel)c.DataContext).FullName == args.FolderPath);

            // If the item exist, then refresh it.
            if (toUpdate != null)
                ((BrowserItemViewModel)toUpdate.DataContext).RaisePropertyChanged("SubFoldersView");
        }
    }
}
