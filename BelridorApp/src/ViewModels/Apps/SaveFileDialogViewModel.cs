/*
 * Copies an app's files from its work folder back to their source folder. OnOpen first waits the
 * given number of seconds. Then, if the source and work folders differ, it runs a Copy transfer
 * with FileSaveConflictResolver and reports progress in Status. A transfer with no results counts
 * as failure: IsSuccess stays false, and the thrown exception makes the base class log it and show
 * an error.
 */
using System;
using System.Linq;
using BelriDor.Base;
using BelriDor.Base.Apps;
using BelriDor.Base.Browser;
using BelriDor.Base.Transfers;
using BelriDor.Models;
using BelriDor.Views.Controls;

namespace BelriDor.ViewModels.Apps
{
    public class SaveFileDialogViewModel : AppDialogViewModel
    {
        private readonly AppBase _app;
        private readonly int _secondsToWaitBeforeSave;
        private Transfer _transfer;

        public SaveFileDialogViewModel(AppBase app, int secondsToWaitBeforeSave)
            : base(app)
        {
            _app = app;
            _secondsToWaitBeforeSave = secondsToWaitBeforeSave;
        }

        /// <summary>
        /// Title and icon use only the first of App.Files.
        /// </summary>
        public override string DialogTitle => string.Format("Saving {0}", _app.Files.First().Name);

        public override object Icon
        {
            get { return new ItemIcon { File = _app.Files.First(), ShowDefaultFileIcon = true }; }
        }

        public bool IsSuccess { get; private set; }

        protected override void OnOpen()
        {
            // A value of zero or less skips the wait. A value of 3 blocks the background task for
            // 3000 ms.
            if (_secondsToWaitBeforeSave > 0)
            {
                Status = "Please wait for the file update...";
                System.Threading.Thread.Sleep(_secondsToWaitBeforeSave * 1000);
            }

            // Checked after the wait, so a window closed in the meantime skips the save.
            if (!IsDialogOpen)
            {
                throw new OperationCanceledException();
            }

            if (App.SourceFolder != App.WorkFolder)
            {
                TransferFiles();
            }
        }

        private void TransferFiles()
        {
            _transfer = new Transfer(App.Files, App.SourceFolder, TransferType.Copy);
            _transfer.Resolver = new FileSaveConflictResolver(this, _transfer);
            _transfer.ProgressUpdated += TransferOnProgressUpdated;
            _transfer.Start();
            // Any single result counts as success, so with several files a partial save still
            // passes.
            IsSuccess = _transfer.GetResults().Any();
            if (!IsSuccess)
            {
                throw new Exception("File is not saved");
            }
        }

        private void TransferOnProgressUpdated(object sender, TransferProgressUpdatedEventArgs args)
        {
            Status = string.Format("Transferring...{0:0.0}%", args.Transfer.CurrentProgress);
        }
    }
}
