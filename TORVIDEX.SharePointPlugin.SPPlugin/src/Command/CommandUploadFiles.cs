/*
 * Uploads the files named by the request's file list to the location held in the GUID's
 * file-upload setting. CheckCommandArgs runs five checks in order: non-empty GUID, existing
 * setting, non-empty FileListPath, stored account info with a site URL, and a selected upload URL.
 * The first check that fails decides the error code. ExecuteCommand registers the window handle,
 * builds a ControlFileUpload from the GUID, the list path and the IsFileDelete flag, and uploads
 * only if IsExecutable allows it.
 */
using TORVIDEX.SharePointPlugin.SPPlugin.FileUpload;
using TORVIDEX.SharePointPlugin.SPPlugin.PluginException;
using TORVIDEX.SharePointPlugin.SPPlugin.UI;
using TORVIDEX.SharePointPlugin.SPAccessLib;
using TORVIDEX.SharePointPlugin.SPStandardLib;

namespace TORVIDEX.SharePointPlugin.SPPlugin.Command
{
    internal class CommandUploadFiles : AbstractCommandProcess
    {
        public CommandUploadFiles()
        {
            SPWriteLog.Instance.Debug("Start");

            this.ExecuteCommandType = CommandType.UploadFile;

            SPWriteLog.Instance.Debug("End");
        }

        protected override void CheckCommandArgs(RequestParam requestParam)
        {
            SPWriteLog.Instance.Debug("Start");

            CheckGuidIsNull(requestParam);
            CheckFindGuidFromApplicationSettings(requestParam);

            //uploadfilelistpathがnull or emptyのチェック
            CheckUploadFileListPathIsNullOrEmpty(requestParam);

            CheckFindAccountInfoFromApplicationSettings(requestParam);
            CheckFindFileUploadURLFromApplicationSettings(requestParam);

            SPWriteLog.Instance.Debug("End");
        }
        
        protected override void ExecuteCommand(RequestParam requestParam)
        {
            SPWriteLog.Instance.Debug("Start");

            //フォーカス脱落対策
            BringToFrontAndActivate.SetWindowHandle(requestParam.WindowHandle);

            //VBAの第四引数（isFileDelete）を渡す
            ControlFileUpload control = new ControlFileUpload(
                requestParam.GUID,
                requestParam.FileListPath,
                requestParam.IsFileDelete);

            if (control.IsExecutable())
            {
                // 実行可能
                // ファイルアップロード要求を実施
                control.ExecuteFileUplaod();
            }
            else
            {
                // 実行不可。例外を返す

                int error = 8206;
                // 8206 is one of the codes Execute returns silently, so a blocked upload gives
                // false without a dialog, while other errors use the base dialog.
                throw new SPControlException(SPControlException.ToErrorMessage(error), error);
            }

            SPWriteLog.Instance.Debug("End");
        }
    }
}
