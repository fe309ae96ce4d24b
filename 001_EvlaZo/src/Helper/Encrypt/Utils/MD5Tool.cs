/*
 * Computes an MD5 digest of a string's UTF-8 bytes or of a byte array and returns it as 32
 * uppercase hex characters. Null input, or any exception, yields an empty string.
 */
using System;
using System.Security.Cryptography;

namespace EvlaZo.Helper.Encrypt.Utils
{
    public class MD5Tool
    {
        /// <summary>
        /// 利用MD5加密
        /// </summary>
        /// <param name="s">加密字符串</param>
        /// <returns>加密后的字符串</returns>
        public static string Encrypt(string s)
        {
            if (s != null)
            {
                try
                {
                    // UTF-8 fixes the byte form, so the same text gives the same digest whatever
                    // the system code page.
                    byte[] data = System.Text.Encoding.UTF8.GetBytes(s);
                    return Encrypt(data);
                }
                catch
                {
                }
            }
            // Also reached when s is null.
            return "";
        }

        /// <summary>
        /// 利用MD5加密
        /// </summary>
        /// <param name="data">加密数据</param>
        /// <returns>加密后的字符串</returns>
        public static string Encrypt(byte[] data)
        {
            string cl = "";
            if (data != null)
            {
                try
                {
                    HashAlgorithm x = MD5.Create();
                    byte[] bs = x.ComputeHash(data);
                    // BitConverter gives uppercase pairs joined by dashes; for example, bytes 0x0F
                    // and 0xA0 become "0F-A0", and removing the dashes gives "0FA0".
                    cl = BitConverter.ToString(bs).Replace("-", "");
                }
                catch
                {
                }
            }
            return cl.ToString();
        }
    }
}
