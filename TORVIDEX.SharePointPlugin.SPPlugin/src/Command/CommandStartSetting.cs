/*
 * Opens the settings wizard for a GUID and, for the upload wizard type, returns the resulting
 * folder path. After the GUID and its file-upload setting are checked, the window handle is
 * registered and the modal SettingWizardForm runs until closed. Only then is the path read, so it
 * reflects what the wizard saved.
 */
using TORVIDEX.SharePointPlugin.SPPlugin.ApplicationSetting;
using TORVIDEX.SharePointPlugin.SPPlugin.UI;
using TORVIDEX.SharePointPlugin.SPAccessLib;
using TORVIDEX.SharePointPlugin.SPStandardLib;

namespace TORVIDEX.SharePointPlugin.SPPlugin.Command
{
    internal class CommandStartSetting : AbstractCommandProcess
    {
        public CommandStartSetting()
        {
            SPWriteLog.Instance.Debug("Start");

            this.ExecuteCommandType = CommandType.StartSetting;

            SPWriteLog.Instance.Debug("End");
        }

        /// <summary>
        /// Unlike the account and path commands, this class keeps the base ShowErrorMessage, so
        /// check failures other than Execute's silent codes show a dialog.
        /// </summary>
        protected override void CheckCommandArgs(RequestParam requestParam)
        {
            SPWriteLog.Instance.Debug("Start");

            CheckGuidIsNull(requestParam);
            CheckFindGuidFromApplicationSettings(requestParam);

            SPWriteLog.Instance.Debug("End");
        }

        protected override void ExecuteCommand(RequestParam requestParam)
        {
            SPWriteLog.Instance.Debug("Start");

            var type = requestParam.InitializeWizardPanelType;
            var guid = requestParam.GUID;

            //フォーカス脱落対策
            BringToFrontAndActivate.SetWindowHandle(requestParam.WindowHandle);

            SettingWizardForm form = new SettingWizardForm(guid, type);
            form.ShowDialog();
            form.Dispose();

            // Other wizard types, or an empty path, leave Execute's default ResultParam in place
            // with no path.
            if (type == ChangeWizardDisplay.WizardType.Upload)
            {
                var path = ControlApplicationSetting.GetFileUploadFolderFullPath(guid);
                if (!string.IsNullOrEmpty(path))
                {
                    ResultParam = new ResultParam(path);
                }
            }
            SPWriteLog.Instance.Debug("End");
        }
    }
}
