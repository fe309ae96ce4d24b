/*
 * Static helpers that gzip a string into bytes and back, and parse Base64 or JSON text. The
 * parsing helpers return null or the type's default instead of throwing on blank or malformed
 * input.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace EvlaZo.GameHotKey.Tools
{
    public class HotKeyDataCompressTools
    {
        public static byte[] CompressString(string str)
        {
            var strBytes = Encoding.UTF8.GetBytes(str);
            using (var memStream = new MemoryStream())
            {
                // The inner using closes the gzip stream before ToArray runs, so the remaining
                // compressed data and the gzip footer are already in memStream.
                using (var zipStream = new GZipStream(memStream, CompressionMode.Compress))
                {
                    zipStream.Write(strBytes, 0, strBytes.Length);
                }

                return memStream.ToArray();
            }
        }

        public static string DecompressString(byte[] gzip)
        {
            using (var memStream = new MemoryStream(gzip))
            {
                using (GZipStream gZipStream = new GZipStream(memStream, CompressionMode.Decompress))
                {
                    // StreamReader reads UTF-8 by default, matching the encoding CompressString
                    // uses.
                    using (StreamReader streamReader = new StreamReader(gZipStream))
                    {
                        string res = streamReader.ReadToEnd();
                        return res;
                    }
                }
            }
        }

        public static byte[] SafeFromBase64String(string base64)
        {
            // Blank input returns null before parsing; other input is trimmed first, and malformed
            // Base64 also gives null.
            if (string.IsNullOrWhiteSpace(base64))
                return null;

            base64 = base64.Trim();
            try
            {
                return Convert.FromBase64String(base64);
            }
            catch (FormatException)
            {
                return null;
            }
            catch (ArgumentNullException)
            {
                return null;
            }
        }

        public static T SafeFromJsonString<T>(string jsonStr)
        {
            // Blank text returns default(T), null for reference types; the last catch turns any
            // other exception type into default(T) as well.
            if (string.IsNullOrWhiteSpace(jsonStr))
                return default(T);

            try
            {
                return Newtonsoft.Json.JsonConvert.DeserializeObject<T>(jsonStr);
            }
            catch (FormatException)
            {
                return default(T);
            }
            catch (ArgumentException)
            {
                return default(T);
            }
            catch (Newtonsoft.Json.JsonException)
            {
                return default(T);
            }
            catch (Exception)
            {
                return default(T);
            }
        }

    }
}
