/*
 * Backs the first page of the add-account wizard, where the user picks a storage service. The
 * constructor builds one entry per registered account type from that type's attributes and exposes
 * them as a view grouped and sorted by provider group. Choosing an entry writes it to the wizard,
 * which creates the account and rebuilds the later pages. The page then updates the wizard footer
 * with a sign-up prompt when the service has a registration URL.
 */
namespace BelriDor.ViewModels.Wizards.AddAccount
{
    #region

    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows.Data;

    using BelriDor.Base;
    using BelriDor.Base.Misc;
    using BelriDor.Models;

    #endregion

    internal class AccountSelectionPageViewModel : WizardPageViewModel
    {
        #region Constructors and Destructors

        public AccountSelectionPageViewModel()
            : base("Select a cloud")
        {
            Services = CollectionViewSource.GetDefaultView(GetServices());
            // Grouping and sorting are added only when the view has none yet, so the same
            // description is never added twice to a shared default view.
            if (Services.GroupDescriptions.Count == 0)
            {
                Services.GroupDescriptions.Add(new PropertyGroupDescription("ProviderType"));
            }
            if (Services.SortDescriptions.Count == 0)
            {
                Services.SortDescriptions.Add(new SortDescription("ProviderType", ListSortDirection.Ascending));
            }
        }

        #endregion

        #region Properties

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
                return typeof(Views.Wizards.AddAccount.AccountSelectionPage);
            }
        }

        #endregion

        public ICollectionView Services { get; }

        public StorageServiceEntry SelectedService
        {
            get
            {
                return Wizard.SelectedService;
            }
            set
            {
                // The wizard is updated first because UpdateFooter reads Wizard.ServiceAccount,
                // which the wizard's setter replaces with a new account for the chosen service.
                Wizard.SelectedService = value;
                UpdateFooter(value);
                RaisePropertyChanged(() => SelectedService);
            }
        }

        public override bool IsValid
        {
            get
            {
                return base.IsValid && SelectedService != null;
            }
        }

        #region Methods

        private List<StorageServiceEntry> GetServices()
        {
            var services = new List<StorageServiceEntry>();
            // Types marked AddDisabled are left out entirely, while types marked Disabled are
            // still listed with IsDisabled set. An entry without a Group attribute lands in the
            // "Common" group, and its logo is the Resources/logo-big.png resource of the type's
            // own assembly.
            foreach (Type type in AccountsManager.AccountTypes)
            {
                var attributes = type.GetCustomAttributes(true);
                if (attributes.OfType<AddDisabledAttribute>().Any())
                {
                    continue;
                }
                var note = attributes.OfType<NoteAttribute>().FirstOrDefault();
                var signUpUrl = attributes.OfType<SignUpUrlAttribute>().FirstOrDefault();
                var group = attributes.OfType<GroupAttribute>().FirstOrDefault();
                var disabled = attributes.OfType<DisabledAttribute>().FirstOrDefault();
                var service = new StorageServiceEntry(type)
                             {
                                 IsDisabled = disabled != null,
                                 Image =
                                     $"pack://application:,,,/{type.Assembly.GetName().Name};Component/Resources/logo-big.png",
                                 Note = note?.Note,
                                 NewAccountRegistrationUrl = signUpUrl?.Url
                             };
                service.ProviderType = group?.Name ?? "Common";

                services.Add(service);
            }
            return services;
        }

        #endregion

        public override void OnLeave()
        {
            // Clears the sign-up footer so it does not carry over to the next page.
            Wizard.FooterText = null;
            Wizard.FooterUrlText = null;
            base.OnLeave();
        }

        private void UpdateFooter(StorageServiceEntry value)
        {
            if (value != null && !string.IsNullOrEmpty(value.NewAccountRegistrationUrl))
            {
                Wizard.FooterText =
                    string.Format(LanguageManager.Instance.Dont_have_0_account, Wizard.ServiceAccount.ProviderDisplayName);
                Wizard.FooterUrlText = LanguageManager.Instance.Sign_up_for_it_now;
            }
            else
            {
                Wizard.FooterText = null;
                Wizard.FooterUrlText = null;
            }
            // Set in both branches, so the link target follows the selected service even when the
            // texts are cleared; it is null when nothing is selected.
            Wizard.FooterUrl = Wizard.SelectedService?.NewAccountRegistrationUrl;
        }
    }
}
