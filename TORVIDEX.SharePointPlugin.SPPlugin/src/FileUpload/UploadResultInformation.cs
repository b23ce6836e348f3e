/*
 * Carries the outcome of uploading one file: its path, a success flag, and an error code with its
 * message.
 */
using TORVIDEX.SharePointPlugin.SPAccessLib;
using TORVIDEX.SharePointPlugin.SPPlugin.PluginException;
using TORVIDEX.SharePointPlugin.SPStandardLib;

namespace TORVIDEX.SharePointPlugin.SPPlugin.FileUpload
{
    /// <summary>
    /// アップロード結果情報[UploadResultInformation]クラス
    /// </summary>
    public class UploadResultInformation
    {
        /// <summary>
        /// アップロードファイルパス
        /// </summary>
        public string UploadFileFullPath { get; set; }
        
        /// <summary>
        /// アップロード成功フラグ
        /// </summary>
        public bool IsFileUploadCompleted { get; set; }
        

        /// <summary>
        /// アップロードエラーメッセージ
        /// </summary>
        public string ErrorMessage { get; set; }

        /// <summary>
        /// アップロードエラーコード
        /// </summary>
        public int ErrorCode { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="filePath">ファイルパス</param>
        public UploadResultInformation(string filePath)
        {
            // A new result starts as a success, with the no-error code and the matching message,
            // so it reports success unless the flag, code and message are changed afterwards.
            SPWriteLog.Instance.Debug("Start");
            //------------------
            UploadFileFullPath = filePath;
            IsFileUploadCompleted = true;
            ErrorMessage = SPControlException.ToErrorMessage((int)EnumSpException.ドキュメント_エラーなし);
            ErrorCode = (int)EnumSpException.ドキュメント_エラーなし;

            //------------------
            SPWriteLog.Instance.Debug("End");
        }


    }
}
