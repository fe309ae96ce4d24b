using System;
using System.Security.Cryptography;
using System.Text;

namespace EvlaZo.Helper.Encrypt.Utils
{
    /// <summary>
    /// AES in CBC mode with PKCS7 padding over UTF-8 text; the cipher text is Base64. The key text's
    /// UTF-8 bytes are zero-padded to 16, 24 or 32 bytes (cut at 32) and the IV's to 16 bytes, so
    /// the key and IV strings the callers hold are used as given.
    /// </summary>
    public class AesTool
    {
        public static string Encrypt(string text, string key, string iv)
        {
            using (Aes aes = CreateAes(key, iv))
            using (ICryptoTransform encryptor = aes.CreateEncryptor())
            {
                byte[] data = Encoding.UTF8.GetBytes(text ?? "");
                return Convert.ToBase64String(encryptor.TransformFinalBlock(data, 0, data.Length));
            }
        }

        /// <summary>
        /// Throws CryptographicException or FormatException when the text was not made with this
        /// key and IV; the callers catch it.
        /// </summary>
        public static string Decrypt(string text, string key, string iv)
        {
            using (Aes aes = CreateAes(key, iv))
            using (ICryptoTransform decryptor = aes.CreateDecryptor())
            {
                byte[] data = Convert.FromBase64String(text ?? "");
                return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(data, 0, data.Length));
            }
        }

        private static Aes CreateAes(string key, string iv)
        {
            byte[] keyText = Encoding.UTF8.GetBytes(key ?? "");
            int size = keyText.Length <= 16 ? 16 : keyText.Length <= 24 ? 24 : 32;
            Aes aes = Aes.Create();
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;
            aes.Key = Fit(keyText, size);
            aes.IV = Fit(Encoding.UTF8.GetBytes(iv ?? ""), 16);
            return aes;
        }

        private static byte[] Fit(byte[] bytes, int size)
        {
            byte[] result = new byte[size];
            Array.Copy(bytes, result, Math.Min(bytes.Length, size));
            return result;
        }
    }
}
