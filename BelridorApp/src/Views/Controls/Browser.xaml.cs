using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Forms.VisualStyles;
using NLog;
using NLog.Fluent;
using BelriDor.Base;
using BelriDor.ViewModels;
using BelriDor.ViewModels.Settings;
using BelriDor.Views.Controls.Extent;

namespace BelriDor.Views.Controls
{
    /// <summary>
    /// A user control for the constant browser view.
    /// </summary>
    public partial class Browser
    {
        public Browser(BrowserViewModel viewModel)
        {
            DataContext = viewModel;

            // Subscribed before InitializeComponent because Initialized is raised during it, and a
            // later subscription would miss it.
            Initialized += viewModel.Window.OnInitialized;

            InitializeComponent();

            Loaded += (sender, args) =>
            {
                // Toggling false then true forces a property change, so the watermark is
                // re-evaluated on load. Setting true alone does nothing if it is already true.
                SearchTextBox.SetValue(WaterMarkTextHelper.IsMonitoringProperty, false);
                SearchTextBox.SetValue(WaterMarkTextHelper.IsMonitoringProperty, true);
            };
        }

        /// <summary>
        /// Remember settings after the treeview has been resized.
        /// </summary>
        private void GridSplitter_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            // ActualWidth is the width after layout, so the value saved is the width the user
            // actually dragged to.
            SettingsViewModel.Instance.Browser.TreeViewWidth = TreeViewColumn.ActualWidth;
        }

        /// <summary>
        /// An item gets the menu of the selection, the empty area that of the folder; both are
        /// built anew on each opening, so they follow the selection and the folder.
        /// </summary>
        private void FilesListView_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            var viewModel = (BrowserViewModel)DataContext;
            var items = ((DependencyObject)e.OriginalSource).FindParent<ListViewItem>() != null
                ? viewModel.FileContextMenuItems
                : viewModel.BrowserContextMenuItems;
            FilesListView.ContextMenu.ItemsSource = items;
            e.Handled = items == null;
        }
    }
}
