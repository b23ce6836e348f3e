/*
 * Switches the plugin's locale: the request's LanguageID is cast to int, mapped through
 * TorvidexLoc.GetStandardLCID and applied with SetLocaleID.
 */
using TORVIDEX.SharePointPlugin.SPAccessLib;
using TORVIDEX.SharePointPlugin.SPStandardLib;

namespace TORVIDEX.SharePointPlugin.SPPlugin.Command
{
    /// <summary>
    /// 言語設定
    /// </summary>
    internal class CommandSetLanguageID : AbstractCommandProcess
    {
        public CommandSetLanguageID()
        {
            SPWriteLog.Instance.Debug("Start");

            this.ExecuteCommandType = CommandType.SetLanguageID;

            SPWriteLog.Instance.Debug("End");
        }
        
        /// <summary>
        /// No arguments are validated, so any LanguageID value goes straight to the mapping.
        /// </summary>
        protected override void CheckCommandArgs(RequestParam requestParam)
        {
            SPWriteLog.Instance.Debug("Start");

            SPWriteLog.Instance.Debug("End");
        }

        /// <summary>
        /// No dialog is shown even if setting the locale throws; the failure appears only in the
        /// return value, ErrorCode and the log.
        /// </summary>
        protected override void ShowErrorMessage(System.Exception e)
        {
            SPWriteLog.Instance.Debug("Start");

            SPWriteLog.Instance.Debug("End");
        }

        protected override void ExecuteCommand(RequestParam requestParam)
        {
            SPWriteLog.Instance.Debug("Start");

            TorvidexLoc.Instance.SetLocaleID(TorvidexLoc.GetStandardLCID((int)requestParam.LanguageID));

            SPWriteLog.Instance.Debug("End");
        }
    }
}
