using System.Security.Cryptography;
using System.Text;

namespace EvlaZo.Helper
{
    public class HashHelper
    {
        /// <summary>
        /// SHA-256 of the text in the given encoding, as 64 lower-case hex characters.
        /// </summary>
        public static string HashString(string text, Encoding encoding)
        {
            using (SHA256 sha = SHA256.Create())
            {
                byte[] hash = sha.ComputeHash(encoding.GetBytes(text ?? ""));
                StringBuilder sb = new StringBuilder(hash.Length * 2);
                foreach (byte b in hash)
                {
                    sb.Append(b.ToString("x2"));
                }
                return sb.ToString();
            }
        }
    }
}
