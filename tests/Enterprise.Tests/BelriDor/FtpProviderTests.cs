using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using BelriDor.Base;
using BelriDor.Base.ApiExtensions;
using BelriDor.Base.Transfers;
using BelriDor.Ftp;
using BelriDor.Models;
using Xunit;

namespace Enterprise.Tests.BelriDor
{
    /// <summary>Runs pyftpdlib (Debian's python3-pyftpdlib) on a free port over a temp folder, with
    /// one FTP account on it added to the AccountsManager (removed again at the end).</summary>
    public sealed class FtpServerFixture : IDisposable
    {
        readonly StandInProcess server;
        public string Folder { get; } = Path.Combine(Path.GetTempPath(), "ftp-" + Guid.NewGuid().ToString("N"));
        public int Port => server.Port;
        public FtpAccount Account { get; }

        public FtpServerFixture()
        {
            Directory.CreateDirectory(Folder);
            // -w allows writes, and -u and -P set the one login the accounts use; StandInProcess
            // chooses the port.
            server = new StandInProcess("/usr/bin/python3", port => $"-m pyftpdlib -i 127.0.0.1 -p {port} -d \"{Folder}\" -w -u user -P pass");
            Account = NewAccount("pass");
            AccountsManager.Instance.AddNewAccount(Account);
        }

        /// <summary>
        /// Builds a fresh, unregistered account on each call, so a login with another password
        /// leaves the shared account untouched.
        /// </summary>
        public FtpAccount NewAccount(string password) =>
            new FtpAccount { Title = "FTP test", Server = "127.0.0.1", Port = Port, Username = "user", Password = password };

        public void Dispose()
        {
            AccountsManager.Instance.RemoveAccount(Account);
            server.Dispose();
            Directory.Delete(Folder, true);
        }
    }

    public class FtpProviderTests : IClassFixture<FtpServerFixture>
    {
        readonly FtpServerFixture ftp;

        public FtpProviderTests(FtpServerFixture ftp) { this.ftp = ftp; }

        /// <summary>
        /// Maps a provider path such as /my docs/a.txt into the server folder. The leading slash is
        /// trimmed because Path.Combine would otherwise return the rooted path on its own.
        /// </summary>
        string OnDisk(string path) => Path.Combine(ftp.Folder, path.TrimStart('/'));

        [Fact]
        public void LoginListsTheRootAndFailsOnAWrongPassword()
        {
            ((IPasswordAuthorization)ftp.NewAccount("pass").Api).Login();
            var ex = Assert.Throws<WebException>(() => ((IPasswordAuthorization)ftp.NewAccount("wrong").Api).Login());
            // A wrong password surfaces as a WebException whose FTP response carries the
            // not-logged-in status, 530.
            Assert.Equal(FtpStatusCode.NotLoggedIn, ((FtpWebResponse)ex.Response).StatusCode);
        }

        [Fact]
        public void ConnectionManagerListsCreatesRenamesMovesAndRemovesRecursively()
        {
            var manager = ftp.Account.ConnectionManager;
            var root = ftp.Account.Api.GetRootFolder();
            var docs = manager.CreateDirectory("my docs", root);
            Assert.True(Directory.Exists(OnDisk("my docs")));
            var inner = manager.CreateDirectory("inner", docs);
            // The file is written straight into the server folder, so the listing below has to
            // come from the server.
            File.WriteAllText(OnDisk("my docs/inner/a.txt"), "hello");

            var file = manager.GetFolderContent(inner).Single();
            // The size is 5, the length of "hello".
            Assert.Equal(("a.txt", "/my docs/inner/a.txt", 5L, false), (file.Name, file.FullName, file.Size, file.IsDirectory));
            Assert.Contains(manager.GetFolderContent(root), e => e.Name == "my docs" && e.IsDirectory);

            manager.Rename(docs, "papers");
            Assert.True(Directory.Exists(OnDisk("papers/inner")) && !Directory.Exists(OnDisk("my docs")));
            // After the parent folder is renamed, the file is found under its new path.
            var moved = manager.GetItemByPath("/papers/inner/a.txt", false);
            Assert.Equal(5L, moved.Size);
            Assert.Null(manager.GetItemByPath("/papers/a.txt", false));

            // The server moves the file itself, two folders up.
            ftp.Account.Api.Move(moved, root);
            Assert.Equal("hello", File.ReadAllText(OnDisk("a.txt")));
            File.WriteAllText(OnDisk("papers/inner/b.txt"), "b");

            // Removing each root item must empty the server folder; papers still holds inner and
            // b.txt at this point, so Remove has to delete recursively.
            foreach (var item in manager.GetFolderContent(root))
                manager.Remove(item);
            Assert.False(Directory.Exists(OnDisk("papers")));
            Assert.False(File.Exists(OnDisk("a.txt")));
        }

        [Fact]
        public void TransferFromTheLocalDiskToFtpAndBackKeepsTheBytes()
        {
            // A separate local temp folder, deleted in finally even when an assertion fails.
            var local = Path.Combine(Path.GetTempPath(), "ftp-local-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(local, "back"));
            try
            {
                var bytes = new byte[300000];
                // Seed 7 makes the 300000 bytes the same on every run.
                new Random(7).NextBytes(bytes);
                File.WriteAllBytes(Path.Combine(local, "data.bin"), bytes);
                var disk = AccountsManager.Instance.LocalAccount.ConnectionManager;

                var up = new Transfer(new List<FileEntryBase> { disk.GetItemByPath(Path.Combine(local, "data.bin"), false) },
                    ftp.Account.Api.GetRootFolder(), TransferType.Copy);
                up.Start();
                Assert.Equal(TransferState.Completed, up.State);
                Assert.Equal(bytes, File.ReadAllBytes(OnDisk("data.bin")));
                // TransferredBytes counts exactly the file's 300000 bytes.
                Assert.Equal(bytes.Length, up.TransferredBytes);

                // The upload's results, which are the files now on the server, become the source
                // of the download.
                var down = new Transfer(up.GetResults(), disk.GetItemByPath(Path.Combine(local, "back")), TransferType.Copy);
                down.Start();
                Assert.Equal(TransferState.Completed, down.State);
                Assert.Equal(bytes, File.ReadAllBytes(Path.Combine(local, "back", "data.bin")));
            }
            finally
            {
                Directory.Delete(local, true);
            }
        }
    }
}
