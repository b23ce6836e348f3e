/*
 * Shows progress for work that runs on the caller's own thread. The caller sets Title, Message,
 * Maximum, Value and Style, and polls Canceled between steps. Only the Message and Value setters
 * call Application.DoEvents, so queued paints and the Cancel click are handled only at those
 * points. The window has no control box and stays top-most, and Cancel is its only button.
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
    /// Modeless progress window. The work runs on the caller's thread, so each change of the
    /// message or the value lets the window process its messages (repaint, Cancel click).
    /// </summary>
    public class ProgressDialog : TorvidexBaseForm
    {
        private Label Label_Message;
        private ProgressBar ProgressBar_Progress;
        private Button Button_Cancel;

        public string Message
        {
            get { return this.Label_Message.Text; }
            // DoEvents can run the Cancel click handler inside this setter, so Canceled may
            // already be true when the assignment returns.
            set { this.Label_Message.Text = value; Application.DoEvents(); }
        }

        public string Title
        {
            get { return this.Text; }
            set { this.Text = value; }
        }

        public bool CancelButtonVisible
        {
            get { return this.Button_Cancel.Visible; }
            set { this.Button_Cancel.Visible = value; }
        }

        public int Maximum
        {
            get { return this.ProgressBar_Progress.Maximum; }
            set { this.ProgressBar_Progress.Maximum = value; }
        }

        public int Value
        {
            get { return this.ProgressBar_Progress.Value; }
            // ProgressBar.Value throws ArgumentOutOfRangeException outside Minimum to Maximum, so
            // set Maximum first: with Maximum 10, a Value of 11 throws.
            set { this.ProgressBar_Progress.Value = value; Application.DoEvents(); }
        }

        /// <summary>
        /// Marquee (the default) while the length of the work is unknown.
        /// </summary>
        public ProgressBarStyle Style
        {
            get { return this.ProgressBar_Progress.Style; }
            set { this.ProgressBar_Progress.Style = value; }
        }

        /// <summary>
        /// Set once Cancel is pressed; the caller stops at its next check.
        /// </summary>
        public bool Canceled { get; private set; }

        public ProgressDialog()
        {
            SPWriteLog.Instance.Debug("Start");
            InitializeComponent();
            this.Text = TorvidexLoc.Instance.Loc("Save in Microsoft SharePoint");
            this.Button_Cancel.Text = TorvidexLoc.Instance.Loc("Cancel");
            this.Button_Cancel.Click += new EventHandler(Event_ButtonCancel_Click);
            SetR2LOrL2R(TorvidexLoc.localeID);
            SPWriteLog.Instance.Debug("End");
        }

        private void Event_ButtonCancel_Click(object sender, EventArgs e)
        {
            SPWriteLog.Instance.Debug("Call");
            // Disabling the button stops further clicks, and nothing shown clears the flag, so a
            // dialog once canceled stays canceled.
            this.Canceled = true;
            this.Button_Cancel.Enabled = false;
        }

        #region Windows フォーム デザイナーで生成されたコード
        private void InitializeComponent()
        {
            this.Label_Message = new Label();
            this.ProgressBar_Progress = new ProgressBar();
            this.Button_Cancel = new Button();
            this.SuspendLayout();
            this.Label_Message.Location = new Point(12, 12);
            this.Label_Message.Name = "Label_Message";
            this.Label_Message.Size = new Size(336, 20);
            this.ProgressBar_Progress.Location = new Point(12, 36);
            this.ProgressBar_Progress.Name = "ProgressBar_Progress";
            this.ProgressBar_Progress.Size = new Size(336, 20);
            this.ProgressBar_Progress.Style = ProgressBarStyle.Marquee;
            this.Button_Cancel.Location = new Point(273, 64);
            this.Button_Cancel.Name = "Button_Cancel";
            this.Button_Cancel.Size = new Size(75, 23);
            this.Button_Cancel.TabIndex = 0;
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(360, 99);
            this.ControlBox = false;
            this.Controls.Add(this.Label_Message);
            this.Controls.Add(this.ProgressBar_Progress);
            this.Controls.Add(this.Button_Cancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Name = "ProgressDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.TopMost = true;
            this.ResumeLayout(false);
        }
        #endregion
    }
}
