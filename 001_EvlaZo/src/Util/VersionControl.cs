/*
 * Reads version strings from property files under the process's current working directory, not the
 * executable's folder. The client version comes from resource\tgVersion.properties and the APK
 * version from apk\apk_version.txt. Each call opens its file through PropertyOper in a using
 * block, so the file is disposed after a single lookup.
 */
using System;
using EvlaZo.Common;
using System.IO;

namespace EvlaZo.Util
{
   public class VersionControl
   {
        private static string VERSION_APK_PATH = "apk_version.txt";
        private static string VERSION_PATH = "tgVersion.properties";

        public static string GetTCGVersion()
        {
            using (PropertyOper propertyOper = new PropertyOper
                (Environment.CurrentDirectory + Path.DirectorySeparatorChar + "resource" + Path.DirectorySeparatorChar + VersionControl.VERSION_PATH))
            {
                return propertyOper.getProperty("tg.version").Trim();
            }
            
        }

        public static string GetApkVersion( Boolean removeSuffix)
        {
            using (PropertyOper propertyOper = new PropertyOper
                (Environment.CurrentDirectory + Path.DirectorySeparatorChar + "apk" + Path.DirectorySeparatorChar + VersionControl.VERSION_APK_PATH))
            {
                string strVersion = propertyOper.getProperty("VERSION");
                if (strVersion != null)
                {
                    strVersion = strVersion.Trim();
                    // Only the text before the first space is kept, so "1.2.3 build7" becomes
                    // "1.2.3". A missing VERSION key returns null.
                    strVersion = System.Text.RegularExpressions.Regex.Split(strVersion, " ")[0];
                }

                return strVersion;
            }
                
        }
    }
}
