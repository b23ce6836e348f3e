/*
 * Exercises the client core on temporary folders. xUnit builds one ClientCoreTests instance per
 * test, so each test gets a fresh temp directory that Dispose deletes afterwards. Helpers map
 * relative names into that directory and convert OS paths to the Unix form that GetItemByPath
 * takes. FolderAccount gives a test provider backed by LocalApi and LocalConnectionManager, so the
 * cache and the account store can be checked under an account ID other than the local one.
 * ServiceClientTests share one BelriDorServiceFixture, which starts a separate service process on
 * a free port and points the ServiceUrl setting at it before the client calls it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using BelriDor.Base;
using BelriDor.Base.Browser;
using BelriDor.Base.Cache;
using BelriDor.Base.Misc;
using BelriDor.Base.Storage;
using BelriDor.Base.Transfers;
using BelriDor.Models;
using BelriDor.Models.Settings;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Enterprise.Tests.BelriDor
{
    /// <summary>Test-only provider: a local folder account with an ID of its own, stored in user.db
    /// like any provider's account.</summary>
    public sealed class FolderAccount : AccountBase
    {
        /// <summary>
        /// Api and ConnectionManager are built here, each given this account, so both exist before
        /// any test uses the account; the overrides below only return them.
        /// </summary>
        public FolderAccount()
        {
            Api = new LocalApi(this);
            ConnectionManager = new LocalConnectionManager(this);
        }

        public override string ProviderDisplayName => "Test folder";
        public override ServiceAccountType AccountType => ServiceAccountType.Storage;
        public override StorageApiBase Api { get; }
        public override ConnectionManagerBase ConnectionManager { get; }
    }

    /// <summary>The client's core (accounts, cache, history, transfers, worker) on temp folders.</summary>
    public class ClientCoreTests : IDisposable
    {
        /// <summary>
        /// A GUID in the name keeps runs from sharing files, and because each test gets its own
        /// instance, each test starts in an empty folder.
        /// </summary>
        readonly string temp = Path.Combine(Path.GetTempPath(), "belridor-" + Guid.NewGuid().ToString("N"));

        public ClientCoreTests() { Directory.CreateDirectory(temp); }

        /// <summary>
        /// Deletes recursively, so files a failed test left behind go too.
        /// </summary>
        public void Dispose() { Directory.Delete(temp, true); }

        string Local(string path) => Path.Combine(temp, path);

        /// <summary>
        /// Creates missing parent folders first, so a nested path such as src/tree/sub/b.txt can be
        /// written in one call.
        /// </summary>
        void Write(string path, string text)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Local(path)));
            File.WriteAllText(Local(path), text);
        }

        /// <summary>
        /// The OS path is converted to the Unix form first, because the connection manager looks
        /// items up by that form.
        /// </summary>
        static FileEntryBase Folder(AccountBase account, string path) =>
            account.ConnectionManager.GetItemByPath(CommonHelper.ConvertWindowsPathToUnixPath(path));

        [Fact]
        public void LocalAccountListsCreatesRenamesAndRemoves()
        {
            Write("a.txt", "abc");
            var account = AccountsManager.Instance.LocalAccount;
            var manager = account.ConnectionManager;
            var folder = Folder(account, temp);

            var sub = manager.CreateDirectory("sub", folder);
            Assert.True(Directory.Exists(Local("sub")));
            var listed = manager.GetFolderContent(folder);
            // Names are sorted before comparing, so the test does not depend on listing order.
            Assert.Equal(new[] { "a.txt", "sub" }, listed.Select(e => e.Name).OrderBy(n => n));
            var file = listed.Single(e => !e.IsDirectory);
            // The size is 3 because a.txt holds the three characters written above.
            Assert.Equal((folder.FullName + "/a.txt", 3L), (file.FullName, file.Size));
            // The local disks are read again every time.
            Assert.False(account.Cache.HasRecentContent(folder));

            // Rename updates FullName on the same sub object, which the assertion after the disk
            // check relies on.
            manager.Rename(sub, "renamed");
            Assert.True(Directory.Exists(Local("renamed")) && !Directory.Exists(Local("sub")));
            Assert.Equal(folder.FullName + "/renamed", sub.FullName);
            manager.Remove(file);
            Assert.False(File.Exists(Local("a.txt")));
            Assert.Equal(new[] { "renamed" }, manager.GetFolderContent(folder).Select(e => e.Name));
        }

        [Fact]
        public void CacheKeepsAListingRenamesAnEntryAndGoesStale()
        {
            Write("b.txt", "b");
            Directory.CreateDirectory(Local("docs"));
            // ID 5000 gives this account a cache database of its own, apart from the local
            // account's; the account is never added to the manager.
            var account = new FolderAccount { ID = 5000, Title = "cache" };
            var cache = account.Cache;
            var folder = Folder(account, temp);

            // Listing through the connection manager is what fills the cache; the result is then
            // read back from the cache rather than from this call.
            account.ConnectionManager.GetFolderContent(folder);
            // The expected order puts the folder docs before the file b.txt.
            Assert.Equal(new[] { "docs", "b.txt" }, cache.GetContent(folder).Select(e => e.Name));
            Assert.True(cache.HasRecentContent(folder));
            // An empty folder is always loaded again.
            var docs = cache.GetItemByPath(folder.FullName + "/docs", true);
            account.ConnectionManager.GetFolderContent(docs);
            Assert.False(cache.HasRecentContent(docs));

            // Renames an entry inside the cache: afterwards the old path gives null, and the new
            // path finds an entry named c.txt.
            cache.Rename(cache.GetItemByPath(folder.FullName + "/b.txt", false), folder.FullName + "/c.txt");
            Assert.Null(cache.GetItemByPath(folder.FullName + "/b.txt", false));
            Assert.Equal("c.txt", cache.GetItemByPath(folder.FullName + "/c.txt", false).Name);

            // A listing loaded more than a minute ago is stale.
            Db.GetCacheDatabase(account.ID).GetCollection<ContentLoadTime>("ContentLoadTime")
                .Upsert(new ContentLoadTime(folder.ID) { Time = DateTime.Now.AddMinutes(-2) });
            // The load time was backdated directly in the account's cache database, keyed by the
            // folder ID, so staleness is checked without waiting.
            Assert.False(cache.HasRecentContent(folder));
            // Clears this account's cache so its entries do not carry over into later tests.
            cache.RemoveEntireCache();
        }

        [Fact]
        public void AccountsAreSavedToUserDbAndLoadedBackWithTheirIds()
        {
            // Checks that the data folder lies under the temporary root set before any test runs,
            // so no real user.db is touched.
            Assert.StartsWith(TestDataFolder.Root, CommonHelper.DataFolder);
            var manager = AccountsManager.Instance;
            var first = new FolderAccount { Title = "first" };
            var second = new FolderAccount { Title = "second" };
            manager.AddNewAccount(first);
            manager.AddNewAccount(second);
            // New accounts get IDs above the local account's fixed ID, and each ID is higher than
            // the one before it.
            Assert.True(first.ID > LocalAccount.LocalAccountId && second.ID > first.ID);
            first.Title = "renamed";
            manager.Update(first);
            manager.RemoveAccount(second);

            // The next start reads user.db again.
            var restarted = (AccountsManager)Activator.CreateInstance(typeof(AccountsManager), true);
            // The restarted manager is built through its non-public constructor and reads user.db.
            // The kept account comes back as a FolderAccount with its new title, the removed
            // account is gone, and the local account is listed first.
            Assert.Equal("renamed", Assert.IsType<FolderAccount>(restarted.Get(first.ID)).Title);
            Assert.Null(restarted.Get(second.ID));
            Assert.Same(restarted.LocalAccount, restarted.Accounts.First());
            // Removes the remaining account from the shared manager, so later tests see the store
            // as it was.
            manager.RemoveAccount(first);
        }

        [Fact]
        public void NewFolderNavigationsGoBackAndForward()
        {
            var history = new NavigationHistoryCollection<string>();
            foreach (var folder in new[] { "/", "/a", "/a/b" })
                history.Update(folder, NavigationType.NewFolder);
            // Refreshing the current folder adds no entry, so the previous item stays /a.
            history.Update("/a/b", NavigationType.Refresh);
            Assert.Equal(("/a", null), (history.GetPreviousItem(), history.GetNextItem()));

            // A backward move is reported with the folder it lands on; after these two moves the
            // current item is /, with /a ahead.
            history.Update("/a", NavigationType.Backward);
            history.Update("/", NavigationType.Backward);
            Assert.Equal((null, "/a"), (history.GetPreviousItem(), history.GetNextItem()));
            // Moving forward to /a leaves /a/b as the next item.
            history.Update("/a", NavigationType.Forward);
            Assert.Equal("/a/b", history.GetNextItem());

            // A new folder drops the forward entries.
            history.Update("/c", NavigationType.NewFolder);
            // The history goes from /, /a, /a/b (with /a current) to /, /a, /c.
            Assert.Equal(new[] { "/", "/a", "/c" }, history.History);
            Assert.Null(history.GetNextItem());
        }

        /// <summary>Replaces top.txt, keeps any other existing file.</summary>
        sealed class ByNameResolver : TransferResolver
        {
            /// <summary>
            /// Records each file the transfer asks about, so the test can check that only clashing
            /// files reach the resolver.
            /// </summary>
            public readonly List<string> Asked = new List<string>();

            public override FileExistsAction ResolveFileExists(FileEntryBase file)
            {
                Asked.Add(file.Name);
                return file.Name == "top.txt" ? FileExistsAction.Replace : FileExistsAction.Skip;
            }

            /// <summary>
            /// Running out of space cancels, and a failed folder creation throws, so neither case
            /// is handled quietly in the first transfer test.
            /// </summary>
            public override NotEnoughSpaceAction ResolveNotEnoughSpace(FreeSpaceChecker checker, long additionalBytesNeeded) =>
                NotEnoughSpaceAction.Cancel;

            public override FolderCreationErrorAction ResolveFolderCreationError(FileEntryBase folder, Exception exception) =>
                FolderCreationErrorAction.ThrowError;
        }

        [Fact]
        public void TransferCopiesAFolderTreeAndAsksTheResolverAboutExistingFiles()
        {
            Write("src/top.txt", "new top");
            Write("src/tree/a.txt", "new a");
            Write("src/tree/sub/b.txt", "b");
            Write("dst/top.txt", "old top");
            Write("dst/tree/a.txt", "old a");
            var disk = AccountsManager.Instance.LocalAccount;
            var items = disk.ConnectionManager.GetFolderContent(Folder(disk, Local("src")));
            var resolver = new ByNameResolver();

            // The source is only the two top-level items of src, top.txt and the tree folder, so
            // the transfer itself has to walk into subfolders.
            var transfer = new Transfer(items, Folder(disk, Local("dst")), TransferType.Copy) { Resolver = resolver };
            transfer.Start();

            Assert.Equal(TransferState.Completed, transfer.State);
            // Only the two files that already exist in dst are asked about; b.txt is new.
            Assert.Equal(new[] { "a.txt", "top.txt" }, resolver.Asked.OrderBy(n => n));
            // top.txt was replaced, a.txt was skipped and keeps its old text, and b.txt was
            // created.
            Assert.Equal(("new top", "old a", "b"), (File.ReadAllText(Local("dst/top.txt")),
                File.ReadAllText(Local("dst/tree/a.txt")), File.ReadAllText(Local("dst/tree/sub/b.txt"))));
            // The skipped file leaves the totals.
            Assert.Equal((2L, 8L, 8L), (transfer.FilesCount, transfer.TotalSize, transfer.TransferredBytes));
        }

        /// <summary>Removes the file that stands in the way of the folder, then asks to retry.</summary>
        sealed class RemoveAndRetryResolver : TransferResolver
        {
            /// <summary>
            /// Path of the file that blocks the target folder; it is deleted when folder creation
            /// fails.
            /// </summary>
            public string InTheWay;

            public override FileExistsAction ResolveFileExists(FileEntryBase file) => FileExistsAction.Skip;

            public override NotEnoughSpaceAction ResolveNotEnoughSpace(FreeSpaceChecker checker, long additionalBytesNeeded) =>
                NotEnoughSpaceAction.Cancel;

            /// <summary>
            /// Deleting the blocking file before returning Retry lets the second attempt at
            /// creating dst/tree succeed.
            /// </summary>
            public override FolderCreationErrorAction ResolveFolderCreationError(FileEntryBase folder, Exception exception)
            {
                File.Delete(InTheWay);
                return FolderCreationErrorAction.Retry;
            }
        }

        [Fact]
        public void TransferRetriesAFolderThatAFileKeptFromBeingCreated()
        {
            Write("src/tree/a.txt", "a");
            // A plain file named tree sits where the copied folder must go, so the first attempt
            // to create that folder fails.
            Write("dst/tree", "a file in the way");
            var disk = AccountsManager.Instance.LocalAccount;
            var items = disk.ConnectionManager.GetFolderContent(Folder(disk, Local("src")));

            var transfer = new Transfer(items, Folder(disk, Local("dst")), TransferType.Copy)
            {
                Resolver = new RemoveAndRetryResolver { InTheWay = Local("dst/tree") }
            };
            transfer.Start();

            Assert.Equal(TransferState.Completed, transfer.State);
            Assert.Equal("a", File.ReadAllText(Local("dst/tree/a.txt")));
        }

        [Fact]
        public void WorkerWaitsForWorkQueuedWhileWaitingAndThrowsItsFailures()
        {
            var worker = new ParallelTasksWorker(2);
            int done = 0;
            Action<int> work = null;
            // Each call below depth 3 queues two more, so depths 1, 2 and 3 run 1, 2 and 4 items:
            // 7 in all, with 4 leaves at depth 3.
            work = depth =>
            {
                // The sleep keeps items running after Wait has started, so Wait must also cover
                // work queued while it waits.
                Thread.Sleep(30);
                if (depth < 3)
                {
                    worker.AddNewWorkItem(() => work(depth + 1));
                    worker.AddNewWorkItem(() => work(depth + 1));
                }
                // Only the fourth leaf to finish throws, so exactly one failure is raised, after
                // the other three have been counted.
                if (depth == 3 && Interlocked.Increment(ref done) == 4)
                    throw new InvalidOperationException("last");
            };
            worker.AddNewWorkItem(() => work(1));

            // Wait returns only after all seven items have run, and it wraps the single failure in
            // an AggregateException.
            var error = Assert.Throws<AggregateException>(() => worker.Wait());
            Assert.Equal(4, done);
            Assert.Equal("last", Assert.IsType<InvalidOperationException>(error.InnerExceptions.Single()).Message);
            // A second Wait must not throw again, because the failure was already reported once.
            worker.Wait();
        }
    }

    /// <summary>Runs the update/feedback stand-in (stubs/BelriDorService, copied to the test output)
    /// on a free port and points the client's ServiceUrl setting at it.</summary>
    public sealed class BelriDorServiceFixture : IDisposable
    {
        readonly StandInProcess server;
        public string DataDir { get; } = Path.Combine(Path.GetTempPath(), "belridor-service-" + Guid.NewGuid().ToString("N"));

        public BelriDorServiceFixture()
        {
            Directory.CreateDirectory(DataDir);
            // The service executable is expected next to the test assembly, and it is started
            // under mono with a port and a data folder as arguments.
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BelriDorService.exe");
            // StandInProcess supplies the port to this argument builder, and server.Port reads it
            // back below.
            server = new StandInProcess("mono", port => $"\"{exe}\" {port} \"{DataDir}\"");
            // This changes the client's shared settings, so every later BelriDorServiceClient call
            // goes to this process.
            SettingsManager.Instance.GetSettings<SettingsCommon>().ServiceUrl = $"http://127.0.0.1:{server.Port}/";
        }

        public void Dispose()
        {
            server.Dispose();
            Directory.Delete(DataDir, true);
        }
    }

    public class ServiceClientTests : IClassFixture<BelriDorServiceFixture>
    {
        readonly BelriDorServiceFixture service;

        public ServiceClientTests(BelriDorServiceFixture service) { this.service = service; }

        [Fact]
        public void ClientReadsTheLatestUpdateAndPostsFeedback()
        {
            // No release yet: the service answers 404.
            Assert.Null(BelriDorServiceClient.GetLastUpdate());
            File.WriteAllText(Path.Combine(service.DataDir, "updates.json"),
                "[{'Version':'1.2.0','Changes':'old','Url':'http://x/1.2.0.exe','Date':'2024-03-01T00:00:00Z','Size':1}," +
                "{'Version':'1.10.0','Changes':'Share links','Url':'http://x/1.10.0.exe','Date':'2024-09-15T00:00:00Z','Size':42}]");
            // The expected result is 1.10.0, so releases are ranked by version number and not by
            // text, where 1.2.0 would sort higher.
            var update = BelriDorServiceClient.GetLastUpdate();
            // ToUniversalTime makes the date comparison independent of the machine's time zone,
            // since the file gives the date in UTC.
            Assert.Equal(("1.10.0", "Share links", "http://x/1.10.0.exe", 42L, new DateTime(2024, 9, 15)),
                (update.Version, update.Changes, update.Url, update.Size, update.Date.ToUniversalTime()));

            BelriDorServiceClient.SendFeedback(new SettingsRating { Design = 5, Features = 4, Stability = 3 }, "Nice");
            // Each feedback is one JSON line, and Single asserts that exactly one line was
            // written.
            var sent = JObject.Parse(File.ReadAllLines(Path.Combine(service.DataDir, "feedback.jsonl")).Single());
            // AppVersion must equal the version of the client assembly.
            Assert.Equal((5, 4, 3, "Nice", typeof(BelriDorServiceClient).Assembly.GetName().Version.ToString()),
                ((int)sent["Design"], (int)sent["Features"], (int)sent["Stability"], (string)sent["Content"], (string)sent["AppVersion"]));
        }
    }
}
