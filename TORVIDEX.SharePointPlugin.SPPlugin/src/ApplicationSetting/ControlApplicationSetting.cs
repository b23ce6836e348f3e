/*
 * Keeps one in-memory ApplicationSetting and stores it as XML in a file under the machine's common
 * application data folder, with a separate file for each user and program copy. The file path is
 * set once, when the static field initializer runs the private constructor. LoadAppSettings must
 * run before any other accessor, because every file-upload and log method throws the not-loaded
 * error while AppSetting is null. File-upload entries are looked up by GUID, handed out and taken
 * in as XmlSerializer deep copies, and their passwords stay encrypted in AppSetting and on disk
 * but are decrypted in returned copies. Adding, updating, copying and deleting entries change
 * memory only; SaveAppSetting writes the file.
 */
using TORVIDEX.SharePointPlugin.SPAccessLib;
using TORVIDEX.SharePointPlugin.SPAccessLib.SPObject;
using TORVIDEX.SharePointPlugin.SPPlugin.FileUpload;
using TORVIDEX.SharePointPlugin.SPPlugin.PluginException;

using TORVIDEX.SharePointPlugin.SPStandardLib;
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace TORVIDEX.SharePointPlugin.SPPlugin.ApplicationSetting
{
    /// <summary>
    /// アプケーション設定を制御するクラス
    /// </summary>
    internal class ControlApplicationSetting
    {
        /// <summary>
        /// アプリケーション設定
        /// </summary>
        private static ApplicationSetting AppSetting { get; set; }

        /// <summary>
        /// 保存ファイルフォルダーパス
        /// </summary>
        public static string FolderPath { get; private set; }

        /// <summary>
        /// 保存ファイルフルパス
        /// </summary>
        public static string FileFullPath { get; private set; }

        /// <summary>
        /// ファイル名
        /// </summary>
        public static string FileName { get; private set; }

        /// <summary>
        /// 拡張子付きファイル名
        /// </summary>
        public static string FileNameWithExtension { get { return Path.GetFileName(FileFullPath); } }

        /// <summary>
        /// 静的なインスタンス。static=一つのインスタンスのみ生成
        /// </summary>
        private static ControlApplicationSetting ctrlAppSetting = new ControlApplicationSetting();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        private ControlApplicationSetting()
        {
            // Called only by the static field initializer, so the path properties are filled in
            // before any static member of the class reads them. FileName is the SHA-256 of domain,
            // user, the executable's folder name and the process name, joined with underscores and
            // written as 64 lowercase hex characters. Another user, or a copy of the program in a
            // differently named folder, therefore gets another file. With hash h, FileFullPath is
            // the common application data folder, then a fixed subfolder ending in
            // SharePointPlugin, then h.config.
            SPWriteLog.Instance.Debug("Start");
            //--------------------
            // ベースパス(ローカル コンピューターの共通アプリケーション データ ディレクトリのパスのベース部分)
            string basePath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            //プロセス名
            string processName = Process.GetCurrentProcess().ProcessName;
            //実行ファイルのパス
            string exePath = Path.GetDirectoryName(Application.ExecutablePath);
            //実行ファイルのフォルダー名
            string productFolderName = Path.GetFileName(exePath);
            //configファイル名 =（ドメイン＋ユーザー名＋フォルダー名＋プロセス名）でハッシュコードを生成
            FileName = StringCrypto.GetHashCodeSHA256(Environment.UserDomainName + "_" + Environment.UserName + "_" 
                + productFolderName + "_" +  processName);

            //保存ファイルパス
            FolderPath = basePath + @"\Fabrikam Devices\SharePointPlugin";
            //保存ファイルフルパス
            FileFullPath = FolderPath + @"\" + FileName + ".config";

            //--------------------
            SPWriteLog.Instance.Debug("End");
        }


        /// <summary>
        /// XmlSerializerを利用してオブジェクトを深いコピーをする
        /// </summary>
        /// <param name="srcObject">コピー元オブジェクト</param>
        /// <param name="type">タイプ</param>
        /// <returns>コピーしたオブジェクト</returns>
        private static object DeepCopyByXmlSerializer(object srcObject, Type type)
        {
            // Copies the object by serializing it to XML in memory and reading it back, so the
            // result shares no object references with the source. Only members that XmlSerializer
            // writes survive the round trip, and serializer errors reach the caller after the
            // stream is closed.
            SPWriteLog.Instance.Debug("Start");
            //--------------
            object result;
            // XmlSerializerオブジェクトを作成
            // type型を利用して初期化
            XmlSerializer xml = new XmlSerializer(type);

            //シリアルファイルの保存先
            MemoryStream ms = new MemoryStream();
            try
            {
                // オブジェクトをXMLにシリアル化して取得する
                xml.Serialize(ms, srcObject);
                // シリアライズ開始位置を先頭に戻す
                ms.Position = 0;
                // DeepCopyオブジェクトを作成
                //
                // ms:DeepCopyしたいオブジェクトのシリアルデータ
                // Deserializeでオブジェクトを復元する
                result = xml.Deserialize(ms);
            }
            finally
            {
                ms.Close();
            }

            //--------------
            SPWriteLog.Instance.Debug("End");
            return result;
        }


        #region アプリケーション設定
        /// <summary>
        /// アプリケーション設定のロード
        /// </summary>
        public static void LoadAppSettings()
        {
            // A missing folder is created. A missing file is replaced by a default
            // ApplicationSetting, which is written straight back to disk. An existing file is
            // deserialized into AppSetting. Log settings from AppSetting are applied only in the
            // existing-file branch, after either a successful read or the reset to defaults.
            SPWriteLog.Instance.Info("Start");
            //--------------------------
            // ユーザー設定ファイル フォルダーが無い場合
            if (!Directory.Exists(FolderPath))
            {
                // ユーザー設定ファイル フォルダー作成
                Directory.CreateDirectory(FolderPath);
                SPWriteLog.Instance.Trace("CreateDirectory:" + FolderPath);
            }

            // 設定ファイルが存在しない場合
            if (!File.Exists(FileFullPath))
            {
                //インスタンスのみ作成
                AppSetting = new ApplicationSetting();
                //アプリケーション設定の保存
                SaveAppSetting();
                SPWriteLog.Instance.Trace("File.Exists:false");
            }

            // 設定ファイルが存在する場合
            else
            {
                // Only InvalidOperationException, which XmlSerializer raises for malformed or
                // mismatched XML, is handled here; I/O errors from opening the file reach the
                // caller.
                try
                {
                    // シリアライザオブジェクトを作る
                    XmlSerializer serializer = new XmlSerializer(typeof(ApplicationSetting));
                    // FileMode.Open needs the file to exist, which the File.Exists check above has
                    // established.
                    FileStream fos = new FileStream(FileFullPath, FileMode.Open);
                    try
                    {
                        //設定ファイルを読み込み設定ファイルデータを更新
                        AppSetting = (ApplicationSetting)serializer.Deserialize(fos);
                    }
                    finally
                    {
                        fos.Close();
                    }
                }
                catch (InvalidOperationException exception)
                {
                    // An unreadable file is not kept: the settings fall back to defaults and the
                    // file is overwritten, so the upload entries and encrypted passwords it held
                    // are gone.
                    SPWriteLog.Instance.Error(exception);
                    //deserialize の元となったXMLのタグと型がマッチしない場合XMLが壊れてる場合
                    //ApplicationSetting の XMLファイルを作文し直す
                    AppSetting = new ApplicationSetting();
                    SaveAppSetting();
                }

                //Log設定
                SPWriteLog.Instance.SetLogSetting(AppSetting.LogWriteSetting, AppSetting.LogLoteteSetting);

                SPWriteLog.Instance.Trace("File.Exists:true");
            }

            //--------------------------
            SPWriteLog.Instance.Info("End");
        }



        /// <summary>
        /// アプリケーション設定の保存
        /// </summary>
        public static void SaveAppSetting()
        {
            // Changes made by the file-upload methods reach disk only through this call.
            // FileMode.Create replaces any existing file, so the content of AppSetting, including
            // the encrypted passwords, becomes the whole file.
            SPWriteLog.Instance.Debug("Start");

            //--------------------
            if (!Directory.Exists(FolderPath))
            {
                Directory.CreateDirectory(FolderPath);
                SPWriteLog.Instance.Trace("CreateDirectory:" + FolderPath);
            }


            //--------------------
            XmlSerializer serializer = new XmlSerializer(typeof(ApplicationSetting));
            FileStream fos = new FileStream(FileFullPath, FileMode.Create);
            serializer.Serialize(fos, AppSetting);
            fos.Close();

            //--------------------
            SPWriteLog.Instance.Debug("End");

        }

        #endregion



        #region ファイルアップロード設定

        /// <summary>
        /// Guid指定してファイルアップロード情報を取得
        /// </summary>
        /// <param name="guid">guidベースキー</param>
        /// <returns>ファイルアップロード情報</returns>
        public static FileUploadSetting GetFileUploadSetting(Guid guid)
        {
            // Returns a deep copy, so the caller's edits do not reach AppSetting until they are
            // passed to SetFileUploadSetting. A password that cannot be decrypted comes back as an
            // empty string.
            SPWriteLog.Instance.Info("Start");
            SPWriteLog.Instance.Trace("guid:" + guid.ToString());

            //--------------
            //設定情報未取得
            if(AppSetting == null)
            {
                // Thrown whenever LoadAppSettings has not yet assigned AppSetting.
                int errorCode = (int)EnumSpException.アプリケーション設定_未取得;
                throw new SPControlException(SPControlException.ToErrorMessage(errorCode), errorCode);
            }

            //Guidベースで検索
            FileUploadSetting src = AppSetting.FindFileUploadSettng(guid);
            //存在しない場合は例外
            if (src == null)
            {
                SPWriteLog.Instance.Error(SPControlException.ToErrorMessage((int)EnumSpException.ファイルアップロード設定_存在しない));
                throw new SPControlException(SPControlException.ToErrorMessage((int)EnumSpException.ファイルアップロード設定_存在しない),
                    (int)EnumSpException.ファイルアップロード設定_存在しない);
            }
            // The copy is taken before decryption, so the entry held in AppSetting keeps its
            // encrypted password.
            FileUploadSetting ret = (FileUploadSetting)DeepCopyByXmlSerializer(src, typeof(FileUploadSetting));

            //暗号化している場合は複合化して返す
            ret.AccountInfo.Password = StringCrypto.DecryptString(ret.AccountInfo.Password); 

            //--------------
            SPWriteLog.Instance.Info("End");
            return ret;
        }


        /// <summary>
        /// Guid指定してファイルアップロード情報を保存する
        /// </summary>
        /// <param name="fileUploadSetting ">ファイルアップロード情報</param>
        public static void SetFileUploadSetting(FileUploadSetting fileUploadSetting)
        {
            // The entry must already exist under fileUploadSetting.GUID; new entries come only
            // from CreateFileUploadSetting. The argument is copied first, so the caller's object
            // keeps its plain password while the stored copy gets the encrypted one. The change
            // stays in memory until SaveAppSetting is called.
            SPWriteLog.Instance.Info("Start");
            //--------------
            //設定情報未取得
            if (AppSetting == null)
            {
                int errorCode = (int)EnumSpException.アプリケーション設定_未取得;
                throw new SPControlException(SPControlException.ToErrorMessage(errorCode), errorCode);
            }

            //存在しない場合は例外
            if(AppSetting.FindFileUploadSettng(fileUploadSetting.GUID) == null)
            {
                SPWriteLog.Instance.Error(SPControlException.ToErrorMessage((int)EnumSpException.ファイルアップロード設定_存在しない));
                throw new SPControlException(SPControlException.ToErrorMessage((int)EnumSpException.ファイルアップロード設定_存在しない),
                    (int)EnumSpException.ファイルアップロード設定_存在しない);
            }

            FileUploadSetting dst = (FileUploadSetting)DeepCopyByXmlSerializer(fileUploadSetting, typeof(FileUploadSetting));

            //暗号化して保存
            dst.AccountInfo.Password = StringCrypto.EncryptString(dst.AccountInfo.Password);

            // The encrypted copy, not the caller's object, is what goes into AppSetting.
            AppSetting.UpdateFileUploadSetting(dst);
            SPWriteLog.Instance.Info("End");
        }


        /// <summary>
        /// ファイルアップロード情報を設定に追加する
        /// </summary>
        /// <returns>追加したGUID</returns>
        public static Guid CreateFileUploadSetting()
        {
            // Adds a default FileUploadSetting under a fresh GUID and returns that GUID. The new
            // entry has default account, folder and field objects, which are filled in later
            // through SetFileUploadSetting.
            SPWriteLog.Instance.Info("Start");
            //新規GUID作成
            Guid guid = Guid.NewGuid();

            // An SPControlException raised inside the block, including the not-loaded and
            // already-registered cases, is logged and rethrown. Any other exception is logged and
            // wrapped with the creation-failure code.
            try
            {
                //アプリケーション設定　チェック
                if (AppSetting == null)
                {
                    int errorCode = (int)EnumSpException.アプリケーション設定_未取得;
                    throw new SPControlException(SPControlException.ToErrorMessage(errorCode), errorCode);
                }

                //--------------
                // 既に登録されて場合は例外
                if (AppSetting.FindFileUploadSettng(guid) == null)
                {
                    //ファイルアップロード情報を作成 & 追加
                    FileUploadSetting fileUploadSetting = new FileUploadSetting();
                    fileUploadSetting.GUID = guid;
                    //--------------
                    AppSetting.FileUploadSettngList.Add(fileUploadSetting);
                    SPWriteLog.Instance.Trace("guid:" + guid.ToString());

                }
                else
                {
                    // Reached only if Guid.NewGuid returns a value that is already in the list.
                    SPWriteLog.Instance.Error(SPControlException.ToErrorMessage((int)EnumSpException.ファイルアップロード設定_登録済み));
                    throw new SPControlException(SPControlException.ToErrorMessage((int)EnumSpException.ファイルアップロード設定_登録済み),
                        (int)EnumSpException.ファイルアップロード設定_登録済み);
                }

            }
            catch (SPControlException ex)
            {
                SPWriteLog.Instance.Error(ex);
                //--------------
                throw ex;
            }
            catch (Exception ex)
            {
                SPWriteLog.Instance.Error(ex);
                //--------------
                throw new SPControlException(ex.Message, (int)EnumSpException.ファイルアップロード設定_情報作成失敗);
            }
            finally
            {
                SPWriteLog.Instance.Info("End");
            }
            return guid;
        }


        /// <summary>
        /// ファイルアップロード情報を削除する
        /// </summary>
        /// <param name="guid">対象のguid</param>
        public static void DeleteFileUploadSetting(Guid guid)
        {
            // Uses the same error pattern as CreateFileUploadSetting: unloaded settings or an
            // unknown GUID raise SPControlException, and any other exception becomes the
            // deletion-failure code. The removal affects memory only until SaveAppSetting runs.
            SPWriteLog.Instance.Info("Start");
            try
            {
                //アプリケーション設定　チェック
                if (AppSetting == null)
                {
                    int errorCode = (int)EnumSpException.アプリケーション設定_未取得;
                    throw new SPControlException(SPControlException.ToErrorMessage(errorCode), errorCode);
                }

                //--------------
                //Guidで該当リストを取得し削除する
                FileUploadSetting fileUploadSetting = AppSetting.FindFileUploadSettng(guid);
                // An unknown GUID is an error, not a no-op, so deleting the same GUID twice throws
                // the not-found code on the second call.
                if (fileUploadSetting == null)
                {
                    SPWriteLog.Instance.Error(SPControlException.ToErrorMessage((int)EnumSpException.ファイルアップロード設定_存在しない));
                    throw new SPControlException(SPControlException.ToErrorMessage((int)EnumSpException.ファイルアップロード設定_存在しない),
                        (int)EnumSpException.ファイルアップロード設定_存在しない);
                }


                //--------------
                AppSetting.FileUploadSettngList.Remove(fileUploadSetting);

                SPWriteLog.Instance.Trace("guid:" + guid.ToString());
            }
            catch (SPControlException ex)
            {
                SPWriteLog.Instance.Error(ex);
                //--------------
                throw ex;
            }
            catch (Exception ex)
            {
                SPWriteLog.Instance.Error(ex);
                //--------------
                throw new SPControlException(ex.Message, (int)EnumSpException.ファイルアップロード設定_情報削除失敗);
            }
            finally
            {
                SPWriteLog.Instance.Info("End");
            }
        }


        /// <summary>
        /// ファイルアップロード情報をコピー作成を行う
        /// </summary>
        /// <param name="copySrcGuid">コピー元のguid</param>
        /// <returns>登録したGuid</returns>
        public static Guid CopyFileUploadSetting(Guid copySrcGuid)
        {
            // Duplicates an existing entry under a new GUID and returns that GUID. The order
            // matters: CreateFileUploadSetting must add a placeholder entry first, because
            // SetFileUploadSetting rejects a GUID that is not yet in the list. The placeholder is
            // then replaced by the copied data.
            SPWriteLog.Instance.Info("Start");
            Guid copyDestGuid = new Guid();

            //アプリケーション設定　チェック
            if (AppSetting == null)
            {
                int errorCode = (int)EnumSpException.アプリケーション設定_未取得;
                throw new SPControlException(SPControlException.ToErrorMessage(errorCode), errorCode);
            }

            //コピー元を取得
            FileUploadSetting copySrcFileUploadSetting = AppSetting.FindFileUploadSettng(copySrcGuid);

            //存在しない場合は例外
            if (copySrcFileUploadSetting == null)
            {
                SPWriteLog.Instance.Error(SPControlException.ToErrorMessage((int)EnumSpException.ファイルアップロード設定_存在しない));
                throw new SPControlException(SPControlException.ToErrorMessage((int)EnumSpException.ファイルアップロード設定_存在しない),
                    (int)EnumSpException.ファイルアップロード設定_存在しない);
            }

            //新しいファイルアップロード情報のGUIDを作成する
            copyDestGuid = CreateFileUploadSetting();

            //コピー先にコピーデータを登録
            FileUploadSetting copyDstFileUploadSetting =
                (FileUploadSetting)DeepCopyByXmlSerializer(copySrcFileUploadSetting, typeof(FileUploadSetting));
            // The source entry's password is still encrypted at this point. It is decrypted here
            // because SetFileUploadSetting encrypts it again.
            copyDstFileUploadSetting.GUID = copyDestGuid;
            copyDstFileUploadSetting.AccountInfo.Password = StringCrypto.DecryptString(copyDstFileUploadSetting.AccountInfo.Password);
            // Encrypts the password again and stores the copy over the placeholder. If this call
            // throws, the placeholder with default values stays in the list.
            SetFileUploadSetting(copyDstFileUploadSetting);


            SPWriteLog.Instance.Trace("copySrcGuid:" + copySrcGuid.ToString());
            SPWriteLog.Instance.Trace("copyDestGuid:" + copyDestGuid.ToString());

            //--------------
            SPWriteLog.Instance.Info("End");

            return copyDestGuid;
        }




        /// <summary>
        /// Guid指定してアカウント情報を取得
        /// </summary>
        /// <param name="guid">guidベースキー</param>
        /// <returns>アカウント情報</returns>
        public static LoginAccountInformation GetAccountInfoSetting(Guid guid)
        {
            // Goes through GetFileUploadSetting, so the returned account object belongs to a fresh
            // copy and carries the decrypted password; changing it does not change the stored
            // setting.
            SPWriteLog.Instance.Info("Start");
            SPWriteLog.Instance.Trace("guid:" + guid.ToString());

            //--------------
            LoginAccountInformation result = null;

            //アップロード設定取得
            FileUploadSetting fileUploadSetting = GetFileUploadSetting(guid);

            //アカウント情報取得
            result = fileUploadSetting.AccountInfo;
            SPWriteLog.Instance.Trace("ret:" + (result != null ? result.ToString() : "null"));

            //--------------
            SPWriteLog.Instance.Info("End");
            return result;
        }

        /// <summary>
        /// Guid指定してアカウント情報を保存する
        /// </summary>
        /// <param name="guid">guidベースキー</param>
        /// <param name="accountInfo">アカウント情報</param>
        public static void SetAccountInfoSetting(Guid guid, LoginAccountInformation accountInfo)
        {
            // Reads a decrypted copy of the entry, puts accountInfo into it and stores it through
            // SetFileUploadSetting, which copies it again and encrypts the password.
            // accountInfo.Password is therefore taken as plain text, and the caller's object is
            // not modified.
            SPWriteLog.Instance.Info("Start");
            SPWriteLog.Instance.Trace("guid:" + guid.ToString());
            SPWriteLog.Instance.Trace("accountInfo:" + (accountInfo != null ? accountInfo.ToString() : "null"));

            //--------------
            //アップロード設定取得
            FileUploadSetting fileUploadSetting = GetFileUploadSetting(guid);

            //アップロード設定 設定
            fileUploadSetting.AccountInfo = accountInfo;
            SetFileUploadSetting(fileUploadSetting);

            //--------------
            SPWriteLog.Instance.Info("End");
        }



        /// <summary>
        /// Guid指定してファイルアップロード先フォルダーパスを設定を取得
        /// </summary>
        /// <param name="guid">guidベースキー</param>
        /// <returns>ファイルアップロード先フォルダーパス </returns>
        public static string GetFileUploadFolderFullPath(Guid guid)
        {
            // Returns the FullPath of the entry's selected tree node, or an empty string when no
            // node is stored. An unknown GUID or unloaded settings throw through
            // GetFileUploadSetting.
            SPWriteLog.Instance.Info("Start");
            SPWriteLog.Instance.Trace("guid:" + guid.ToString());

            //--------------
            string result = null;

            //アップロード設定取得
            FileUploadSetting fileUploadSetting = GetFileUploadSetting(guid);

            //ファイルアップロード情報の結果登録
            TreeNodeInformation treeNodeInfo = fileUploadSetting.SelectedFileUploadTreeNodeInfo;
            result = treeNodeInfo != null ? treeNodeInfo.FullPath : string.Empty;
            SPWriteLog.Instance.Trace("ret:" + (result != null ? result : "null"));

            //--------------
            SPWriteLog.Instance.Info("End");
            return result;
        }
        #endregion


        #region Log
        /// <summary>
        /// Log設定取得
        /// </summary>
        /// <returns>Log設定</returns>
        public static LogRotateSetting GetLogLotateSetting()
        {
            // Returns a deep copy of the log rotation settings, so the caller cannot change the
            // values held in AppSetting.
            SPWriteLog.Instance.Info("Start");

            //--------------
            //設定情報未取得
            if (AppSetting == null)
            {
                int errorCode = (int)EnumSpException.アプリケーション設定_未取得;
                throw new SPControlException(SPControlException.ToErrorMessage(errorCode), errorCode);
            }
            LogRotateSetting result = (LogRotateSetting)DeepCopyByXmlSerializer(AppSetting.LogLoteteSetting, typeof(LogRotateSetting));


            //--------------
            SPWriteLog.Instance.Info("End");
            return result;
        }
        #endregion

    }
}
