/*
 * Carries the inputs of one command to ControlCommandProcess.Execute and on to the command chosen
 * there. Every property has a private setter, so the values a constructor stores cannot change
 * afterwards. Each constructor fills only the fields its command needs. The constructors that take
 * a Guid first run RequestParam(Guid), so GUID is stored and "Call" is logged once before their
 * own assignments.
 */
using System;

using TORVIDEX.SharePointPlugin.SPAccessLib;
using TORVIDEX.SharePointPlugin.SPAccessLib.SPObject;
using TORVIDEX.SharePointPlugin.SPPlugin.ChangeWizardDisplay;

namespace TORVIDEX.SharePointPlugin.SPPlugin.Command
{
    /// <summary>
    /// 要求パラメータ情報クラス (the twin of ResultParam). Fields no constructor takes keep their
    /// defaults: Guid.Empty, language 0, WizardType.Initialize, IntPtr.Zero, null, false.
    /// </summary>
    internal class RequestParam
    {
        #region プロパティ
        public Guid GUID { get; private set; }

        public ushort LanguageID { get; private set; }

        public WizardType InitializeWizardPanelType { get; private set; }

        public IntPtr WindowHandle { get; private set; }

        /// <summary>
        /// Null unless the four-argument constructor set it; the path is stored as given, without
        /// checking that the file exists.
        /// </summary>
        public string FileListPath { get; private set; }

        public bool IsFileDelete { get; private set; }

        public LoginAccountInformation AccountInfo { get; private set; }
        #endregion プロパティ

        #region コンストラクタ
        public RequestParam()
        {
            SPWriteLog.Instance.Debug("Call");
        }

        public RequestParam(Guid guid)
        {
            SPWriteLog.Instance.Debug("Call");
            this.GUID = guid;
        }

        public RequestParam(ushort languageID)
        {
            SPWriteLog.Instance.Debug("Call");
            this.LanguageID = languageID;
        }

        public RequestParam(Guid guid, LoginAccountInformation accountInfo) : this(guid)
        {
            this.AccountInfo = accountInfo;
        }

        public RequestParam(Guid guid, WizardType wizardType, IntPtr hWindow) : this(guid)
        {
            this.InitializeWizardPanelType = wizardType;
            this.WindowHandle = hWindow;
        }

        public RequestParam(Guid guid, string fileListPath, bool isFileDelete, IntPtr hWindow) : this(guid)
        {
            this.FileListPath = fileListPath;
            this.IsFileDelete = isFileDelete;
            this.WindowHandle = hWindow;
        }
        #endregion コンストラクタ

        /// <summary>
        /// パラメータ情報のdebug用トレース出力用の文字列 (the password is left out)
        /// </summary>
        public override string ToString()
        {
            // WindowHandle and every AccountInfo member other than SiteUrl stay out of the string.
            // A null AccountInfo prints the text null, and a null FileListPath is concatenated as
            // an empty string.
            return "{ Guid:" + this.GUID + " / LanguageID:" + this.LanguageID
                + " / WizardType:" + this.InitializeWizardPanelType + " / FileListPath:" + this.FileListPath
                + " / IsFileDelete:" + this.IsFileDelete
                + " / SiteUrl:" + (this.AccountInfo != null ? this.AccountInfo.SiteUrl : "null") + " }";
        }
    }
}
