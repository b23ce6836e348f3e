using System.ComponentModel;
using System.Windows;
using BelriDor.ViewModels;
using BelriDor.ViewModels.Misc;
using BelriDor.ViewModels.Settings;

namespace BelriDor.Views
{
    /// <summary>
    /// The main window: the tabs of TabsControlManager, the first one a browser.
    /// </summary>
    public partial class MainWindow
    {
        private SettingsPageViewModel _settingsPage;

        public MainWindow()
        {
            DataContext = TabsControlManager.Instance;

            InitializeComponent();

            if (SettingsViewModel.Instance.Common.MainWindowIsMaximized)
            {
                WindowState = WindowState.Maximized;
            }

            // Opened after InitializeComponent: the browser's drag and drop takes this window's
            // content (Application.MainWindow) when it is created.
            TabsControlManager.Instance.Open(new BrowserViewModel());
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            SettingsViewModel.Instance.Common.MainWindowIsMaximized = WindowState == WindowState.Maximized;
            base.OnClosing(e);
        }

        /// <summary>
        /// One settings page: opening it again selects its tab.
        /// </summary>
        private void SettingsMenuItem_Click(object sender, RoutedEventArgs e)
        {
            TabsControlManager.Instance.Open(_settingsPage ?? (_settingsPage = new SettingsPageViewModel()));
        }
    }
}
