/*
 * Copies a file-upload setting. Only a non-empty request GUID is checked; CopyFileUploadSetting
 * then returns a GUID that replaces Execute's placeholder ResultParam, and Execute sets its
 * ErrorCode to 0.
 */
using TORVIDEX.SharePointPlugin.SPPlugin.ApplicationSetting;
using TORVIDEX.SharePointPlugin.SPAccessLib;
using TORVIDEX.SharePointPlugin.SPStandardLib;

namespace TORVIDEX.SharePointPlugin.SPPlugin.Command
{
    internal class CommandCopySetting : AbstractCommandProcess
    {
        public CommandCopySetting()
        {
            SPWriteLog.Instance.Debug("Start");

            this.ExecuteCommandType = CommandType.CopyGuid;

            SPWriteLog.Instance.Debug("End");
        }

        protected override void CheckCommandArgs(RequestParam requestParam)
        {
            SPWriteLog.Instance.Debug("Start");

            CheckGuidIsNull(requestParam);

            SPWriteLog.Instance.Debug("End");
        }

        protected override void ExecuteCommand(RequestParam requestParam)
        {
            SPWriteLog.Instance.Debug("Start");

            // Any exception from the copy is caught by Execute and shown in the base error dialog,
            // since this class keeps the default ShowErrorMessage.
            var guid = ControlApplicationSetting.CopyFileUploadSetting(requestParam.GUID);
            this.ResultParam = new ResultParam(guid);

            SPWriteLog.Instance.Debug("End");
        }
    }
}
