using System;
using System.IO;
using System.Security.Cryptography;

namespace EvlaZo.Common
{
    public partial class Md5Helper
    {
        /// <summary>
        /// MD5 of the file's bytes as 32 hex characters (upper case, as MD5Tool gives them); an
        /// empty string when the file cannot be read or MD5 is not available.
        /// </summary>
        public static string GetMD5HashFromFile(string fileName)
        {
            try
            {
                using (FileStream file = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
                using (MD5 md5 = MD5.Create())
                {
                    return BitConverter.ToString(md5.ComputeHash(file)).Replace("-", "");
                }
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// Whether the system lets MD5 run: a FIPS-only policy makes it throw.
        /// </summary>
        private static bool IsMD5Available()
        {
            try
            {
                using (MD5 md5 = MD5.Create())
                {
                    md5.ComputeHash(new byte[] { 0 });
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
