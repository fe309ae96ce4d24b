using System.Text.RegularExpressions;
using EvlaZo.Common;

namespace EvlaZo.GameHotKey.Model
{
    /// <summary>
    /// PropertyOper over a mapping's text rather than its file: the same "KEY=value" lines, with
    /// blank and '#' lines skipped and a repeated key taking the later value.
    /// </summary>
    public class PropertyOperByData : PropertyOper
    {
        public PropertyOperByData(string data)
        {
            if (string.IsNullOrEmpty(data))
            {
                return;
            }
            foreach (string line in data.Split('\n'))
            {
                if (line.Trim().Length == 0 || line.StartsWith("#"))
                {
                    continue;
                }
                Match m = Regex.Match(line, @"^(?<key>[^=]+)=(?<value>.*)$");
                if (m.Success)
                {
                    addProperty(m.Groups["key"].Value.Trim(), m.Groups["value"].Value.Trim());
                }
            }
        }
    }
}
