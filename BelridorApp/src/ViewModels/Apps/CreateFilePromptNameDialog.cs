/*
 * Name prompt for a new file, pre-filled with GetValidNameForNewItem's result for the suggested
 * name. OnAction is empty, so confirming only leaves the name in Text.
 */
using BelriDor.Models;
using BelriDor.ViewModels.Browser;
using BelriDor.ViewModels.Misc;

namespace BelriDor.ViewModels.Apps
{
    public class CreateFilePromptNameDialog : UniqueItemNamePromptDialogViewModel
    {
        public override string Header => "Please enter a file name";

        public CreateFilePromptNameDialog(string fileName, BrowserItemViewModel parentFolder, BrowserViewModel browser)
            : base(parentFolder, browser)
        {
            Text = GetValidNameForNewItem(fileName, false);
        }

        protected override void OnAction()
        {
        }
    }
}
