/*
 * Presents a search over the accounts of one or more folders as a pseudo-folder whose content
 * fills in while results arrive. The constructor turns the query's wildcards into a
 * regular-expression pattern and splits the accounts by whether their API supports search.
 * GetContent starts a background task that first queries the native-search accounts and then walks
 * the others recursively, adding every hit to one shared observable collection. The returned task
 * completes at the first added item or when the background work ends, so callers may receive a
 * collection that is still growing. StopLoading cancels through the token source that GetContent
 * creates.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using BelriDor.Base;
using BelriDor.Base.Browser;
using BelriDor.Base.Misc;
using BelriDor.Base.Storage;
using BelriDor.Models;

namespace BelriDor.ViewModels
{
    public sealed class SearchItemViewModel : BrowserItemViewModel
    {
        private readonly string _query;
        /// <summary>
        /// Accounts are not de-duplicated, so two folders of one account make that account be
        /// searched twice.
        /// </summary>
        private readonly List<AccountBase> _storagesWithNativeSearch;
        private readonly List<AccountBase> _storagesWithRecursiveSearch;
        private CancellationTokenSource _cancellationTokenSource;
        private ObservableCollection<BrowserItemViewModel> _content;

        public SearchItemViewModel(string query, List<BrowserItemViewModel> foldersToSearch)
        {
            // An empty list is rejected here because the account split below would leave nothing
            // to search.
            if (!foldersToSearch.Any())
                throw new InvalidOperationException("Folders should contain at least one item");

            _query = ParseWildcards(query);

            Model = new DummyFileEntry
            {
                IsDirectory = true,
                ID = "Search results",
                Name = "Search results",
                FullName = "/Search results",
                Type = StorageEntryType.SearchResults
            };
            _storagesWithNativeSearch = foldersToSearch.Where(c => c.Account.Api.SupportSearch).Select(c => c.Account)
                .ToList();
            _storagesWithRecursiveSearch = foldersToSearch.Where(c => !c.Account.Api.SupportSearch).Select(c => c.Account)
                .ToList();

            // With several folders Account keeps its default of null, since the results may span
            // accounts.
            if (foldersToSearch.Count == 1)
                Account = foldersToSearch.Single().Account;
        }

        public override AccountBase Account { get; }

        public override bool CanCreateSubFolder => false;

        public override bool CanBeDeleted => false;

        public override bool CanUploadFileInto => false;

        public override bool CanUploadFolderInto => false;

        public override bool CanTransferInto => false;

        public override Task<Collection<BrowserItemViewModel>> GetContent(bool refresh = false)
        {
            // Once created, the same collection is returned on every later call, even when refresh
            // is true.
            if (_content != null)
                return _content.FromResult();

            IsBusy = true;
            var result = new TaskCompletionSource<Collection<BrowserItemViewModel>>();

            _cancellationTokenSource = new CancellationTokenSource();

            _content = new ObservableCollection<BrowserItemViewModel>();
            // Completing on the first Add lets the view show the collection before the search
            // ends; TrySetResult makes later adds and the final continuation no-ops.
            _content.CollectionChanged += (sender, args) =>
            {
                if (args.Action == NotifyCollectionChangedAction.Add)
                    result.TrySetResult(_content);
            };

            // The token is not passed to StartNew, so a cancellation exception thrown inside
            // faults this task rather than cancelling it, and the exception only reaches callers
            // if no item was added yet.
            Task.Factory.StartNew(() =>
            {
                SearchNatively(_cancellationTokenSource.Token);
                SearchRecursively(_cancellationTokenSource.Token);
            }).ContinueWith(task =>
            {
                // Busy is cleared whether the search finished, failed or was cancelled.
                IsBusy = false;
                if (task.IsFaulted)
                    result.TrySetException(task.Exception);
                else
                    result.TrySetResult(_content);
            });

            return result.Task;
        }

        public override object GetFolderIcon()
        {
            return Application.Current.TryFindResource("IconSearch");
        }

        public override void StopLoading()
        {
            IsBusy = false;
            // The token source is null until GetContent has run once.
            _cancellationTokenSource?.Cancel();
        }

        private string ParseWildcards(string query)
        {
            // Order matters: backslashes are escaped first so later escapes are not doubled, and
            // dots are escaped before ? and * insert their own dots; "*.txt" becomes ".+\.txt",
            // and * needs at least one character.
            return query.Replace("\\", "\\\\").Replace("/", "\\/")
                .Replace(".", "\\.").Replace("?", ".").Replace("*", ".+")
                .Replace("(", "\\(").Replace(")", "\\)")
                .Replace("[", "\\[").Replace("]", "\\]");
        }

        private void SearchNatively(CancellationToken cancellationToken)
        {
            foreach (var account in _storagesWithNativeSearch)
            {
                var result = account.ConnectionManager.SearchNatively(_query);
                // Cancellation is checked only after each account's search has returned, not
                // during it.
                cancellationToken.ThrowIfCancellationRequested();

                foreach (var item in result)
                    CommonHelper.Invoke(() => { _content.Add(item); });
            }
        }

        private void SearchRecursively(CancellationToken cancellationToken)
        {
            foreach (var account in _storagesWithRecursiveSearch)
            {
                var manager = account.ConnectionManager;
                // The recursive search starts at the account's storage root, not at the folder
                // that was passed, and adds into the shared collection itself.
                manager.SearchRecursively(manager.GetStorageRootFolder().Model, _query, _content, cancellationToken);
            }
        }
    }
}
