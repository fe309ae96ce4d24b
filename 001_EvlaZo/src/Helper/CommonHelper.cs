using System;
using System.Diagnostics;
using System.IO;
using System.Security.Principal;
using System.Windows;
using EvlaZo.Common;

namespace EvlaZo.Helper
{
    public class CommonHelper
    {
        /// <summary>
        /// Set by ReadProgramDataRights: whether the data folder last checked can be written.
        /// </summary>
        public static bool HasProgramDataRights { get; private set; }

        /// <summary>
        /// The text of the key in the language dictionary merged into the application resources;
        /// the key itself when no dictionary holds it or there is no application.
        /// </summary>
        public static string GetLanguageStr(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                return key;
            }
            return Application.Current?.TryFindResource(key) as string ?? key;
        }

        /// <summary>
        /// Opens the url with the program the system has for it (the default browser).
        /// </summary>
        public static void OpenDefaultBrowser(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                return;
            }
            try
            {
                Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
            }
            catch (Exception e)
            {
                Log.SystemErr("", typeof(CommonHelper).Name, "OpenDefaultBrowser", "open url failed. " + e.Message);
            }
        }

        /// <summary>
        /// "Administrator" when the program runs elevated, else "User".
        /// </summary>
        public static string getAuthority()
        {
            try
            {
                using (WindowsIdentity identity = WindowsIdentity.GetCurrent())
                {
                    return new WindowsPrincipal(identity).IsInRole(WindowsBuiltInRole.Administrator) ? "Administrator" : "User";
                }
            }
            catch (Exception e)
            {
                Log.SystemErr("", typeof(CommonHelper).Name, "getAuthority", e.Message);
                return "User";
            }
        }

        /// <summary>
        /// Checks that a file can be created, written, read back and deleted in path (created
        /// when missing) and keeps the answer in HasProgramDataRights.
        /// </summary>
        public static bool ReadProgramDataRights(string path)
        {
            bool ok = false;
            try
            {
                Directory.CreateDirectory(path);
                string probe = Path.Combine(path, "rights_" + Guid.NewGuid().ToString("N") + ".tmp");
                File.WriteAllText(probe, "rights");
                ok = File.ReadAllText(probe) == "rights";
                File.Delete(probe);
            }
            catch (Exception e)
            {
                Log.SystemErr("", typeof(CommonHelper).Name, "ReadProgramDataRights", path + " " + e.Message);
                ok = false;
            }
            HasProgramDataRights = ok;
            return ok;
        }
    }
}
