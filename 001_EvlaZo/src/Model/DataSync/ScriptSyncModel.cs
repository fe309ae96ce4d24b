/*
 * Script sync payload naming a file and its content, plus a count that stays 1 unless the
 * three-argument constructor sets it. The parameterless constructor leaves file and content null.
 */
using Newtonsoft.Json;
using System.Security.Policy;

namespace EvlaZo.Model.DataSync
{
    public class ScriptSyncModel
    {
        public DevicesMainWindow? MainControlWnd { get; set; }
        public string file { get; set; }
        public string content { get; set; }
        public int count { get; set; } = 1;

        public ScriptSyncModel()
        {
        }

        public ScriptSyncModel(string file, string content)
        {
            this.file = file;
            this.content = content;
        }

        public ScriptSyncModel(string file, string content, int count)
        {
            this.file = file;
            this.content = content;
            this.count = count;
        }
    }
}
