/*
 * Builds a fixed-size error dialog from one exception. An SPAccessLibException puts its simple
 * text in the message label and its detail text in the read-only detail box. Any other exception
 * puts only its Message in the label and leaves the box empty. OK is both the accept and the
 * cancel button, so Enter and Esc both close the dialog with DialogResult.OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using TORVIDEX.SharePointPlugin.SPAccessLib;
using TORVIDEX.SharePointPlugin.SPStandardLib;
using TORVIDEX.UI;

namespace TORVIDEX.SharePointPlugin.SPPlugin.UI
{
    /// <summary>
    /// Shows an error: for the plug-in's and the access library's errors the short text and below
    /// it the detail, for any other exception its message.
    /// </summary>
    public class ErrorMessageForm : TorvidexBaseForm
    {
        private Label Label_Message;
        private TextBox TextBox_Detail;
        private Button Button_OK;

        public ErrorMessageForm(Exception exception)
        {
            SPWriteLog.Instance.Debug("Start");
            InitializeComponent();
            this.Text = TorvidexLoc.Instance.Loc("Error");
            this.Button_OK.Text = TorvidexLoc.Instance.Loc("OK");
            // The as-cast gives null for every other exception type, which picks the else branch.
            SPAccessLibException accessLibException = exception as SPAccessLibException;
            if (accessLibException != null)
            {
                this.Label_Message.Text = accessLibException.SimpleError;
                this.TextBox_Detail.Text = accessLibException.DetailError;
            }
            else
            {
                this.Label_Message.Text = exception.Message;
            }

            SetR2LOrL2R(TorvidexLoc.localeID);
            SPWriteLog.Instance.Debug("End");
        }

        #region Windows フォーム デザイナーで生成されたコード
        private void InitializeComponent()
        {
            this.Label_Message = new Label();
            this.TextBox_Detail = new TextBox();
            this.Button_OK = new Button();
            this.SuspendLayout();
            this.Label_Message.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.Label_Message.Location = new Point(12, 12);
            this.Label_Message.Name = "Label_Message";
            this.Label_Message.Size = new Size(396, 48);
            this.TextBox_Detail.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.TextBox_Detail.Location = new Point(12, 64);
            this.TextBox_Detail.Multiline = true;
            this.TextBox_Detail.Name = "TextBox_Detail";
            this.TextBox_Detail.ReadOnly = true;
            this.TextBox_Detail.ScrollBars = ScrollBars.Vertical;
            this.TextBox_Detail.Size = new Size(396, 90);
            this.TextBox_Detail.TabIndex = 1;
            this.Button_OK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.Button_OK.DialogResult = DialogResult.OK;
            this.Button_OK.Location = new Point(333, 162);
            this.Button_OK.Name = "Button_OK";
            this.Button_OK.Size = new Size(75, 23);
            this.Button_OK.TabIndex = 0;
            this.AcceptButton = this.Button_OK;
            this.CancelButton = this.Button_OK;
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(420, 197);
            this.Controls.Add(this.Label_Message);
            this.Controls.Add(this.TextBox_Detail);
            this.Controls.Add(this.Button_OK);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ErrorMessageForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
