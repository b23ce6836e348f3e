/*
 * Returns the stored login account information for a GUID. The checks require a non-empty GUID
 * that has a file-upload setting, then ExecuteCommand wraps whatever GetAccountInfoSetting returns
 * in ResultParam.
 */
using TORVIDEX.SharePointPlugin.SPPlugin.ApplicationSetting;
using TORVIDEX.SharePointPlugin.SPAccessLib;
using TORVIDEX.SharePointPlugin.SPStandardLib;

namespace TORVIDEX.SharePointPlugin.SPPlugin.Command
{
    internal class CommandGetAccountInfo : AbstractCommandProcess
    {
        public CommandGetAccountInfo()
        {
            SPWriteLog.Instance.Debug("Start");

            this.ExecuteCommandType = CommandType.GetAccountInfo;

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
        /// Overridden to show nothing, so failures reach the caller only through the false return,
        /// ResultParam.ErrorCode and the log.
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

            // Not null-checked: if no account info is stored, ResultParam is built from whatever
            // GetAccountInfoSetting returns and the call still reports success.
            SPAccessLib.SPObject.LoginAccountInformation logininfo = ControlApplicationSetting.GetAccountInfoSetting(requestParam.GUID);
            this.ResultParam = new ResultParam(logininfo);

            SPWriteLog.Instance.Debug("End");
        }
    }
}
