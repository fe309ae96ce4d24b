using Newtonsoft.Json;
using System;
using System.IO;
using System.Reflection;
using EvlaZo.Common;

namespace EvlaZo.Helper
{
    /// <summary>
    /// Keeps the global settings in memory and mirrors them to a JSON file. Every save rewrites the
    /// whole file.
    /// </summary>
    public class GlobalConfigHelper
    {
        private static GlobalConfigHelper _instance = null;
        private static readonly object LockHelper = new object();
        private string filePath;

        public GlobalConfig SettingsModel { get; private set; }

        /// <summary>
        /// Set once the device has saved its calibration; from then on a lost control socket is
        /// not reconnected.
        /// </summary>
        public bool IsSaveConfigMV { get; set; } = false;

        public static GlobalConfigHelper Instance
        {
            get
            {
                if (_instance != null)
                    return _instance;
                lock (LockHelper)
                {
                    _instance = _instance ?? new GlobalConfigHelper();
                }
                return _instance;
            }
        }

        public GlobalConfigHelper() : this(Constants.TG_TEMP_CONFIG_GLOBAL)
        {
        }

        /// <summary>
        /// The file is read only here.
        /// </summary>
        public GlobalConfigHelper(string filePath)
        {
            this.filePath = filePath;
            SettingsModel = LoadConfigFromFile();
        }

        /// <summary>
        /// A missing, empty or unreadable file gives the defaults; an unreadable one is first copied
        /// to a .bak file beside it, since the next save writes over it. Members missing from the
        /// file keep their defaults.
        /// </summary>
        private GlobalConfig LoadConfigFromFile()
        {
            try
            {
                if (File.Exists(filePath))
                {
                    GlobalConfig model = JsonConvert.DeserializeObject<GlobalConfig>(File.ReadAllText(filePath));
                    if (model != null)
                    {
                        return model;
                    }
                }
            }
            catch (Exception)
            {
                // The unreadable file is kept beside it, since the next save writes over it.
                try { File.Copy(filePath, filePath + ".bak", true); } catch (Exception) { }
            }
            return new GlobalConfig();
        }

        /// <summary>
        /// Overwrites the file with the settings in memory, creating its folder when needed.
        /// </summary>
        public void Save()
        {
            string dir = Path.GetDirectoryName(filePath);
            if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
            File.WriteAllText(filePath, JsonConvert.SerializeObject(SettingsModel, Formatting.Indented));
        }

        /// <summary>
        /// Sets the public property of that exact name, then saves. An unknown name only saves, so
        /// a value a caller has already set on SettingsModel is still written.
        /// PropertyInfo.SetValue throws if attributeVal cannot be assigned to the property type.
        /// </summary>
        public void SaveByAttribute(string attributeName, object attributeVal)
        {
            PropertyInfo property = SettingsModel.GetType().GetProperty(attributeName);
            if (property != null)
            {
                property.SetValue(SettingsModel, attributeVal);
            }
            Save();
        }

        /// <summary>
        /// The text cut or padded with '0' to exactly 20 characters; null counts as empty.
        /// </summary>
        public string ToFixed20String(string str)
        {
            str = str ?? "";
            return str.Length >= 20 ? str.Substring(0, 20) : str.PadRight(20, '0');
        }
    }
}
