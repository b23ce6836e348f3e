/*
 * Base class for plugin commands. Execute runs a command only when the requested CommandType
 * equals the ExecuteCommandType that a subclass set. It then calls the subclass's CheckCommandArgs
 * and ExecuteCommand in that order inside one try block. The shared Check helpers test a
 * RequestParam against application settings and throw SPControlException carrying a numeric error
 * code. Execute turns any exception into ResultParam.ErrorCode and a false return, and shows an
 * error dialog unless the code is in its silent list or a subclass overrides ShowErrorMessage.
 * Callers read the outcome through GetResultParam after Execute.
 */
using System;

using TORVIDEX.SharePointPlugin.SPAccessLib;
using TORVIDEX.SharePointPlugin.SPPlugin.PluginException;
using TORVIDEX.SharePointPlugin.SPPlugin.UI;
using TORVIDEX.SharePointPlugin.SPStandardLib;

namespace TORVIDEX.SharePointPlugin.SPPlugin.Command
{
    /// <summary>
    /// Each subclass sets ExecuteCommandType in its constructor; a subclass that did not would keep
    /// the enum's default value and match whatever command that value denotes.
    /// </summary>
    internal abstract class AbstractCommandProcess : ICommandProcess
    {
        /// <summary>
        /// 引数チェック
        /// </summary>
        /// <param name="requestParam">リクエストパラメータ</param> 
        abstract protected void CheckCommandArgs(RequestParam requestParam);

        /// <summary>
        /// 実装部
        /// </summary>
        /// <param name="requestParam">リクエストパラメータ</param> 
        abstract protected void ExecuteCommand(RequestParam requestParam);

        /// <summary>
        /// 処理対象のコマンド種別を保持するプロパティ
        /// </summary>
        protected CommandType ExecuteCommandType { get; set; }

        /// <summary>
        /// 関数の成否結果を保持するプロパティ
        /// </summary>
        protected ResultParam ResultParam { get; set; }
        

        /// <summary>
        /// エラーメッセージ画面を表示する
        /// </summary>
        /// <param name="e"></param>
        protected virtual void ShowErrorMessage(System.Exception e)
        {
            SPWriteLog.Instance.Debug("Start");

            // The dialog is modal, so Execute blocks here until the user closes it; the form is
            // disposed explicitly because closing a dialog shown with ShowDialog does not dispose
            // it.
            ErrorMessageForm form = new ErrorMessageForm(e);
            form.ShowDialog();
            form.Dispose();

            SPWriteLog.Instance.Debug("End");
        }

        public ResultParam GetResultParam()
        {
            SPWriteLog.Instance.Debug("Call");

            // The null-conditional keeps this trace from throwing when Execute has not run or the
            // command type did not match, in which case null is logged and returned.
            SPWriteLog.Instance.Trace("ResultParam:" + (ResultParam ?.ToString()));

            return ResultParam;
        }

        /// <summary>
        /// GUID存在チェック
        /// </summary>
        /// <param name="requestParam">リクエストパラメータ</param>
        protected void CheckGuidIsNull(RequestParam requestParam)
        {
            SPWriteLog.Instance.Debug("Start");

            // Only Guid.Empty is rejected, with error 8193; any other value passes whether or not
            // a setting exists for it, which CheckFindGuidFromApplicationSettings tests
            // separately.
            if (requestParam.GUID == Guid.Empty)
            {
                // チェック失敗。例外を返す
                SPWriteLog.Instance.Trace("guid is null.");

                int error = 8193;
                throw new SPControlException(SPControlException.ToErrorMessage(error), error);
            }

            SPWriteLog.Instance.Debug("End");
        }

        /// <summary>
        /// アプリケーション設定内にGUIDの存在チェック
        /// </summary>
        /// <param name="requestParam">リクエストパラメータ</param>
        protected void CheckFindGuidFromApplicationSettings(RequestParam requestParam)
        {
            SPWriteLog.Instance.Debug("Start");

            // Only existence is tested and the setting is discarded; the error code thrown here is
            // one of those Execute returns without showing a dialog.
            if (ApplicationSetting.ControlApplicationSetting.GetFileUploadSetting(requestParam.GUID) == null)
            {
                // チェック失敗。例外を返す
                SPWriteLog.Instance.Trace(requestParam.GUID.ToString() + " is not found.");

                int error = (int)EnumSpException.ファイルアップロード設定_存在しない;
                throw new SPControlException(SPControlException.ToErrorMessage(error), error);
            }

            SPWriteLog.Instance.Debug("End");
        }

        /// <summary>
        /// アプリケーション設定内にログインアカウント設定の存在チェック
        /// </summary>
        /// <param name="requestParam">リクエストパラメータ</param>
        protected void CheckFindAccountInfoFromApplicationSettings(RequestParam requestParam)
        {
            SPWriteLog.Instance.Debug("Start");

            SPAccessLib.SPObject.LoginAccountInformation accountInfo = ApplicationSetting.ControlApplicationSetting.GetAccountInfoSetting(requestParam.GUID);
            // A stored account with an empty SiteUrl counts as missing, the same as no account at
            // all, and both give 8202.
            if (accountInfo == null || string.IsNullOrEmpty(accountInfo.SiteUrl))
            {
                // チェック失敗。例外を返す
                SPWriteLog.Instance.Trace("Information of login account is not found.");

                int error = 8202;
                throw new SPControlException(SPControlException.ToErrorMessage(error), error);
            }

            SPWriteLog.Instance.Debug("End");
        }

        /// <summary>
        /// アプリケーション設定内にアップロード先情報の存在チェック
        /// </summary>
        /// <param name="requestParam">リクエストパラメータ</param>
        protected void CheckFindFileUploadURLFromApplicationSettings(RequestParam requestParam)
        {
            SPWriteLog.Instance.Debug("Start");

            FileUpload.FileUploadSetting setting = ApplicationSetting.ControlApplicationSetting.GetFileUploadSetting(requestParam.GUID);
            // Any of three conditions fails with 8197: no setting, no selected tree node, or a
            // node with an empty URL; short-circuit evaluation keeps each later test from
            // dereferencing null.
            if (setting == null ||
                setting.SelectedFileUploadTreeNodeInfo == null ||
                string.IsNullOrEmpty(setting.SelectedFileUploadTreeNodeInfo.URL))
            {
                // チェック失敗。例外を返す
                SPWriteLog.Instance.Trace("Setting of file uploading is not found.");

                int error = 8197;
                throw new SPControlException(SPControlException.ToErrorMessage(error), error);
            }

            SPWriteLog.Instance.Debug("End");
        }

        protected void CheckUploadFileListPathIsNullOrEmpty(RequestParam requestParam)
        {
            SPWriteLog.Instance.Debug("Start");

            // Uses the same code, 8197, as CheckFindFileUploadURLFromApplicationSettings.
            if (string.IsNullOrEmpty(requestParam.FileListPath))
            {
                // チェック失敗。例外を返す
                SPWriteLog.Instance.Trace("uploadfilelistpath is null or empty.");

                int error = 8197;
                throw new SPControlException(SPControlException.ToErrorMessage(error), error);
            }

            SPWriteLog.Instance.Debug("End");
        }

    public void CheckSiteURLIsNullOrEmpty(RequestParam requestParam)
    {
        SPWriteLog.Instance.Debug("Start");

        // AccountInfo is dereferenced without a null check, so a null AccountInfo raises
        // NullReferenceException, which Execute records as SPAC_ERROR_UNKNOWN rather than 8207.
        if (string.IsNullOrEmpty(requestParam.AccountInfo.SiteUrl))
        {
            // チェック失敗。例外を返す
            SPWriteLog.Instance.Trace("sharepoint site url is null or empty.");

            int error = 8207;
            throw new SPControlException(SPControlException.ToErrorMessage(error), error);
        }

        SPWriteLog.Instance.Debug("End");
    }

    public bool Execute(CommandType commandType, RequestParam requestParam)
        {
            bool ret = true;

            // Cleared on every call, so a non-matching command type returns true and leaves
            // GetResultParam returning null.
            ResultParam = null;

            if (this.ExecuteCommandType == commandType)
            {
                SPWriteLog.Instance.Info("Start");

                SPWriteLog.Instance.Info("CommandType : " + commandType);
                SPWriteLog.Instance.Debug("RequestParam:" + requestParam);

                // A fresh ResultParam exists before the subclass runs so the catch block always
                // has an object to set ErrorCode on; ExecuteCommand may replace it, and the
                // ErrorCode = 0 that follows then lands on the replacement.
                ResultParam = new ResultParam();
                try
                {
                    // Checks run first; an exception from any check skips ExecuteCommand entirely.
                    CheckCommandArgs(requestParam);
                    ExecuteCommand(requestParam);
                    ResultParam.ErrorCode = 0;
                }
                catch (Exception e)
                {
                    SPWriteLog.Instance.Error(e);
                    ret = false;

                    // Exact type comparison: an exception whose type derives from
                    // SPControlException or SPAccessLibException does not match either branch and
                    // gets SPAC_ERROR_UNKNOWN.
                    if (e.GetType() == typeof(SPControlException))
                    {
                        SPControlException controlException =
                            (SPControlException)e;

                        ResultParam.ErrorCode = controlException.ErrorCode;
                        // For these four codes the method returns false at once: no window handle
                        // is set and no dialog is shown, the exception is logged a second time,
                        // and the finally block still writes its log lines.
                        if (controlException.ErrorCode == 8206 ||
                            controlException.ErrorCode == 8196 ||
                            controlException.ErrorCode == (int)EnumSpException.ファイルアップロード設定_存在しない ||
                            controlException.ErrorCode == 8208)
                        {
                            // これらのエラーではエラーメッセージを表示せずにreturnする
                            SPWriteLog.Instance.Error(e);

                            SPWriteLog.Instance.Debug("End");

                            return ret;
                        }
                    }
                    else if (e.GetType() == typeof(SPAccessLibException))
                    {
                        SPAccessLibException accessLibException =
                            (SPAccessLibException)e;

                        ResultParam.ErrorCode = accessLibException.ErrorCode;
                    }
                    else
                    {
                        ResultParam.ErrorCode = SPAccessLibException.SPAC_ERROR_UNKNOWN;
                    }

                    //フォーカス脱落対策
                    TORVIDEX.SharePointPlugin.SPPlugin.BringToFrontAndActivate.SetWindowHandle(requestParam.WindowHandle);

                    // The window handle from the request has just been registered; this virtual
                    // hook is what subclasses override to suppress the dialog, and the error code
                    // is already stored either way.
                    ShowErrorMessage(e);
                }
                finally
                {
                    SPWriteLog.Instance.Debug("ret:" + ret);

                    SPWriteLog.Instance.Info("End");
                }
            }

            // True when the command type did not match, or when the checks and the command
            // finished without an exception.
            return ret;
        }
    }
}
