/*
 * Decides what happens to each file that already exists at the upload destination: overwrite it,
 * skip it, upload it under another name, or cancel. Unless an earlier choice applies, it asks the
 * user through ConfirmOverWriteForm. Reusing one instance across several files carries an
 * apply-to-all choice forward: after Yes or No with the checkbox ticked, later calls return the
 * same result without showing the form. Callers read ResultType and UploadFileName after each
 * ShowDialog call.
 */
using System.Collections.Generic;
using TORVIDEX.SharePointPlugin.SPAccessLib;
using TORVIDEX.SharePointPlugin.SPPlugin.PluginException;
using TORVIDEX.SharePointPlugin.SPPlugin.UI;

namespace TORVIDEX.SharePointPlugin.SPPlugin.FileUpload
{
    /// <summary>
    /// [確認ダイアログを制御する]クラス
    /// </summary>
    internal class ControlConfirmOverWriteDialog
    {
        /// <summary>
        /// すべてファイル上書きメッセージ表示用
        /// </summary>
        protected bool IsAllOverWriteSelect { get; set; }

        /// <summary>
        /// すべてファイルを上書きしないメッセージ表示用
        /// </summary>
        protected bool IsAllNotUplaodSelect { get; set; }

        /// <summary>
        /// 確認ダイアログ結果タイプ
        /// </summary>
        public ConfirmOverWriteDialogResultType ResultType { get; protected set; }

        /// <summary>
        /// アップロードファイル名
        /// </summary>
        public string UploadFileName { get; protected set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ControlConfirmOverWriteDialog()
        {
            IsAllNotUplaodSelect = false;
            IsAllOverWriteSelect = false;
        }

        /// <summary>
        /// 確認ダイアログを表示
        /// </summary>
        /// <param name="uploadFileName">アップロードファイル名</param>
        /// <param name="alreadyExistFileNameList">Docmemt内にすでに存在するファイル名リスト</param>
        public void ShowDialog(string uploadFileName, List<string> alreadyExistFileNameList)
        {
            // UploadFileName is reset to the argument on every call and changes only when the user
            // picks a new name.
            SPWriteLog.Instance.Debug("Start");
            //--------------
            UploadFileName = uploadFileName;
            //--------------
            if (IsAllOverWriteSelect)
            {
                // At most one remembered flag can ever be set, because once either is set the form
                // is no longer shown and the other can no longer be set.
                ResultType = ConfirmOverWriteDialogResultType.OverWrite;
            }
            else if (IsAllNotUplaodSelect)
            {
                ResultType = ConfirmOverWriteDialogResultType.Skip;
            }
            else
            {

                //出力先フォルダー内の重複ファイルの一覧を取得
                ConfirmOverWriteForm confirmOverWriteForm = new ConfirmOverWriteForm(uploadFileName, alreadyExistFileNameList);

                //(一応) オーナープロセスにHWNDを設定する
                BringToFrontAndActivate.SetPluginClientWindowHandle();

                // A result other than No, Yes, OK or Cancel leaves ResultType as it was after the
                // previous call.
                System.Windows.Forms.DialogResult dialogResult = confirmOverWriteForm.ShowDialog();

                //いいえ
                if (dialogResult == System.Windows.Forms.DialogResult.No)
                {
                    // Only Yes and No honour the apply-to-all checkbox; OK and Cancel ignore it.
                    if (confirmOverWriteForm.IsCheckBoxAllSameProcessChecked())
                    {
                        IsAllNotUplaodSelect = true;
                    }
                    ResultType = ConfirmOverWriteDialogResultType.Skip;
                }
                //はい
                else if (dialogResult == System.Windows.Forms.DialogResult.Yes)
                {
                    if (confirmOverWriteForm.IsCheckBoxAllSameProcessChecked())
                    {
                        IsAllOverWriteSelect = true;
                    }
                    ResultType = ConfirmOverWriteDialogResultType.OverWrite;
                }
                //OK
                else if (dialogResult == System.Windows.Forms.DialogResult.OK)
                {
                    UploadFileName = confirmOverWriteForm.FileName;
                    ResultType = ConfirmOverWriteDialogResultType.FileNameChange;
                }
                //キャンセル
                else if (dialogResult == System.Windows.Forms.DialogResult.Cancel)
                {
                    ResultType = ConfirmOverWriteDialogResultType.Cancel;
                }
                // The form is disposed only after its checkbox state and file name have been read.
                confirmOverWriteForm.Dispose();
            }

            SPWriteLog.Instance.Trace("IsAllOverWriteSelect:" + IsAllOverWriteSelect.ToString());
            SPWriteLog.Instance.Trace("IsAllNotUplaodSelect:"+ IsAllNotUplaodSelect.ToString());
            SPWriteLog.Instance.Trace("ResultType:" + ResultType.ToString());

            //----------------
            SPWriteLog.Instance.Debug("End");
        }
    }
}
