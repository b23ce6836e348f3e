/*
 * Configures Windows Forms controls that edit a document-library field: each class keeps the
 * settings passed to its constructor and applies them in ControlPropertyInitialize after calling
 * the base initializer, returning the same control. The label classes size their height to the
 * measured wrapped text, and the title label marks required and unique fields in red with a Tag.
 * Choice fields are built as a run of controls that share AddedControlCount. For each control,
 * GetInputFieldControl picks its type from the count, ControlPropertyInitialize configures it and
 * records it, and SkipNextInputFieldControl advances the count and position.
 * SkipNextInputFieldControl returns true while more controls remain and on its final call loads
 * the stored field value into them.
 */
using TORVIDEX.SharePointPlugin.SPAccessLib;
using TORVIDEX.SharePointPlugin.SPStandardLib;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TORVIDEX.SharePointPlugin.SPAccessLib.SPObject.SPField;
using SPObject = TORVIDEX.SharePointPlugin.SPAccessLib.SPObject;
using SPField = TORVIDEX.SharePointPlugin.SPAccessLib.SPObject.SPField;

namespace TORVIDEX.SharePointPlugin.SPPlugin.EditField
{
    /// <summary>
    /// Field title label that adds markers for required and unique-value fields on top of the plain
    /// label setup.
    /// </summary>
    class InitializeFieldTitleLabelControlProperty : InitializeLabelControlProperty
    {
        private bool Required { get; set; }
        private bool EnforceUniqueValues { get; set; }
        /// <summary>
        /// The anchor is fixed to top-left after the base constructor runs, so title labels keep to
        /// the top-left corner.
        /// </summary>
        public InitializeFieldTitleLabelControlProperty(string text, bool isRequired, bool isEnforceUnique, int maxWidth, Point location) : base(text, maxWidth, location)
        {
            SPWriteLog.Instance.Debug("Start");
            Required = isRequired;
            EnforceUniqueValues = isEnforceUnique;
            AnchorStyle = AnchorStyles.Top | AnchorStyles.Left;
            SPWriteLog.Instance.Debug("End");
        }
        public override Control ControlPropertyInitialize(Control ctrl)
        {
            SPWriteLog.Instance.Debug("Start");
            base.ControlPropertyInitialize(ctrl);
            // Prefixing "* " changes the text after the base sized the label, so the height is
            // measured again; the longer text may wrap onto another line.
            if (Required)
            {
                ctrl.ForeColor = Color.Red;
                ctrl.Text = "* " + ctrl.Text;
                ctrl.Size = new Size(ctrl.Width, GetLabelPreferredHeight(ctrl) + 3);
                // Tag records the field's constraints for later lookup; a required and unique
                // field ends up with the Tag "Required & EnforceUniqueValues".
                ctrl.Tag = "Required";
            }
            if (EnforceUniqueValues)
            {
                // Only appends when the required branch above already set the Tag, so the two
                // markers combine instead of overwriting each other.
                if (ctrl.Tag != null && ((string)ctrl.Tag).Contains("Required"))
                {
                    ctrl.Tag += " & EnforceUniqueValues";
                }
                else
                {
                    ctrl.Tag = "EnforceUniqueValues";
                }
            }
            SPWriteLog.Instance.Debug("End");
            return ctrl;
        }
    }
    /// <summary>
    /// Plain label whose height is fitted to its text at the control's current width.
    /// </summary>
    class InitializeLabelControlProperty : AbstractInitializeDefaultControlProperty
    {
        private string Text { get; set; }
        public InitializeLabelControlProperty(string text, int maxWidth, Point location) : base(maxWidth, location)
        {
            SPWriteLog.Instance.Debug("Start");
            Text = text;
            SPWriteLog.Instance.Debug("End");
        }
        /// <summary>
        /// Same as the other constructor, but lets the caller choose the anchor.
        /// </summary>
        public InitializeLabelControlProperty(AnchorStyles anchorStyle, string text, int maxWidth, Point location) : base(maxWidth, location)
        {
            SPWriteLog.Instance.Debug("Start");
            Text = text;
            AnchorStyle = anchorStyle;
            SPWriteLog.Instance.Debug("End");
        }

        /// <summary>
        /// Measures the control's text wrapped to the control's width and returns the height in
        /// whole pixels, rounded up.
        /// </summary>
        protected int GetLabelPreferredHeight(Control ctrl)
        {
            SPWriteLog.Instance.Debug("Start");
            Graphics g = ctrl.CreateGraphics();
            SizeF size = g.MeasureString(ctrl.Text, ctrl.Font, ctrl.Width);
            // The Graphics object from CreateGraphics holds a device context, so it is released as
            // soon as the measurement is done.
            g.Dispose();
            // Rounding up keeps the last line from being clipped: a measured 30.2 becomes 31.
            int ret = (int)Math.Ceiling(size.Height);
            SPWriteLog.Instance.Trace("ret:" + ret);
            SPWriteLog.Instance.Debug("End");
            return ret;
        }
        public override Control ControlPropertyInitialize(Control ctrl)
        {
            SPWriteLog.Instance.Debug("Start");
            base.ControlPropertyInitialize(ctrl);
            ctrl.Text = Text;
            // Width is left as the base set it; only the height follows the text, plus 3 pixels of
            // padding, so a measured 31 gives a label 34 pixels high.
            ctrl.Size = new Size(ctrl.Width, GetLabelPreferredHeight(ctrl) + 3);
            SPWriteLog.Instance.Debug("End");
            return ctrl;
        }
    }
    class InitializeTextBoxControlProperty : AbstractInitializeDefaultControlProperty
    {
        public InitializeTextBoxControlProperty(int maxWidth, Point location, SPField.FieldInformation fieldInfo) : base(maxWidth, location, fieldInfo) { SPWriteLog.Instance.Debug("Call"); }
        public override Control ControlPropertyInitialize(Control ctrl)
        {
            SPWriteLog.Instance.Debug("Start");
            base.ControlPropertyInitialize(ctrl);
            // The field name becomes the control Name, so the value can be matched back to its
            // field; the stored value is shown as the text.
            ctrl.Name = DocLibFieldInfo.FieldName;
            ctrl.Text = DocLibFieldInfo.FieldValue;
            SPWriteLog.Instance.Debug("End");
            return ctrl;
        }
    }
    class InitializeTypeBooleanInput : AbstractInitializeDefaultControlProperty
    {
        public InitializeTypeBooleanInput(int maxWidth, Point location, SPField.FieldInformation fieldInfo) : base(maxWidth, location, fieldInfo) { SPWriteLog.Instance.Debug("Call"); }
        public override Control ControlPropertyInitialize(Control ctrl)
        {
            SPWriteLog.Instance.Debug("Start");
            base.ControlPropertyInitialize(ctrl);
            // Exact type comparison, so subclasses of TypeBooleanInfo are left unconfigured apart
            // from the base setup.
            if (typeof(SPField.TypeBooleanInfo) == DocLibFieldInfo.GetType())
            {
                SPField.TypeBooleanInfo tbi = (SPField.TypeBooleanInfo)DocLibFieldInfo;
                // Only "1" checks the box; any other value leaves the checked state as it was.
                if (tbi.FieldValue == "1")
                {
                    ((CheckBox)ctrl).Checked = true;
                }
                ctrl.Name = tbi.FieldName;
                ctrl.Text = string.Empty;
                // Text is cleared because the field title is shown by a separate label; the Tag
                // marks the control as a Boolean input.
                ctrl.Tag = FieldType.Boolean.ToString();
            }
            SPWriteLog.Instance.Debug("End");
            return ctrl;
        }

    }
    /// <summary>
    /// Panels need no setup beyond what the base initializer does.
    /// </summary>
    class InitializePanelControlProperty : AbstractInitializeDefaultControlProperty
    {
        public InitializePanelControlProperty(int maxWidth, Point location, FieldInformation fieldInfo) : base(maxWidth, location, fieldInfo) { SPWriteLog.Instance.Debug("Call"); }
    }
    class InitializeComboBoxControlProperty : AbstractInitializeDefaultControlProperty
    {
        private List<string> DropDownMenuList { get; set; }
        public InitializeComboBoxControlProperty(List<string> choiceMenuList, Point location, FieldInformation fieldInfo) : base(location, fieldInfo)
        {
            SPWriteLog.Instance.Debug("Start");
            DropDownMenuList = choiceMenuList;
            SPWriteLog.Instance.Debug("End");
        }

        public InitializeComboBoxControlProperty(List<string> choiceMenuList, int maxWidth, Point location, FieldInformation fieldInfo) : base(maxWidth, location, fieldInfo)
        {
            SPWriteLog.Instance.Debug("Start");
            DropDownMenuList = choiceMenuList;
            SPWriteLog.Instance.Debug("End");
        }
        public override Control ControlPropertyInitialize(Control ctrl)
        {
            SPWriteLog.Instance.Debug("Start");
            base.ControlPropertyInitialize(ctrl);
            ctrl.Name = DocLibFieldInfo.FieldName;
            ((ComboBox)ctrl).Items.Add("");
            foreach (var item in DropDownMenuList)
            {
                ((ComboBox)ctrl).Items.Add(item);
            }
            SPWriteLog.Instance.Debug("End");
            return ctrl;
        }
    }
    class InitializeRadioButtonControlProperty : AbstractInitializeDefaultControlProperty
    {
        private string Text { get; set; }
        public InitializeRadioButtonControlProperty(string text, Point location, FieldInformation fieldInfo) : base(location, fieldInfo)
        {
            SPWriteLog.Instance.Debug("Start");
            Text = text;
            // Without a width argument, the width limit is set to a default RadioButton's height.
            this.MaxWidth = new RadioButton().Size.Height;
            SPWriteLog.Instance.Debug("End");
        }
        public InitializeRadioButtonControlProperty(string text, int maxWidth, Point location, FieldInformation fieldInfo) : base(maxWidth, location, fieldInfo)
        {
            SPWriteLog.Instance.Debug("Start");
            Text = text;
            SPWriteLog.Instance.Debug("End");
        }
        public InitializeRadioButtonControlProperty(AnchorStyles anchorStyle, string text, Point location, FieldInformation fieldInfo) : base(location, fieldInfo)
        {
            SPWriteLog.Instance.Debug("Start");
            Text = text;
            this.MaxWidth = new RadioButton().Size.Height;
            AnchorStyle = anchorStyle;
            SPWriteLog.Instance.Debug("End");
        }
        public override Control ControlPropertyInitialize(Control ctrl)
        {
            SPWriteLog.Instance.Debug("Start");
            base.ControlPropertyInitialize(ctrl);
            ctrl.Name = DocLibFieldInfo.FieldName;
            ctrl.Text = Text;
            ((RadioButton)ctrl).AutoEllipsis = true;
            SPWriteLog.Instance.Debug("End");
            return ctrl;
        }
    }
    /// <summary>
    /// Builds a multi-choice field as one CheckBox per choice, optionally followed by a "Specify
    /// value:" CheckBox and a TextBox for a free value.
    /// </summary>
    class InitializeTypeChoiceCheckBoxsInput : AbstractInitializeTypeChoiceInput
    {
        public InitializeTypeChoiceCheckBoxsInput(List<string> choicemenu_list, int maxWidth, Point location, FieldInformation fieldInfo, bool isFillInChoice) : base(choicemenu_list, maxWidth, location, fieldInfo, isFillInChoice) { SPWriteLog.Instance.Debug("Call"); }
        public override Control GetInputFieldControl()
        {
            SPWriteLog.Instance.Debug("Start");
            // With 3 choices and fill-in enabled, counts 0 to 2 give choice boxes, count 3 gives
            // the fill-in box (via the last branch) and count 4 gives the TextBox.
            if (ChoiceMenuList.Count > AddedControlCount)
            {
                return new CheckBox();
            }
            else if (IsFillInChoice && ChoiceMenuList.Count + 1 == AddedControlCount)
            {
                return new TextBox();
            }
            else
            {
                SPWriteLog.Instance.Debug("End");
                return new CheckBox();
            }
        }

        /// <summary>
        /// Advances to the next control and returns true while the sequence continues; the final
        /// call instead applies the stored value and returns false.
        /// </summary>
        public override bool SkipNextInputFieldControl(int locationY)
        {
            SPWriteLog.Instance.Debug("Start");
            // Still inside the choice list: move down to the next row.
            if (ChoiceMenuList.Count - 1 > AddedControlCount)
            {
                AddedControlCount += 1;
                Location = new Point(Location.X, locationY);
                return true;
            }
            else if (IsFillInChoice)
            {
                // Last choice done; the next control is the fill-in CheckBox on its own row.
                if (ChoiceMenuList.Count - 1 == AddedControlCount)
                {
                    AddedControlCount += 1;
                    Location = new Point(Location.X, locationY);
                    return true;
                }
                else if (ChoiceMenuList.Count == AddedControlCount)
                {
                    // Fill-in CheckBox done: the TextBox is indented by the box's height so it
                    // sits beside the box, and its width limit is shrunk by the same amount.
                    var FillInCheckBox = (CheckBox)AddedChoiceCcontrolList[FillInChoiceControlIndex];
                    AddedControlCount += 1;
                    Location = new Point(Location.X + FillInCheckBox.Height, locationY);
                    MaxWidth = TextBoxWidth - FillInCheckBox.Height;
                    return true;
                }
            }
            // An empty value leaves every box unchecked.
            if (DocLibFieldInfo.FieldValue.Length > 0)
            {
                // Multi-value text such as ";#A;#B;#" becomes "\nA\nB\n", is trimmed to "A\nB" and
                // is split into A and B.
                var items = DocLibFieldInfo.FieldValue.Replace(";#", "\n").Trim(new char[] { '\n', }).Split(new char[] { '\n', });
                foreach (var item in items)
                {
                    var isExist = false;
                    // The list holds the choice boxes and the fill-in box, and each item is
                    // matched against the text of every box.
                    foreach (CheckBox box in AddedChoiceCcontrolList)
                    {
                        if (item == box.Text)
                        {
                            if (box.Checked)
                            {
                                // A box that is already checked is passed over, so an item
                                // matching only checked boxes is not counted as found.
                                continue;
                            }
                            box.Checked = true;
                            isExist = true;
                            break;
                        }
                    }
                    // An item that matches no choice goes into the free-value TextBox and checks
                    // the fill-in box; with several such items, the last one stays in the TextBox.
                    if (IsFillInChoice && !isExist)
                    {
                        FillInChoiceTextBox.Text = item;
                        ((CheckBox)AddedChoiceCcontrolList[FillInChoiceControlIndex]).Checked = true;
                    }
                }
            }
            SPWriteLog.Instance.Debug("End");
            return false;
        }
        public override Control ControlPropertyInitialize(Control ctrl)
        {
            SPWriteLog.Instance.Debug("Start");
            base.ControlPropertyInitialize(ctrl);
            // Tags are the Choice type name plus the choice index for choice boxes, a "FC" suffix
            // for the fill-in box and a "TB" suffix for the TextBox.
            if (ChoiceMenuList.Count > AddedControlCount)
            {
                ctrl.Tag = SPObject.SPField.FieldType.Choice.ToString() + AddedControlCount.ToString();
                ctrl.Text = ChoiceMenuList[AddedControlCount];
                ctrl.Anchor = AnchorStyles.Top | AnchorStyles.Left;
            }
            else if (ChoiceMenuList.Count == AddedControlCount)
            {
                ctrl.Tag = SPObject.SPField.FieldType.Choice.ToString() + "FC";
                ctrl.Text = TorvidexLoc.Instance.Loc("Specify value:");
                ctrl.Anchor = AnchorStyles.Top | AnchorStyles.Left;
                // The fill-in box's list index equals the number of choices, because every choice
                // box was added to the list before it.
                FillInChoiceControlIndex = AddedControlCount;
            }
            else if (ChoiceMenuList.Count + 1 == AddedControlCount)
            {
                ((TextBox)ctrl).MaxLength = 255;
                ctrl.Tag = SPObject.SPField.FieldType.Choice.ToString() + "TB";
                FillInChoiceTextBox = (TextBox)ctrl;
                // The Enter handler comes from the base class and is attached once, when the
                // TextBox is created.
                FillInChoiceTextBox.Enter += FillInChoiceTextBox_Enter;
            }
            ctrl.Name = DocLibFieldInfo.FieldName;
            // Only CheckBoxes go into the list, which keeps list indexes aligned with the choice
            // order that the value matching relies on.
            if (typeof(CheckBox) == ctrl.GetType())
            {
                ctrl.AutoSize = true;
                AddedChoiceCcontrolList.Add(ctrl);
            }
            SPWriteLog.Instance.Debug("End");
            return ctrl;
        }
    }
    /// <summary>
    /// Builds a single-choice field as a drop-down, or, with fill-in enabled, as a radio plus
    /// drop-down row and a radio plus TextBox row.
    /// </summary>
    class InitializeTypeChoiceComboBoxsInput : AbstractInitializeTypeChoiceInput
    {
        private ComboBox AddedComboBox { get; set; }
        public InitializeTypeChoiceComboBoxsInput(List<string> choicemenu_list, int maxWidth, Point location, FieldInformation fieldInfo, bool isFillInChoice) : base(choicemenu_list, maxWidth, location, fieldInfo, isFillInChoice)
        {
            SPWriteLog.Instance.Debug("Start");
            // Placeholder combo box so the value-loading code has an object before the real
            // drop-down replaces it during initialization.
            AddedComboBox = new ComboBox();
            SPWriteLog.Instance.Debug("End");
        }
        /// <summary>
        /// With fill-in enabled the order is radio, ComboBox, radio, TextBox; otherwise only one
        /// ComboBox is made.
        /// </summary>
        public override Control GetInputFieldControl()
        {
            SPWriteLog.Instance.Debug("Start");
            if (IsFillInChoice)
            {
                if (AddedControlCount == 0)
                {
                    return new RadioButton();
                }
                else if (AddedControlCount == 1)
                {
                    return new ComboBox();
                }
                else if (AddedControlCount == 2)
                {
                    return new RadioButton();
                }
                else if (AddedControlCount == 3)
                {
                    return new TextBox();
                }
            }
            SPWriteLog.Instance.Debug("End");
            return new ComboBox();
        }
        /// <summary>
        /// In fill-in mode each call places the next control relative to the first radio button,
        /// which must already be at list index 0.
        /// </summary>
        public override bool SkipNextInputFieldControl(int locationY)
        {
            SPWriteLog.Instance.Debug("Start");
            if (IsFillInChoice)
            {
                var fillInRadio = (RadioButton)AddedChoiceCcontrolList[0];
                if (AddedControlCount == 0)
                {
                    AddedControlCount += 1;
                    // Vertical offset that centers the drop-down against the radio: with a radio
                    // 24 high and a combo 21 high, h is 3 / 2 = 1.
                    var h = Math.Abs(fillInRadio.Height - new ComboBox().Height) / 2;
                    Location = new Point(fillInRadio.Height, fillInRadio.Location.Y + h);
                    MaxWidth = TextBoxWidth - fillInRadio.Height;
                    return true;
                }
                else if (AddedControlCount == 1)
                {
                    AddedControlCount += 1;
                    // The second row starts at the first radio's X, one radio height down, and
                    // MaxWidth is set to -1.
                    Location = new Point(fillInRadio.Location.X, fillInRadio.Height);
                    MaxWidth = -1;
                    return true;
                }
                else if (AddedControlCount == 2)
                {
                    AddedControlCount += 1;
                    // The TextBox is indented by the radio's height so it sits beside the second
                    // radio.
                    Location = new Point(Location.X + fillInRadio.Height, locationY);
                    MaxWidth = TextBoxWidth - fillInRadio.Height;
                    return true;
                }
            }
            // Runs once all controls exist; values are compared as whole strings against the
            // choices.
            var value = DocLibFieldInfo.FieldValue;
            var isExistValue = false;
            if (value.Length > 0)
            {
                if (IsFillInChoice)
                {
                    // A value found among the choices is selected in the drop-down and checks the
                    // first radio.
                    foreach (string item in ChoiceMenuList)
                    {
                        if (value == item)
                        {
                            AddedComboBox.Text = item;
                            ((RadioButton)AddedChoiceCcontrolList[0]).Checked = true;
                            isExistValue = true;
                            break;
                        }
                    }
                    // Any other value goes into the free-value TextBox and checks the "Specify
                    // value:" radio.
                    if (!isExistValue)
                    {
                        FillInChoiceTextBox.Text = value;
                        ((RadioButton)AddedChoiceCcontrolList[FillInChoiceControlIndex]).Checked = true;
                    }
                }
                else
                {
                    // Without fill-in, a value that matches no choice leaves the drop-down unset.
                    foreach (string item in ChoiceMenuList)
                    {
                        if (value == item)
                        {
                            AddedComboBox.Text = item;
                            break;
                        }
                    }
                }
            }
            SPWriteLog.Instance.Debug("End");
            return false;
        }
        /// <summary>
        /// Configures the fill-in mode control that matches the current AddedControlCount.
        /// </summary>
        protected virtual void InitializeCaseFillInChoice(Control ctrl)
        {
            SPWriteLog.Instance.Debug("Start");
            if (AddedControlCount == 0)
            {
                ctrl.Tag = SPObject.SPField.FieldType.Choice.ToString() + AddedControlCount.ToString();
                ctrl.Text = string.Empty;
                AddedChoiceCcontrolList.Add(ctrl);
                // The first radio has no text, so it is sized to a square of its own height.
                ctrl.Size = new Size(ctrl.Height, ctrl.Height);
                ctrl.Anchor = AnchorStyles.Top | AnchorStyles.Left;
            }
            else if (AddedControlCount == 1)
            {
                ctrl.Tag = SPObject.SPField.FieldType.Choice.ToString() + "CB";
                ((ComboBox)ctrl).Items.Add("");
                foreach (var item in ChoiceMenuList)
                {
                    ((ComboBox)ctrl).Items.Add(item);
                }
                AddedComboBox = (ComboBox)ctrl;
                AddedComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
                // Focusing the drop-down checks the first radio, so choosing from the list selects
                // that option.
                AddedComboBox.Enter += InputFieldComboBox_Enter;
            }
            else if (AddedControlCount == 2)
            {
                ctrl.Tag = SPObject.SPField.FieldType.Choice.ToString() + "FC";
                ctrl.Text = TorvidexLoc.Instance.Loc("Specify value:");
                ctrl.AutoSize = true;
                ctrl.Anchor = AnchorStyles.Top | AnchorStyles.Left;
                AddedChoiceCcontrolList.Add(ctrl);
                // This radio is the second entry in the list, so its index is 2 - 1 = 1, not the
                // control count.
                FillInChoiceControlIndex = AddedControlCount - 1;
            }
            else if (AddedControlCount == 3)
            {
                ((TextBox)ctrl).MaxLength = 255;
                ctrl.Tag = SPObject.SPField.FieldType.Choice.ToString() + "TB";
                FillInChoiceTextBox = (TextBox)ctrl;
                FillInChoiceTextBox.Enter += FillInChoiceTextBox_Enter;
            }
            SPWriteLog.Instance.Debug("End");
        }

        /// <summary>
        /// Without fill-in, the only control is a drop-down list with a blank first item and the
        /// full text box width.
        /// </summary>
        protected virtual void InitializeCaseDefault(Control ctrl)
        {
            SPWriteLog.Instance.Debug("Start");
            ctrl.Tag = SPObject.SPField.FieldType.Choice.ToString() + AddedControlCount.ToString();
            ((ComboBox)ctrl).Items.Add("");
            foreach (var item in ChoiceMenuList)
            {
                ((ComboBox)ctrl).Items.Add(item);
            }
            AddedComboBox = (ComboBox)ctrl;
            AddedComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            ctrl.Size = new Size(TextBoxWidth, ctrl.Height);
            SPWriteLog.Instance.Debug("End");
        }
        /// <summary>
        /// Configures the control according to the mode, then names it after the field.
        /// </summary>
        public override Control ControlPropertyInitialize(Control ctrl)
        {
            SPWriteLog.Instance.Debug("Start");
            base.ControlPropertyInitialize(ctrl);
            if (IsFillInChoice)
            {
                InitializeCaseFillInChoice(ctrl);
            }
            else
            {
                InitializeCaseDefault(ctrl);
            }
            ctrl.Name = DocLibFieldInfo.FieldName;
            SPWriteLog.Instance.Debug("End");
            return ctrl;
        }
        /// <summary>
        /// Selects the drop-down option when the user focuses the drop-down.
        /// </summary>
        private void InputFieldComboBox_Enter(object sender, EventArgs e)
        {
            SPWriteLog.Instance.Debug("Start");
            var fillInRadio = (RadioButton)AddedChoiceCcontrolList[0];
            fillInRadio.Checked = true;
            SPWriteLog.Instance.Debug("End");
        }
    }
}
