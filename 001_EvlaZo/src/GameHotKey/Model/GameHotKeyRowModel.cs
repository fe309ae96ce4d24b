using System.Collections.Concurrent;
using Newtonsoft.Json;

namespace EvlaZo.GameHotKey.Model
{
    /// <summary>
    /// One key mapping of a list (official, private, downloaded or local), as the server sends it
    /// or as it is read from a saved file.
    /// </summary>
    public class GameHotKeyRowModel
    {
        /// <summary>
        /// A file saved before any mapping was picked holds an empty ID ("ID="); it reads as 0.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int id { get; set; }

        public string scriptDescription { get; set; }

        public string scriptExplain { get; set; }

        /// <summary>
        /// The mapping's file content, "KEY=value" lines.
        /// </summary>
        public string script { get; set; }

        public string keyImage { get; set; }

        /// <summary>
        /// 1 when the mapping needs a VIP membership.
        /// </summary>
        public int? isVip { get; set; }

        /// <summary>
        /// 0 or 1001 marks a new or updated mapping.
        /// </summary>
        public int? isNewOrUpdate { get; set; }

        public string fileName { get; set; }

        /// <summary>
        /// "user" or "download": the folder a local file was read from.
        /// </summary>
        public string folder { get; set; }

        /// <summary>
        /// The keys of the script, assembled by the list; not part of the server's answer.
        /// </summary>
        [JsonIgnore]
        public ConcurrentDictionary<string, object> HotKey { get; set; }
    }
}
