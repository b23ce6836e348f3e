using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using TORVIDEX.SharePointPlugin.SPAccessLib;
using TORVIDEX.SharePointPlugin.SPAccessLib.SPObject.SPField;

namespace TORVIDEX.SharePointPlugin.SPPlugin.EditField
{
    /// <summary>
    /// Sets up one control of the property form before it is added to its panel.
    /// </summary>
    interface InterfaceInitializeControlProperty
    {
        Control ControlPropertyInitialize(Control ctrl);
    }

    /// <summary>
    /// Places a control: location, width (MaxWidth; below 0 keeps the control's own width) and
    /// anchor (top, left and right unless a subclass says otherwise). The caller sets the font.
    /// </summary>
    abstract class AbstractInitializeDefaultControlProperty : InterfaceInitializeControlProperty
    {
        protected AnchorStyles AnchorStyle { get; set; }
        protected int MaxWidth { get; set; }
        protected Point Location { get; set; }
        protected FieldInformation DocLibFieldInfo { get; set; }
        /// <summary>
        /// The full input width given at construction; MaxWidth may be narrowed from it later.
        /// </summary>
        protected int TextBoxWidth { get; set; }

        protected AbstractInitializeDefaultControlProperty(int maxWidth, Point location)
        {
            SPWriteLog.Instance.Debug("Call");
            AnchorStyle = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            MaxWidth = maxWidth;
            TextBoxWidth = maxWidth;
            Location = location;
        }

        protected AbstractInitializeDefaultControlProperty(int maxWidth, Point location, FieldInformation fieldInfo) : this(maxWidth, location)
        {
            SPWriteLog.Instance.Debug("Call");
            DocLibFieldInfo = fieldInfo;
        }

        protected AbstractInitializeDefaultControlProperty(Point location, FieldInformation fieldInfo) : this(-1, location, fieldInfo)
        {
        }

        public virtual Control ControlPropertyInitialize(Control ctrl)
        {
            SPWriteLog.Instance.Debug("Start");
            ctrl.Location = Location;
            if (MaxWidth >= 0)
            {
                ctrl.Size = new Size(MaxWidth, ctrl.Height);
            }
            ctrl.Anchor = AnchorStyle;
            SPWriteLog.Instance.Debug("End");
            return ctrl;
        }
    }

    /// <summary>
    /// A choice field laid out one control at a time: GetInputFieldControl gives the next control,
    /// ControlPropertyInitialize sets it up, and SkipNextInputFieldControl moves on (true) or, after
    /// the last one, shows the stored value (false).
    /// </summary>
    abstract class AbstractInitializeTypeChoiceInput : AbstractInitializeDefaultControlProperty
    {
        protected List<string> ChoiceMenuList { get; set; }
        protected bool IsFillInChoice { get; set; }
        protected int AddedControlCount { get; set; }
        /// <summary>
        /// The check boxes or radio buttons added so far (not the combo box or the text box).
        /// </summary>
        protected List<Control> AddedChoiceCcontrolList { get; set; }
        protected int FillInChoiceControlIndex { get; set; }
        protected TextBox FillInChoiceTextBox { get; set; }

        protected AbstractInitializeTypeChoiceInput(List<string> choicemenu_list, int maxWidth, Point location, FieldInformation fieldInfo, bool isFillInChoice)
            : base(maxWidth, location, fieldInfo)
        {
            SPWriteLog.Instance.Debug("Call");
            ChoiceMenuList = choicemenu_list;
            IsFillInChoice = isFillInChoice;
            AddedControlCount = 0;
            AddedChoiceCcontrolList = new List<Control>();
        }

        public abstract Control GetInputFieldControl();

        public abstract bool SkipNextInputFieldControl(int locationY);

        /// <summary>
        /// Typing a value of one's own selects the "Specify value:" choice.
        /// </summary>
        protected void FillInChoiceTextBox_Enter(object sender, EventArgs e)
        {
            SPWriteLog.Instance.Debug("Start");
            Control fillInChoice = AddedChoiceCcontrolList[FillInChoiceControlIndex];
            if (fillInChoice is CheckBox)
            {
                ((CheckBox)fillInChoice).Checked = true;
            }
            else
            {
                ((RadioButton)fillInChoice).Checked = true;
            }
            SPWriteLog.Instance.Debug("End");
        }
    }

    /// <summary>
    /// Check box with its own caption; unlike a choice box its text may be cut with an ellipsis.
    /// </summary>
    class InitializeCheckBoxControlProperty : AbstractInitializeDefaultControlProperty
    {
        private string Text { get; set; }

        public InitializeCheckBoxControlProperty(string text, Point location, FieldInformation fieldInfo) : base(location, fieldInfo)
        {
            SPWriteLog.Instance.Debug("Start");
            Text = text;
            SPWriteLog.Instance.Debug("End");
        }

        public override Control ControlPropertyInitialize(Control ctrl)
        {
            SPWriteLog.Instance.Debug("Start");
            base.ControlPropertyInitialize(ctrl);
            ctrl.Name = DocLibFieldInfo.FieldName;
            ctrl.Text = Text;
            ((CheckBox)ctrl).AutoEllipsis = true;
            SPWriteLog.Instance.Debug("End");
            return ctrl;
        }
    }
}
