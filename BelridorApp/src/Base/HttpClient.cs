using System.IO;
using System.Net;

namespace BelriDor.Base
{
    /// <summary>
    /// One HTTP request on HttpWebRequest (the project's own type, not System.Net.Http's).
    /// </summary>
    public class HttpClient
    {
        private readonly HttpWebRequest _request;

        public HttpClient(string url, string method)
        {
            _request = (HttpWebRequest)WebRequest.Create(url);
            _request.Method = method;
        }

        /// <summary>
        /// Body of the response, once GetResponse was asked to read it.
        /// </summary>
        public string ResponseText { get; private set; }

        /// <summary>
        /// Sends the request and waits for the response; an error status throws a WebException.
        /// With readResponseText the body is read into ResponseText.
        /// </summary>
        public void GetResponse(bool readResponseText)
        {
            using (var response = _request.GetResponse())
            {
                if (!readResponseText)
                    return;

                using (var reader = new StreamReader(response.GetResponseStream()))
                {
                    ResponseText = reader.ReadToEnd();
                }
            }
        }
    }
}
