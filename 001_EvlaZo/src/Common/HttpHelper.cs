using System;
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
                return Http.Client.HttpClient.postBody(url, param, "application/json; charset=utf-8", timeout, null);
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
