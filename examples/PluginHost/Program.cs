// Example host of the SharePoint upload plug-in (SPPlugin): does the host application's part and no
// more. It sets the install root the plug-in reads, creates the plug-in classes and calls one
// entry point per verb on its command line, printing each return code and out-value. A failing
// entry point throws; its HResult is the code a COM host would get.
using System;
using System.IO;
using Microsoft.Win32;
using TORVIDEX.SharePointPlugin.SPPlugin;

namespace PluginHost
{
    /// <summary>
    /// Runs one plug-in call per verb, in order. The calls share the setting id, the window handle
    /// and a CPP object that is created when first needed. The exit code is 1 on a usage error, 2
    /// if any call failed and 0 otherwise.
    /// </summary>
    static class Program
    {
        const string Usage = "verbs: connect disconnect create copy delete setting execute <list-file> [--delete] summary " +
            "export <dir> import <dir> folder properties get-account set-account <url> <user> <password> <domain> path language <id>";

        /// <summary>
        /// Needed because the entry points open Windows Forms dialogs, which require a
        /// single-threaded apartment.
        /// </summary>
        [STAThread]
        static int Main(string[] args)
        {
            if (args.Length == 0) { Console.WriteLine(Usage); return 1; }
            // The installer's part: the plug-in reads its data files from this folder.
            string dir = AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar);
            // Writes under HKEY_LOCAL_MACHINE, so the program needs administrator rights. This
            // runs on every start, before any plug-in class is created.
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Selnevel Electronics Inc.\CaptureOnTouch\SharePointPlugin"))
                key.SetValue("InstallRoot", dir);

            // The setting id made by create/copy, kept for the next call and the next run.
            string idFile = Path.Combine(dir, "setting-id.txt");
            // Guid.Empty when no id file exists yet, and verbs such as setting or delete then pass
            // Guid.Empty on. A damaged file makes Parse throw outside the try, which ends the run.
            Guid id = File.Exists(idFile) ? Guid.Parse(File.ReadAllText(idFile).Trim()) : Guid.Empty;
            ICOTPlugin2 cot = new COT_SPPluginV2();
            ICPPPlugin cpp = null;
            // No owner window is passed to any entry point that opens a dialog.
            IntPtr hWnd = IntPtr.Zero;
            int failures = 0;

            for (int i = 0; i < args.Length; i++)
            {
                string verb = args[i], value = null;
                try
                {
                    // Created only when the first verb that needs it comes up, then reused. If its
                    // constructor throws, cpp stays null and the next such verb tries again.
                    if (cpp == null && Array.IndexOf(new[] { "folder", "properties", "get-account", "set-account", "path" }, verb) >= 0)
                        cpp = new CPP_SPPlugin();
                    int rc;
                    switch (verb)
                    {
                        case "connect": rc = cot.Connect(); value = cot.Name + " " + cot.Version + ", icon " + cot.Icon; break;
                        case "disconnect": rc = cot.Disconnect(); break;
                        // create and copy save the new id at once, so a later verb in this run and
                        // the next run both use it. copy replaces the current id with the copy's
                        // id.
                        case "create": rc = cot.CreateID(ref id); File.WriteAllText(idFile, id.ToString()); value = id.ToString(); break;
                        case "copy": { Guid dst = Guid.Empty; rc = cot.CopyID(id, ref dst); id = dst; File.WriteAllText(idFile, id.ToString()); value = id.ToString(); break; }
                        case "delete": rc = cot.DeleteID(id); value = id.ToString(); break;
                        case "setting": rc = cot.ShowSetting(id, hWnd); break;
                        case "execute":
                            {
                                // Takes the next argument as the list file. If there is none,
                                // IndexOutOfRangeException is caught below and counted as a
                                // failure, and the loop ends because i has passed the end.
                                string list = Path.GetFullPath(args[++i]);
                                // --delete counts only directly after the list file. For example,
                                // "execute a.txt --delete summary" takes both arguments and then
                                // goes on with summary.
                                bool delete = i + 1 < args.Length && args[i + 1] == "--delete";
                                if (delete) i++;
                                rc = cot.Execute(id, list, delete, hWnd);
                                break;
                            }
                        // The leading newline puts the summary on its own lines below the return
                        // code.
                        case "summary": { string text = ""; rc = cot.SettingsSummary(id, ref text); value = Environment.NewLine + text; break; }
                        case "export": rc = cot.Export(Path.GetFullPath(args[++i])); break;
                        case "import": rc = cot.Import(Path.GetFullPath(args[++i])); break;
                        case "folder": { string path = ""; rc = cpp.ShowFolderSelectDialog(id, hWnd, ref path); value = path; break; }
                        case "properties": rc = cpp.ShowFilePropetyDialog(id, hWnd); break;
                        case "get-account":
                            {
                                string url = "", user = "", password = "", domain = "";
                                rc = cpp.GetAccountInfo(id, ref url, ref user, ref password, ref domain);
                                value = $"url={url} user={user} password={password} domain={domain}";
                                break;
                            }
                        // Takes the next four arguments as url, user, password and domain,
                        // evaluated left to right.
                        case "set-account": rc = cpp.SetAccountInfo(id, args[++i], args[++i], args[++i], args[++i]); break;
                        case "path": { string path = ""; rc = cpp.GetSendFolderFullPath(id, ref path); value = path; break; }
                        // ushort.Parse throws on a non-number or on a value over 65535, and that
                        // is counted like any other failure.
                        case "language": rc = cot.SetLanguageID(ushort.Parse(args[++i])); break;
                        // An unknown verb stops at once with code 1 and skips the remaining verbs,
                        // even if earlier verbs have already run.
                        default: Console.WriteLine("unknown verb " + verb + "; " + Usage); return 1;
                    }
                    // Any code other than S_OK counts as a failure. X8 prints negative codes as
                    // two's complement; for example, -2147467259 prints as 0x80004005.
                    if (rc != COT_Status.S_OK) failures++;
                    Console.WriteLine($"{verb}: 0x{rc:X8}" + (value != null ? " " + value : ""));
                }
                catch (Exception e)
                {
                    failures++;
                    // After a thrown failure the loop goes on with the next verb.
                    Console.WriteLine($"{verb}: 0x{e.HResult:X8} ({e.GetType().Name})");
                }
            }
            // 2 if any verb failed and 0 otherwise; usage errors have already returned 1.
            return failures == 0 ? 0 : 2;
        }
    }
}
