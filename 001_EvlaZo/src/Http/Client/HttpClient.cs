using System.IO;
using System.Net;
using System.Text;

namespace EvlaZo.Http.Client
{
    /// <summary>
    /// Plain HTTP requests to the support servers, optionally through a given proxy. Failures
    /// (no network, timeout, an error status) are thrown to the caller.
    /// </summary>
    public static partial class HttpClient
    {
        /// <summary>
        /// Posts a text body and gives back the answer's body.
        /// </summary>
        /// <param name="timeout">milliseconds, for the connection and for reading the answer</param>
        /// <param name="proxyIP">proxy host, or null/empty for the system proxy</param>
        /// <param name="proxyPort">proxy port, used with proxyIP</param>
        public static string postHttpStr(string url, string data, int timeout, string proxyIP, int proxyPort)
        {
            return postBody(url, data, "application/x-www-form-urlencoded; charset=utf-8", timeout,
                string.IsNullOrEmpty(proxyIP) ? null : new WebProxy(proxyIP, proxyPort));
        }

        /// <summary>
        /// Posts a text body of the given content type, through the proxy when one is given (else
        /// the system proxy), and gives back the answer's body.
        /// </summary>
        internal static string postBody(string url, string data, string contentType, int timeout, IWebProxy proxy)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "POST";
            request.ContentType = contentType;
            request.Timeout = timeout;
            request.ReadWriteTimeout = timeout;
            if (proxy != null)
            {
                request.Proxy = proxy;
            }
            byte[] body = Encoding.UTF8.GetBytes(data ?? "");
            request.ContentLength = body.Length;
            using (Stream stream = request.GetRequestStream())
            {
                stream.Write(body, 0, body.Length);
            }
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
