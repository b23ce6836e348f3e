/*
 * Holds the browser's search box text and turns a Return key press into navigation to a
 * SearchItemViewModel. Outside any account, a dialog lets the user choose among the home folder's
 * non-social accounts. Inside an account, the search covers that account's top-level folder.
 * BrowserNavigation calls RefreshProperties after each successful navigation to update the
 * watermark and clear stale queries.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using BelriDor.Base;
using BelriDor.Base.Browser;
using BelriDor.ViewModels.Misc;
using BelriDor.Views.Dialogs;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;

namespace BelriDor.ViewModels.Browser
{
    public class BrowserSearch : ViewModelBase
    {
        private readonly BrowserViewModel _browser;
        private string _searchQuery;

        public BrowserSearch(BrowserViewModel browser)
        {
            _browser = browser;
        }

        public string SearchQuery
        {
            get { return _searchQuery; }
            set
            {
                // The change notification is raised on every set, even when the value is
                // unchanged.
                _searchQuery = value;
                RaisePropertyChanged(() => SearchQuery);
            }
        }

        public string SearchWatermark
        {
            get
            {
                // The watermark names the current account, or the home folder when the current
                // folder has no account.
                if (_browser.Content.CurrentFolder.Account != null)
                {
                    return $"Search {_browser.Content.CurrentFolder.Account.Title}";
                }

                return $"Search {_browser.Content.HomeFolder.Name}";
            }
        }

        public ICommand SearchBoxKeyDownCommand => new RelayCommand<KeyEventArgs>(OnSearchBoxKeyDown);

        public void RefreshProperties()
        {
            RaisePropertyChanged(() => SearchWatermark);
            // The query is kept only while search results are shown, so it stays beside its
            // results and is cleared in any other folder.
            if (_browser.Content.CurrentFolder is SearchItemViewModel == false)
            {
                SearchQuery = string.Empty;
            }
        }

        private void OnSearchBoxKeyDown(KeyEventArgs e)
        {
            // Only Return starts a search. Other keys fall through with Handled left unset.
            if (e.Key == System.Windows.Input.Key.Return)
            {
                // An empty query shows a message and returns before Handled is set.
                if (string.IsNullOrEmpty(SearchQuery))
                {
                    CommonHelper.ShowErrorMessage(LanguageManager.Instance.Please_enter_the_keyword);
                    return;
                }

                if (_browser.Content.CurrentFolder.Account == null)
                {
                    // Lists the home folder's direct children as candidate accounts, leaving out
                    // those whose account type is Social.
                    var searchViewModel = new SearchDialogViewModel(_browser.Content.HomeFolder.GetContent(false).Result
                        .Where(folder => folder.Account.AccountType != ServiceAccountType.Social).ToList());

                    // The search starts only when the dialog invokes this callback with the chosen
                    // accounts. SearchQuery is read at that moment, not when the dialog opens.
                    searchViewModel.OnStartSearch = (selectedAccounts) =>
                    {
                        var searchItem = new SearchItemViewModel(SearchQuery, selectedAccounts.ToList());
                        _browser.Navigation.Navigate(searchItem);
                    };

                    var dialog = new Dialog(searchViewModel);
                    dialog.ShowDialog();
                }
                else
                {
                    // Picks the one home child whose account matches the current folder's account,
                    // so the search covers that whole account rather than only the current folder.
                    var folderVM = _browser.Content.HomeFolder.GetContent(false).Result.Single(
                         c => c.Account == _browser.Content.CurrentFolder.Account);

                    var searchItem = new SearchItemViewModel(SearchQuery, new List<BrowserItemViewModel>()
                    {
                        folderVM
                    });

                    _browser.Navigation.Navigate(searchItem);
                }

                e.Handled = true;
            }
        }
    }
}
