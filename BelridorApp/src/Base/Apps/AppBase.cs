using System.Collections.Generic;
using System.Windows.Media;
using BelriDor.Models;
using BelriDor.ViewModels;
using BelriDor.ViewModels.Apps;
using BelriDor.Views.Dialogs;

namespace BelriDor.Base.Apps
{
    /// <summary>
    /// An app that opens or creates files, loaded by AppsManager from the Apps folder; a new
    /// instance serves one opening. The app works on its host storage: files elsewhere are copied
    /// into its work folder first (OpenFileDialogViewModel), and saved back to the source folder
    /// with SaveToSourceFolder.
    /// </summary>
    public abstract class AppBase
    {
        #region Properties

        /// <summary>
        /// The dialog the app runs in; the app shows its questions as sub-dialogs of it.
        /// </summary>
        public DialogViewModel Dialog { protected get; set; }

        public abstract string DisplayName { get; }

        /// <summary>
        /// Set by AppsManager for the app the user chose to always open the file type with.
        /// </summary>
        public bool IsDefault { get; internal set; }

        /// <summary>
        /// The account the app works on.
        /// </summary>
        public abstract AccountBase HostStorage { get; }

        /// <summary>
        /// The folder the files came from; set by Init.
        /// </summary>
        public FileEntryBase SourceFolder { get; private set; }

        /// <summary>
        /// The folder on the host storage the app works in: the source folder itself when it is
        /// on the host storage; set by Init.
        /// </summary>
        public FileEntryBase WorkFolder { get; private set; }

        /// <summary>
        /// The files opened, as the app works on them; set by Open.
        /// </summary>
        public List<FileEntryBase> Files { get; private set; }

        #endregion

        #region Public Methods

        public abstract ImageSource GetImage();

        /// <summary>
        /// Key of the app in the file associations (SettingsApps.AssociatedApps); null for an app
        /// that cannot be remembered (the system's default program).
        /// </summary>
        public virtual string GetName()
        {
            return GetType().FullName;
        }

        /// <summary>
        /// Whether the app can view or edit the file, or create a file of its kind.
        /// </summary>
        public abstract bool CanOpen(FileEntryBase file, OpenType openType);

        public virtual void Init(FileEntryBase folder)
        {
            SourceFolder = folder;
            WorkFolder = folder.AccountId == HostStorage.ID ? folder : CreateWorkFolder();
        }

        /// <summary>
        /// Creates an empty file of the app's kind in the work folder.
        /// </summary>
        public abstract FileEntryBase CreateFile(string name);

        public void Open(FileEntryBase file)
        {
            Open(new List<FileEntryBase> { file });
        }

        public void Open(List<FileEntryBase> files)
        {
            Files = files;
            OpenFiles(files);
        }

        /// <summary>
        /// Whether files from another account are copied into the work folder before opening.
        /// </summary>
        public virtual bool ShouldTransferFilesToWorkFolder(List<FileEntryBase> files)
        {
            return true;
        }

        #endregion

        #region Methods

        /// <summary>
        /// A folder on the host storage for files that come from another account.
        /// </summary>
        protected abstract FileEntryBase CreateWorkFolder();

        protected abstract void OpenFiles(List<FileEntryBase> files);

        /// <summary>
        /// Copies the files back to the source folder in a modal save dialog, after the given wait
        /// (for changes still being written); true when something was copied.
        /// </summary>
        protected bool SaveToSourceFolder(int secondsToWaitBeforeSave)
        {
            var viewModel = new SaveFileDialogViewModel(this, secondsToWaitBeforeSave);
            CommonHelper.Invoke(() => new Dialog(viewModel).ShowDialog());
            return viewModel.IsSuccess;
        }

        #endregion
    }
}
