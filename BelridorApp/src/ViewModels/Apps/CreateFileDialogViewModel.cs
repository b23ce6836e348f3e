/*
 * Asks for a file name, then has the app initialise in the parent folder, create the file and open
 * it, updating Status between steps. Each IsDialogOpen check throws OperationCanceledException,
 * which the base class treats as a quiet close. Closing the window therefore stops the sequence at
 * the next check.
 */
using System;
using BelriDor.Base.Apps;
using BelriDor.ViewModels.Browser;
using BelriDor.ViewModels.Misc;
using BelriDor.Views.Dialogs;

namespace BelriDor.ViewModels.Apps
{
    public class CreateFileDialogViewModel : AppDialogViewModel
    {
        private readonly BrowserItemViewModel _parentFolder;
        private readonly BrowserViewModel _browser;
        private string _fileName;

        public CreateFileDialogViewModel(AppBase app, string fileName, BrowserItemViewModel parentFolder, BrowserViewModel browser)
            : base(app)
        {
            _parentFolder = parentFolder;
            _browser = browser;
            _fileName = fileName;
        }

        public override string DialogTitle => "Create new file";

        protected override void OnOpen()
        {
            var prompt = new CreateFilePromptNameDialog(_fileName, _parentFolder, _browser);
            if (!ShowSubDialog(prompt))
            {
                // Declining the name prompt cancels the whole flow.
                throw new OperationCanceledException();
            }

            _fileName = prompt.Text;
            if (string.IsNullOrEmpty(_fileName))
            {
                // An empty name ends OnOpen normally, and the base class then closes the dialog
                // with nothing created.
                return;
            }

            Status = "Initializing...";
            if (!IsDialogOpen)
            {
                throw new OperationCanceledException();
            }

            App.Init(_parentFolder.Model);

            Status = string.Format("Creating {0}", _fileName);
            if (!IsDialogOpen)
            {
                throw new OperationCanceledException();
            }

            var file = App.CreateFile(_fileName);
            Status = "Opening...";
            if (!IsDialogOpen)
            {
                throw new OperationCanceledException();
            }

            App.Open(file);
        }
    }
}
