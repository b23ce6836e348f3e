/*
 * Backs the last page of the add-account wizard, reached after the save page has added the
 * account. Opening it disables the earlier pages. Its command opens the new account's root folder
 * in a browser tab and closes the wizard.
 */
namespace BelriDor.ViewModels.Wizards.AddAccount
{
    #region

    using System;
    using System.Windows.Input;

    using BelriDor.Base;

    using GalaSoft.MvvmLight.CommandWpf;

    #endregion

    internal class FinishPageViewModel : WizardPageViewModel
    {
        #region Constructors and Destructors

        public FinishPageViewModel()
            : base("Done")
        {
        }

        #endregion

        #region Public Properties

        public ICommand OpenAccountCommand
        {
            get
            {
                // The open command is disabled for accounts whose type is Social.
                return
                    new RelayCommand(OnOpenAccount,
                                     () => Wizard.ServiceAccount.AccountType != ServiceAccountType.Social);
            }
        }

        public string OpenAccountButtonText
        {
            get
            {
                return string.Format(LanguageManager.Instance.Open_0, Wizard.ServiceAccount.Title);
            }
        }

        public override Type PageControlType
        {
            get
            {
                return typeof(Views.Wizards.AddAccount.FinishPage);
            }
        }

        private AddAccountWizard Wizard
        {
            get
            {
                return (base.Wizard as AddAccountWizard);
            }
        }
        public string FinishText
        {
            get
            {
                return LanguageManager.Instance.Your_account_was_succesfully_added_to_BelriDor;
            }
        }

        #endregion

        public override bool IsActionPerformPage
        {
            get
            {
                return true;
            }
        }

        #region Methods

        public override void OnOpen()
        {
            base.OnOpen();
            // DisablePreviousPages is called after the base open logic, once the account has
            // already been added.
            DisablePreviousPages();
        }

        private void OnOpenAccount()
        {
            var manager = Wizard.ServiceAccount.ConnectionManager;
            // The tab is built on the storage root folder from the account's connection manager;
            // the wizard closes only after the tab is opened.
            TabsControlManager.Instance.Open(new BrowserViewModel(manager.GetStorageRootFolder()));
            Wizard.Close();
        }

        #endregion
    }
}
