/*
 * Extends ListView with column-header sorting, edge auto-scrolling while dragging, a
 * multi-selection that survives a press on an already selected item, width-based sizing of the
 * first three GridView columns, and commands for selection changes and item double-clicks. Header
 * clicks bubble up as Click events and are mapped to a CustomGridViewColumn's SortMember. That
 * sorts the default collection view of ItemsSource and swaps arrow header templates, and two
 * fields remember the last header and direction so that repeat clicks toggle. The mouse-down and
 * mouse-up overrides work as a pair: a press on a selected item is swallowed, and the selection is
 * collapsed only on release.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using BelriDor.Base;

namespace BelriDor.Views.Controls
{
	public class EnhancedListView:ListView
	{
		/// <summary>
		/// Bound command executed on every selection change, with the raw SelectionChangedEventArgs
		/// as its parameter; when it is null, nothing runs.
		/// </summary>
		public static readonly DependencyProperty SelectionChangedCommandProperty = DependencyProperty.Register(
			"SelectionChangedCommand", typeof (ICommand), typeof (EnhancedListView), new PropertyMetadata(null));

		public ICommand SelectionChangedCommand
		{
			get { return (ICommand) GetValue(SelectionChangedCommandProperty); }
			set { SetValue(SelectionChangedCommandProperty, value); }
		}

		/// <summary>
		/// Bound command executed on a double-click of an item, receiving that item's DataContext.
		/// </summary>
		public static readonly DependencyProperty ItemDoubleClickCommandProperty = DependencyProperty.Register(
			"ItemDoubleClickCommand", typeof(ICommand), typeof(EnhancedListView), new PropertyMetadata(null));

		public ICommand ItemDoubleClickCommand
		{
			get { return (ICommand) GetValue(ItemDoubleClickCommandProperty); }
			set { SetValue(ItemDoubleClickCommandProperty, value); }
		}


		/// <summary>
		/// Direction and header of the last successful sort; they decide whether the next click on
		/// the same header flips direction and which header's arrow to clear.
		/// </summary>
		private ListSortDirection _lastDirection;
		private GridViewColumnHeader _lastHeaderClicked;

		public EnhancedListView()
		{
			// GridViewColumnHeader derives from ButtonBase, so header clicks bubble here as Click
			// events; other buttons inside the list arrive too and are filtered out by the
			// handler.
			AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler(GridViewColumnHeaderClickedHandler));
			SizeChanged += OnSizeChanged;
		}
	
		private void GridViewColumnHeaderClickedHandler(object sender, RoutedEventArgs e)
		{
			var headerClicked = e.OriginalSource as GridViewColumnHeader;
			// Padding is the filler header to the right of the last column and has no column to
			// sort.
			if (headerClicked == null || headerClicked.Role == GridViewColumnHeaderRole.Padding) {
				return;
			}
			ListSortDirection direction;
			// A new header always starts ascending, and the same header again flips, e.g.
			// Ascending, then Descending, then Ascending.
			if (headerClicked != _lastHeaderClicked)
			{
				direction = ListSortDirection.Ascending;
			}
			else
			{
				direction = _lastDirection == ListSortDirection.Ascending
				                ? ListSortDirection.Descending
				                : ListSortDirection.Ascending;
			}

			// The cast requires sortable columns to be CustomGridViewColumn; a column without
			// SortMember returns here before the fields are updated, so the toggle state stays
			// with the previous header.
			var column = (CustomGridViewColumn)headerClicked.Column;
			if (column == null || column.SortMember == null) {
				return;
			}
			var sortBy = column.SortMember as string;

			Sort(sortBy, direction);

			// Arrow templates are looked up in this control's own Resources; a missing key yields
			// null through the as cast, leaving the header with its default template.
			if (direction == ListSortDirection.Ascending) {
				headerClicked.Column.HeaderTemplate =
					Resources["HeaderTemplateArrowUp"] as DataTemplate;
			} else {
				headerClicked.Column.HeaderTemplate =
					Resources["HeaderTemplateArrowDown"] as DataTemplate;
			}

			// Remove arrow from previously sorted header
			if (_lastHeaderClicked != null && _lastHeaderClicked != headerClicked) {
				_lastHeaderClicked.Column.HeaderTemplate = null;
			}

			_lastHeaderClicked = headerClicked;
			_lastDirection = direction;
		}

		protected override void OnDragOver(DragEventArgs e)
		{
			base.OnDragOver(e);
			var scrollViewer = this.FindVisualChild<ScrollViewer>();
			if (scrollViewer == null) {
				return;
			}
			// Within 60 units of the top or bottom edge, each DragOver event moves the offset by
			// 20; e.g. with ActualHeight 400, a pointer at y 350 scrolls down and one at y 100
			// does nothing.
			var delta = 60.0;
			var y = e.GetPosition(this).Y;
			var scrollSpeed = 20.0;
			if (y < delta) {
				scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset - scrollSpeed);
			} else if (y > ActualHeight - delta) {
				scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset + scrollSpeed);
			}
		}

		protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
		{
			// With Ctrl or Shift held, the default selection handling runs untouched.
			if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl) || Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift)) {
				return;
			}
			var itemClicked = ((DependencyObject)e.OriginalSource).FindParent<ListViewItem>();
			// A press on an already selected item is marked handled so the item does not reduce
			// the selection to itself on press, which keeps a multi-selection available for a
			// drag; the reduction happens on release instead.
			if (itemClicked != null && itemClicked.IsSelected) {
				e.Handled = true;
			}
			base.OnPreviewMouseLeftButtonDown(e);
		}

		protected override void OnSelectionChanged(SelectionChangedEventArgs e)
		{
			// Runs before base raises SelectionChanged, so the command sees the change before
			// event subscribers do.
			SelectionChangedCommand?.Execute(e);
			base.OnSelectionChanged(e);
		}

		protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
		{
			var itemClicked = ((DependencyObject)e.OriginalSource).FindParent<ListViewItem>();
			// Only with a multi-selection: without modifiers, SelectedIndex -1 clears everything
			// and the clicked item is reselected if it was part of the selection, e.g. A, B and C
			// selected and a release on B leaves only B. With modifiers the clear is skipped, and
			// reassigning true changes nothing.
			if (itemClicked != null && SelectedItems.Count > 1) {
				var selected = itemClicked.IsSelected;
				if (!Keyboard.IsKeyDown(Key.LeftCtrl) && !Keyboard.IsKeyDown(Key.RightCtrl) && !Keyboard.IsKeyDown(Key.LeftShift) && !Keyboard.IsKeyDown(Key.RightShift)) {
					SelectedIndex = -1;
				}
				if (selected) {
					itemClicked.IsSelected = true;
				}
			}
			base.OnPreviewMouseLeftButtonUp(e);
		}


		protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
		{
			// A View switched to a GridView after layout gets no SizeChanged, so column widths are
			// applied here; the null args are harmless because OnSizeChanged ignores them.
			if (e.Property == ViewProperty && View is GridView && ActualWidth != 0) {
				OnSizeChanged(this, null);
			}

			base.OnPropertyChanged(e);
		}

		protected override void OnPreviewMouseDoubleClick(MouseButtonEventArgs e)
		{
			// Walks up from the element hit to its item container; double-clicks on headers or
			// empty space find none and run no command.
			var itemClicked = ((DependencyObject)e.OriginalSource).FindParent<ListViewItem>();
			if (itemClicked != null) {
				ItemDoubleClickCommand?.Execute(itemClicked.DataContext);
			}
			
			base.OnMouseDoubleClick(e);
		}

		private void OnSizeChanged(object sender, SizeChangedEventArgs sizeChangedEventArgs)
		{
			// Needs at least three columns. Below 500 the first column takes the full width and
			// the other two are hidden; otherwise the last two get 150 each and the first gets the
			// rest, e.g. 800 gives 500, 150, 150.
			var grid = View as GridView;
			if (grid != null) {
				if (ActualWidth < 500) {
					grid.Columns[0].Width = ActualWidth;
					grid.Columns[1].Width = 0;
					grid.Columns[2].Width = 0;
				} else {
					grid.Columns[0].Width = ActualWidth - 300;
					grid.Columns[1].Width = 150;
					grid.Columns[2].Width = 150;
				}
			}
		}

		private void Sort(string sortBy, ListSortDirection direction)
		{
			// Sorting acts on the default view of ItemsSource, and earlier descriptions are
			// cleared so only one sort key applies at a time.
			var dataView = CollectionViewSource.GetDefaultView(ItemsSource);
			if (dataView != null) {
				dataView.SortDescriptions.Clear();
				var sortDescription = new SortDescription(sortBy, direction);
				dataView.SortDescriptions.Add(sortDescription);
				dataView.Refresh();
			}
		}
	}

	public class CustomGridViewColumn : GridViewColumn
	{
		/// <summary>
		/// Property path handed to SortDescription; when it is null, a click on the column's header
		/// does nothing.
		/// </summary>
		public object SortMember { get; set; }
	}
}
