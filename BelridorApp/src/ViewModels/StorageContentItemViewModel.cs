/*
 * Folder view model for storage entries that answers from the account cache when it can and
 * otherwise loads through the account's connection manager on a background task. Account is looked
 * up from AccountsManager by the model's account id on every access, and Manager goes through it.
 * GetContent returns cached content at once and, when the cache is not recent, also starts a load
 * it does not wait for. Each load makes its own token source, which StopLoading cancels.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using BelriDor.Base;
using BelriDor.Base.Browser;
using BelriDor.Models;

namespace BelriDor.ViewModels
{
    public class StorageContentItemViewModel : BrowserItemViewModel
    {
        private CancellationTokenSource _cancellationTokenSource;

        public StorageContentItemViewModel(FileEntryBase model) : base(model)
        {
        }

        protected ConnectionManagerBase Manager => Account.ConnectionManager;

        public sealed override AccountBase Account
        {
            // Resolved on every read rather than stored, so the view model follows whatever
            // AccountsManager currently holds for the id.
            get { return AccountsManager.Instance.Get(Model.AccountId); }
        }

        public override bool HasSubFolders
        {
            get
            {
                // Files never report subfolders; directories answer from the cache without loading
                // anything.
                if (!IsDirectory)
                    return false;

                return Account.Cache.HasSubFolders(Model);
            }
        }

        public override Task<Collection<BrowserItemViewModel>> GetContent(bool refresh = false)
        {
            // refresh skips the cache entirely; without it, cached content is returned even if
            // stale.
            if (!refresh && Account.Cache.HasContent(Model))
            {
                if (!Account.Cache.HasRecentContent(Model))
                    LoadContent();

                return GetCachedContent().FromResult();
            }

            return LoadContent();
        }

        public override void StopLoading()
        {
            IsBusy = false;
            _cancellationTokenSource?.Cancel();
        }

        protected override IEnumerable<BrowserItemViewModel> GetSubFolders()
        {
            var result = new List<BrowserItemViewModel>();
            // For a root entry the special folders come before the cached subfolders.
            if (Model.Type == StorageEntryType.Root)
                result.AddRange(Manager.GetStorageSpecialFolders());

            var subFolders = Account.Cache.GetSubFolders(Model);
            result.AddRange(subFolders.Select(c => Manager.ToFileEntryViewModel(c)));
            return result;
        }

        private Collection<BrowserItemViewModel> GetCachedContent()
        {
            return new ObservableCollection<BrowserItemViewModel>(
                Account.Cache.GetContent(Model).Select(c => Manager.ToFileEntryViewModel(c)));
        }

        private Task<Collection<BrowserItemViewModel>> LoadContent()
        {
            return Task<Collection<BrowserItemViewModel>>.Factory.StartNew(() =>
            {
                // A new token source is made for each load, so StopLoading cancels only the most
                // recent one, and each load checks its own.
                var cancellationTokenSource = new CancellationTokenSource();
                _cancellationTokenSource = cancellationTokenSource;
                IsBusy = true;
                try
                {
                    return
                        new ObservableCollection<BrowserItemViewModel>(
                            Manager.GetFolderContent(Model).Select(c => Manager.ToFileEntryViewModel(c)));
                }
                finally
                {
                    // Busy is cleared before the cancellation check so a cancelled load does not
                    // leave the view busy.
                    IsBusy = false;
                    // If cancelled during loading, the loaded collection is replaced by
                    // OperationCanceledException, faulting the task since StartNew got no token;
                    // it also replaces any exception GetFolderContent threw.
                    cancellationTokenSource.Token.ThrowIfCancellationRequested();
                }
            });
        }
    }
}
