/*
 * Holds the view state of a browser window: view mode, tree view visibility and tree view width.
 * These are seeded from the browser settings, and each change made through the public setters is
 * written back to them. OnInitialized must run from the window's Initialized event before
 * TreeView, OpenApp or CloseCurrentApp are used, because that handler captures the overlay and
 * tree view controls from the Browser view. An in-browser app is shown by placing a newly created
 * user control into that overlay through CommonHelper.Invoke.
 */
namespace BelriDor.ViewModels.Browser
{
    #region Using Directives

    using System;
    using System.Windows.Controls;
    using System.Windows.Input;

    using GalaSoft.MvvmLight;
    using GalaSoft.MvvmLight.CommandWpf;

    using Base;
    using Base.Apps;
    using Settings;
    using Views.Controls;
    using System.Windows;

    #endregion

    public class BrowserWindow : ViewModelBase
    {
        #region Constructor

        public BrowserWindow(BrowserViewModel browser)
        {
            _browser = browser;

            // The backing field is set directly, so the constructor does not write the same value
            // back to settings or raise a change. The other two values go through their setters,
            // which store again the value they just read.
            _viewMode = SettingsViewModel.Instance.Browser.DefaultBrowserView;
            IsTreeViewVisible = SettingsViewModel.Instance.Browser.IsTreeViewVisible;
            TreeViewWidth = SettingsViewModel.Instance.Browser.TreeViewWidth;
        }

        #endregion

        public EnhancedTreeView TreeView => _treeView;

        #region Commands

        /// <summary>
        /// A new RelayCommand is built on each read of the property. The command parameter supplies
        /// the KnownView to switch to.
        /// </summary>
        public ICommand ChangeViewCommand => new RelayCommand<KnownView>(OnChangeView);

        private void OnChangeView(KnownView view)
        {
            ViewMode = view;
        }
        #endregion

        public void OnInitialized(object sender, EventArgs e)
        {
            // The cast throws if this handler is attached to anything other than a Browser.
            var browser = (Browser) sender;
            _inBrowserAppOverlay = browser.InBrowserAppOverlay;
            _treeView = browser.TreeView;
        }

        public bool IsTreeViewVisible {
            get { return _isTreeViewVisible; }

            set {
                _isTreeViewVisible = value;
                SettingsViewModel.Instance.Browser.IsTreeViewVisible = value;
                RaisePropertyChanged(() => IsTreeViewVisible);
            }
        }

        public double TreeViewWidth {
            get { return _treeViewWidth; }

            set {
                _treeViewWidth = value;
                SettingsViewModel.Instance.Browser.TreeViewWidth = value;
                RaisePropertyChanged(() => TreeViewWidth);
            }
        }

        public KnownView ViewMode {
            get { return _viewMode; }

            set {
                _viewMode = value;
                SettingsViewModel.Instance.Browser.DefaultBrowserView = value;
                RaisePropertyChanged(() => ViewMode);
            }
        }

        public void OpenApp(InBrowserApp app)
        {
            Base.CommonHelper.Invoke(delegate {
                // The app's View type must derive from UserControl and have a public constructor
                // taking the app. The new instance replaces whatever the overlay showed before.
                var control = (UserControl) Activator.CreateInstance(app.View, app);
                _inBrowserAppOverlay.Content = control;
            });
        }

        public void CloseCurrentApp()
        {
            Base.CommonHelper.Invoke(delegate {
                _inBrowserAppOverlay.Content = null;
            });
        }

        public void HideTreeView()
        {
            // Setting the field rather than the property hides the tree view without storing false
            // in the settings, so the saved visibility stays as it was.
            _isTreeViewVisible = false;
            RaisePropertyChanged(() => IsTreeViewVisible);
        }

        #region Attributes

        private readonly BrowserViewModel _browser;
        private KnownView _viewMode;
        private InBrowserAppOverlay _inBrowserAppOverlay;
        private EnhancedTreeView _treeView;
        private bool _isTreeViewVisible;
        private double _treeViewWidth;

        #endregion
    }
}
