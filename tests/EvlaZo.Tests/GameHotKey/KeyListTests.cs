using System.Collections.Generic;
using System.Linq;
using EvlaZo.Common;
using EvlaZo.GameHotKey.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace EvlaZo.Tests.GameHotKey
{
    public class KeyListTests
    {
        [Fact]
        public void DownloadedListParsesIntoRowsAndTheirScripts()
        {
            // The list answer as the select view model reads it: each element becomes a row model,
            // and the row reads the screen size out of the mapping's script.
            string answer = "[{\"id\":12,\"scriptDescription\":\"Fast\",\"script\":\"ID=12\\nRESOLUTION=2400,1080\\n\",\"isVip\":1,\"isNewOrUpdate\":1001},"
                + "{\"id\":13,\"scriptDescription\":\"Plain\",\"script\":\"ID=13\\n\"}]";
            List<GameHotKeyRowModel> rows = JArray.Parse(answer)
                .Select(s => JsonConvert.DeserializeObject<GameHotKeyRowModel>(JObject.FromObject(s).ToString()))
                .ToList();

            Assert.Equal(new[] { 12, 13 }, rows.Select(r => r.id));
            Assert.Equal(1, rows[0].isVip);
            Assert.Equal(1001, rows[0].isNewOrUpdate);
            Assert.Null(rows[1].isVip);
            Assert.Null(rows[1].isNewOrUpdate);
            using (var script = new PropertyOperByData(rows[0].script))
            {
                Assert.True(script.ContainsKey("RESOLUTION"));
                Assert.Equal("2400,1080", script["RESOLUTION"]);
            }
            using (var script = new PropertyOperByData(rows[1].script))
            {
                Assert.False(script.ContainsKey("RESOLUTION"));
            }
        }

        [Fact]
        public void LocalFileSavedWithAnEmptyIdStillBecomesARow()
        {
            // A mapping saved before any list row was picked holds "ID="; the local list turns
            // each file into a bean, the bean into JSON and the JSON into the row model.
            string saved = "ID=\nSCRIPT_DESCRIPTION=Mine\nRESOLUTION=2400,1080\n";
            var bean = new GamehotkeySetNormalBean("Mine", "", saved, "com.example.game");
            using (var file = new PropertyOperByData(saved))
            {
                bean.id = file["ID"]?.ToString() ?? "0";
            }
            JObject row = JObject.FromObject(bean);
            row["folder"] = "user";

            GameHotKeyRowModel model = JsonConvert.DeserializeObject<GameHotKeyRowModel>(JObject.FromObject(row).ToString());

            Assert.Equal(0, model.id);
            Assert.Equal("com.example.game", model.fileName);
            Assert.Equal("user", model.folder);
        }

        [Fact]
        public void ScriptLinesFollowThePropertyFileRules()
        {
            // Comments and blank lines are skipped, the value is everything after the first '=',
            // and a repeated key takes the later value and the later place.
            string data = "# saved by the editor\r\nSCRIPT_DESCRIPTION=a=b\r\n\r\nRESOLUTION=1920,1080\r\nID=7\r\nRESOLUTION=2400,1080\r\n=lost\r\nno equals sign\r\n";
            using (var script = new PropertyOperByData(data))
            {
                Assert.Equal(new[] { "SCRIPT_DESCRIPTION", "ID", "RESOLUTION" }, script.Keys.Cast<string>());
                Assert.Equal("a=b", script["SCRIPT_DESCRIPTION"]);
                Assert.Equal("2400,1080", script["RESOLUTION"]);
            }
        }

        [Fact]
        public void EmptyScriptGivesNoEntries()
        {
            using (var empty = new PropertyOperByData(null))
            {
                Assert.Empty(empty);
            }
            using (var blank = new PropertyOperByData(string.Empty))
            {
                Assert.Empty(blank);
            }
        }

        [Fact]
        public void OfficialScriptInfoKeepsTheOrderItWasBuiltIn()
        {
            // The official list request sends each kept script as {"scriptId","scriptVersion"}.
            var info = new LinkedHashMap<string, object>();
            info.Add("scriptId", "31");
            info.Add("scriptVersion", "4");
            string body = JArray.FromObject(new List<LinkedHashMap<string, object>> { info }).ToString(Formatting.None);
            Assert.Equal("[{\"scriptId\":\"31\",\"scriptVersion\":\"4\"}]", body);
        }

        [Fact]
        public void ResetKeyKeepsItsPlaceAndARemovedKeyComesBackLast()
        {
            var map = new LinkedHashMap<int, string>();
            map.Add(3, "c");
            map.Add(1, "a");
            map.Add(2, "b");
            map[1] = "A";
            Assert.Equal(new[] { 3, 1, 2 }, map.Keys);
            Assert.Equal("A", map[1]);

            Assert.True(map.Remove(3));
            map[3] = "C";
            Assert.Equal(new[] { 1, 2, 3 }, map.Select(e => e.Key));
            Assert.False(map.Remove(9));
            Assert.Throws<System.ArgumentException>(() => map.Add(1, "again"));
            Assert.Equal(3, map.Count);
        }
    }
}
