/*
 * Tells the user that opening the file needs an account of the named kind. Both commands close the
 * dialog, and one first opens the add-account wizard in a tab.
 */
using System;
using System.Windows.Input;
using BelriDor.Base.Misc;
using BelriDor.ViewModels.Wizards;
using BelriDor.Views.Dialogs.Apps;

namespace BelriDor.ViewModels.Apps
{
    public class NoRequiredAccountDialogViewModel : DialogViewModel
    {
        private readonly string _accountName;

        public NoRequiredAccountDialogViewModel(string accountName)
        {
            _accountName = accountName;
        }

        public string Header => string.Format("You need {0} account to open this file", _accountName);

        public override Type UserControlType => typeof(NoRequiredAccountDialog);

        /// <summary>
        /// A new command object is built on each read.
        /// </summary>
        public ICommand AddNewAccountCommand => new DelegateCommand(OnAddNewAccount);

        public ICommand CloseCommand => new DelegateCommand(OnClose);

        private void OnAddNewAccount()
        {
            TabsControlManager.Instance.Open(new AddAccountWizard());
            Close(true);
        }

        private void OnClose()
        {
            Close(true);
        }
    }
}
