namespace BelriDor.Views.Dialogs.Transfers
{
    /// <summary>
    /// The view of TransferViewModel.
    /// </summary>
    public partial class TransfersDialog
    {
        public TransfersDialog()
        {
            InitializeComponent();
        }
    }
}
