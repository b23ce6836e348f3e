/*
 * Fills a text box for a person field with the display names taken from its stored value, tags it
 * with the User field type name and limits it to 32767 characters. Only a field info whose runtime
 * type is exactly TypeUserInfo gets this setup.
 */
using System.Drawing;
using System.Windows.Forms;

using TORVIDEX.SharePointPlugin.SPAccessLib;
using TORVIDEX.SharePointPlugin.SPAccessLib.SPObject.SPField;
using TORVIDEX.SharePointPlugin.SPStandardLib;

namespace TORVIDEX.SharePointPlugin.SPPlugin.EditField
{
    /// <summary>
    /// Shows the user names from an "id;#name;#id;#name" value as "name; name", dropping the ids.
    /// </summary>
    class InitializeTypeUserInput : InitializeTextBoxControlProperty
    {
        public InitializeTypeUserInput(int maxWidth, Point location, FieldInformation fieldInfo)
            : base(maxWidth, location, fieldInfo)
        {
            SPWriteLog.Instance.Debug("Call");
        }

        public override Control ControlPropertyInitialize(Control ctrl)
        {
            SPWriteLog.Instance.Debug("Start");
            base.ControlPropertyInitialize(ctrl);
            if (typeof(TypeUserInfo) == this.DocLibFieldInfo.GetType())
            {
                ((TextBox)ctrl).MaxLength = 32767;
                ctrl.Tag = FieldType.User.ToString();
                // The text is cleared first, so an empty value shows nothing and the names below
                // are appended from scratch.
                ctrl.Text = string.Empty;
                if (this.DocLibFieldInfo.FieldValue.Length > 0)
                {
                    // For "1;#Ann;#7;#Bob" the tokens are 1, Ann, 7 and Bob. Tokens in odd
                    // positions are skipped as ids, giving "Ann;Bob;", which the final line turns
                    // into "Ann; Bob".
                    var valueList = this.DocLibFieldInfo.FieldValue.Replace(";#", "\n").Trim('\n').Split('\n');
                    bool isId = true;
                    foreach (string token in valueList)
                    {
                        if (isId)
                        {
                            isId = false;
                            continue;
                        }
                        isId = true;
                        ctrl.Text += token + ";";
                    }
                    ctrl.Text = ctrl.Text.Trim(';').Replace(";", "; ");
                }
            }
            SPWriteLog.Instance.Debug("End");

            return ctrl;
        }

    }
}
