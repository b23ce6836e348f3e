namespace BelriDor.Views.Wizards.AddAccount
{
    /// <summary>
    /// The view of AuthorizeOAuthAccountPageViewModel.
    /// </summary>
    public partial class AuthorizeOAuthAccountPage
    {
        public AuthorizeOAuthAccountPage()
        {
            InitializeComponent();
        }
    }
}
