using BelriDor.ViewModels.Transfers;

namespace BelriDor.Views.Dialogs.Transfers
{
    /// <summary>
    /// The files a transfer could not copy.
    /// </summary>
    public partial class TransferErrorsDialog
    {
        public TransferErrorsDialog(TransferViewModel viewModel)
        {
            DataContext = viewModel;

            InitializeComponent();
        }
    }
}
