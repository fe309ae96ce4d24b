namespace EvlaZo.GameHotKey.Model
{
    /// <summary>
    /// A downloaded or user key mapping file, in the JSON shape the downloaded list rows read.
    /// </summary>
    public class GamehotkeySetDownloadBean
    {
        public GamehotkeySetDownloadBean(string scriptDescription, string scriptExplain, string script, string fileName, string keyImage)
        {
            this.scriptDescription = scriptDescription;
            this.scriptExplain = scriptExplain;
            this.script = script;
            this.fileName = fileName;
            this.keyImage = keyImage;
        }

        public string id { get; set; }

        public string scriptDescription { get; set; }

        public string scriptExplain { get; set; }

        public string script { get; set; }

        public string fileName { get; set; }

        public string keyImage { get; set; }

        public string isVip { get; set; }

        public string appKeyScriptVersion { get; set; }

        /// <summary>
        /// The file's last write time as a Windows file time; the list shows the newest first.
        /// </summary>
        public long lastModified { get; set; }

        /// <summary>
        /// "download" or "user": the folder the file was read from.
        /// </summary>
        public string folder { get; set; }

        public void FloderDownload()
        {
            folder = "download";
        }

        public void FloderUser()
        {
            folder = "user";
        }
    }
}
