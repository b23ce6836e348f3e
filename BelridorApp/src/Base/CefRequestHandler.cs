using System;
using CefSharp;

namespace BelriDor.Base
{
    /// <summary>
    /// Reports every resource request of a browser (OAuth pages watch them for the redirect) and
    /// lets it go ahead.
    /// </summary>
    public class CefRequestHandler : IRequestHandler
    {
        public event Action<IRequest> OnResourceLoad;

        public bool OnBeforeResourceLoad(IWebBrowser browserControl, IRequest request, bool isMainFrame)
        {
            OnResourceLoad?.Invoke(request);
            return false;
        }
    }
}
