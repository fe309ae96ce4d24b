using System;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading.Tasks;
using System.Windows;

namespace EvlaZo.Common
{
    /// <summary>
    /// Reachability checks of the program's servers and of phones on the network. A server may be
    /// given as a host name ("www.example.com") or as a URL; the URL's host is used.
    /// </summary>
    public class NetHelper
    {
        private const int PING_TIMEOUT = 2000;

        /// <summary>
        /// Whether the server answers a web request at all (any HTTP status counts).
        /// </summary>
        public static bool IsConnect(string url)
        {
            string address = url ?? "";
            if (!address.Contains("://"))
            {
                address = "http://" + address;
            }
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(address);
                request.Method = "HEAD";
                request.Timeout = PING_TIMEOUT * 2;
                using (request.GetResponse())
                {
                    return true;
                }
            }
            catch (WebException e)
            {
                return e.Response != null;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Whether the server's host answers one ping, off the calling thread.
        /// </summary>
        public static Task<bool> IsConnectPing(string url)
        {
            return Task.Run(() => Ping(GetHost(url), 1));
        }

        /// <summary>
        /// The same check, waited for; mainForm is the window that asks.
        /// </summary>
        public static bool IsConnectPing(Window mainForm, string url)
        {
            return Ping(GetHost(url), 1);
        }

        /// <summary>
        /// Pings the address up to times times and is true at the first answer.
        /// </summary>
        public static bool Ping(string address, int times)
        {
            if (string.IsNullOrEmpty(address))
            {
                return false;
            }
            using (Ping ping = new Ping())
            {
                for (int i = 0; i < times; i++)
                {
                    try
                    {
                        if (ping.Send(address, PING_TIMEOUT).Status == IPStatus.Success)
                        {
                            return true;
                        }
                    }
                    catch (Exception)
                    {
                        return false;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// The first IPv4 address the name resolves to (any address when it has none), or "".
        /// </summary>
        public static string GetDomainIP(string domain)
        {
            try
            {
                IPAddress[] addresses = Dns.GetHostAddresses(GetHost(domain));
                IPAddress address = addresses.FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork) ?? addresses.FirstOrDefault();
                return address?.ToString() ?? "";
            }
            catch (Exception)
            {
                return "";
            }
        }

        private static string GetHost(string url)
        {
            if (!string.IsNullOrEmpty(url) && url.Contains("://") && Uri.TryCreate(url, UriKind.Absolute, out Uri uri))
            {
                return uri.Host;
            }
            return (url ?? "").Split('/')[0];
        }
    }
}
