namespace BelriDor.Views.Dialogs
{
    /// <summary>
    /// The view of OpenWithDialogViewModel.
    /// </summary>
    public partial class OpenWithDialog
    {
        public OpenWithDialog()
        {
            InitializeComponent();
        }
    }
}
