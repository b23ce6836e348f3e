/*
 * Sets up a DateTimePicker for a date/time field and limits the selectable range to 1900 through
 * 8900. It picks a date layout or an "HH:mm" time layout from the format given at construction,
 * then loads the field's stored value.
 */
using System.Windows.Forms;
using TORVIDEX.SharePointPlugin.SPAccessLib;
using TORVIDEX.SharePointPlugin.SPAccessLib.SPObject.SPField;
using TORVIDEX.SharePointPlugin.SPStandardLib;
using System.Drawing;

namespace TORVIDEX.SharePointPlugin.SPPlugin.EditField
{
    class InitializeTypeDateTimeInput : AbstractInitializeDefaultControlProperty
    {
        DateTimePickerFormat Format { get; set; }

        public InitializeTypeDateTimeInput(DateTimePickerFormat format, Point location, FieldInformation fieldInfo)
            : base(location, fieldInfo)
        {
            SPWriteLog.Instance.Debug("Start");
            this.Format = format;
            SPWriteLog.Instance.Debug("End");
        }

        public override Control ControlPropertyInitialize(Control ctrl)
        {
            SPWriteLog.Instance.Debug("Start");
            base.ControlPropertyInitialize(ctrl);
            ctrl.Anchor = AnchorStyles.Top | AnchorStyles.Left;
            ctrl.Name = this.DocLibFieldInfo.FieldName;
            var fieldValue = this.DocLibFieldInfo.FieldValue;
            // MaxDate is set before MinDate. Each bound sits in its own try block, so a rejected
            // bound is logged without skipping the other.
            try
            {
                ((DateTimePicker)ctrl).MaxDate = new System.DateTime(8900, 12, 31, 23, 59, 59);
            }
            catch (System.ArgumentOutOfRangeException e)
            {
                SPWriteLog.Instance.Debug(e.ToString());
            }
            try
            {
                ((DateTimePicker)ctrl).MinDate = new System.DateTime(1900, 1, 1, 0, 0, 0);
            }
            catch (System.ArgumentOutOfRangeException e)
            {
                SPWriteLog.Instance.Debug(e.ToString());
            }

            ((DateTimePicker)ctrl).Format = this.Format;
            // The Custom format means a time-only spinner, 75 pixels wide. Other formats get a
            // 150-pixel picker.
            if (this.Format == DateTimePickerFormat.Custom)
            {
                ((DateTimePicker)ctrl).CustomFormat = "HH:mm";
                ((DateTimePicker)ctrl).ShowUpDown = true;
                ctrl.Size = new System.Drawing.Size(75, ctrl.Height);
            }
            else
            {
                ctrl.Size = new System.Drawing.Size(150, ctrl.Height);
            }
            System.DateTime date_time;
            // Parsing uses the current culture. An unparsable or empty value leaves the picker at
            // its default value.
            if (System.DateTime.TryParse(fieldValue, out date_time))
            {
                ((DateTimePicker)ctrl).Value = date_time;
            }
            // A default formula overrides any parsed value with 1900-01-01 00:00, the lowest
            // allowed date.
            if (this.DocLibFieldInfo.isDefaultFormula)
            {
                ((DateTimePicker)ctrl).Value = new System.DateTime(1900, 1, 1, 0, 0, 0);
            }
            // The picker gets the same "DateTime" tag as the empty-value check box.
            ctrl.Tag = FieldType.DateTime.ToString();
            SPWriteLog.Instance.Debug("End");
            return ctrl;
        }

    }
}
