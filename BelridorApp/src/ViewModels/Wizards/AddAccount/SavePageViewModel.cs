/*
 * Backs the page of the add-account wizard where the new account is named and then registered. The
 * display name reads and writes the wizard account's Title. The account is added to the accounts
 * manager only when the user moves on to the finish page.
 */
namespace BelriDor.ViewModels.Wizards.AddAccount
{
    #region

    using System;

    using BelriDor.Base;
    using BelriDor.Miscellaneous;

    #endregion

    internal class SavePageViewModel : WizardPageViewModel
    {
        #region Constructors and Destructors

        public SavePageViewModel()
            : base("Save")
        {
        }

        #endregion

        #region Public Properties

        public string DisplayName
        {
            get
            {
                return Wizard.ServiceAccount.Title;
            }
            set
            {
                Wizard.ServiceAccount.Title = value;
                RaisePropertyChanged(() => DisplayName);
            }
        }

        private AddAccountWizard Wizard
        {
            get
            {
                return base.Wizard as AddAccountWizard;
            }
        }

        public override Type PageControlType
        {
            get
            {
                return typeof(Views.Wizards.AddAccount.SavePage);
            }
        }

        public override bool IsValid
        {
            get
            {
                return base.IsValid && !string.IsNullOrEmpty(DisplayName);
            }
        }

        #endregion

        #region Public Methods and Operators

        public override void OnOpen()
        {
            // Every open replaces the title with the localized default built from the provider
            // name, so a name typed earlier is lost on return.
            DisplayName = string.Format(LanguageManager.Instance.My_0 , Wizard.ServiceAccount.ProviderDisplayName);
            base.OnOpen();
        }

        public override bool CanNavigateFrom(WizardPageViewModel nextPage)
        {
            if (nextPage is FinishPageViewModel)
            {
                try
                {
                    // A failure is shown and blocks navigation, leaving the wizard on this page;
                    // moving to any other page adds nothing.
                    AccountsManager.Instance.AddNewAccount(Wizard.ServiceAccount);
                }
                catch (Exception ex)
                {
                    CommonHelper.ShowErrorMessage(ex.Message);
                    return false;
                }
            }

            return base.CanNavigateFrom(nextPage);
        }

        #endregion
    }
}
