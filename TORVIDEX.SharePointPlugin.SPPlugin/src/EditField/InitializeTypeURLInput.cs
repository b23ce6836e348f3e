/*
 * Fills one of a link field's two text boxes from a value laid out as address, comma, description.
 * The value is split once, and the role name given to the constructor decides which half becomes
 * the text. The same name is copied to the control's Tag, so both boxes share the field name but
 * stay distinct.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TORVIDEX.SharePointPlugin.SPAccessLib;
using TORVIDEX.SharePointPlugin.SPAccessLib.SPObject.SPField;
using TORVIDEX.SharePointPlugin.SPStandardLib;

namespace TORVIDEX.SharePointPlugin.SPPlugin.EditField
{
    /// <summary>
    /// One of two boxes for a link field; the Tag chooses whether it shows the URL or the
    /// description part.
    /// </summary>
    class InitializeTypeURLInput : AbstractInitializeDefaultControlProperty
    {
        /// <summary>
        /// Role name for this box, kept apart from the control's own Tag property.
        /// </summary>
        string Tag { get; set; }

        public InitializeTypeURLInput(int maxWidth , Point location, FieldInformation fieldInfo, string tag)
            : base(maxWidth, location, fieldInfo)
        {
            SPWriteLog.Instance.Debug("Start");
            this.Tag = tag;
            SPWriteLog.Instance.Debug("End");
        }

        public override Control ControlPropertyInitialize(Control ctrl)
        {
            SPWriteLog.Instance.Debug("Start");
            base.ControlPropertyInitialize(ctrl);
            if (typeof(TypeURLInfo) == this.DocLibFieldInfo.GetType())
            {
                ((TextBox)ctrl).MaxLength = 255;
                ctrl.Tag = this.Tag;
                ctrl.Name = this.DocLibFieldInfo.FieldName;
                var fieldValue = this.DocLibFieldInfo.FieldValue.Replace(", ", ",");
                string URL = string.Empty;
                string Description = string.Empty;

                if (fieldValue.Contains(','))
                {
                    // The address ends at the first comma; the description may hold more commas.
                    var fv = fieldValue.Split(new[] { ',' }, 2);
                    if (fv.Length == 1)
                    {
                        URL = fv[0];
                    }
                    else if (fv.Length == 2)
                    {
                        URL = fv[0];
                        Description = fv[1];
                    }
                }
                else
                {
                    URL = fieldValue;
                }

                if (this.Tag == "URL")
                {
                    ctrl.Text = URL == string.Empty ? "http://" : URL;
                }
                else if(this.Tag == "Description")
                {
                    ctrl.Text = Description;
                }

            }
            SPWriteLog.Instance.Debug("End");
            return ctrl;
        }

    }
}
