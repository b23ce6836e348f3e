/*
 * Backs the dialog shown when a transferred file already exists at its destination. The view binds
 * to the header and to the Skip and Replace commands, and each command records the choice in
 * SelectedAction and closes the dialog with a true result. ApplyForAll is a plain settable flag
 * with no logic of its own here.
 */
namespace BelriDor.ViewModels.Transfers
{
    #region

    using System;
    using System.Windows.Input;

    using BelriDor.Base.Transfers;
    using BelriDor.Models;
    using BelriDor.Views.Dialogs.Transfers;

    using GalaSoft.MvvmLight.CommandWpf;

    #endregion

    public class FileExistsDialogViewModel : DialogViewModel
    {
        #region Constructors and Destructors

        public FileExistsDialogViewModel(FileEntryBase file)
        {
            File = file;
        }

        #endregion

        #region Public Properties

        public string Header => $@"The file  already exists: ""{File.Name}""";

        public override Type UserControlType
        {
            get
            {
                return typeof(FileExistsDialog);
            }
        }

        public ICommand SkipCommand
        {
            get
            {
                // Each read of the property builds a new RelayCommand with no CanExecute check, so
                // the bound button is always enabled.
                return new RelayCommand(OnSkip);
            }
        }

        public ICommand ReplaceCommand
        {
            get
            {
                return new RelayCommand(OnReplace);
            }
        }

        public FileExistsAction SelectedAction { get; private set; }

        public bool ApplyForAll { get; set; }

        public FileEntryBase File { get; }

        #endregion

        #region Methods

        private void OnSkip()
        {
            SelectedAction = FileExistsAction.Skip;
            Close(true);
        }

        private void OnReplace()
        {
            SelectedAction = FileExistsAction.Replace;
            Close(true);
        }

        #endregion
    }
}
