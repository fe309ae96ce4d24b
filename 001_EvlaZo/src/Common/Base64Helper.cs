using System;
using System.Text;

namespace EvlaZo.Common
{
    public class Base64Helper
    {
        /// <summary>
        /// Base64 of the UTF-8 text in the file-name-safe alphabet ('-' and '_' stand for '+' and
        /// '/'), since the callers name files with it.
        /// </summary>
        public static string Base64Encode(string text)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(text ?? "")).Replace('+', '-').Replace('/', '_');
        }
    }
}
