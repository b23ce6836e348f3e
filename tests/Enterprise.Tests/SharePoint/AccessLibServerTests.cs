/*
 * Exercises the access library's services over HTTP against a local SharePoint test server, which
 * a class fixture starts on a sample site copied to a temporary folder. Each test builds an
 * account and tree nodes the way the plug-in does, then calls the tree, field, upload, check-in
 * and user services. It checks both the returned objects and the server's state.xml, which
 * StateItem loads again on every call so that it sees what the server has just written. All tests
 * in the class share one server and data folder, so files written by one test stay visible to the
 * others.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using TORVIDEX.SharePointPlugin.SPAccessLib;
using TORVIDEX.SharePointPlugin.SPAccessLib.SPObject;
using Xunit;

namespace Enterprise.Tests.SharePoint
{
    /// <summary>Runs the SharePoint stand-in (stubs/SharePointServer, copied to the test output) on a
    /// free port with a fresh copy of its sample site.</summary>
    public sealed class SharePointServerFixture : IDisposable
    {
        /// <summary>
        /// Owns the server process; Dispose stops it before the data folder is deleted.
        /// </summary>
        readonly StandInProcess server;
        /// <summary>
        /// A new GUID per fixture gives each test class its own data folder under the temp path.
        /// </summary>
        public string DataDir { get; } = Path.Combine(Path.GetTempPath(), "spstandin-" + Guid.NewGuid().ToString("N"));
        public string SiteUrl { get; }

        public SharePointServerFixture()
        {
            string bin = AppDomain.CurrentDomain.BaseDirectory;   // not the shadow copy
            string sample = Path.Combine(bin, "SharePointSample");
            foreach (string file in Directory.GetFiles(sample, "*", SearchOption.AllDirectories))
            {
                // file starts with the sample path, so the substring keeps the relative part with
                // its leading separator: sample/Documents/a.txt becomes DataDir/Documents/a.txt.
                string target = DataDir + file.Substring(sample.Length);
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }
            // The server runs under mono and takes the port supplied by the process helper and the
            // data folder as its arguments. Both paths are quoted because they may contain spaces.
            server = new StandInProcess("mono", port => $"\"{Path.Combine(bin, "SharePointServer.exe")}\" {port} \"{DataDir}\"");
            SiteUrl = "http://127.0.0.1:" + server.Port;
        }

        public void Dispose()
        {
            server.Dispose();
            // The recursive delete removes everything the server and the tests wrote during the
            // run.
            Directory.Delete(DataDir, true);
        }
    }

    /// <summary>The access library's jobs, called as the plug-in calls them, against the stand-in.</summary>
    public class AccessLibServerTests : IClassFixture<SharePointServerFixture>
    {
        readonly SharePointServerFixture site;

        public AccessLibServerTests(SharePointServerFixture site) { this.site = site; }

        // The host hands accounts over as NON; the library validates them on first use.
        LoginAccountInformation Account(string user = "alice", string password = "alice-pass") =>
            new LoginAccountInformation(site.SiteUrl, user, password, "", LoginAccountInformation.AuthenticationMethod.NON);

        // A node as the wizard builds it from a TreeView node: FullPath only, no URL.
        TreeNodeInformation Node(string path) =>
            new TreeNodeInformation(path.Split('\\').Last(), path.Split('\\').Length, site.SiteUrl + "\\" + path, false, false);

        /// <summary>
        /// Maps a slash-separated path such as Documents/upload.bin to the server's file under the
        /// data folder.
        /// </summary>
        string OnDisk(string path) => Path.Combine(site.DataDir, path.Replace('/', Path.DirectorySeparatorChar));

        XmlElement StateItem(string list, string path)
        {
            var state = new XmlDocument();
            state.Load(Path.Combine(site.DataDir, "state.xml"));
            // The list title and item path go into the XPath as they are, so they must not contain
            // a single quote. When no such item exists the result is null, which a test can assert
            // on.
            return (XmlElement)state.SelectSingleNode($"/State/List[@Title='{list}']/Item[@Path='{path}']");
        }

        // The plug-in reads the upload folder first (which validates the shared account), then PUTs.
        SPAccessFileUplaoadAndUpdateService Upload(LoginAccountInformation account, string path, byte[] bytes)
        {
            // The field service's result is not used; the call is made only for its effect on the
            // shared account object.
            new SPAccessFieldInformationService(account).SetSelectedFileUploadTreeNodeInfo(Node("Documents"));
            string source = Path.GetTempFileName();
            File.WriteAllBytes(source, bytes);
            var service = new SPAccessFileUplaoadAndUpdateService(account);
            // The target is the site URL plus a slash-separated path. The temporary source file is
            // deleted only after the call returns, so it stays behind if the upload throws.
            service.FileUpload(source, site.SiteUrl + "/" + path);
            File.Delete(source);
            return service;
        }

        [Fact]
        public void TreeListsTheLibrariesThenTheFoldersBelowANode()
        {
            // Creating the 2024 folder on disk makes sure Reports has a subfolder, so its
            // IsExistSubFolder is true, while Archive has none.
            Directory.CreateDirectory(OnDisk("Documents/Reports/2024"));
            var service = new SPAccessTreeNodeService(Account());

            List<TreeNodeInformation> libraries = service.GetDocLibTreeNodeInfoList();
            Assert.Equal(new[] { "Documents", "Archive" }, libraries.Select(n => n.Name));
            Assert.Equal(new[] { true, false }, libraries.Select(n => n.IsExistSubFolder));
            Assert.Equal(site.SiteUrl + "/Documents", libraries[0].URL);

            // A library node returned by the service carries a URL; selecting it lists the folders
            // directly below, here only Reports at level 2.
            service.SetSelectedFileUploadTreeNodeInfo(libraries[0]);
            TreeNodeInformation reports = service.GetSubFolderTreeNodeInfoList().Single();
            Assert.Equal(("Reports", 2, true, site.SiteUrl + "/Documents/Reports"), (reports.Name, reports.Level, reports.IsExistSubFolder, reports.URL));

            // A node built from a path alone has no URL, yet the folder is still found, and its
            // child comes back with a backslash FullPath under the site URL.
            service.SetSelectedFileUploadTreeNodeInfo(Node(@"Documents\Reports"));
            TreeNodeInformation year = service.GetSubFolderTreeNodeInfoList().Single();
            Assert.Equal(("2024", 3, site.SiteUrl + @"\Documents\Reports\2024"), (year.Name, year.Level, year.FullPath));
        }

        [Fact]
        public void FolderGivesContentTypesFieldsAndItsFilesWithTheirValues()
        {
            var service = new SPAccessFieldInformationService(Account());
            service.SetSelectedFileUploadTreeNodeInfo(Node(@"Documents\Reports"));

            DocLibInformation docLib = service.GetDocLibInfo();
            // The folder type has no DocumentLibraryForm and is left out.
            Assert.Equal(new[] { "Document", "Report" }, docLib.DocLibFieldInfoList.Select(d => d.ContentTypeInfo.Name));
            var fields = docLib.FindFieldInfoListFromName("Report");
            Assert.Equal("ContentType", fields[0].FieldName);
            Assert.Equal("TRUE", fields.Single(f => f.FieldName == "Reference").Required);
            Assert.Equal("Engineering", fields.Single(f => f.FieldName == "Department").FieldValue);

            // The Reports folder yields exactly one file row, which carries its stored Reference
            // value.
            ContentInformation file = service.GetFileTypeContentInfoListFromDocLibInfo(docLib).Single();
            Assert.Equal("Q1-report.txt", file.FileLeafRef);
            Assert.Equal("RPT-2024-001", file.FieldInfoList.Single(f => f.FieldName == "Reference").FieldValue);
            // The URL returned is the selected folder's slash-separated URL, not the library root.
            Assert.Equal(site.SiteUrl + "/Documents/Reports", service.GetDocLibURL());
        }

        [Fact]
        public void UploadStoresTheBytes()
        {
            Upload(Account(), "Documents/upload.bin", new byte[] { 0, 1, 2, 255 });
            // The bytes include 0 and 255, so any change made to the bytes in transfer would show
            // as a mismatch on disk.
            Assert.Equal(new byte[] { 0, 1, 2, 255 }, File.ReadAllBytes(OnDisk("Documents/upload.bin")));
        }

        [Fact]
        public void FileUpdateStoresTheContentTypeAndFieldValuesThenTheFileIsCheckedIn()
        {
            var account = Account();
            string url = site.SiteUrl + "/Documents/update.txt";
            // The file is uploaded and checked out first, then read back as a list item, so
            // FileUpdate gets the item as the server lists it.
            var service = Upload(account, "Documents/update.txt", new byte[] { 1 });
            service.CheckOutFile(url);
            var fieldService = new SPAccessFieldInformationService(account);
            fieldService.SetSelectedFileUploadTreeNodeInfo(Node("Documents"));
            ContentInformation item = fieldService.GetFileTypeContentInfoList().Single(f => f.FileLeafRef == "update.txt");
            DocLibInformation docLib = fieldService.GetDocLibInfo();
            // Choosing Report decides which field list FindSelectContentTypeFieldInfoList returns;
            // the values below are set on that list's objects.
            docLib.SetSelectContentTypeInfo("Report");
            var fields = docLib.FindSelectContentTypeFieldInfoList();
            // As the plug-in copies the saved values, the content type choice included.
            fields.Single(f => f.FieldName == "ContentType").FieldValue = "Report";
            fields.Single(f => f.FieldName == "Reference").FieldValue = "RPT-9";
            fields.Single(f => f.FieldName == "PageCount").FieldValue = "3";

            service.FileUpdate("Documents", url, item, fields);

            XmlElement stored = StateItem("Documents", "update.txt");
            Assert.Equal(docLib.FindContentTypeInfo("Report").ID, stored.GetAttribute("ContentTypeId"));
            Assert.Equal("RPT-9", stored.SelectSingleNode("Value[@Name='Reference']").InnerText);
            Assert.Equal("3", stored.SelectSingleNode("Value[@Name='PageCount']").InnerText);
            // Department is never set, yet it is stored with its default of Engineering, so fields
            // left at their defaults are sent as well.
            Assert.Equal("Engineering", stored.SelectSingleNode("Value[@Name='Department']").InnerText);

            // A new file's first check-in (overwrite) makes the 0.1 draft version 1.0.
            service.CheckInFile(url, "first", SPCheckinType.OverwriteCheckIn);
            Assert.Equal(("", "1.0"), (StateItem("Documents", "update.txt").GetAttribute("CheckedOutBy"), StateItem("Documents", "update.txt").GetAttribute("Version")));
        }

        [Fact]
        public void CheckOutAndCheckInChangeTheVersionAndANotCheckedOutFileGives4105()
        {
            var service = new SPAccessFileUplaoadAndUpdateService(Account());
            // This file comes from the copied sample site; because the data folder is shared, the
            // test leaves it at a new version for later tests.
            string url = site.SiteUrl + "/Archive/2023-summary.txt";

            service.CheckOutFile(url);
            // The state records the user who checked the file out as ID 1.
            Assert.Equal("1", StateItem("Archive", "2023-summary.txt").GetAttribute("CheckedOutBy"));
            // Versioning refuses an overwrite check-in; the library retries as a minor one.
            service.CheckInFile(url, "retried", SPCheckinType.OverwriteCheckIn);
            XmlElement item = StateItem("Archive", "2023-summary.txt");
            Assert.Equal(("", "3.1", "retried"), (item.GetAttribute("CheckedOutBy"), item.GetAttribute("Version"), item.GetAttribute("CheckinComment")));

            // The file is no longer checked out, so a second check-in fails with the library's
            // exception instead of being retried.
            var e = Assert.Throws<SPAccessLibException>(() => service.CheckInFile(url, "again", SPCheckinType.MajorCheckIn));
            Assert.Equal(SPAccessLibException.ErrNo.SPAccess_Error_NotCheckOut, e.ErrorCode);
            // Both the enum value and the raw number are checked, which pins NotCheckOut to 4105.
            Assert.Equal(4105, e.ErrorCode);
        }

        [Fact]
        public void UsersAndGroupsAreReadAndAHiddenGroupIsRefused()
        {
            var alice = new SPAccessUserAndGroupWebService(Account());
            Assert.Equal(new[] { "Report Writers", "Site Members" }, alice.GetGroupInfoListFromSite().Select(g => g.Name));
            Assert.Equal(new[] { "Alice Example" }, alice.GetUserInfoListFromGroupName("Report Writers").Select(u => u.Name));
            Assert.Equal(new[] { "1", "2" }, alice.GetUserInfoListFromWeb(true).Select(u => u.ID));

            var bob = new SPAccessUserAndGroupWebService(Account("bob", "bob-pass"));
            // The second account is refused that group's members. Any exception type passes, since
            // only the refusal is checked.
            Assert.ThrowsAny<Exception>(() => bob.GetUserInfoListFromGroupName("Report Writers"));
        }

        [Fact]
        public void WrongPasswordGivesUnauthorized257()
        {
            // Building the service with a bad password does not fail; the error comes from the
            // first call, as an SPAccessLibException with code 257.
            var e = Assert.Throws<SPAccessLibException>(() => new SPAccessTreeNodeService(Account("alice", "wrong")).GetDocLibTreeNodeInfoList());
            Assert.Equal(257, e.ErrorCode);
        }
    }
}
