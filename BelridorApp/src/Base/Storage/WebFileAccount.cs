using System.IO;
using System.Net;
using BelriDor.Models;

namespace BelriDor.Base.Storage
{
    /// <summary>
    /// Source of downloads from a URL: its entries are files "/{name}" whose DownloadUrl is the
    /// address. It has no folders and is not listed among the accounts.
    /// </summary>
    public sealed class WebFileAccount : AccountBase
    {
        public const int WebFileAccountId = 999;

        public WebFileAccount()
        {
            ID = WebFileAccountId;
            Title = "Web";
            Api = new WebFileApi(this);
            ConnectionManager = new WebFileConnectionManager(this);
        }

        public override string ProviderDisplayName => "Web file";

        public override ServiceAccountType AccountType => ServiceAccountType.Storage;

        public override StorageApiBase Api { get; }

        public override ConnectionManagerBase ConnectionManager { get; }
    }

    public sealed class WebFileApi : StorageApiBase
    {
        public WebFileApi(AccountBase account)
            : base(account)
        {
        }

        /// <summary>
        /// Content-Length of a HEAD request (the SIZE command for an ftp link); -1 when the server
        /// does not send it.
        /// </summary>
        public override long GetFileSize(FileEntryBase file)
        {
            var request = WebRequest.Create(file.DownloadUrl);
            request.Method = request is FtpWebRequest ? WebRequestMethods.Ftp.GetFileSize : "HEAD";
            using (var response = request.GetResponse())
            {
                return response.ContentLength;
            }
        }

        /// <summary>
        /// Body of a GET of DownloadUrl; closing it releases the response.
        /// </summary>
        public override Stream OpenRead(FileEntryBase file)
        {
            return WebRequest.Create(file.DownloadUrl).GetResponse().GetResponseStream();
        }
    }

    /// <summary>
    /// Web files are only read by transfers; browsing and changes are not supported.
    /// </summary>
    public sealed class WebFileConnectionManager : ConnectionManagerBase
    {
        public WebFileConnectionManager(AccountBase account)
            : base(account)
        {
        }
    }
}
