/*
 * Builds the localized summary text for an upload setting: the user name and, only when a user
 * name is set, the upload destination name.
 */
using TORVIDEX.SharePointPlugin.SPPlugin.FileUpload;
using TORVIDEX.SharePointPlugin.SPStandardLib;

namespace TORVIDEX.SharePointPlugin.SPPlugin
{
    public class SPPluginSettingSummary
    {
        public string Get(FileUploadSetting fileUploadSetting)
        {
            string txt = string.Empty;

            // With no user name, the destination is left out and the result is the localized
            // user-name label and "No setting" joined by a colon.
            if (string.IsNullOrEmpty(fileUploadSetting.AccountInfo.UserName))
            {
                txt = string.Format("{0}:{1}",
                                TorvidexLoc.Instance.Loc("User name"),
                                TorvidexLoc.Instance.Loc("No setting")
                );
            }
            else
            {
                // The two lines are joined with CRLF; for example, a set user name with an empty
                // destination name gives the user line, then the destination label followed by the
                // localized "No setting".
                txt = string.Format("{0}:{1}\r\n{2}:{3}",
                                TorvidexLoc.Instance.Loc("User name"),
                                fileUploadSetting.AccountInfo.UserName,
                                TorvidexLoc.Instance.Loc("Upload destination"),
                                (string.IsNullOrEmpty(fileUploadSetting.SelectedFileUploadTreeNodeInfo.Name))
                                    ? TorvidexLoc.Instance.Loc("No setting")
                                    : fileUploadSetting.SelectedFileUploadTreeNodeInfo.Name
                );
            }

            return txt;
        }

    }
}
