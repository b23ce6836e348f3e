/*
 * Base for wizard pages, each with a translated header and step name, an optional parent, child
 * pages and a link to the wizard set by SetWizard or AddSubPage. IsSelected, IsEnabled and IsValid
 * ask the wizard for the current, previous or next page, so the wizard must be set before they are
 * read, including from RaisePropertyChanged. Validity chains backwards: by default a page is valid
 * when its previous page is, and it is enabled when its own flag allows and the previous page is
 * valid. Every property change also requeries commands and, while this page is valid, notifies
 * IsEnabled on all later pages.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using BelriDor.Base;
using BelriDor.Base.Misc;
using GalaSoft.MvvmLight;
using LiteDB;
using Newtonsoft.Json;

namespace BelriDor.ViewModels
{
    public abstract class WizardPageViewModel : ViewModelBase
    {
        public abstract Type PageControlType { get; }

        private bool _isEnabled = true;
        protected WizardPageViewModel(string header, string stepName, WizardPageViewModel parent)
        {
            // header and stepName are keys looked up through LanguageManager, not shown text.
            Header = LanguageManager.Instance.TranslatedString(header);
            StepName = LanguageManager.Instance.TranslatedString(stepName);
            Parent = parent;
            SubPages =  new ObservableCollection<WizardPageViewModel>();
        }

        /// <summary>
        /// The single-string form uses the header as step name too and has no parent.
        /// </summary>
        protected WizardPageViewModel(string header) : this(header, header, null)
        {
        }

        protected WizardViewModel Wizard { get; private set; }
        public ObservableCollection<WizardPageViewModel> SubPages { get; }
        public string Header { get; protected set; }
        public string StepName { get; protected set; }

        public bool IsSelected
        {
            get { return Wizard.CurrentPage == this; }
            // The assigned value is ignored; the setter only notifies, as selection comes from the
            // wizard's current page.
            set { RaisePropertyChanged(() => IsSelected); }
        }

        public bool IsEnabled
        {
            get
            {
                // An explicit disable wins regardless of the previous page.
                if (!_isEnabled)
                    return false;

                var prev = Wizard.GetPreviousPage(this);
                // A page with no previous page is enabled unless disabled explicitly.
                return prev == null || prev.IsValid;
            }
            set
            {
                _isEnabled = value;
                RaisePropertyChanged(() => IsEnabled);
            }
        }

        public WizardPageViewModel Parent { get; protected set; }
        protected static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();

        public virtual bool IsValid
        {
            get
            {
                // By default this recurses back to the first page: for pages A, B, C, C.IsValid
                // asks B, B asks A, and A has no previous page, so all are valid; an override
                // returning false invalidates every later page.
                var prev = Wizard.GetPreviousPage(this);
                return prev == null || prev.IsValid;
            }
        }

        public virtual bool IsActionPerformPage => false;


        public ICommand FooterUrlClickCommand
        {
            get
            {
                return new GalaSoft.MvvmLight.CommandWpf.RelayCommand<string>(OnFooterUrlClick);
            }
        }

        public void AddSubPage(WizardPageViewModel page)
        {
            page.Parent = this;
            // The child copies the wizard held now; a later SetWizard on this page does not reach
            // it.
            page.Wizard = Wizard;
            SubPages.Add(page);
        }

        public virtual bool CanNavigateFrom(WizardPageViewModel nextPage)
        {
            return true;
        }

        public virtual void OnLeave()
        {
            RaisePropertyChanged(() => IsSelected);
        }

        public virtual void OnOpen()
        {
            RaisePropertyChanged(() => IsSelected);
        }

        public override void RaisePropertyChanged(string propertyName)
        {
            base.RaisePropertyChanged(propertyName);
            CommonHelper.Invoke(CommandManager.InvalidateRequerySuggested);

            // Later pages' enabling depends on this page's validity, so they are re-notified;
            // while this page is invalid they are not notified.
            if (IsValid)
            {
                var nextPage = Wizard.GetNextPage(this);
                while (nextPage != null)
                {
                    nextPage.RaisePropertyChanged(() => nextPage.IsEnabled);
                    nextPage = Wizard.GetNextPage(nextPage);
                }
            }
        }

        public void SetWizard(WizardViewModel wizard)
        {
            Wizard = wizard;
        }

        /// <summary>
        /// Walks back to the first page, so after this no earlier page can be entered again through
        /// IsEnabled.
        /// </summary>
        protected void DisablePreviousPages()
        {
            var page = Wizard.GetPreviousPage(this);
            while (page != null)
            {
                page.IsEnabled = false;
                page = Wizard.GetPreviousPage(page);
            }
        }

        private void OnFooterUrlClick(string url)
        {
            // A null url is ignored; any other value goes straight to Process.Start.
            if (url != null)
                System.Diagnostics.Process.Start(url);
        }
    }
}
