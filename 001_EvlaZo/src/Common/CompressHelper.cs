using System;

namespace EvlaZo.Common
{
    /// <summary>
    /// Export and import of the settings archive, done by SharpZip.
    /// </summary>
    public class CompressHelper
    {
        public static void ZipFileDirectory(string dirPath, string zipFilePath)
        {
            SharpZip.PackFiles(zipFilePath, dirPath);
        }

        /// <summary>
        /// Unpacks the archive into destDir; a file already there is replaced only when overwrite.
        /// Archives with a password are not read (NotSupportedException).
        /// </summary>
        public static void UnZip(string zipFilePath, string destDir, string password, bool overwrite)
        {
            if (!string.IsNullOrEmpty(password))
            {
                throw new NotSupportedException("password-protected archives are not supported");
            }
            SharpZip.UnpackFiles(zipFilePath, destDir, overwrite);
        }
    }
}
