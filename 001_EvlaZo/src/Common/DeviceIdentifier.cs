using System;
using System.Linq;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Text;

namespace EvlaZo.Common
{
    /// <summary>
    /// An identifier of this computer that stays the same between runs: the MD5 (32 upper-case
    /// hex characters) of the machine name and the physical addresses of its network adapters,
    /// loopback and tunnel adapters left out, in a fixed order.
    /// </summary>
    public static class DeviceIdentifier
    {
        public static string Value()
        {
            string addresses = string.Empty;
            try
            {
                addresses = string.Join(",", NetworkInterface.GetAllNetworkInterfaces()
                    .Where(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback
                             && n.NetworkInterfaceType != NetworkInterfaceType.Tunnel)
                    .Select(n => n.GetPhysicalAddress().ToString())
                    .Where(a => !string.IsNullOrEmpty(a) && a.Trim('0').Length > 0)
                    .Distinct()
                    .OrderBy(a => a, StringComparer.Ordinal));
            }
            catch (NetworkInformationException)
            {
            }

            using (var md5 = MD5.Create())
            {
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName + "|" + addresses));
                return string.Concat(hash.Select(b => b.ToString("X2")));
            }
        }
    }
}
