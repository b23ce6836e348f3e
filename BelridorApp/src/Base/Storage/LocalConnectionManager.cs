using System.Collections.Generic;
using System.IO;
using System.Linq;
using BelriDor.Base.Browser;
using BelriDor.Models;

namespace BelriDor.Base.Storage
{
    /// <summary>
    /// Local disks through System.IO; the quota is the size and free space of all ready drives.
    /// </summary>
    public sealed class LocalConnectionManager : ConnectionManagerBase
    {
        public LocalConnectionManager(AccountBase account)
            : base(account)
        {
        }

        /// <summary>
        /// Reads the disk, not the cache; null when the path does not exist.
        /// </summary>
        public override FileEntryBase GetItemByPath(string path, bool isDirectory = true)
        {
            // "/" is not on disk; the root entry comes from the account's API.
            if (path == "/")
                return Account.Api.GetRootFolder();

            var localPath = ToLocalPath(path);
            // A file asked for as a directory, or the other way round, does not exist here and
            // gives null.
            var info = isDirectory ? (FileSystemInfo)new DirectoryInfo(localPath) : new FileInfo(localPath);
            if (!info.Exists)
                return null;

            var entry = ToEntry(info);
            // ToEntry gives local names. The entry takes the requested path as FullName, while ID
            // keeps the local path.
            entry.Name = path.GetName();
            entry.FullName = path;
            return entry;
        }

        #region Storage operations

        protected override List<FileEntryBase> LoadFolderContent(FileEntryBase folder)
        {
            if (folder.Type == StorageEntryType.Root)
            {
                // Drives that are not ready are left out. "C:\" is shown as "C:".
                return DriveInfo.GetDrives().Where(d => d.IsReady).Select(d =>
                {
                    var drive = ToEntry(d.RootDirectory);
                    drive.Name = d.Name.TrimEnd('\\');
                    return drive;
                }).ToList();
            }

            // folder.ID holds the local path set by ToEntry.
            return new DirectoryInfo(folder.ID).EnumerateFileSystemInfos().Select(ToEntry).ToList();
        }

        protected override FileEntryBase CreateDirectoryOnStorage(string name, FileEntryBase parent)
        {
            // CreateDirectory does not fail when the folder exists; it returns the existing one.
            return ToEntry(Directory.CreateDirectory(Path.Combine(parent.ID, name)));
        }

        protected override void RemoveFromStorage(FileEntryBase item)
        {
            if (item.IsDirectory)
                Directory.Delete(item.ID, true);
            else
                File.Delete(item.ID);
        }

        /// <summary>
        /// Renames within the same folder. Only ID is updated here.
        /// </summary>
        protected override void RenameOnStorage(FileEntryBase item, string newName)
        {
            var newPath = Path.Combine(Path.GetDirectoryName(item.ID), newName);
            if (item.IsDirectory)
                Directory.Move(item.ID, newPath);
            else
                File.Move(item.ID, newPath);
            item.ID = newPath;
        }

        protected override StorageQuota LoadQuota()
        {
            var drives = DriveInfo.GetDrives().Where(d => d.IsReady).ToList();
            var total = drives.Sum(d => d.TotalSize);
            // The second value is the used space: 500 GB total and 200 GB free give 300 GB.
            // AvailableFreeSpace is the space free to the current user.
            return new StorageQuota(total, total - drives.Sum(d => d.AvailableFreeSpace));
        }

        #endregion

        #region Methods

        internal FileEntryBase ToEntry(FileSystemInfo info)
        {
            var entry = Account.Api.CreateFileEntry();
            entry.ID = info.FullName;
            entry.Name = info.Name;
            entry.IsDirectory = info is DirectoryInfo;
            entry.Type = entry.IsDirectory ? StorageEntryType.Folder : StorageEntryType.File;
            // Directories have size 0.
            entry.Size = (info as FileInfo)?.Length ?? 0;
            entry.LastModification = info.LastWriteTime;
            entry.CreatedTime = info.CreationTime;
            return entry;
        }

        /// <summary>
        /// "/C:/Users" gives "C:\Users" and "/C:" gives "C:\". Where the system's paths are
        /// already unix paths (Mono), the path is used as it is.
        /// </summary>
        private static string ToLocalPath(string path)
        {
            if (Path.DirectorySeparatorChar == '/')
                return path;
            var localPath = path.TrimStart('/').Replace('/', '\\');
            // "C:" alone would mean the current directory on drive C, so the root gets a trailing
            // backslash.
            return localPath.EndsWith(":") ? localPath + "\\" : localPath;
        }

        #endregion
    }
}
