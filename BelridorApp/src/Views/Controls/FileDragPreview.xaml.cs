/*
 * Builds the preview shown while dragging browser entries. The item constructor shows either a
 * folder box or a file box, depending on whether the item is a directory. The count constructor
 * shows a box for several items.
 */
using System.Windows;
using System.Windows.Controls;
using BelriDor.ViewModels;

namespace BelriDor.Views.Controls
{
    public partial class FileDragPreview
    {
        public int ItemsCount { get; }
        public BrowserItemViewModel Item { get; }



        public FileDragPreview(BrowserItemViewModel item)
        {
            Item = item;

            InitializeComponent();

            if (Item.IsDirectory)
            {
                SingleFolderBox.Visibility = Visibility.Visible;
            }
            else
            {
                SingleFileBox.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// On this path Item stays null, and the single-item path leaves ItemsCount at zero.
        /// </summary>
        public FileDragPreview(int itemsCount)
        {
            ItemsCount = itemsCount;

            InitializeComponent();

            MultipleItemsBox.Visibility = Visibility.Visible;
        }
    }
}
