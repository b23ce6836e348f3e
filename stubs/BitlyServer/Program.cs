// Stand-in for the bitly v3 shorten API that the client's Get a link > Shorten calls: NOT the real
// service. A small HttpListener program on 127.0.0.1 with two routes:
//   GET /v3/shorten?access_token=...&longUrl=...
//         {"status_code": 200, "status_txt": "OK", "data": {"url", "hash", "long_url", ...}}; the
//         same long URL gives the same hash. A missing longUrl gives status_code 500
//         MISSING_ARG_LONGURL, a missing access_token 500 MISSING_ARG_ACCESS_TOKEN (data null).
//   GET /<hash>  301 to the long URL (404 for an unknown hash)
// The links are kept in <dataFolder>\links.tsv, one "hash<TAB>long URL" a line.
// Usage: BitlyServer.exe <port> <dataFolder>
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Newtonsoft.Json.Linq;

namespace BitlyServer
{
    internal static class Program
    {
        private const string HashCharacters = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";

        private static readonly Random Random = new Random();
        private static string _linksPath;
        private static string _baseUrl;

        private static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("Usage: BitlyServer.exe <port> <dataFolder>");
                return 2;
            }

            _baseUrl = $"http://127.0.0.1:{int.Parse(args[0])}/";
            Directory.CreateDirectory(args[1]);
            _linksPath = Path.Combine(args[1], "links.tsv");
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
                }
                catch (Exception e)
                {
                    Reply(context, 500, new JObject { ["status_code"] = 500, ["status_txt"] = e.Message, ["data"] = null });
                }
            }
        }

        private static void Handle(HttpListenerContext context)
        {
            var request = context.Request;
            var route = request.Url.AbsolutePath.TrimEnd('/');
            if (request.HttpMethod != "GET")
            {
                Reply(context, 405, new JObject { ["status_code"] = 405, ["status_txt"] = "METHOD_NOT_ALLOWED", ["data"] = null });
            }
            else if (route == "/v3/shorten")
            {
                var longUrl = request.QueryString["longUrl"];
                // Any non-empty access_token is accepted here. The real bitly v3 API checks the
                // token and answers an unknown one with status_code 500 and
                // INVALID_ARG_ACCESS_TOKEN, still under HTTP 200 as here.
                var error = string.IsNullOrEmpty(request.QueryString["access_token"]) ? "MISSING_ARG_ACCESS_TOKEN"
                    : string.IsNullOrEmpty(longUrl) ? "MISSING_ARG_LONGURL" : null;
                if (error != null)
                {
                    Reply(context, 200, new JObject { ["status_code"] = 500, ["status_txt"] = error, ["data"] = null });
                    return;
                }

                var links = ReadLinks();
                var hash = links.FirstOrDefault(l => l[1] == longUrl)?[0];
                var isNew = hash == null;
                if (isNew)
                {
                    do
                    {
                        hash = new string(Enumerable.Range(0, 7).Select(i => HashCharacters[Random.Next(HashCharacters.Length)]).ToArray());
                    }
                    while (links.Any(l => l[0] == hash));

                    File.AppendAllText(_linksPath, $"{hash}\t{longUrl}\n");
                }

                Reply(context, 200, new JObject
                {
                    ["status_code"] = 200,
                    ["status_txt"] = "OK",
                    ["data"] = new JObject
                    {
                        ["url"] = _baseUrl + hash,
                        ["hash"] = hash,
                        ["long_url"] = longUrl,
                        ["new_hash"] = isNew ? 1 : 0
                    }
                });
            }
            else
            {
                var link = ReadLinks().FirstOrDefault(l => "/" + l[0] == route);
                if (link == null)
                {
                    Reply(context, 404, new JObject { ["status_code"] = 404, ["status_txt"] = "NOT_FOUND", ["data"] = null });
                    return;
                }

                context.Response.StatusCode = 301;
                context.Response.RedirectLocation = link[1];
                context.Response.Close();
            }
        }

        private static string[][] ReadLinks()
        {
            return File.Exists(_linksPath)
                ? File.ReadAllLines(_linksPath).Where(l => l.Length > 0).Select(l => l.Split('\t')).ToArray()
                : new string[0][];
        }

        private static void Reply(HttpListenerContext context, int status, JObject json)
        {
            var bytes = Encoding.UTF8.GetBytes(json.ToString(Newtonsoft.Json.Formatting.None));
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }
}
