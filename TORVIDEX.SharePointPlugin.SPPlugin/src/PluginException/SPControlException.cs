using TORVIDEX.SharePointPlugin.SPAccessLib;

namespace TORVIDEX.SharePointPlugin.SPPlugin.PluginException
{
    /// <summary>
    /// Plug-in error codes (0x2000 range) whose value the code does not compare as a literal.
    /// </summary>
    public enum EnumSpException
    {
        ドキュメント_エラーなし = 8192,
        アプリケーション設定_未取得 = 8194,
        ファイルアップロード設定_存在しない = 8195,
        ファイルアップロード設定_登録済み = 8198,
        ファイルアップロード設定_情報作成失敗 = 8200,
        ファイルアップロード設定_情報削除失敗 = 8201,
    }

    /// <summary>
    /// Error raised by the plug-in itself. SimpleError is the plug-in text for the code (the list
    /// of results shows it); DetailError is the message the thrower gave.
    /// </summary>
    public class SPControlException : SPAccessLibException
    {
        public SPControlException(string message, int code) : base(message, code)
        {
            this.SimpleError = ToErrorMessage(code);
            this.DetailError = message;
        }

        /// <summary>
        /// Text for a plug-in code; codes outside the plug-in range get the access library's text.
        /// </summary>
        public static new string ToErrorMessage(int code)
        {
            switch (code)
            {
                case (int)EnumSpException.ドキュメント_エラーなし:
                    return "Upload completed.";
                case 8193:
                    return "ID of the setting is not specified.";
                case (int)EnumSpException.アプリケーション設定_未取得:
                    return "Settings of the plug-in have not been loaded.";
                case (int)EnumSpException.ファイルアップロード設定_存在しない:
                    return "Setting of the specified ID does not exist.";
                case 8197:
                    return "List of files to upload or upload destination is not set.";
                case (int)EnumSpException.ファイルアップロード設定_登録済み:
                    return "Setting of the specified ID is already registered.";
                case 8199:
                    return "File to upload does not exist. ";
                case (int)EnumSpException.ファイルアップロード設定_情報作成失敗:
                    return "Failed to create setting.";
                case (int)EnumSpException.ファイルアップロード設定_情報削除失敗:
                    return "Failed to delete setting.";
                case 8202:
                    return "Login information of Microsoft SharePoint site is not set or is not valid.";
                case 8203:
                    return "No document library was found on Microsoft SharePoint site.";
                case 8205:
                    return "Upload was cancelled.";
                case 8206:
                    return "Plug-in cannot be executed now.";
                case 8207:
                    return "URL of Microsoft SharePoint site is not set.";
                default:
                    return SPAccessLibException.ToErrorMessage(code);
            }
        }
    }
}
