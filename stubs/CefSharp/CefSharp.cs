// Stand-in for the CefSharp WPF browser (legacy API): NOT the real library. Only the members that
// BelridorApp uses: the start (Cef.Initialize), the request handler contract and the load event arguments.
namespace CefSharp
{
    public interface IWebBrowser
    {
    }

    public class CefSettings
    {
        /// <summary>
        /// Language the pages are asked in (Accept-Language).
        /// </summary>
        public string Locale { get; set; } = "en-US";

        /// <summary>
        /// Switches of the browser; "proxy-server" (host:port) is the one this stand-in follows.
        /// </summary>
        public System.Collections.Generic.IDictionary<string, string> CefCommandLineArgs { get; } =
            new System.Collections.Generic.Dictionary<string, string>();
    }

    public static class Cef
    {
        internal static CefSettings Settings { get; private set; } = new CefSettings();

        /// <summary>
        /// Called once at start, before the first browser loads; the settings apply to every browser.
        /// </summary>
        public static void Initialize(CefSettings settings)
        {
            Settings = settings;
        }
    }

    public interface IRequest
    {
        string Url { get; }
    }

    public interface IRequestHandler
    {
        /// <summary>
        /// Asked before each resource is loaded; true cancels the request.
        /// </summary>
        bool OnBeforeResourceLoad(IWebBrowser browserControl, IRequest request, bool isMainFrame);
    }

    public class Request : IRequest
    {
        public Request(string url)
        {
            Url = url;
        }

        public string Url { get; }
    }

    public class FrameLoadStartEventArgs : System.EventArgs
    {
        public FrameLoadStartEventArgs(string url)
        {
            Url = url;
        }

        public string Url { get; }
    }

    public class FrameLoadEndEventArgs : System.EventArgs
    {
        public FrameLoadEndEventArgs(string url, int httpStatusCode)
        {
            Url = url;
            HttpStatusCode = httpStatusCode;
        }

        public string Url { get; }

        public int HttpStatusCode { get; }
    }

    public class LoadErrorEventArgs : System.EventArgs
    {
        public LoadErrorEventArgs(string failedUrl, string errorText)
        {
            FailedUrl = failedUrl;
            ErrorText = errorText;
        }

        public string FailedUrl { get; }

        public string ErrorText { get; }
    }
}
