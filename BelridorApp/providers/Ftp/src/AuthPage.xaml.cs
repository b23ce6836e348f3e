namespace BelriDor.Ftp
{
    /// <summary>
    /// The view of AuthPageViewModel.
    /// </summary>
    public partial class AuthPage
    {
        public AuthPage()
        {
            InitializeComponent();
        }
    }
}
