namespace BelriDor.Views.Dialogs
{
    /// <summary>
    /// The view of ReportAnErrorViewModel.
    /// </summary>
    public partial class ReportAnErrorDialog
    {
        public ReportAnErrorDialog()
        {
            InitializeComponent();
        }
    }
}
