/*
 * Shows one modal dialog for each file whose name already exists at the destination. The
 * constructor localizes every caption, prefills the new-name box with the existing name and hooks
 * up the rename check. The caller then reads DialogResult, FileName and
 * IsCheckBoxAllSameProcessChecked after the dialog closes. Only the rename path is validated:
 * overwrite, skip and cancel close the form at once through their DialogResult values, and Esc
 * acts as Cancel.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using TORVIDEX.SharePointPlugin.SPAccessLib;
using TORVIDEX.SharePointPlugin.SPStandardLib;
using TORVIDEX.UI;

namespace TORVIDEX.SharePointPlugin.SPPlugin.UI
{
    /// <summary>
    /// Asks what to do with a file whose name is already in the upload destination. The result
    /// is the button's: Yes = overwrite, No = skip, OK = upload under FileName, Cancel = stop
    /// (ControlConfirmOverWriteDialog maps them).
    /// </summary>
    public class ConfirmOverWriteForm : TorvidexBaseForm
    {
        private Label Label_Message;
        private Label Label_FileName;
        private TextBox TextBox_FileName;
        private CheckBox CheckBox_AllSameProcess;
        private Button Button_OverWrite;
        private Button Button_Skip;
        private Button Button_Rename;
        private Button Button_Cancel;

        /// <summary>
        /// Held as passed in; it must not be null, because a non-empty rename calls Exists on it.
        /// </summary>
        private List<string> ExistingFileNameList { get; set; }

        /// <summary>
        /// The new name typed for the rename.
        /// </summary>
        public string FileName { get { return this.TextBox_FileName.Text.Trim(); } }

        public ConfirmOverWriteForm(string fileName, List<string> existingFileNameList)
        {
            SPWriteLog.Instance.Debug("Start");
            // Must come first, because it creates the labels, text box and buttons that the
            // following lines fill.
            InitializeComponent();
            this.ExistingFileNameList = existingFileNameList;
            this.Text = TorvidexLoc.Instance.Loc("Warning");
            this.Label_Message.Text = string.Format(TorvidexLoc.Instance.Loc("A file named [{0}] already exists in the upload destination."), fileName);
            this.Label_FileName.Text = TorvidexLoc.Instance.Loc("New file name");
            this.CheckBox_AllSameProcess.Text = TorvidexLoc.Instance.Loc("Do the same for all files");
            this.Button_OverWrite.Text = TorvidexLoc.Instance.Loc("&Overwrite");
            this.Button_Skip.Text = TorvidexLoc.Instance.Loc("&Skip");
            this.Button_Rename.Text = TorvidexLoc.Instance.Loc("&Rename");
            this.Button_Cancel.Text = TorvidexLoc.Instance.Loc("Cancel");
            // Because the box starts with the existing name, pressing Rename without editing it is
            // rejected whenever that name is also in ExistingFileNameList.
            this.TextBox_FileName.Text = fileName;
            this.Button_Rename.Click += new EventHandler(Event_ButtonRename_Click);
            SetR2LOrL2R(TorvidexLoc.localeID);
            SPWriteLog.Instance.Debug("End");
        }

        public bool IsCheckBoxAllSameProcessChecked()
        {
            SPWriteLog.Instance.Debug("Call");
            return this.CheckBox_AllSameProcess.Checked;
        }

        /// <summary>
        /// A new name must be given and must not be in the destination (names there are compared
        /// without case, as SharePoint does); otherwise the dialog stays open.
        /// </summary>
        private void Event_ButtonRename_Click(object sender, EventArgs e)
        {
            SPWriteLog.Instance.Debug("Start");
            string message = null;
            // FileName is trimmed, so a box holding only spaces counts as empty, and "  a.txt " is
            // checked as "a.txt".
            if (this.FileName == string.Empty)
            {
                message = TorvidexLoc.Instance.Loc("Enter a file name.");
            }
            else if (this.ExistingFileNameList.Exists(name => string.Equals(name, this.FileName, StringComparison.OrdinalIgnoreCase)))
            {
                message = string.Format(TorvidexLoc.Instance.Loc("A file named [{0}] already exists in the upload destination."), this.FileName);
            }

            if (message != null)
            {
                TorvidexMessageBox.Show(message, TorvidexLoc.Instance.Loc("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error, TorvidexLoc.localeID);
                // The button's DialogResult.OK is assigned to the form before Click runs;
                // resetting it to None here keeps the dialog open so the user can type another
                // name.
                this.DialogResult = DialogResult.None;
            }

            SPWriteLog.Instance.Debug("End");
        }

        #region Windows フォーム デザイナーで生成されたコード
        private void InitializeComponent()
        {
            this.Label_Message = new Label();
            this.Label_FileName = new Label();
            this.TextBox_FileName = new TextBox();
            this.CheckBox_AllSameProcess = new CheckBox();
            this.Button_OverWrite = new Button();
            this.Button_Skip = new Button();
            this.Button_Rename = new Button();
            this.Button_Cancel = new Button();
            this.SuspendLayout();
            this.Label_Message.Location = new Point(12, 12);
            this.Label_Message.Name = "Label_Message";
            this.Label_Message.Size = new Size(396, 36);
            this.Label_FileName.Location = new Point(12, 55);
            this.Label_FileName.Name = "Label_FileName";
            this.Label_FileName.Size = new Size(110, 20);
            this.TextBox_FileName.Location = new Point(124, 52);
            this.TextBox_FileName.Name = "TextBox_FileName";
            this.TextBox_FileName.Size = new Size(284, 20);
            this.TextBox_FileName.TabIndex = 0;
            this.CheckBox_AllSameProcess.AutoSize = true;
            this.CheckBox_AllSameProcess.Location = new Point(12, 82);
            this.CheckBox_AllSameProcess.Name = "CheckBox_AllSameProcess";
            this.CheckBox_AllSameProcess.TabIndex = 1;
            this.Button_OverWrite.DialogResult = DialogResult.Yes;
            this.Button_OverWrite.Location = new Point(12, 112);
            this.Button_OverWrite.Name = "Button_OverWrite";
            this.Button_OverWrite.Size = new Size(94, 23);
            this.Button_OverWrite.TabIndex = 2;
            this.Button_Skip.DialogResult = DialogResult.No;
            this.Button_Skip.Location = new Point(112, 112);
            this.Button_Skip.Name = "Button_Skip";
            this.Button_Skip.Size = new Size(94, 23);
            this.Button_Skip.TabIndex = 3;
            this.Button_Rename.DialogResult = DialogResult.OK;
            this.Button_Rename.Location = new Point(212, 112);
            this.Button_Rename.Name = "Button_Rename";
            this.Button_Rename.Size = new Size(94, 23);
            this.Button_Rename.TabIndex = 4;
            this.Button_Cancel.DialogResult = DialogResult.Cancel;
            this.Button_Cancel.Location = new Point(314, 112);
            this.Button_Cancel.Name = "Button_Cancel";
            this.Button_Cancel.Size = new Size(94, 23);
            this.Button_Cancel.TabIndex = 5;
            this.CancelButton = this.Button_Cancel;
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(420, 147);
            this.Controls.Add(this.Label_Message);
            this.Controls.Add(this.Label_FileName);
            this.Controls.Add(this.TextBox_FileName);
            this.Controls.Add(this.CheckBox_AllSameProcess);
            this.Controls.Add(this.Button_OverWrite);
            this.Controls.Add(this.Button_Skip);
            this.Controls.Add(this.Button_Rename);
            this.Controls.Add(this.Button_Cancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ConfirmOverWriteForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
