namespace BelriDor.Views.Dialogs.Apps
{
    /// <summary>
    /// The view of AppDialogViewModel.
    /// </summary>
    public partial class AppDialog
    {
        public AppDialog()
        {
            InitializeComponent();
        }
    }
}
