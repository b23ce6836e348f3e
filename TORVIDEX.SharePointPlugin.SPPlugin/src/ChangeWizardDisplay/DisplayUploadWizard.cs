/*
 * Lets the user pick a folder in a site's document libraries as the upload destination, and lists
 * the files already in the chosen folder. The tree has a root named by the URL, library nodes from
 * the form's RootNodesTreeView, and subfolders fetched from the service each time a node expands.
 * Tree events subscribed in InitializeWizardComponent drive the flow: clicking or selecting a node
 * loads its files and records it in Form.SelectedTreeNodeInfo, and F5 fetches the libraries again
 * and rebuilds the tree. A node's Checked state marks it disabled throughout, and such nodes, like
 * the root, are refused on Next and Finish. The wizard overrides react only when passed
 * WizardType.Upload, and Form must be set by InitializeWizardComponent before any other member
 * runs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using TORVIDEX.SharePointPlugin.SPAccessLib;
using TORVIDEX.SharePointPlugin.SPAccessLib.SPObject;
using TORVIDEX.SharePointPlugin.SPStandardLib;
using TORVIDEX.SharePointPlugin.SPPlugin.UI;
using TORVIDEX.SharePointPlugin.SPPlugin.FileUpload;
using TORVIDEX.SharePointPlugin.SPPlugin.PluginException;
using TORVIDEX.UI;

namespace TORVIDEX.SharePointPlugin.SPPlugin.ChangeWizardDisplay
{
    /// <summary>
    /// Handler for the Upload panel of SettingWizardForm; apart from one flag it keeps no state of
    /// its own and reads and writes the form's properties.
    /// </summary>
    class DisplayUploadWizard : AbstractChangeWizardDisplay
    {
        #region Property

        /// <summary>
        /// Every override compares its wizType argument with this value, so calls made for other
        /// pages are ignored, except where noted below.
        /// </summary>
        private WizardType WizType { get { return WizardType.Upload; } }

        /// <summary>
        /// Raised by BeforeExpand and BeforeCollapse and read by NodeMouseClick, which then skips
        /// one click and resets it; a click on the expand glyph also raises NodeMouseClick, and
        /// this keeps that click from selecting the node. AfterSelect also resets it.
        /// </summary>
        private bool IsNodeAfterExpandOrCollapse { get; set; }

        #endregion

        #region Private Methods (Common)

        /// <summary>
        /// Rebuilds the rows from fileinfoList: one row per entry with a non-empty FileLeafRef, in
        /// list order, with columns name, checkout title, size, modified date and modified by.
        /// Image 0 means not checked out and 1 means checked out.
        /// </summary>
        private void UpdateFileListViewFromFileInfoList(List<ContentInformation> fileinfoList, ListView listview)
        {
            SPWriteLog.Instance.Debug("Start");

            listview.Items.Clear();

            foreach (ContentInformation fileinfo in fileinfoList)
            {
                if (fileinfo.FileLeafRef == string.Empty) { continue; }

                ListViewItem item = listview.Items.Add(fileinfo.FileLeafRef);

                // Any non-empty CheckoutUser counts as checked out.
                bool checked_out = (fileinfo.CheckoutUser == string.Empty ? false : true);

                item.SubItems.Add(fileinfo.CheckedOutTitle);

                if (!checked_out)
                {
                    item.ImageIndex = 0;
                }
                else
                {
                    item.ImageIndex = 1;
                }

                // Size
                string size = string.Empty;
                // FileSizeDisplay is read as a byte count and shown in whole kilobytes rounded up,
                // left-padded to five characters: "1500" gives 1500 / 1024 = 1.46, ceiling 2,
                // shown as "    2KB". An empty value adds an empty cell so the later columns keep
                // their positions.
                if (fileinfo.FileSizeDisplay != string.Empty)
                {
                    size = (Math.Ceiling((double.Parse(fileinfo.FileSizeDisplay) / 1024)).ToString().PadLeft(5) + "KB");
                }
                item.SubItems.Add(size);


                if (fileinfo.FileLeafRef != string.Empty)
                {
                    // Modified Date
                    item.SubItems.Add(fileinfo.Modified);
                    // Modified By
                    item.SubItems.Add(fileinfo.Modified_x0020_By);
                }

            }

            SPWriteLog.Instance.Debug("End");
        }

        /// <summary>
        /// Loads and shows the files of the given node: finds or builds its TreeNodeInformation,
        /// gives it to the field service, stores the returned library info and file list on the
        /// form, fills the list view, then records the tree's selected node and the library URL in
        /// Form.SelectedTreeNodeInfo. On SPAccessLibException it shows the error dialog, empties
        /// the list and marks the node disabled, so AfterSelect later just clears the list for it.
        /// </summary>
        private void UpdatelistViewFromSelectNode(TreeNode selectedTreeNode)
        {
            SPWriteLog.Instance.Debug("Start");

            ListView listview_file_list = Form.ListView_FileList;

            try
            {

                SPAccessFieldInformationService service = new SPAccessFieldInformationService(Form.GetAccountInformationFromSettingWizardForm());

                TreeNodeInformation selectedTreeNodeInfo = new TreeNodeInformation();

                // Level 1 nodes are the libraries directly under the root; the stored entry from
                // RootNodesTreeView is reused, matched by FullPath, instead of being rebuilt from
                // the tree node.
                if (selectedTreeNode.Level == 1)
                {
                    foreach (TreeNodeInformation rootTreeNodeInfo in Form.RootNodesTreeView)
                    {
                        if (rootTreeNodeInfo.FullPath == selectedTreeNode.FullPath)
                        {
                            selectedTreeNodeInfo = rootTreeNodeInfo;
                            break;
                        }
                    }
                }

                // When no stored entry was used, the info is built from the tree node itself, with
                // its Checked state passed as the disabled flag.
                if (selectedTreeNodeInfo.FullPath == string.Empty)
                {
                    // Convert from TreeNode to TreeNodeInformation for SPAccess
                    selectedTreeNodeInfo = new TreeNodeInformation(selectedTreeNode.Text, selectedTreeNode.Level, selectedTreeNode.FullPath, (selectedTreeNode.Nodes.Count > 0), selectedTreeNode.Checked);
                }

                // Call SPAccess for File
                service.SetSelectedFileUploadTreeNodeInfo(selectedTreeNodeInfo);
                // The service gets the node first and is queried afterwards; the file list is
                // requested from the library info returned by the call before it.
                Form.DocLibInfo = service.GetDocLibInfo();
                Form.FileInfoList = service.GetFileTypeContentInfoListFromDocLibInfo(Form.DocLibInfo);

                // Update listview
                UpdateFileListViewFromFileInfoList(Form.FileInfoList, listview_file_list);
                // Columns are sized to the header text, not to the cell contents.
                listview_file_list.AutoResizeColumns(ColumnHeaderAutoResizeStyle.HeaderSize);

                // Set selected node info
                Form.SelectedTreeNodeInfo.Name = Form.TreeView_Document.SelectedNode.Text;
                Form.SelectedTreeNodeInfo.Level = Form.TreeView_Document.SelectedNode.Level;
                Form.SelectedTreeNodeInfo.FullPath = Form.TreeView_Document.SelectedNode.FullPath;
                Form.SelectedTreeNodeInfo.IsExistSubFolder = (Form.TreeView_Document.SelectedNode.Nodes.Count > 0 ? true : false);
                Form.SelectedTreeNodeInfo.IsDisabled = Form.TreeView_Document.SelectedNode.Checked;
                Form.SelectedTreeNodeInfo.URL = service.GetDocLibURL();

            }

            catch (SPAccessLibException ex)
            {

                // Show error message form
                ErrorMessageForm errorMessageForm = new ErrorMessageForm(ex);
                // The wizard is activated first, so it is the active window when the modal error
                // dialog opens.
                Form.Activate();
                errorMessageForm.ShowDialog();

                // Set treenode disenabled
                listview_file_list.Items.Clear();
                SetTreeNodeStateDisabled(selectedTreeNode);

                SPWriteLog.Instance.Error(ex);

            }

            SPWriteLog.Instance.Debug("End");

        }

        /// <summary>
        /// Marks a node unusable: image 4, gray text and Checked = true. AfterSelect,
        /// IsInvalidSelectedNode and every TreeNodeInformation built from a node read Checked as
        /// the disabled flag.
        /// </summary>
        private void SetTreeNodeStateDisabled(TreeNode treenode)
        {
            SPWriteLog.Instance.Debug("Start");

            treenode.ImageIndex = 4;
            treenode.SelectedImageIndex = 4;
            treenode.ForeColor = Color.Gray;
            treenode.Checked = true;

            SPWriteLog.Instance.Debug("End");
        }

        /// <summary>
        /// Adds one child under treenode per entry, in list order. Disabled entries get the
        /// disabled look, and entries with subfolders get one placeholder child "SubFolder", so the
        /// tree shows an expand glyph; BeforeExpand replaces it with the real subfolders each time
        /// the node expands.
        /// </summary>
        private void SetTreeNodesFromTreeNodeInfos(TreeNode treenode, List<TreeNodeInformation> treenodeInfoList)
        {
            SPWriteLog.Instance.Debug("Start");

            foreach (TreeNodeInformation tninfo in treenodeInfoList)
            {
                TreeNode node = treenode.Nodes.Add(tninfo.Name);

                if (tninfo.IsDisabled)
                {
                    SetTreeNodeStateDisabled(node);
                }

                if (tninfo.IsExistSubFolder)
                {
                    node.Nodes.Add("SubFolder");
                }
            }

            SPWriteLog.Instance.Debug("End");
        }

        /// <summary>
        /// Reopens the tree down to the saved destination. Form.SelectedTreeNodeInfo.FullPath is
        /// split on backslashes, the TreeView's default separator, and the first segment is checked
        /// against the root text before the walk below expands the matching children. Example:
        /// "site\Docs\A" gives ["site","Docs","A"]; "site" must equal the root text, then "Docs" is
        /// looked for under the root and "A" under Docs. The node is selected and its files loaded
        /// only if its FullPath equals treenodePath; the one caller passes the same path.
        /// </summary>
        private void ExpandSelectedTreeNode(TreeNode treenode, string treenodePath)
        {
            SPWriteLog.Instance.Debug("Start");

            string[] split_path = Form.SelectedTreeNodeInfo.FullPath.Split('\\');

            // A one-segment path names the root itself, which IsInvalidSelectedNode refuses, so
            // nothing is selected.
            if (split_path.Length < 2)
            {
                SPWriteLog.Instance.Debug("(split_path.Length < 2) is true.");
                SPWriteLog.Instance.Debug("End");
                return;
            }

            int index = 0;
            // The post-increment compares segment 0 with the root text and leaves index at 1 for
            // the walk.
            if (treenode.Text != split_path[index++])
            {
                SPWriteLog.Instance.Debug("(treeNode.Text != split_path[index++]) is true.");
                SPWriteLog.Instance.Debug("End");
                return;
            }

            TreeNode selected_node = RecursiveSelectedTreeNodeExpand(treenode, split_path, index);

            if (selected_node != null && selected_node.FullPath == treenodePath)
            {
                Form.TreeView_Document.SelectedNode = selected_node;
                UpdatelistViewFromSelectNode(selected_node);
            }

            SPWriteLog.Instance.Debug("End");
        }

        /// <summary>
        /// Follows one path: at each level it takes a child whose text equals splitPath[index],
        /// returns it on the last segment, and otherwise expands it and recurses one level down.
        /// Expand raises BeforeExpand, which swaps the placeholder for the real subfolders, so the
        /// next level exists when the recursion searches it. A matching child with no children is
        /// passed over for later siblings; null comes back when no child matches.
        /// </summary>
        private TreeNode RecursiveSelectedTreeNodeExpand(TreeNode treenode, string[] splitPath, int index)
        {
            SPWriteLog.Instance.Trace("Start");

            foreach (TreeNode subNode in treenode.Nodes)
            {
                if (subNode.Text == splitPath[index])
                {
                    if ((index + 1) >= splitPath.Length)
                    {
                        return subNode;
                    }

                    if (subNode.Nodes.Count != 0)
                    {
                        subNode.Expand();
                        index++;
                        return RecursiveSelectedTreeNodeExpand(subNode, splitPath, index);
                    }

                }
            }

            SPWriteLog.Instance.Trace("End");

            return null;
        }

        /// <summary>
        /// Check shared by Next and Finish: shows a localized error box and returns true when
        /// nothing is selected, when the root (no parent) is selected, or when the selected node is
        /// disabled (Checked). Otherwise it returns false and shows nothing.
        /// </summary>
        private bool IsInvalidSelectedNode()
        {

            bool is_invalid = false;

            SPWriteLog.Instance.Debug("Start");


            if (Form.TreeView_Document.SelectedNode == null)
            {

                string message = TorvidexLoc.Instance.Loc("No upload destination has been selected.");

                TorvidexMessageBox.Show(
                   message
                   , TorvidexLoc.Instance.Loc("Error")
                   , MessageBoxButtons.OK
                   , MessageBoxIcon.Error
                   , TorvidexLoc.localeID);

                SPWriteLog.Instance.Error(message);

                is_invalid = true;
            }
            else if (Form.TreeView_Document.SelectedNode.Parent == null || Form.TreeView_Document.SelectedNode.Checked)
            {

                string message = TorvidexLoc.Instance.Loc("Selected upload destination is not valid.");

                TorvidexMessageBox.Show(
                   message
                   , TorvidexLoc.Instance.Loc("Error")
                   , MessageBoxButtons.OK
                   , MessageBoxIcon.Error
                   , TorvidexLoc.localeID);

                SPWriteLog.Instance.Error(message);

                is_invalid = true;

            }

            SPWriteLog.Instance.Debug("End");

            return is_invalid;
        }

        #endregion

        #region Event Method

        /// <summary>
        /// Only raises the flag, so the click on the collapse glyph that follows does not select
        /// the node.
        /// </summary>
        private void Event_TreeView_Document_BeforeCollapse(object sender, TreeViewCancelEventArgs e)
        {
            SPWriteLog.Instance.Debug("Call");

            this.IsNodeAfterExpandOrCollapse = true;
        }

        /// <summary>
        /// Loads subfolders as a node expands. The root is skipped, because its children are the
        /// libraries built from RootNodesTreeView. Any other node with children, the placeholder
        /// included, is queried again on every expansion, and its children are cleared and rebuilt,
        /// so expansion state below it is lost. A node with no children is left as it is.
        /// </summary>
        private void Event_TreeViewDocument_BeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
            SPWriteLog.Instance.Debug("Start");

            if (e.Node.Parent == null) { return; }

            try
            {

                // Raised for every non-root expansion, whether or not anything gets loaded.
                IsNodeAfterExpandOrCollapse = true;
                if (e.Node.Nodes.Count > 0)
                {
                    Form.Cursor = Cursors.WaitCursor;

                    SPAccessTreeNodeService service = new SPAccessTreeNodeService(Form.GetAccountInformationFromSettingWizardForm());

                    TreeNodeInformation selected_node_info = new TreeNodeInformation(
                     e.Node.Text
                     , e.Node.Level
                     , e.Node.FullPath
                     , (e.Node.Nodes.Count > 0)
                     , e.Node.Checked);

                    service.SetSelectedFileUploadTreeNodeInfo(selected_node_info);

                    List<TreeNodeInformation> tnInfoList = service.GetSubFolderTreeNodeInfoList();

                    // Old children are removed only after the service call returned; if it throws,
                    // the node keeps what it had.
                    e.Node.Nodes.Clear();

                    SetTreeNodesFromTreeNodeInfos(e.Node, tnInfoList);

                }

            }
            catch (SPAccessLibException ex)
            {
                ErrorMessageForm errorMessageForm = new ErrorMessageForm(ex);
                Form.Activate();
                errorMessageForm.ShowDialog();

                SPWriteLog.Instance.Error(ex);
            }
            finally
            {

                // The cursor is restored whether the load worked, failed with a caught error or
                // threw anything else.
                Form.Cursor = Cursors.Default;

            }

            SPWriteLog.Instance.Debug("End");

        }

        /// <summary>
        /// Selects the node under the mouse, found from the cursor position. A click that follows
        /// an expand or collapse only resets the flag. Setting SelectedNode raises AfterSelect,
        /// which loads the files; clicking the node that is already selected changes nothing.
        /// </summary>
        private void Event_TreeViewDocument_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            SPWriteLog.Instance.Debug("Start");

            if (IsNodeAfterExpandOrCollapse)
            {
                IsNodeAfterExpandOrCollapse = false;
                SPWriteLog.Instance.Debug("End");
                return;
            }

            TreeView treeview_doclibs = Form.TreeView_Document;

            Point point = treeview_doclibs.PointToClient(Cursor.Position);

            TreeNode treenode = treeview_doclibs.GetNodeAt(point);

            // The warning appears only when the click hit no node and nothing is selected yet;
            // with an existing selection a click on empty space is ignored.
            if ((treenode == null) && (treeview_doclibs.SelectedNode == null))
            {

                string message = TorvidexLoc.Instance.Loc("Could not acquire information for selected folder. Select folder again.");
                TorvidexMessageBox.Show(
                        message
                        , TorvidexLoc.Instance.Loc("Warning")
                        , MessageBoxButtons.OK
                        , MessageBoxIcon.Warning
                        , TorvidexLoc.localeID);

                SPWriteLog.Instance.Error(message);

                return;
            }

            if (treenode != null)
            {
                treeview_doclibs.SelectedNode = treenode;
            }

            SPWriteLog.Instance.Debug("End");
        }

        /// <summary>
        /// Runs on any selection change, by mouse, keyboard or code. For the root or a disabled
        /// node it only clears the list; for any other node it loads the files and sets
        /// Form.IsTreeViewFolderSelected. The finally block restores the cursor on those early
        /// returns too.
        /// </summary>
        private void Event_TreeViewDocument_AfterSelect(object sender, TreeViewEventArgs e)
        {
            SPWriteLog.Instance.Debug("Start");

            try
            {
                Cursor.Current = Cursors.WaitCursor;

                IsNodeAfterExpandOrCollapse = false;

                var listview_file_list = Form.ListView_FileList;
                var treeview_doclibs = Form.TreeView_Document;

                if (e.Node.Parent == null)
                {
                    listview_file_list.Items.Clear();
                    return;
                }

                // Checked marks a disabled node, whether from the server's IsDisabled or from a
                // failed load.
                if (e.Node.Checked)
                {
                    listview_file_list.Items.Clear();
                    return;
                }

                // Inside AfterSelect, SelectedNode is the node of e.
                UpdatelistViewFromSelectNode(treeview_doclibs.SelectedNode);
                Form.IsTreeViewFolderSelected = true;

                SPWriteLog.Instance.Debug("End");
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }

            SPWriteLog.Instance.Debug("End");
        }

        /// <summary>
        /// F5 rebuilds the page: it disables the buttons, clears the list and the root's children
        /// and repaints them, fetches the library list again into RootNodesTreeView, then rebuilds
        /// the tree as on entry, reopening the saved destination, and restores the buttons. An
        /// empty library list becomes an SPControlException with code 8203.
        /// </summary>
        private void Event_TreeViewDocument_KeyUp(object sender, KeyEventArgs e)
        {
            SPWriteLog.Instance.Debug("Start");

            if (e.KeyData == Keys.F5)
            {

                try
                {
                    Cursor.Current = Cursors.WaitCursor;

                    Form.CommonButtonsAllDisabled();

                    Form.ListView_FileList.Items.Clear();

                    // RootNode Clear
                    Form.TreeView_Document.Nodes[0].Nodes.Clear();

                    // Update repaints at once, so the emptied controls show while the service call
                    // holds the UI thread.
                    Form.ListView_FileList.Update();
                    Form.TreeView_Document.Update();

                    SPAccessTreeNodeService service = new SPAccessTreeNodeService(Form.GetAccountInformationFromSettingWizardForm());

                    List<TreeNodeInformation> treeNodeInfoList = service.GetDocLibTreeNodeInfoList();

                    if (treeNodeInfoList.Count == 0)
                    {
                        throw new SPControlException(SPControlException.ToErrorMessage(8203),8203);
                    }

                    Form.RootNodesTreeView = treeNodeInfoList;
                    // UpdateWizardComponentBeforeChangeDisplay rebuilds the tree only while this
                    // flag is true.
                    Form.IsUseInitWizardDisplay = true;

                    UpdateWizardComponentBeforeChangeDisplay(WizardType.Upload);

                    // The buttons of this page as it stands in the wizard: Back/Next or Finish.
                    UpdateButtonEnable(WizardType.Upload);


                }
                catch (SPAccessLibException ex)
                {
                    ErrorMessageForm errorMessageForm = new ErrorMessageForm(ex);
                    Form.Activate();
                    errorMessageForm.ShowDialog();

                    // ボタン操作可能にする。
                    Form.Button_Back.Enabled = true;
                    // After a failure only Back and Cancel come back, since every button was
                    // disabled above.
                    Form.Button_Cancel.Enabled = true;

                    SPWriteLog.Instance.Error(ex);
                }
                finally
                {

                    Cursor.Current = Cursors.Default;

                }

            }

            SPWriteLog.Instance.Debug("End");
        }

        #endregion

        #region Public Methods (Interface Method)

        /// <summary>
        /// Binds this handler to the form: stores it as Form, restores a saved destination into
        /// SelectedTreeNodeInfo when the settings carry one, and subscribes the five tree handlers.
        /// </summary>
        public override void InitializeWizardComponent(SettingWizardForm form, FileUploadSetting fileUploadSetting)
        {
            SPWriteLog.Instance.Debug("Start");

            this.Form = form;

            // Initialize files and folders
            if (fileUploadSetting.SelectedFileUploadTreeNodeInfo != null)
            {
                form.SelectedTreeNodeInfo = fileUploadSetting.SelectedFileUploadTreeNodeInfo;
            }

            // Add Event
            this.Form.TreeView_Document.BeforeExpand += new TreeViewCancelEventHandler(this.Event_TreeViewDocument_BeforeExpand);
            this.Form.TreeView_Document.BeforeCollapse += new TreeViewCancelEventHandler(this.Event_TreeView_Document_BeforeCollapse);
            this.Form.TreeView_Document.NodeMouseClick += new TreeNodeMouseClickEventHandler(this.Event_TreeViewDocument_NodeMouseClick);
            this.Form.TreeView_Document.AfterSelect += new TreeViewEventHandler(this.Event_TreeViewDocument_AfterSelect);
            this.Form.TreeView_Document.KeyUp += new KeyEventHandler(this.Event_TreeViewDocument_KeyUp);

            SPWriteLog.Instance.Debug("End");
        }

        /// <summary>
        /// Saves the form's current destination into the settings.
        /// </summary>
        public override void SetFileUploadSettingFromWizardComponent(SettingWizardForm form, FileUploadSetting fileUploadSetting)
        {
            SPWriteLog.Instance.Debug("Start");

            fileUploadSetting.SelectedFileUploadTreeNodeInfo = form.SelectedTreeNodeInfo;

            SPWriteLog.Instance.Debug("End");
        }

        /// <summary>
        /// Unlike the other overrides this acts for every page type: the Upload panel is shown for
        /// Upload and hidden for any other.
        /// </summary>
        protected override void UpdatePanelVisible(WizardType wizType)
        {
            SPWriteLog.Instance.Debug("Start");

            if (wizType == this.WizType)
            {
                SPWriteLog.Instance.Debug(string.Format("PanelDisplay WizardType : {0}", wizType.ToString()));

                Form.Panel_Upload.Visible = true;

            }
            else
            {
                SPWriteLog.Instance.Debug(string.Format("PanelHide WizardType : {0}", wizType.ToString()));

                Form.Panel_Upload.Visible = false;

            }

            SPWriteLog.Instance.Debug("End");
        }

        protected override void UpdateButtonEnable(WizardType wizType)
        {
            // When the wizard started on the Login page (ShowSetting), this page sits in the middle
            // and gets Back and Next. Otherwise it is the only page, and only Finish and Cancel are
            // shown.
            if (wizType == this.WizType)
            {
                SPWriteLog.Instance.Debug("Start");

                // Every common button is disabled first, so only those enabled below can be used.
                Form.CommonButtonsAllDisabled();

                if (Form.InitializeWizardPanelType == WizardType.Login)
                {
                    Form.Button_Back.Enabled = true;
                    Form.Button_Next.Enabled = true;

                    Form.Button_Cancel.Enabled = true;
                }
                else
                {
                    // In single-page mode Help, Back and Next are hidden rather than disabled, and
                    // Finish takes their place.
                    Form.Button_Help.Visible = false;
                    Form.Button_Back.Visible = false;
                    Form.Button_Next.Visible = false;

                    Form.Button_Finish.Visible = true;
                    Form.Button_Cancel.Visible = true;

                    Form.Button_Finish.Enabled = true;
                    Form.Button_Cancel.Enabled = true;
                }

                SPWriteLog.Instance.Debug("End");
            }
        }

        protected override void SetFoucus(WizardType wizType)
        {
            if (wizType == this.WizType)
            {
                SPWriteLog.Instance.Debug("Start");

                // With focus on the tree, F5 reaches the KeyUp handler without a click first.
                Form.TreeView_Document.Focus();

                SPWriteLog.Instance.Debug("End");
            }
        }

        /// <summary>
        /// Builds the tree before the page shows, but only while IsUseInitWizardDisplay is true:
        /// clears tree and list, adds a root titled with the unescaped URL text (for example
        /// "a%20b" shows as "a b"), adds the libraries from RootNodesTreeView, expands the root and
        /// reopens any saved destination. When the flag is false, the tree from the last visit
        /// stays as it was.
        /// </summary>
        protected override void UpdateWizardComponentBeforeChangeDisplay(WizardType wizType)
        {
            if (wizType == this.WizType)
            {
                SPWriteLog.Instance.Debug("Start");

                if (this.Form.IsUseInitWizardDisplay)
                {
                    SPWriteLog.Instance.Debug(string.Format("IsUseInitWizardDisplay : {0}", "true"));

                    Form.TreeView_Document.Nodes.Clear();
                    Form.ListView_FileList.Items.Clear();

                    TreeNode rootNode = Form.TreeView_Document.Nodes.Add(Uri.UnescapeDataString(Form.TextBox_URL.Text));
                    rootNode.ImageIndex = 2;
                    rootNode.SelectedImageIndex = 2;

                    List<TreeNodeInformation> tninfoList = Form.RootNodesTreeView;

                    SetTreeNodesFromTreeNodeInfos(rootNode, tninfoList);

                    // Expanding the root raises BeforeExpand, which returns at once for a node
                    // with no parent, so the libraries are not fetched again.
                    rootNode.Expand();

                    // Only a non-empty saved path is reopened.
                    if (Form.SelectedTreeNodeInfo != null && Form.SelectedTreeNodeInfo.FullPath != null && Form.SelectedTreeNodeInfo.FullPath != string.Empty)
                    {
                        ExpandSelectedTreeNode(rootNode, Form.SelectedTreeNodeInfo.FullPath);
                    }

                }

                SPWriteLog.Instance.Debug("End");
            }


        }


        /// <summary>
        /// Back is never blocked; it clears IsUseInitWizardDisplay, so the page skips its rebuild
        /// until the flag is set true again.
        /// </summary>
        public override bool CheckPreConditionButtonBackClick(WizardType wizType)
        {
            if (wizType == this.WizType)
            {
                SPWriteLog.Instance.Debug("Start");

                Form.IsUseInitWizardDisplay = false;

                SPWriteLog.Instance.Debug("End");
            }

            return true;
        }

        /// <summary>
        /// Next passes only when a valid destination is selected and
        /// CheckConnection.ValidateAuthMethod does not throw; any exception from it is shown in the
        /// error dialog and keeps the wizard here. IsUseInitWizardDisplay is set true whether or
        /// not the check passed.
        /// </summary>
        public override bool CheckPreConditionButtonNextClick(WizardType wizType)
        {
            bool res_check = true;

            if (wizType == this.WizType)
            {
                SPWriteLog.Instance.Debug("Start");

                if (IsInvalidSelectedNode())
                {
                    res_check = false;
                }
                else
                {

                    try
                    {
                        // Check connection
                        CheckConnection.ValidateAuthMethod(Form.GetAccountInformationFromSettingWizardForm());
                    }
                    catch (Exception ex)
                    {
                        res_check = false;

                        ErrorMessageForm errorMessageForm = new ErrorMessageForm(ex);
                        Form.Activate();
                        errorMessageForm.ShowDialog();
                    }

                }

                Form.IsUseInitWizardDisplay = true;

                SPWriteLog.Instance.Debug("End");
            }



            return res_check;
        }

        public override bool CheckPreConditionButtonFinishClick(WizardType wizType)
        {
            bool res_check = true;

            if (wizType == this.WizType)
            {
                SPWriteLog.Instance.Debug("Start");

                // The destination is checked on Finish only when the wizard started on this page;
                // otherwise this page lets Finish pass.
                if (Form.InitializeWizardPanelType == WizardType.Upload)
                {

                    if (IsInvalidSelectedNode())
                    {
                        res_check = false;
                    }

                }

                SPWriteLog.Instance.Debug("End");
            }

            return res_check;
        }

        /// <summary>
        /// Cancel is never blocked by this page.
        /// </summary>
        public override bool CheckPreConditionButtonCancelClick(WizardType wizType)
        {
            SPWriteLog.Instance.Debug("Call");
            return true;
        }

        #endregion
    }
}
