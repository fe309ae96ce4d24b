using System;
using System.Net;

namespace EvlaZo.Common
{
    /// <summary>
    /// A WebClient whose requests give up after Timeout milliseconds (the framework's own waits
    /// 100 s).
    /// </summary>
    public class WebClientHelper : WebClient
    {
        public int Timeout { get; set; } = 30000;

        protected override WebRequest GetWebRequest(Uri address)
        {
            WebRequest request = base.GetWebRequest(address);
            if (request != null)
            {
                request.Timeout = Timeout;
            }
            return request;
        }
    }
}
