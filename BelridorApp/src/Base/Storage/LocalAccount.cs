using System.IO;
using BelriDor.Models;

namespace BelriDor.Base.Storage
{
    /// <summary>
    /// The local disks (ID 1000): the root lists the ready drives. Entries' ID is the local path,
    /// their FullName the unix form of it ("C:\Users" is "/C:/Users").
    /// </summary>
    public sealed class LocalAccount : AccountBase
    {
        public const int LocalAccountId = 1000;

        public LocalAccount()
        {
            ID = LocalAccountId;
            Title = "My Computer";
            Api = new LocalApi(this);
            ConnectionManager = new LocalConnectionManager(this);
        }

        public override string ProviderDisplayName => "Local disks";

        public override ServiceAccountType AccountType => ServiceAccountType.Storage;

        public override StorageApiBase Api { get; }

        public override ConnectionManagerBase ConnectionManager { get; }
    }

    public sealed class LocalApi : StorageApiBase
    {
        public LocalApi(AccountBase account)
            : base(account)
        {
        }

        public override long GetFileSize(FileEntryBase file)
        {
            return new FileInfo(file.ID).Length;
        }

        public override Stream OpenRead(FileEntryBase file)
        {
            return File.OpenRead(file.ID);
        }

        /// <summary>
        /// Writes the whole file again, replacing one of that name.
        /// </summary>
        public override FileEntryBase Upload(Stream content, FileEntryBase folder, string name, long size, TransferProperties properties)
        {
            var path = Path.Combine(folder.ID, name);
            using (var file = File.Create(path))
            {
                CopyContent(content, file, properties);
            }

            return ((LocalConnectionManager)Account.ConnectionManager).ToEntry(new FileInfo(path));
        }
    }
}
