using System.IO;
using System.IO.Compression;

namespace EvlaZo.Common
{
    /// <summary>
    /// Zip archives of the program's resources, guides, keys and logs.
    /// </summary>
    public class SharpZip
    {
        /// <summary>
        /// Packs the folder's files and subfolders (paths relative to it) into a new archive at
        /// zipFilePath, replacing any file there.
        /// </summary>
        public static void PackFiles(string zipFilePath, string dirPath)
        {
            string folder = Path.GetDirectoryName(Path.GetFullPath(zipFilePath));
            Directory.CreateDirectory(folder);
            if (File.Exists(zipFilePath))
            {
                File.Delete(zipFilePath);
            }
            ZipFile.CreateFromDirectory(dirPath, zipFilePath, CompressionLevel.Optimal, false);
        }

        /// <summary>
        /// Unpacks the archive into destDir (created when missing), replacing files of the same
        /// name.
        /// </summary>
        public static void UnpackFiles(string zipFilePath, string destDir)
        {
            UnpackFiles(zipFilePath, destDir, true);
        }

        internal static void UnpackFiles(string zipFilePath, string destDir, bool overwrite)
        {
            Directory.CreateDirectory(destDir);
            using (ZipArchive archive = ZipFile.OpenRead(zipFilePath))
            {
                foreach (ZipArchiveEntry entry in archive.Entries)
                {
                    string target = Path.Combine(destDir, entry.FullName.Replace('/', Path.DirectorySeparatorChar));
                    if (entry.FullName.EndsWith("/"))
                    {
                        Directory.CreateDirectory(target);
                        continue;
                    }
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    if (overwrite || !File.Exists(target))
                    {
                        entry.ExtractToFile(target, true);
                    }
                }
            }
        }
    }
}
