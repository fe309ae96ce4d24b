using System.IO;

namespace EvlaZo.Helper
{
    public class FileHelper
    {
        public static byte[] BinaryRead(string path)
        {
            return File.ReadAllBytes(path);
        }

        /// <summary>
        /// Writes the bytes to folder\fileName (the folder is created), replacing the file.
        /// </summary>
        public static void BinaryWrite(byte[] data, string folder, string fileName)
        {
            Directory.CreateDirectory(folder);
            File.WriteAllBytes(Path.Combine(folder, fileName), data);
        }

        /// <summary>
        /// Copies the folder's files and subfolders into dest; a file already there is replaced
        /// only when overwrite.
        /// </summary>
        public static void CopyFolder(string source, string dest, bool overwrite)
        {
            if (!Directory.Exists(source))
            {
                return;
            }
            Directory.CreateDirectory(dest);
            foreach (string file in Directory.GetFiles(source))
            {
                string target = Path.Combine(dest, Path.GetFileName(file));
                if (overwrite || !File.Exists(target))
                {
                    File.Copy(file, target, true);
                }
            }
            foreach (string dir in Directory.GetDirectories(source))
            {
                CopyFolder(dir, Path.Combine(dest, Path.GetFileName(dir)), overwrite);
            }
        }

        /// <summary>
        /// Empties the folder of its files, and of its subfolders too when withFolders; the folder
        /// itself stays.
        /// </summary>
        public static void DeleteFiles(string path, bool withFolders)
        {
            if (!Directory.Exists(path))
            {
                return;
            }
            foreach (string file in Directory.GetFiles(path))
            {
                File.Delete(file);
            }
            if (withFolders)
            {
                foreach (string dir in Directory.GetDirectories(path))
                {
                    Directory.Delete(dir, true);
                }
            }
        }
    }
}
