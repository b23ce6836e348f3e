/*
 * Sets up a check box attached to a date/time field, in one of two roles chosen at construction: a
 * "today" box or an "empty value" box. Each role gets its own tag. The box starts checked when the
 * field's stored value matches that role.
 */
using TORVIDEX.SharePointPlugin.SPAccessLib;
using TORVIDEX.SharePointPlugin.SPAccessLib.SPObject.SPField;
using TORVIDEX.SharePointPlugin.SPStandardLib;
using System.Drawing;
using System.Windows.Forms;

namespace TORVIDEX.SharePointPlugin.SPPlugin.EditField
{
    class InitializeTypeDateTimeCheckBoxInput : InitializeCheckBoxControlProperty
    {
        bool IsToday { get; set; }

        public InitializeTypeDateTimeCheckBoxInput(string text, Point location, FieldInformation fieldInfo, bool is_today)
            : base(text, location, fieldInfo)
        {
            SPWriteLog.Instance.Debug("Start");
            this.IsToday = is_today;
            SPWriteLog.Instance.Debug("End");
        }

        public override Control ControlPropertyInitialize(Control ctrl)
        {
            SPWriteLog.Instance.Debug("Start");
            base.ControlPropertyInitialize(ctrl);
            ((CheckBox)ctrl).AutoEllipsis = false;
            ctrl.AutoSize = true;
            ctrl.Anchor = AnchorStyles.Top | AnchorStyles.Left;
            if (IsToday)
            {
                // The tag becomes "DateTimeToday", the same string the field value is compared
                // with next, so a value saved under this tag re-checks the box.
                ctrl.Tag = FieldType.DateTime.ToString() + "Today";
                if (this.DocLibFieldInfo.FieldValue == "DateTimeToday")
                {
                    ((CheckBox)ctrl).Checked = true;
                }
            }
            else
            {
                ctrl.Tag = FieldType.DateTime.ToString();
                // In the other role, the tag is plain "DateTime" and the box starts checked when
                // the field holds no value.
                if (this.DocLibFieldInfo.FieldValue == string.Empty)
                {
                    ((CheckBox)ctrl).Checked = true;
                }
            }
            SPWriteLog.Instance.Debug("End");
            return ctrl;
        }

    }
}
