using BelriDor.ViewModels;

namespace BelriDor.Views.Controls
{
    /// <summary>
    /// The tab of a web app: its page in a browser.
    /// </summary>
    public partial class WebApp
    {
        public WebApp(WebAppViewModel viewModel)
        {
            DataContext = viewModel;

            InitializeComponent();

            // The view model subscribes to the browser's events before the page starts loading.
            viewModel.SetWebBrowser(WebBrowser);
            WebBrowser.Address = viewModel.Uri;
        }
    }
}
