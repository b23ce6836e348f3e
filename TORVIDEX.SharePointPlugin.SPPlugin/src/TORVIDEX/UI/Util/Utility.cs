/*
 * Decides whether a locale ID is right-to-left and mirrors a Windows Forms control tree for such
 * locales. SetR2LChildContainers walks the tree depth-first from the given control. For each
 * control it sets RightToLeft, turns on RightToLeftLayout for the control types that have it, and
 * optionally swaps left and right anchors. Controls with a Panel or GroupBox ancestor are moved to
 * the mirrored X inside their parent, using CalculateRTL.
 */
using System.Windows.Forms;
using System.Drawing;

namespace TORVIDEX.UI.Util
{
    class Utility
    {
        /// <summary>
        /// R2Lかどうか判定する
        /// </summary>
        /// <param name="lcid">LocaleID</param>
        /// <returns>R2Lならtrue、そうでないならfalse</returns>
        public static bool isLayoutRightToLeftEnv(int lcid)
        {
            // Lowワードのみ抽出(Sub言語ID：ビット10-15 <2010> 9-15 <2000..2007> 捨て)
            int primaryLangId = lcid & 0x3ff;

            // The result is a plain membership test of the primary ID against this array.
            int[] langR2L = {
                            0x01,   // LANG_ARABIC
                         };

            foreach (int langid in langR2L)
            {
                if (primaryLangId == langid)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 子コントロールのレイアウトをR2Lに設定する
        /// </summary>
        /// <param name="ctrl">コントロール</param>
        public static void SetR2LChildContainers(Control ctrl, bool resetAnchor)
        {
            if (ctrl.RightToLeft != RightToLeft.Yes)
            {
                ctrl.RightToLeft = RightToLeft.Yes;
            }

            // Only these three control types get RightToLeftLayout here; the form's own flag is
            // set by TorvidexBaseForm.
            if (ctrl is ListView)
            {
                ListView childListView = (ListView)ctrl;
                if (childListView.RightToLeftLayout == false)
                {
                    childListView.RightToLeftLayout = true;
                }
            }
            else if (ctrl is TreeView)
            {
                TreeView childTreeView = (TreeView)ctrl;
                if (childTreeView.RightToLeftLayout == false)
                {
                    childTreeView.RightToLeftLayout = true;
                }
            }
            else if (ctrl is DateTimePicker)
            {
                DateTimePicker childDateTimePicker = (DateTimePicker)ctrl;
                if (childDateTimePicker.RightToLeftLayout == false)
                {
                    childDateTimePicker.RightToLeftLayout = true;
                }
            }

            if (resetAnchor)
            {
                ResetAnchorReversal(ctrl);
            }

            Control ancestor = null;
            // Only controls inside a Panel or GroupBox are repositioned here; their location is
            // mirrored within their own parent.
            if (IsContainerDescendant(ctrl, ref ancestor))
            {
                // スプリットコンテナは除く
                if (!(ctrl is SplitterPanel))
                {
                    // Mirroring uses the immediate parent's ClientSize, even when the matching
                    // Panel or GroupBox is further up the tree.
                    ctrl.Location = CalculateRTL(ctrl.Location, ctrl.Parent.ClientSize, ctrl.Size);
                }
            }

            // Children are processed after their parent has been moved; each is mirrored against
            // its own parent's size.
            foreach (Control child in ctrl.Controls)
            {
                SetR2LChildContainers(child, resetAnchor);
            }
        }

        public static Point CalculateRTL(Point currentPoint, Size parentSize, Size currentSize)
        {
            // New X = parent width − control width − old X, and Y is unchanged. E.g. 300 − 100 −
            // 20 = 180, and applying it again to 180 gives back 20.
            return new Point((parentSize.Width - currentSize.Width - currentPoint.X), currentPoint.Y);
        }

        public static void ResetAnchorReversal(Control ctrl)
        {
            // Only one-sided horizontal anchors are flipped, and Top and Bottom bits are kept,
            // e.g. Top|Left becomes Top|Right. Left|Right, or neither side, is left as is.
            if (ctrl.Anchor.HasFlag(AnchorStyles.Left) && !ctrl.Anchor.HasFlag(AnchorStyles.Right))
            {
                ctrl.Anchor = (ctrl.Anchor & ~AnchorStyles.Left) | AnchorStyles.Right;
            }
            else if (ctrl.Anchor.HasFlag(AnchorStyles.Right) && !ctrl.Anchor.HasFlag(AnchorStyles.Left))
            {
                ctrl.Anchor = (ctrl.Anchor & ~AnchorStyles.Right) | AnchorStyles.Left;
            }
        }

        /// <summary>
        /// Panel要素の配下にあるか調べる
        /// </summary>
        private static bool IsContainerDescendant(Control ctrl, ref Control ancestor)
        {
            Control parent;
            // Walks every ancestor, not just the parent, and stops at the first Panel or GroupBox.
            // A control with no such ancestor returns false, and ancestor is left unchanged.
            for (parent = ctrl.Parent; parent != null; parent = parent.Parent)
            {
                if ((parent is Panel) || (parent is GroupBox))
                {
                    ancestor = parent;
                    return true;
                }
            }

            return false;
        }
    }
}
