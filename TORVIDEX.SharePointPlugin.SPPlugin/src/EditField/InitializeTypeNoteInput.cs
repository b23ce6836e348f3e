/*
 * Sets up a multi-line text box for a note field. Its height comes from measuring a sample of the
 * requested number of lines in the text box font. Its length limit depends on whether the library
 * allows unlimited text. The height helper is protected, so the lookup subclass sizes its box the
 * same way.
 */
using System.Drawing;
using System.Windows.Forms;

using TORVIDEX.SharePointPlugin.SPAccessLib;
using TORVIDEX.SharePointPlugin.SPAccessLib.SPObject.SPField;
using TORVIDEX.SharePointPlugin.SPStandardLib;

namespace TORVIDEX.SharePointPlugin.SPPlugin.EditField
{
    class InitializeTypeNoteInput : InitializeTextBoxControlProperty
    {
        public InitializeTypeNoteInput(int maxWidth, Point location, FieldInformation fieldInfo)
            : base(maxWidth, location, fieldInfo)
        {
            SPWriteLog.Instance.Debug("Call");
        }

        /// <summary>
        /// Measures numLines lines of "A" in a fresh TextBox's default font and adds 6 pixels. For
        /// example, 3 measures "A\r\nA\r\nA", and a numLines of 1 or less measures one line.
        /// </summary>
        protected int GetMultilineTextBoxHeightSize(int numLines)
        {
            SPWriteLog.Instance.Debug("Start");
            var dummy_tb = new TextBox();
            dummy_tb.Text = "A";
            for (int i = 1; i < numLines; i++)
            {
                dummy_tb.Text += "\r\nA";
            }

            var size = TextRenderer.MeasureText(dummy_tb.Text, dummy_tb.Font);
            var ret = size.Height + 6;
            SPWriteLog.Instance.Trace("ret:" + ret.ToString());
            SPWriteLog.Instance.Debug("End");
            return ret;
        }

        public override Control ControlPropertyInitialize(Control ctrl)
        {
            SPWriteLog.Instance.Debug("Start");
            base.ControlPropertyInitialize(ctrl);
            if (typeof(TypeNoteInfo) == this.DocLibFieldInfo.GetType())
            {
                var tnInfo = (TypeNoteInfo)this.DocLibFieldInfo;
                ((TextBox)ctrl).Multiline = true;
                ((TextBox)ctrl).AcceptsReturn = true;
                int numLines;
                // A missing or non-numeric line count falls back to six lines.
                if (tnInfo.NumLines == string.Empty || !int.TryParse(tnInfo.NumLines, out numLines)) {
                    numLines = 6;
                }
                ctrl.Size = new Size(ctrl.Width, GetMultilineTextBoxHeightSize(numLines));
                // Only the exact string "TRUE" lifts the limit to 32767. Anything else, including
                // "true", keeps the limit at 255.
                if (tnInfo.UnlimitedLengthInDocumentLibrary != "TRUE")
                {
                    ((TextBox)ctrl).MaxLength = 255;
                }
                else
                {
                    ((TextBox)ctrl).MaxLength = 32767;
                }
            }
            SPWriteLog.Instance.Debug("End");
            return ctrl;
        }

    }
}
