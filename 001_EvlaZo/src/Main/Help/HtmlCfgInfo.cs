using Newtonsoft.Json;

namespace EvlaZo.Main.Help
{
    /// <summary>
    /// One entry of the help pages' html.cfg: for a language, the subfolder holding its newest
    /// pages, when they were unpacked and their version.
    /// </summary>
    public class HtmlCfgInfo
    {
        [JsonProperty("lang")]
        private string lang;
        [JsonProperty("time")]
        private string time;
        [JsonProperty("lastHtmlSubfolder")]
        private string lastHtmlSubfolder;
        [JsonProperty("version")]
        private string version;

        public HtmlCfgInfo()
        {
        }

        public HtmlCfgInfo(string lang, string time, string lastHtmlSubfolder, string version)
        {
            this.lang = lang;
            this.time = time;
            this.lastHtmlSubfolder = lastHtmlSubfolder;
            this.version = version;
        }

        public string getLang() { return lang; }
        public string getTime() { return time; }
        public void setTime(string time) { this.time = time; }
        public string getLastHtmlSubfolder() { return lastHtmlSubfolder; }
        public void setLastHtmlSubfolder(string lastHtmlSubfolder) { this.lastHtmlSubfolder = lastHtmlSubfolder; }
        public string getVersion() { return version; }
        public void setVersion(string version) { this.version = version; }
    }
}
