using System;
using System.IO;

namespace EvlaZo.Common
{
    public static class TgDateUtils
    {
        /// <summary>
        /// The user's Documents folder, ending in the separator so a name can be appended as is.
        /// </summary>
        public static string GetMyDocumentsPath()
        {
            string path = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            if (!path.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                path += Path.DirectorySeparatorChar;
            }
            return path;
        }
    }
}
