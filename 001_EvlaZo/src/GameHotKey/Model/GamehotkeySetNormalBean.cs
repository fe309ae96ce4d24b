namespace EvlaZo.GameHotKey.Model
{
    /// <summary>
    /// A key mapping of the local and official lists, in the JSON shape the list rows read
    /// (id, scriptDescription, scriptExplain, script, fileName, isVip).
    /// </summary>
    public class GamehotkeySetNormalBean
    {
        public GamehotkeySetNormalBean(string scriptDescription, string scriptExplain, string script, string fileName)
        {
            this.scriptDescription = scriptDescription;
            this.scriptExplain = scriptExplain;
            this.script = script;
            this.fileName = fileName;
        }

        public string id { get; set; }

        public string scriptDescription { get; set; }

        public string scriptExplain { get; set; }

        public string script { get; set; }

        public string fileName { get; set; }

        public string isVip { get; set; }
    }
}
