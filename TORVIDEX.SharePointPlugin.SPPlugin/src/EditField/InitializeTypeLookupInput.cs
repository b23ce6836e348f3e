/*
 * Shows a lookup field's stored value in a read-only text box. The value is a ";#"-separated run
 * of id and text pairs. The text parts become the visible lines, and the full pairs are kept in
 * the tag. The base Note setup runs first but acts only on an exact TypeNoteInfo, so sizing for
 * lookups happens here.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using TORVIDEX.SharePointPlugin.SPAccessLib;
using TORVIDEX.SharePointPlugin.SPAccessLib.SPObject.SPField;
using TORVIDEX.SharePointPlugin.SPStandardLib;

namespace TORVIDEX.SharePointPlugin.SPPlugin.EditField
{
    class InitializeTypeLookupInput : InitializeTypeNoteInput
    {
        public InitializeTypeLookupInput(int maxWidth, Point location, FieldInformation fieldInfo)
            : base(maxWidth, location, fieldInfo)
        {
            SPWriteLog.Instance.Debug("Call");
        }

        /// <summary>
        /// Splits on ";#" while keeping ";;#" inside a token, then keeps every second token. For
        /// example, "1;#Apple;#2;#Banana" gives Apple and Banana, and "1;#A;;#B" gives A;;#B. An
        /// empty value yields an empty list.
        /// </summary>
        List<string> GetControlTextFromLookupFieldValue(string input_fieldvalue)
        {
            SPWriteLog.Instance.Debug("Start");
            string[] valueList = input_fieldvalue.Replace(";;#", "\r").Replace(";#", "\n").Trim('\n').Replace("\r", ";;#").Split('\n');
            List<string> ret_list = new List<string>();
            bool isId = true;
            foreach (string token in valueList)
            {
                if (isId)
                {
                    isId = false;
                    continue;
                }
                isId = true;
                ret_list.Add(token);
            }
            SPWriteLog.Instance.Debug("End");
            return ret_list;
        }

        public override Control ControlPropertyInitialize(Control ctrl)
        {
            SPWriteLog.Instance.Debug("Start");
            base.ControlPropertyInitialize(ctrl);
            if (typeof(TypeLookupInfo) == this.DocLibFieldInfo.GetType())
            {
                var tlInfo = (TypeLookupInfo)this.DocLibFieldInfo;
                int numLines = 1;
                // Multi-value lookups get six non-wrapping lines, one per text. The lines are
                // joined with CRLF because a multi-line TextBox breaks lines on CRLF.
                if (tlInfo.Mult == "TRUE")
                {
                    numLines = 6;
                    ((TextBox)ctrl).Multiline = true;
                    ((TextBox)ctrl).WordWrap = false;
                    var textList = GetControlTextFromLookupFieldValue(DocLibFieldInfo.FieldValue);
                    ctrl.Text = string.Empty;
                    foreach (var text in textList)
                    {
                        ctrl.Text += text + "\n";
                    }
                    ctrl.Text = ctrl.Text.Trim('\n').Replace("\n", "\r\n");
                }
                else
                {
                    // Single-value lookups show only the first text. When there is none, the text
                    // is left as the base setup set it.
                    var textList = GetControlTextFromLookupFieldValue(DocLibFieldInfo.FieldValue);
                    foreach (var text in textList)
                    {
                        ctrl.Text = text;
                        break;
                    }
                }
                ((TextBox)ctrl).ReadOnly = true;
                ctrl.Size = new System.Drawing.Size(ctrl.Width, this.GetMultilineTextBoxHeightSize(numLines));
                // Tag example: "1;#Apple;#2;#Banana" becomes "Note", then "1;#Apple", then
                // "2;#Banana", each followed by CRLF. A trailing unpaired token is dropped.
                var tagList = new List<string>(this.DocLibFieldInfo.FieldValue.Replace(";;#", "\r").Replace(";#", "\n").Replace("\r", ";;#").Split('\n'));
                ctrl.Tag = FieldType.Note.ToString() + "\r\n";
                for (int i = 0; i < tagList.Count; i += 2)
                {
                    if (i + 1 < tagList.Count)
                    {
                        ctrl.Tag += tagList[i] + ";#" + tagList[i + 1] + "\r\n";
                    }
                }
            }
            SPWriteLog.Instance.Debug("End");
            return ctrl;
        }

    }
}
