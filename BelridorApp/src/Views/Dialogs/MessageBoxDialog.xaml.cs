namespace BelriDor.Views.Dialogs
{
    /// <summary>
    /// The view of MessageBoxDialogViewModel.
    /// </summary>
    public partial class MessageBoxDialog
    {
        public MessageBoxDialog()
        {
            InitializeComponent();
        }
    }
}
