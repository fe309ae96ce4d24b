using System;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace EvlaZo.Common
{
    /// <summary>
    /// The system (Internet Options) proxy of the current user, which the program's web requests
    /// and browser follow: on/off and "host:port".
    /// </summary>
    public class IEProxyConfigue
    {
        private const string KEY = @"Software\Microsoft\Windows\CurrentVersion\Internet Settings";
        private const int INTERNET_OPTION_SETTINGS_CHANGED = 39;
        private const int INTERNET_OPTION_REFRESH = 37;

        [DllImport("wininet.dll", SetLastError = true)]
        private static extern bool InternetSetOption(IntPtr hInternet, int dwOption, IntPtr lpBuffer, int dwBufferLength);

        public static bool isOpenProxy()
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(KEY))
            {
                return Convert.ToInt32(key?.GetValue("ProxyEnable") ?? 0) != 0;
            }
        }

        public static void enableProxy(bool enable)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(KEY))
            {
                key.SetValue("ProxyEnable", enable ? 1 : 0, RegistryValueKind.DWord);
            }
            Refresh();
        }

        /// <summary>
        /// "host:port" as the system holds it; "" when none is set.
        /// </summary>
        public static string getProxyHostAndPort()
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(KEY))
            {
                return key?.GetValue("ProxyServer") as string ?? "";
            }
        }

        public static void setProxy(string host, string port)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(KEY))
            {
                key.SetValue("ProxyServer", (host ?? "").Trim() + ":" + (port ?? "").Trim(), RegistryValueKind.String);
            }
            Refresh();
        }

        // Tells the running programs (and this one) to read the changed settings.
        private static void Refresh()
        {
            InternetSetOption(IntPtr.Zero, INTERNET_OPTION_SETTINGS_CHANGED, IntPtr.Zero, 0);
            InternetSetOption(IntPtr.Zero, INTERNET_OPTION_REFRESH, IntPtr.Zero, 0);
        }
    }
}
