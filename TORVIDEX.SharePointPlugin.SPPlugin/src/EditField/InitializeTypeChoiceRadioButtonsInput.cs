/*
 * Builds a field's choice editor as a column of radio buttons, one per menu entry, optionally
 * followed by a "Specify value:" radio button and a text box for a free value. AddedControlCount
 * is the shared cursor across the three overrides. GetInputFieldControl picks the control type for
 * the current index, and ControlPropertyInitialize labels and registers that control.
 * SkipNextInputFieldControl advances the index and layout position, and returns false once no
 * further control is needed. That final call also selects the radio button that matches the stored
 * field value.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using TORVIDEX.SharePointPlugin.SPAccessLib;
using TORVIDEX.SharePointPlugin.SPAccessLib.SPObject.SPField;
using TORVIDEX.SharePointPlugin.SPStandardLib;

namespace TORVIDEX.SharePointPlugin.SPPlugin.EditField
{
    class InitializeTypeChoiceRadioButtonsInput : AbstractInitializeTypeChoiceInput
    {
        public InitializeTypeChoiceRadioButtonsInput(List<string> choicemenu_list, int maxWidth, Point location, FieldInformation fieldInfo, bool isFillInChoice)
            : base(choicemenu_list, maxWidth, location, fieldInfo, isFillInChoice)
        {
            SPWriteLog.Instance.Debug("Call");
        }

        /// <summary>
        /// For N menu entries, indices 0 to N-1 get radio buttons and index N+1 gets a text box
        /// when fill-in is allowed. Index N falls through to the fill-in radio button.
        /// </summary>
        public override Control GetInputFieldControl()
        {
            SPWriteLog.Instance.Debug("Start");
            if (this.ChoiceMenuList.Count > AddedControlCount)
            {
                return new RadioButton();
            }
            else if (this.IsFillInChoice && this.ChoiceMenuList.Count + 1 == AddedControlCount)
            {
                return new TextBox();
            }
            SPWriteLog.Instance.Debug("End");
            return new RadioButton();
        }

        /// <summary>
        /// Trace with three entries and fill-in: counts 0 and 1 advance in the first branch, and
        /// count 2 advances in the fill-in branch. Count 3 shifts the text box right, and at count
        /// 4 the value is matched. Without fill-in, the cursor stops at 2.
        /// </summary>
        public override bool SkipNextInputFieldControl(int locationY)
        {
            SPWriteLog.Instance.Debug("Start");
            if (this.ChoiceMenuList.Count - 1 > AddedControlCount)
            {
                AddedControlCount++;
                this.Location = new Point(this.Location.X, locationY);
                return true;
            }
            if (IsFillInChoice)
            {
                if (this.ChoiceMenuList.Count - 1 == AddedControlCount)
                {
                    AddedControlCount++;
                    this.Location = new Point(this.Location.X, locationY);
                    return true;
                }
                else if (this.ChoiceMenuList.Count == AddedControlCount)
                {
                    // The text box starts to the right of the fill-in radio button, offset by the
                    // button's height, and its width shrinks by the same amount.
                    var fc = (RadioButton)AddedChoiceCcontrolList[FillInChoiceControlIndex];
                    AddedControlCount++;
                    this.Location = new Point(this.Location.X + fc.Height, locationY);
                    MaxWidth = TextBoxWidth - fc.Height;
                    return true;
                }
            }

            // This runs only after all controls exist. An empty value leaves every button
            // unchecked.
            var fieldValue = this.DocLibFieldInfo.FieldValue;
            var fieldValueLength = fieldValue.Length;
            var isMatched = false;
            if (fieldValueLength > 0)
            {
                foreach (RadioButton choice in AddedChoiceCcontrolList)
                {
                    if (fieldValue == choice.Text && !choice.Checked)
                    {
                        choice.Checked = true;
                        isMatched = true;
                        break;
                    }
                }
                // A non-empty value that matches no entry goes into the text box, and its radio
                // button is checked.
                if (IsFillInChoice && !isMatched)
                {
                    this.FillInChoiceTextBox.Text = fieldValue;
                    var fc = (RadioButton)AddedChoiceCcontrolList[FillInChoiceControlIndex];
                    fc.Checked = true;
                }
            }
            SPWriteLog.Instance.Debug("End");
            return false;
        }

        public override Control ControlPropertyInitialize(Control ctrl)
        {
            SPWriteLog.Instance.Debug("Start");
            base.ControlPropertyInitialize(ctrl);
            if (this.ChoiceMenuList.Count > AddedControlCount)
            {
                // Tags run Choice0, Choice1 and so on, then ChoiceFC for the fill-in button and
                // ChoiceTB for the text box.
                ctrl.Tag = FieldType.Choice.ToString() + AddedControlCount.ToString();
                ctrl.Text = this.ChoiceMenuList[AddedControlCount];
                ctrl.Anchor = AnchorStyles.Top | AnchorStyles.Left;
            }
            else if (this.ChoiceMenuList.Count == AddedControlCount)
            {
                ctrl.Tag = FieldType.Choice.ToString() + "FC";
                ctrl.Text = TorvidexLoc.Instance.Loc("Specify value:");
                ctrl.Anchor = AnchorStyles.Top | AnchorStyles.Left;
                // The recorded index equals the fill-in button's position in
                // AddedChoiceCcontrolList, because only radio buttons are added there, in order.
                this.FillInChoiceControlIndex = AddedControlCount;
            }
            else if (this.ChoiceMenuList.Count + 1 == AddedControlCount)
            {
                ((TextBox)ctrl).MaxLength = 255;
                ctrl.Tag = FieldType.Choice.ToString() + "TB";
                this.FillInChoiceTextBox = (TextBox)ctrl;
                FillInChoiceTextBox.Enter += new System.EventHandler(this.FillInChoiceTextBox_Enter);
            }

            // All controls of this field share the field name as their Name.
            ctrl.Name = this.DocLibFieldInfo.FieldName;
            if (typeof(RadioButton) == ctrl.GetType())
            {
                ctrl.AutoSize = true;
                AddedChoiceCcontrolList.Add(ctrl);
            }
            SPWriteLog.Instance.Debug("End");
            return ctrl;
        }

    }
}
