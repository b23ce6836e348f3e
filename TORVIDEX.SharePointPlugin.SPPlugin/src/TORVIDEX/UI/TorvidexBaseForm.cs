/*
 * Lets derived forms switch to right-to-left display when Util.Utility.isLayoutRightToLeftEnv
 * classes a locale ID as right-to-left. The shorter SetR2LOrL2R overloads default to including
 * children and leaving anchors alone. For such an lcid, the form's RightToLeft and
 * RightToLeftLayout are set, then the form itself goes to Utility.SetR2LChildContainers so its
 * controls are mirrored too.
 */
using System.Windows.Forms;
using TORVIDEX.SharePointPlugin.SPStandardLib;

namespace TORVIDEX.UI
{
    /// <summary>
    /// StandardUI用基底フォーム
    /// </summary>
    public class TorvidexBaseForm : Form
    {
        /// <summary>
        /// R2Lかどうか判定
        /// </summary>
        /// <param name="lcid">LocaleID</param>
        /// <returns>R2Lの言語ならTrue、そうでないならFalse</returns>
        protected bool isLayoutRithToLeftEnv(int lcid)
        {
            return Util.Utility.isLayoutRightToLeftEnv(lcid);
        }

        protected void SetR2LOrL2R(int lcid)
        {
            this.SetR2LOrL2R(lcid, true);
        }

        protected void SetR2LOrL2R(int lcid, bool setChildren)
        {
            this.SetR2LOrL2R(lcid, setChildren, false);
        }

        protected void SetR2LOrL2R(int lcid, bool setChildren, bool resetAnchor)
        {
            // For any other lcid nothing is changed, so a form that is already right-to-left stays
            // that way.
            if (Util.Utility.isLayoutRightToLeftEnv(lcid))
            {
                this.SetR2L();
                if (setChildren)
                {
                    SetR2LChildContainers(this, resetAnchor);
                }
            }
        }

        protected void SetR2LChildContainers(System.Windows.Forms.Control ctrl, bool resetAnchor)
        {
            Util.Utility.SetR2LChildContainers(ctrl, resetAnchor);
        }

        private void SetR2L()
        {
            if(this.RightToLeft != RightToLeft.Yes)
            {
                this.RightToLeft = RightToLeft.Yes;
            }
            if (this.RightToLeftLayout == false)
            {
                this.RightToLeftLayout = true;
            }
        }
    }
}
