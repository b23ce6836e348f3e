using System;
using System.Collections.Generic;
using System.Windows.Forms;
using TORVIDEX.SharePointPlugin.SPAccessLib;
using TORVIDEX.SharePointPlugin.SPAccessLib.SPObject;
using TORVIDEX.SharePointPlugin.SPPlugin.ChangeWizardDisplay;
using TORVIDEX.SharePointPlugin.SPPlugin.PluginException;
using TORVIDEX.SharePointPlugin.SPStandardLib;
using TORVIDEX.UI;

namespace TORVIDEX.SharePointPlugin.SPPlugin.UI
{
    /// <summary>
    /// Settings wizard of one upload setting: the Login, Upload (destination folder) and Check-in
    /// pages share this form; ControlChangeWizardDisplay and the Display*Wizard classes drive it.
    /// </summary>
    public partial class SettingWizardForm : TorvidexBaseForm
    {
        #region Property

        public Guid GUID { get; private set; }

        /// <summary>
        /// The page the host asked for (Login from ShowSetting, Upload from the folder dialog,
        /// Checkin from the property dialog).
        /// </summary>
        public WizardType InitializeWizardPanelType { get; private set; }

        public DocLibInformation DocLibInfo { get; set; }

        public List<ContentInformation> FileInfoList { get; set; }

        public TreeNodeInformation SelectedTreeNodeInfo { get; set; }

        /// <summary>
        /// The document libraries of the site, as the Upload page shows them under the site node.
        /// </summary>
        public List<TreeNodeInformation> RootNodesTreeView { get; set; }

        public bool IsTreeViewFolderSelected { get; set; }

        /// <summary>
        /// True while the Upload page must rebuild its tree the next time it is shown.
        /// </summary>
        public bool IsUseInitWizardDisplay { get; set; }

        public HelpProvider Help_Provider { get { return this.helpProvider; } }

        #endregion

        public SettingWizardForm(Guid guid, WizardType initializeWizardPanelType)
        {
            SPWriteLog.Instance.Debug("Start");
            InitializeComponent();
            InitializeControlsText();

            this.GUID = guid;
            this.InitializeWizardPanelType = initializeWizardPanelType;
            this.DocLibInfo = new DocLibInformation();
            this.FileInfoList = new List<ContentInformation>();
            this.SelectedTreeNodeInfo = new TreeNodeInformation();
            this.RootNodesTreeView = new List<TreeNodeInformation>();
            this.IsTreeViewFolderSelected = false;
            // The first display of the Upload page builds its tree.
            this.IsUseInitWizardDisplay = true;
            this.Help_Provider.HelpNamespace = SPPluginDefine.HelpFileFullPath;
            SetR2LOrL2R(TorvidexLoc.localeID);

            // Runs here, not in Load, so that a failure to open a page other than Login reaches
            // the command that creates the form.
            new ControlChangeWizardDisplay(this).ShowWizard();
            SPWriteLog.Instance.Debug("End");
        }

        private void InitializeControlsText()
        {
            SPWriteLog.Instance.Debug("Call");
            this.Text = TorvidexLoc.Instance.Loc("Save in Microsoft SharePoint");
            this.Button_Help.Text = TorvidexLoc.Instance.Loc("&Help");
            this.Button_Back.Text = TorvidexLoc.Instance.Loc("< &Back");
            this.Button_Next.Text = TorvidexLoc.Instance.Loc("&Next >");
            this.Button_Finish.Text = TorvidexLoc.Instance.Loc("&Finish");
            this.Button_Cancel.Text = TorvidexLoc.Instance.Loc("Cancel");
            this.Label_URL.Text = TorvidexLoc.Instance.Loc("Site URL");
            this.Label_User.Text = TorvidexLoc.Instance.Loc("User name");
            this.Label_Password.Text = TorvidexLoc.Instance.Loc("Password");
            this.Label_Domain.Text = TorvidexLoc.Instance.Loc("Domain");
            this.ColumnHeader_FileName.Text = TorvidexLoc.Instance.Loc("Name");
            this.ColumnHeader_CheckedOutTo.Text = TorvidexLoc.Instance.Loc("Checked out to");
            this.ColumnHeader_FileSize.Text = TorvidexLoc.Instance.Loc("Size");
            this.ColumnHeader_Modified.Text = TorvidexLoc.Instance.Loc("Modified");
            this.ColumnHeader_ModifiedBy.Text = TorvidexLoc.Instance.Loc("Modified by");
            this.Label_Comment.Text = TorvidexLoc.Instance.Loc("Check-in comment");
            this.CheckBox_AutoInputIndex.Text = TorvidexLoc.Instance.Loc("Set these properties automatically when uploading");
            this.ColumnHeader_FieldName.Text = TorvidexLoc.Instance.Loc("Field");
            this.ColumnHeader_Required.Text = TorvidexLoc.Instance.Loc("Required");
            this.ColumnHeader_FieldValue.Text = TorvidexLoc.Instance.Loc("Value");
            this.ColumnHeader_Description.Text = TorvidexLoc.Instance.Loc("Description");
            this.Button_EditField.Text = TorvidexLoc.Instance.Loc("&Edit properties...");
        }

        /// <summary>
        /// The account as the Login page shows it; the method is chosen again when it is checked.
        /// </summary>
        public LoginAccountInformation GetAccountInformationFromSettingWizardForm()
        {
            SPWriteLog.Instance.Debug("Call");
            return new LoginAccountInformation(this.TextBox_URL.Text, this.TextBox_User.Text,
                this.TextBox_Password.Text, this.TextBox_Domain.Text,
                LoginAccountInformation.AuthenticationMethod.NON);
        }

        /// <summary>
        /// Reads the document libraries of the account's site into RootNodesTreeView. Returns false
        /// without connecting when the URL or the user is not set; a site without libraries is
        /// error 8203, and connection failures are thrown.
        /// </summary>
        public bool UpdateTreeViewFolderFromAccountInfo(LoginAccountInformation accountInfo)
        {
            SPWriteLog.Instance.Debug("Start");
            if (string.IsNullOrEmpty(accountInfo.SiteUrl) || string.IsNullOrEmpty(accountInfo.UserName))
            {
                SPWriteLog.Instance.Debug("End");
                return false;
            }

            SPAccessTreeNodeService service = new SPAccessTreeNodeService(accountInfo);
            List<TreeNodeInformation> treeNodeInfoList = service.GetDocLibTreeNodeInfoList();
            if (treeNodeInfoList.Count == 0)
            {
                throw new SPControlException(SPControlException.ToErrorMessage(8203), 8203);
            }

            this.RootNodesTreeView = treeNodeInfoList;
            SPWriteLog.Instance.Debug("End");
            return true;
        }

        /// <summary>
        /// Disables Back, Next, Finish and Cancel; each page then enables its own. Help is left as
        /// it is (it depends only on the help file).
        /// </summary>
        public void CommonButtonsAllDisabled()
        {
            SPWriteLog.Instance.Debug("Call");
            this.Button_Back.Enabled = false;
            this.Button_Next.Enabled = false;
            this.Button_Finish.Enabled = false;
            this.Button_Cancel.Enabled = false;
        }
    }
}
