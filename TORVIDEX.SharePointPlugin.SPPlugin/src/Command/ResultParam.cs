/*
 * Holds the outcome of a menu selection: a Guid, a selected folder path, login account information
 * and an error code. Each constructor first calls Init to reset all four properties and then sets
 * at most one of them, so any property a constructor does not take keeps its reset value. ToString
 * builds a debug trace string from whichever properties are set.
 */
using System;

using TORVIDEX.SharePointPlugin.SPAccessLib.SPObject;
using TORVIDEX.SharePointPlugin.SPAccessLib;
using TORVIDEX.SharePointPlugin.SPStandardLib;


namespace TORVIDEX.SharePointPlugin.SPPlugin.Command
{
    /// <summary>
    /// メニュー選択結果パラメータ情報クラス
    /// </summary>
    internal class ResultParam
    {
        #region プロパティ

        /// <summary>
        /// Guid
        /// </summary>
        public Guid GUID { get; set; }

        /// <summary>
        /// 選択フォルダのフルパス
        /// </summary>
        public String SelectFolderPath { get; set; }

        /// <summary>
        /// アカウント情報
        /// </summary>
        public LoginAccountInformation AccountInfo { get; set; }

        /// <summary>
        /// エラーコード
        /// </summary>
        public int ErrorCode { get; set; }
        #endregion プロパティ

        #region コンストラクタ・デストラクタ
        public ResultParam()
        {
            SPWriteLog.Instance.Debug("Start");

            // Init runs before the single argument is assigned, so the other properties start at
            // Guid.Empty, an empty string, null and 0.
            Init();

            SPWriteLog.Instance.Debug("End");
        }

        /// <summary>
        /// ファイルアップロードに使うガイドのみの設定の場合
        /// </summary>
        public ResultParam(Guid guid)
        {
            SPWriteLog.Instance.Debug("Start");

            Init();
            this.GUID = guid;

            SPWriteLog.Instance.Debug("End");
        }

        /// <summary>
        /// アカウント情報のみの設定の場合
        /// </summary>
        public ResultParam(LoginAccountInformation accountInfo)
        {
            SPWriteLog.Instance.Debug("Start");

            Init();
            this.AccountInfo = accountInfo;

            SPWriteLog.Instance.Debug("End");
        }

        /// <summary>
        /// 選択フォルダのフルパスのみの設定の場合
        /// </summary>
        public ResultParam(String select_folderpath)
        {
            SPWriteLog.Instance.Debug("Start");

            Init();
            this.SelectFolderPath = select_folderpath;

            SPWriteLog.Instance.Debug("End");
        }
        #endregion コンストラクタ・デストラクタ

        #region メソッド
        /// <summary>
        /// パラメータ初期化
        /// </summary>
        public void Init()
        {
            // These reset values are the same ones ToString treats as "not set", so a property
            // left at its reset value is left out of the trace text.
            this.GUID = Guid.Empty;
            this.SelectFolderPath = string.Empty;
            this.AccountInfo = null;
            this.ErrorCode = 0;
        }

        /// <summary>
        /// パラメータ情報(ResultParam)のdebug用トレース出力用の文字列
        /// </summary>
        public override string ToString()
        {
            // Each part is added only when its property is set, and " / " goes between parts only
            // when text is already present. For example, an empty Guid, SelectFolderPath "C:\a",
            // no account and ErrorCode 5 give "{ SelectFolderPath:C:\a / ErrorCode:5 }". With
            // nothing set the result is "{  }".
            String retText = (this.GUID != Guid.Empty ? "Guid:" + this.GUID.ToString() : string.Empty);

            string selectFldrPath = !string.IsNullOrEmpty(this.SelectFolderPath) ? "SelectFolderPath:" + this.SelectFolderPath.ToString() : string.Empty;
            retText += ((retText != string.Empty) && (selectFldrPath != string.Empty) ? " / " + selectFldrPath : selectFldrPath);

            String accInfo = (this.AccountInfo != null ? "AccountInfo:" + this.AccountInfo.ToString() : string.Empty);
            retText += ((retText != string.Empty) && (accInfo != string.Empty) ? " / " + accInfo : accInfo);

            String errCode = (this.ErrorCode != 0 ? "ErrorCode:" + this.ErrorCode.ToString() : string.Empty);
            retText += ((retText != string.Empty) && (errCode != string.Empty) ? " / " + errCode : errCode);

            return "{ " + retText + " }";
        }
        #endregion メソッド
    }
}
