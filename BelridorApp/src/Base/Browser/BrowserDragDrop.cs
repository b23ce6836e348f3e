/*
 * Attaches drag and drop to a Browser control through the IsDragDropEnabled attached property.
 * Setting it true creates an instance that subscribes to the browser's mouse and drag events and
 * to QueryContinueDrag on the main window content, and stores that instance in a private attached
 * property so that setting it false can unsubscribe the same handlers. A left press on a list or
 * tree item records a start point, and a move past the system drag distance starts a drag that
 * carries the selected items under the "files" format. While a drag runs, an adorner preview
 * follows the pointer and a timer removes it once no window element is under the pointer. Drops go
 * to TransferManager, either as transfers of browser items or as uploads of local paths.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using BelriDor.ViewModels;
using BelriDor.Views.Controls;

namespace BelriDor.Base.Browser
{
    public class BrowserDragDrop
    {
        /// <summary>
        /// Defaults to false, so nothing is attached until it is set true; every change runs
        /// OnIsDragDropEnabledChanged.
        /// </summary>
        public static readonly DependencyProperty IsDragDropEnabledProperty =
           DependencyProperty.RegisterAttached(
               "IsDragDropEnabled",
               typeof(bool),
               typeof(BrowserDragDrop),
               new PropertyMetadata(false, OnIsDragDropEnabledChanged));

        /// <summary>
        /// Set true on a ListViewItem or TreeViewItem while it would take the drop, and set back to
        /// false on leave and on drop.
        /// </summary>
        public static readonly DependencyProperty IsDropHighlightVisibleProperty =
            DependencyProperty.RegisterAttached(
                "IsDropHighlightVisible",
                typeof(bool),
                typeof(BrowserDragDrop),
                new PropertyMetadata(false));

        /// <summary>
        /// The instance whose handlers are attached to a browser, so that disabling removes them.
        /// </summary>
        private static readonly DependencyProperty InstanceProperty =
            DependencyProperty.RegisterAttached(
                "Instance",
                typeof(BrowserDragDrop),
                typeof(BrowserDragDrop),
                new PropertyMetadata(null));

        private readonly Views.Controls.Browser _browser;
        /// <summary>
        /// Content of the application's main window, read at construction; it is used for hit
        /// testing, for positioning the preview and for QueryContinueDrag.
        /// </summary>
        private readonly UIElement _rootWindow;

        /// <summary>
        /// Created in SetHandlers, started when a preview is created and stopped by OnDragFinish.
        /// </summary>
        private DispatcherTimer _dragPositionCheckTimer;
        /// <summary>
        /// Non-null while a preview adorner is shown for the current drag.
        /// </summary>
        private DragAdorner _dragPreview;
        /// <summary>
        /// Pointer position from the last left press on an item, relative to the window; null means
        /// no press is pending, so OnMouseMove cannot start a drag.
        /// </summary>
        private Point? _startPoint;

        public BrowserDragDrop(Views.Controls.Browser browser)
        {
            _browser = browser;
            _rootWindow = (UIElement)Application.Current.MainWindow.Content;
        }

        public static bool GetIsDropHighlightVisible(DependencyObject element)
        {
            return (bool)element.GetValue(IsDropHighlightVisibleProperty);
        }

        /// <summary>
        /// Get IsDragDropEnabled Attached property
        /// </summary>
        public static bool GetIsDragDropEnabled(DependencyObject element)
        {
            return (bool)element.GetValue(IsDragDropEnabledProperty);
        }

        public static void SetIsDropHighlightVisible(DependencyObject element, bool value)
        {
            element.SetValue(IsDropHighlightVisibleProperty, value);
        }

        /// <summary>
        /// Set IsDragDropEnabled Attached property
        /// </summary>
        public static void SetIsDragDropEnabled(DependencyObject element, bool value)
        {
            element.SetValue(IsDragDropEnabledProperty, value);
        }

        /// <summary>
        /// Polls the global cursor position in screen coordinates, because this check runs on a
        /// timer and not on a window event. It converts the position into root coordinates and hit
        /// tests there.
        /// </summary>
        private void DragPositionCheckTimerOnTick(object sender, System.EventArgs eventArgs)
        {
            var mousePosition = System.Windows.Forms.Control.MousePosition;
            var point = _rootWindow.PointFromScreen(new Point(mousePosition.X, mousePosition.Y));
            var element = _rootWindow.InputHitTest(point);
            // Nothing under the pointer, as when it has left the window, ends the preview.
            if (element == null)
            {
                OnDragFinish();
            }
        }

        /// <summary>
        /// Can run more than once: the preview is null-checked and the other steps only reset
        /// state.
        /// </summary>
        private void OnDragFinish()
        {
            _dragPreview?.Detatch();
            _dragPreview = null;
            _startPoint = null;
            _dragPositionCheckTimer.Stop();
        }

        /// <summary>
        /// Chooses the target from the item container under the pointer, or from the browser's
        /// current folder when there is none. It allows Move into a folder that accepts transfers,
        /// or onto a file when the current folder accepts them.
        /// </summary>
        private void OnDragOver(object sender, DragEventArgs e)
        {
            var el = CommonHelper.FindParent<ListViewItem>(e.OriginalSource as DependencyObject)
                     ?? CommonHelper.FindParent<TreeViewItem>(e.OriginalSource as DependencyObject) as Control;

            var browser = CommonHelper.FindParent<Views.Controls.Browser>(e.OriginalSource as DependencyObject);

            // Outside a Browser the event is left unhandled and its effects are not changed.
            if (browser == null)
            {
                return;
            }

            // A container whose DataContext is not a BrowserItemViewModel is treated like empty
            // space, so the current folder is used.
            var vm = el?.DataContext as BrowserItemViewModel;
            vm = vm ?? ((BrowserViewModel)browser.DataContext).Content.CurrentFolder;

            if (vm != null && vm.IsDirectory && vm.CanTransferInto)
            {
                e.Effects = DragDropEffects.Move;
            }
            else if (vm != null && !vm.IsDirectory && ((BrowserViewModel)browser.DataContext).Content.CurrentFolder?.CanTransferInto == true)
            {
                // A drop onto a file goes into the current folder.
                e.Effects = DragDropEffects.Move;
            }
            else
            {
                e.Effects = DragDropEffects.None;
            }

            // Marking the event handled keeps the effects chosen here, which set the cursor shown.
            e.Handled = true;
        }

        private static void OnIsDragDropEnabledChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            // Each enable builds a new instance for the browser; the target is cast to Browser,
            // and SetHandlers subscribes to its events.
            if ((bool)e.NewValue && e.NewValue != e.OldValue)
            {
                // The new instance is kept on the browser until drag and drop is disabled again.
                var dragDrop = new BrowserDragDrop(dependencyObject as Views.Controls.Browser);
                dragDrop.SetHandlers();
                dependencyObject.SetValue(InstanceProperty, dragDrop);
            }

            if (!(bool)e.NewValue && e.NewValue != e.OldValue)
            {
                // Gets back the instance stored at enable time, so the handlers removed are the
                // ones that were added.
                var dragDrop = (BrowserDragDrop)dependencyObject.GetValue(InstanceProperty);
                dragDrop?.RemoveHandlers();
                dependencyObject.ClearValue(InstanceProperty);
            }
        }

        /// <summary>
        /// Starts a drag once the pointer moves far enough from the recorded press with the left
        /// button still down.
        /// </summary>
        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            // A preview that still exists here is taken to belong to a drag that has ended, so
            // this move only cleans up.
            if (_dragPreview != null)
            {
                OnDragFinish();
                return;
            }

            if (_startPoint == null)
            {
                return;
            }

            // Uses the same reference as the start point, so the difference is a true distance. If
            // the minimum is 4, a move from (100,100) to (103,106) gives diff (-3,-6), and
            // |diff.Y| = 6 starts the drag.
            Point mousePos = e.GetPosition(null);
            Vector diff = _startPoint.GetValueOrDefault() - mousePos;

            var el = CommonHelper.FindParent<ListViewItem>(e.OriginalSource as DependencyObject)
                     ?? CommonHelper.FindParent<TreeViewItem>(e.OriginalSource as DependencyObject) as Control;

            var view = CommonHelper.FindParent<ListView>(e.OriginalSource as DependencyObject)
                       ?? CommonHelper.FindParent<TreeView>(e.OriginalSource as DependencyObject) as Control;

            if (el != null)
            {
                if (e.LeftButton == MouseButtonState.Pressed &&
                    (System.Math.Abs(diff.X) > SystemParameters.MinimumHorizontalDragDistance ||
                    System.Math.Abs(diff.Y) > SystemParameters.MinimumVerticalDragDistance))
                {
                    // Get the dragged items
                    System.Collections.Generic.List<BrowserItemViewModel> items = null;

                    if (el is ListViewItem)
                    {
                        // If item is not part of the selection -> abort
                        if (!((ListView)view).SelectedItems.Contains(el.DataContext))
                        {
                            return;
                        }

                        items = ((ListView)view).SelectedItems.Cast<BrowserItemViewModel>().ToList();
                    }
                    else if (el is TreeViewItem && ((TreeView)view).SelectedItem != null)
                    {
                        var tv = (TreeView)view;

                        // If item is not the selected item -> abort
                        if (tv.SelectedItem != el.DataContext)
                        {
                            return;
                        }

                        items = new System.Collections.Generic.List<BrowserItemViewModel> { tv.SelectedItem as BrowserItemViewModel };
                    }

                    if (items == null || !items.Any())
                    {
                        return;
                    }

                    // The "files" format holds the list itself; DoDragDrop returns when the drop
                    // completes or is cancelled.
                    var dragData = new DataObject("files", items);
                    DragDrop.DoDragDrop(_browser, dragData, DragDropEffects.All);
                }
            }
        }

        /// <summary>
        /// Handles PreviewDragEnter event
        /// </summary>
        private void OnPreviewDragEnter(object sender, DragEventArgs e)
        {
            // Highlights a folder item when the drag enters it. For a drag from a browser, a
            // folder that is among the dragged items is not highlighted.
            var el = (CommonHelper.FindParent<ListViewItem>(e.OriginalSource as DependencyObject)
                      ?? CommonHelper.FindParent<TreeViewItem>(e.OriginalSource as DependencyObject) as Control);

            if (el != null)
            {
                var vm = (BrowserItemViewModel)el.DataContext;
                var dragData = e.Data.GetData("files") as System.Collections.Generic.List<BrowserItemViewModel>;

                if (dragData != null)
                {
                    if (!dragData.Contains(vm) && vm.IsDirectory)
                    {
                        el.SetValue(IsDropHighlightVisibleProperty, true);
                    }
                }
                else
                {
                    if (vm.IsDirectory)
                    {
                        el.SetValue(IsDropHighlightVisibleProperty, true);
                    }
                }
            }
        }

        /// <summary>
        /// Clears the highlight of the item the drag leaves, if it was set.
        /// </summary>
        private void OnPreviewDragLeave(object sender, DragEventArgs e)
        {
            var el = CommonHelper.FindParent<ListViewItem>(e.OriginalSource as DependencyObject)
                     ?? CommonHelper.FindParent<TreeViewItem>(e.OriginalSource as DependencyObject) as Control;

            if (el != null)
            {
                if ((bool)el.GetValue(IsDropHighlightVisibleProperty))
                {
                    el.SetValue(IsDropHighlightVisibleProperty, false);
                }
            }
        }

        private void OnPreviewDrop(object sender, DragEventArgs e)
        {
            // Clears the target's highlight first, because after the drop the item gets no leave
            // event.
            OnPreviewDragLeave(sender, e);
            BrowserItemViewModel targetFolder = null;

            var el = CommonHelper.FindParent<ListViewItem>(e.OriginalSource as DependencyObject)
                     ?? CommonHelper.FindParent<TreeViewItem>(e.OriginalSource as DependencyObject) as Control;

            var browser = CommonHelper.FindParent<Views.Controls.Browser>(e.OriginalSource as DependencyObject);
            if (browser == null)
            {
                return;
            }

            var bvm = (BrowserViewModel)browser.DataContext;

            if (el != null)
            {
                targetFolder = (BrowserItemViewModel)el.DataContext;
            }

            // A drop on a file or on empty space goes to the current folder.
            if (targetFolder == null || !targetFolder.IsDirectory)
            {
                targetFolder = bvm?.Content.CurrentFolder;
            }

            if (e.Data.GetFormats().Contains("files"))
            {
                // It's a drop from this browser
                var files = e.Data.GetData("files") as System.Collections.Generic.List<BrowserItemViewModel>;
                // Dropping items onto one of the dragged items does nothing.
                if (files != null && !files.Contains(targetFolder))
                {
                    var sameAccount = targetFolder.Account == files.First().Account;
                    // Within one account, a drop into a folder that already directly holds any
                    // dragged item is ignored: dragging "/a/b.txt" onto "/a" returns here. The
                    // account check uses only the first item.
                    if (sameAccount && files.Any(c => CommonHelper.GetParent(c.FullName) == targetFolder.FullName))
                    {
                        return;
                    }

                    if (bvm != null)
                    {
                        TransferManager.StartNew(files.ToList(), targetFolder, sameAccount);
                    }
                }
            }
            else if (e.Data.GetFormats().Contains(DataFormats.FileDrop))
            {
                // it's a drop from PC
                var files = (string[])e.Data.GetData(DataFormats.FileDrop);

                if (bvm != null)
                {
                    TransferManager.UploadFromLocalPc(files, targetFolder);
                }
            }
        }

        private void OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var el = CommonHelper.FindParent<ListViewItem>(e.OriginalSource as DependencyObject) ??
                     CommonHelper.FindParent<TreeViewItem>(e.OriginalSource as DependencyObject) as Control;

            if (el != null)
            {
                // Recorded only when the press is on an item, so a press on empty space cannot
                // start a drag.
                _startPoint = e.GetPosition(null);
            }
        }

        private void OnPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            _startPoint = null;
        }

        /// <summary>
        /// Unsubscribes each handler that SetHandlers adds, using the same delegates.
        /// </summary>
        private void RemoveHandlers()
        {
            _browser.DragOver -= OnDragOver;
            _browser.PreviewDragEnter -= OnPreviewDragEnter;
            _browser.PreviewDragLeave -= OnPreviewDragLeave;
            _browser.PreviewDrop -= OnPreviewDrop;
            _browser.PreviewMouseLeftButtonDown -= OnPreviewMouseLeftButtonDown;
            _browser.PreviewMouseLeftButtonUp -= OnPreviewMouseLeftButtonUp;
            _browser.MouseMove -= OnMouseMove;
            _browser.PreviewDragOver -= WindowPreviewDragOver;
            _rootWindow.QueryContinueDrag -= WindowQueryContinueDrag;
        }

        private void SetHandlers()
        {
            _browser.DragOver += OnDragOver;
            _browser.PreviewDragEnter += OnPreviewDragEnter;
            _browser.PreviewDragLeave += OnPreviewDragLeave;
            _browser.PreviewDrop += OnPreviewDrop;
            _browser.PreviewMouseLeftButtonDown += OnPreviewMouseLeftButtonDown;
            _browser.PreviewMouseLeftButtonUp += OnPreviewMouseLeftButtonUp;
            _browser.MouseMove += OnMouseMove;
            _browser.PreviewDragOver += WindowPreviewDragOver;
            _rootWindow.QueryContinueDrag += WindowQueryContinueDrag;

            // Background priority with a 200 ms interval; the timer does not start until a preview
            // is created.
            _dragPositionCheckTimer = new DispatcherTimer(DispatcherPriority.Background);
            _dragPositionCheckTimer.Interval = System.TimeSpan.FromMilliseconds(200);
            _dragPositionCheckTimer.Tick += DragPositionCheckTimerOnTick;
        }

        /// <summary>
        /// Moves the preview with the pointer for both drag sources, using the root position
        /// shifted by fixed offsets. It creates the preview once per drag.
        /// </summary>
        private void WindowPreviewDragOver(object sender, DragEventArgs e)
        {
            var pos = e.GetPosition(_rootWindow);
            pos.Y -= 100;
            pos.X -= 46;

            // Other data formats get no preview.
            if (!e.Data.GetFormats().Contains(DataFormats.FileDrop) && !e.Data.GetFormats().Contains("files"))
            {
                return;
            }

            // If the preview isn't set up yet, create it from the dragged data.
            if (_dragPreview == null)
            {
                BrowserItemViewModel vm = null;
                var count = 0;
                if (e.Data.GetFormats().Contains("files"))
                {
                    var files = (System.Collections.Generic.List<BrowserItemViewModel>)e.Data.GetData("files");
                    // Several items show a count in the preview; a single item is shown itself.
                    if (files.Count > 1)
                    {
                        count = files.Count;
                    }
                    else
                    {
                        vm = files.Single();
                    }
                }
                else if (e.Data.GetFormats().Contains(DataFormats.FileDrop))
                {
                    var files = (string[])e.Data.GetData(DataFormats.FileDrop);
                    if (files.Length > 1)
                    {
                        count = files.Length;
                    }
                    else
                    {
                        // A single local path is wrapped in a local-account entry whose ID and
                        // name are the path; Directory.Exists decides between folder and file.
                        var file = files.Single();

                        var isDir = System.IO.Directory.Exists(file);
                        var localAccount = AccountsManager.Instance.LocalAccount;
                        var entry = localAccount.Api.CreateFileEntry();
                        entry.ID = file;
                        entry.Name = file;
                        entry.IsDirectory = isDir;
                        entry.Type = isDir ? StorageEntryType.Folder : StorageEntryType.File;

                        vm = localAccount.ConnectionManager.ToFileEntryViewModel(entry);
                    }
                }

                var preview = vm != null ? new FileDragPreview(vm) : new FileDragPreview(count);

                _dragPreview = new DragAdorner(_rootWindow, preview);
                // Starting the timer here lets the preview be removed even if the drag ends
                // outside the window.
                _dragPositionCheckTimer.Start();
            }

            if (_dragPreview != null)
            {
                _dragPreview.MousePosition = pos;
                _dragPreview.InvalidateVisual();
            }
        }

        /// <summary>
        /// Ends the preview on cancel or Escape. Other drag actions are not handled here, so after
        /// a drop the cleanup falls to OnMouseMove and the timer.
        /// </summary>
        private void WindowQueryContinueDrag(object sender, QueryContinueDragEventArgs e)
        {
            if (e.Action == DragAction.Cancel || e.EscapePressed)
            {
                OnDragFinish();
            }
        }
    }
}
