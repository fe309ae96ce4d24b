/*
 * Scans the program's source tree for resource keys named in C# and XAML and checks them against
 * the dictionaries that are shipped, and checks the Properties resx against its designer file and
 * the compiled manifest resource. FindSrc finds the source folder once by walking up from the test
 * binary; the helpers then gather regex group 1 captures across files into sets and read
 * dictionary keys from x:Key attributes. Each test compares those sets with Except or SetEquals,
 * so a missing key shows up as a non-empty difference.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Xunit;

namespace EvlaZo.Tests.Resources
{
    /// <summary>
    /// Every resource key the code and the views name is found in the dictionaries the program
    /// ships (read as XML), and the language and skin dictionaries hold the same keys each.
    /// </summary>
    public class ResourceKeysTests
    {
        /// <summary>
        /// The XAML namespace that x:Key lives in.
        /// </summary>
        private static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";
        /// <summary>
        /// Set by the static initializer; if FindSrc throws, the type fails to initialize and every
        /// test in the class fails.
        /// </summary>
        private static readonly string Src = FindSrc();

        private static string FindSrc()
        {
            // Climbs from the output folder toward the drive root; Parent turns null at the root
            // and ends the loop.
            for (var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); dir != null; dir = dir.Parent)
            {
                var src = Path.Combine(dir.FullName, "001_EvlaZo", "src");
                if (Directory.Exists(src)) return src;
            }
            throw new DirectoryNotFoundException("001_EvlaZo/src");
        }

        private static IEnumerable<string> Files(string pattern) =>
            Directory.GetFiles(Src, pattern, SearchOption.AllDirectories);

        /// <summary>
        /// Only group 1 of each match is kept, and keys repeated across files collapse into one
        /// entry.
        /// </summary>
        private static HashSet<string> Matches(IEnumerable<string> files, string pattern) =>
            new HashSet<string>(files.SelectMany(f => Regex.Matches(File.ReadAllText(f), pattern)
                .Cast<Match>().Select(m => m.Groups[1].Value)));

        /// <summary>
        /// Reads only the root's direct children; a child without x:Key adds a null entry.
        /// </summary>
        private static HashSet<string> Keys(string xamlFile) =>
            new HashSet<string>(XDocument.Load(xamlFile).Root.Elements().Select(e => (string)e.Attribute(X + "Key")));

        /// <summary>Keys of the dictionaries App.xaml merges ("/EvlaZo;component/..." sources).</summary>
        private static HashSet<string> AppKeys()
        {
            var app = XDocument.Load(Path.Combine(Src, "App.xaml"));
            // Turns each merged Source into a path under Src, e.g.
            // "/EvlaZo;component/Resources/Skin/Default.xaml" becomes
            // "Resources/Skin/Default.xaml".
            return new HashSet<string>(app.Descendants().Select(e => (string)e.Attribute("Source")).Where(s => s != null)
                .SelectMany(s => Keys(Path.Combine(Src, s.Replace("/EvlaZo;component/", "")))));
        }

        /// <summary>
        /// Keyed by bare file name such as "en.xaml".
        /// </summary>
        private static Dictionary<string, HashSet<string>> Dictionaries(string folder) =>
            Directory.GetFiles(Path.Combine(Src, "Resources", folder), "*.xaml").ToDictionary(Path.GetFileName, Keys);

        /// <summary>Keys the code reads as text: GetLanguageStr and ResourceUtils.getString literals and
        /// every "tg.*" literal (passed on to SetResourceReference and the like), less the tg.version property.</summary>
        private static HashSet<string> TextKeys()
        {
            // Takes the first argument when it is a string literal followed by a comma or closing
            // parenthesis.
            var keys = Matches(Files("*.cs"), "(?:GetLanguageStr|ResourceUtils\\.getString)\\(\\s*\"([^\"]+)\"\\s*[,)]");
            // The lookbehind drops a literal passed straight to getProperty, and the key must end
            // in a word character or hyphen, so "tg." alone never matches.
            keys.UnionWith(Matches(Files("*.cs"), "(?<!getProperty\\()\"(tg\\.[\\w.\\-]*[\\w\\-])\""));
            return keys;
        }

        [Fact]
        public void EveryLanguageHoldsEveryTextKey()
        {
            var langs = Dictionaries("Lang");
            var needed = TextKeys();
            // Keys that views bind with DynamicResource must also be in every language.
            needed.UnionWith(Matches(Files("*.xaml"), "\\{DynamicResource\\s+(tg\\.[^}\\s]+)\\}"));
            Assert.Contains("en.xaml", langs.Keys);
            foreach (var lang in langs)
            {
                Assert.Empty(needed.Except(lang.Value));
                // Comparing with en.xaml also catches keys that one language holds and the others
                // lack.
                Assert.True(lang.Value.SetEquals(langs["en.xaml"]), lang.Key + " differs from en.xaml");
            }
        }

        [Fact]
        public void EveryLookedUpResourceIsInTheAppDictionaries()
        {
            var shipped = AppKeys();
            var code = Files("*.cs").ToList();
            var needed = Matches(code, "FindResource\\(\\s*\"([^\"]+)\"");
            needed.UnionWith(Matches(code, "SetResourceReference\\([^;]*?,\\s*\"([^\"]+)\"\\)"));
            // Language dictionaries are left out here; their keys are checked by the language
            // test.
            foreach (var xaml in Files("*.xaml").Where(f => !f.Contains(Path.Combine("Resources", "Lang"))))
            {
                // Keys a XAML file declares for itself are satisfied locally and need not be in
                // the App dictionaries.
                var local = new HashSet<string>(Regex.Matches(File.ReadAllText(xaml), "x:Key=\"([^\"]+)\"").Cast<Match>().Select(m => m.Groups[1].Value));
                // Matches StaticResource and DynamicResource, with or without ResourceKey=, and
                // stops the key at a brace, whitespace or comma.
                needed.UnionWith(Matches(new[] { xaml }, "\\{(?:Static|Dynamic)Resource\\s+(?:ResourceKey=)?([^{}\\s,]+)\\}").Except(local));
            }
            Assert.Empty(needed.Except(shipped));
            // Image pack paths written in code must name files that exist under Src.
            var pictures = Matches(code, "\"/EvlaZo;component/(Resources/Image/[^\"]+\\.png)\"");
            Assert.All(pictures, p => Assert.True(File.Exists(Path.Combine(Src, p)), p));
        }

        [Fact]
        public void EverySkinHoldsTheSameKeys()
        {
            var skins = Dictionaries("Skin");
            // Sorting makes the check independent of the order GetFiles returns.
            Assert.Equal(new[] { "Dark.xaml", "Default.xaml", "LightGray.xaml", "White.xaml" }, skins.Keys.OrderBy(k => k));
            Assert.All(skins.Values, s => Assert.True(s.SetEquals(skins["Default.xaml"])));
        }

        [Fact]
        public void PropertiesResourcesHoldWhatTheDesignerReads()
        {
            var designer = Matches(new[] { Path.Combine(Src, "Properties", "Resources.Designer.cs") }, "GetObject\\(\"([^\"]+)\"");
            var resx = XDocument.Load(Path.Combine(Src, "Properties", "Resources.resx")).Root.Elements("data").ToList();
            Assert.True(designer.SetEquals(resx.Select(d => (string)d.Attribute("name"))));
            foreach (var d in resx)
            {
                // A resx value holds the file path before its first ';', relative to Properties;
                // backslashes become the platform separator so the path also resolves off Windows.
                var file = d.Element("value").Value.Split(';')[0].Replace('\\', Path.DirectorySeparatorChar);
                Assert.True(File.Exists(Path.Combine(Src, "Properties", file)), file);
            }

            // SkinType is used only to reach the program's assembly.
            var asm = typeof(EvlaZo.Model.SkinType).Assembly;
            using (var stream = asm.GetManifestResourceStream("EvlaZo.Properties.Resources.resources"))
            using (var reader = new System.Resources.Extensions.DeserializingResourceReader(stream))
            {
                var names = new HashSet<string>();
                var e = reader.GetEnumerator();
                while (e.MoveNext()) names.Add((string)e.Key);
                Assert.True(designer.SetEquals(names));
            }
        }
    }
}
