using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using GalaSoft.MvvmLight.CommandWpf;

namespace BelriDor.ViewModels.Browser
{
    /// <summary>
    /// Browser selection model
    /// </summary>
    public class BrowserSelection
    {
        /// <summary>
        /// Applies list selection changes to the items' IsSelected flags and keeps the Items list
        /// in step.
        /// </summary>
        private readonly BrowserViewModel _browser;
        private readonly object _syncLock = new object();

        /// <summary>
        /// Initializes a new instance of the <see cref="BrowserSelection" /> class.
        /// </summary>
        /// <param name="browser">The browser.</param>
        public BrowserSelection(BrowserViewModel browser)
        {
            _browser = browser;
            Items = new List<BrowserItemViewModel>();
        }

        /// <summary>
        /// Gets selected item or null
        /// </summary>
        /// <value>The item.</value>
        public BrowserItemViewModel Item { get; private set; }

        /// <summary>
        /// Gets the changed command.
        /// </summary>
        /// <value>The changed command.</value>
        public ICommand Changed
        {
            get { return new RelayCommand<SelectionChangedEventArgs>(OnChanged); }
        }

        /// <summary>
        /// Items currently selected
        /// </summary>
        public readonly List<BrowserItemViewModel> Items;

        private void OnChanged(SelectionChangedEventArgs e)
        {
            lock (_syncLock)
            {
                // Removals are processed before additions, so an item that is both removed and
                // added in the same event ends up selected.
                foreach (var item in e.RemovedItems.OfType<BrowserItemViewModel>())
                {
                    item.IsSelected = false;
                    Items.Remove(item);
                }
                foreach (var item in e.AddedItems.OfType<BrowserItemViewModel>())
                {
                    item.IsSelected = true;
                    Items.Add(item);
                }

                // Item is set only when exactly one item is selected. With zero or two or more
                // selected it is null. Take(2) limits the count so it stops after two matches.
                Item = Items.Where(c => c.IsSelected).Take(2).Count() == 1 ? Items.Single(c => c.IsSelected) : null;

                // The properties panel is refreshed only while it is visible.
                if (_browser.ItemProperties.IsVisible)
                {
                    _browser.ItemProperties.Refresh();
                }
            }
        }
    }
}
