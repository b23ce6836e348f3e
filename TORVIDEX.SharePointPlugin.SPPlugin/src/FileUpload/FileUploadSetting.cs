/*
 * Holds the settings of one upload destination, identified by GUID. ControlApplicationSetting
 * stores these settings as XML and deep-copies them with XmlSerializer.
 */
using TORVIDEX.SharePointPlugin.SPAccessLib;
using TORVIDEX.SharePointPlugin.SPAccessLib.SPObject;
using TORVIDEX.SharePointPlugin.SPStandardLib;
using System;

namespace TORVIDEX.SharePointPlugin.SPPlugin.FileUpload
{
    /// <summary>
    /// ファイルアップロード設定
    /// </summary>
    public class FileUploadSetting
    {
        /// <summary>
        /// 設定を識別するGUID
        /// </summary>
        public Guid GUID { get; set; }

        /// <summary>
        /// 選択した出力先フォルダー（対象のDocLIb）のツリーパス情報取得
        /// </summary>
        public TreeNodeInformation SelectedFileUploadTreeNodeInfo { get; set; }

        /// <summary>
        /// アカウント情報
        /// </summary>
        public LoginAccountInformation AccountInfo { get; set; }

        /// <summary>
        /// チェックイン時のコメント
        /// </summary>
        public string CheckinComment { get; set; }

        /// <summary>
        /// 既定値（索引項目）を入力しない
        /// </summary>
        public bool IsAutoInputIndex { get; set; }

        /// <summary>
        /// 選択した出力先フォルダー（対象のDocLIb）の必須フィールドリスト
        /// </summary>
        public DocLibFieldInformation DocLibFieldInfo { get; set; }


        /// <summary>
        /// コンストラクタ
        /// </summary>
        public FileUploadSetting()
        {
            // XmlSerializer uses this public parameterless constructor when reading and copying.
            // Elements missing from the XML therefore keep these defaults: non-null account, tree
            // node and field objects, an empty check-in comment, and IsAutoInputIndex set to true.
            // GUID keeps its default value until CreateFileUploadSetting assigns a new one.
            SPWriteLog.Instance.Debug("Start");
            //------------------
            GUID = new Guid();
            AccountInfo = new LoginAccountInformation();
            SelectedFileUploadTreeNodeInfo = new TreeNodeInformation();
            CheckinComment = String.Empty;
            DocLibFieldInfo = new DocLibFieldInformation();
            IsAutoInputIndex = true;


            //------------------
            SPWriteLog.Instance.Debug("End");
        }

    }
}
