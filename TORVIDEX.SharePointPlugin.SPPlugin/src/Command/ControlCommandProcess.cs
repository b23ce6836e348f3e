using System.Collections.Generic;

using TORVIDEX.SharePointPlugin.SPAccessLib;

namespace TORVIDEX.SharePointPlugin.SPPlugin.Command
{
    /// <summary>
    /// Runs the host's commands: one instance of each command for the process, chosen by type.
    /// ResultParam is the result of the command that ran last (null before any run).
    /// </summary>
    internal static class ControlCommandProcess
    {
        private static readonly Dictionary<CommandType, ICommandProcess> CommandList = new Dictionary<CommandType, ICommandProcess>
        {
            { CommandType.IsExecutable, new CommandIsExecutable() },
            { CommandType.SetLanguageID, new CommandSetLanguageID() },
            { CommandType.CreateGuid, new CommandCreateGuid() },
            { CommandType.DeleteGuid, new CommandDeleteGuid() },
            { CommandType.CopyGuid, new CommandCopySetting() },
            { CommandType.StartSetting, new CommandStartSetting() },
            { CommandType.UploadFile, new CommandUploadFiles() },
            { CommandType.GetAccountInfo, new CommandGetAccountInfo() },
            { CommandType.SetAccountInfo, new CommandSetAccountInfo() },
            { CommandType.GetSendFolderPath, new CommandGetSendFolderPath() },
        };

        private static ICommandProcess LastCommand { get; set; }

        public static ResultParam ResultParam
        {
            get { return LastCommand != null ? LastCommand.GetResultParam() : null; }
        }

        /// <summary>
        /// false when the command failed; its error code is then in ResultParam.
        /// </summary>
        public static bool Execute(CommandType commandType, RequestParam requestParam)
        {
            SPWriteLog.Instance.Debug("Start");

            LastCommand = CommandList[commandType];
            bool ret = LastCommand.Execute(commandType, requestParam);

            SPWriteLog.Instance.Debug("End");
            return ret;
        }
    }
}
