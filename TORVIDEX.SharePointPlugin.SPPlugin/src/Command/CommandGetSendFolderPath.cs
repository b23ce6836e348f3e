/*
 * Looks up the full upload folder path for a GUID and returns it in ResultParam. It validates the
 * GUID and its file-upload setting the same way as CommandGetAccountInfo, and likewise shows no
 * error dialog.
 */
using TORVIDEX.SharePointPlugin.SPPlugin.ApplicationSetting;
using TORVIDEX.SharePointPlugin.SPAccessLib;
using TORVIDEX.SharePointPlugin.SPStandardLib;

namespace TORVIDEX.SharePointPlugin.SPPlugin.Command
{
    internal class CommandGetSendFolderPath : AbstractCommandProcess
    {
        public CommandGetSendFolderPath()
        {
            SPWriteLog.Instance.Debug("Start");

            this.ExecuteCommandType = CommandType.GetSendFolderPath;

            SPWriteLog.Instance.Debug("End");
        }

        protected override void CheckCommandArgs(RequestParam requestParam)
        {
            SPWriteLog.Instance.Debug("Start");

            CheckGuidIsNull(requestParam);
            CheckFindGuidFromApplicationSettings(requestParam);

            SPWriteLog.Instance.Debug("End");
        }
        /// <summary>
        /// Dialog suppressed; errors surface only through the return value, ResultParam.ErrorCode
        /// and the log.
        /// </summary>
        protected override void ShowErrorMessage(System.Exception e)
        {
            SPWriteLog.Instance.Debug("Start");

            // ライブラリ側でエラーメッセージの表示を行っているため、ここではメッセージを表示しない

            SPWriteLog.Instance.Debug("End");
        }
        protected override void ExecuteCommand(RequestParam requestParam)
        {
            SPWriteLog.Instance.Debug("Start");

            var path = ControlApplicationSetting.GetFileUploadFolderFullPath(requestParam.GUID);
            // When the path is null, the empty ResultParam Execute created stays in place and gets
            // ErrorCode 0, so the caller sees success without a path.
            if (path != null)
            {
                ResultParam = new ResultParam(path);
            }

            SPWriteLog.Instance.Debug("End");
        }
    }
}
