/*
 * Backs the dialog shown when the destination lacks the free space a transfer needs, telling the
 * user how much more is needed and where. The constructor resolves a display name for the
 * destination from the folder's account, and SubHeaderText formats the shortfall held in
 * _additionalSpaceNeeded. Cancel closes at once with Cancel. Retry asks the FreeSpaceChecker again
 * on a background task, and its continuation either closes with Continue, reports the error, or
 * refreshes the text and the Retry button.
 */
namespace BelriDor.ViewModels.Transfers
{
    #region

    using System;
    using System.IO;
    using System.Threading.Tasks;
    using System.Windows.Input;

    using BelriDor.Base;
    using BelriDor.Base.Storage;
    using BelriDor.Base.Transfers;
    using BelriDor.Models;
    using BelriDor.Views.Dialogs.Transfers;

    using GalaSoft.MvvmLight.CommandWpf;

    #endregion

    internal class NotEnoughSpaceDialogViewModel : DialogViewModel
    {
        #region Fields

        private readonly TransferType _transferType;

        private readonly string _folderName;

        private readonly FreeSpaceChecker _checker;

        /// <summary>
        /// Starts as the shortfall given by the caller and is overwritten by each Retry check.
        /// </summary>
        private long _additionalSpaceNeeded;

        /// <summary>
        /// Guards RetryCommand so a second check cannot start while one runs; it is false only
        /// between the start of a check and its continuation.
        /// </summary>
        private bool _canRetry = true;

        #endregion

        #region Constructors and Destructors

        public NotEnoughSpaceDialogViewModel(FreeSpaceChecker spaceChecker, long additionalSpaceNeeded, FileEntryBase folder, TransferType transferType)
        {
            _transferType = transferType;
            _checker = spaceChecker;
            _additionalSpaceNeeded = additionalSpaceNeeded;
            var account = AccountsManager.Instance.Get(folder.AccountId);
            // For the local account, the folder ID is treated as a local path, and the
            // drive name is shown instead of the account title.
            if (account.ID == LocalAccount.LocalAccountId)
            {
                var drive = new DriveInfo(folder.ID);
                _folderName = drive.Name;
            }
            else
            {
                _folderName = account.Title;
            }
        }

        #endregion

        #region Public Properties

        public string HeaderText => $@"There is not enough space on {_folderName}";

        public string SubHeaderText
        {
            get
            {
                var size = CommonHelper.FormatSize(_additionalSpaceNeeded);
                // The verb is the TransferType member name in lower case, so the text follows
                // whatever the enum member is called.
                var verb = _transferType.ToString().ToLower();
                return $@"You need an additional {size} to {verb} these files";
            }
        }

        public override Type UserControlType
        {
            get
            {
                return typeof(NotEnoughSpaceDialog);
            }
        }

        /// <summary>
        /// Stays at the enum's default value until Cancel or a successful Retry sets it.
        /// </summary>
        public NotEnoughSpaceAction SelectedAction { get; private set; }

        public ICommand CancelCommand
        {
            get
            {
                return new RelayCommand(OnCancel);
            }
        }

        public ICommand RetryCommand
        {
            get
            {
                // CanExecute reads _canRetry; WPF re-queries it after InvalidateRequerySuggested,
                // which the continuation calls when the dialog stays open.
                return new RelayCommand(OnRetry, () => _canRetry);
            }
        }

        #endregion

        #region Methods

        private void OnCancel()
        {
            SelectedAction = NotEnoughSpaceAction.Cancel;
            Close(true);
        }

        private void OnRetry()
        {
            Task.Factory.StartNew(
                () =>
                    {
                        _canRetry = false;
                        // Worked case: if the caller reported 500 bytes and the user then frees
                        // that space, this returns 0 and the continuation closes with Continue; if
                        // it returns 200, the sub-header is redone with 200 bytes formatted.
                        _additionalSpaceNeeded = _checker.GetAmountOfAdditionalBytesNeeded(); 
                    }).ContinueWith(
                        task =>
                            {
                                _canRetry = true;
                                // A failed check is shown and keeps the dialog open. The dialog
                                // closes with Continue only when the amount needed is exactly zero.
                                // Any other result keeps it open with the size text updated.
                                if (task.IsFaulted)
                                {
                                    CommonHelper.ShowErrorMessage(task.Exception.GetBaseException().Message);
                                }
                                else if (_additionalSpaceNeeded == 0)
                                {
                                    SelectedAction = NotEnoughSpaceAction.Continue;
                                    Close(true);
                                }
                                else
                                {
                                    // The continuation runs off the UI thread, so the command
                                    // re-query and the property change go through
                                    // CommonHelper.Invoke.
                                    CommonHelper.Invoke(
                                        () =>
                                            {
                                                CommandManager.InvalidateRequerySuggested();
                                                RaisePropertyChanged(() => SubHeaderText);
                                            });
                                }
                            });
        }

        #endregion
    }
}
