/*
 * Confirms and then removes a selection of browser items. Files and folders are deleted through
 * their account's connection manager, and root storage entries are disconnected through
 * AccountsManager. The constructor builds the question text and chooses delete or disconnect from
 * the first item alone. OnDelete queues one RemoveItem per item on a ParallelTasksWorker and waits
 * on a background task. It then closes the dialog, first showing an error box if any removal set
 * the shared error flag. Closing the window cancels the worker.
 */
namespace BelriDor.ViewModels.Misc
{
    #region Using Directives

    using System;
    using System.Linq;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Input;

    using GalaSoft.MvvmLight.CommandWpf;

    using Base;
    using Base.Browser;
    using Base.Misc;
    using Views.Controls;
    using Views.Dialogs;

    #endregion

    public class RemoveItemsViewModel : DialogViewModel
    {
        #region Constructor

        public RemoveItemsViewModel(List<BrowserItemViewModel> items, BrowserViewModel browserViewModel)
        {
            _items = items;
            _browser = browserViewModel;
            _worker = new ParallelTasksWorker(3);
            QuestionText = GetInfoText();

            if (items.Count == 1) {
                // Item stays null when more than one item is selected.
                Item = items.First();
            }

            // First() throws on an empty list, so callers must pass at least one item. Only the
            // first item's type decides whether the whole dialog disconnects or deletes.
            _isAccountsDisconnecting = _items.First().Type == StorageEntryType.Root;
        }

        #endregion

        public string QuestionText { get; private set; }
        public BrowserItemViewModel Item { get; }

        public string CommandTitle => _isAccountsDisconnecting ? "Disconnect" : "Delete";

        public string StatusText {
            get { return _statusText; }
            set {
                _statusText = value;
                RaisePropertyChanged(() => StatusText);
            }
        }

        #region Commands

        public ICommand CancelCommand => new RelayCommand(OnCancel);

        /// <summary>
        /// CanExecute turns false once deletion has begun, so a second click cannot queue the items
        /// again.
        /// </summary>
        public ICommand DeleteCommand => new RelayCommand(
            OnDelete,
            () => !_isDeletingStarted
            );

        #endregion

        #region DialogViewModel

        public override Type UserControlType => typeof(RemoveItemsDialog);
        public override string DialogTitle => CommandTitle;

        public override object Icon => _isAccountsDisconnecting ? null : FlatIcon.Get("ActionDelete");

        protected override void OnWindowClosing(CancelEventArgs args)
        {
            _worker.Cancel();
        }

        #endregion

        #region Private Methods

        private string GetInfoText()
        {
            // The doubled braces survive interpolation as literal {0} {1} {2} placeholders for the
            // String.Format call below.
            var template = $"Are you sure you want to {{0}} {{1}} {{2}}?";
            var isSingleItemSelected = _items.Count == 1;
            var command = "delete";
            var target = "item";

            if (_items.First().Type == StorageEntryType.Root) {
                command = "disconnect";
                target = "storage";
            }
            else if (_items.All(c => c.Type == StorageEntryType.Folder || c.Type == StorageEntryType.SpecialFolder)) {
                target = "folder";
            }
            else if (_items.All(c => c.Type == StorageEntryType.File)) {
                target = "file";
            }

            // Example: two files give "Are you sure you want to delete these files?". One root
            // gives "Are you sure you want to disconnect this storage?". A mix of files and
            // folders falls back to "item" or "items".
            return String.Format(template, command, isSingleItemSelected ? "this" : "these", isSingleItemSelected ? target : target + "s");
        }

        private void OnCancel()
        {
            Close(true);
        }

        private void OnDelete()
        {
            _isDeletingStarted = true;

            Task.Factory.StartNew(() => {
                // Each item becomes its own work item. Wait blocks this background task, not the
                // UI thread, until the queued removals finish.
                _items.ForEach(item => _worker.AddNewWorkItem(() => RemoveItem(item)));
                _worker.Wait();
            })
            .ContinueWith(a => {
                if (_isErrorOccured) {
                    Task.Factory.StartNew(() => {
                        // The message box is shown from a separate task, and Close runs only after
                        // ShowSubDialog returns.
                        ShowSubDialog(new MessageBoxDialogViewModel("Some errors occurred while deleting items", MessageBoxButton.OK, MessageBoxImage.Hand));
                        Close(true);
                    });
                }
                else {
                    Close(true);
                }
            });
        }

        private void RemoveItem(BrowserItemViewModel item)
        {
            // Removals run through the worker, so the status shows whichever item most recently
            // started.
            StatusText = $"Deleting '{item.Name}'";

            try {
                if (item.Type == StorageEntryType.Root) {
                    AccountsManager.Instance.RemoveAccount(item.Account);
                }
                else {
                    item.Account.ConnectionManager.Remove(item.Model);
                }

                if (item.IsDirectory) {
                    ResetBrowsingHistoryIfNeeded(item);
                }
            }
            catch (Exception) {
                // An exception only sets the flag; the remaining items are still processed, and
                // the final message does not say which item failed.
                _isErrorOccured = true;
            }
        }

        private void ResetBrowsingHistoryIfNeeded(BrowserItemViewModel item)
        {
            // Example: deleting folder "/a" in account X resets history if the history holds "/a"
            // or "/a/b" for X, but not "/ab", because the prefix check appends a slash.
            if (_browser.Navigation.NavigationHistory.History.Any(c => c.Model.AccountId == item.Model.AccountId && (c.FullName == item.FullName || c.FullName.StartsWith(item.FullName + "/")))) {
                _browser.Navigation.NavigationHistory.Reset();
            }
        }

        #endregion

        #region Attributes

        private readonly BrowserViewModel _browser;
        private readonly List<BrowserItemViewModel> _items;
        private readonly ParallelTasksWorker _worker;
        private bool _isDeletingStarted;
        private bool _isErrorOccured;
        private string _statusText;
        private readonly bool _isAccountsDisconnecting;

        #endregion
    }
}
