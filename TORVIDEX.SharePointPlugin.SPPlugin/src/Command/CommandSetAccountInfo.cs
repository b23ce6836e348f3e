/*
 * Stores login account information for a GUID. The checks require a non-empty GUID, an existing
 * file-upload setting, and a non-empty site URL in the request. The URL is then converted by
 * SPPluginDefine.ToEnableSharePointSiteURL and the account info is saved with
 * SetAccountInfoSetting.
 */
using TORVIDEX.SharePointPlugin.SPPlugin.ApplicationSetting;
using TORVIDEX.SharePointPlugin.SPAccessLib;
using TORVIDEX.SharePointPlugin.SPStandardLib;

namespace TORVIDEX.SharePointPlugin.SPPlugin.Command
{
    internal class CommandSetAccountInfo : AbstractCommandProcess
    {
        public CommandSetAccountInfo()
        {
            SPWriteLog.Instance.Debug("Start");

            this.ExecuteCommandType = CommandType.SetAccountInfo;

            SPWriteLog.Instance.Debug("End");
        }

        protected override void CheckCommandArgs(RequestParam requestParam)
        {
            SPWriteLog.Instance.Debug("Start");

            CheckGuidIsNull(requestParam);
            CheckFindGuidFromApplicationSettings(requestParam);

            //サイトURLがNull or 空文字のチェック
            CheckSiteURLIsNullOrEmpty(requestParam);

            SPWriteLog.Instance.Debug("End");
        }

        /// <summary>
        /// No dialog for this command; failures reach the caller as a false return plus
        /// ResultParam.ErrorCode.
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

            var loginInfo = requestParam.AccountInfo;
            // SiteUrl is rewritten before saving, so the stored value is the converted URL, which
            // may differ from the one the caller sent.
            loginInfo.SiteUrl = SPPluginDefine.ToEnableSharePointSiteURL(loginInfo.SiteUrl);

            ControlApplicationSetting.SetAccountInfoSetting(requestParam.GUID, loginInfo);

            SPWriteLog.Instance.Debug("End");
        }
    }
}
