/*
 * Presents one Transfer as a dialog. It sets itself up as the transfer's resolver and subscribes
 * to the transfer's state, discovery, progress and item events. Each handler re-raises change
 * notifications for the derived display properties so bound text refreshes. The display strings
 * are worked out on each read from the transfer's current counters and state. Commands pause or
 * resume, retry failed items, open the source or destination folder in a new browser tab, and show
 * the failed-items dialog. Closing the window stops the transfer.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using BelriDor.Base;
using BelriDor.Base.Storage;
using BelriDor.Base.Transfers;
using BelriDor.Models;
using BelriDor.ViewModels.Misc;
using BelriDor.Views;
using BelriDor.Views.Controls;
using BelriDor.Views.Dialogs.Transfers;
using GalaSoft.MvvmLight.CommandWpf;
using System.Threading.Tasks;

namespace BelriDor.ViewModels.Transfers
{
    public class TransferViewModel : DialogViewModel
    {
        /// <summary>
        /// An account whose ID equals this value is the local side. Comparing the source and
        /// destination IDs against it picks upload or download wording.
        /// </summary>
        private const int LocalAccountId = LocalAccount.LocalAccountId;

        private readonly Transfer _transfer;

        public TransferViewModel(Transfer transfer)
        {
            _transfer = transfer;
            // The resolver gets both this view model and the transfer. It is set before the event
            // subscriptions.
            _transfer.Resolver = new DialogResolver(this, _transfer);
            _transfer.StateChanged += TransferOnStateChanged;
            _transfer.ItemsDiscovered += TransferOnItemsDiscovered;
            _transfer.ProgressUpdated += TransferOnProgressUpdated;
            _transfer.ItemStateChanged += TransferOnItemStateChanged;
        }

        private IEnumerable<string> ActiveFileNames
        {
            // Lazy, so each enumeration reads ActiveFiles again.
            get { return _transfer.ActiveFiles.Select(c => c.Name); }
        }

        public IEnumerable<FileEntryBase> FailedFiles
        {
            get { return _transfer.GetFailedItems(); }
        }

        public override object Icon
        {
            get { return FlatIcon.Get("TransferIcon"); }
        }

        public int FailedFilesCount
        {
            get { return _transfer.FailedFilesCount; }
        }

        public TransferState State
        {
            get { return _transfer.State; }
        }

        public bool IsDetailedView { get; set; }

        public long FilesCount
        {
            get { return _transfer.FilesCount; }
        }

        public string TransferDescription
        {
            get { return GetTransferDescription(); }
        }

        public string RemainingItemsDescription
        {
            get { return GetRemainingItemsDescription(); }
        }

        public string ActiveFilesDescription
        {
            get { return GetActiveFilesDescription(); }
        }

        public FileEntryBase SourceFolder { get; internal set; }

        public FileEntryBase DestinationFolder
        {
            get { return _transfer.DestinationFolder; }
        }

        public float CurrentProgress
        {
            get
            {
                // A NaN progress is reported as 0, so the formatted text reads "0.0%" instead of
                // "NaN%".
                if (float.IsNaN(_transfer.CurrentProgress))
                    return 0.0f;

                return _transfer.CurrentProgress;
            }
        }

        public string DisplayState
        {
            get { return GetDisplayState(); }
        }

        public TimeSpan? RemainingTime
        {
            get { return _transfer.RemainingTime; }
        }

        public long CurrentSpeed
        {
            get { return _transfer.Speed; }
        }

        public ICommand RetryFailedItems
        {
            get { return new RelayCommand(OnRetryFailedItems); }
        }

        public ICommand ShowFailedItemsDetails
        {
            get { return new RelayCommand(OnShowFailedItemsDetails); }
        }

        public ICommand OpenSourceFolderCommand
        {
            get { return new RelayCommand(() => OnOpenFolder(SourceFolder)); }
        }

        public ICommand OpenDestinationFolderCommand
        {
            get { return new RelayCommand(() => OnOpenFolder(DestinationFolder)); }
        }

        public ICommand TriggerDetailedView
        {
            get
            {
                return new RelayCommand(() =>
                {
                    IsDetailedView = !IsDetailedView;
                    RaisePropertyChanged(() => IsDetailedView);
                });
            }
        }

        public ICommand ToggleCommand
        {
            get { return new RelayCommand(OnToggle, OnCanToggle); }
        }

        public override Type UserControlType
        {
            get { return typeof(TransfersDialog); }
        }

        public override string DialogTitle
        {
            get { return "New transfer"; }
        }

        public void Start()
        {
            // The transfer's Start runs on a worker task, so callers are not blocked.
            Task.Factory.StartNew(_transfer.Start);
        }

        protected override void OnWindowClosing(CancelEventArgs args)
        {
            // Stops the transfer and leaves args untouched, so the window close is never cancelled
            // here.
            _transfer.Stop();
        }

        private string GetActiveFilesDescription()
        {
            // "--" stands in when no file is active. ActiveFileNames is enumerated once here and
            // again for the join.
            if (!ActiveFileNames.Any())
            {
                return "--";
            }

            // Each name is quoted once, e.g. "a.txt", "b.txt".
            return string.Join(", ", ActiveFileNames.Select(c => string.Format("\"{0}\"", c)));
        }

        private string GetDisplayState()
        {
            // For example, progress 12.34 with 2 failures gives "12.3% completed (2 errors)". With
            // no failures it gives "12.3% completed".
            if (State == TransferState.Active || State == TransferState.Completed)
            {
                if (FailedFilesCount != 0)
                {
                    return string.Format("{0:0.0}% completed ({1} errors)", CurrentProgress, FailedFilesCount);
                }

                return string.Format("{0:0.0}% completed", CurrentProgress);
            }

            if (State == TransferState.Initializing)
                return string.Format("Discovered {0} items", FilesCount);

            // This must come before the general Stopped check. A transfer paused before its
            // initialization finished shows its discovery count instead of a percentage.
            if (State == TransferState.Stopped && !_transfer.IsInitialized)
                return string.Format("Paused - Discovered {0} items", FilesCount);

            if (State == TransferState.Stopped)
                return string.Format("Paused - {0} complete", string.Format("{0: 0.0}% ", CurrentProgress));

            if (State == TransferState.Failed)
                return string.Format("Error - {0: 0.0}% complete", CurrentProgress);

            // Any state not matched above gives null.
            return null;
        }

        private string GetRemainingItemsDescription()
        {
            // For example, 10 files with 2 failed and 5 uploaded leaves 3. The size is the total
            // minus the bytes transferred, formatted with FormatSize.
            var remainingFiles = _transfer.FilesCount - FailedFilesCount - _transfer.UploadedFilesCount;

            var remainingSize = _transfer.TotalSize - _transfer.TransferredBytes;

            return string.Format("{0} ({1})", remainingFiles, remainingSize.FormatSize());
        }

        private string GetTransferDescription()
        {
            string text = null;
            // A local source wins over a local destination. If neither side is local, a move says
            // "move", and anything else keeps "copy".
            if (State == TransferState.Initializing)
            {
                text = "Preparing to copy";
                if (_transfer.SourceAccount.ID == LocalAccountId)
                    text = "Preparing to upload";
                else if (_transfer.DestinationAccount.ID == LocalAccountId)
                    text = "Preparing to download";
                else if (_transfer.Type == TransferType.Move)
                    text = "Preparing to move";

                return text;
            }

            // If nothing matches, text stays null. For example, 3 files uploading gives "Uploading
            // 3 items", and 1 file downloading gives "Downloading 1 item". A count of 0 also takes
            // the singular form, because only counts above 1 add "s".
            if (_transfer.SourceAccount.ID == LocalAccountId)
                text = "Uploading";
            else if (_transfer.DestinationAccount.ID == LocalAccountId)
                text = "Downloading";
            else if (_transfer.Type == TransferType.Move)
                text = "Moving";
            else if (_transfer.Type == TransferType.Copy)
                text = "Copying";

            return string.Format("{0} {1} item{2}", text, FilesCount, FilesCount > 1 ? "s" : "");
        }

        private bool OnCanToggle()
        {
            // Completed and Failed transfers cannot be toggled. OnToggle acts only on Active,
            // Initializing and Stopped.
            return State != TransferState.Completed && State != TransferState.Failed;
        }

        private void OnOpenFolder(FileEntryBase folder)
        {
            // A DummyFileEntry is ignored, so no tab is opened for it.
            if (folder is DummyFileEntry)
                return;

            BrowserItemViewModel browserItem;

            // A folder whose account ID matches the source account is resolved through the
            // source's connection manager. Every other folder goes through the destination's.
            if (folder.AccountId == _transfer.SourceAccount.ID)
            {
                browserItem = _transfer.SourceAccount.ConnectionManager.ToFileEntryViewModel(folder);
            }
            else
            {
               browserItem = _transfer.DestinationAccount.ConnectionManager.ToFileEntryViewModel(folder);
            }

            TabsControlManager.Instance.Open(new BrowserViewModel(browserItem));
        }

        private void OnRetryFailedItems()
        {
            // Clears the failed items, then refreshes every derived display property. Only a
            // Failed or Completed transfer is started again here. In any other state, Start is not
            // called.
            _transfer.ResetFailedItems();

            RaisePropertyChanged(() => CurrentProgress);
            RaisePropertyChanged(() => RemainingTime);
            RaisePropertyChanged(() => CurrentSpeed);
            RaisePropertyChanged(() => DisplayState);
            RaisePropertyChanged(() => State);
            RaisePropertyChanged(() => TransferDescription);
            RaisePropertyChanged(() => FailedFilesCount);

            // Makes the toggle command requery CanExecute, since the state may have left Completed
            // or Failed.
            CommonHelper.Invoke(CommandManager.InvalidateRequerySuggested);
            
            if (_transfer.State == TransferState.Failed || _transfer.State == TransferState.Completed)
            {
                Start();
            }
        }

        private void OnShowFailedItemsDetails()
        {
            // A modal dialog owned by the main window. ShowDialog blocks until it is closed.
            var dialog = new TransferErrorsDialog(this)
            {
                Owner = Application.Current.MainWindow
            };

            dialog.ShowDialog();
        }

        private void OnToggle()
        {
            if (State == TransferState.Active || State == TransferState.Initializing)
            {
                _transfer.Stop();
            }
            else if (State == TransferState.Stopped)
            {
                // Resuming goes through Start, which queues the transfer's own Start on yet
                // another task.
                Task.Factory.StartNew(Start);
            }
        }

        /// <summary>
        /// New items change the file count that the description and state line show.
        /// </summary>
        private void TransferOnItemsDiscovered(object sender, TransferItemsDiscoveredEventArgs args)
        {
            RaisePropertyChanged(() => TransferDescription);
            RaisePropertyChanged(() => RemainingItemsDescription);
            RaisePropertyChanged(() => DisplayState);
        }

        private void TransferOnItemStateChanged(object sender, TransferItemStateChangedEventArgs args)
        {
            RaisePropertyChanged(() => ActiveFilesDescription);
            RaisePropertyChanged(() => RemainingItemsDescription);
            RaisePropertyChanged(() => FailedFilesCount);
        }

        private void TransferOnProgressUpdated(object sender, TransferProgressUpdatedEventArgs args)
        {
            RaisePropertyChanged(() => CurrentProgress);
            RaisePropertyChanged(() => RemainingTime);
            RaisePropertyChanged(() => CurrentSpeed);
            RaisePropertyChanged(() => DisplayState);
        }

        private void TransferOnStateChanged(object sender, TransferStateChangedEventArgs args)
        {
            RaisePropertyChanged(() => State);
            RaisePropertyChanged(() => DisplayState);
            RaisePropertyChanged(() => TransferDescription);
            RaisePropertyChanged(() => ActiveFilesDescription);
            RaisePropertyChanged(() => RemainingItemsDescription);
            RaisePropertyChanged(() => FailedFilesCount);

            // Commands whose CanExecute depends on State, such as ToggleCommand, are requeried
            // after each state change.
            CommonHelper.Invoke(CommandManager.InvalidateRequerySuggested);
        }
    }
}
