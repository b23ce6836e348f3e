/*
 * Lets the user pick accounts to search from a list box and hands the chosen ones to the
 * OnStartSearch delegate. The dialog control is captured in OnSetUserControl. The Select All,
 * Select None and Search actions all read or change that list box's selection, so they depend on
 * the capture having run. Search is disabled while nothing is selected.
 */
namespace BelriDor.ViewModels.Misc
{
    #region Using Directives

    using System;
    using System.Linq;
    using System.Collections.Generic;
    using System.Windows.Input;

    using GalaSoft.MvvmLight.CommandWpf;

    using Base;
    using Views.Controls;
    using Views.Dialogs;

    #endregion

    public class SearchDialogViewModel : DialogViewModel
    {
        #region Constructor

        public SearchDialogViewModel(List<BrowserItemViewModel> accounts)
        {
            Accounts = accounts;
        }

        #endregion

        #region Commands

        public ICommand SelectAll => new RelayCommand(OnSelectAll);
        public ICommand SelectNone => new RelayCommand(OnSelectNone);
        public ICommand Cancel => new RelayCommand(OnCancel);

        public ICommand Search => new RelayCommand(
            OnSearch,
            () => (_dialog?.ListBox.SelectedItems.Count ?? 0) > 0
            );

        #endregion

        public List<BrowserItemViewModel> Accounts { get; }

        /// <summary>
        /// Builds a new list from the list box selection on each read, and throws if the dialog
        /// control has not been captured yet.
        /// </summary>
        public List<BrowserItemViewModel> SelectedAccounts => _dialog.ListBox.SelectedItems.Cast<BrowserItemViewModel>().ToList();

        #region DialogViewModel

        public override Type UserControlType => typeof(SearchDialog);
        public override string DialogTitle => "Search";
        public override object Icon => FlatIcon.Get("ActionSearchIcon");

        protected override void OnSetUserControl()
        {
            _dialog = UserControl as SearchDialog;
        }

        #endregion

        #region Delegates

        public delegate void SearchDelegate(List<BrowserItemViewModel> accounts);

        #endregion

        public SearchDelegate OnStartSearch;

        #region Private Methods

        private void OnCancel()
        {
            Close(true);
        }

        private void OnSearch()
        {
            // The dialog closes before the callback runs. SelectedAccounts is still read afterward
            // from the list box held in _dialog.
            Close(true);
            OnStartSearch?.Invoke(SelectedAccounts);
        }

        private void OnSelectAll()
        {
            _dialog.ListBox.SelectAll();
        }

        private void OnSelectNone()
        {
            _dialog.ListBox.UnselectAll();
        }

        #endregion

        #region Attributes

        private SearchDialog _dialog;

        #endregion
    }
}
