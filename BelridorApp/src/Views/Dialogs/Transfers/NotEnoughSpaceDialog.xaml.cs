namespace BelriDor.Views.Dialogs.Transfers
{
    /// <summary>
    /// The view of NotEnoughSpaceDialogViewModel.
    /// </summary>
    public partial class NotEnoughSpaceDialog
    {
        public NotEnoughSpaceDialog()
        {
            InitializeComponent();
        }
    }
}
