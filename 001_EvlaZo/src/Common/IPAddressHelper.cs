using System.Net;
using System.Net.Sockets;

namespace EvlaZo.Common
{
    public class IPAddressHelper
    {
        /// <summary>
        /// True for an address that can be reached from the internet: not a private range
        /// (10/8, 172.16/12, 192.168/16, 100.64/10), loopback, link-local, unspecified or multicast.
        /// A text that is no address is not public.
        /// </summary>
        public static bool IsPublicIpAddress(string ip)
        {
            if (string.IsNullOrEmpty(ip) || !IPAddress.TryParse(ip.Trim(), out IPAddress address))
            {
                return false;
            }
            if (IPAddress.IsLoopback(address))
            {
                return false;
            }
            if (address.AddressFamily == AddressFamily.InterNetworkV6)
            {
                byte first = address.GetAddressBytes()[0];
                return !(address.IsIPv6LinkLocal || address.IsIPv6SiteLocal || address.IsIPv6Multicast
                    || (first & 0xFE) == 0xFC || address.Equals(IPAddress.IPv6None));
            }
            byte[] b = address.GetAddressBytes();
            if (b[0] == 0 || b[0] == 10 || b[0] == 127 || b[0] >= 224)
            {
                return false;
            }
            if ((b[0] == 172 && b[1] >= 16 && b[1] <= 31) || (b[0] == 192 && b[1] == 168)
                || (b[0] == 169 && b[1] == 254) || (b[0] == 100 && b[1] >= 64 && b[1] <= 127))
            {
                return false;
            }
            return true;
        }
    }
}
