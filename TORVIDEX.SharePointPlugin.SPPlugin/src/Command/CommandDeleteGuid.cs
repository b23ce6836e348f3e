/*
 * Handles the DeleteGuid request. Once its argument checks confirm that the GUID is not empty and
 * has a stored file upload setting, the command deletes that setting. Nothing is put in
 * ResultParam, so the caller gets only the error code, which is 0 on success.
 */
using TORVIDEX.SharePointPlugin.SPPlugin.ApplicationSetting;
using TORVIDEX.SharePointPlugin.SPAccessLib;
using TORVIDEX.SharePointPlugin.SPStandardLib;

namespace TORVIDEX.SharePointPlugin.SPPlugin.Command
{
    internal class CommandDeleteGuid : AbstractCommandProcess
    {
        public CommandDeleteGuid()
        {
            SPWriteLog.Instance.Debug("Start");

            this.ExecuteCommandType = CommandType.DeleteGuid;

            SPWriteLog.Instance.Debug("End");
        }

        protected override void CheckCommandArgs(RequestParam requestParam)
        {
            SPWriteLog.Instance.Debug("Start");

            CheckGuidIsNull(requestParam);
            // Deleting needs the GUID to exist. If it does not, error 8195 is returned without a
            // dialog.
            CheckFindGuidFromApplicationSettings(requestParam);

            SPWriteLog.Instance.Debug("End");
        }

        protected override void ExecuteCommand(RequestParam requestParam)
        {
            SPWriteLog.Instance.Debug("Start");

            // This runs only after both checks pass, so the GUID named here had an existing
            // setting when it was checked.
            ControlApplicationSetting.DeleteFileUploadSetting(requestParam.GUID);

            SPWriteLog.Instance.Debug("End");
        }
    }
}
