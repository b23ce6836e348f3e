namespace BelriDor.Views.Dialogs
{
    /// <summary>
    /// The view of RatingDialogViewModel.
    /// </summary>
    public partial class RatingDialog
    {
        public RatingDialog()
        {
            InitializeComponent();
        }
    }
}
