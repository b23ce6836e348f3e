/*
 * Backs the dialog shown when a folder could not be created during a transfer, holding the folder
 * and the exception that caused the failure. Skip and Retry store their choice in SelectedAction
 * and close the dialog. ShowDetails opens a message box with the exception's message on top of
 * this dialog without closing it.
 */
namespace BelriDor.ViewModels.Transfers
{
    using System;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Input;

    using BelriDor.Base.Transfers;
    using BelriDor.Models;
    using BelriDor.ViewModels.Misc;

    using GalaSoft.MvvmLight.CommandWpf;

    using FolderCreationErrorAction = BelriDor.Base.Transfers.FolderCreationErrorAction;

    public class FolderErrorDialogViewModel : DialogViewModel
    {
        private readonly Exception _exception;

        public FolderErrorDialogViewModel(FileEntryBase folder, Exception exception)
        {
            this._exception = exception;
            this.Folder = folder;
            // ThrowError is the starting value, so a dialog closed without pressing Skip or Retry
            // reports ThrowError.
            this.SelectedAction = FolderCreationErrorAction.ThrowError;
        }

        public FileEntryBase Folder { get; }

        public override Type UserControlType => typeof(Views.Dialogs.Transfers.FolderErrorDialog);

        public ICommand SkipCommand => new RelayCommand(this.OnSkip);

        public ICommand RetryCommand => new RelayCommand(this.OnRetry);

        public ICommand ShowDetailsCommand => new RelayCommand(this.OnShowDetails);

        public FolderCreationErrorAction SelectedAction { get; private set; }

        private void OnShowDetails()
        {
            // The sub-dialog is shown from a new task rather than on the calling thread.
            Task.Factory.StartNew(
                () =>
                    {
                        this.ShowSubDialog(new MessageBoxDialogViewModel(this._exception.Message, MessageBoxButton.OK, MessageBoxImage.Error));
                    });
        }

        private void OnRetry()
        {
            this.SelectedAction = FolderCreationErrorAction.Retry;
            this.Close(true);
        }

        private void OnSkip()
        {
            this.SelectedAction = FolderCreationErrorAction.Skip;
            this.Close(true);
        }
    }
}
