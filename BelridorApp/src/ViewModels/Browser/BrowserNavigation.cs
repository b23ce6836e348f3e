/*
 * Moves the browser between folders. Each request stops whatever is loading, then opens the target
 * folder on a background task, records it in NavigationHistory and notifies the bound views.
 * Folders being loaded are kept in a locked list, so a stop request can call StopLoading on all of
 * them, whether it comes from the stop command or from the next navigation. The back, forward,
 * home, breadcrumb and refresh commands all end in Navigate and differ only in how they pick the
 * folder and which NavigationType they pass.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using BelriDor.Base;
using BelriDor.Base.Browser;
using BelriDor.Views.Dialogs;
using GalaSoft.MvvmLight.CommandWpf;
using NLog;

namespace BelriDor.ViewModels.Browser
{
    public class BrowserNavigation
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        private readonly BrowserViewModel _browser;
        /// <summary>
        /// Holds folders whose background load has started and not yet finished. The list is shared
        /// between the UI thread and the load tasks, so every access locks the list itself.
        /// </summary>
        private readonly List<BrowserItemViewModel> _currentlyLoadingFolders;

        public BrowserNavigation(BrowserViewModel browser)
        {
            _browser = browser;
            _currentlyLoadingFolders = new List<BrowserItemViewModel>();
            NavigationHistory = new NavigationHistoryCollection<BrowserItemViewModel>();
        }

        /// <summary>
        /// Reads the connection manager of the current folder's account on every access; null if
        /// the current folder has no account.
        /// </summary>
        private ConnectionManagerBase Manager => _browser.Content.CurrentFolder.Account?.ConnectionManager;

        public ICommand NavigateHomeCommand
        {
            get { return new RelayCommand(OnNavigateHome); }
        }

        public ICommand NavigateForwardCommand
        {
            // Can-execute checks NavigationHistory, so forward is enabled only while a next entry
            // exists. Like the other getters, this one builds a new RelayCommand on every read.
            get { return new RelayCommand(OnNavigateForward, OnCanNavigateForward); }
        }

        public ICommand NavigateBackwardCommand
        {
            get { return new RelayCommand(OnNavigateBackward, OnCanNavigateBackward); }
        }

        public ICommand StopActionCommand
        {
            get { return new RelayCommand(OnStopNavigation); }
        }

        public ICommand BreadCrumbNavigationCommand
        {
            get { return new RelayCommand<string>(OnBreadCrumbNavigation); }
        }

        public ICommand RefreshCommand
        {
            get
            {
                return new RelayCommand(Refresh);
            }
        }

        public NavigationHistoryCollection<BrowserItemViewModel> NavigationHistory { get; }

        internal void Navigate(BrowserItemViewModel folder,
            NavigationType navType = NavigationType.NewFolder)
        {
            // Every earlier load that is still tracked is asked to stop before the new one begins.
            OnStopNavigation();

            // The folder is tracked from now until its load ends so that a later stop request can
            // cancel it.
            lock (_currentlyLoadingFolders)
            {
                _currentlyLoadingFolders.Add(folder);
            }

            Task.Factory.StartNew(() =>
            {
                try
                {
                    // A Refresh navigation passes true as OpenFolder's second argument, and every
                    // other type passes false. History and notifications are updated only after
                    // OpenFolder returns without throwing.
                    _browser.Content.OpenFolder(folder, navType == NavigationType.Refresh);
                    NavigationHistory.Update(folder, navType);
                    OnNavigated();
                }
                catch (Exception ex)
                {
                    // The exception is unwrapped first. An OperationCanceledException is ignored
                    // silently, and any other failure is logged and reported to the user.
                    if (CommonHelper.GetOriginalException(ex) is OperationCanceledException == false)
                    {
                        OnNavigationFailed(folder, ex);
                    }
                }
                finally
                {
                    // Removal runs whether the load succeeded, failed or was cancelled, so a
                    // finished folder is not stopped again by a later request.
                    lock (_currentlyLoadingFolders)
                    {
                        _currentlyLoadingFolders.Remove(folder);
                    }
                }
            });
        }

        private void OnNavigated()
        {
            _browser.RaisePropertyChanged("ToolBarButtons");
            _browser.RaisePropertyChanged("Icon");
            _browser.RaisePropertyChanged("Title");
            _browser.Search.RefreshProperties();


            _browser.Content.CurrentFolder.RaisePropertyChanged("SubFoldersView");
            _browser.Content.CurrentFolder.RaisePropertyChanged("HasSubFolders");
        }

        private void OnBreadCrumbNavigation(string path)
        {
            // Searches history newest-first for the breadcrumb path within the current folder's
            // account. For example, "/Docs" matches only an entry that has the same account.
            var entry = NavigationHistory.History.LastOrDefault(
                c => c.FullName == path &&
                     c.Account == _browser.Content.CurrentFolder.Account);

            // For the search results path, a second lookup drops the account condition and matches
            // by path only.
            if (entry == null && path == "/Search results")
            {
                entry = NavigationHistory.History.LastOrDefault(c => c.FullName == path);
            }

            // When history has no match, the current account's connection manager resolves the
            // path and builds a view model for it. Without a manager, the click does nothing.
            if (entry == null && Manager != null)
            {
                var item = Manager.GetItemByPath(path);
                entry = Manager.ToFileEntryViewModel(item);
            }

            // Clicking the breadcrumb of the folder already shown causes no navigation.
            if (entry != null && entry != _browser.Content.CurrentFolder)
            {
                Navigate(entry);
            }
        }

        private bool OnCanNavigateBackward()
        {
            return NavigationHistory.GetPreviousItem() != null;
        }

        private bool OnCanNavigateForward()
        {
            return NavigationHistory.GetNextItem() != null;
        }

        private void OnNavigateBackward()
        {
            // The history item is passed with NavigationType.Backward, so NavigationHistory.Update
            // receives the direction instead of a new-folder entry.
            Navigate(NavigationHistory.GetPreviousItem(), NavigationType.Backward);
        }

        private void OnNavigateForward()
        {
            Navigate(NavigationHistory.GetNextItem(), NavigationType.Forward);
        }

        private void OnNavigateHome()
        {
            // Home is skipped when it is already the current folder, so NavigationHistory.Update
            // is not called.
            if (_browser.Content.CurrentFolder != _browser.Content.HomeFolder)
            {
                Navigate(_browser.Content.HomeFolder);
            }
        }

        private void OnNavigationFailed(BrowserItemViewModel folder, Exception ex)
        {
            Logger.Error(ex, "Folder open");
            CommonHelper.ShowErrorMessage(
                $"Error while opening {folder.Name}. \nPlease try again or contact support");
        }

        public void Refresh()
        {
            Navigate(_browser.Content.CurrentFolder, NavigationType.Refresh);
        }

        private void OnStopNavigation()
        {
            // Clears the busy flag, then asks the current folder and each tracked folder to stop.
            // Entries stay in the list until their own task's finally block removes them.
            _browser.IsBusy = false;
            _browser.Content.CurrentFolder?.StopLoading();
            lock (_currentlyLoadingFolders)
            {
                _currentlyLoadingFolders.ForEach(c =>
                {
                    c.StopLoading();
                });
            }
        }
    }
}
