using Microsoft.Win32;

namespace EvlaZo.Common
{
    public class IEVersionHelper
    {
        /// <summary>
        /// The installed Internet Explorer version ("11.0.19041.1" style), "" when none is found.
        /// </summary>
        public static string getIEVersion()
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Internet Explorer"))
            {
                return key?.GetValue("svcVersion") as string ?? key?.GetValue("Version") as string ?? "";
            }
        }
    }
}
