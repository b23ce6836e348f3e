namespace BelriDor.Views.Dialogs
{
    /// <summary>
    /// The view of UpdateWindowViewModel.
    /// </summary>
    public partial class UpdateWindow
    {
        public UpdateWindow()
        {
            InitializeComponent();
        }
    }
}
