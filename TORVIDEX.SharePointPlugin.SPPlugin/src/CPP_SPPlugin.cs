/*
 * Implements the second COM plugin interface by turning each call into a ControlCommandProcess
 * command, run with a RequestParam built from the setting id and, where needed, the owner window
 * or account data. Results are read back from ControlCommandProcess.ResultParam, a class-level
 * value shared with other callers, so each method reads it directly after its own Execute call.
 * When a command fails, CheckGuidNotFoundErrorCode maps one error code to
 * COT_GuidNotFoundException; otherwise a method-specific exception is thrown. Win32Exception is
 * converted to COT_Win32Exception. SetAccountInfo is the only method that turns exceptions into
 * return codes.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using TORVIDEX.SharePointPlugin.SPPlugin.ApplicationSetting;
using TORVIDEX.SharePointPlugin.SPPlugin.FileUpload;
using TORVIDEX.SharePointPlugin.SPPlugin.Command;
using TORVIDEX.SharePointPlugin.SPAccessLib;
using TORVIDEX.SharePointPlugin.SPAccessLib.SPObject;
using TORVIDEX.SharePointPlugin.SPStandardLib;
using TORVIDEX.SharePointPlugin.SPPlugin.ChangeWizardDisplay;
using TORVIDEX.SharePointPlugin.SPPlugin.PluginException;

namespace TORVIDEX.SharePointPlugin.SPPlugin
{
    [ClassInterface(ClassInterfaceType.None), ComVisible(true), ProgId("SPPlugin.CPP_SPPlugin"),
    Guid("7E3AA2CD-1FB1-4094-9BBB-001EC2802317")]
    public class CPP_SPPlugin : ICPPPlugin
    {
        /// <summary>
        /// Settings, log and .loc are loaded only by a COT object's first Connect. A Connect and
        /// Disconnect pair loads them when no COT object is connected and changes nothing otherwise.
        /// </summary>
        public CPP_SPPlugin()
        {
            SPWriteLog.Instance.Debug("Start");
            COT_SPPlugin cot = new COT_SPPlugin();
            cot.Connect();
            cot.Disconnect();
            SPWriteLog.Instance.Debug("End");
        }

        /// <summary>
        /// A null resultParam or any other error code returns without throwing, and the caller then
        /// throws its own exception.
        /// </summary>
        private void CheckGuidNotFoundErrorCode(ResultParam resultParam)
        {
            if (null != resultParam)
            {
                int error_code = resultParam.ErrorCode;
                SPWriteLog.Instance.Trace("error_code:" + error_code.ToString());
                if (error_code == (int)EnumSpException.ファイルアップロード設定_存在しない)
                {
                    throw new COT_GuidNotFoundException();
                }
            }
        }

        public int ShowFolderSelectDialog(Guid id, IntPtr hWindow, ref String selectedFolderPath)
        {
            int ret = COT_Status.S_OK;
            bool resultControlCommandProcess = false;
            SPWriteLog.Instance.Info("Start");

            try
            {
                // Runs StartSetting with the Upload wizard type and the caller's window handle; a
                // false result means the command failed.
                resultControlCommandProcess = ControlCommandProcess.Execute(CommandType.StartSetting,
                             new RequestParam(id, ChangeWizardDisplay.WizardType.Upload, hWindow));

                if (false == resultControlCommandProcess)
                {
                    CheckGuidNotFoundErrorCode(ControlCommandProcess.ResultParam);
                    throw new CPP_ShowFolderSelectException();
                }

                // If no result or an empty path comes back, selectedFolderPath keeps the caller's
                // value and the method still returns S_OK.
                if (null != ControlCommandProcess.ResultParam && !string.IsNullOrEmpty(ControlCommandProcess.ResultParam.SelectFolderPath))
                {
                    selectedFolderPath = ControlCommandProcess.ResultParam.SelectFolderPath;
                    SPWriteLog.Instance.Trace("full path of selected folder:" + selectedFolderPath);
                }

            }
            catch (Win32Exception expWin32)
            {
                // Only Win32Exception is converted here; the plugin exceptions thrown inside the
                // try pass through this catch unchanged.
                throw new COT_Win32Exception();
            }
            finally
            {
                // Logs whether the command succeeded, even when an exception is leaving the
                // method.
                SPWriteLog.Instance.Trace(true == resultControlCommandProcess ? "return true" : "return false");
                SPWriteLog.Instance.Info("End");
            }
            return ret;
        }

        public int ShowFilePropetyDialog(Guid id, IntPtr hWindow)
        {
            int ret = COT_Status.S_OK;
            bool resultControlCommandProcess = false;
            SPWriteLog.Instance.Info("Start");

            try
            {
                // Follows the same flow as ShowFolderSelectDialog but with the Checkin wizard
                // type, and nothing is read from the result.
                resultControlCommandProcess = ControlCommandProcess.Execute(CommandType.StartSetting,
                             new RequestParam(id, ChangeWizardDisplay.WizardType.Checkin, hWindow));

                if (false == resultControlCommandProcess)
                {
                    CheckGuidNotFoundErrorCode(ControlCommandProcess.ResultParam);
                    throw new CPP_ShowFilePropetyException();
                }

            }
            catch (Win32Exception expWin32)
            {
                throw new COT_Win32Exception();
            }
            finally
            {
                SPWriteLog.Instance.Trace(true == resultControlCommandProcess ? "return true" : "return false");
                SPWriteLog.Instance.Info("End");
            }
            return ret;
        }

        public int GetAccountInfo(Guid id, ref string url, ref string user, ref string password, ref string domain)
        {
            int ret = COT_Status.S_OK;
            bool resultControlCommandProcess = false;
            SPWriteLog.Instance.Info("Start");

            try
            {
                resultControlCommandProcess = ControlCommandProcess.Execute(CommandType.GetAccountInfo, new RequestParam(id));

                if (false == resultControlCommandProcess)
                {
                    CheckGuidNotFoundErrorCode(ControlCommandProcess.ResultParam);
                    throw new CPP_GetAccountInfoException();
                }

                // If no result object comes back, the ref arguments are left untouched and S_OK is
                // returned; a result without account data is treated as a failure instead.
                if (null != ControlCommandProcess.ResultParam)
                {
                    LoginAccountInformation accountInfo = ControlCommandProcess.ResultParam.AccountInfo;

                    if (null != accountInfo)
                    {
                        url = accountInfo.SiteUrl;
                        user = accountInfo.UserName;
                        password = accountInfo.Password;
                        domain = accountInfo.Domain;

                        SPWriteLog.Instance.Trace("accountInfo:" + accountInfo.ToString());
                    }
                    else
                    {
                        throw new CPP_GetAccountInfoException();
                    }
                }

            }
            catch (Win32Exception expWin32)
            {
                throw new COT_Win32Exception();
            }
            finally
            {
                SPWriteLog.Instance.Trace(true == resultControlCommandProcess ? "return true" : "return false");
                SPWriteLog.Instance.Info("End");
            }
            return ret;
        }

        public int SetAccountInfo(Guid id, string url, string user, string password, string domain)
        {
            int ret = COT_Status.S_OK;
            bool resultControlCommandProcess = false;
            SPWriteLog.Instance.Info("Start");

            try
            {
                // The inner handler converts Win32Exception so that the outer handlers can turn it
                // into a return code.
                try
                {
                    // The authentication method is always NON; the caller has no way to pass one.
                    LoginAccountInformation accountInfo = new LoginAccountInformation(url, user, password, domain,
                                                         LoginAccountInformation.AuthenticationMethod.NON);

                    resultControlCommandProcess = ControlCommandProcess.Execute(CommandType.SetAccountInfo,
                                      new RequestParam(id, accountInfo));

                    if (false == resultControlCommandProcess)
                    {
                        CheckGuidNotFoundErrorCode(ControlCommandProcess.ResultParam);
                        throw new CPP_SetAccountInfoException();
                    }
                }
                catch (Win32Exception expWin32)
                {
                    throw new COT_Win32Exception();
                }
            }
            catch (COT_Win32Exception exp)
            {
                // Unlike the other methods, this one returns the exception's Result code instead
                // of throwing. COT_GuidNotFoundException from CheckGuidNotFoundErrorCode is not
                // caught here and still propagates.
                ret = exp.Result;
            }
            catch (CPP_SetAccountInfoException exp)
            {
                ret = exp.Result;
            }
            finally
            {
                SPWriteLog.Instance.Trace(true == resultControlCommandProcess ? "return true" : "return false");
                SPWriteLog.Instance.Info("End");
            }
            return ret;
        }

        public int GetSendFolderFullPath(Guid id, ref string selectedFolderPath)
        {
            int ret = COT_Status.S_OK;
            bool resultControlCommandProcess = false;
            SPWriteLog.Instance.Info("Start");

            try
            {
                resultControlCommandProcess = ControlCommandProcess.Execute(CommandType.GetSendFolderPath, new RequestParam(id));

                if (false == resultControlCommandProcess)
                {
                    CheckGuidNotFoundErrorCode(ControlCommandProcess.ResultParam);
                    throw new CPP_GetSendFolderFullPathException();
                }

                // An empty path is accepted and returned here, while a null path or a missing
                // result counts as a failure; ShowFolderSelectDialog instead skips empty paths
                // without failing.
                if (null != ControlCommandProcess.ResultParam && null != ControlCommandProcess.ResultParam.SelectFolderPath)
                {
                    selectedFolderPath = ControlCommandProcess.ResultParam.SelectFolderPath;
                    SPWriteLog.Instance.Trace("full path of selected folder:" + selectedFolderPath);
                }
                else
                {
                    throw new CPP_GetSendFolderFullPathException();
                }

            }
            catch (Win32Exception expWin32)
            {
                throw new COT_Win32Exception();
            }
            finally
            {
                SPWriteLog.Instance.Trace(true == resultControlCommandProcess ? "return true" : "return false");
                SPWriteLog.Instance.Info("End");
            }
            return ret;
        }

    }
}
