// Stand-in for a Mastodon instance: NOT the real server. A small HttpListener program on 127.0.0.1
// with the parts of Mastodon's REST API that BelriDor's Mastodon provider calls, for one local user:
//   POST /api/v1/apps                       registers a client (client_name, redirect_uris, scopes)
//   GET  /oauth/authorize                   approves at once (no sign-in page) and redirects to
//                                           redirect_uri?code=...&state=...
//   POST /oauth/token                       code -> access_token; a code is good once, and a wrong
//                                           code, client or secret gives 400 invalid_grant
//   GET  /api/v1/accounts/verify_credentials
//   POST /api/v2/media                      multipart "file" -> {"id", "type", "url"}
//   POST /api/v1/statuses                   status, media_ids[] -> the post
//   GET  /api/v1/accounts/{id}/statuses     the posts, newest first, with their media URLs
//   GET  /media/{file}                      a media file
// The API calls but the public two (the statuses of an account, media) want "Authorization:
// Bearer <token>" of a token it gave: 401 otherwise. Clients, codes, tokens and posts are kept in
// <dataFolder>\state.json, media in <dataFolder>\media\.
// Usage: MastodonServer.exe <port> <dataFolder> [userName]
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MastodonServer
{
    /// <summary>
    /// Main loads state.json, or starts with five empty arrays, then serves one request at a time
    /// on a single thread. Handle picks the route by method and path, and the whole state is
    /// written back to disk after each request that Handle finishes without throwing. Unlike
    /// Mastodon, which uses snowflake IDs, the IDs of apps, media and statuses here are counters
    /// starting from 1.
    /// </summary>
    internal static class Program
    {
        private static string _dataFolder;
        private static string _baseUrl;
        private static string _userName;
        private static JObject _state;

        private static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("Usage: MastodonServer.exe <port> <dataFolder> [userName]");
                return 2;
            }

            _baseUrl = $"http://127.0.0.1:{int.Parse(args[0])}/";
            _dataFolder = args[1];
            _userName = args.Length > 2 ? args[2] : "user";
            Directory.CreateDirectory(Path.Combine(_dataFolder, "media"));
            var statePath = Path.Combine(_dataFolder, "state.json");
            _state = File.Exists(statePath)
                ? JObject.Parse(File.ReadAllText(statePath))
                : new JObject { ["apps"] = new JArray(), ["codes"] = new JArray(), ["tokens"] = new JArray(), ["media"] = new JArray(), ["statuses"] = new JArray() };

            var listener = new HttpListener();
            listener.Prefixes.Add(_baseUrl);
            listener.Start();
            Console.WriteLine($"Listening on {_baseUrl}");

            while (true)
            {
                var context = listener.GetContext();
                try
                {
                    Handle(context);
                    File.WriteAllText(statePath, _state.ToString());
                }
                catch (Exception e)
                {
                    Reply(context, 500, new JObject { ["error"] = e.Message });
                }
            }
        }

        private static JArray Table(string name) => (JArray)_state[name];

        private static void Handle(HttpListenerContext context)
        {
            var request = context.Request;
            var route = request.Url.AbsolutePath.TrimEnd('/');
            var method = request.HttpMethod;
            Match match;

            if (method == "POST" && route == "/api/v1/apps")
            {
                var form = ReadForm(request);
                var app = new JObject
                {
                    ["id"] = (Table("apps").Count + 1).ToString(),
                    ["name"] = form["client_name"],
                    ["redirect_uri"] = form["redirect_uris"],
                    ["client_id"] = NewSecret(),
                    ["client_secret"] = NewSecret()
                };
                Table("apps").Add(app);
                Reply(context, 200, app);
            }
            else if (method == "GET" && route == "/oauth/authorize")
            {
                var query = request.QueryString;
                var app = FindApp(query["client_id"]);
                // The scope parameter is not read here, and the token endpoint grants "read write"
                // whatever the app asked for.
                if (app == null || (string)app["redirect_uri"] != query["redirect_uri"] || query["response_type"] != "code")
                {
                    Reply(context, 400, new JObject { ["error"] = "invalid_request" });
                    return;
                }

                var code = NewSecret();
                // Codes in this stub never expire, whereas Mastodon's authorization codes are
                // short-lived.
                Table("codes").Add(new JObject { ["code"] = code, ["client_id"] = app["client_id"] });
                var location = $"{query["redirect_uri"]}?code={Uri.EscapeDataString(code)}";
                if (query["state"] != null)
                    location += $"&state={Uri.EscapeDataString(query["state"])}";
                context.Response.Redirect(location);
                context.Response.Close();
            }
            else if (method == "POST" && route == "/oauth/token")
            {
                var form = ReadForm(request);
                var app = FindApp(form["client_id"]);
                var code = Table("codes").FirstOrDefault(c => (string)c["code"] == form["code"] && (string)c["client_id"] == form["client_id"]);
                if (form["grant_type"] != "authorization_code" || app == null || code == null ||
                    (string)app["client_secret"] != form["client_secret"] || (string)app["redirect_uri"] != form["redirect_uri"])
                {
                    Reply(context, 400, new JObject { ["error"] = "invalid_grant", ["error_description"] = "The provided authorization grant is invalid" });
                    return;
                }

                code.Remove();
                var token = NewSecret();
                Table("tokens").Add(token);
                Reply(context, 200, new JObject
                {
                    ["access_token"] = token,
                    ["token_type"] = "Bearer",
                    ["scope"] = "read write",
                    ["created_at"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds()
                });
            }
            else if (method == "GET" && (match = Regex.Match(route, @"^/api/v1/accounts/([^/]+)/statuses$")).Success)
            {
                // Only account "1" has posts, and any other id gets an empty list with 200, where
                // Mastodon answers 404 for an unknown account. Mastodon's limit, max_id and other
                // paging parameters are not read, so every post comes back in one answer.
                var posts = match.Groups[1].Value == "1" ? Table("statuses").Reverse() : Enumerable.Empty<JToken>();
                Reply(context, 200, new JArray(posts));
            }
            else if (method == "GET" && route.StartsWith("/media/"))
            {
                var path = Path.Combine(_dataFolder, "media", Path.GetFileName(route));
                if (!File.Exists(path))
                {
                    Reply(context, 404, new JObject { ["error"] = "Record not found" });
                    return;
                }

                var bytes = File.ReadAllBytes(path);
                context.Response.ContentType = MimeMapping.GetMimeMapping(path);
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
            else if (!IsAuthorized(request))
            {
                Reply(context, 401, new JObject { ["error"] = "The access token is invalid" });
            }
            else if (method == "GET" && route == "/api/v1/accounts/verify_credentials")
            {
                Reply(context, 200, Account());
            }
            else if (method == "POST" && route == "/api/v2/media")
            {
                // Any file is accepted, and a non-image gets type "unknown", where Mastodon
                // answers 422 for a file type it does not support.
                var file = ReadMultipart(request).FirstOrDefault(p => p.Name == "file");
                if (file == null)
                {
                    Reply(context, 422, new JObject { ["error"] = "Validation failed: File can't be blank" });
                    return;
                }

                var id = (Table("media").Count + 1).ToString();
                var fileName = id + Path.GetExtension(file.FileName);
                File.WriteAllBytes(Path.Combine(_dataFolder, "media", fileName), file.Content);
                var media = new JObject
                {
                    ["id"] = id,
                    ["type"] = file.ContentType.StartsWith("image/") ? "image" : "unknown",
                    ["url"] = $"{_baseUrl}media/{fileName}",
                    ["description"] = null
                };
                Table("media").Add(media);
                Reply(context, 200, media);
            }
            else if (method == "POST" && route == "/api/v1/statuses")
            {
                var form = ReadForm(request);
                // Unlike Mastodon's default limits of four attachments and 500 characters, neither
                // the number of media_ids nor the text length is capped here. Visibility,
                // spoiler_text and in_reply_to_id are not read.
                var mediaIds = form.GetValues("media_ids[]") ?? new string[0];
                var attachments = mediaIds.Select(id => Table("media").FirstOrDefault(m => (string)m["id"] == id)).ToList();
                if (attachments.Any(m => m == null))
                {
                    Reply(context, 422, new JObject { ["error"] = "Validation failed: Media is invalid" });
                    return;
                }

                if (string.IsNullOrWhiteSpace(form["status"]) && attachments.Count == 0)
                {
                    Reply(context, 422, new JObject { ["error"] = "Validation failed: Text can't be blank" });
                    return;
                }

                var id = (Table("statuses").Count + 1).ToString();
                var status = new JObject
                {
                    ["id"] = id,
                    ["created_at"] = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss.fffZ"),
                    ["url"] = $"{_baseUrl}@{_userName}/{id}",
                    ["content"] = $"<p>{HttpUtility.HtmlEncode(form["status"] ?? string.Empty)}</p>",
                    ["account"] = Account(),
                    ["media_attachments"] = new JArray(attachments)
                };
                Table("statuses").Add(status);
                Reply(context, 200, status);
            }
            else
            {
                Reply(context, 404, new JObject { ["error"] = "Record not found" });
            }
        }

        private static JObject Account() => new JObject
        {
            ["id"] = "1",
            ["username"] = _userName,
            ["acct"] = _userName,
            ["display_name"] = _userName,
            ["url"] = $"{_baseUrl}@{_userName}",
            ["statuses_count"] = Table("statuses").Count
        };

        private static JToken FindApp(string clientId) =>
            Table("apps").FirstOrDefault(a => (string)a["client_id"] == clientId);

        private static bool IsAuthorized(HttpListenerRequest request)
        {
            var header = request.Headers["Authorization"] ?? string.Empty;
            return header.StartsWith("Bearer ") && Table("tokens").Any(t => (string)t == header.Substring(7));
        }

        private static string NewSecret() => Guid.NewGuid().ToString("N");

        private static System.Collections.Specialized.NameValueCollection ReadForm(HttpListenerRequest request)
        {
            using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
            {
                return HttpUtility.ParseQueryString(reader.ReadToEnd());
            }
        }

        private sealed class Part
        {
            public string Name;
            public string FileName;
            public string ContentType = "application/octet-stream";
            public byte[] Content;
        }

        /// <summary>
        /// The parts of a multipart/form-data body.
        /// </summary>
        private static List<Part> ReadMultipart(HttpListenerRequest request)
        {
            var boundary = Regex.Match(request.ContentType ?? string.Empty, "boundary=\"?([^\";]+)").Groups[1].Value;
            byte[] body;
            using (var memory = new MemoryStream())
            {
                request.InputStream.CopyTo(memory);
                body = memory.ToArray();
            }

            var parts = new List<Part>();
            var delimiter = Encoding.ASCII.GetBytes("--" + boundary);
            var start = IndexOf(body, delimiter, 0);
            while (boundary.Length > 0 && start >= 0)
            {
                var headerStart = start + delimiter.Length + 2;
                var next = IndexOf(body, delimiter, headerStart);
                var headerEnd = IndexOf(body, Encoding.ASCII.GetBytes("\r\n\r\n"), headerStart);
                if (next < 0 || headerEnd < 0 || headerEnd > next)
                    break;

                var headers = Encoding.UTF8.GetString(body, headerStart, headerEnd - headerStart);
                var part = new Part
                {
                    Name = Regex.Match(headers, "name=\"([^\"]*)\"").Groups[1].Value,
                    FileName = Regex.Match(headers, "filename=\"([^\"]*)\"").Groups[1].Value
                };
                var type = Regex.Match(headers, @"Content-Type:\s*(\S+)", RegexOptions.IgnoreCase);
                if (type.Success)
                    part.ContentType = type.Groups[1].Value;
                var contentStart = headerEnd + 4;
                part.Content = new byte[next - 2 - contentStart];
                Array.Copy(body, contentStart, part.Content, 0, part.Content.Length);
                parts.Add(part);
                start = next;
            }

            return parts;
        }

        private static int IndexOf(byte[] data, byte[] pattern, int from)
        {
            for (var i = from; i <= data.Length - pattern.Length; i++)
            {
                var j = 0;
                while (j < pattern.Length && data[i + j] == pattern[j])
                    j++;
                if (j == pattern.Length)
                    return i;
            }

            return -1;
        }

        private static void Reply(HttpListenerContext context, int status, JToken json)
        {
            var bytes = Encoding.UTF8.GetBytes(json.ToString(Formatting.None));
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }
}
