namespace BelriDor.Views.Wizards.AddAccount
{
    /// <summary>
    /// The view of SavePageViewModel.
    /// </summary>
    public partial class SavePage
    {
        public SavePage()
        {
            InitializeComponent();
        }
    }
}
