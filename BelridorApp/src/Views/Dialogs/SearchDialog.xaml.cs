namespace BelriDor.Views.Dialogs
{
    /// <summary>
    /// The view of SearchDialogViewModel.
    /// </summary>
    public partial class SearchDialog
    {
        public SearchDialog()
        {
            InitializeComponent();
        }
    }
}
