using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using EvlaZo.Helper.Encrypt.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace EvlaZo.Common
{
    /// <summary>
    /// The encoding of the sign-in service's answers and of the codes the client compares them
    /// with: DES in CBC mode with PKCS7 padding, UTF-8 text, Base64 cipher text. The key is the
    /// first 8 bytes of KEY and serves as the IV as well. KEY is a placeholder: the service's own
    /// key is not in this repository, so its answers do not decode here and no membership passes.
    /// </summary>
    public class DesUtil
    {
        private const string KEY = "<DES_KEY>";

        private const string CHARS = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";

        private static readonly Random random = new Random();

        public static string Encrypt(string text)
        {
            return Encrypt(text, KEY);
        }

        /// <summary>
        /// Throws CryptographicException or FormatException when the text was not made with this
        /// key; the callers catch it.
        /// </summary>
        public static string Decrypt(string text)
        {
            return Decrypt(text, KEY);
        }

        private static string Encrypt(string text, string key)
        {
            using (DES des = CreateDes(key))
            using (ICryptoTransform encryptor = des.CreateEncryptor())
            {
                byte[] data = Encoding.UTF8.GetBytes(text ?? "");
                return Convert.ToBase64String(encryptor.TransformFinalBlock(data, 0, data.Length));
            }
        }

        private static string Decrypt(string text, string key)
        {
            if (string.IsNullOrEmpty(text))
            {
                return "";
            }
            using (DES des = CreateDes(key))
            using (ICryptoTransform decryptor = des.CreateDecryptor())
            {
                byte[] data = Convert.FromBase64String(text);
                return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(data, 0, data.Length));
            }
        }

        private static DES CreateDes(string key)
        {
            byte[] keyBytes = new byte[8];
            byte[] given = Encoding.UTF8.GetBytes(key ?? "");
            Array.Copy(given, keyBytes, Math.Min(given.Length, keyBytes.Length));
            DES des = DES.Create();
            des.Mode = CipherMode.CBC;
            des.Padding = PaddingMode.PKCS7;
            des.Key = keyBytes;
            des.IV = keyBytes;
            return des;
        }

        /// <summary>
        /// A decoded answer is genuine when it is a JSON object and, if it carries a session, its
        /// session_code is the MD5 of {"session_id": id} as AppCenterConstant.initSessParam makes it.
        /// </summary>
        public static bool checkCode(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return false;
            }
            JObject json;
            try
            {
                json = JObject.Parse(text);
            }
            catch (JsonException)
            {
                return false;
            }
            JToken sessionId = json.GetValue("session_id");
            JToken sessionCode = json.GetValue("session_code");
            if (sessionId == null && sessionCode == null)
            {
                return true;
            }
            if (sessionId == null || sessionCode == null)
            {
                return false;
            }
            JObject obj = new JObject();
            obj.Add("session_id", sessionId.ToString());
            return StringHelper.EqualsIgnoreCase(generateMd5Str(JsonConvert.SerializeObject(obj)), sessionCode.ToString());
        }

        /// <summary>
        /// length random letters and digits.
        /// </summary>
        public static string generateString(int length)
        {
            StringBuilder sb = new StringBuilder(length);
            lock (random)
            {
                for (int i = 0; i < length; i++)
                {
                    sb.Append(CHARS[random.Next(CHARS.Length)]);
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// MD5 of the UTF-8 text as 32 upper-case hex characters.
        /// </summary>
        public static string generateMd5Str(string text)
        {
            return MD5Tool.Encrypt(text);
        }
    }
}
