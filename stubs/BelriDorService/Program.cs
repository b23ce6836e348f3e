// Stand-in for the BelriDor product web service that BelriDorServiceClient calls: NOT the real
// service. A small HttpListener program on 127.0.0.1 with two routes:
//   GET  /update    the release with the highest Version in <dataFolder>\updates.json (a JSON array
//                   of {"Version", "Changes", "Url", "Date", "Size"}, the shape Models.Update binds);
//                   404 when there is none
//   POST /feedback  a JSON object (Design, Features, Stability, Content, AppVersion); it is stored
//                   with its CreationDate as one line of <dataFolder>\feedback.jsonl and sent back
// Usage: BelriDorService.exe <port> <dataFolder>
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BelriDorService
{
    internal static class Program
    {
        private static string _dataFolder;

        private static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("Usage: BelriDorService.exe <port> <dataFolder>");
                return 2;
            }

            _dataFolder = args[1];
            Directory.CreateDirectory(_dataFolder);
            var listener = new HttpListener();
            listener.Prefixes.Add($"http://127.0.0.1:{int.Parse(args[0])}/");
            listener.Start();
            Console.WriteLine($"Listening on http://127.0.0.1:{args[0]}/");

            while (true)
            {
                var context = listener.GetContext();
                try
                {
                    Handle(context);
                }
                catch (Exception e)
                {
                    Reply(context, 500, e.Message);
                }
            }
        }

        private static void Handle(HttpListenerContext context)
        {
            var request = context.Request;
            var route = request.Url.AbsolutePath.TrimEnd('/');
            if (request.HttpMethod == "GET" && route == "/update")
            {
                var latest = ReadUpdates().OrderByDescending(u => Version.Parse((string)u["Version"])).FirstOrDefault();
                if (latest == null)
                    Reply(context, 404, "No update");
                else
                    Reply(context, 200, latest.ToString(Formatting.None));
            }
            else if (request.HttpMethod == "POST" && route == "/feedback")
            {
                string body;
                using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
                {
                    body = reader.ReadToEnd();
                }

                var feedback = JObject.Parse(body);
                feedback["CreationDate"] = DateTime.UtcNow;
                var line = feedback.ToString(Formatting.None);
                File.AppendAllText(Path.Combine(_dataFolder, "feedback.jsonl"), line + "\n");
                Reply(context, 200, line);
            }
            else
            {
                Reply(context, 404, "Not found");
            }
        }

        private static JArray ReadUpdates()
        {
            var path = Path.Combine(_dataFolder, "updates.json");
            return File.Exists(path) ? JArray.Parse(File.ReadAllText(path)) : new JArray();
        }

        private static void Reply(HttpListenerContext context, int status, string text)
        {
            var bytes = Encoding.UTF8.GetBytes(text);
            context.Response.StatusCode = status;
            context.Response.ContentType = status == 200 ? "application/json; charset=utf-8" : "text/plain; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }
}
