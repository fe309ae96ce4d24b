/*
 * Checks that html.cfg entries deserialize into HtmlCfgInfo through ConvertJson. The entries come
 * back in file order, with lang, time, lastHtmlSubfolder and version read as strings.
 */
using System.Collections.Generic;
using EvlaZo.Common;
using EvlaZo.Main.Help;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace EvlaZo.Tests.Device
{
    /// <summary>
    /// html.cfg, as the help-page updater writes and reads it: one entry per language.
    /// </summary>
    public class HelpPagesConfigTests
    {
        [Fact]
        public void EntriesOfTheConfigAreReadBackWithTheirFolderAndVersion()
        {
            string cfg = "[{\"lang\":\"en\",\"time\":\"0\",\"lastHtmlSubfolder\":\"help/en_2\",\"version\":\"1.0.0.2\"},"
                       + "{\"lang\":\"zh\",\"time\":\"5\",\"lastHtmlSubfolder\":\"help/zh_1\",\"version\":\"1.0.0.1\"}]";
            // The text is parsed into a JArray and serialized again before ConvertJson reads it.
            List<HtmlCfgInfo> entries = ConvertJson.DeserializeJsonToList<HtmlCfgInfo>(JsonConvert.SerializeObject(JArray.Parse(cfg)));
            Assert.Equal(2, entries.Count);
            Assert.Equal("zh", entries[1].getLang());
            Assert.Equal("help/zh_1", entries[1].getLastHtmlSubfolder());
            Assert.Equal("1.0.0.2", entries[0].getVersion());
            Assert.Equal("5", entries[1].getTime());
        }
    }
}
