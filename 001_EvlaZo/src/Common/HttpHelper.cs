using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;

namespace EvlaZo.Common
{
    /// <summary>
    /// Posts a JSON text to the program's web services and gives back the answer's body. The
    /// system proxy applies. On any failure (no network, timeout, an error status) the answer is
    /// null, which the callers that retry take as a failed request.
    /// </summary>
    public class HttpHelper
    {
        /// <param name="timeout">milliseconds, for the connection and for reading the answer</param>
        public static string HttpPost(string url, string param, int timeout)
        {
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = "POST";
                request.ContentType = "application/json; charset=utf-8";
                request.Timeout = timeout;
                request.ReadWriteTimeout = timeout;
                byte[] body = Encoding.UTF8.GetBytes(param ?? "");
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
            catch (Exception)
            {
                return null;
            }
        }

        public static Task<string> HttpPostAsync(string url, string param, int timeout)
        {
            return Task.Run(() => HttpPost(url, param, timeout));
        }
    }
}
