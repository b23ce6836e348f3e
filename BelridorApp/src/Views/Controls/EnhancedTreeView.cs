/*
 * Extends TreeView with edge auto-scrolling while dragging, a command run when a left-button
 * release lands on an item, and a helper that collects the TreeViewItem containers currently
 * present in the visual tree. The click command receives the item's DataContext, and releases on
 * an expander toggle are ignored.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using BelriDor.Base;

namespace BelriDor.Views.Controls
{
	public class EnhancedTreeView:TreeView
	{
		/// <summary>
		/// Executed with the clicked item's DataContext; when it is null, clicks get only the
		/// default handling.
		/// </summary>
		public static readonly DependencyProperty ItemClickCommandProperty = DependencyProperty.Register(
			"ItemClickCommand", typeof (ICommand), typeof (EnhancedTreeView), new PropertyMetadata(null));

		public ICommand ItemClickCommand
		{
			get { return (ICommand) GetValue(ItemClickCommandProperty); }
			set { SetValue(ItemClickCommandProperty, value); }
		}

		protected override void OnDragOver(DragEventArgs e)
		{
			base.OnDragOver(e);
			var scrollViewer = this.FindVisualChild<ScrollViewer>();
			if (scrollViewer == null) {
				return;
			}
			// Same edge scrolling as the list view: within 60 units of the top or bottom, each
			// DragOver event moves the offset by 20.
			var delta = 60.0;
			var y = e.GetPosition(this).Y;
			var scrollSpeed = 20.0;
			if (y < delta) {
				scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset - scrollSpeed);
			} else if (y > ActualHeight - delta) {
				scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset + scrollSpeed);
			}
		}

		/// <summary>
		/// Any exception during the walk becomes a null result, so callers must handle null as well
		/// as a list.
		/// </summary>
		public List<TreeViewItem> GetCurrentItems()
		{
			try {
				return FindTreeViewItems(this);
			} catch {
				return null;
			}
		}

		/// <summary>
		/// Depth-first, pre-order walk of the visual tree; recursion continues below each
		/// TreeViewItem, so nested items follow their parent in the list. Only containers present
		/// in the visual tree at call time are found.
		/// </summary>
		private static List<TreeViewItem> FindTreeViewItems(Visual parent)
		{
			if (parent == null)
				return null;
			List<TreeViewItem> items = new List<TreeViewItem>();
			int childrenCount = VisualTreeHelper.GetChildrenCount(parent);
			for (int i = 0; i < childrenCount; i++)
			{
				Visual visual = VisualTreeHelper.GetChild(parent, i) as Visual;
				var child = visual as TreeViewItem;
				if (child != null)
				{
					items.Add(child);
				}
				var childOfChild = FindTreeViewItems(visual);
				foreach (var item in childOfChild) {
					items.Add(item);
				}
			}
			return items;
		}

		protected override void OnPreviewMouseUp(MouseButtonEventArgs e)
		{
			// Non-left releases return before base, so they skip the base handling as well.
			if (e.ChangedButton != MouseButton.Left) {
				return;
			}
			// Clicks on the expander toggle, or on the glyph inside it, only expand or collapse and
			// never run the command.
			if (((DependencyObject)e.OriginalSource).FindParent<ToggleButton>() != null) {
				return;
			}
			var item = ((DependencyObject)e.OriginalSource).FindParent<TreeViewItem>();
			if (item != null) {
				// Runs before base.OnPreviewMouseUp, so the command sees the click first.
				ItemClickCommand?.Execute(item.DataContext);
			}
			base.OnPreviewMouseUp(e);
		}
	}
}
