namespace BelriDor.Views.Dialogs
{
    /// <summary>
    /// The view of PromptDialogViewModel.
    /// </summary>
    public partial class PromptDialog
    {
        public PromptDialog()
        {
            InitializeComponent();
        }
    }
}
