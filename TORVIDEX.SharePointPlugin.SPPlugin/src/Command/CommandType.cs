namespace TORVIDEX.SharePointPlugin.SPPlugin.Command
{
    /// <summary>
    /// Commands the host entry points send through ControlCommandProcess.
    /// </summary>
    internal enum CommandType
    {
        IsExecutable,
        SetLanguageID,
        CreateGuid,
        DeleteGuid,
        CopyGuid,
        StartSetting,
        UploadFile,
        GetAccountInfo,
        SetAccountInfo,
        GetSendFolderPath
    }

    /// <summary>
    /// One command: runs when asked for its own type and keeps the result of its last run.
    /// </summary>
    internal interface ICommandProcess
    {
        bool Execute(CommandType commandType, RequestParam requestParam);

        ResultParam GetResultParam();
    }
}
