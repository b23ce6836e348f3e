using System;
using System.Drawing;
using System.Windows.Forms;
using TORVIDEX.SharePointPlugin.SPAccessLib;
using TORVIDEX.SharePointPlugin.SPAccessLib.SPObject;
using TORVIDEX.SharePointPlugin.SPAccessLib.SPObject.SPField;
using TORVIDEX.SharePointPlugin.SPStandardLib;

namespace TORVIDEX.SharePointPlugin.SPPlugin.EditField
{
    /// <summary>
    /// Builds the input part of one field's row: a container panel at (x, y) that fills the rest
    /// of the row, with the field's controls inside it from (0, 0). The controls carry the Name
    /// (field name) and Tag that EditFieldForm reads back on OK.
    /// </summary>
    abstract class AbstractCreateTypeInputForm
    {
        protected FieldInformation FieldInfo { get; set; }
        protected Panel InputPanel { get; set; }
        private Font ControlFont { get; set; }

        protected AbstractCreateTypeInputForm(FieldInformation fieldInfo)
        {
            SPWriteLog.Instance.Debug("Call");
            FieldInfo = fieldInfo;
        }

        /// <summary>
        /// Adds the controls to the container and returns the bottom of the last one.
        /// </summary>
        protected abstract int CreateInputControls(int inputWidth);

        /// <returns>子コントロールがあるPanelの一番下の位置</returns>
        public int CreateFieldInputForm(Font font, int x, int y, Panel panel)
        {
            SPWriteLog.Instance.Debug("Start");
            ControlFont = font;
            InputPanel = new Panel();
            InputPanel.Location = new Point(x, y);
            InputPanel.Size = new Size(panel.Width - panel.Padding.Right - x, 0);
            InputPanel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            panel.Controls.Add(InputPanel);

            int bottom = CreateInputControls(InputPanel.Width);
            InputPanel.Height = bottom;
            SPWriteLog.Instance.Trace("ret:" + InputPanel.Bottom.ToString());
            SPWriteLog.Instance.Debug("End");
            return InputPanel.Bottom;
        }

        protected int AddControl(Control control, InterfaceInitializeControlProperty init)
        {
            SPWriteLog.Instance.Debug("Call");
            control.Font = ControlFont;
            control = init.ControlPropertyInitialize(control);
            InputPanel.Controls.Add(control);
            return control.Bottom;
        }

        /// <summary>
        /// A box that shows the value but is not edited; EditFieldForm skips disabled text boxes.
        /// </summary>
        protected int AddDisabledTextBox(int inputWidth)
        {
            SPWriteLog.Instance.Debug("Call");
            TextBox textBox = new TextBox();
            int bottom = AddControl(textBox, new InitializeTextBoxControlProperty(inputWidth, Point.Empty, FieldInfo));
            textBox.Enabled = false;
            return bottom;
        }
    }

    class CreateTypeTextInputForm : AbstractCreateTypeInputForm
    {
        public CreateTypeTextInputForm(FieldInformation fieldInfo) : base(fieldInfo) { SPWriteLog.Instance.Debug("Call"); }
        protected override int CreateInputControls(int inputWidth)
        {
            SPWriteLog.Instance.Debug("Call");
            return AddControl(new TextBox(), new InitializeTypeTextInput(inputWidth, Point.Empty, FieldInfo));
        }
    }

    class CreateTypeNoteInputForm : AbstractCreateTypeInputForm
    {
        public CreateTypeNoteInputForm(FieldInformation fieldInfo) : base(fieldInfo) { SPWriteLog.Instance.Debug("Call"); }
        protected override int CreateInputControls(int inputWidth)
        {
            SPWriteLog.Instance.Debug("Call");
            return AddControl(new TextBox(), new InitializeTypeNoteInput(inputWidth, Point.Empty, FieldInfo));
        }
    }

    /// <summary>
    /// Address box (Tag "URL") and below it the description box (Tag "Description").
    /// </summary>
    class CreateTypeURLInputForm : AbstractCreateTypeInputForm
    {
        public CreateTypeURLInputForm(FieldInformation fieldInfo) : base(fieldInfo) { SPWriteLog.Instance.Debug("Call"); }
        protected override int CreateInputControls(int inputWidth)
        {
            SPWriteLog.Instance.Debug("Call");
            int bottom = AddControl(new TextBox(), new InitializeTypeURLInput(inputWidth, Point.Empty, FieldInfo, "URL"));
            return AddControl(new TextBox(), new InitializeTypeURLInput(inputWidth, new Point(0, bottom + 3), FieldInfo, "Description"));
        }
    }

    class CreateTypeNumberInputForm : AbstractCreateTypeInputForm
    {
        public CreateTypeNumberInputForm(FieldInformation fieldInfo) : base(fieldInfo) { SPWriteLog.Instance.Debug("Call"); }
        protected override int CreateInputControls(int inputWidth)
        {
            SPWriteLog.Instance.Debug("Call");
            return AddControl(new TextBox(), new InitializeTypeNumberInput(inputWidth, Point.Empty, FieldInfo));
        }
    }

    class CreateTypeBooleanInputForm : AbstractCreateTypeInputForm
    {
        public CreateTypeBooleanInputForm(FieldInformation fieldInfo) : base(fieldInfo) { SPWriteLog.Instance.Debug("Call"); }
        protected override int CreateInputControls(int inputWidth)
        {
            SPWriteLog.Instance.Debug("Call");
            return AddControl(new CheckBox(), new InitializeTypeBooleanInput(inputWidth, Point.Empty, FieldInfo));
        }
    }

    /// <summary>
    /// The file's own name is shown but not sent (the upload decides it).
    /// </summary>
    class CreateTypeFileInputForm : AbstractCreateTypeInputForm
    {
        public CreateTypeFileInputForm(FieldInformation fieldInfo) : base(fieldInfo) { SPWriteLog.Instance.Debug("Call"); }
        protected override int CreateInputControls(int inputWidth)
        {
            SPWriteLog.Instance.Debug("Call");
            return AddDisabledTextBox(inputWidth);
        }
    }

    class CreateTypeCurrencyInputForm : AbstractCreateTypeInputForm
    {
        public CreateTypeCurrencyInputForm(FieldInformation fieldInfo) : base(fieldInfo) { SPWriteLog.Instance.Debug("Call"); }
        protected override int CreateInputControls(int inputWidth)
        {
            SPWriteLog.Instance.Debug("Call");
            return AddControl(new TextBox(), new InitializeTypeCurrencyInput(inputWidth, Point.Empty, FieldInfo));
        }
    }

    /// <summary>
    /// The server computes the value; it is shown only.
    /// </summary>
    class CreateTypeCalculatedInputForm : AbstractCreateTypeInputForm
    {
        public CreateTypeCalculatedInputForm(FieldInformation fieldInfo) : base(fieldInfo) { SPWriteLog.Instance.Debug("Call"); }
        protected override int CreateInputControls(int inputWidth)
        {
            SPWriteLog.Instance.Debug("Call");
            return AddDisabledTextBox(inputWidth);
        }
    }

    /// <summary>
    /// Date picker (and a time picker for Format "DateTime"), then the "date file is sent" and the
    /// "no date" check boxes.
    /// </summary>
    class CreateTypeDateTimeInputForm : AbstractCreateTypeInputForm
    {
        public CreateTypeDateTimeInputForm(FieldInformation fieldInfo) : base(fieldInfo) { SPWriteLog.Instance.Debug("Call"); }
        protected override int CreateInputControls(int inputWidth)
        {
            SPWriteLog.Instance.Debug("Call");
            DateTimePicker datePicker = new DateTimePicker();
            int bottom = AddControl(datePicker, new InitializeTypeDateTimeInput(DateTimePickerFormat.Short, Point.Empty, FieldInfo));
            if (((TypeDateTimeInfo)FieldInfo).Format == "DateTime")
            {
                AddControl(new DateTimePicker(), new InitializeTypeDateTimeInput(DateTimePickerFormat.Custom, new Point(datePicker.Right + 3, 0), FieldInfo));
            }
            bottom = AddControl(new CheckBox(), new InitializeTypeDateTimeCheckBoxInput(TorvidexLoc.Instance.Loc("Date file is sent"), new Point(0, bottom + 3), FieldInfo, true));
            return AddControl(new CheckBox(), new InitializeTypeDateTimeCheckBoxInput(TorvidexLoc.Instance.Loc("No setting"), new Point(0, bottom), FieldInfo, false));
        }
    }

    /// <summary>
    /// Read-only list of the looked-up values; the id;#value pairs travel in the Tag.
    /// </summary>
    class CreateTypeLookupInputForm : AbstractCreateTypeInputForm
    {
        public LoginAccountInformation AccountInfo { get; set; }
        public CreateTypeLookupInputForm(FieldInformation fieldInfo) : base(fieldInfo) { SPWriteLog.Instance.Debug("Call"); }
        protected override int CreateInputControls(int inputWidth)
        {
            SPWriteLog.Instance.Debug("Call");
            return AddControl(new TextBox(), new InitializeTypeLookupInput(inputWidth, Point.Empty, FieldInfo));
        }
    }

    /// <summary>
    /// Names separated by "; ". Without the right to read the field's group the box is disabled
    /// (so it is not sent) and a red note says why.
    /// </summary>
    class CreateTypeUserInputForm : AbstractCreateTypeInputForm
    {
        public LoginAccountInformation AccountInfo { get; set; }
        public CreateTypeUserInputForm(FieldInformation fieldInfo) : base(fieldInfo) { SPWriteLog.Instance.Debug("Call"); }
        protected override int CreateInputControls(int inputWidth)
        {
            SPWriteLog.Instance.Debug("Call");
            TextBox textBox = new TextBox();
            int bottom = AddControl(textBox, new InitializeTypeUserInput(inputWidth, Point.Empty, FieldInfo));
            if (((TypeUserInfo)FieldInfo).IsUnauthorized(AccountInfo))
            {
                textBox.Enabled = false;
                Label label = new Label();
                label.ForeColor = Color.Red;
                bottom = AddControl(label, new InitializeLabelControlProperty(TorvidexLoc.Instance.Loc("Setting cannot be changed without appropriate privileges."), inputWidth, new Point(0, bottom + 3)));
            }
            return bottom;
        }
    }

    /// <summary>
    /// Check boxes for a multiple choice, radio buttons or a drop-down (the default) for a single
    /// one, each with the "Specify value:" part when fill-in is allowed. For the content type row
    /// the drop-down is kept in ContentTypeIDComboBox.
    /// </summary>
    class CreateTypeChoiceInputForm : AbstractCreateTypeInputForm
    {
        public ComboBox ContentTypeIDComboBox { get; private set; }
        public CreateTypeChoiceInputForm(FieldInformation fieldInfo) : base(fieldInfo) { SPWriteLog.Instance.Debug("Call"); }
        protected override int CreateInputControls(int inputWidth)
        {
            SPWriteLog.Instance.Debug("Call");
            TypeChoiceInfo choiceInfo = (TypeChoiceInfo)FieldInfo;
            bool isFillInChoice = (choiceInfo.FillInChoice == SPPluginDefine.TRUE);
            AbstractInitializeTypeChoiceInput init;
            if (choiceInfo.Type == FieldType.MultiChoice.ToString())
            {
                init = new InitializeTypeChoiceCheckBoxsInput(choiceInfo.ChoiceMenuList, inputWidth, Point.Empty, choiceInfo, isFillInChoice);
            }
            else if (choiceInfo.Format == "RadioButtons")
            {
                init = new InitializeTypeChoiceRadioButtonsInput(choiceInfo.ChoiceMenuList, inputWidth, Point.Empty, choiceInfo, isFillInChoice);
            }
            else
            {
                init = new InitializeTypeChoiceComboBoxsInput(choiceInfo.ChoiceMenuList, inputWidth, Point.Empty, choiceInfo, isFillInChoice);
            }

            int bottom = 0;
            do
            {
                Control control = init.GetInputFieldControl();
                bottom = Math.Max(bottom, AddControl(control, init));
                if (control is ComboBox && choiceInfo.FieldName == "ContentType")
                {
                    ContentTypeIDComboBox = (ComboBox)control;
                }
            }
            while (init.SkipNextInputFieldControl(bottom));
            return bottom;
        }
    }

    /// <summary>
    /// A field type the plug-in cannot edit: its value is shown only.
    /// </summary>
    class CreateTypeUnknownInputForm : AbstractCreateTypeInputForm
    {
        public CreateTypeUnknownInputForm(FieldInformation fieldInfo) : base(fieldInfo) { SPWriteLog.Instance.Debug("Call"); }
        protected override int CreateInputControls(int inputWidth)
        {
            SPWriteLog.Instance.Debug("Call");
            return AddDisabledTextBox(inputWidth);
        }
    }
}
