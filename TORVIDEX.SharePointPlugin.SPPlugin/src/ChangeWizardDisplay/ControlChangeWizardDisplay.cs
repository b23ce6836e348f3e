/*
 * Drives the setting wizard by holding the login, upload and check-in displays and forwarding
 * every step to each of them in that order. ShowWizard initializes the displays from the setting
 * saved for the form's GUID, wires the form's buttons, chooses the first page from the entered
 * account and switches to it, showing a progress dialog while connecting. Back and Next change
 * pages only after every display approves. Finish lets each display write into the saved setting,
 * stores it with the chosen content type's fields and closes the form; Cancel closes without
 * saving.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using TORVIDEX.SharePointPlugin.SPAccessLib;
using TORVIDEX.SharePointPlugin.SPAccessLib.SPObject;
using TORVIDEX.SharePointPlugin.SPAccessLib.SPObject.SPField;
using TORVIDEX.SharePointPlugin.SPPlugin.ApplicationSetting;
using TORVIDEX.SharePointPlugin.SPPlugin.FileUpload;
using TORVIDEX.SharePointPlugin.SPPlugin.PluginException;
using TORVIDEX.SharePointPlugin.SPPlugin.UI;
using TORVIDEX.SharePointPlugin.SPStandardLib;

namespace TORVIDEX.SharePointPlugin.SPPlugin.ChangeWizardDisplay
{
    internal class ControlChangeWizardDisplay
    {
        private SettingWizardForm Form { get; set; }
        /// <summary>
        /// Starts at Login and changes only in ChangeDisplayWizard; the button handlers pass it to
        /// the precondition checks.
        /// </summary>
        private WizardType DisplayedWizardType { get; set; }
        /// <summary>
        /// Becomes true only after Finish has saved the setting; stays false when the form closes
        /// any other way.
        /// </summary>
        public bool IsFormCloseByButtonOKClick { get; set; }

        /// <summary>
        /// This order is the order of initialization, saving, checks and page switches.
        /// </summary>
        private IChangeWizardDisplay[] WizardList = new IChangeWizardDisplay[]
        {
            new DisplayLoginWizard(),
            new DisplayUploadWizard(),
            new DisplayCheckinWizard()
        };

        public ControlChangeWizardDisplay(SettingWizardForm form)
        {
            SPWriteLog.Instance.Debug("Start");
            DisplayedWizardType = WizardType.Login;
            Form = form;
            this.IsFormCloseByButtonOKClick = false;
            SPWriteLog.Instance.Debug("End");
        }

        /// <summary>
        /// Must run before the first page switch: each display gets the saved setting (null if
        /// none), then the buttons are wired, and Help is disabled when the help file path does not
        /// exist.
        /// </summary>
        private void InitializeComponent()
        {
            SPWriteLog.Instance.Debug("Start");
            FileUploadSetting keepSetting =
                ControlApplicationSetting.GetFileUploadSetting(Form.GUID);
            foreach (IChangeWizardDisplay item in WizardList)
            {
                item.InitializeWizardComponent(Form, keepSetting);
            }

            SetEventCommonButtonClick();
            if (!File.Exists(Form.Help_Provider.HelpNamespace))
            {
                Form.Button_Help.Enabled = false;
            }

            SPWriteLog.Instance.Debug("End");
        }

        private void SetFileUploadSettingFromWizardComponent()
        {
            SPWriteLog.Instance.Debug("Start");
            FileUploadSetting keepSetting =
                ControlApplicationSetting.GetFileUploadSetting(Form.GUID);
            foreach (IChangeWizardDisplay item in WizardList)
            {
                item.SetFileUploadSettingFromWizardComponent(Form, keepSetting);
            }

            // The selected content type is preferred, then the library default; the result is
            // assumed non-null.
            DocLibFieldInformation keepDocLibField =
                Form.DocLibInfo.FindSelectContentTypeDocLibFieldInfo();
            if (keepDocLibField == null)
            {
                keepDocLibField = Form.DocLibInfo.FindDefaultContentTypeDocLibFieldInfo();
            }

            // Fields of exactly UnknownTypeInfo are dropped; every other field goes into the new
            // list as a new FieldInformation built from it, and that list replaces the content
            // type's list before saving.
            List<FieldInformation> fieldInfoList = new List<FieldInformation>();
            foreach (FieldInformation info in keepDocLibField.FieldInfoList)
            {
                if (typeof(UnknownTypeInfo) != info.GetType())
                {
                    FieldInformation newInfo = new FieldInformation(info);
                    fieldInfoList.Add(newInfo);
                }
            }

            keepDocLibField.FieldInfoList = fieldInfoList;
            keepSetting.DocLibFieldInfo = keepDocLibField;
            ControlApplicationSetting.SetFileUploadSetting(keepSetting);
            SPWriteLog.Instance.Debug("End");
        }

        /// <summary>
        /// Every display is asked in WizardList order and the first false stops the loop and blocks
        /// the click; the Next, Finish and Cancel checks below work the same way.
        /// </summary>
        private bool CheckPreConditionButtonBackClick(WizardType wizType)
        {
            SPWriteLog.Instance.Debug("Start");
            bool result = true;
            foreach (IChangeWizardDisplay item in WizardList)
            {
                if (false == item.CheckPreConditionButtonBackClick(wizType))
                {
                    result = false;
                    break;
                }
            }

            SPWriteLog.Instance.Debug("End");
            return result;
        }

        private bool CheckPreConditionButtonNextClick(WizardType wizType)
        {
            SPWriteLog.Instance.Debug("Start");
            bool result = true;
            foreach (IChangeWizardDisplay item in WizardList)
            {
                if (false == item.CheckPreConditionButtonNextClick(wizType))
                {
                    result = false;
                    break;
                }
            }

            SPWriteLog.Instance.Debug("End");
            return result;
        }

        private bool CheckPreConditionButtonFinishClick(WizardType wizType)
        {
            SPWriteLog.Instance.Debug("Start");
            bool result = true;
            foreach (IChangeWizardDisplay item in WizardList)
            {
                if (false == item.CheckPreConditionButtonFinishClick(wizType))
                {
                    result = false;
                    break;
                }
            }

            SPWriteLog.Instance.Debug("End");
            return result;
        }

        private bool CheckPreConditionButtonCancelClick(WizardType wizType)
        {
            SPWriteLog.Instance.Debug("Start");
            bool result = true;
            foreach (IChangeWizardDisplay item in WizardList)
            {
                if (false == item.CheckPreConditionButtonCancelClick(wizType))
                {
                    result = false;
                    break;
                }
            }

            SPWriteLog.Instance.Debug("End");
            return result;
        }

        private void Event_ButtonBack_Click(object sender, EventArgs e)
        {
            SPWriteLog.Instance.Debug("Start");
            if (false == CheckPreConditionButtonBackClick(DisplayedWizardType))
            {
                return;
            }

            // Checkin goes back to Upload; from Upload or Login, Back leads to Login.
            WizardType targetWizType =
                (DisplayedWizardType == WizardType.Checkin) ? WizardType.Upload : WizardType.Login;
            ChangeDisplayWizard(targetWizType);
            SPWriteLog.Instance.Debug("End");
        }

        private void Event_ButtonNext_Click(object sender, EventArgs e)
        {
            // The wait cursor is set first so it covers the checks and the page switch.
            Cursor.Current = Cursors.WaitCursor;
            SPWriteLog.Instance.Debug("Start");
            if (false == CheckPreConditionButtonNextClick(DisplayedWizardType))
            {
                return;
            }

            // Login advances to Upload; Upload and Checkin both lead to Checkin.
            WizardType targetWizType = (DisplayedWizardType == WizardType.Login)
                ? WizardType.Upload
                : WizardType.Checkin;
            ChangeDisplayWizard(targetWizType);
            SPWriteLog.Instance.Debug("End");
        }

        private void Event_ButtonFinish_Click(object sender, EventArgs e)
        {
            SPWriteLog.Instance.Debug("Start");
            if (false == CheckPreConditionButtonFinishClick(DisplayedWizardType))
            {
                SPWriteLog.Instance.Debug("End");
                return;
            }

            // The setting is saved before the flag is raised and the form closed, so the flag
            // means a finished save.
            SetFileUploadSettingFromWizardComponent();
            this.IsFormCloseByButtonOKClick = true;
            Form.Close();
            SPWriteLog.Instance.Debug("End");
        }

        private void Event_ButtonCancel_Click(object sender, EventArgs e)
        {
            SPWriteLog.Instance.Debug("Start");
            if (false == CheckPreConditionButtonCancelClick(DisplayedWizardType))
            {
                SPWriteLog.Instance.Debug("End");
                return;
            }

            // Nothing is saved on Cancel.
            Form.Close();
            SPWriteLog.Instance.Debug("End");
        }

        private void Event_ButtonHelp_Click(object sender, EventArgs e)
        {
            // Opens the help file set on Form.Help_Provider at its topic view; the button is
            // disabled at startup when that file is missing.
            SPWriteLog.Instance.Debug("Start");
            //名前空間を指定します。
            Help.ShowHelp(SPPluginDefine.EmptyControl, Form.Help_Provider.HelpNamespace, HelpNavigator.Topic);
            SPWriteLog.Instance.Debug("End");
        }

        private void SetEventCommonButtonClick()
        {
            SPWriteLog.Instance.Debug("Start");
            Form.Button_Back.Click += Event_ButtonBack_Click;
            Form.Button_Next.Click += Event_ButtonNext_Click;
            Form.Button_Cancel.Click += Event_ButtonCancel_Click;
            Form.Button_Finish.Click += Event_ButtonFinish_Click;
            Form.Button_Help.Click += Event_ButtonHelp_Click;
            SPWriteLog.Instance.Debug("End");
        }

        private WizardType GetFirstDisplayWizardType()
        {
            SPWriteLog.Instance.Debug("Start");
            WizardType result = WizardType.Login;
            LoginAccountInformation accountInfo =
                Form.GetAccountInformationFromSettingWizardForm();
            // When the folder tree can be filled from the account, the requested start page is
            // used, except that Login becomes Upload; a request for Checkin starts at Checkin.
            if (Form.UpdateTreeViewFolderFromAccountInfo(accountInfo))
            {
                result = (Form.InitializeWizardPanelType == WizardType.Login)
                    ? WizardType.Upload
                    : Form.InitializeWizardPanelType;
            }
            else if (Form.InitializeWizardPanelType != WizardType.Login)
            {
                // Without a folder tree only Login can be shown, so any other requested start page
                // raises error 8202.
                throw new SPControlException(SPControlException.ToErrorMessage(8202), 8202);
            }

            SPWriteLog.Instance.Debug("End");
            return result;
        }

        private void ChangeDisplayWizard(WizardType wizType)
        {
            SPWriteLog.Instance.Debug("Start");
            // DisplayedWizardType is set after every display has switched, so during the switch it
            // still holds the page being left.
            foreach (IChangeWizardDisplay item in WizardList)
            {
                item.ChangeDisplayWizard(wizType);
            }

            this.DisplayedWizardType = wizType;
            SPWriteLog.Instance.Debug("End");
        }

        public void ShowWizard()
        {
            SPWriteLog.Instance.Debug("Start");
            InitializeComponent();
            ProgressDialog progressDialog = null;
            try
            {
                // The progress dialog appears only when both URL and user are filled, and it has
                // no cancel button.
                if (Form.TextBox_URL.Text != string.Empty && Form.TextBox_User.Text != string.Empty)
                {
                    progressDialog = new ProgressDialog();
                    progressDialog.Message = TorvidexLoc.Instance.Loc("Connecting to site...");
                    progressDialog.Title = TorvidexLoc.Instance.Loc("Connection confirmation");
                    progressDialog.CancelButtonVisible = false;
                    progressDialog.Show(Form);
                }

                WizardType wizType = WizardType.Login;
                try
                {
                    wizType = GetFirstDisplayWizardType();
                }
                catch (SPAccessLibException ex)
                {
                    // An access error leaves the wizard on Login when Login was the requested
                    // start: the progress dialog is closed, the error is shown modally and logged.
                    // Any other start page rethrows.
                    if (Form.InitializeWizardPanelType == WizardType.Login)
                    {
                        if (progressDialog != null)
                        {
                            progressDialog.Close();
                        }

                        var errForm = new ErrorMessageForm(ex);
                        BringToFrontAndActivate.SetPluginClientWindowHandle();
                        errForm.StartPosition = FormStartPosition.CenterScreen;
                        errForm.ShowDialog();
                    }
                    else
                    {
                        throw ex;
                    }
                    SPWriteLog.Instance.Error(ex);
                }
                // wizType is Login after a handled error, otherwise the page chosen by
                // GetFirstDisplayWizardType.
                ChangeDisplayWizard(wizType);
                if (Form.TextBox_URL.Text == string.Empty) Form.TextBox_URL.Text = "http://";

                BringToFrontAndActivate.Execute(Form);
            }
            finally
            {
                // Closes the progress dialog on every path, including a rethrown exception.
                if (progressDialog != null)
                {
                    progressDialog.Close();
                }
            }

            SPWriteLog.Instance.Debug("End");
        }
    }
}
