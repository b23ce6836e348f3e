using System;
using BelriDor.Models;
using BelriDor.ViewModels;
using BelriDor.ViewModels.Transfers;

namespace BelriDor.Base.Transfers
{
    /// <summary>
    /// Asks the user through sub-dialogs of the owner dialog. A file-exists answer given with
    /// "apply for all" answers the next ones without asking.
    /// </summary>
    public class DialogResolver : TransferResolver
    {
        #region Fields

        private readonly DialogViewModel _owner;
        private readonly Transfer _transfer;
        private FileExistsAction? _fileExistsActionForAll;

        #endregion

        public DialogResolver(DialogViewModel owner, Transfer transfer)
        {
            _owner = owner;
            _transfer = transfer;
        }

        #region TransferResolver

        public override FileExistsAction ResolveFileExists(FileEntryBase file)
        {
            if (_fileExistsActionForAll.HasValue)
            {
                return _fileExistsActionForAll.Value;
            }

            var dialog = new FileExistsDialogViewModel(file);
            _owner.ShowSubDialog(dialog);
            if (dialog.ApplyForAll)
            {
                _fileExistsActionForAll = dialog.SelectedAction;
            }

            return dialog.SelectedAction;
        }

        public override NotEnoughSpaceAction ResolveNotEnoughSpace(FreeSpaceChecker checker, long additionalBytesNeeded)
        {
            var dialog = new NotEnoughSpaceDialogViewModel(checker, additionalBytesNeeded, _transfer.DestinationFolder, _transfer.Type);
            _owner.ShowSubDialog(dialog);
            return dialog.SelectedAction;
        }

        public override FolderCreationErrorAction ResolveFolderCreationError(FileEntryBase folder, Exception exception)
        {
            var dialog = new FolderErrorDialogViewModel(folder, exception);
            _owner.ShowSubDialog(dialog);
            return dialog.SelectedAction;
        }

        #endregion
    }

    /// <summary>
    /// For saving an app's edited files back to their folder: the files there are the older
    /// versions, so they are replaced without asking.
    /// </summary>
    public class FileSaveConflictResolver : DialogResolver
    {
        public FileSaveConflictResolver(DialogViewModel owner, Transfer transfer)
            : base(owner, transfer)
        {
        }

        public override FileExistsAction ResolveFileExists(FileEntryBase file)
        {
            return FileExistsAction.Replace;
        }
    }
}
