/*
 * Opens one or more browser items in an app. OnOpen initialises the app with the source folder.
 * When the files live on another account and the app asks for it, OnOpen copies them into the
 * app's work folder. It then passes the resulting list to App.Open. The Transfer used for that
 * copy is kept so that closing the window can stop it, and its progress is shown in Status.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BelriDor.Base;
using BelriDor.Base.Apps;
using BelriDor.Base.Browser;
using BelriDor.Base.Transfers;
using BelriDor.Models;
using BelriDor.Views.Controls;

namespace BelriDor.ViewModels.Apps
{
    public class OpenFileDialogViewModel : AppDialogViewModel
    {
        private readonly FileEntryBase _sourceFolder;
        private List<FileEntryBase> _files;
        private Transfer _transfer;

        public OpenFileDialogViewModel(AppBase app, List<BrowserItemViewModel> files, FileEntryBase sourceFolder)
            : base(app)
        {
            App.Dialog = this;
            // Only the models are kept. The list must be non-empty, because Icon, DialogTitle and
            // OnOpen all call First().
            _files = files.Select(c => c.Model).ToList();
            _sourceFolder = sourceFolder;
        }

        public override object Icon
        {
            get { return new ItemIcon { File = _files.First(), ShowDefaultFileIcon = true }; }
        }

        public override string DialogTitle
        {
            get
            {
                var name = _files.First().Name;
                // Names over 40 characters keep their first 40 characters, then "..." and the
                // extension. For example, a 50-character name becomes 40 characters + "..." +
                // extension.
                if (name.Length > 40)
                {
                    name = name.Substring(0, 40) + "..." + CommonHelper.GetExtension(name);
                }

                return name;
            }
        }

        protected override void OnOpen()
        {
            Status = "Initializing ...";
            App.Init(_sourceFolder);

            Status = "Transferring ...";
            if (!IsDialogOpen)
            {
                throw new OperationCanceledException();
            }

            // Only the first file's account is compared with the app's host storage.
            if (App.HostStorage.ID != _files.First().AccountId && App.ShouldTransferFilesToWorkFolder(_files))
            {
                // From here on the app opens the copies returned by GetResults, not the originals.
                _files = TransferFiles().ToList();
            }

            Status = "Opening";
            if (!IsDialogOpen)
            {
                throw new OperationCanceledException();
            }

            App.Open(_files);
        }

        protected override void OnWindowClosing(System.ComponentModel.CancelEventArgs args)
        {
            if (_transfer != null)
            {
                // Stops an in-progress copy when the window closes.
                _transfer.Stop();
            }
        }

        private IEnumerable<FileEntryBase> TransferFiles()
        {
            // Copy leaves the originals in place, and the DialogResolver built on this dialog
            // becomes the transfer's resolver.
            _transfer = new Transfer(_files, App.WorkFolder, TransferType.Copy);
            _transfer.Resolver = new DialogResolver(this, _transfer);
            _transfer.ProgressUpdated += TransferOnProgressUpdated;
            _transfer.Start();
            return _transfer.GetResults();
        }

        private void TransferOnProgressUpdated(object sender, TransferProgressUpdatedEventArgs args)
        {
            // A progress value of 42.36 is shown as "Transferring...42.4%".
            Status = string.Format("Transferring...{0:0.0}%", args.Transfer.CurrentProgress);
        }
    }
}
