namespace BelriDor.Views.Wizards.AddAccount
{
    /// <summary>
    /// The view of FinishPageViewModel.
    /// </summary>
    public partial class FinishPage
    {
        public FinishPage()
        {
            InitializeComponent();
        }
    }
}
