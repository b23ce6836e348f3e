namespace BelriDor.Views.Dialogs
{
    /// <summary>
    /// The view of RemoveItemsViewModel.
    /// </summary>
    public partial class RemoveItemsDialog
    {
        public RemoveItemsDialog()
        {
            InitializeComponent();
        }
    }
}
