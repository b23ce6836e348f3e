/*
 * Sets up a single-line text field's text box after the base setup, taking the input length limit
 * from the field's MaxLength string.
 */
using System.Drawing;
using System.Windows.Forms;
using TORVIDEX.SharePointPlugin.SPAccessLib;
using TORVIDEX.SharePointPlugin.SPAccessLib.SPObject.SPField;
using TORVIDEX.SharePointPlugin.SPStandardLib;

namespace TORVIDEX.SharePointPlugin.SPPlugin.EditField
{
    class InitializeTypeTextInput : InitializeTextBoxControlProperty
    {
        public InitializeTypeTextInput(int maxWidth, Point location, FieldInformation fieldInfo)
            : base(maxWidth, location, fieldInfo)
        {
            SPWriteLog.Instance.Debug("Call");
        }

        public override Control ControlPropertyInitialize(Control ctrl)
        {
            SPWriteLog.Instance.Debug("Start");
            base.ControlPropertyInitialize(ctrl);
            // This applies only when the field info is exactly TypeTextInfo, not a subclass.
            if (typeof(TypeTextInfo) == this.DocLibFieldInfo.GetType())
            {
                var tmaxLength = ((TypeTextInfo)this.DocLibFieldInfo).MaxLength;
                var imaxLength = 0;
                // An empty or non-numeric MaxLength falls back to 255 characters. For example,
                // "100" limits input to 100 characters.
                if (tmaxLength != string.Empty && int.TryParse(tmaxLength, out imaxLength))
                {
                    ((TextBox)ctrl).MaxLength = imaxLength;
                }
                else
                {
                    ((TextBox)ctrl).MaxLength = 255;
                }
            }

            SPWriteLog.Instance.Debug("End");
            return ctrl;
        }

    }
}
