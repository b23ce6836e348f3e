using System.Drawing;
using System.Windows.Forms;

namespace TORVIDEX.SharePointPlugin.SPPlugin.UI
{
    partial class SettingWizardForm
    {
        private System.ComponentModel.IContainer components = null;
        private HelpProvider helpProvider;
        private ImageList ImageList_Tree;
        private ImageList ImageList_File;

        // Common buttons
        internal Button Button_Help;
        internal Button Button_Back;
        internal Button Button_Next;
        internal Button Button_Finish;
        internal Button Button_Cancel;

        // Login page
        internal Panel Panel_Login;
        internal Label Label_URL;
        internal TextBox TextBox_URL;
        internal Label Label_User;
        internal TextBox TextBox_User;
        internal Label Label_Password;
        internal TextBox TextBox_Password;
        internal Label Label_Domain;
        internal TextBox TextBox_Domain;

        // Upload page
        internal Panel Panel_Upload;
        internal TreeView TreeView_Document;
        internal ListView ListView_FileList;
        private ColumnHeader ColumnHeader_FileName;
        private ColumnHeader ColumnHeader_CheckedOutTo;
        private ColumnHeader ColumnHeader_FileSize;
        private ColumnHeader ColumnHeader_Modified;
        private ColumnHeader ColumnHeader_ModifiedBy;

        // Check-in page
        internal Panel Panel_Checkin;
        internal Label Label_Comment;
        internal TextBox TextBox_Comment;
        internal CheckBox CheckBox_AutoInputIndex;
        internal ListView ListView_Field;
        private ColumnHeader ColumnHeader_FieldName;
        private ColumnHeader ColumnHeader_Required;
        private ColumnHeader ColumnHeader_FieldValue;
        private ColumnHeader ColumnHeader_Description;
        internal Button Button_EditField;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナーで生成されたコード
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.helpProvider = new HelpProvider();
            this.ImageList_Tree = new ImageList(this.components);
            this.ImageList_File = new ImageList(this.components);
            this.Button_Help = new Button();
            this.Button_Back = new Button();
            this.Button_Next = new Button();
            this.Button_Finish = new Button();
            this.Button_Cancel = new Button();
            this.Panel_Login = new Panel();
            this.Label_URL = new Label();
            this.TextBox_URL = new TextBox();
            this.Label_User = new Label();
            this.TextBox_User = new TextBox();
            this.Label_Password = new Label();
            this.TextBox_Password = new TextBox();
            this.Label_Domain = new Label();
            this.TextBox_Domain = new TextBox();
            this.Panel_Upload = new Panel();
            this.TreeView_Document = new TreeView();
            this.ListView_FileList = new ListView();
            this.ColumnHeader_FileName = new ColumnHeader();
            this.ColumnHeader_CheckedOutTo = new ColumnHeader();
            this.ColumnHeader_FileSize = new ColumnHeader();
            this.ColumnHeader_Modified = new ColumnHeader();
            this.ColumnHeader_ModifiedBy = new ColumnHeader();
            this.Panel_Checkin = new Panel();
            this.Label_Comment = new Label();
            this.TextBox_Comment = new TextBox();
            this.CheckBox_AutoInputIndex = new CheckBox();
            this.ListView_Field = new ListView();
            this.ColumnHeader_FieldName = new ColumnHeader();
            this.ColumnHeader_Required = new ColumnHeader();
            this.ColumnHeader_FieldValue = new ColumnHeader();
            this.ColumnHeader_Description = new ColumnHeader();
            this.Button_EditField = new Button();
            this.Panel_Login.SuspendLayout();
            this.Panel_Upload.SuspendLayout();
            this.Panel_Checkin.SuspendLayout();
            this.SuspendLayout();
            // 
            // ImageList_Tree: 0 folder, 1 open folder, 2 site, 3 library, 4 disabled (blank placeholders)
            // 
            this.ImageList_Tree.ColorDepth = ColorDepth.Depth32Bit;
            this.ImageList_Tree.ImageSize = new Size(16, 16);
            for (int i = 0; i < 5; i++) this.ImageList_Tree.Images.Add(new Bitmap(16, 16));
            // 
            // ImageList_File: 0 file, 1 checked-out file (blank placeholders)
            // 
            this.ImageList_File.ColorDepth = ColorDepth.Depth32Bit;
            this.ImageList_File.ImageSize = new Size(16, 16);
            for (int i = 0; i < 2; i++) this.ImageList_File.Images.Add(new Bitmap(16, 16));
            // 
            // Button_Help
            // 
            this.Button_Help.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.Button_Help.Location = new Point(12, 367);
            this.Button_Help.Name = "Button_Help";
            this.Button_Help.Size = new Size(75, 23);
            this.Button_Help.TabIndex = 3;
            // 
            // Button_Back
            // 
            this.Button_Back.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.Button_Back.Location = new Point(230, 367);
            this.Button_Back.Name = "Button_Back";
            this.Button_Back.Size = new Size(75, 23);
            this.Button_Back.TabIndex = 4;
            // 
            // Button_Next
            // 
            this.Button_Next.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.Button_Next.Location = new Point(311, 367);
            this.Button_Next.Name = "Button_Next";
            this.Button_Next.Size = new Size(75, 23);
            this.Button_Next.TabIndex = 5;
            // 
            // Button_Finish
            // 
            this.Button_Finish.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.Button_Finish.Location = new Point(392, 367);
            this.Button_Finish.Name = "Button_Finish";
            this.Button_Finish.Size = new Size(75, 23);
            this.Button_Finish.TabIndex = 6;
            // 
            // Button_Cancel
            // 
            this.Button_Cancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.Button_Cancel.Location = new Point(473, 367);
            this.Button_Cancel.Name = "Button_Cancel";
            this.Button_Cancel.Size = new Size(75, 23);
            this.Button_Cancel.TabIndex = 7;
            // 
            // Panel_Login
            // 
            this.Panel_Login.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.Panel_Login.Controls.Add(this.Label_URL);
            this.Panel_Login.Controls.Add(this.TextBox_URL);
            this.Panel_Login.Controls.Add(this.Label_User);
            this.Panel_Login.Controls.Add(this.TextBox_User);
            this.Panel_Login.Controls.Add(this.Label_Password);
            this.Panel_Login.Controls.Add(this.TextBox_Password);
            this.Panel_Login.Controls.Add(this.Label_Domain);
            this.Panel_Login.Controls.Add(this.TextBox_Domain);
            this.Panel_Login.Location = new Point(0, 0);
            this.Panel_Login.Name = "Panel_Login";
            this.Panel_Login.Size = new Size(560, 355);
            this.Panel_Login.TabIndex = 0;
            this.Label_URL.Location = new Point(20, 43);
            this.Label_URL.Name = "Label_URL";
            this.Label_URL.Size = new Size(120, 20);
            this.TextBox_URL.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.TextBox_URL.Location = new Point(140, 40);
            this.TextBox_URL.Name = "TextBox_URL";
            this.TextBox_URL.Size = new Size(400, 20);
            this.TextBox_URL.TabIndex = 0;
            this.Label_User.Location = new Point(20, 83);
            this.Label_User.Name = "Label_User";
            this.Label_User.Size = new Size(120, 20);
            this.TextBox_User.Location = new Point(140, 80);
            this.TextBox_User.Name = "TextBox_User";
            this.TextBox_User.Size = new Size(240, 20);
            this.TextBox_User.TabIndex = 1;
            this.Label_Password.Location = new Point(20, 123);
            this.Label_Password.Name = "Label_Password";
            this.Label_Password.Size = new Size(120, 20);
            this.TextBox_Password.Location = new Point(140, 120);
            this.TextBox_Password.Name = "TextBox_Password";
            this.TextBox_Password.Size = new Size(240, 20);
            this.TextBox_Password.TabIndex = 2;
            this.TextBox_Password.UseSystemPasswordChar = true;
            this.Label_Domain.Location = new Point(20, 163);
            this.Label_Domain.Name = "Label_Domain";
            this.Label_Domain.Size = new Size(120, 20);
            this.TextBox_Domain.Location = new Point(140, 160);
            this.TextBox_Domain.Name = "TextBox_Domain";
            this.TextBox_Domain.Size = new Size(240, 20);
            this.TextBox_Domain.TabIndex = 3;
            // 
            // Panel_Upload
            // 
            this.Panel_Upload.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.Panel_Upload.Controls.Add(this.TreeView_Document);
            this.Panel_Upload.Controls.Add(this.ListView_FileList);
            this.Panel_Upload.Location = new Point(0, 0);
            this.Panel_Upload.Name = "Panel_Upload";
            this.Panel_Upload.Size = new Size(560, 355);
            this.Panel_Upload.TabIndex = 1;
            this.Panel_Upload.Visible = false;
            this.TreeView_Document.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            this.TreeView_Document.HideSelection = false;
            this.TreeView_Document.ImageIndex = 0;
            this.TreeView_Document.ImageList = this.ImageList_Tree;
            this.TreeView_Document.Location = new Point(12, 12);
            this.TreeView_Document.Name = "TreeView_Document";
            this.TreeView_Document.SelectedImageIndex = 1;
            this.TreeView_Document.Size = new Size(200, 340);
            this.TreeView_Document.TabIndex = 0;
            this.ListView_FileList.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.ListView_FileList.Columns.AddRange(new ColumnHeader[] {
                this.ColumnHeader_FileName, this.ColumnHeader_CheckedOutTo, this.ColumnHeader_FileSize,
                this.ColumnHeader_Modified, this.ColumnHeader_ModifiedBy });
            this.ListView_FileList.FullRowSelect = true;
            this.ListView_FileList.Location = new Point(218, 12);
            this.ListView_FileList.Name = "ListView_FileList";
            this.ListView_FileList.Size = new Size(330, 340);
            this.ListView_FileList.SmallImageList = this.ImageList_File;
            this.ListView_FileList.TabIndex = 1;
            this.ListView_FileList.View = View.Details;
            this.ColumnHeader_FileSize.TextAlign = HorizontalAlignment.Right;
            // 
            // Panel_Checkin
            // 
            this.Panel_Checkin.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.Panel_Checkin.Controls.Add(this.Label_Comment);
            this.Panel_Checkin.Controls.Add(this.TextBox_Comment);
            this.Panel_Checkin.Controls.Add(this.CheckBox_AutoInputIndex);
            this.Panel_Checkin.Controls.Add(this.ListView_Field);
            this.Panel_Checkin.Controls.Add(this.Button_EditField);
            this.Panel_Checkin.Location = new Point(0, 0);
            this.Panel_Checkin.Name = "Panel_Checkin";
            this.Panel_Checkin.Size = new Size(560, 355);
            this.Panel_Checkin.TabIndex = 2;
            this.Panel_Checkin.Visible = false;
            this.Label_Comment.Location = new Point(12, 12);
            this.Label_Comment.Name = "Label_Comment";
            this.Label_Comment.Size = new Size(300, 18);
            this.TextBox_Comment.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.TextBox_Comment.Location = new Point(12, 32);
            this.TextBox_Comment.Multiline = true;
            this.TextBox_Comment.Name = "TextBox_Comment";
            this.TextBox_Comment.ScrollBars = ScrollBars.Vertical;
            this.TextBox_Comment.Size = new Size(536, 60);
            this.TextBox_Comment.TabIndex = 0;
            this.CheckBox_AutoInputIndex.AutoSize = true;
            this.CheckBox_AutoInputIndex.Location = new Point(12, 100);
            this.CheckBox_AutoInputIndex.Name = "CheckBox_AutoInputIndex";
            this.CheckBox_AutoInputIndex.TabIndex = 1;
            this.ListView_Field.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.ListView_Field.Columns.AddRange(new ColumnHeader[] {
                this.ColumnHeader_FieldName, this.ColumnHeader_Required, this.ColumnHeader_FieldValue,
                this.ColumnHeader_Description });
            this.ListView_Field.FullRowSelect = true;
            this.ListView_Field.Location = new Point(12, 126);
            this.ListView_Field.Name = "ListView_Field";
            this.ListView_Field.Size = new Size(536, 196);
            this.ListView_Field.TabIndex = 2;
            this.ListView_Field.View = View.Details;
            this.Button_EditField.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.Button_EditField.AutoSize = true;
            this.Button_EditField.Location = new Point(418, 328);
            this.Button_EditField.MinimumSize = new Size(130, 23);
            this.Button_EditField.Name = "Button_EditField";
            this.Button_EditField.TabIndex = 3;
            // 
            // SettingWizardForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.Button_Cancel;
            this.ClientSize = new Size(560, 400);
            this.Controls.Add(this.Panel_Login);
            this.Controls.Add(this.Panel_Upload);
            this.Controls.Add(this.Panel_Checkin);
            this.Controls.Add(this.Button_Help);
            this.Controls.Add(this.Button_Back);
            this.Controls.Add(this.Button_Next);
            this.Controls.Add(this.Button_Finish);
            this.Controls.Add(this.Button_Cancel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new Size(576, 438);
            this.Name = "SettingWizardForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Panel_Login.ResumeLayout(false);
            this.Panel_Login.PerformLayout();
            this.Panel_Upload.ResumeLayout(false);
            this.Panel_Checkin.ResumeLayout(false);
            this.Panel_Checkin.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion
    }
}
