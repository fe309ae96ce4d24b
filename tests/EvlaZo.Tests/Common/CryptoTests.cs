/*
 * Exercises the encryption and hashing helpers through round trips and fixed expected values.
 * DesUtil encrypts and decrypts with its own key and also checks session codes, while AesTool
 * takes its key and IV from the caller. Md5Helper hashes a file's bytes, and Base64Helper encodes
 * text with a file-name-safe alphabet. The wrong-key tests pass when decryption throws a
 * CryptographicException and also when it returns text that differs from the original.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using EvlaZo.Common;
using EvlaZo.Helper.Encrypt.Utils;
using Xunit;

namespace EvlaZo.Tests.Common
{
    public class CryptoTests
    {
        [Fact]
        public void DesRoundTripGivesBackTheText()
        {
            string cipher = DesUtil.Encrypt("{\"is_svip\":1}");
            Assert.NotEqual("{\"is_svip\":1}", cipher);
            Assert.Equal("{\"is_svip\":1}", DesUtil.Decrypt(cipher));
        }

        [Fact]
        public void DesTextOfAnotherKeyDoesNotDecode()
        {
            string foreign;
            using (DES des = DES.Create())
            {
                // Key and IV are both the eight UTF-8 bytes of "otherkey", which is DES's 8-byte
                // size, so this is valid DES text under a key of the test's own.
                des.Key = des.IV = Encoding.UTF8.GetBytes("otherkey");
                byte[] data = Encoding.UTF8.GetBytes("{\"is_svip\":1}");
                foreign = Convert.ToBase64String(des.CreateEncryptor().TransformFinalBlock(data, 0, data.Length));
            }
            string result = null;
            // A wrong key usually fails the padding check and throws, but it can also decode to
            // garbage; either way result is null or differs.
            try
            {
                result = DesUtil.Decrypt(foreign);
            }
            catch (CryptographicException)
            {
            }
            Assert.NotEqual("{\"is_svip\":1}", result);
        }

        [Fact]
        public void CheckCodeAcceptsOnlyTheSessionCodeOfItsSessionId()
        {
            // The code is the lowercased MD5 string of the JSON that holds only the session id, so
            // one changed character ("abc124") must fail, and non-JSON input gives false instead
            // of throwing.
            string code = DesUtil.generateMd5Str("{\"session_id\":\"abc123\"}").ToLower();
            Assert.True(DesUtil.checkCode("{\"session_id\":\"abc123\",\"session_code\":\"" + code + "\"}"));
            Assert.False(DesUtil.checkCode("{\"session_id\":\"abc124\",\"session_code\":\"" + code + "\"}"));
            Assert.False(DesUtil.checkCode("not json"));
        }

        [Fact]
        public void AesRoundTripWithTheCallersKeyAndWrongKeyRefused()
        {
            string cipher = AesTool.Encrypt("{\"a\":1}", "<AES_KEY>", "<AES_IV>");
            Assert.Equal("{\"a\":1}", AesTool.Decrypt(cipher, "<AES_KEY>", "<AES_IV>"));
            string result = null;
            try
            {
                result = AesTool.Decrypt(cipher, "<AES_KEZ>", "<AES_IV>");
            }
            catch (CryptographicException)
            {
            }
            Assert.NotEqual("{\"a\":1}", result);
        }

        [Fact]
        public void Md5OfFileMatchesKnownDigest()
        {
            string path = Path.GetTempFileName();
            try
            {
                File.WriteAllText(path, "abc");
                // MD5 of "abc" is the standard digest 900150983cd24fb0d6963f7d28e17f72, returned
                // here in upper case; a missing file gives "" instead of an exception.
                Assert.Equal("900150983CD24FB0D6963F7D28E17F72", Md5Helper.GetMD5HashFromFile(path));
                Assert.Equal("", Md5Helper.GetMD5HashFromFile(path + ".missing"));
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void Base64NamesUseTheFileSafeAlphabet()
        {
            // "???" is bytes 3F 3F 3F, which is "Pz8/" in standard Base64, and "?>>" is 3F 3E 3E,
            // which is "Pz4+"; the expected values show '/' becoming '_' and '+' becoming '-'.
            Assert.Equal("Pz8_", Base64Helper.Base64Encode("???"));
            Assert.Equal("Pz4-", Base64Helper.Base64Encode("?>>"));
        }
    }
}
