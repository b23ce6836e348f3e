using System.Net;
using System.Reflection;
using System.Text;
using BelriDor.Models;
using BelriDor.Models.Settings;
using Newtonsoft.Json;

namespace BelriDor.Base
{
    /// <summary>
    /// Client of the product web service at SettingsCommon.ServiceUrl:
    /// GET "update" gives the latest release as the JSON of Models.Update (404: none);
    /// POST "feedback" takes {"Design", "Features", "Stability", "Content", "AppVersion"}.
    /// Failures throw (WebException).
    /// </summary>
    public static class BelriDorServiceClient
    {
        private static string ServiceUrl => SettingsManager.Instance.GetSettings<SettingsCommon>().ServiceUrl;

        /// <summary>
        /// Null when the service has no release.
        /// </summary>
        public static Update GetLastUpdate()
        {
            using (var client = new WebClient { Encoding = Encoding.UTF8 })
            {
                try
                {
                    return JsonConvert.DeserializeObject<Update>(client.DownloadString(ServiceUrl + "update"));
                }
                catch (WebException e) when ((e.Response as HttpWebResponse)?.StatusCode == HttpStatusCode.NotFound)
                {
                    return null;
                }
            }
        }

        public static void SendFeedback(SettingsRating rating, string feedback)
        {
            var body = JsonConvert.SerializeObject(new
            {
                rating.Design,
                rating.Features,
                rating.Stability,
                Content = feedback,
                AppVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString()
            });
            using (var client = new WebClient { Encoding = Encoding.UTF8 })
            {
                client.Headers[HttpRequestHeader.ContentType] = "application/json";
                client.UploadString(ServiceUrl + "feedback", "POST", body);
            }
        }
    }
}
