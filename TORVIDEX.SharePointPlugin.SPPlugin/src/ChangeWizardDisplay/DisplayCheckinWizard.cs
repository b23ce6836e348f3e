using System;
using System.Collections.Generic;
using System.Windows.Forms;
using TORVIDEX.SharePointPlugin.SPAccessLib;
using TORVIDEX.SharePointPlugin.SPAccessLib.SPObject;
using TORVIDEX.SharePointPlugin.SPAccessLib.SPObject.SPField;
using TORVIDEX.SharePointPlugin.SPPlugin.FileUpload;
using TORVIDEX.SharePointPlugin.SPPlugin.UI;

namespace TORVIDEX.SharePointPlugin.SPPlugin.ChangeWizardDisplay
{
    /// <summary>
    /// Wizard page of the check-in: the comment, whether the properties are set automatically on
    /// upload, and the property values of the destination library (edited in EditFieldForm).
    /// </summary>
    class DisplayCheckinWizard : AbstractChangeWizardDisplay
    {
        private WizardType WizType { get { return WizardType.Checkin; } }

        /// <summary>
        /// The library information whose saved values were last restored; a new one (another
        /// folder was selected) is restored again, the same one keeps the values edited since.
        /// </summary>
        private DocLibInformation ShownDocLibInfo { get; set; }

        private void Event_ButtonEditField_Click(object sender, EventArgs e)
        {
            SPWriteLog.Instance.Debug("Start");
            EditFieldForm editFieldForm = new EditFieldForm(Form.GetAccountInformationFromSettingWizardForm(), Form.DocLibInfo, true);
            if (editFieldForm.ShowDialog() == DialogResult.OK)
            {
                // OK stored the values and the chosen content type in DocLibInfo.
                RefreshListViewFromFieldInfoList(Form.ListView_Field, Form.DocLibInfo.FindSelectContentTypeFieldInfoList());
            }

            SPWriteLog.Instance.Debug("End");
        }

        public override void InitializeWizardComponent(SettingWizardForm form, FileUploadSetting fileUploadSetting)
        {
            SPWriteLog.Instance.Debug("Start");
            this.Form = form;
            Form.TextBox_Comment.Text = fileUploadSetting.CheckinComment;
            Form.CheckBox_AutoInputIndex.Checked = fileUploadSetting.IsAutoInputIndex;
            Form.Button_EditField.Click += new EventHandler(this.Event_ButtonEditField_Click);
            SPWriteLog.Instance.Debug("End");
        }

        public override void SetFileUploadSettingFromWizardComponent(SettingWizardForm form, FileUploadSetting fileUploadSetting)
        {
            // The property values are stored by the controller from DocLibInfo.
            SPWriteLog.Instance.Debug("Start");
            fileUploadSetting.CheckinComment = form.TextBox_Comment.Text;
            fileUploadSetting.IsAutoInputIndex = form.CheckBox_AutoInputIndex.Checked;
            SPWriteLog.Instance.Debug("End");
        }

        /// <summary>
        /// Opened directly (property dialog), no folder was selected in the Upload page, so the
        /// library of the saved folder is read here.
        /// </summary>
        protected override void UpdateWizardComponentBeforeChangeDisplay(WizardType wizType)
        {
            if (wizType == this.WizType)
            {
                SPWriteLog.Instance.Debug("Start");
                try
                {
                    if (Form.DocLibInfo.DocLibFieldInfoList.Count == 0)
                    {
                        SPAccessFieldInformationService service = new SPAccessFieldInformationService(Form.GetAccountInformationFromSettingWizardForm());
                        service.SetSelectedFileUploadTreeNodeInfo(Form.SelectedTreeNodeInfo);
                        Form.DocLibInfo = service.GetDocLibInfo();
                    }

                    List<FieldInformation> fieldInfoList = Form.DocLibInfo.FindSelectContentTypeFieldInfoList();
                    if (!object.ReferenceEquals(ShownDocLibInfo, Form.DocLibInfo))
                    {
                        fieldInfoList = GetFieldInfoListFromFileUploadSetting();
                        ShownDocLibInfo = Form.DocLibInfo;
                    }

                    RefreshListViewFromFieldInfoList(Form.ListView_Field, fieldInfoList);
                }
                catch (SPAccessLibException ex)
                {
                    ErrorMessageForm errorMessageForm = new ErrorMessageForm(ex);
                    Form.Activate();
                    errorMessageForm.ShowDialog();
                    SPWriteLog.Instance.Error(ex);
                }

                SPWriteLog.Instance.Debug("End");
            }
        }

        protected override void UpdatePanelVisible(WizardType wizType)
        {
            SPWriteLog.Instance.Debug("Call");
            Form.Panel_Checkin.Visible = (wizType == this.WizType);
        }

        /// <summary>
        /// The last page after Login and Upload; opened on its own it has only Finish and Cancel,
        /// as the Upload page has.
        /// </summary>
        protected override void UpdateButtonEnable(WizardType wizType)
        {
            if (wizType == this.WizType)
            {
                SPWriteLog.Instance.Debug("Start");
                Form.CommonButtonsAllDisabled();
                if (Form.InitializeWizardPanelType == WizardType.Login)
                {
                    Form.Button_Back.Enabled = true;
                }
                else
                {
                    Form.Button_Help.Visible = false;
                    Form.Button_Back.Visible = false;
                    Form.Button_Next.Visible = false;
                }

                Form.Button_Finish.Enabled = true;
                Form.Button_Cancel.Enabled = true;
                SPWriteLog.Instance.Debug("End");
            }
        }

        protected override void SetFoucus(WizardType wizType)
        {
            if (wizType == this.WizType)
            {
                SPWriteLog.Instance.Debug("Call");
                Form.TextBox_Comment.Focus();
            }
        }

        public override bool CheckPreConditionButtonBackClick(WizardType wizType)
        {
            SPWriteLog.Instance.Debug("Call");
            return true;
        }

        public override bool CheckPreConditionButtonNextClick(WizardType wizType)
        {
            SPWriteLog.Instance.Debug("Call");
            return true;
        }

        public override bool CheckPreConditionButtonFinishClick(WizardType wizType)
        {
            SPWriteLog.Instance.Debug("Call");
            return true;
        }

        public override bool CheckPreConditionButtonCancelClick(WizardType wizType)
        {
            SPWriteLog.Instance.Debug("Call");
            return true;
        }
    }
}
