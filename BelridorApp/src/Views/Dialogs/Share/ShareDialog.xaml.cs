namespace BelriDor.Views.Dialogs.Share
{
    /// <summary>
    /// The view of ShareDialogViewModel.
    /// </summary>
    public partial class ShareDialog
    {
        public ShareDialog()
        {
            InitializeComponent();
        }
    }
}
