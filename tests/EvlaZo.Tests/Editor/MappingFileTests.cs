/*
 * Checks that a mapping saved through PropertyOper loads back unchanged, and which files
 * FileOperate.DeleteFolder removes. Each test instance gets its own temporary folder. The
 * constructor creates it, and Dispose deletes it with its contents, so no two tests share files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using EvlaZo.Common;
using Xunit;

namespace EvlaZo.Tests.Editor
{
    public class MappingFileTests : IDisposable
    {
        private readonly string _root = Path.Combine(Path.GetTempPath(), "evlazo_editor_" + Guid.NewGuid().ToString("N"));

        public MappingFileTests()
        {
            Directory.CreateDirectory(_root);
        }

        public void Dispose()
        {
            Directory.Delete(_root, true);
        }

        /// <summary>
        /// Writes the mapping the way GameHotkeyValue.save does: a new file holding exactly these
        /// entries, in this order.
        /// </summary>
        private static void SaveMapping(string path, Dictionary<string, object> data)
        {
            var oper = new PropertyOper();
            oper.setFilePath(path);
            foreach (var entry in data)
            {
                // Values are stored as text: null becomes empty, and other values use ToString, so
                // 60 is saved as "60" and true as "True".
                oper.addProperty(entry.Key, entry.Value?.ToString() ?? string.Empty);
            }
            oper.Save();
        }

        [Fact]
        public void MappingSavedToItsFileLoadsBackEqual()
        {
            // Pads as the editor saves them: "keycode,KEY,x,y,left,top,width,height" records split
            // by ';', then the mapping's own settings.
            var data = new Dictionary<string, object>
            {
                { "SCRIPT_DESCRIPTION", "Rush=B" },
                { "RESOLUTION", "2400,1080" },
                { "DIRECTION", "87,W,300,700,100,500,200,200;65,A,250,750,50,550,200,200;" },
                { "FIRE", "1,LBUTTON,2000,800,1900,700,120,120;" },
                { "GAME_CONTROL_MOBA_CENTER_POINT_PARAMETERS", 60 },
                { "HOTKEY_JITTER_RANDOM", true },
            };
            string path = Path.Combine(_root, "com.example.game.txt");
            SaveMapping(path, data);

            using (var loaded = new PropertyOper(path))
            {
                // Keys come back in the order they were added, which this sequence comparison
                // checks.
                Assert.Equal(data.Keys, loaded.Keys.Cast<string>());
                foreach (var entry in data)
                {
                    // Each loaded value equals the original's ToString. "Rush=B" keeps the '='
                    // after the first one, and true reads back as "True".
                    Assert.Equal(entry.Value.ToString(), loaded[entry.Key]);
                }
            }
        }

        [Fact]
        public void DeleteAllRemovesOnlyTheAppsMappingsAndKeepsTheExcludedOne()
        {
            foreach (string name in new[] { "com.example.game.txt", "COM.EXAMPLE.GAME(1).txt", "com.example.game_cloud.txt", "com.other.txt" })
            {
                File.WriteAllText(Path.Combine(_root, name), "A=1");
            }
            Directory.CreateDirectory(Path.Combine(_root, "com.example.game.images"));

            // The expected result is as follows. Both spellings of the app's file name,
            // "com.example.game.txt" and "COM.EXAMPLE.GAME(1).txt", are removed. The excluded
            // cloud file and the other app's file stay, and so does the subfolder named after the
            // app.
            FileOperate.DeleteFolder(_root, "com.example.game", new List<string> { "com.example.game_cloud.txt" });

            Assert.Equal(new[] { "com.example.game_cloud.txt", "com.other.txt" },
                Directory.GetFiles(_root).Select(Path.GetFileName).OrderBy(n => n, StringComparer.Ordinal));
            Assert.True(Directory.Exists(Path.Combine(_root, "com.example.game.images")));
        }

        [Fact]
        public void DeleteAllOfAMissingFolderDoesNothing()
        {
            // A folder that does not exist, with a null exclusion list, raises nothing and creates
            // no folder.
            FileOperate.DeleteFolder(Path.Combine(_root, "none"), "com.example.game", null);
            Assert.False(Directory.Exists(Path.Combine(_root, "none")));
        }
    }
}
