/*
 * Sets up a currency field's text box. The base text-box setup runs first, then the input length
 * limit is raised to 32767 characters.
 */
using System.Drawing;
using System.Windows.Forms;
using TORVIDEX.SharePointPlugin.SPAccessLib;
using TORVIDEX.SharePointPlugin.SPAccessLib.SPObject.SPField;
using TORVIDEX.SharePointPlugin.SPStandardLib;

namespace TORVIDEX.SharePointPlugin.SPPlugin.EditField
{
    class InitializeTypeCurrencyInput : InitializeTextBoxControlProperty
    {
        public InitializeTypeCurrencyInput(int maxWidth, Point location, FieldInformation fieldInfo)
            : base(maxWidth, location, fieldInfo)
        {
            SPWriteLog.Instance.Debug("Call");
        }

        public override Control ControlPropertyInitialize(Control ctrl)
        {
            SPWriteLog.Instance.Debug("Start");
            base.ControlPropertyInitialize(ctrl);
            // This is an exact type comparison, so a subclass of TypeCurrencyInfo keeps whatever
            // limit the base setup gave it.
            if (typeof(TypeCurrencyInfo) == this.DocLibFieldInfo.GetType())
            {
                ((TextBox)ctrl).MaxLength = 32767;
            }
            SPWriteLog.Instance.Debug("End");
            return ctrl;
        }

    }
}
