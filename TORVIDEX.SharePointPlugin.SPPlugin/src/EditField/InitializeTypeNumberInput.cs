/*
 * Sets up a number text box on top of the shared text box setup. Only a field info whose runtime
 * type is exactly TypeNumberInfo gets the 32767-character limit. If its Percentage flag is the
 * string "TRUE", the control is also tagged "Percentage" and its text is replaced by the scaled
 * value.
 */
using System.Drawing;
using System.Windows.Forms;
using TORVIDEX.SharePointPlugin.SPAccessLib;
using TORVIDEX.SharePointPlugin.SPAccessLib.SPObject.SPField;
using TORVIDEX.SharePointPlugin.SPStandardLib;

namespace TORVIDEX.SharePointPlugin.SPPlugin.EditField
{
    /// <summary>
    /// Text box for numbers, 32767 characters long. Percentage fields are shown scaled by 100.
    /// </summary>
    class InitializeTypeNumberInput : InitializeTextBoxControlProperty
    {
        public InitializeTypeNumberInput(int maxWidth, Point location, FieldInformation fieldInfo)
            : base(maxWidth, location, fieldInfo)
        {
            SPWriteLog.Instance.Debug("Call");
        }

        public override Control ControlPropertyInitialize(Control ctrl)
        {
            SPWriteLog.Instance.Debug("Start");
            base.ControlPropertyInitialize(ctrl);
            // An exact type test, so a subclass of TypeNumberInfo or any other field info keeps
            // only the base setup.
            if (typeof(TypeNumberInfo) == this.DocLibFieldInfo.GetType())
            {
                ((TextBox)ctrl).MaxLength = 32767;
                if (((TypeNumberInfo)this.DocLibFieldInfo).Percentage == "TRUE")
                {
                    ctrl.Tag = "Percentage";
                    var dvalue = 0.0;
                    var svalue = this.DocLibFieldInfo.FieldValue;

                    // A stored 0.25 is shown as 25. A value that cannot be parsed is shown as it
                    // is.
                    if (double.TryParse(this.DocLibFieldInfo.FieldValue, out dvalue))
                    {
                        // Both the parse and this ToString follow the current culture's number
                        // format.
                        svalue = (dvalue * 100).ToString();
                    }
                    ctrl.Text = svalue;
                }
            }
            SPWriteLog.Instance.Debug("End");
            return ctrl;
        }

    }
}
