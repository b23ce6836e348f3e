namespace BelriDor.Views.Dialogs.Transfers
{
    /// <summary>
    /// The view of FolderErrorDialogViewModel.
    /// </summary>
    public partial class FolderErrorDialog
    {
        public FolderErrorDialog()
        {
            InitializeComponent();
        }
    }
}
