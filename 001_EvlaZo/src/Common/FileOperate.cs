using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace EvlaZo.Common
{
    /// <summary>
    /// File and folder operations on the program's data. Missing folders are created on write and
    /// copy; deleting or reading what does not exist is no error.
    /// </summary>
    public class FileOperate
    {
        /// <summary>
        /// Writes the text as UTF-8 (no byte-order mark), replacing the file.
        /// </summary>
        public static void WriteFile(string path, string content)
        {
            CreateParent(path);
            File.WriteAllText(path, content ?? "", new UTF8Encoding(false));
        }

        /// <summary>
        /// The file's text, or "" when there is no such file.
        /// </summary>
        public static string ReadFile(string path)
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                return "";
            }
            return File.ReadAllText(path, Encoding.UTF8);
        }

        public static void FileDel(string path)
        {
            if (File.Exists(path))
            {
                File.Delete(path);
            }
        }

        /// <summary>
        /// Copies the file over any file at dest.
        /// </summary>
        public static void FileCoppy(string source, string dest)
        {
            CreateParent(dest);
            File.Copy(source, dest, true);
        }

        public static void FolderCreate(string path)
        {
            Directory.CreateDirectory(path);
        }

        /// <summary>
        /// Deletes the folder with everything in it.
        /// </summary>
        public static void DeleteFolder(string path)
        {
            if (Directory.Exists(path))
            {
                Directory.Delete(path, true);
            }
        }

        /// <summary>
        /// Deletes the files of the folder whose names start with the package name (ignoring
        /// case; every file when it is empty), except the names in excludeNames. Subfolders stay.
        /// </summary>
        public static void DeleteFolder(string path, string packageName, List<string> excludeNames)
        {
            if (!Directory.Exists(path))
            {
                return;
            }
            foreach (string file in Directory.GetFiles(path))
            {
                string name = Path.GetFileName(file);
                if ((string.IsNullOrEmpty(packageName) || name.StartsWith(packageName, StringComparison.OrdinalIgnoreCase))
                    && (excludeNames == null || !excludeNames.Exists(n => string.Equals(n, name, StringComparison.OrdinalIgnoreCase))))
                {
                    File.Delete(file);
                }
            }
        }

        /// <summary>
        /// Copies the folder's files and subfolders into dest, replacing files of the same name.
        /// </summary>
        public static void CopyDir(string source, string dest)
        {
            Directory.CreateDirectory(dest);
            foreach (string file in Directory.GetFiles(source))
            {
                File.Copy(file, Path.Combine(dest, Path.GetFileName(file)), true);
            }
            foreach (string dir in Directory.GetDirectories(source))
            {
                CopyDir(dir, Path.Combine(dest, Path.GetFileName(dir)));
            }
        }

        /// <summary>
        /// The paths of all files under path, subfolders included, added to fileList (a new list
        /// when null). A path that is a file gives itself.
        /// </summary>
        public static List<string> GetAllFile(string path, List<string> fileList = null)
        {
            if (fileList == null)
            {
                fileList = new List<string>();
            }
            if (File.Exists(path))
            {
                fileList.Add(path);
            }
            else if (Directory.Exists(path))
            {
                fileList.AddRange(Directory.GetFiles(path));
                foreach (string dir in Directory.GetDirectories(path))
                {
                    GetAllFile(dir, fileList);
                }
            }
            return fileList;
        }

        private static void CreateParent(string path)
        {
            string folder = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(folder))
            {
                Directory.CreateDirectory(folder);
            }
        }
    }
}
