using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace EvlaZo.Helper.Encrypt
{
    /// <summary>
    /// Progress of a file being encrypted or decrypted, in bytes.
    /// </summary>
    public class ProgressEventArgs : EventArgs
    {
        public long Current { get; }
        public long Total { get; }

        public ProgressEventArgs(long current, long total)
        {
            Current = current;
            Total = total;
        }
    }

    /// <summary>
    /// Password encryption of files (scripts and keys shared between users). An encrypted file is
    /// MAGIC, a 16-byte salt, a 16-byte IV, a 16-byte password check and the AES-256-CBC cipher text
    /// of the content; the key and the check come from the password and the salt by PBKDF2. Results:
    /// 1 done, -1 no source file, -2 the destination exists and may not be replaced, -3 not an
    /// encrypted file or a wrong password, -4 a read or write error.
    /// </summary>
    public class FileEncryptTools
    {
        public const string FileExt = ".tgenc";

        // The password EncryptDecryptWnd.ENCRYPT_DECRYPT_PWD encrypts the shared scripts with.
        private const string DEFAULT_PWD = "<ENCRYPT_DECRYPT_PASSWORD>";
        private static readonly byte[] MAGIC = Encoding.ASCII.GetBytes("EVZENC01");
        private const int BUFFER = 64 * 1024;

        public static int Encrypt(string sourceFile, string destFile, string password, EventHandler<ProgressEventArgs> progress, object sender, bool overwrite)
        {
            if (!File.Exists(sourceFile))
            {
                return -1;
            }
            if (File.Exists(destFile) && !overwrite)
            {
                return -2;
            }
            try
            {
                byte[] salt = new byte[16];
                byte[] iv = new byte[16];
                using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
                {
                    rng.GetBytes(salt);
                    rng.GetBytes(iv);
                }
                using (FileStream input = File.OpenRead(sourceFile))
                using (FileStream output = File.Create(destFile))
                {
                    output.Write(MAGIC, 0, MAGIC.Length);
                    output.Write(salt, 0, salt.Length);
                    output.Write(iv, 0, iv.Length);
                    using (Aes aes = CreateAes(password, salt, iv, out byte[] check))
                    {
                        output.Write(check, 0, check.Length);
                        using (CryptoStream crypto = new CryptoStream(output, aes.CreateEncryptor(), CryptoStreamMode.Write))
                        {
                            Copy(input, crypto, progress, sender);
                        }
                    }
                }
                return 1;
            }
            catch (IOException)
            {
                return -4;
            }
            catch (UnauthorizedAccessException)
            {
                return -4;
            }
        }

        public static int Decrypt(string sourceFile, string destFile, string password, EventHandler<ProgressEventArgs> progress, object sender, bool overwrite)
        {
            if (!File.Exists(sourceFile))
            {
                return -1;
            }
            if (File.Exists(destFile) && !overwrite)
            {
                return -2;
            }
            try
            {
                using (FileStream input = File.OpenRead(sourceFile))
                {
                    MemoryStream plain = new MemoryStream();
                    int result = Decrypt(input, plain, password, progress, sender);
                    if (result == 1)
                    {
                        File.WriteAllBytes(destFile, plain.ToArray());
                    }
                    return result;
                }
            }
            catch (IOException)
            {
                return -4;
            }
            catch (UnauthorizedAccessException)
            {
                return -4;
            }
        }

        /// <summary>
        /// The content of a script file with the shared password: decrypted when it is encrypted,
        /// as it is when it is a plain file. Throws when an encrypted file does not decrypt.
        /// </summary>
        public static int Decrypt(string sourceFile, out MemoryStream content)
        {
            content = new MemoryStream();
            byte[] data = File.ReadAllBytes(sourceFile);
            if (!HasMagic(data))
            {
                content.Write(data, 0, data.Length);
                content.Position = 0;
                return 1;
            }
            // The crypto stream closes the stream it writes to, so the text is copied out after.
            MemoryStream plain = new MemoryStream();
            int result = Decrypt(new MemoryStream(data), plain, DEFAULT_PWD, null, null);
            if (result != 1)
            {
                throw new CryptographicException("file does not decrypt: " + sourceFile);
            }
            content = new MemoryStream(plain.ToArray());
            return result;
        }

        private static int Decrypt(Stream input, Stream output, string password, EventHandler<ProgressEventArgs> progress, object sender)
        {
            byte[] head = new byte[MAGIC.Length + 48];
            if (input.Read(head, 0, head.Length) != head.Length || !HasMagic(head))
            {
                return -3;
            }
            byte[] salt = new byte[16];
            byte[] iv = new byte[16];
            Array.Copy(head, MAGIC.Length, salt, 0, 16);
            Array.Copy(head, MAGIC.Length + 16, iv, 0, 16);
            try
            {
                using (Aes aes = CreateAes(password, salt, iv, out byte[] check))
                {
                    // Padding alone lets about one wrong password in 256 through: the check refuses it.
                    for (int i = 0; i < check.Length; i++)
                    {
                        if (head[MAGIC.Length + 32 + i] != check[i])
                        {
                            return -3;
                        }
                    }
                    using (CryptoStream crypto = new CryptoStream(output, aes.CreateDecryptor(), CryptoStreamMode.Write))
                    {
                        Copy(input, crypto, progress, sender);
                        crypto.FlushFinalBlock();
                    }
                }
                return 1;
            }
            catch (CryptographicException)
            {
                return -3;
            }
        }

        private static bool HasMagic(byte[] data)
        {
            if (data.Length < MAGIC.Length)
            {
                return false;
            }
            for (int i = 0; i < MAGIC.Length; i++)
            {
                if (data[i] != MAGIC[i])
                {
                    return false;
                }
            }
            return true;
        }

        private static Aes CreateAes(string password, byte[] salt, byte[] iv, out byte[] check)
        {
            Aes aes = Aes.Create();
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;
            using (Rfc2898DeriveBytes derive = new Rfc2898DeriveBytes(password ?? "", salt, 10000))
            {
                aes.Key = derive.GetBytes(32);
                check = derive.GetBytes(16);
            }
            aes.IV = iv;
            return aes;
        }

        private static void Copy(Stream input, Stream output, EventHandler<ProgressEventArgs> progress, object sender)
        {
            long total = Math.Max(1, input.Length - input.Position);
            long done = 0;
            byte[] buffer = new byte[BUFFER];
            int read;
            while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
            {
                output.Write(buffer, 0, read);
                done += read;
                progress?.Invoke(sender, new ProgressEventArgs(done, total));
            }
        }
    }
}
