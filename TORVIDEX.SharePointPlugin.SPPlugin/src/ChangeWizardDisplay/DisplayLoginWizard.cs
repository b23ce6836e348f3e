using System;
using TORVIDEX.SharePointPlugin.SPAccessLib;
using TORVIDEX.SharePointPlugin.SPAccessLib.SPObject;
using TORVIDEX.SharePointPlugin.SPPlugin.FileUpload;
using TORVIDEX.SharePointPlugin.SPPlugin.PluginException;
using TORVIDEX.SharePointPlugin.SPPlugin.UI;

namespace TORVIDEX.SharePointPlugin.SPPlugin.ChangeWizardDisplay
{
    /// <summary>
    /// Wizard page of the site account: URL, user, password and domain. Next checks the account
    /// against the site and reads its libraries for the Upload page.
    /// </summary>
    class DisplayLoginWizard : AbstractChangeWizardDisplay
    {
        private WizardType WizType { get { return WizardType.Login; } }

        public override void InitializeWizardComponent(SettingWizardForm form, FileUploadSetting fileUploadSetting)
        {
            SPWriteLog.Instance.Debug("Start");
            this.Form = form;
            LoginAccountInformation accountInfo = fileUploadSetting.AccountInfo;
            Form.TextBox_URL.Text = accountInfo.SiteUrl;
            Form.TextBox_User.Text = accountInfo.UserName;
            Form.TextBox_Password.Text = accountInfo.Password;
            Form.TextBox_Domain.Text = accountInfo.Domain;
            SPWriteLog.Instance.Debug("End");
        }

        public override void SetFileUploadSettingFromWizardComponent(SettingWizardForm form, FileUploadSetting fileUploadSetting)
        {
            SPWriteLog.Instance.Debug("Start");
            fileUploadSetting.AccountInfo = form.GetAccountInformationFromSettingWizardForm();
            SPWriteLog.Instance.Debug("End");
        }

        protected override void UpdateWizardComponentBeforeChangeDisplay(WizardType wizType)
        {
            // The boxes keep what was typed; nothing is reloaded when the page comes back.
            SPWriteLog.Instance.Debug("Call");
        }

        protected override void UpdatePanelVisible(WizardType wizType)
        {
            SPWriteLog.Instance.Debug("Call");
            Form.Panel_Login.Visible = (wizType == this.WizType);
        }

        protected override void UpdateButtonEnable(WizardType wizType)
        {
            if (wizType == this.WizType)
            {
                SPWriteLog.Instance.Debug("Start");
                // The first page: no Back, and Finish only after the destination is chosen.
                Form.CommonButtonsAllDisabled();
                Form.Button_Next.Enabled = true;
                Form.Button_Cancel.Enabled = true;
                SPWriteLog.Instance.Debug("End");
            }
        }

        protected override void SetFoucus(WizardType wizType)
        {
            if (wizType == this.WizType)
            {
                SPWriteLog.Instance.Debug("Call");
                Form.TextBox_URL.Focus();
            }
        }

        public override bool CheckPreConditionButtonBackClick(WizardType wizType)
        {
            SPWriteLog.Instance.Debug("Call");
            return true;
        }

        /// <summary>
        /// The URL is normalised in its box first, because the Upload page names its site node
        /// after the box and the library paths after the account's URL.
        /// </summary>
        public override bool CheckPreConditionButtonNextClick(WizardType wizType)
        {
            bool res_check = true;
            if (wizType == this.WizType)
            {
                SPWriteLog.Instance.Debug("Start");
                Form.TextBox_URL.Text = SPPluginDefine.ToEnableSharePointSiteURL(Form.TextBox_URL.Text);
                try
                {
                    LoginAccountInformation accountInfo = Form.GetAccountInformationFromSettingWizardForm();
                    CheckConnection.ValidateAuthMethod(accountInfo);
                    if (false == Form.UpdateTreeViewFolderFromAccountInfo(accountInfo))
                    {
                        throw new SPControlException(SPControlException.ToErrorMessage(8202), 8202);
                    }

                    // The account may have changed, so the Upload page rebuilds its tree.
                    Form.IsUseInitWizardDisplay = true;
                }
                catch (Exception ex)
                {
                    res_check = false;
                    ErrorMessageForm errorMessageForm = new ErrorMessageForm(ex);
                    Form.Activate();
                    errorMessageForm.ShowDialog();
                    SPWriteLog.Instance.Error(ex);
                }

                SPWriteLog.Instance.Debug("End");
            }

            return res_check;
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
