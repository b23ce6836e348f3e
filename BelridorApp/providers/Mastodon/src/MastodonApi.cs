using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using BelriDor.Base;
using BelriDor.Base.ApiExtensions;
using BelriDor.Base.Browser;
using BelriDor.Models;
using Newtonsoft.Json.Linq;

namespace BelriDor.Mastodon
{
    /// <summary>
    /// Mastodon's REST API: sign-in by OAuth (the client is registered on the instance once), and
    /// a post with one file in it. Requests are form-encoded (the file multipart), answers JSON.
    /// Files of a social account cannot be read.
    /// </summary>
    public sealed class MastodonApi : StorageApiBase, IOAuthorization
    {
        #region Fields

        /// <summary>
        /// A localhost address, which the sign-in page takes as the end of the sign-in.
        /// </summary>
        private const string RedirectUri = "http://localhost/belridor/authorized";

        private const string Scopes = "read write";

        #endregion

        #region Constructors

        public MastodonApi(MastodonAccount account)
            : base(account)
        {
        }

        #endregion

        #region Properties

        private new MastodonAccount Account => (MastodonAccount)base.Account;

        #endregion

        #region Public Methods

        /// <summary>
        /// Registers the client on the instance the first time, then gives the instance's
        /// authorization page.
        /// </summary>
        public string GetAuthorizationUrl(string state)
        {
            if (Account.ClientId == null)
            {
                var app = Send("POST", "api/v1/apps", false,
                    Form("client_name", "BelriDor", "redirect_uris", RedirectUri, "scopes", Scopes));
                Account.ClientId = (string)app["client_id"];
                Account.ClientSecret = (string)app["client_secret"];
            }

            return Account.InstanceUrl + "oauth/authorize?response_type=code" +
                   "&client_id=" + Uri.EscapeDataString(Account.ClientId) +
                   "&redirect_uri=" + Uri.EscapeDataString(RedirectUri) +
                   "&scope=read+write" +
                   "&state=" + Uri.EscapeDataString(state);
        }

        /// <summary>
        /// values[0] is the code of the redirect. The account's title defaults to its user name.
        /// </summary>
        public void ExchangeAuthToken(params string[] values)
        {
            var token = Send("POST", "oauth/token", false,
                Form("grant_type", "authorization_code", "code", values.FirstOrDefault() ?? string.Empty,
                     "client_id", Account.ClientId, "client_secret", Account.ClientSecret, "redirect_uri", RedirectUri));
            Account.Tokens = new OAuthTokens { AccessToken = (string)token["access_token"] };

            var user = Send("GET", "api/v1/accounts/verify_credentials", true, null);
            if (string.IsNullOrEmpty(Account.Title))
                Account.Title = (string)user["acct"];
        }

        public override long GetFileSize(FileEntryBase file)
        {
            throw new NotSupportedException("Files of a Mastodon account cannot be read");
        }

        public override Stream OpenRead(FileEntryBase file)
        {
            throw new NotSupportedException("Files of a Mastodon account cannot be read");
        }

        /// <summary>
        /// Posts the file with the WallPostEntry's message: the file goes up as a media
        /// attachment, then the post is made with it. The entry returned is the post.
        /// </summary>
        public override FileEntryBase Upload(Stream content, FileEntryBase folder, string name, long size, TransferProperties properties)
        {
            var post = folder as WallPostEntry;
            if (post == null)
                throw new NotSupportedException("A Mastodon account takes files only as posts");

            var boundary = "----BelriDor" + Guid.NewGuid().ToString("N");
            var media = Send("POST", "api/v2/media", true, request =>
            {
                request.ContentType = "multipart/form-data; boundary=" + boundary;
                var head = Encoding.UTF8.GetBytes($"--{boundary}\r\nContent-Disposition: form-data; name=\"file\"; filename=\"{name}\"\r\n" +
                                                  $"Content-Type: {MimeTypes.MimeTypeMap.GetMimeType(CommonHelper.GetExtension(name))}\r\n\r\n");
                var tail = Encoding.UTF8.GetBytes($"\r\n--{boundary}--\r\n");
                using (var stream = request.GetRequestStream())
                {
                    stream.Write(head, 0, head.Length);
                    CopyContent(content, stream, properties);
                    stream.Write(tail, 0, tail.Length);
                }
            });

            var status = Send("POST", "api/v1/statuses", true,
                Form("status", post.Message, "media_ids[]", (string)media["id"]));

            var entry = CreateFileEntry();
            entry.ID = (string)status["id"];
            entry.Name = name;
            entry.Size = properties.TransferredBytes;
            entry.Type = StorageEntryType.File;
            entry.LastModification = DateTime.Now;
            return entry;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Writes the fields (name, value, name, value, ...) as a form-encoded body.
        /// </summary>
        private static Action<HttpWebRequest> Form(params string[] fields)
        {
            var body = string.Join("&", Enumerable.Range(0, fields.Length / 2)
                .Select(i => Uri.EscapeDataString(fields[2 * i]) + "=" + Uri.EscapeDataString(fields[2 * i + 1] ?? string.Empty)));
            return request =>
            {
                request.ContentType = "application/x-www-form-urlencoded";
                var bytes = Encoding.UTF8.GetBytes(body);
                using (var stream = request.GetRequestStream())
                {
                    stream.Write(bytes, 0, bytes.Length);
                }
            };
        }

        /// <summary>
        /// The JSON answer; a refused request throws with the instance's "error" text.
        /// </summary>
        private JObject Send(string method, string path, bool authorized, Action<HttpWebRequest> writeBody)
        {
            var request = (HttpWebRequest)WebRequest.Create(Account.InstanceUrl + path);
            request.Method = method;
            request.Accept = "application/json";
            if (authorized)
                request.Headers[HttpRequestHeader.Authorization] = "Bearer " + Account.Tokens?.AccessToken;
            writeBody?.Invoke(request);

            try
            {
                using (var response = (HttpWebResponse)request.GetResponse())
                {
                    return JObject.Parse(ReadText(response));
                }
            }
            catch (WebException e) when (e.Response is HttpWebResponse response)
            {
                string error;
                try
                {
                    error = (string)JObject.Parse(ReadText(response))["error"];
                }
                catch (Exception)
                {
                    error = null;
                }

                throw new WebException(error ?? e.Message, e, e.Status, e.Response);
            }
        }

        private static string ReadText(WebResponse response)
        {
            using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }

        #endregion
    }
}
