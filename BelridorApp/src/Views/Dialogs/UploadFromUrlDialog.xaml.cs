namespace BelriDor.Views.Dialogs
{
    /// <summary>
    /// The view of UploadFromUrlViewModel.
    /// </summary>
    public partial class UploadFromUrlDialog
    {
        public UploadFromUrlDialog()
        {
            InitializeComponent();
        }
    }
}
