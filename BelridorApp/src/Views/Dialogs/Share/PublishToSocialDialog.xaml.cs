namespace BelriDor.Views.Dialogs.Share
{
    /// <summary>
    /// The view of PublishToSocialDialogViewModel.
    /// </summary>
    public partial class PublishToSocialDialog
    {
        public PublishToSocialDialog()
        {
            InitializeComponent();
        }
    }
}
