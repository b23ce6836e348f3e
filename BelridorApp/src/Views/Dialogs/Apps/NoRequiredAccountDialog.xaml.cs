namespace BelriDor.Views.Dialogs.Apps
{
    /// <summary>
    /// The view of NoRequiredAccountDialogViewModel.
    /// </summary>
    public partial class NoRequiredAccountDialog
    {
        public NoRequiredAccountDialog()
        {
            InitializeComponent();
        }
    }
}
