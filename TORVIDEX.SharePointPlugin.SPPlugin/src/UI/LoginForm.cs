/*
 * Asks again for credentials for a known site. The constructor copies a given account into the
 * fields and the save flag into the check box, and once the dialog closes the caller reads
 * AccountInfo and IsAccountSave. The URL box is read-only and skipped by Tab, so only the user,
 * password and domain can change. OK and Cancel return their DialogResult through AcceptButton and
 * CancelButton.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using TORVIDEX.SharePointPlugin.SPAccessLib;
using TORVIDEX.SharePointPlugin.SPAccessLib.SPObject;
using TORVIDEX.SharePointPlugin.SPStandardLib;
using TORVIDEX.UI;

namespace TORVIDEX.SharePointPlugin.SPPlugin.UI
{
    /// <summary>
    /// Asks again for the account when the site refused it during an upload. The site URL is
    /// shown but kept: the destination folder belongs to it.
    /// </summary>
    public class LoginForm : TorvidexBaseForm
    {
        private Label Label_URL;
        private TextBox TextBox_URL;
        private Label Label_User;
        private TextBox TextBox_User;
        private Label Label_Password;
        private TextBox TextBox_Password;
        private Label Label_Domain;
        private TextBox TextBox_Domain;
        private CheckBox CheckBox_AccountSave;
        private Button Button_OK;
        private Button Button_Cancel;

        /// <summary>
        /// Whether the account entered is stored in the setting.
        /// </summary>
        public bool IsAccountSave { get { return this.CheckBox_AccountSave.Checked; } }

        /// <summary>
        /// The account as entered; its method is chosen again when it is used.
        /// </summary>
        public LoginAccountInformation AccountInfo
        {
            get
            {
                // Builds a new object on each read from the current field texts, and the method is
                // always NON here, whatever the account passed in carried.
                return new LoginAccountInformation(this.TextBox_URL.Text, this.TextBox_User.Text,
                    this.TextBox_Password.Text, this.TextBox_Domain.Text,
                    LoginAccountInformation.AuthenticationMethod.NON);
            }
        }

        public LoginForm(LoginAccountInformation accountInfo, bool isAccountSave)
        {
            SPWriteLog.Instance.Debug("Start");
            // Must run before the texts below, since it creates the controls they are set on.
            InitializeComponent();
            this.Text = TorvidexLoc.Instance.Loc("Connection confirmation");
            this.Label_URL.Text = TorvidexLoc.Instance.Loc("Site URL");
            this.Label_User.Text = TorvidexLoc.Instance.Loc("User name");
            this.Label_Password.Text = TorvidexLoc.Instance.Loc("Password");
            this.Label_Domain.Text = TorvidexLoc.Instance.Loc("Domain");
            this.CheckBox_AccountSave.Text = TorvidexLoc.Instance.Loc("Save the account in the setting");
            this.Button_OK.Text = TorvidexLoc.Instance.Loc("OK");
            this.Button_Cancel.Text = TorvidexLoc.Instance.Loc("Cancel");
            // The password passed in is copied into the box and shown masked, because the box uses
            // the system password character.
            this.TextBox_URL.Text = accountInfo.SiteUrl;
            this.TextBox_User.Text = accountInfo.UserName;
            this.TextBox_Password.Text = accountInfo.Password;
            this.TextBox_Domain.Text = accountInfo.Domain;
            // The check box starts from the caller's flag, so IsAccountSave returns it unchanged
            // unless the user toggles it.
            this.CheckBox_AccountSave.Checked = isAccountSave;
            SetR2LOrL2R(TorvidexLoc.localeID);
            SPWriteLog.Instance.Debug("End");
        }

        #region Windows フォーム デザイナーで生成されたコード
        private void InitializeComponent()
        {
            this.Label_URL = new Label();
            this.TextBox_URL = new TextBox();
            this.Label_User = new Label();
            this.TextBox_User = new TextBox();
            this.Label_Password = new Label();
            this.TextBox_Password = new TextBox();
            this.Label_Domain = new Label();
            this.TextBox_Domain = new TextBox();
            this.CheckBox_AccountSave = new CheckBox();
            this.Button_OK = new Button();
            this.Button_Cancel = new Button();
            this.SuspendLayout();
            this.Label_URL.Location = new Point(12, 15);
            this.Label_URL.Name = "Label_URL";
            this.Label_URL.Size = new Size(110, 20);
            this.TextBox_URL.Location = new Point(124, 12);
            this.TextBox_URL.Name = "TextBox_URL";
            this.TextBox_URL.ReadOnly = true;
            this.TextBox_URL.Size = new Size(284, 20);
            this.TextBox_URL.TabStop = false;
            this.Label_User.Location = new Point(12, 45);
            this.Label_User.Name = "Label_User";
            this.Label_User.Size = new Size(110, 20);
            this.TextBox_User.Location = new Point(124, 42);
            this.TextBox_User.Name = "TextBox_User";
            this.TextBox_User.Size = new Size(200, 20);
            this.TextBox_User.TabIndex = 0;
            this.Label_Password.Location = new Point(12, 75);
            this.Label_Password.Name = "Label_Password";
            this.Label_Password.Size = new Size(110, 20);
            this.TextBox_Password.Location = new Point(124, 72);
            this.TextBox_Password.Name = "TextBox_Password";
            this.TextBox_Password.Size = new Size(200, 20);
            this.TextBox_Password.TabIndex = 1;
            this.TextBox_Password.UseSystemPasswordChar = true;
            this.Label_Domain.Location = new Point(12, 105);
            this.Label_Domain.Name = "Label_Domain";
            this.Label_Domain.Size = new Size(110, 20);
            this.TextBox_Domain.Location = new Point(124, 102);
            this.TextBox_Domain.Name = "TextBox_Domain";
            this.TextBox_Domain.Size = new Size(200, 20);
            this.TextBox_Domain.TabIndex = 2;
            this.CheckBox_AccountSave.AutoSize = true;
            this.CheckBox_AccountSave.Location = new Point(124, 132);
            this.CheckBox_AccountSave.Name = "CheckBox_AccountSave";
            this.CheckBox_AccountSave.TabIndex = 3;
            this.Button_OK.DialogResult = DialogResult.OK;
            this.Button_OK.Location = new Point(252, 162);
            this.Button_OK.Name = "Button_OK";
            this.Button_OK.Size = new Size(75, 23);
            this.Button_OK.TabIndex = 4;
            this.Button_Cancel.DialogResult = DialogResult.Cancel;
            this.Button_Cancel.Location = new Point(333, 162);
            this.Button_Cancel.Name = "Button_Cancel";
            this.Button_Cancel.Size = new Size(75, 23);
            this.Button_Cancel.TabIndex = 5;
            this.AcceptButton = this.Button_OK;
            this.CancelButton = this.Button_Cancel;
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(420, 197);
            this.Controls.Add(this.Label_URL);
            this.Controls.Add(this.TextBox_URL);
            this.Controls.Add(this.Label_User);
            this.Controls.Add(this.TextBox_User);
            this.Controls.Add(this.Label_Password);
            this.Controls.Add(this.TextBox_Password);
            this.Controls.Add(this.Label_Domain);
            this.Controls.Add(this.TextBox_Domain);
            this.Controls.Add(this.CheckBox_AccountSave);
            this.Controls.Add(this.Button_OK);
            this.Controls.Add(this.Button_Cancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LoginForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
