/*
 * Reports whether an upload can run now. No arguments are checked; a parameterless
 * ControlFileUpload is asked IsExecutable, and a false answer becomes error 8206. Execute treats
 * that code as silent, so the caller gets false with 8206 in ResultParam.
 */
using TORVIDEX.SharePointPlugin.SPPlugin.FileUpload;
using TORVIDEX.SharePointPlugin.SPPlugin.PluginException;
using TORVIDEX.SharePointPlugin.SPAccessLib;
using TORVIDEX.SharePointPlugin.SPStandardLib;

namespace TORVIDEX.SharePointPlugin.SPPlugin.Command
{
    internal class CommandIsExecutable : AbstractCommandProcess
    {
        public CommandIsExecutable()
        {
            SPWriteLog.Instance.Debug("Start");

            this.ExecuteCommandType = CommandType.IsExecutable;

            SPWriteLog.Instance.Debug("End");
        }

        /// <summary>
        /// Nothing is checked, so any RequestParam, including one with an empty GUID, reaches
        /// ExecuteCommand.
        /// </summary>
        protected override void CheckCommandArgs(RequestParam requestParam)
        {
            SPWriteLog.Instance.Debug("Start");

            SPWriteLog.Instance.Debug("End");
        }
        
        /// <summary>
        /// Empty override; 8206 is already handled silently by Execute, so this only affects other
        /// exceptions, which are then logged but not shown.
        /// </summary>
        protected override void ShowErrorMessage(System.Exception e)
        {
            SPWriteLog.Instance.Debug("Start");

            SPWriteLog.Instance.Debug("End");
        }
        
        protected override void ExecuteCommand(RequestParam requestParam)
        {
            SPWriteLog.Instance.Debug("Start");

            ControlFileUpload control = new ControlFileUpload();
            if (!control.IsExecutable())
            {
                // 実行不可。例外を返す
            
                int error = 8206;
                throw new SPControlException(SPControlException.ToErrorMessage(error), error);
            }
            
            SPWriteLog.Instance.Debug("End");
        }
    }
}
