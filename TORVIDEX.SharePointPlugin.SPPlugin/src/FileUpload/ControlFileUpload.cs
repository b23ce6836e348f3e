/*
 * Uploads the local files named in a list file to a remote document-library folder, using an
 * upload setting looked up by Guid. ExecuteFileUplaod is the entry point: it reads the list file,
 * shows a login form and retries until the destination folder's contents can be read, loads the
 * library's field definitions, then runs the per-file loop under a progress dialog, shows the
 * results and can delete the files that were sent. The per-file loop resolves name clashes through
 * a dialog and calls FileUploadAndCheckin, which checks out, uploads, writes field values and
 * checks in. The destination folder's contents are held in a field that is loaded before the loop
 * and replaced each time a new file is uploaded. A static flag marks a running upload so that
 * IsExecutable can refuse a second start.
 */
#define TRACE

using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Windows.Forms;

using TORVIDEX.SharePointPlugin.SPAccessLib;
using TORVIDEX.SharePointPlugin.SPAccessLib.SPObject;
using TORVIDEX.SharePointPlugin.SPPlugin.ApplicationSetting;
using TORVIDEX.SharePointPlugin.SPPlugin.UI;
using TORVIDEX.SharePointPlugin.SPPlugin.PluginException;
using TORVIDEX.SharePointPlugin.SPStandardLib;


namespace TORVIDEX.SharePointPlugin.SPPlugin.FileUpload
{
    /// <summary>
    /// One instance describes one upload run: the Guid of the saved setting, the path of the list
    /// file and whether sent files are deleted afterwards.
    /// </summary>
    internal class ControlFileUpload
    {
        #region プロパティ
        public Guid Guid { get; set; }
        public string UploadFileListFullPath { get; set; }
        public bool IsFileDelete { get; set; }
        /// <summary>
        /// Contents of the destination folder. LoadContentInfoListInSendFolder fills it, the
        /// conflict check in the per-file loop reads it, and FileUploadAndCheckin replaces it after
        /// each new file, so later conflict checks also see files uploaded earlier in the same run.
        /// </summary>
        protected List<ContentInformation> fileInfoListInUploadFolder { get; set; }
        /// <summary>
        /// Static, so it is shared by every instance. ExecuteFileUplaod sets it for the whole run
        /// and clears it in a finally block.
        /// </summary>
        public static bool IsFileUploading { get; set; }
        #endregion // プロパティ


        #region コンストラクタ・デストラクタ
        public ControlFileUpload(Guid guid, string uploadFileListFullPath, bool isFileDelete)
        {
            SPWriteLog.Instance.Debug("Start");

            this.Guid = guid;
            this.UploadFileListFullPath = uploadFileListFullPath;
            this.IsFileDelete = isFileDelete;

            SPWriteLog.Instance.Debug("End");
        }

        public ControlFileUpload()
        {
            SPWriteLog.Instance.Debug("Start");

            // new Guid() equals Guid.Empty, so Guid has to be assigned before ExecuteFileUplaod if
            // a specific setting is to be found.
            this.Guid = new Guid();
            this.UploadFileListFullPath = string.Empty;
            this.IsFileDelete = false;

            SPWriteLog.Instance.Debug("End");
        }
        #endregion // コンストラクタ・デストラクタ


        #region メソッド
        /// <summary>
        /// 送信先フォルダのファイルのコンテント情報リストを取得する。
        /// </summary>
        /// <param name="fileUploadSetting">ファイルアップロード設定情報</param>
        /// <returns>true：完了  false：未完了</returns>
        private bool LoadContentInfoListInSendFolder(FileUploadSetting fileUploadSetting)
        {
            SPWriteLog.Instance.Debug("Start");

            try
            {
                // A fresh service is built from the setting's account, so an account replaced
                // after the login form is used on the next call.
                SPAccessFieldInformationService sPService = new SPAccessFieldInformationService(fileUploadSetting.AccountInfo);
                sPService.SetSelectedFileUploadTreeNodeInfo(fileUploadSetting.SelectedFileUploadTreeNodeInfo);
                this.fileInfoListInUploadFolder = sPService.GetFileTypeContentInfoList();
            }
            catch (SPAccessLibException ex)
            {
                //フォルダが見つからない
                if (ex.ErrorCode == SPAccessLibException.WSS3_WEB_ERROR_UNAUTHORIZED)
                {
                    // Only the unauthorized error code yields false, which makes ExecuteFileUplaod
                    // show the login form and call this method again. Every other access error is
                    // rethrown.
                    return false;
                }

                throw ex;
            }

            SPWriteLog.Instance.Debug("End");
            return true;
        }

        /// <summary>
        /// アップロードリストファイルからファイルパスのリストを取得する。
        /// </summary>
        /// <param name="uploadFileListFullPath">アップロードリストファイルのディレクトリパス</param>
        /// <returns>ファイルパスリスト</returns>
        private List<string> GetUploadFilePathList(string uploadFileListFullPath)
        {
            SPWriteLog.Instance.Debug("Start");
            SPWriteLog.Instance.Trace("uploadFileListFullPath:" + uploadFileListFullPath);

            // Without an explicit encoding, StreamReader reads UTF-8 unless a byte-order mark says
            // otherwise.
            StreamReader sr = new StreamReader(uploadFileListFullPath);

            List<string> retFilePathList = new List<string>();
            while (sr.Peek() > -1)
            {
                string readline = sr.ReadLine();
                // A line is kept unless it is blank after trimming or is exactly a single NUL or
                // backspace character, since those two are not white space and survive Trim.
                if (string.IsNullOrEmpty(readline.Trim()) == false
                    && readline != "\r\n" && readline != "\r" && readline != "\n" && readline != "\0" && readline != "\t" && readline != "\x08")
                {
                    // The line is stored untrimmed, so surrounding spaces stay part of the path.
                    // Duplicate lines are kept and processed once each, in file order.
                    retFilePathList.Add(readline);
                    SPWriteLog.Instance.Trace("readline:" + readline);
                }
            }

            sr.Close();

            SPWriteLog.Instance.Debug("End");

            return retFilePathList;
        }


        /// <summary>
        /// ドキュメントライブラリ情報を取得する。
        /// </summary>
        /// <param name="fileUploadSetting">ファイルアップロード設定情報</param>
        /// <returns>ドキュメントライブラリ情報</returns>
        private DocLibInformation GetDocLibInfoFromSendSetting(FileUploadSetting fileUploadSetting)
        {
            SPWriteLog.Instance.Debug("Start");

            SPAccessFieldInformationService sPService = new SPAccessFieldInformationService(fileUploadSetting.AccountInfo);
            sPService.SetSelectedFileUploadTreeNodeInfo(fileUploadSetting.SelectedFileUploadTreeNodeInfo);
            DocLibInformation docLibInfo = sPService.GetDocLibInfo();

            // The field list is chosen by the content type ID saved in the setting. If no fields
            // match, the list can be null, and then no values are copied.
            string selectedContentTypeID = fileUploadSetting.DocLibFieldInfo.ContentTypeInfo.ID;

            List<TORVIDEX.SharePointPlugin.SPAccessLib.SPObject.SPField.FieldInformation> fieldInfoList =
                docLibInfo.FindFieldInfoListFromID(selectedContentTypeID);

            //インデックスの自動入力チェックボックスチェック有りの場合
            if (fileUploadSetting.IsAutoInputIndex == true && fieldInfoList != null)
            {
                // With automatic index input, every library field whose name matches a field in
                // the saved setting takes that setting's value. If the setting holds the same name
                // twice, the later value wins. FileUploadAndCheckin later reads these prefilled
                // values.
                foreach (TORVIDEX.SharePointPlugin.SPAccessLib.SPObject.SPField.FieldInformation fieldInfo in fieldInfoList)
                {
                    foreach (TORVIDEX.SharePointPlugin.SPAccessLib.SPObject.SPField.FieldInformation addFileInfo in fileUploadSetting.DocLibFieldInfo.FieldInfoList)
                    {
                        if (fieldInfo.FieldName == addFileInfo.FieldName)
                        {
                            fieldInfo.FieldValue = addFileInfo.FieldValue;
                        }
                    }
                }
            }

            SPWriteLog.Instance.Debug("End");
            return docLibInfo;
        }


        /// <summary>
        /// ファイルアップロード設定情報を使用して、ファイルアップロードを実行する。
        /// </summary>
        /// <param name="pd">プログレスダイアログ</param>
        /// <param name="fileUploadSetting">ファイルアップロード設定情報</param>
        /// <param name="uploadFilePathList">アップロードするファイルのパスリスト</param>
        /// <param name="doclibInfo">ドキュメントライブラリ情報</param>
        /// <returns>ファイルアップロード結果リスト</returns>
        private List<UploadResultInformation> ExecuteFileUploadFromFileUploadSetting(ProgressDialog pd, FileUploadSetting fileUploadSetting, List<string> uploadFilePathList, DocLibInformation doclibInfo)
        {
            SPWriteLog.Instance.Debug("Start");

            List<UploadResultInformation> uploadResultInfoList = new List<UploadResultInformation>();
            // If the progress dialog was cancelled before any file starts, an empty result list is
            // returned.
            if (pd.Canceled)
            {
                return uploadResultInfoList;
            }

            // These are the names offered to the conflict dialog. They are collected once here and
            // are not refreshed during the loop.
            List<String> uploadFileNameList = new List<string>();
            foreach (ContentInformation upFileInfo in fileInfoListInUploadFolder)
            {
                uploadFileNameList.Add(Path.GetFileName(upFileInfo.DecodedAbsUrl));
            }

            // Counts files as they finish and also drives the progress bar. The percentage is
            // integer division: with 3 files it reads 33, 66 and then 100.
            int totalFileCount = 1;
            //キャンセルボタン押下
            bool isCancel = false;

            // A single dialog instance serves every conflict. Its ResultType and UploadFileName
            // are read right after each ShowDialog.
            ControlConfirmOverWriteDialog conflictdialog = new ControlConfirmOverWriteDialog();

            foreach (string uploadFilePath in uploadFilePathList)
            {
                UploadResultInformation uploadResultInfo = new UploadResultInformation(uploadFilePath);
                try
                {
                    if (isCancel == false)
                    {
                        if (File.Exists(uploadFilePath) == false)
                        {
                            String excptionMessage = SPControlException.ToErrorMessage(8199);
                            SPWriteLog.Instance.Error(excptionMessage);
                            // The exception is caught below. The file gets an 8199 result and an
                            // error form is shown, and the loop goes on to the next file.
                            throw new SPControlException(excptionMessage + "File : " + uploadFilePath, 8199);
                        }

                        //同じディレクトリのなかに存在するか
                        string uploadFileName = Path.GetFileName(uploadFilePath);
                        // Matching is by file name only, taken from the decoded absolute URL of
                        // each existing item.
                        int findIndex = fileInfoListInUploadFolder.FindIndex(
                            delegate(ContentInformation finfo)
                            {
                                return Path.GetFileName(finfo.DecodedAbsUrl) == uploadFileName;
                            });

                        bool isExists = false;
                        // For a new file this stays an empty object. FileUploadAndCheckin looks up
                        // the real item after uploading it.
                        ContentInformation upload_fileinfo = new ContentInformation();
                        if (findIndex >= 0) //同じディレクトリのなかにアップロードファイルが存在の場合
                        {
                            isExists = true;
                            upload_fileinfo = fileInfoListInUploadFolder[findIndex];
                        }

                        if (isExists) //同じディレクトリのなかにアップロードファイルが存在の場合
                        {
                            BringToFrontAndActivate.SetPluginClientWindowHandle();
                            conflictdialog.ShowDialog(uploadFileName, uploadFileNameList);
                            //ファイル名変更ボタンが押された場合
                            ConfirmOverWriteDialogResultType resultType = conflictdialog.ResultType;
                            if (resultType == ConfirmOverWriteDialogResultType.Skip) //スキップ
                            {
                                // The Skip branch advances progress itself; the finally block still
                                // adds its result row, marked as not uploaded.
                                uploadResultInfo.ErrorMessage = SPControlException.ToErrorMessage(8205);
                                uploadResultInfo.ErrorCode = 8205;
                                int skipPer = totalFileCount * 100 / uploadFilePathList.Count;
                                pd.Message = skipPer.ToString() + "/100%";
                                pd.Value = totalFileCount++;
                                continue;
                            }
                            else if (resultType == ConfirmOverWriteDialogResultType.Cancel) //キャンセル
                            {
                                // Cancel stops this file and every later one from being uploaded.
                                // The finally block records each of them with code 8205.
                                isCancel = true;
                            }
                            else if (resultType == ConfirmOverWriteDialogResultType.FileNameChange) //ファイル名変更が選択された場合
                            {
                                // The renamed file counts as new. It gets a new destination URL,
                                // no checkout before upload, and the new-file check-in type.
                                uploadFileName = conflictdialog.UploadFileName;
                                isExists = false;
                            }
                        }

                        // A cancel in the progress dialog counts only when more than one file is
                        // listed, and it is checked just before each upload.
                        if ((uploadFilePathList.Count > 1) && (pd.Canceled == true))
                        {
                            isCancel = true;
                        }

                        if (isCancel == false)
                        {
                            string uploadFilePathString = fileUploadSetting.SelectedFileUploadTreeNodeInfo.URL + "/" + uploadFileName;

                            //アップロード処理
                            bool isUploaded = true;
                            // The first call passes true. If a check-in is refused as a duplicate,
                            // the method returns false and is called again with false, which
                            // forces the field edit form even under automatic input. This repeats
                            // until a check-in succeeds or an exception leaves the loop.
                            do
                            {
                                isUploaded = FileUploadAndCheckin(fileUploadSetting, uploadFilePath, uploadFilePathString, isExists, upload_fileinfo, doclibInfo, isUploaded);
                            }
                            while (isUploaded == false);

                            // Only reached after a successful check-in. This code is what the
                            // later delete step looks for.
                            uploadResultInfo.ErrorMessage = SPControlException.ToErrorMessage((int)EnumSpException.ドキュメント_エラーなし);
                            uploadResultInfo.ErrorCode = (int)EnumSpException.ドキュメント_エラーなし;
                        }
                    }
                }
                catch (Exception ex)
                {
                    //AccessLib内で発生したエラーか、Plugin内で発生したエラーの場合
                    if ((ex.GetType() == typeof(SPAccessLibException)) || (ex.GetType() == typeof(SPControlException)))
                    {
                        SPAccessLibException expAccess = (SPAccessLibException)ex;
                        uploadResultInfo.ErrorMessage = expAccess.SimpleError;
                        uploadResultInfo.ErrorCode = expAccess.ErrorCode;
                    }
                    else
                    {
                        uploadResultInfo.ErrorMessage = SPAccessLibException.ToErrorMessage(SPAccessLibException.SPAC_ERROR_UNKNOWN);
                        uploadResultInfo.ErrorCode = SPAccessLibException.SPAC_ERROR_UNKNOWN;
                    }

                    //アップロード中止
                    //ファイルアップロード処理キャンセル
                    if (uploadResultInfo.ErrorCode == 8205)
                    {
                        // An 8205 thrown here comes from the user answering No in the field edit
                        // form. It is recorded without an error dialog, and IsFileUploadCompleted
                        // is set to true.
                        uploadResultInfo.IsFileUploadCompleted = true;
                    }
                    else
                    {
                        // Any other error is shown to the user, and the loop continues with the
                        // next file.
                        ErrorMessageForm errorMessageForm = new ErrorMessageForm(ex);
                        BringToFrontAndActivate.SetPluginClientWindowHandle();
                        errorMessageForm.ShowDialog();
                        uploadResultInfo.IsFileUploadCompleted = false;
                    }
                }
                finally
                {
                    // A file passed over after Cancel was not uploaded.
                    if (isCancel)
                    {
                        uploadResultInfo.ErrorMessage = SPControlException.ToErrorMessage(8205);
                        uploadResultInfo.ErrorCode = 8205;
                    }
                    uploadResultInfoList.Add(uploadResultInfo);
                }

                // Skipped files and the files after a Cancel still reach this point, so the bar
                // reaches its maximum.
                int per = totalFileCount * 100 / uploadFilePathList.Count;
                pd.Value = totalFileCount++;
                pd.Message = per.ToString() + "/100%";
            }

            SPWriteLog.Instance.Debug("End");

            return uploadResultInfoList;
        }


        /// <summary>
        ///  ファイルアップロードしてチェックインを行う。
        /// </summary>
        /// <param name="fileUploadSetting">ファイルアップロード設定情報</param>
        /// <param name="sourceFilePath">アップロードファイルパス</param>
        /// <param name="uploadFilePath">アップロード先ファイルパス</param>
        /// <param name="isOverWrite">既存ファイルがあるかのフラグ</param>
        /// <param name="uploadFileInfo">アップロードフォルダ内のファイルコンテント情報</param>
        /// <param name="doLibInfo">ドキュメントライブラリ情報</param>
        /// <returns>true：処理完了　false：処理未完了</returns>
        private bool FileUploadAndCheckin(FileUploadSetting fileUploadSetting,
            String sourceFilePath, String uploadFilePath,
            bool isOverWrite, ContentInformation uploadFileInfo,
            DocLibInformation doLibInfo, bool isSuccess)
        {
            SPWriteLog.Instance.Debug("Start");

            //アップロードファイル情報取得
            String upload_filename = Path.GetFileName(uploadFilePath);

            // A new service is built from the account for each call, including each retry from the
            // caller's loop.
            SPAccessFileUplaoadAndUpdateService sPService = new SPAccessFileUplaoadAndUpdateService(fileUploadSetting.AccountInfo);
            string docLibName = fileUploadSetting.SelectedFileUploadTreeNodeInfo.GetDocLibName();

            if (isOverWrite)
            {
                // An existing item must be checked out before it is replaced. A new file is
                // checked out only after it has been uploaded.
                sPService.CheckOutFile(uploadFilePath);
            }

            sPService.FileUpload(sourceFilePath, uploadFilePath);

            List<TORVIDEX.SharePointPlugin.SPAccessLib.SPObject.SPField.FieldInformation> field_infos;

            // isSuccess is false only on a retry after a refused check-in. The first attempt with
            // automatic input just selects the saved content type, whose values were prefilled by
            // GetDocLibInfoFromSendSetting. In every other case the field edit form is shown for
            // doLibInfo.
            if ((fileUploadSetting.IsAutoInputIndex == true) && (isSuccess == true))
            {
                //ドキュメントライブラリ情報
                ContentTypeInformation contentype_info = fileUploadSetting.DocLibFieldInfo.ContentTypeInfo;
                //ドキュメントライブラリ情報にコンテンツタイプIDをセット
                if (contentype_info != null)
                {
                    doLibInfo.SetSelectContentTypeInfo(contentype_info.Name);
                }
            }
            else
            {
                //ドキュメントライブラリ情報取得
                EditFieldForm ei_form = new EditFieldForm(fileUploadSetting.AccountInfo, doLibInfo, upload_filename, fileUploadSetting.IsAutoInputIndex);
                BringToFrontAndActivate.SetPluginClientWindowHandle();

                DialogResult result = ei_form.ShowDialog();
                ei_form.Dispose();
                if (DialogResult.No == result)
                {
                    // The file has already been uploaded when this is thrown. The caller's loop
                    // records it as a user stop without an error dialog.
                    throw new SPControlException(SPControlException.ToErrorMessage(8205), 8205);
                }
            }

            //新規
            if (isOverWrite == false)
            {
                // After checking out the new file, the folder listing is reloaded into the shared
                // field to get the new item's content information, which FileUpdate needs.
                sPService.CheckOutFile(uploadFilePath);

                SPAccessFieldInformationService sPAccessFieldInformationService = new SPAccessFieldInformationService(fileUploadSetting.AccountInfo);
                sPAccessFieldInformationService.SetSelectedFileUploadTreeNodeInfo(fileUploadSetting.SelectedFileUploadTreeNodeInfo);

                fileInfoListInUploadFolder = sPAccessFieldInformationService.GetFileTypeContentInfoList();

                int upload_index = fileInfoListInUploadFolder.FindIndex(
                    delegate (ContentInformation finfo)
                    {
                        return Path.GetFileName(finfo.DecodedAbsUrl) == upload_filename;
                    });

                if (upload_index >= 0) //同じディレクトリのなかにアップロードファイルが存在の場合
                {
                    uploadFileInfo = fileInfoListInUploadFolder[upload_index];
                }
            }

            // Only the fields of the content type selected in doLibInfo are written to the
            // uploaded item.
            field_infos = doLibInfo.FindSelectContentTypeFieldInfoList();
            sPService.FileUpdate(docLibName, uploadFilePath, uploadFileInfo, field_infos);

            // An existing item is checked in with MajorCheckIn, and a newly created one with
            // OverwriteCheckIn.
            SPCheckinType checkinType = isOverWrite ? SPCheckinType.MajorCheckIn : SPCheckinType.OverwriteCheckIn;
            try
            {
                sPService.CheckInFile(uploadFilePath, fileUploadSetting.CheckinComment, checkinType);
            }
            catch (SPAccessLibException ex)
            {
                //項目チェックでチェックインできなかった場合
                if (ex.ErrorCode == SPAccessLibException.SPAC_ERROR_DUPLICATE)
                {
                    // A duplicate error is shown to the user, and false is returned so that the
                    // caller repeats the whole upload, this time with the field edit form.
                    ErrorMessageForm errorMessageForm = new ErrorMessageForm(ex);
                    BringToFrontAndActivate.SetPluginClientWindowHandle();
                    errorMessageForm.ShowDialog();
                    return false; ;
                }
                else
                {
                    throw ex;
                }
            }

            SPWriteLog.Instance.Debug("End");
            return true;
        }

        /// <summary>
        /// FileUploadの実行可能状態か確認する。
        /// </summary>
        /// <returns>true:実行可能　false:実行不可</returns>
        public bool IsExecutable()
        {
            SPWriteLog.Instance.Debug("Call");
            // Returns false while any instance is running ExecuteFileUplaod, because the flag is
            // static.
            return IsFileUploading == false;
        }

        /// <summary>
        /// FileUploadを実行する。
        /// </summary>
        public void ExecuteFileUplaod()
        {
            SPWriteLog.Instance.Debug("Start");

            // The outer finally clears this flag even when login is cancelled or an exception
            // escapes.
            IsFileUploading = true;

            try
            {
                FileUploadSetting fileUploadSetting = ControlApplicationSetting.GetFileUploadSetting(Guid);

                List<string> uploadFilePathList = GetUploadFilePathList(UploadFileListFullPath);
                bool isExistFolder = false;
                // Starts as true and is then taken from each login form, so the user's last choice
                // decides whether the account is saved.
                bool IsAccountSave = true;

                ProgressDialog pd = new ProgressDialog();
                // The maximum equals the file count, matching the counter the per-file loop writes
                // to pd.Value.
                pd.Maximum = uploadFilePathList.Count;
                pd.Message = TorvidexLoc.Instance.Loc("Connecting to site...");
                pd.Show();

                try
                {
                    //認証、フォルダが存在するかのチェック
                    do
                    {
                        //送信先フォルダの情報を取得
                        isExistFolder = LoadContentInfoListInSendFolder(fileUploadSetting);
                        if (isExistFolder == false)
                        {
                            //アカウント設定フォーム表示
                            LoginForm accsetting = new LoginForm(fileUploadSetting.AccountInfo, IsAccountSave);
                            BringToFrontAndActivate.SetPluginClientWindowHandle();

                            // The form is shown only after an unauthorized error, with the current
                            // account and the save choice.
                            System.Windows.Forms.DialogResult result = accsetting.ShowDialog();
                            IsAccountSave = accsetting.IsAccountSave;

                            //キャンセルの場合、プログレスバーを閉じて終了
                            if (DialogResult.OK != result)
                            {
                                // Leaving the loop with isExistFolder still false closes the
                                // progress dialog and returns without uploading anything.
                                break;
                            }

                            //アカウントの設定
                            fileUploadSetting.AccountInfo = accsetting.AccountInfo;
                        }

                    }//認証が成功(ループ条件を満たすまで)
                    while (isExistFolder == false);

                    if (isExistFolder == false)
                    {
                        pd.Close();
                        return;
                    }

                    //アカウント情報の保存
                    if ((isExistFolder == true) && (IsAccountSave == true))
                    {
                        // The account is saved only after it has worked, under the setting's own
                        // GUID.
                        ControlApplicationSetting.SetAccountInfoSetting(fileUploadSetting.GUID, fileUploadSetting.AccountInfo);
                    }

                    //ドキュメントライブラリ情報取得
                    DocLibInformation doclibInfo = GetDocLibInfoFromSendSetting(fileUploadSetting);

                    //ファイルアップロードから送信する
                    pd.Style = ProgressBarStyle.Continuous;
                    pd.Message = "0/100%";
                    List<UploadResultInformation> uploadResultInfoList =
                        ExecuteFileUploadFromFileUploadSetting(pd, fileUploadSetting, uploadFilePathList, doclibInfo);

                    //プログレスバーを閉じる
                    pd.Close();

                    //ファイルアップロード結果表示
                    if (uploadFilePathList.Count > 0)
                    {
                        // The result form is shown only when the list file named at least one
                        // file.
                        UploadResultForm uploadResult = new UploadResultForm(uploadResultInfoList);
                        BringToFrontAndActivate.SetPluginClientWindowHandle();
                        uploadResult.ShowDialog();
                    }

                    //選択時から送信ファイルを削除にチェック有りの場合、送信したファイルを削除する
                    if (IsFileDelete == true)
                    {
                        // Only files that were sent (result 8192) are deleted.
                        foreach (UploadResultInformation uploadResultInfo in uploadResultInfoList)
                        {
                            // A file is deleted only if it exists locally and its result code is
                            // the success code. Skipped, cancelled and failed files stay.
                            if (uploadResultInfo.ErrorCode == (int)EnumSpException.ドキュメント_エラーなし && File.Exists(uploadResultInfo.UploadFileFullPath) == true)
                            {
                                File.Delete(uploadResultInfo.UploadFileFullPath);
                            }
                        }
                    }
                }
                catch (Exception exp)
                {
                    SPWriteLog.Instance.Error(exp);

                    //プログレスバーを閉じる
                    pd.Close();

                    // The exception is logged and the progress dialog closed before it is
                    // rethrown. The outer finally still clears IsFileUploading.
                    throw exp;
                }
            }
            finally
            {
                IsFileUploading = false;
            }

            SPWriteLog.Instance.Debug("End");
        }
        #endregion // メソッド
    }
}
