/*
 * Holds shared constants and three static members used across the plug-in: label width and length
 * limits, fixed name strings, a shared empty Control, the install directory, a normalised site URL
 * and the help file path. InstallDir reads the install root from the local-machine registry, and
 * HelpFileFullPath builds on it by appending a help file name picked from TorvidexLoc.localeID.
 * ToEnableSharePointSiteURL trims a site URL and drops a trailing page name. Both properties
 * re-read their sources on every access, and their failures are swallowed and returned as an empty
 * string.
 */
using System;
using System.Windows.Forms;
using Microsoft.Win32;
using TORVIDEX.SharePointPlugin.SPAccessLib;
using TORVIDEX.SharePointPlugin.SPStandardLib;

namespace TORVIDEX.SharePointPlugin.SPPlugin
{
    class SPPluginDefine
    {
        /// <summary>
        /// A single Control created when the class is first initialised and shared by every caller
        /// in the process.
        /// </summary>
        public static Control EmptyControl = new Control();
        public const int EditFieldFormLabelMinWidth = 100;
        public const int EditFieldFormLabelMaxWidth = 200;
        public const int EditFieldFormLabelMaxLength = 65535;
        public const int FileNameLabelMaxLength = 100;
        public const string CompanyName = "Selnevel Electronics";
        public const string SolutionName = "SharePointPlugin";
        public const string TRUE = "TRUE";
        public const string FALSE = "FALSE";

        // プラグインのインストール場所
        public static string InstallDir
        {
            // Returns the install root from HKLM, always with a trailing backslash, or an empty
            // string if reading fails.
            get
            {
                SPWriteLog.Instance.Debug("Start");
                string result = string.Empty;
                try
                {
                    // Opened read-only because of the false argument; a missing key returns null
                    // here, so result stays empty instead of throwing.
                    RegistryKey regkey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Selnevel Electronics Inc." +
                                                                          @"\CaptureOnTouch\SharePointPlugin", false);
                    if (null != regkey)
                    {
                        // A missing InstallRoot value makes result null, so the EndsWith call
                        // below throws and the catch turns that into an empty string; a non-string
                        // value fails this cast and ends the same way.
                        result = (string)(regkey.GetValue("InstallRoot"));
                        regkey.Close();
                    }
                    // Appending the backslash lets callers add a file name directly, as
                    // HelpFileFullPath does.
                    if (result != string.Empty && false == result.EndsWith("\\"))
                    {
                        result += "\\";
                    }
                }
                catch
                {
                    // Any registry or access failure is reported only as an empty string, so
                    // callers cannot tell a failure from a missing install root.
                    result = string.Empty;
                }
                SPWriteLog.Instance.Trace("ret:" + ((null != result) ? result : "null"));
                SPWriteLog.Instance.Debug("End");
                return result;
            }
        }

        // SharePointの共有サイト「URL」→「有効化するURL」を作成する
        public static string ToEnableSharePointSiteURL(String src_str)
        {
            SPWriteLog.Instance.Debug("Start");
            string result = src_str;

            // Null or empty input is returned unchanged, without trimming.
            if (!String.IsNullOrEmpty(src_str))
            {
                result = result.Trim();
                // Trim removes surrounding whitespace and TrimEnd removes every trailing slash, so
                // " site/Pages/Home.aspx/ " becomes "site/Pages/Home.aspx" before the search.
                result = result.TrimEnd(new Char[] { '/' });

                // The index is taken from the trimmed input, so trailing spaces or a slash after
                // ".aspx" still let the page be stripped.
                int index = result.LastIndexOf(".aspx", System.StringComparison.OrdinalIgnoreCase);

                // An index of 0 is excluded, so an input that starts with ".aspx" is never cut.
                if (0 < index)
                {
                    // Only a final ".aspx" is stripped: in "site/Pages/Home.aspx" the index 15
                    // equals 20 minus 5, while "site/x.aspx?id=1" is left as it is.
                    if (result.Length - ".aspx".Length == index)
                    {
                        int lastIndexOfShrash = result.LastIndexOf('/');
                        // With no slash (-1) or a slash only at position 0, nothing is removed, so
                        // "Home.aspx" stays "Home.aspx"; otherwise "site/Pages/Home.aspx" becomes
                        // "site/Pages".
                        if (0 < lastIndexOfShrash)
                        {
                            result = result.Substring(0, lastIndexOfShrash);
                        }
                    }
                }
            }
            SPWriteLog.Instance.Trace("ret:" + ((null != result) ? result : "null"));
            SPWriteLog.Instance.Debug("End");
            return result;
        }

        // ヘルプファイルのフルパスファイル名取得
        public static string HelpFileFullPath
        {
            get
            {
                SPWriteLog.Instance.Debug("Start");
                string result = string.Empty;
                try
                {
                    // InstallDir already ends in a backslash when it is non-empty, so the file
                    // name below is appended straight after it.
                    result = InstallDir;
                    // An empty install dir yields an empty path, not a bare file name.
                    if (false == string.IsNullOrEmpty(result))
                    {
                        // Any locale without its own help file, including the default case, falls
                        // back to the _EN help file.
                        switch (TorvidexLoc.localeID)
                        {
                            // Several listed cases select the same _EN file as the default branch,
                            // so removing one of them would not change its result.
                            case 1041:
                                result += "ScanToSharePoint_JP.chm";
                                break;
                            case 1042:
                                result += "ScanToSharePoint_KR.chm";
                                break;
                            case 1049:
                                result += "ScanToSharePoint_EN.chm";
                                break;
                            case 1034:
                                result += "ScanToSharePoint_SP.chm";
                                break;
                            case 1033:
                                result += "ScanToSharePoint_EN.chm";
                                break;
                            case 1036:
                                result += "ScanToSharePoint_FR.chm";
                                break;
                            case 1040:
                                result += "ScanToSharePoint_IT.chm";
                                break;
                            case 1043:
                                result += "ScanToSharePoint_DU.chm";
                                break;
                            case 2070:
                                result += "ScanToSharePoint_EN.chm";
                                break;
                            case 1028:
                                result += "ScanToSharePoint_EN.chm";
                                break;
                            case 2052:
                                result += "ScanToSharePoint_CN.chm";
                                break;
                            case 1031:
                                result += "ScanToSharePoint_GE.chm";
                                break;
                            case 1054:
                                result += "ScanToSharePoint_EN.chm";
                                break;
                            case 1066:
                                result += "ScanToSharePoint_EN.chm";
                                break;
                            case 1055:
                                result += "ScanToSharePoint_TR.chm";
                                break;
                            default:
                                result += "ScanToSharePoint_EN.chm";
                                break;
                        }
                    }
                }
                catch
                {
                    // Catches anything thrown while reading the locale or building the path, so
                    // this getter never throws to its caller.
                    result = string.Empty;
                }
                SPWriteLog.Instance.Trace("ret:" + result);
                SPWriteLog.Instance.Debug("End");
                return result;
            }
        }

    }
}
