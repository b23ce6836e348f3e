/*
 * Runs the add-account wizard. It starts with only the service selection page. Picking a service
 * creates an account instance of that service's type and rebuilds the page list around it,
 * choosing the authentication page by account kind or by a page type found in the account's
 * assembly.
 */
namespace BelriDor.ViewModels.Wizards
{
    #region

    using System;
    using System.Linq;
    using BelriDor.Base;
    using BelriDor.Models;
    using BelriDor.ViewModels.Wizards.AddAccount;

    #endregion

    public sealed class AddAccountWizard : WizardViewModel
    {
        #region Fields

        private readonly AccountSelectionPageViewModel _accountSelectionPageViewModel;
        private AccountBase _account;
        private StorageServiceEntry _selectedService;

        #endregion

        #region Constructors and Destructors

        public AddAccountWizard()
        {
            _actionName = LanguageManager.Instance.TranslatedString("Save");
            _accountSelectionPageViewModel = new AccountSelectionPageViewModel();
            SetPages(_accountSelectionPageViewModel);
            Navigate(_accountSelectionPageViewModel);
        }

        #endregion

        #region Public Properties

        public StorageServiceEntry SelectedService
        {
            get
            {
                return _selectedService;
            }
            set
            {
                _selectedService = value;
                // A null selection keeps the previous account and pages.
                if (value != null)
                {
                    // The service type needs a public parameterless constructor and must derive
                    // from AccountBase, otherwise this throws; each selection, even of the same
                    // service, creates a new account and drops anything entered for the previous
                    // one.
                    _account = (AccountBase)Activator.CreateInstance(SelectedService.Type);
                    UpdateWizardPages();
                }
            }
        }

        public AccountBase ServiceAccount
        {
            get
            {
                return _account;
            }
        }

        public override object Icon
        {
            get
            {
                return Views.Controls.FlatIcon.Get("PlusIcon");
            }
        }

        public override string Title
        {
            get
            {
                return "Add account";
            }
        }

        #endregion

        #region Methods

        private void UpdateWizardPages()
        {
            var authenticatePage = ServiceAccount is OAuthAccountBase
                                       ? new AuthorizeOAuthAccountPageViewModel()
                                       : (AuthBasePageViewModel)new PasswordAuthPageViewModel();
            // A type named exactly AuthPageViewModel in the account's assembly overrides the
            // default page; SingleOrDefault throws if the assembly holds more than one such type.
            var pageType = ServiceAccount.GetType().Assembly.GetTypes().Where(c => c.Name == "AuthPageViewModel").SingleOrDefault();
            if (pageType != null)
            {
                authenticatePage = (AuthBasePageViewModel)Activator.CreateInstance(pageType);
            }
            // The selection page instance is reused, while the other three pages are created anew
            // on each selection.
            var pages = new System.Collections.Generic.List<WizardPageViewModel>
                            {
                                _accountSelectionPageViewModel, 
                                authenticatePage, 
                                new SavePageViewModel(), 
                                new FinishPageViewModel()
                            };
            SetPages(pages.ToArray());
        }

        #endregion
    }
}
