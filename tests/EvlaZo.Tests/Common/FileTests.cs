/*
 * Tests the file helpers against a private temporary folder. FileOperate writes and reads text and
 * lists files, and FileHelper copies folders. Zip packing and unpacking run through SharpZip and
 * CompressHelper. FileEncryptTools encrypts files with a password and reports each outcome as an
 * integer code. Each test builds its own tree with WriteFile, which also creates the folders, and
 * Dispose removes the whole tree afterwards.
 */
using System;
using System.IO;
using EvlaZo.Common;
using EvlaZo.Helper;
using EvlaZo.Helper.Encrypt;
using Xunit;

namespace EvlaZo.Tests.Common
{
    public class FileTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so each test gets its own GUID-named folder
        /// and never sees another test's files.
        /// </summary>
        private readonly string _root = Path.Combine(Path.GetTempPath(), "evlazo_tests_" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(_root))
            {
                // Recursive delete removes every subfolder the test created; the check avoids an
                // exception when a test wrote nothing.
                Directory.Delete(_root, true);
            }
        }

        /// <summary>
        /// Joins the given parts under _root, for example P("a", "b", "c.txt") gives
        /// _root/a/b/c.txt.
        /// </summary>
        private string P(params string[] parts)
        {
            return Path.Combine(_root, Path.Combine(parts));
        }

        [Fact]
        public void WriteFileCreatesFolderAndReadOfMissingFileIsEmpty()
        {
            // Neither a nor b exists yet, so this also proves the folders are created; the
            // non-ASCII character checks that the text survives the write and read encoding.
            FileOperate.WriteFile(P("a", "b", "c.txt"), "\u4f60");
            Assert.Equal("\u4f60", FileOperate.ReadFile(P("a", "b", "c.txt")));
            Assert.Equal("", FileOperate.ReadFile(P("none.txt")));
        }

        [Fact]
        public void GetAllFileListsSubfolders()
        {
            FileOperate.WriteFile(P("d", "1.txt"), "1");
            FileOperate.WriteFile(P("d", "s", "2.txt"), "2");
            // A count of 2 shows the listing recurses into d/s and does not stop at d's own file.
            Assert.Equal(2, FileOperate.GetAllFile(P("d")).Count);
        }

        [Fact]
        public void CopyFolderKeepsExistingFilesUnlessOverwrite()
        {
            FileOperate.WriteFile(P("src", "s", "k.txt"), "new");
            FileOperate.WriteFile(P("dst", "s", "k.txt"), "old");
            // With false the file already in dst is left alone even though src has a newer copy;
            // with true it is replaced.
            FileHelper.CopyFolder(P("src"), P("dst"), false);
            Assert.Equal("old", File.ReadAllText(P("dst", "s", "k.txt")));
            FileHelper.CopyFolder(P("src"), P("dst"), true);
            Assert.Equal("new", File.ReadAllText(P("dst", "s", "k.txt")));
        }

        [Fact]
        public void ZipRoundTripRestoresNestedFiles()
        {
            FileOperate.WriteFile(P("pack", "x", "y.txt"), "y");
            SharpZip.PackFiles(P("out", "p.zip"), P("pack"));
            FileOperate.WriteFile(P("un", "x", "y.txt"), "old");
            // The existing "old" file survives this unzip, so the false argument keeps existing
            // files, while UnpackFiles below replaces them.
            CompressHelper.UnZip(P("out", "p.zip"), P("un"), null, false);
            Assert.Equal("old", File.ReadAllText(P("un", "x", "y.txt")));
            SharpZip.UnpackFiles(P("out", "p.zip"), P("un"));
            Assert.Equal("y", File.ReadAllText(P("un", "x", "y.txt")));
        }

        [Fact]
        public void EncryptedFileDecryptsOnlyWithItsPassword()
        {
            FileOperate.WriteFile(P("s.js"), "var a = 1;");
            // The result codes seen in these tests are 1 for success, -1 for a missing source, -2
            // for an existing target when the last argument is false (s.js already exists), and -3
            // for a wrong password or a file that is not encrypted.
            Assert.Equal(1, FileEncryptTools.Encrypt(P("s.js"), P("s.js" + FileEncryptTools.FileExt), "pw", null, 0, true));
            Assert.NotEqual("var a = 1;", File.ReadAllText(P("s.js" + FileEncryptTools.FileExt)));
            Assert.Equal(-3, FileEncryptTools.Decrypt(P("s.js" + FileEncryptTools.FileExt), P("bad.js"), "wrong", null, 0, true));
            Assert.Equal(-2, FileEncryptTools.Decrypt(P("s.js" + FileEncryptTools.FileExt), P("s.js"), "pw", null, 0, false));
            Assert.Equal(1, FileEncryptTools.Decrypt(P("s.js" + FileEncryptTools.FileExt), P("ok.js"), "pw", null, 0, true));
            Assert.Equal("var a = 1;", File.ReadAllText(P("ok.js")));
        }

        [Fact]
        public void ScriptEncryptedInTheEncryptWindowIsReadByTheScriptLoader()
        {
            // EncryptDecryptWnd encrypts with its ENCRYPT_DECRYPT_PWD and reports each file's
            // progress by its list index; the macro engine reads scripts with Decrypt(path, out).
            FileOperate.WriteFile(P("m.js"), "var c = 3;");
            // The callback runs on progress, so the test records the last values: sender must be
            // the int passed as fourth argument (4), and the final Current must equal Total.
            long last = 0, total = 0;
            object sender = null;
            int result = FileEncryptTools.Encrypt(P("m.js"), P("m2.js"), "<ENCRYPT_DECRYPT_PASSWORD>",
                (s, e) => { sender = s; last = e.Current; total = e.Total; }, 4, true);
            Assert.Equal(1, result);
            Assert.Equal(4, sender);
            Assert.Equal(total, last);

            FileEncryptTools.Decrypt(P("m2.js"), out MemoryStream content);
            Assert.Equal("var c = 3;", System.Text.Encoding.UTF8.GetString(content.ToArray()));
        }

        [Fact]
        public void MissingPlainAndBrokenFilesAreRefused()
        {
            Assert.Equal(-1, FileEncryptTools.Encrypt(P("none.js"), P("none.js" + FileEncryptTools.FileExt), "pw", null, 0, true));
            FileOperate.WriteFile(P("plain.js"), "var d = 4;");
            Assert.Equal(-3, FileEncryptTools.Decrypt(P("plain.js"), P("out.js"), "pw", null, 0, true));
            // A failed decrypt leaves no partial output file.
            Assert.False(File.Exists(P("out.js")));

            // An encrypted script cut inside its header is not run as plain text: the loader's read throws.
            Assert.Equal(1, FileEncryptTools.Encrypt(P("plain.js"), P("cut.js"), "<ENCRYPT_DECRYPT_PASSWORD>", null, 0, true));
            byte[] data = File.ReadAllBytes(P("cut.js"));
            // Keeping only 20 bytes cuts the file inside its header, so the loader overload must
            // throw and not fall back to reading it as plain text.
            Array.Resize(ref data, 20);
            File.WriteAllBytes(P("cut.js"), data);
            Assert.Throws<System.Security.Cryptography.CryptographicException>(() => FileEncryptTools.Decrypt(P("cut.js"), out MemoryStream _));
        }

        [Fact]
        public void PlainScriptIsReadAsItIs()
        {
            FileOperate.WriteFile(P("plain.js"), "var b = 2;");
            // A file without the encrypted format is handed back byte for byte by the loader
            // overload.
            FileEncryptTools.Decrypt(P("plain.js"), out MemoryStream content);
            Assert.Equal("var b = 2;", System.Text.Encoding.UTF8.GetString(content.ToArray()));
        }
    }
}
