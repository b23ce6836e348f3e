/*
 * Base for multi-step wizards shown as tabs. Pages form a two-level tree: a top-level Pages list,
 * each page of which may hold SubPages. GetNextPage and GetPreviousPage walk this tree so that
 * sub-pages come between their parent and the parent's next sibling. Every move goes through
 * Navigate, which lets the current page veto it, opens the new page, leaves the old one and
 * refreshes the properties that depend on CurrentPage. The command predicates split moves into
 * plain Next steps and a DoAction step that enters action pages and, on the last page, closes the
 * wizard.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using BelriDor.Base.Misc;
using BelriDor.Views.Controls;
using BelriDor.Views.Dialogs;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;

namespace BelriDor.ViewModels
{
    public abstract class WizardViewModel : ViewModelBase, ITab
    {
        protected string _actionName;
        private WizardPageViewModel _currentPage;
        private string _footerText;
        private string _footerUrl;
        private string _footerUrlText;
        private bool _isBusy;

        public WizardViewModel()
        {
            Pages = new ObservableCollection<WizardPageViewModel>();
        }

        public bool IsBusy
        {
            get { return _isBusy; }
            set
            {
                _isBusy = value;
                RaisePropertyChanged(() => IsBusy);
            }
        }

        public string FooterText
        {
            get { return _footerText; }
            set
            {
                _footerText = value;
                RaisePropertyChanged(() => FooterText);
                // IsHyperLinkFooter is re-raised by every footer setter, though its value comes
                // from FooterUrl alone.
                RaisePropertyChanged(() => IsHyperLinkFooter);
            }
        }

        public string FooterUrlText
        {
            get { return _footerUrlText; }
            set
            {
                _footerUrlText = value;
                RaisePropertyChanged(() => FooterUrlText);
                RaisePropertyChanged(() => IsHyperLinkFooter);
            }
        }

        public string FooterUrl
        {
            get
            {
                // A null URL reads as empty, so IsHyperLinkFooter stays false until a non-empty
                // URL is set.
                return _footerUrl ?? string.Empty;
            }
            set
            {
                _footerUrl = value;
                RaisePropertyChanged(() => FooterUrl);
                RaisePropertyChanged(() => IsHyperLinkFooter);
            }
        }

        public bool IsHyperLinkFooter
        {
            get
            {
                return !string.IsNullOrEmpty(FooterUrl);
            }
        }

        public bool IsNextPageIsActionPage
        {
            get
            {
                var nextPage = GetNextPage(CurrentPage);
                return nextPage != null && nextPage.IsActionPerformPage;
            }
        }

        public WizardPageViewModel CurrentPage
        {
            get { return _currentPage; }
            set
            {
                _currentPage = value;
                RaisePropertyChanged(() => CurrentPage);
            }
        }

        public ObservableCollection<WizardPageViewModel> Pages { get; protected set; }

        public string ActionName
        {
            get
            {
                // On the final page the action button reads a translated "Close"; elsewhere it
                // shows the _actionName set by the subclass.
                if (IsLastPage())
                {
                    return LanguageManager.Instance.TranslatedString("Close");
                }

                return _actionName;
            }
        }

        public ICommand GoNextCommand
        {
            // A new RelayCommand is built on each read, with the private Can* methods as its
            // enabled predicates.
            get { return new RelayCommand(OnGoNext, CanGoNext); }
        }

        public ICommand GoBackCommand
        {
            get { return new RelayCommand(OnGoBack, CanGoBack); }
        }

        public ICommand CancelCommand
        {
            get { return new RelayCommand(Close, CanCancel); }
        }

        public ICommand DoActionCommand
        {
            get { return new RelayCommand(OnDoAction, CanDoAction); }
        }

        public ICommand WizardDialogLoaded
        {
            get { return new RelayCommand<RoutedEventArgs>(OnWizardDialogLoaded); }
        }

        /// <summary>
        /// Null until WizardDialogLoaded fires and captures the hosting window.
        /// </summary>
        public WizardWindow WizardWindow { get; private set; }
        public virtual object Icon
        {
            get
            {
                return null;
            }
        }

        public virtual string Title
        {
            get
            {
                return null;
            }
        }

        public Type UserControlType
        {
            get
            {
                return typeof(Wizard);
            }
        }

        public void OnClosing(ClosingEventArgs args)
        {
        }

        public void Close()
        {
            // Closes the dialog window if one was captured, then removes this wizard from the tab
            // manager.
            WizardWindow?.Close();
            TabsControlManager.Instance.Close(this);
        }

        public WizardPageViewModel GetNextPage(WizardPageViewModel startFromPage)
        {
            // Take Pages [A, B(b1, b2), C]. Next of A is B, and next of B is b1 because sub-pages
            // come first. Next of b1 is b2, next of b2 is C by stepping back to B in Pages, and
            // next of C is null.
            var page = startFromPage;
            var pagesStack = Pages;

            if (page.SubPages.Any())
            {
                return page.SubPages.First();
            }

            if (page.Parent != null)
            {
                // The last sub-page continues from its parent's position in Pages; any other
                // sub-page moves on among its siblings.
                if (page.Parent.SubPages.Last() == page)
                {
                    page = page.Parent;
                }
                else
                {
                    pagesStack = page.Parent.SubPages;
                }
            }

            var pageIndex = pagesStack.IndexOf(page);
            if (pageIndex == pagesStack.Count - 1) //last page
            {
                return null;
            }

            pageIndex++;
            return pagesStack[pageIndex];
        }

        public WizardPageViewModel GetPreviousPage(WizardPageViewModel startFromPage)
        {
            // With the same tree, previous of C is b2, because a page with sub-pages is entered at
            // its last one. Previous of b2 is b1, of b1 is its parent B, of B is A, and of A is
            // null.
            var page = startFromPage;
            var pagesStack = Pages;

            if (page.Parent != null)
            {
                if (page.Parent.SubPages.First() == page)
                {
                    return page.Parent;
                }

                pagesStack = page.Parent.SubPages;
            }

            var pageIndex = pagesStack.IndexOf(page);
            if (pageIndex == 0)
            {
                return null;
            }

            pageIndex--;
            page = pagesStack[pageIndex];
            if (page.SubPages.Any())
            {
                return page.SubPages.Last();    
            }

            return page;
        }

        public void OnGoBack()
        {
            // Re-checks CanGoBack so a missing or disabled previous page is never entered.
            if (CanGoBack())
            {
                Navigate(GetPreviousPage(CurrentPage));
            }
        }

        public void OnGoNext()
        {
            Navigate(GetNextPage(CurrentPage));
        }

        protected void Navigate(WizardPageViewModel page)
        {
            if (CurrentPage != null)
            {
                // The current page can veto leaving for the target page. Nothing changes when it
                // returns false.
                if(!CurrentPage.CanNavigateFrom(page)) return;
            }

            var fromPage = CurrentPage;
            CurrentPage = page;

            // The new page is opened before the old page's OnLeave runs.
            CurrentPage.OnOpen();
            if (fromPage != null)
            {
                fromPage.OnLeave();
            }

            // Both are computed from CurrentPage, so they need explicit notifications after the
            // switch.
            RaisePropertyChanged(() => ActionName);
            RaisePropertyChanged(() => IsNextPageIsActionPage);
        }

        protected void SetPages(params WizardPageViewModel[] pages)
        {
            Pages.Clear();
            
            foreach (var page in pages)
            {
                // Each page is linked back to this wizard before it joins the collection.
                page.SetWizard(this);
                Pages.Add(page);
            }
        }

        private bool CanCancel()
        {
            // Cancelling is disabled once there is no next page, where the action button acts as
            // Close instead.
            if (GetNextPage(CurrentPage) == null)
            {
                return false;
            }

            return true;
        }

        private bool CanDoAction()
        {
            var nextPage = GetNextPage(CurrentPage);
            if (nextPage != null)
            {
                // CanGoNext refuses action pages, so the step into one goes through DoAction and
                // needs the current page to be valid. With no next page, DoAction is enabled only
                // on the last page.
                return nextPage.IsActionPerformPage && CurrentPage.IsValid;
            }

            return IsLastPage();
        }

        private bool CanGoBack()
        {
            var prevPage = GetPreviousPage(CurrentPage);

            // A previous page that exists but is disabled blocks going back.
            if (prevPage != null && prevPage.IsEnabled)
            {
                return true;
            }

            return false;
        }

        private bool CanGoNext()
        {
            var nextPage = GetNextPage(CurrentPage);
            if (CurrentPage.IsValid && nextPage != null && !nextPage.IsActionPerformPage)
            {
                return true;
            }

            return false;
        }

        private bool IsLastPage()
        {
            if (CurrentPage.Parent != null)
            {
                // A sub-page is last only when its parent is the last top-level page and it is
                // that parent's last sub-page.
                return Pages.Last() == CurrentPage.Parent && CurrentPage.Parent.SubPages.Last() == CurrentPage;
            }

            return Pages.Last() == CurrentPage;
        }

        private void OnDoAction()
        {
            // On the last page the action closes the wizard; otherwise it advances like Next, into
            // the following page.
            if (IsLastPage())
            {
                Close();
                return;
            }
            
            OnGoNext();
        }

        private void OnWizardDialogLoaded(RoutedEventArgs eventArgs)
        {
            // The loaded event's original source is taken as the hosting WizardWindow. A source of
            // any other type makes the cast throw.
            WizardWindow = (WizardWindow)eventArgs.OriginalSource;
        }
    }
}
