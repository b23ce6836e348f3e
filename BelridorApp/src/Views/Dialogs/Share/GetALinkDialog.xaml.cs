namespace BelriDor.Views.Dialogs.Share
{
    /// <summary>
    /// The view of GetALinkDialogViewModel.
    /// </summary>
    public partial class GetALinkDialog
    {
        public GetALinkDialog()
        {
            InitializeComponent();
        }
    }
}
