using System;
using System.IO;
using System.Linq;
using System.Net;
using BelriDor.Base;
using BelriDor.Base.ApiExtensions;
using BelriDor.Base.Browser;
using BelriDor.Base.Enums;
using BelriDor.Models;

namespace BelriDor.Ftp
{
    /// <summary>
    /// FTP through FtpWebRequest. Entries' ID is their path from the login folder ("/docs/a.txt").
    /// The server moves a file or folder by renaming it; it cannot copy.
    /// </summary>
    public sealed class FtpApi : StorageApiBase, IPasswordAuthorization
    {
        #region Constructors

        public FtpApi(FtpAccount account)
            : base(account)
        {
        }

        #endregion

        #region Properties

        public override TransferSupport MoveSupport => TransferSupport.FileAndSubFolders;

        private new FtpAccount Account => (FtpAccount)base.Account;

        #endregion

        #region Public Methods

        /// <summary>
        /// Lists the root; the server refuses a wrong username or password.
        /// </summary>
        public void Login()
        {
            ReadText("/", WebRequestMethods.Ftp.ListDirectoryDetails);
        }

        public override long GetFileSize(FileEntryBase file)
        {
            using (var response = GetResponse(file.ID, WebRequestMethods.Ftp.GetFileSize))
            {
                return response.ContentLength;
            }
        }

        /// <summary>
        /// Closing the stream ends the download.
        /// </summary>
        public override Stream OpenRead(FileEntryBase file)
        {
            return GetResponse(file.ID, WebRequestMethods.Ftp.DownloadFile).GetResponseStream();
        }

        /// <summary>
        /// Stores the whole file, replacing one of that name.
        /// </summary>
        public override FileEntryBase Upload(Stream content, FileEntryBase folder, string name, long size, TransferProperties properties)
        {
            var path = CommonHelper.PathCombine(folder.ID, name);
            var request = CreateRequest(path, WebRequestMethods.Ftp.UploadFile);
            using (var stream = request.GetRequestStream())
            {
                CopyContent(content, stream, properties);
            }

            request.GetResponse().Close();
            return CreateEntry(path, false, properties.TransferredBytes, DateTime.Now);
        }

        public override FileEntryBase Move(FileEntryBase item, FileEntryBase folder)
        {
            var path = CommonHelper.PathCombine(folder.ID, item.Name);
            Rename(item.ID, path);
            return CreateEntry(path, item.IsDirectory, item.Size, item.LastModification);
        }

        #endregion

        #region Methods

        /// <summary>
        /// ftp://server:port/path, each name escaped.
        /// </summary>
        internal Uri GetUri(string path)
        {
            var names = path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries).Select(Uri.EscapeDataString);
            return new Uri($"ftp://{Account.Server}:{Account.Port}/{string.Join("/", names)}");
        }

        internal string ReadText(string path, string method)
        {
            using (var response = GetResponse(path, method))
            using (var reader = new StreamReader(response.GetResponseStream()))
            {
                return reader.ReadToEnd();
            }
        }

        internal void Execute(string path, string method)
        {
            GetResponse(path, method).Close();
        }

        /// <summary>
        /// RNTO is taken relative to the item's folder, so the new path goes up from there to the
        /// login folder first ("/a/b.txt" to "/c/b.txt" is "../c/b.txt").
        /// </summary>
        internal void Rename(string path, string newPath)
        {
            var request = CreateRequest(path, WebRequestMethods.Ftp.Rename);
            var depth = CommonHelper.GetParent(path).Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries).Length;
            request.RenameTo = string.Concat(Enumerable.Repeat("../", depth)) + newPath.TrimStart('/');
            request.GetResponse().Close();
        }

        internal FileEntryBase CreateEntry(string path, bool isDirectory, long size, DateTime? modified)
        {
            var entry = CreateFileEntry();
            entry.ID = path;
            entry.Name = path.GetName();
            entry.FullName = path;
            entry.IsDirectory = isDirectory;
            entry.Type = isDirectory ? StorageEntryType.Folder : StorageEntryType.File;
            entry.Size = size;
            entry.LastModification = modified;
            return entry;
        }

        private FtpWebResponse GetResponse(string path, string method)
        {
            return (FtpWebResponse)CreateRequest(path, method).GetResponse();
        }

        private FtpWebRequest CreateRequest(string path, string method)
        {
            var request = (FtpWebRequest)WebRequest.Create(GetUri(path));
            request.Method = method;
            request.Credentials = new NetworkCredential(Account.Username, Account.Password);
            // A connection of its own, so no request starts in a folder another one changed to.
            request.KeepAlive = false;
            return request;
        }

        #endregion
    }
}
