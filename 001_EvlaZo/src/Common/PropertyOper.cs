/*
 * Stores key/value settings from a text file in a Hashtable, with an ArrayList recording key order
 * so Keys and Save follow insertion order instead of hash order. Add, Remove and Update change
 * both collections together. Load clears everything, then parses key=value lines from the UTF-8
 * file, and Save writes the pairs back in list order. Read and write failures are logged, not
 * thrown.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace EvlaZo.Common
{
    public class PropertyOper : Hashtable, IDisposable
    {
        public string filePath { get; set; } = string.Empty;
        /// <summary>
        /// Keys in insertion order, kept in step with the table by Add, Remove, Update and
        /// ClearContent.
        /// </summary>
        private ArrayList list = new ArrayList();
        /// <summary>
        /// UTF-8 without a byte order mark, used for both reading and writing.
        /// </summary>
        private UTF8Encoding encodeMode = new UTF8Encoding(false);
        private StringBuilder stringBuilder = new StringBuilder();

        public PropertyOper(string path)
        {
            this.filePath = path;
            Load(this.filePath);
        }

        public PropertyOper() { }

        public override void Add(object key, object value)
        {
            // base.Add runs first, so a duplicate key throws before it is recorded in list.
            base.Add(key, value);
            list.Add(key);
        }

        public override void Remove(object key)
        {
            base.Remove(key);
            list.Remove(key);
        }

        public void Update(object key, object value)
        {
            // Removing and then adding moves the key to the end of list, so an updated key is
            // saved last; a missing key is simply added.
            base.Remove(key);
            list.Remove(key);
            Add(key, value);
        }

        public void addProperty(object key, object value)
        {
            if (this.ContainsKey(key))
            {
                Update(key, value);
            }
            else
            {
                Add(key, value);
            }
        }

        public override ICollection Keys => list;

        public string getFilePath()
        {
            return this.filePath;
        }

        public void setFilePath(string path)
        {
            filePath = path;
        }

        protected virtual void Load(string path)
        {
            // Clearing before the try means a missing file or a failed read leaves the store
            // empty, not holding the previous contents.
            ClearContent();
            if (!File.Exists(path))
            {
                return;
            }

            try
            {
                string content = File.ReadAllText(path, encodeMode);
                // Splitting on '\n' leaves a trailing '\r' on Windows line endings; the Trim of
                // the value below removes it.
                string[] lines = content.Split('\n');
                if (StringHelper.IsNullOrEmpty(lines) || lines.Length < 1)
                {
                    return;
                }

                string key = "";
                string value = "";
                foreach (string line in lines)
                {
                    // The '#' check uses the untrimmed line, so an indented '  #a=1' is parsed as
                    // key '#a'.
                    if (line.Trim().Length == 0 || line.StartsWith("#")) continue;
                    // The key runs up to the first '=' and must not be empty, so 'name = a=b'
                    // gives key 'name' and value 'a=b', while '=x' or a line with no '=' is
                    // skipped.
                    Match m = Regex.Match(line, @"^(?<key>[^=]+)=(?<value>.*)$");
                    if (m.Success)
                    {
                        key = m.Groups["key"].Value.Trim();
                        value = m.Groups["value"].Value.Trim();
                        // A repeated key overwrites the earlier value and takes the position of
                        // its last occurrence.
                        addProperty(key, value);
                    }
                    else
                    {
                        continue;
                    }
                }
            }
            catch (Exception e)
            {
                Log.SystemErr($"", this.GetType().Name, $"", "Load property file error. " + e.ToString());
            }
        }

        public void Save()
        {
            try
            {
                // With no entries nothing is written, so the file keeps its old contents.
                if (list == null || list.Count == 0) return;
                stringBuilder.Clear();
                foreach (var key in list)
                {
                    string str = key?.ToString() ?? "";
                    string value = this[str]?.ToString() ?? "";
                    if (str.StartsWith("#"))
                    {
                        if (value == "")
                            stringBuilder.Append(str).Append("=").Append("").Append(Environment.NewLine);
                        else
                            stringBuilder.Append("").Append("=").Append(value).Append(Environment.NewLine);
                    }
                    else
                        stringBuilder.Append(str).Append("=").Append(value).Append(Environment.NewLine);
                }
                File.WriteAllText(this.filePath, stringBuilder.ToString(), encodeMode);
            }
            catch (Exception e)
            {
                Log.SystemErr($"", this.GetType().Name, $"", "Save property file error. " + e.ToString());
            }
            
        }

        public void ClearContent()
        {
            base.Clear();
            this.list.Clear();
            this.stringBuilder.Clear();
        }

        public void reload()
        {
            Load(this.filePath);
        }

        public string getProperty(string key, string defValue)
        {
            if (this.ContainsKey(key))
            {
                return this[key].ToString();
            }
            else return defValue;
        }

        public string getProperty(string key)
        {
            if (this.ContainsKey(key))
            {
                return this[key].ToString();
            }
            else return "";
        }

        public void Dispose()
        {
            ClearContent();
        }
    }
}
