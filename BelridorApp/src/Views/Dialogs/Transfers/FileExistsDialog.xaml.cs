namespace BelriDor.Views.Dialogs.Transfers
{
    /// <summary>
    /// The view of FileExistsDialogViewModel.
    /// </summary>
    public partial class FileExistsDialog
    {
        public FileExistsDialog()
        {
            InitializeComponent();
        }
    }
}
