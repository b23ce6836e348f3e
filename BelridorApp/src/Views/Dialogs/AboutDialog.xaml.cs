namespace BelriDor.Views.Dialogs
{
    /// <summary>
    /// The view of AboutDialogViewModel.
    /// </summary>
    public partial class AboutDialog
    {
        public AboutDialog()
        {
            InitializeComponent();
        }
    }
}
