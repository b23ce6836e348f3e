/*
 * Handles the CreateGuid request by creating a new file upload setting and returning its GUID
 * through ResultParam. If the creation throws, the base Execute turns the exception into an error
 * code and shows the error dialog.
 */
using TORVIDEX.SharePointPlugin.SPPlugin.ApplicationSetting;
using TORVIDEX.SharePointPlugin.SPAccessLib;
using TORVIDEX.SharePointPlugin.SPStandardLib;

namespace TORVIDEX.SharePointPlugin.SPPlugin.Command
{
    internal class CommandCreateGuid : AbstractCommandProcess
    {
        public CommandCreateGuid()
        {
            SPWriteLog.Instance.Debug("Start");

            // Takes no arguments. The new setting's GUID is returned in ResultParam.
            this.ExecuteCommandType = CommandType.CreateGuid;

            SPWriteLog.Instance.Debug("End");
        }

        /// <summary>
        /// Nothing is checked, so every request of this type goes straight to the creation step.
        /// </summary>
        protected override void CheckCommandArgs(RequestParam requestParam)
        {
            SPWriteLog.Instance.Debug("Start");


            SPWriteLog.Instance.Debug("End");
        }

        protected override void ExecuteCommand(RequestParam requestParam)
        {
            SPWriteLog.Instance.Debug("Start");

            var guid = ControlApplicationSetting.CreateFileUploadSetting();
            this.ResultParam = new ResultParam(guid);

            SPWriteLog.Instance.Debug("End");
        }
    }
}
