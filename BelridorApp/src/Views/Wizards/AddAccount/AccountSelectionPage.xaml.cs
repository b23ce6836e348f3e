namespace BelriDor.Views.Wizards.AddAccount
{
    /// <summary>
    /// The view of AccountSelectionPageViewModel.
    /// </summary>
    public partial class AccountSelectionPage
    {
        public AccountSelectionPage()
        {
            InitializeComponent();
        }
    }
}
