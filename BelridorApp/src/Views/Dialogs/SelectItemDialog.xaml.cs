namespace BelriDor.Views.Dialogs
{
    /// <summary>
    /// The view of SelectItemDialogViewModel.
    /// </summary>
    public partial class SelectItemDialog
    {
        public SelectItemDialog()
        {
            InitializeComponent();
        }
    }
}
