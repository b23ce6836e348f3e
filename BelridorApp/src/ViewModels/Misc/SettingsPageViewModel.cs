/*
 * Backs the settings tab. It offers the choices for the default browser view, reports and clears
 * the image preview cache under the temp folder, changes the download location, and copies out the
 * user database file. It also resets settings and shuts down, and opens the error-report, feedback
 * and update dialogs. The constructor starts an update check on a background task, which fills
 * AvailableUpdateDescription; when a newer version exists, it stores the update that enables
 * UpdateNowCommand. The Loaded command captures the SettingsPage and selects the tab named by
 * SelectedTabName, so that name should be set before the page loads.
 */
namespace BelriDor.ViewModels.Misc
{
    #region Using Directives

    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Forms;
    using System.Windows.Input;
    using System.Reflection;
    using System.IO;
    using System.Linq;
    using System.Collections.Generic;

    using GalaSoft.MvvmLight;
    using GalaSoft.MvvmLight.CommandWpf;
    using GalaSoft.MvvmLight.Messaging;

    using Base;
    using Base.Browser;
    using Base.Misc;
    using Models;
    using Views.Controls;
    using Views.Dialogs;
    using static BelriDor.Base.CommonHelper;

    using BelriDor.ViewModels.Settings;
    using Task = System.Threading.Tasks.Task;
    using TabControl = System.Windows.Controls.TabControl;
    using Application = System.Windows.Application;

    #endregion

    public class SettingsPageViewModel : ViewModelBase, ITab
    {
        /// <summary>
        /// Path.GetTempPath ends with a directory separator, so plain concatenation yields a
        /// BelriDor folder directly inside the temp folder.
        /// </summary>
        private static readonly string TempPath = Path.GetTempPath() + "BelriDor";

        private Update _availableUpdate;
        private string _availableUpdateDescription;

        private SettingsPage _window;
        /// <summary>
        /// Keys are the labels offered for choosing a default view; values are the view modes they
        /// map to.
        /// </summary>
        public Dictionary<string, KnownView> DefaultViews { get; } = new Dictionary<string, KnownView>();
        public bool IsSystemAccentColorAvailable { get; private set; } = true;

        public SettingsPageViewModel()
        {
            DefaultViews.Add("Icons", KnownView.Icons);
            DefaultViews.Add("Details", KnownView.Details);
            DefaultViews.Add("Preview", KnownView.Preview);

            // IsSystemAccentColorAvailable stays true only when the common settings hold a system
            // accent color value.
            if (!SettingsViewModel.Instance.Common.SystemAccentColor.HasValue) {
                IsSystemAccentColorAvailable = false;
            }

            Task.Factory.StartNew(CheckUpdates);
        }

        /// <summary>
        /// Null until OnLoaded has captured the page.
        /// </summary>
        private TabControl TabControl => _window?.TabControl;

        public string SelectedTabName { get; set; }

        public string AvailableUpdateDescription {
            get { return _availableUpdateDescription; }
            set {
                _availableUpdateDescription = value;
                RaisePropertyChanged(() => AvailableUpdateDescription);
            }
        }

        /// <summary>
        /// Computed on every read by summing the lengths of all files under the cache folder,
        /// including subfolders. Example: files of 1000 and 500 bytes give 1500. A missing folder
        /// gives 0.
        /// </summary>
        public long ImagePreviewCacheSize {
            get {
                var cacheFolder = Path.Combine(TempPath, "image-cache");
                if (!Directory.Exists(cacheFolder)) {
                    return 0;
                }

                var folder = new DirectoryInfo(cacheFolder);
                return folder.EnumerateFiles("*.*", SearchOption.AllDirectories).Sum(fi => fi.Length);
            }
        }

        #region Commands

        public ICommand Loaded => new RelayCommand<object>(OnLoaded);

        public ICommand ClearImagePreviewCacheCommand => new RelayCommand(OnClearImagePreviewCache);

        public ICommand ResetSettingsCommand => new RelayCommand(OnResetSettings);

        public ICommand ChangeDownloadLocationCommand => new RelayCommand(OnChangeDownloadLocation);

        public ICommand ExportMyAccountsInfoCommand => new RelayCommand(OnExportMyAccountsInfoCommand);

        public ICommand ImportMyAccountsInfoCommand => new RelayCommand(OnImportMyAccountsInfoCommand);

        public ICommand UpdateNowCommand => new RelayCommand(
            OnUpdateNow,
            () => _availableUpdate != null
            );

        public ICommand SendErrorLogCommand => new RelayCommand(OnSendErrorLog);

        public ICommand ShowFeedbackDialogCommand => new RelayCommand(OnShowFeedbackDialog);

        #endregion

        #region ITab

        public object Icon => FlatIcon.Get("SettingsIcon");
        public string Title => LanguageManager.Instance.Settings;
        public Type UserControlType => typeof(SettingsPage);

        public void OnClosing(ClosingEventArgs args)
        {
        }

        #endregion

        private static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();

        #region Private Methods

        private void CheckUpdates()
        {
            try {
                var version = Assembly.GetExecutingAssembly().GetName().Version;

                // Check for updates
                var availableUpdate = BelriDorServiceClient.GetLastUpdate();
                if ((availableUpdate != null) && (Version.Parse(availableUpdate.Version) > version)) {
                    _availableUpdate = availableUpdate;
                    RaisePropertyChanged(() => AvailableUpdateDescription);
                    AvailableUpdateDescription = $"Version {_availableUpdate.Version} is available. Please update :)";
                    // Runs on the UI thread through Invoke so WPF asks each command for CanExecute
                    // again; UpdateNowCommand then becomes enabled now that _availableUpdate is
                    // set.
                    Invoke(CommandManager.InvalidateRequerySuggested);
                }
                else {
                    AvailableUpdateDescription = "No updates available";
                }
            }
            catch (Exception e) {
                AvailableUpdateDescription = "Error while checking for updates!";
                Logger.Error(e, MethodBase.GetCurrentMethod().Name);
            }
        }

        private void OnChangeDownloadLocation()
        {
            var dialog = new FolderBrowserDialog();
            if (dialog.ShowDialog() == DialogResult.OK) {
                SettingsViewModel.Instance.Transfers.DownloadLocation = dialog.SelectedPath;
            }
        }

        private void OnClearImagePreviewCache()
        {
            var cacheFolder = Path.Combine(TempPath, "image-cache");

            if (!Directory.Exists(cacheFolder)) {
                return;
            }

            // Only files are deleted and subfolders are left in place. A file that cannot be
            // deleted, for example one in use, is skipped silently.
            foreach (var file in Directory.GetFiles(cacheFolder, "*", SearchOption.AllDirectories)) {
                try {
                    File.Delete(file);
                }
                catch { }
            }

            ShowInfoMessage("Image preview cache is cleared.");
            // Raising the change makes the binding read the size again, which now counts only the
            // files that could not be deleted.
            RaisePropertyChanged(() => ImagePreviewCacheSize);
        }

        private void OnExportMyAccountsInfoCommand()
        {
            using (var dialog = new FolderBrowserDialog()) {

                var result = dialog.ShowDialog();

                if (result != DialogResult.OK) {
                    return;
                }

                try {
                    // The overwrite flag is true, so any user.db already in the chosen folder is
                    // replaced.
                    File.Copy(
                        Path.Combine(CommonHelper.DataFolder, "user.db"),
                        Path.Combine(dialog.SelectedPath, "user.db"), true);

                    ShowInfoMessage("Exported succesfully!");
                }
                catch (Exception) {
                    ShowErrorMessage("Failed to export!");
                }
            }
        }

        private void OnImportMyAccountsInfoCommand()
        {
            ShowInfoMessage($"Please close the application and copy \n'user.db' file to the following folder: \n{DataFolder}");
        }

        private void OnLoaded(object source)
        {
            var routedEventArgs = source as RoutedEventArgs;
            if (routedEventArgs != null) {
                // The source is cast to SettingsPage, so the command must be bound to the page's
                // Loaded event with its event args as the parameter. For any other parameter,
                // _window keeps its previous value.
                _window = (SettingsPage) routedEventArgs.Source;
            }

            SetCurrentTab(SelectedTabName);
        }

        private void OnResetSettings()
        {
            // Settings are reset only on Yes, and the application then shuts down, as the prompt
            // tells the user.
            if (ShowMessageAskYesNo("You will need to restart the application. Do you want to continue ?") == MessageBoxResult.Yes) {
                SettingsManager.ResetSettings();
                Application.Current.Shutdown();
            }
        }

        private void OnSendErrorLog()
        {
            // The error-report dialog is modal, while the feedback dialog below is opened modeless
            // through Show.
            var dialog = new Dialog(new ReportAnErrorViewModel());
            dialog.ShowDialog();
        }

        private void OnShowFeedbackDialog()
        {
            var dialog = new Dialog(new RatingDialogViewModel());
            dialog.Show();
        }

        private void OnUpdateNow()
        {
            var dialog = new Dialog(new UpdateWindowViewModel(_availableUpdate));
            dialog.ShowDialog();
        }

        private void SetCurrentTab(string tabName)
        {
            // Tabs are matched by casting each Header to string. A name that matches no tab leaves
            // the current selection unchanged.
            var tabItem = TabControl.Items.OfType<TabItem>().FirstOrDefault(c => (string) c.Header == tabName);
            if (tabItem != null) {
                TabControl.SelectedItem = tabItem;
            }
        }

        #endregion
    }
}
