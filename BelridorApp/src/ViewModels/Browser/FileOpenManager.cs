/*
 * Opens browser items from commands. Folders are navigated into. Files go to an app chosen from
 * the user's association for the extension, else the default app, else one picked in an Open With
 * dialog. Commands that get no item fall back to the current selection. Files always open through
 * OpenApp, which shows a non-modal dialog holding the app, the files and their folder.
 */
namespace BelriDor.ViewModels.Browser
{
    using GalaSoft.MvvmLight.CommandWpf;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Input;
    using BelriDor.Base;
    using BelriDor.Base.Apps;
    using BelriDor.Base.Browser;
    using BelriDor.ViewModels.Apps;
    using BelriDor.ViewModels.Settings;
    using BelriDor.ViewModels.Misc;
    using BelriDor.Views.Dialogs;

    public class FileOpenManager
    {
        private readonly BrowserViewModel _browser;

        public FileOpenManager(BrowserViewModel browser)
        {
            _browser = browser;
        }

        //
        // Properties.
        //

        public ICommand OpenCommand
        {
            get { return new RelayCommand<BrowserItemViewModel>(OnOpen, OnCanOpen); }
        }

        public ICommand OpenWithCommand
        {
            get { return new RelayCommand<BrowserItemViewModel>(OnOpenWith); }
        }

        //
        // Events.
        //

        private bool OnCanOpen(BrowserItemViewModel item)
        {
            // The command parameter wins, and the selection is used only when it is null.
            var target = item ?? _browser.Selection.Item;
            return target != null && target.CanBeOpenned;
        }

        /// <summary>
        /// If item is a folder -> navigate to this folder.
        /// Else if there's a default application -> use it.
        /// Else ask user to select application and remember it.
        /// </summary>
        private void OnOpen(BrowserItemViewModel item)
        {
            item = item ?? _browser.Selection.Item;

            if (item.IsDirectory)
            {
                _browser.Navigation.Navigate(item, NavigationType.NewFolder);
                return;
            }

            // Apps are asked for view-or-edit use. When there are none, an error is shown and
            // nothing opens.
            var apps = AppsManager.Instance.GetAppsToOpenFile(item.Model, OpenType.ViewOrEdit);
            if (!apps.Any())
            {
                CommonHelper.ShowErrorMessage("There is no application to open this file");
                return;
            }

            // The associated name is looked up among the candidates, and SingleOrDefault throws if
            // two candidates share it. With no association, or one naming an app not among them,
            // the first default app is used. With neither, the Open With dialog asks.
            var userChoicedApp = SettingsViewModel.Instance.Apps.GetAssociatedApp(item.Model.Extension);
            AppBase app = null;
            if (userChoicedApp != null)
                app = apps.SingleOrDefault(c => c.GetName() == userChoicedApp);
            if (app == null)
                app = apps.FirstOrDefault(c => c.IsDefault);

            if (app != null)
            {
                OpenApp(app, item);
                return;
            }

            OnOpenWith(item);
        }

        //
        // Actions.
        //

        /// <summary>
        /// Open the given file with the given app in a dialog.
        /// </summary>
        public void OpenApp(AppBase app, BrowserItemViewModel file)
        {
            // Wraps the single file in a list.
            OpenApp(app, new List<BrowserItemViewModel>() { file }); 
        }

        /// <summary>
        /// Open the given file with the given app in a dialog.
        /// </summary>
        public void OpenApp(AppBase app, List<BrowserItemViewModel> files)
        {
            var inBrowserApp = app as InBrowserApp;
            // In-browser apps get the browser before they open.
            if (inBrowserApp != null)
                inBrowserApp.Browser = _browser;
            // Search results are no folder: the files' own folder is the one saved back to.
            var folder = _browser.Content.CurrentFolder.Type == StorageEntryType.SearchResults
                ? files[0].Account.ConnectionManager.GetItemByPath(CommonHelper.GetParent(files[0].FullName))
                : _browser.Content.CurrentFolder.Model;
            // For search results only files[0] decides the folder, so a list of several files is
            // taken to share one parent.
            var vm = new OpenFileDialogViewModel(app, files, folder);
            var dialog = new Dialog(vm);
            // Show is non-modal, so this returns at once.
            dialog.Show();
        }

        public AppBase GetUserChoicedApp(BrowserItemViewModel file)
        {
            var vm = new OpenWithDialogViewModel(file.Model, OpenType.ViewOrEdit);
            var dialog = new Dialog(vm);
            // Modal: blocks until the dialog is closed.
            dialog.ShowDialog();
            // Returns null on cancel or when nothing was selected, and callers then do nothing.
            if (!vm.DialogResult)
                return null;

            if (vm.SelectedApp == null)
                return null;

            return vm.SelectedApp.App;
        }

        private void OnOpenWith(BrowserItemViewModel file)
        {
            file = file ?? _browser.Selection.Item;
            var app = GetUserChoicedApp(file);
            if (app != null)
                OpenApp(app, file);
        }
    }
}
