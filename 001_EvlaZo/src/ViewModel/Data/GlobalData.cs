/*
 * Static holder of the loaded AppConfig plus a tray-icon flag. Init must run before Config is
 * read, and Save overwrites the same file with Config serialized.
 */
using System;
using Newtonsoft.Json;
using System.IO;

namespace EvlaZo.ViewModel.Data
{
    class GlobalData
    {
        public static void Init()
        {
            if (File.Exists(AppConfig.SavePath))
            {
                try
                {
                    String content = File.ReadAllText(AppConfig.SavePath);
                    // An empty file, a null deserialize result, or any read or parse error falls
                    // back to defaults, which keep Lang as the automatic setting.
                    AppConfig appConfig = string.IsNullOrEmpty(content) ? new AppConfig() : JsonConvert.DeserializeObject<AppConfig>(content);
                    if (appConfig == null)
                    {
                        appConfig = new AppConfig();
                    }
                    Config = appConfig;
                }
                catch (Exception)
                {
                    Config = new AppConfig();
                }
            }
            else
            {
                Log.UserWarning("", typeof(GlobalData).Name, "", "AppConfig file not found and use default.");
                Config = new AppConfig();
                // Only a missing file takes its language from getLanguageOld.
                Config.Lang = Common.LanguageUtil.getLanguageOld();
            }
        }

        public static void Save()
        {
            String content = JsonConvert.SerializeObject(Config);
            File.WriteAllText(AppConfig.SavePath, content);
        }

        public static AppConfig Config { get; set; }

        /// <summary>
        /// 设备icon是否在托盘显示
        /// </summary>
        public static bool NotifyIconIsShow { get; set; } = false;
    }
}
