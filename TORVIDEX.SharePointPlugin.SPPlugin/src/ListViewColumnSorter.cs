/*
 * Compares ListView items by the text of one column. Setting CurrentColumn to the column already
 * chosen flips the sort direction, while choosing a different column keeps the current direction.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace TORVIDEX.SharePointPlugin.SPPlugin
{
    class ListViewColumnSorter : IComparer
    {
        private int column;

        public int CurrentColumn
        {
            get { return column; }
            set
            {
                // Example: starting at column 0 ascending, setting 0 gives descending, and then
                // setting 2 sorts column 2, still descending.
                if (column == value)
                {
                    asc = !asc;
                }
                else
                {
                    column = value;
                }
            }
        }

        private bool asc = true;

        #region IComparer メンバ

        public Int32 Compare(object x, object y)
        {
            ListViewItem item_x = (ListViewItem)x;
            ListViewItem item_y = (ListViewItem)y;
            Int32 ret;
            // String.Compare is culture-sensitive here; both items need a subitem at
            // CurrentColumn, or the index throws.
            ret = String.Compare(item_x.SubItems[CurrentColumn].Text, item_y.SubItems[CurrentColumn].Text);
            return asc ? ret : ret * -1;
        }

        #endregion

    }
}
