/*
 * Recursively copies a directory tree on disk, building paths by joining with backslashes.
 * CopyFolder puts the source folder itself inside the target, overwrites files that already exist
 * there, and recurses into each subfolder with the new folder as the target. CopyFolderTo copies
 * only the contents of the source into the target and skips files already present.
 */
using System;
using System.IO;
namespace EvlaZo.Main.PublicMethod
{
    internal class StiaticMethod
    {
        /// <summary>
        /// Copies the contents of directorySource straight into directoryTarget, creating the
        /// target first; files that already exist in the target are left as they are.
        /// </summary>
        private static void CopyFolderTo(string directorySource, string directoryTarget)
        {
            if (!Directory.Exists(directoryTarget))
                Directory.CreateDirectory(directoryTarget);

            DirectoryInfo directoryInfo = new DirectoryInfo(directorySource);

            System.IO.FileInfo[] allFile = directoryInfo.GetFiles();

            foreach (var file in allFile)
            {
                var targetPath = directoryTarget + @"\" + file.Name;
                // Only files missing from the target are copied, so running it again adds new
                // files without overwriting older copies.
                if (!File.Exists(targetPath))
                    file.CopyTo(Path.Combine(directoryTarget, file.Name));
            }

            DirectoryInfo[] subDirectoryInfo = directoryInfo.GetDirectories();
            foreach (var subDir in subDirectoryInfo)
            {
                // Each subfolder maps to the folder of the same name under the target, which the
                // recursive call creates.
                CopyFolderTo(Path.Combine(directorySource, subDir.Name), Path.Combine(directoryTarget, subDir.Name));
            }
        }

        public static void CopyFolder(string strFromPath, string strToPath)
        {
            //如果源文件夹不存在，则创建
            if (!Directory.Exists(strFromPath))
            {
                // A missing source is created here, so the copy that follows produces an empty
                // folder under the target.
                Directory.CreateDirectory(strFromPath);
            }
            //取文件夹名
            string strFolderName = strFromPath.Substring(strFromPath.LastIndexOf(@"\") + 1, strFromPath.Length - strFromPath.LastIndexOf(@"\") - 1);
            if (!Directory.Exists(strToPath + @"\" + strFolderName))
            {
                Directory.CreateDirectory(strToPath + @"\" + strFolderName);
            }
            //创建文件
            string[] strFiles = Directory.GetFiles(strFromPath);
            for (int i = 0; i < strFiles.Length; i++)
            {
                string strFileName = strFiles[i].Substring(strFiles[i].LastIndexOf(@"\") + 1, strFiles[i].Length - strFiles[i].LastIndexOf(@"\") - 1);
                //覆盖模式
                File.Copy(strFiles[i], strToPath + @"\" + strFolderName + @"\" + strFileName, true);
            }
            //创建文件夹
            DirectoryInfo dir = new DirectoryInfo(strFromPath);
            DirectoryInfo[] subdirs = dir.GetDirectories();
            for (int j = 0; j < subdirs.Length; j++)
            {
                string moveStrFromPath = strFromPath + @"\" + subdirs[j].ToString();
                // Passing strToPath\strFolderName as the new target puts each subfolder one level
                // down, so C:\a\pics\sub ends up as strToPath\pics\sub.
                CopyFolder(moveStrFromPath, strToPath + @"\" + strFolderName);
            }
        }
    }
}
