// Stand-in for the CefSharp WPF browser (legacy API): NOT the real library. It renders nothing:
// setting Address fetches the page over HTTP in the background, following redirects itself so
// that RequestHandler sees every address, and raises FrameLoadStart, then FrameLoadEnd or
// LoadError, from that background thread as CefSharp does.
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace CefSharp.Wpf
{
    public class ChromiumWebBrowser : ContentControl, IWebBrowser, IDisposable
    {
        public static readonly DependencyProperty AddressProperty = DependencyProperty.Register(
            nameof(Address), typeof(string), typeof(ChromiumWebBrowser),
            new PropertyMetadata(null, (d, e) => ((ChromiumWebBrowser)d).StartLoad((string)e.NewValue)));

        private readonly Dictionary<string, object> _jsObjects = new Dictionary<string, object>();
        private CancellationTokenSource _loading;

        public event EventHandler<FrameLoadStartEventArgs> FrameLoadStart;

        public event EventHandler<FrameLoadEndEventArgs> FrameLoadEnd;

        public event EventHandler<LoadErrorEventArgs> LoadError;

        public string Address
        {
            get { return (string)GetValue(AddressProperty); }
            set { SetValue(AddressProperty, value); }
        }

        public IRequestHandler RequestHandler { get; set; }

        public void RegisterJsObject(string name, object objectToBind, bool camelCaseJavascriptNames = true)
        {
            _jsObjects[name] = objectToBind;
        }

        /// <summary>
        /// Stops the page being loaded; a disposed browser raises no more events.
        /// </summary>
        public void Dispose()
        {
            _loading?.Cancel();
            _jsObjects.Clear();
        }

        private void StartLoad(string url)
        {
            _loading?.Cancel();
            if (url == null)
                return;

            var loading = _loading = new CancellationTokenSource();
            Task.Factory.StartNew(() => Load(url, loading.Token));
        }

        private void Load(string url, CancellationToken token)
        {
            FrameLoadStart?.Invoke(this, new FrameLoadStartEventArgs(url));
            try
            {
                var status = 0;
                while (!token.IsCancellationRequested)
                {
                    if (RequestHandler?.OnBeforeResourceLoad(this, new Request(url), true) == true)
                    {
                        LoadError?.Invoke(this, new LoadErrorEventArgs(url, "Aborted"));
                        return;
                    }

                    // Only http(s) is fetched; other schemes (about:, urn:) load as empty pages.
                    if (!url.StartsWith("http", StringComparison.OrdinalIgnoreCase))
                        break;

                    var request = (HttpWebRequest)WebRequest.Create(url);
                    request.AllowAutoRedirect = false;
                    request.Headers[HttpRequestHeader.AcceptLanguage] = Cef.Settings.Locale;
                    if (Cef.Settings.CefCommandLineArgs.TryGetValue("proxy-server", out var proxy))
                        request.Proxy = new WebProxy(proxy);
                    using (var response = GetResponse(request))
                    {
                        status = (int)response.StatusCode;
                        var location = response.Headers[HttpResponseHeader.Location];
                        if (status < 300 || status >= 400 || location == null)
                            break;
                        url = new Uri(new Uri(url), location).ToString();
                    }
                }

                if (!token.IsCancellationRequested)
                    FrameLoadEnd?.Invoke(this, new FrameLoadEndEventArgs(url, status));
            }
            catch (WebException e)
            {
                if (!token.IsCancellationRequested)
                    LoadError?.Invoke(this, new LoadErrorEventArgs(url, e.Message));
            }
        }

        /// <summary>
        /// An error status is a loaded page too, as in a browser.
        /// </summary>
        private static HttpWebResponse GetResponse(HttpWebRequest request)
        {
            try
            {
                return (HttpWebResponse)request.GetResponse();
            }
            catch (WebException e) when (e.Response != null)
            {
                return (HttpWebResponse)e.Response;
            }
        }
    }
}
