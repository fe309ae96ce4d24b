using System;
using System.IO;
using System.Net;
using Newtonsoft.Json.Linq;

namespace EvlaZo.Http.Client
{
    /// <summary>
    /// Asks the help server whether newer connect-guide pages exist and downloads them, through the
    /// proxy when one is given.
    /// </summary>
    public static partial class HttpClient
    {
        private static WebClient NewClient(string proxyIP, int proxyPort)
        {
            WebClient client = new WebClient();
            if (!string.IsNullOrEmpty(proxyIP) && proxyPort > 0)
            {
                client.Proxy = new WebProxy(proxyIP, proxyPort);
            }
            return client;
        }

        /// <summary>
        /// The server answers with the newest package: url, online, time, md5 and version.
        /// </summary>
        internal static ConnGuidePackInfo NeedUpdate(string productId, string language, string productVersion, string proxyIP, int proxyPort)
        {
            string url = (EvlaZo.Common.Constants.International ? HttpClientUrl.URL_UPDATE_HTML_INTERNATIONAL : HttpClientUrl.URL_UPDATE_HTML)
                + "?productId=" + Uri.EscapeDataString(productId) + "&lang=" + Uri.EscapeDataString(language) + "&version=" + Uri.EscapeDataString(productVersion ?? "");
            using (WebClient client = NewClient(proxyIP, proxyPort))
            {
                JObject answer = JObject.Parse(client.DownloadString(url));
                ConnGuidePackInfo info = new ConnGuidePackInfo((string)answer["url"], (bool?)answer["online"] ?? false, (string)answer["time"], (string)answer["version"]);
                info.setMd5((string)answer["md5"]);
                return info;
            }
        }

        /// <summary>
        /// Saves the file under its own name (the url's last part) in dir.
        /// </summary>
        public static void DownloadFile(string url, string dir, string proxyIP, int proxyPort)
        {
            Directory.CreateDirectory(dir);
            using (WebClient client = NewClient(proxyIP, proxyPort))
            {
                client.DownloadFile(url, Path.Combine(dir, url.Substring(url.LastIndexOf('/') + 1)));
            }
        }
    }
}
