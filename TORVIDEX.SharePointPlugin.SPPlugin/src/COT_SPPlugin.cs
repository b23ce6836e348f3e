/*
 * Exposes a COM-visible CaptureOnTouch plugin object that turns each host call into a CommandType
 * plus RequestParam for ControlCommandProcess.Execute. Where a call produces a GUID or an error
 * code, it reads it back from the shared ControlCommandProcess.ResultParam. Two static counters
 * are shared by every instance: one tracks live objects, the other pairs Connect with Disconnect.
 * The first Connect loads application settings, re-enables logging and sets up localization.
 * Settings are saved when the last Disconnect, or the finalizing of the last object, brings the
 * connection count back to zero. Success always returns S_OK; failures reach the host as COT_*
 * exceptions.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.IO;
using TORVIDEX.SharePointPlugin.SPStandardLib;
using TORVIDEX.SharePointPlugin.SPAccessLib;
using TORVIDEX.SharePointPlugin.SPPlugin.PluginException;
using TORVIDEX.SharePointPlugin.SPPlugin.ApplicationSetting;
using TORVIDEX.SharePointPlugin.SPPlugin.ChangeWizardDisplay;
using TORVIDEX.SharePointPlugin.SPPlugin.Command;

namespace TORVIDEX.SharePointPlugin.SPPlugin
{
    /// <summary>
    /// Registered for COM under the ProgId and Guid shown; with ClassInterfaceType.None, COM
    /// callers reach the object only through the ICOTPlugin interface.
    /// </summary>
    [ComVisible(true),
        ClassInterface(ClassInterfaceType.None),
        ProgId("SPPlugin.COT_SPPlugin"),
        Guid("C0EC849B-E59B-4f92-ACA8-47B8B8EE286A")]
    public class COT_SPPlugin : ICOTPlugin 
    { 
        #region プラグインフレーム機能
        //
        // 変数
        //
        private static int _reference_count;    // 参照カウンタ
        /// <summary>
        /// Connect calls not yet matched by Disconnect, shared by all instances; reaching 1
        /// triggers setup in Connect, and returning to 0 triggers a settings save.
        /// </summary>
        private static int _connected_count;    // コネクト回数

        //
        // パブリック関数
        //

        // コンストラクタ
        public COT_SPPlugin()
        {
            // Logging is enabled before anything else so this constructor's own log lines are
            // written; for the first instance this happens before any Connect has called
            // LoadAppSettings.
            LogEnable();
            SPWriteLog.Instance.Debug("Start");

            // Interlocked keeps the count exact, because the finalizer below decrements it on the
            // finalizer thread.
            System.Threading.Interlocked.Increment(ref COT_SPPlugin._reference_count);
            SPWriteLog.Instance.Trace("ReferenceCount + 1:" + COT_SPPlugin._reference_count.ToString());

            SPWriteLog.Instance.Debug("End");
        }
        
        // デストラクタ
        ~COT_SPPlugin()
        {
            SPWriteLog.Instance.Debug("Start");

            // Decremented the same way as in the constructor, so the zero test below sees a
            // consistent value.
            System.Threading.Interlocked.Decrement(ref COT_SPPlugin._reference_count);
            SPWriteLog.Instance.Trace("ReferenceCount - 1:" + COT_SPPlugin._reference_count.ToString());
            SPWriteLog.Instance.Trace("ConnectedCount:" + COT_SPPlugin._connected_count.ToString());
            // Covers objects released without a matching Disconnect: e.g. two Connects and one
            // Disconnect leave the count at 1, so finalizing the last object resets it to 0 and
            // saves the settings here.
            if ( (0 == COT_SPPlugin._reference_count) &&
                 (1 <= COT_SPPlugin._connected_count) ) 
            {
                SPWriteLog.Instance.Trace("ConnectedCount Format & Save ApplicationSettings");
                COT_SPPlugin._connected_count = 0;
                ControlApplicationSetting.SaveAppSetting();
            }

            SPWriteLog.Instance.Debug("End");
        }

        /// <summary>
        /// 出力ログ   
        /// </summary>
        private static void LogEnable()
        {
            // Log出力先
            if (Directory.Exists(ControlApplicationSetting.FolderPath) == false)
            {
                // Created first so that the log path built below points into an existing folder.
                Directory.CreateDirectory(ControlApplicationSetting.FolderPath);
            }

            string domain_name = Environment.UserDomainName;
            string user_name = Environment.UserName;
            string file_name = ControlApplicationSetting.FileName + ".log";

            // The path is FolderPath, a backslash, then FileName with ".log" appended.
            string log_file_path = ControlApplicationSetting.FolderPath + @"\" + file_name;
            SPWriteLog.Instance.EnableWriteLog(log_file_path);
        }
        #endregion

        //
        // プライベート関数
        //
        /// <summary>
        /// LocalSetting初期化
        /// </summary>
        private void LocInitializeSetting()
        {
            // Called only from the first Connect. It maps the current thread culture's LCID
            // through GetStandardLCID, sets that locale, then adds SharePointPlugin.loc from
            // InstallDir as a localization source for later Loc calls.
            SPWriteLog.Instance.Info("Start");
            // 言語マップ
            int lcid = TorvidexLoc.GetStandardLCID(System.Threading.Thread.CurrentThread.CurrentCulture.LCID);
            SPWriteLog.Instance.Trace("LCID:" + lcid.ToString());

            // 言語のセット
            TorvidexLoc.Instance.SetLocaleID(lcid);

            // 言語ファイルの読み込み
            string location = SPPluginDefine.InstallDir + "SharePointPlugin.loc";
            SPWriteLog.Instance.Trace("LocFilePath:" + location);
            TorvidexLoc.Instance.AddLocalizeSrc(location);

            SPWriteLog.Instance.Info("End");

        }

        /// <summary>
        /// 通信パラメータに対するGUIDないエラーチェック
        /// </summary>
        private void CheckGuidNotFoundErrorCode(ResultParam resultParam)
        {
            // A null ResultParam does nothing, leaving the caller to throw its own method-specific
            // exception.
            if (resultParam != null)
            {
                int error_code = resultParam.ErrorCode;
                SPWriteLog.Instance.Trace("error_code:" + error_code.ToString());
                // Only this error code is singled out; any other code returns normally, and the
                // caller then throws its own exception.
                if ((int)EnumSpException.ファイルアップロード設定_存在しない == error_code)
                {
                    throw new COT_GuidNotFoundException();
                }
            }
        }

        //
        // インターフェース
        //
        #region ICOTPluginで必須定義となるメソッド

        /// <summary>
        /// プラグインの名前
        /// </summary>
        public string Name
        {
            get {
                // The English text goes to TorvidexLoc.Instance.Loc; the locale and loc file it
                // draws on are set by LocInitializeSetting during the first Connect.
                return TorvidexLoc.Instance.Loc("CaptureOnTouch plug-in for Microsoft SharePoint");
            }
        }

        /// <summary>
        /// メニューの設定(オンメモリ）で表示される名前
        /// </summary>
        public string Title
        {
            get {
                return TorvidexLoc.Instance.Loc("Save in Microsoft SharePoint");
            }
        }

        /// <summary>
        /// プラグインの説明
        /// </summary>
        public string Description
        {
            get {
                return TorvidexLoc.Instance.Loc("Function to link Microsoft SharePoint and CaptureOnTouch.");
            }
        }

        /// <summary>
        /// プラグインのバージョン
        /// </summary>
        public string Version
        {
            get {
                // Read from the executing assembly's version at run time.
                return System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
            }
        }

        /// <summary>
        /// ダイアログの左下に表示されるアイコン
        /// </summary>
        public string Icon
        {
            get {
                // No separator is added, so this path is correct only if InstallDir ends with one.
                return SPPluginDefine.InstallDir + "sctsp.ico";
            }
        }

        /// <summary>
        /// 個別設定ボタンの表示／非表示設定
        /// </summary>
        public bool ShowSettingButton
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// メニュー設定(共通設定)の表示／非表示設定
        /// </summary>
        public bool ShowCommonSettingButton
        {
            get
            {
                // The common-settings button is hidden; ShowCommonSetting below only logs and
                // returns S_OK.
                return false;
            }
        }

        /// <summary>
        /// プラグインの有効／無効設定
        /// </summary>
        public bool IsExecutable
        {
            get {
                bool bProcessResult = false;
                SPWriteLog.Instance.Info("Start");
                try
                {
                    // An empty RequestParam is enough for this query; the answer is Execute's
                    // boolean result.
                    bProcessResult = ControlCommandProcess.Execute(CommandType.IsExecutable, new RequestParam());
                }
                catch (Win32Exception ex)
                {
                    bProcessResult = false;
                    SPWriteLog.Instance.Error( ex );
                    throw new COT_Win32Exception();
                }
                catch (Exception ex)
                {
                    // Any exception other than Win32Exception is logged and swallowed, so the
                    // plugin reports itself as not executable instead of failing.
                    bProcessResult = false;
                    SPWriteLog.Instance.Error( ex );
                }
                finally
                {
                    SPWriteLog.Instance.Trace(bProcessResult ? "return true" : "return false");
                    SPWriteLog.Instance.Info( "End" );
                }
                return bProcessResult;
            }
        }

        /// <summary>
        /// プラグインで使用される初期設定、前処理など使用前に行う
        /// 接続時はプラグイン有効時、個別設定ダイアログ表示時のどちらか
        /// </summary>
        public int Connect()
        {
            int result = COT_Status.S_OK;

            SPWriteLog.Instance.Info("Start");
            try
            { 
                // 参照回数 
                COT_SPPlugin._connected_count++;
                SPWriteLog.Instance.Trace("ConnectedCount + 1:" + COT_SPPlugin._connected_count.ToString());

                // Setup runs only when the count goes from 0 to 1. Settings load first, then
                // logging is enabled again with FolderPath and FileName as they stand after
                // loading, then localization is set up. Later Connects only raise the count.
                if (1 == COT_SPPlugin._connected_count)
                {
                    // CAppSetting
                    ControlApplicationSetting.LoadAppSettings();

                    // Log出力後は、行わない
                    LogEnable();

                    // 言語情報の設定
                    LocInitializeSetting();
                }
            }
            catch (Exception ex)
            {
                // A failed setup is not counted, so that the next Connect runs it again.
                COT_SPPlugin._connected_count--;
                SPWriteLog.Instance.Error( ex );
                // Every exception, Win32Exception included, is logged and becomes
                // COT_ConnectException.
                throw new COT_ConnectException();
            }
            finally
            {
                SPWriteLog.Instance.Info( "End" );
            }
            return result;
        }

        /// <summary>
        /// 終了時に呼ばれる後処理、Connect関数を呼んだ場合はこちらも対で呼ぶ
        /// Connect回数で切断する
        /// </summary>
        public int Disconnect()
        {
            int result = COT_Status.S_OK;

            SPWriteLog.Instance.Info("Start");
            try
            {
                // A Disconnect with no outstanding Connect changes nothing and still returns S_OK,
                // so the count never goes below zero.
                if (0 < COT_SPPlugin._connected_count)
                {
                    // 接続回数
                    COT_SPPlugin._connected_count--;
                    SPWriteLog.Instance.Debug("ConnectedCount - 1:" + COT_SPPlugin._connected_count.ToString());

                    // Saves only when the last connection closes: Connect, Connect, Disconnect
                    // leaves 1 and saves nothing; the next Disconnect saves.
                    if (0 == COT_SPPlugin._connected_count)
                    {
                        // アプリケーションセッティング保存
                        SPWriteLog.Instance.Trace("ConnectedCount == 0 & Save ApplicationSettings");
                        ControlApplicationSetting.SaveAppSetting();
                    }
                }
            }
            catch (Exception ex)
            {
                SPWriteLog.Instance.Error( ex );
                // Any failure, including one from SaveAppSetting, is logged and becomes
                // COT_DisconnectException; the count has already been lowered by then.
                throw new COT_DisconnectException();
            }
            finally
            {
                SPWriteLog.Instance.Info("End");
            }

            return result;
        }
        #endregion

        #region ICOTPluginで任意定義となるメソッド

        /// <summary>
        /// /CCOT起動時にラベリング用XMLファイルで設定した言語ＩＤを渡すためのメソッド
        /// </summary>
        /// <param name="LanguageID">言語ＩＤ</param>
        /// <returns>COT_Status.S_OK：正常</returns>
        /// <returns>COT_Status.S_FALSE：内部エラーが発生した場合に返す。異常終了扱い</returns>
        public int SetLanguageID(ushort LanguageID)
        {
            int result = COT_Status.S_OK;
            bool bProcessResult = false;
            SPWriteLog.Instance.Info("Start");
            try
            {
                // LanguageIDの設定
                bProcessResult = ControlCommandProcess.Execute(CommandType.SetLanguageID, new RequestParam(LanguageID));
                // A false result throws here; the general catch below logs it and throws a new
                // COT_SetLanguageIDException in its place.
                if (!bProcessResult)
                {
                    throw new COT_SetLanguageIDException();
                }
            }
            catch (Win32Exception ex)
            {
                SPWriteLog.Instance.Error(ex);
                throw new COT_Win32Exception();
            }
            catch (Exception ex)
            {
                SPWriteLog.Instance.Error(ex);
                throw new COT_SetLanguageIDException();
            }
            finally
            {
                // bProcessResult stays false whenever Execute throws, so this trace also records
                // failures.
                SPWriteLog.Instance.Trace(bProcessResult ? "return true" : "return false");
                SPWriteLog.Instance.Info("End");
            }
            return result;
        }

        /// <summary>
        /// 指定されたマスターデータに登録するGUIDを作成する
        /// </summary>
        /// <param name="newid">作成したGUID</param>
        /// <returns>COT_Status.S_OK：正常</returns>
        /// <returns>COT_Status.S_FALSE：内部エラーが発生した場合に返す。異常終了扱い</returns>
        public int CreateID(ref Guid newid)
        {
            int result = COT_Status.S_OK;
            bool bProcessResult = false;
            SPWriteLog.Instance.Info("Start");
            try
            {
                // An empty request is passed; the new GUID comes back through
                // ControlCommandProcess.ResultParam.
                bProcessResult = ControlCommandProcess.Execute(CommandType.CreateGuid, new RequestParam());
                if (!bProcessResult)
                {
                    throw new COT_CreateGIIDException();
                }
                else
                {
                    ResultParam resultParam = ControlCommandProcess.ResultParam;
                    // If ResultParam is null, newid keeps the value the caller passed in, and S_OK
                    // is still returned.
                    if (resultParam != null)
                    {
                        newid = resultParam.GUID;
                        SPWriteLog.Instance.Trace("create guid:" + newid.ToString());
                    }
                }
            }
            catch (Win32Exception)
            {
                // Only Win32Exception is translated, without logging. Any other exception,
                // including COT_CreateGIIDException thrown above, leaves the method unchanged.
                throw new COT_Win32Exception();
            }
            finally
            {
                SPWriteLog.Instance.Trace(bProcessResult ? "return true" : "return false");
                SPWriteLog.Instance.Info("End");
            }
            return result;
        }

        /// <summary>
        /// 指定したマスターデータに登録している情報を削除する
        /// </summary>
        /// <param name="id">削除するGUID</param>
        /// <returns>COT_Status.S_OK：正常</returns>
        /// <returns>COT_ERROR.COT_ERROR_GUID_NOT_FOUND：GUIDが定義されていない場合</returns>
        /// <returns>COT_Status.S_FALSE：内部エラーが発生した場合に返す。異常終了扱い</returns>
        public int DeleteID(Guid id)
        {
            int result = COT_Status.S_OK;
            bool bProcessResult = false;
            SPWriteLog.Instance.Info("Start");
            try
            {
                bProcessResult = ControlCommandProcess.Execute(CommandType.DeleteGuid, new RequestParam(id));
                if (!bProcessResult)
                {
                    // If the code says the configuration does not exist, COT_GuidNotFoundException
                    // is thrown from here; otherwise the delete exception follows. Both pass the
                    // Win32Exception catch untouched.
                    CheckGuidNotFoundErrorCode(ControlCommandProcess.ResultParam);

                    throw new COT_DeleteGUIDException();
                }
            }
            catch (Win32Exception)
            {
                throw new COT_Win32Exception();
            }
            finally
            {
                SPWriteLog.Instance.Trace(bProcessResult ? "return true" : "return false");
                SPWriteLog.Instance.Info("End");
            }
            return result;
        }

        /// <summary>
        /// コピーGUIDを新しく発行し、コピー元設定をコピーして返す
        /// </summary>
        /// <param name="srcid">コピー元GUID</param>
        /// <param name="dstid">コピー先GUID</param>
        /// <returns>COT_Status.S_OK：正常</returns>
        /// <returns>COT_ERROR.COT_ERROR_GUID_NOT_FOUND：GUIDが定義されていない場合</returns>
        /// <returns>COT_Status.S_FALSE：内部エラーが発生した場合に返す。異常終了扱い</returns>

        public int CopyID(Guid srcid, ref Guid dstid)
        {
            int result = COT_Status.S_OK;
            bool bProcessResult = false;
            SPWriteLog.Instance.Info("Start");
            try
            {
                // Only the source GUID is sent; on success the newly issued destination GUID is
                // read back from ResultParam.
                bProcessResult = ControlCommandProcess.Execute(CommandType.CopyGuid, new RequestParam(srcid));
                if (!bProcessResult)
                {
                    CheckGuidNotFoundErrorCode(ControlCommandProcess.ResultParam);

                    throw new COT_CopyGUIDException();
                }
                else
                {
                    ResultParam resultParam = ControlCommandProcess.ResultParam;
                    if (resultParam != null)
                    {
                        // dstid is overwritten only when ResultParam is present; otherwise the
                        // caller's value is kept.
                        dstid = resultParam.GUID;
                        SPWriteLog.Instance.Trace("copy dstguid:" + dstid.ToString());
                    }
                }
            }
            catch (Win32Exception)
            {
                throw new COT_Win32Exception();
            }
            finally
            {
                SPWriteLog.Instance.Trace(bProcessResult ? "return true" : "return false");
                SPWriteLog.Instance.Info("End");
            }
            return result;
        }

        /// <summary>
        /// リモート設定ダイアログを表示する
        /// </summary>
        /// <param name="id">設定するGUID</param>
        /// <param name="hWindow">親ウインドウのハンドル</param> 
        /// <returns>COT_Status.S_OK：正常</returns>
        /// <returns>COT_ERROR.COT_ERROR_GUID_NOT_FOUND：GUIDが定義されていない場合</returns>
        public int ShowSetting(Guid id, IntPtr hWindow)
        {
            int result = COT_Status.S_OK;
            bool bProcessResult = false;
            SPWriteLog.Instance.Info("Start");
            try
            {
                // Starts the settings wizard at WizardType.Login for this GUID, with hWindow as
                // the parent window.
                bProcessResult = ControlCommandProcess.Execute(CommandType.StartSetting, new RequestParam(id, WizardType.Login, hWindow));
                if (!bProcessResult)
                {
                    CheckGuidNotFoundErrorCode(ControlCommandProcess.ResultParam);
                    throw new COT_ShowSettingException();
                }
            }
            catch (Win32Exception)
            {
                throw new COT_Win32Exception();
            }
            finally
            {
                SPWriteLog.Instance.Trace(bProcessResult ? "return true" : "return false");
                SPWriteLog.Instance.Info("End");
            }
            return result;
        }

        /// <summary>
        /// 設定ダイアログを表示する
        /// </summary>
        /// <param name="hWindow">親ウインドウのハンドル</param> 
        /// <returns>COT_Status.S_OK：正常</returns>
        public int ShowCommonSetting(IntPtr hWindow)
        {
            // Only logs and returns S_OK; hWindow is not used.
            SPWriteLog.Instance.Info("Start");
            int result = COT_Status.S_OK;
            SPWriteLog.Instance.Info("End");
            return result;
        }

        /// <summary>
        /// ワークフローに対応しているか
        /// </summary>
        /// <param name="extention">拡張子</param>
        /// <param name="bEnable">対象拡張子に対応しているか</param>
        /// <returns>COT_Status.S_OK：正常</returns>
        public int IsSupportedFileType(string extention, ref bool bEnable)
        {
            SPWriteLog.Instance.Info("Start");
            int result = COT_Status.S_OK;
            // Every extension is accepted; extention is never examined.
            bEnable = true;
            SPWriteLog.Instance.Info("End");
            return result;

        }

        /// <summary>
        /// プラグインを実行する
        /// </summary>
        /// <param name="id">登録するGUID</param>
        /// <param name="uploadFileListPath">アップロードファイルパス群のあるパス</param>
        /// <param name="isFileDelete">アップロード成功時、元データを削除するか</param>
        /// <param name="hWindow">親ウインドウのハンドル</param> 
        /// <returns>COT_Status.S_OK：正常</returns>
        /// <returns>COT_ERROR.COT_ERROR_GUID_NOT_FOUND：GUIDが定義されていない場合</returns>
        /// <returns>COT_Status.S_FALSE：内部エラーが発生した場合に返す。異常終了扱い</returns>
        public int Execute(Guid id, string uploadFileListPath, bool isFileDelete, IntPtr hWindow)
        {
            int result = COT_Status.S_OK;
            bool bProcessResult = false;
            SPWriteLog.Instance.Info("Start");
            try
            {
                // The GUID, the path of the upload list, the delete-after-upload flag and hWindow
                // all travel in one RequestParam.
                bProcessResult = ControlCommandProcess.Execute(CommandType.UploadFile, new RequestParam(id, uploadFileListPath, isFileDelete, hWindow));
                if (!bProcessResult)
                {
                    // A missing GUID is reported as COT_GuidNotFoundException; it passes the
                    // catch-all below unchanged, as in the other entry points.
                    CheckGuidNotFoundErrorCode(ControlCommandProcess.ResultParam);
                    throw new COT_ExecuteException();
                }
            }
            catch (Win32Exception)
            {
                throw new COT_Win32Exception();
            }
            catch (COT_GuidNotFoundException)
            {
                throw;
            }
            catch (Exception ex)
            {
                // Also reached by the COT_ExecuteException thrown above, which is logged and
                // replaced by a new one, so the host sees COT_ExecuteException either way.
                SPWriteLog.Instance.Error( ex );
                throw new COT_ExecuteException();
            }
            finally
            {
                SPWriteLog.Instance.Trace(bProcessResult ? "return true" : "return false");
                SPWriteLog.Instance.Info("End");
            }
            return result;
        }
        #endregion
    }
}
