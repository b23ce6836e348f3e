using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows;
using System.Windows.Forms;
using BelriDor.ViewModels;
using BelriDor.ViewModels.Misc;
using BelriDor.ViewModels.Settings;
using BelriDor.Views.Dialogs;

namespace BelriDor.Views
{
    /// <summary>
    /// The main window: the tabs of TabsControlManager, the first one a browser.
    /// </summary>
    public partial class MainWindow
    {
        private SettingsPageViewModel _settingsPage;

        private NotifyIcon _trayIcon;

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
            _trayIcon?.Dispose();
            base.OnClosing(e);
        }

        /// <summary>
        /// With MinimizeToTray on, a minimized window leaves the task bar for a tray icon that
        /// brings it back.
        /// </summary>
        protected override void OnStateChanged(EventArgs e)
        {
            base.OnStateChanged(e);
            if (WindowState != WindowState.Minimized || !SettingsViewModel.Instance.Common.MinimizeToTray)
                return;

            if (_trayIcon == null)
            {
                _trayIcon = new NotifyIcon { Icon = SystemIcons.Application, Text = Title };
                _trayIcon.Click += (sender, args) =>
                {
                    _trayIcon.Visible = false;
                    Show();
                    WindowState = WindowState.Normal;
                    Activate();
                };
            }
            Hide();
            _trayIcon.Visible = true;
        }

        /// <summary>
        /// One settings page: opening it again selects its tab.
        /// </summary>
        private void SettingsMenuItem_Click(object sender, RoutedEventArgs e)
        {
            TabsControlManager.Instance.Open(_settingsPage ?? (_settingsPage = new SettingsPageViewModel()));
        }

        private void AboutMenuItem_Click(object sender, RoutedEventArgs e)
        {
            new Dialog(new AboutDialogViewModel()).ShowDialog();
        }
    }
}
