/*
 * Shows an available update's version, changes and size. It installs the update by downloading the
 * file through the app's transfer system into a BelriDor folder under the temp path. OnInstall
 * builds a web file entry from the update URL, starts a copy transfer into the local account on a
 * background task and marks the dialog as downloading. Progress events feed CurrentProgress; on
 * completion the downloaded file is started and the dialog closed. Closing the window stops a
 * running transfer and shuts the application down once the transfer has completed.
 */
namespace BelriDor.ViewModels.Misc
{
    #region Using Directives

    using System;
    using System.Windows;
    using System.Windows.Input;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Reflection;
    using System.Threading.Tasks;
    using System.IO;
    using System.Linq;
    using System.Collections.Generic;

    using GalaSoft.MvvmLight.CommandWpf;

    using Base;
    using Base.Browser;
    using Base.Transfers;
    using Views.Dialogs;
    using Models;
    using Views.Controls;

    #endregion

    public class UpdateWindowViewModel : DialogViewModel
    {
        #region Constructor

        public UpdateWindowViewModel(Update update)
        {
            _update = update;
        }

        #endregion

        private static readonly string TempPath = Path.GetTempPath() + "BelriDor";

        public override object Icon => FlatIcon.Get("UpdateIcon");

        public string AvailableVersionDescription => string.Format(LanguageManager.Instance.Version_0_released, _update.Version);
        public string CurrentVersionDescription => string.Format(LanguageManager.Instance.Current_version_is_0, Assembly.GetExecutingAssembly().GetName().Version);

        public string Changes => _update.Changes;
        public string Size => CommonHelper.FormatSize(_update.Size);

        public bool IsDownloading {
            get { return _isDownloading; }

            set {
                _isDownloading = value;
                RaisePropertyChanged(() => IsDownloading);
            }
        }

        /// <summary>
        /// Updated from transfer progress events. The setter does not notify, so the progress
        /// handler raises the change itself.
        /// </summary>
        public float CurrentProgress { get; set; }

        #region Commands

        public ICommand DownloadFromWebCommand => new RelayCommand(DownloadFromWeb);

        public ICommand InstallCommand => new RelayCommand(
            OnInstall,
            () => !IsDownloading
            );
        #endregion

        #region DialogViewModel

        private void DownloadFromWeb()
        {
            Process.Start("http://www.product-site.example/download");
        }

        private void OnInstall()
        {
            // The entry comes from the web file account's API and points at the update URL; its
            // FullName places it at the root.
            var item = AccountsManager.Instance.WebFileAccount.Api.CreateFileEntry();
            item.Name = CommonHelper.GetName(_update.Url);
            item.FullName = $"/{item.Name}";
            item.DownloadUrl = _update.Url;
            item.Size = -1;

            // The folder is created first so that the local connection manager can resolve it by
            // its Unix-style path on the next line.
            Directory.CreateDirectory(TempPath);
            var parent = AccountsManager.Instance.LocalAccount.ConnectionManager.GetItemByPath(CommonHelper.ConvertWindowsPathToUnixPath(TempPath), true);
            _transfer = new Transfer(new List<FileEntryBase> { item }, parent, TransferType.Copy);
            _transfer.ProgressUpdated += TransferOnProgressUpdated;
            _transfer.StateChanged += TransferOnStateChanged;

            Task.Factory.StartNew(() => _transfer.Start());
            // Set after the transfer task is queued. While this is true, the Install command is
            // disabled.
            IsDownloading = true;
        }

        private void TransferOnProgressUpdated(object sender, TransferProgressUpdatedEventArgs args)
        {
            CurrentProgress = args.Transfer.CurrentProgress;
            RaisePropertyChanged(() => CurrentProgress);
        }

        private void TransferOnStateChanged(object sender, TransferStateChangedEventArgs args)
        {
            if (args.NewState == TransferState.Completed) {
                IsDownloading = false;
                CommonHelper.ShowInfoMessage("Application will be closed in order to install new version");
                // The single result's ID is passed to Process.Start, so it must be something the
                // shell can launch. Single throws if the transfer yields zero results or more than
                // one.
                Process.Start(_transfer.GetResults().Single().ID);
                // Closing triggers OnWindowClosing, which sees the completed state and shuts the
                // application down.
                Close(true);
            }
        }

        protected override void OnWindowClosing(CancelEventArgs args)
        {
            if (IsDownloading) {
                // _transfer is non-null here because IsDownloading becomes true only after
                // OnInstall has assigned it.
                _transfer.Stop();
            }

            if (_transfer != null && _transfer.State == TransferState.Completed) {
                Application.Current.Shutdown();
            }
        }

        public override Type UserControlType => typeof(UpdateWindow);
        public override string DialogTitle => "New update available!";

        #endregion

        #region Attributes

        private readonly Update _update;
        private bool _isDownloading;
        private Transfer _transfer;

        #endregion
    }
}
