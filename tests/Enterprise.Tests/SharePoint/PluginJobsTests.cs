/*
 * Calls the plug-in through its two host interfaces against the local SharePoint test server and
 * drives the Windows Forms dialogs those calls open. Each call that shows a dialog is wrapped in
 * Drive, which starts a UI timer before the call. Because the dialogs run modal loops on the test
 * thread, the timer keeps ticking inside them and works through a queue of steps, each of which
 * acts once its form is visible. Setting entries are created through the host interface and
 * removed in Dispose, files to send are written to a work folder per test instance, and state.xml
 * is read back to check what the server stored.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using Microsoft.Win32;
using TORVIDEX.SharePointPlugin.SPAccessLib;
using TORVIDEX.SharePointPlugin.SPAccessLib.SPObject;
using TORVIDEX.SharePointPlugin.SPAccessLib.SPObject.SPField;
using TORVIDEX.SharePointPlugin.SPPlugin;
using TORVIDEX.SharePointPlugin.SPPlugin.ApplicationSetting;
using TORVIDEX.SharePointPlugin.SPPlugin.Command;
using TORVIDEX.SharePointPlugin.SPPlugin.FileUpload;
using TORVIDEX.SharePointPlugin.SPPlugin.PluginException;
using TORVIDEX.SharePointPlugin.SPPlugin.UI;
using Xunit;
using static Enterprise.Tests.SharePoint.EditFieldFormTests;

namespace Enterprise.Tests.SharePoint
{
    /// <summary>The plug-in's jobs as the host calls them (ICOTPlugin2 / ICPPPlugin), against the
    /// stand-in server; the dialogs they open are driven from the test.</summary>
    [Collection(PluginJobsTests.SharedState)]
    public class PluginJobsTests : IClassFixture<SharePointServerFixture>, IDisposable
    {
        /// <summary>The plug-in keeps its settings and last command result in statics, and every
        /// open form is in one list: the tests that use them run one at a time.</summary>
        public const string SharedState = "SharePoint plug-in statics and forms";

        readonly SharePointServerFixture site;
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own plug-in objects
        /// and connects and disconnects once.
        /// </summary>
        readonly ICOTPlugin2 cot = new COT_SPPluginV2();
        readonly ICPPPlugin cpp;
        /// <summary>
        /// Every GUID made by NewEntry is kept here so that Dispose deletes it and entries do not
        /// pile up in the shared settings file.
        /// </summary>
        readonly List<Guid> created = new List<Guid>();
        /// <summary>
        /// Set by UploadSetting to the Report type's ID, for comparison with the ContentTypeId the
        /// server stores.
        /// </summary>
        string reportTypeId;
        readonly string work = Path.Combine(Path.GetTempPath(), "spjobs-" + Guid.NewGuid().ToString("N"));

        public PluginJobsTests(SharePointServerFixture site)
        {
            this.site = site;
            // As the host's installer does: the plug-in finds its .loc and icon there.
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Selnevel Electronics Inc.\CaptureOnTouch\SharePointPlugin"))
                key.SetValue("InstallRoot", AppDomain.CurrentDomain.BaseDirectory);
            // The registry value above is written under HKEY_LOCAL_MACHINE, so the test process
            // needs rights to that hive. The work folder made here holds the files each test
            // sends.
            Directory.CreateDirectory(work);
            // The settings are loaded by Connect before the second interface object is created.
            cot.Connect();
            cpp = new CPP_SPPlugin();
        }

        public void Dispose()
        {
            foreach (Guid id in created)
            {
                // An entry may already be gone; the not-found exception is swallowed so the loop
                // still removes the rest.
                try { cot.DeleteID(id); } catch (COT_GuidNotFoundException) { }
            }
            cot.Disconnect();   // the last Disconnect saves the settings
            Directory.Delete(work, true);
        }

        Guid NewEntry()
        {
            Guid id = Guid.Empty;
            // CreateID writes the new GUID into id. It is recorded at once, so Dispose removes it
            // even if the test fails later.
            Assert.Equal(COT_Status.S_OK, cot.CreateID(ref id));
            created.Add(id);
            return id;
        }

        /// <summary>A setting as the wizard leaves it: alice's account with the given password, the
        /// folder Documents\Reports, the "Report" type with these values set on upload.</summary>
        Guid UploadSetting(string password, string reference)
        {
            Guid id = NewEntry();
            // Browsing always uses the correct password, so the folder and fields can be read;
            // only the stored account gets the password passed in.
            var account = new LoginAccountInformation(site.SiteUrl, "alice", "alice-pass", "", LoginAccountInformation.AuthenticationMethod.NON);
            var tree = new SPAccessTreeNodeService(account);
            tree.SetSelectedFileUploadTreeNodeInfo(tree.GetDocLibTreeNodeInfoList().First(n => n.Name == "Documents"));
            // Documents has the single subfolder Reports, so Single picks it.
            TreeNodeInformation reports = tree.GetSubFolderTreeNodeInfoList().Single();
            var fields = new SPAccessFieldInformationService(account);
            fields.SetSelectedFileUploadTreeNodeInfo(reports);
            DocLibInformation docLib = fields.GetDocLibInfo();
            docLib.SetSelectContentTypeInfo("Report");
            DocLibFieldInformation chosen = docLib.FindSelectContentTypeDocLibFieldInfo();
            reportTypeId = chosen.ContentTypeInfo.ID;
            // The values are set on the chosen type's own field objects, so the copy made below
            // carries them.
            chosen.FieldInfoList.First(f => f.FieldName == "ContentType").FieldValue = "Report";
            chosen.FieldInfoList.First(f => f.FieldName == "Reference").FieldValue = reference;
            // Stored as base-type fields, as the wizard stores them.
            chosen.FieldInfoList = chosen.FieldInfoList.Select(f => new FieldInformation(f)).ToList();

            // Gets the entry's setting object, fills it in and writes it back with
            // SetFileUploadSetting.
            FileUploadSetting setting = ControlApplicationSetting.GetFileUploadSetting(id);
            // A separate account object holds the given password; a wrong one makes the upload ask
            // for a login again.
            setting.AccountInfo = new LoginAccountInformation(site.SiteUrl, "alice", password, "", LoginAccountInformation.AuthenticationMethod.NON);
            setting.SelectedFileUploadTreeNodeInfo = reports;
            setting.DocLibFieldInfo = chosen;
            setting.IsAutoInputIndex = true;
            setting.CheckinComment = "scanned";
            ControlApplicationSetting.SetFileUploadSetting(setting);
            return id;
        }

        string ListFile(params string[] names)
        {
            // Each file gets the text "content of <name>" so the server's copy can be compared
            // later. The list holds full paths, one per line, such as <work>/scan-1.txt.
            var paths = names.Select(n => Path.Combine(work, n)).ToArray();
            foreach (string p in paths) File.WriteAllText(p, "content of " + Path.GetFileName(p));
            string list = Path.Combine(work, "list.txt");
            File.WriteAllLines(list, paths);
            return list;
        }

        XmlElement StateItem(string list, string path)
        {
            var state = new XmlDocument();
            state.Load(Path.Combine(site.DataDir, "state.xml"));
            // The file is loaded afresh on each call, so it reflects the server's latest writes;
            // the result is null when the item does not exist.
            return (XmlElement)state.SelectSingleNode($"/State/List[@Title='{list}']/Item[@Path='{path}']");
        }

        #region Dialog driving

        /// <summary>One step: when a visible T is open, act on it (true once it has acted).</summary>
        static Func<bool> On<T>(Func<T, bool> act) where T : Form =>
            () => Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible) is T form && act(form);

        /// <summary>Presses the button after the current tick, so a dialog it opens runs in its own loop.</summary>
        static bool Press(Form form, string button)
        {
            // If the click ran inside the tick and opened a modal dialog, the dialog's loop would
            // run while Drive's busy flag is still set, and every later tick would return at once.
            // Queued this way, the click runs after the tick has finished.
            form.BeginInvoke((Action)(() => Input<Button>(form, button).PerformClick()));
            // Returning true tells Drive the step is done, even though the click has not run yet.
            return true;
        }

        /// <summary>
        /// Each row is its subitem texts joined with '|', for example "Reference|Yes|RPT-2024-077"
        /// followed by the remaining columns.
        /// </summary>
        static string[] Rows(ListView view) =>
            view.Items.Cast<ListViewItem>().Select(i => string.Join("|", i.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text))).ToArray();

        /// <summary>
        /// The plug-in's error form and Mono's message box both count as error windows.
        /// </summary>
        static bool IsErrorWindow(Form f) => f is ErrorMessageForm || f.GetType().Name == "MessageBoxForm";

        static string ErrorText(Form f) => f is ErrorMessageForm
            ? Input<Label>(f, "Label_Message").Text + " / " + Input<TextBox>(f, "TextBox_Detail").Text
            // Mono's message box keeps its text in this field.
            : f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(f) as string;

        /// <summary>Runs a plug-in call whose dialogs open modally on this thread. A UI timer polls
        /// for the next step's form and acts on it; error windows are noted and closed; after 30 s
        /// every window is closed so that the call returns; a window still open 2 s after the last step is
        /// noted and closed. Returns what was noted.</summary>
        static List<string> Drive(Action call, params Func<bool>[] steps)
        {
            // Steps run strictly in order; a step is tried only after all earlier steps have
            // acted.
            var pending = new Queue<Func<bool>>(steps);
            var errors = new List<string>();
            var clock = Stopwatch.StartNew();
            // Restarted whenever a step acts, to time the 2 s wait before stray windows are
            // closed.
            var lastStep = Stopwatch.StartNew();
            // A tick that starts while another tick is still inside a step returns at once instead
            // of running a second step.
            bool busy = false;
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                if (busy) return;
                busy = true;
                try
                {
                    // Only visible forms count; hidden forms still listed in OpenForms are
                    // ignored.
                    var open = Application.OpenForms.Cast<Form>().Where(f => f.Visible).ToList();
                    // The 30 s limit is checked first, so a stuck step cannot keep the call from
                    // returning; once the forms close, their modal loops end and call() returns.
                    if (clock.Elapsed > TimeSpan.FromSeconds(30))
                        open.ForEach(f => f.Close());
                    else if (open.Any(IsErrorWindow))
                        open.Where(IsErrorWindow).ToList().ForEach(f => { errors.Add(ErrorText(f)); f.Close(); });
                    else if (pending.Count > 0 && pending.Peek()())
                    {
                        // A step leaves the queue only when its predicate returns true; false
                        // keeps it at the head for the next tick.
                        pending.Dequeue();
                        lastStep.Restart();
                    }
                    else if (pending.Count == 0 && lastStep.Elapsed > TimeSpan.FromSeconds(2))
                        // A window no step waits for (the progress window comes and goes by itself).
                        open.Where(f => !(f is ProgressDialog)).ToList().ForEach(f => { errors.Add("unexpected " + f.GetType().Name); f.Close(); });
                }
                catch (Exception ex)
                {
                    // A failing step is noted and the remaining steps are dropped. Later ticks
                    // then treat any windows still open as strays and close them, and the test
                    // sees the failure in the returned list.
                    errors.Add("step failed: " + ex.Message);
                    pending.Clear();
                }
                finally { busy = false; }
            };
            // The timer starts before the call, so it is already ticking when the first dialog's
            // modal loop begins.
            timer.Start();
            // Disposing the timer in finally stops it even when the call throws, so it cannot act
            // on a later test's forms.
            try { call(); }
            finally { timer.Dispose(); }
            // If any step was never reached, the test fails with the noted errors in the message.
            Assert.True(pending.Count == 0, pending.Count + " step(s) not reached; " + string.Join(" | ", errors));
            return errors;
        }

        #endregion

        [Fact]
        public void AccountIsStoredEncryptedAndReadBackPlain()
        {
            Guid id = NewEntry();
            Assert.Equal(COT_Status.S_OK, cpp.SetAccountInfo(id, site.SiteUrl, "bob", "Pl41n-Secret", "SPDEMO"));
            cot.Disconnect();   // saves
            // FileFullPath is the settings file that the plug-in wrote on Disconnect.
            string file = File.ReadAllText(ControlApplicationSetting.FileFullPath);
            Assert.Contains("<UserName>bob</UserName>", file);
            Assert.DoesNotContain("Pl41n-Secret", file);

            cot.Connect();      // reloads the file
            string url = null, user = null, password = null, domain = null;
            Assert.Equal(COT_Status.S_OK, cpp.GetAccountInfo(id, ref url, ref user, ref password, ref domain));
            // The password comes back exactly as it was set, so its stored form is converted back
            // when the file is loaded.
            Assert.Equal(new[] { site.SiteUrl, "bob", "Pl41n-Secret", "SPDEMO" }, new[] { url, user, password, domain });
            // An unknown id is told apart from other failures.
            Assert.Throws<COT_GuidNotFoundException>(() => cpp.SetAccountInfo(Guid.NewGuid(), site.SiteUrl, "bob", "x", ""));
        }

        [Fact]
        public void SettingsWizardGoesFromLoginToAFolderAndContentTypeAndStoresThem()
        {
            Guid id = NewEntry();
            string[] libraries = null, files = null, properties = null;
            // The call returns only when the wizard closes. Five steps fill in the login page,
            // pick the Reports folder, set the check-in options, edit the Report type's fields and
            // finish.
            var errors = Drive(() => Assert.Equal(COT_Status.S_OK, cot.ShowSetting(id, IntPtr.Zero)),
                On<SettingWizardForm>(w =>
                {
                    // The same wizard form shows one panel per page, so each step checks its own
                    // panel's visibility to wait for its page.
                    if (!w.Panel_Login.Visible) return false;
                    w.TextBox_URL.Text = site.SiteUrl;
                    w.TextBox_User.Text = "alice";
                    w.TextBox_Password.Text = "alice-pass";
                    return Press(w, "Button_Next");
                }),
                On<SettingWizardForm>(w =>
                {
                    // The step also waits until the tree has its root node before reading the
                    // libraries.
                    if (!w.Panel_Upload.Visible || w.TreeView_Document.Nodes.Count == 0) return false;
                    TreeNode root = w.TreeView_Document.Nodes[0];
                    libraries = root.Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray();
                    TreeNode documents = root.Nodes.Cast<TreeNode>().First(n => n.Text == "Documents");
                    // Expanding the node makes the wizard read its folders, so Reports is there to
                    // select; selecting it fills the file list that is read next.
                    documents.Expand();   // reads its folders
                    w.TreeView_Document.SelectedNode = documents.Nodes.Cast<TreeNode>().Single(n => n.Text == "Reports");
                    files = w.ListView_FileList.Items.Cast<ListViewItem>().Select(i => i.Text).ToArray();
                    return Press(w, "Button_Next");
                }),
                On<SettingWizardForm>(w =>
                {
                    if (!w.Panel_Checkin.Visible) return false;
                    w.TextBox_Comment.Text = "scanned";
                    w.CheckBox_AutoInputIndex.Checked = true;
                    return Press(w, "Button_EditField");
                }),
                On<EditFieldForm>(f =>
                {
                    var type = Input<ComboBox>(f, "ContentType");
                    // In Windows Forms, setting SelectedItem from code does not raise
                    // SelectionChangeCommitted, so the protected handler is called through
                    // reflection.
                    type.SelectedItem = "Report";
                    // As the user's pick does: the inputs are laid out again for the type.
                    typeof(ComboBox).GetMethod("OnSelectionChangeCommitted", BindingFlags.NonPublic | BindingFlags.Instance)
                        .Invoke(type, new object[] { EventArgs.Empty });
                    Input<TextBox>(f, "Reference").Text = "RPT-2024-077";
                    return Press(f, "button_OK");
                }),
                On<SettingWizardForm>(w =>
                {
                    // The step waits until the edit form is no longer visible, so the property
                    // list is read after the edit form has closed.
                    if (Application.OpenForms.OfType<EditFieldForm>().Any(f => f.Visible)) return false;
                    properties = Rows(w.ListView_Field);
                    return Press(w, "Button_Finish");
                }));
            Assert.Empty(errors);
            Assert.Equal(new[] { "Documents", "Archive" }, libraries);
            Assert.Contains("Q1-report.txt", files);
            // The Reference row shows Yes and the value typed in the edit form.
            Assert.Contains(properties, r => r.StartsWith("Reference|Yes|RPT-2024-077|"));

            string folder = null, summary = null;
            Assert.Equal(COT_Status.S_OK, cpp.GetSendFolderFullPath(id, ref folder));
            // The send folder is returned as a backslash path under the site URL, not as the
            // folder's URL.
            Assert.Equal(site.SiteUrl + @"\Documents\Reports", folder);
            Assert.Equal(COT_Status.S_OK, cot.SettingsSummary(id, ref summary));
            // The summary names the folder by its last segment only, Reports, with CRLF between
            // the two lines.
            Assert.Equal("User name:alice\r\nUpload destination:Reports", summary);
            FileUploadSetting stored = ControlApplicationSetting.GetFileUploadSetting(id);
            Assert.Equal(("Report", "RPT-2024-077", "scanned", true, site.SiteUrl + "/Documents/Reports"),
                (stored.DocLibFieldInfo.ContentTypeInfo.Name, stored.DocLibFieldInfo.FieldInfoList.Single(f => f.FieldName == "Reference").FieldValue,
                 stored.CheckinComment, stored.IsAutoInputIndex, stored.SelectedFileUploadTreeNodeInfo.URL));
        }

        [Fact]
        public void UploadSendsTheListedFilesWithTheirValuesChecksThemInAndAsksBeforeOverwriting()
        {
            Guid id = UploadSetting("alice-pass", "RPT-2024-042");
            string list = ListFile("scan-1.txt", "Q1-report.txt");
            string question = null;
            string[] results = null;
            // Q1-report.txt already exists in Reports on the server, so the upload stops to ask
            // before overwriting it, and shows the result list once both files are sent.
            var errors = Drive(() => Assert.Equal(COT_Status.S_OK, cot.Execute(id, list, true, IntPtr.Zero)),
                On<ConfirmOverWriteForm>(f =>
                {
                    question = Input<Label>(f, "Label_Message").Text;
                    return Press(f, "Button_OverWrite");
                }),
                On<UploadResultForm>(f =>
                {
                    results = Rows(Input<ListView>(f, "ListView_Result"));
                    return Press(f, "Button_OK");
                }));
            Assert.Empty(errors);
            Assert.Contains("[Q1-report.txt]", question);
            string done = SPControlException.ToErrorMessage(8192);
            // Each result row is the local path followed by the message for code 8192, in the
            // order of the list file.
            Assert.Equal(new[] { Path.Combine(work, "scan-1.txt") + "|" + done, Path.Combine(work, "Q1-report.txt") + "|" + done }, results);

            // The new file is at 1.0 after its first check-in, while the file that already existed
            // ends at 2.0.
            foreach (var (name, version) in new[] { ("scan-1.txt", "1.0"), ("Q1-report.txt", "2.0") })
            {
                XmlElement item = StateItem("Documents", "Reports/" + name);
                Assert.Equal((reportTypeId, "", version, "scanned", "RPT-2024-042"),
                    (item.GetAttribute("ContentTypeId"), item.GetAttribute("CheckedOutBy"), item.GetAttribute("Version"),
                     item.GetAttribute("CheckinComment"), item.SelectSingleNode("Value[@Name='Reference']").InnerText));
                // The server's copy holds the text that ListFile wrote, so the file body was sent
                // and not only its properties.
                Assert.Equal("content of " + name, File.ReadAllText(Path.Combine(site.DataDir, "Documents", "Reports", name)));
                // Sent files are deleted when the host asks for it.
                Assert.False(File.Exists(Path.Combine(work, name)));
            }
        }

        [Fact]
        public void SummaryNamesTheUserAndTheDestinationOrSaysNoSetting()
        {
            Guid id = NewEntry();
            string text = null;
            // An entry without an account gives a one-line summary; once an account is set, a
            // destination line appears with its own "No setting".
            cot.SettingsSummary(id, ref text);
            Assert.Equal("User name:No setting", text);
            cpp.SetAccountInfo(id, site.SiteUrl, "alice", "alice-pass", "");
            cot.SettingsSummary(id, ref text);
            Assert.Equal("User name:alice\r\nUpload destination:No setting", text);
            // An unknown GUID throws instead of returning a summary.
            Assert.Throws<COT_SettingSummaryException>(() => cot.SettingsSummary(Guid.NewGuid(), ref text));
        }

        [Fact]
        public void ExportedSettingsFileIsImportedBack()
        {
            Guid id = NewEntry();
            cpp.SetAccountInfo(id, site.SiteUrl, "bob", "bob-pass", "");
            string folder = Path.Combine(work, "export");
            Directory.CreateDirectory(folder);
            // Export returns 0 and writes the settings file under its usual file name into the
            // folder.
            Assert.Equal(0, cot.Export(folder));
            Assert.True(File.Exists(Path.Combine(folder, ControlApplicationSetting.FileNameWithExtension)));
            // An existing export is not overwritten.
            Assert.Throws<COT_ExportException>(() => cot.Export(folder));

            // After the delete the entry is unknown and GetAccountInfo throws; importing the
            // exported file brings the account back with its password.
            cot.DeleteID(id);
            string url = null, user = null, password = null, domain = null;
            Assert.Throws<COT_GuidNotFoundException>(() => cpp.GetAccountInfo(id, ref url, ref user, ref password, ref domain));
            Assert.Equal(0, cot.Import(folder));
            cpp.GetAccountInfo(id, ref url, ref user, ref password, ref domain);
            Assert.Equal(("bob", "bob-pass"), (user, password));
            // The work folder holds no settings file at its top level, only the export folder, so
            // importing from it throws.
            Assert.Throws<COT_ImportException>(() => cot.Import(work));
        }

        [Fact]
        public void WrongPasswordAsksToLogInAgainUntilCancelledAndUploadsNothing()
        {
            Guid id = UploadSetting("wrong-pass", "RPT-2024-099");
            string list = ListFile("scan-2.txt");
            LoginForm first = null;
            // A wrong stored password makes the upload show the login form, already filled with
            // the stored URL and user. The test types another wrong password, and then cancels the
            // new login form that appears for the second try.
            var errors = Drive(() => Assert.Equal(COT_Status.S_OK, cot.Execute(id, list, true, IntPtr.Zero)),
                On<LoginForm>(f =>
                {
                    first = f;
                    Assert.Equal((site.SiteUrl, "alice"), (Input<TextBox>(f, "TextBox_URL").Text, Input<TextBox>(f, "TextBox_User").Text));
                    Input<TextBox>(f, "TextBox_Password").Text = "still-wrong";
                    return Press(f, "Button_OK");
                }),
                On<LoginForm>(f => f != first && Press(f, "Button_Cancel")));
            // Cancelled by the user: no error and no result list; nothing sent, nothing deleted.
            Assert.Empty(errors);
            // No item was written for the file on the server, so StateItem returns null.
            Assert.Null(StateItem("Documents", "Reports/scan-2.txt"));
            Assert.True(File.Exists(Path.Combine(work, "scan-2.txt")));
            // The account typed in is kept only once it works.
            string url = null, user = null, password = null, domain = null;
            cpp.GetAccountInfo(id, ref url, ref user, ref password, ref domain);
            Assert.Equal("wrong-pass", password);
        }

        [Fact]
        public void FolderSelectionReadAgainWithF5FinishesOnTheChosenFolder()
        {
            Guid id = UploadSetting("alice-pass", "RPT-2024-101");
            string folder = null;
            var errors = Drive(() => Assert.Equal(COT_Status.S_OK, cpp.ShowFolderSelectDialog(id, IntPtr.Zero, ref folder)),
                On<SettingWizardForm>(w =>
                {
                    if (!w.Panel_Upload.Visible || w.TreeView_Document.Nodes.Count == 0) return false;
                    // F5 on the tree reads the libraries again; the page is the wizard's only one.
                    typeof(Control).GetMethod("OnKeyUp", BindingFlags.NonPublic | BindingFlags.Instance)
                        .Invoke(w.TreeView_Document, new object[] { new KeyEventArgs(Keys.F5) });
                    // The nodes are taken after the F5 reload, so the selection is made on the
                    // tree as it stands after reading again.
                    TreeNode root = w.TreeView_Document.Nodes[0];
                    w.TreeView_Document.SelectedNode = root.Nodes.Cast<TreeNode>().Single(n => n.Text == "Archive");
                    return Press(w, "Button_Finish");
                }));
            Assert.Empty(errors);
            // The result is a backslash path under the site URL, the same form that
            // GetSendFolderFullPath gives.
            Assert.Equal(site.SiteUrl + @"\Archive", folder);
        }

        [Fact]
        public void WrongPasswordEndsTheFolderSelectionInThePluginsErrorCode()
        {
            Guid id = UploadSetting("wrong-pass", "RPT-2024-100");
            string folder = "unchanged";
            // With a wrong password the call opens no login form; it throws, and the only window
            // is the plug-in's error window, which Drive notes and closes.
            var errors = Drive(() => Assert.Throws<CPP_ShowFolderSelectException>(() => cpp.ShowFolderSelectDialog(id, IntPtr.Zero, ref folder)));
            // ErrorText joins the message and its detail with '/', so the part before the first
            // '/' is the message shown.
            Assert.Equal("Failed to authenticate Microsoft SharePoint site.", errors.Single().Split('/')[0].Trim());
            // The failed command leaves the library's code 257 in ResultParam.
            Assert.Equal(257, ControlCommandProcess.ResultParam.ErrorCode);
            // The ref argument keeps its old value when the call fails.
            Assert.Equal("unchanged", folder);
        }
    }
}
