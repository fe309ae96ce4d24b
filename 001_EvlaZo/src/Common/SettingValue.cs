using System;
using System.IO;

namespace EvlaZo.Common
{
    /// <summary>
    /// Key=value settings kept in memory and written back to their file on every save; this one
    /// holds the mobile setting file. Flags are stored as "true"/"false"; a missing or unreadable
    /// value gives the default named by each getter.
    /// </summary>
    public class SettingValue
    {
        private const string KEY_CENTER_TIP_POP_STATE = "KEY_CENTER_TIP_POP_STATE";
        private const string MOUSE_WHEEL_PIX = "MOUSE_WHEEL_PIX";
        private const string IS_NEED_SMAGE_SEEK_SCREENSHOT = "IS_NEED_SMAGE_SEEK_SCREENSHOT";
        private const string GAME_SHOW_USER_HELP_ONECE_FOR_NEW_USER = "GAME_SHOW_USER_HELP_ONECE_FOR_NEW_USER";

        private static SettingValue instance = null;
        private static readonly object LockHelper = new object();
        private readonly PropertyOper properties;

        public static SettingValue getInstance()
        {
            if (instance != null)
                return instance;
            lock (LockHelper)
            {
                instance = instance ?? new SettingValue(Constants.SETTING_FILE_MOBILE);
            }
            return instance;
        }

        /// <summary>
        /// The file is read only here; a missing file starts empty and is created by the first save.
        /// </summary>
        public SettingValue(string filePath)
        {
            properties = new PropertyOper(filePath);
        }

        public bool isExistKey(string key)
        {
            lock (properties)
            {
                return properties.ContainsKey(key);
            }
        }

        /// <summary>
        /// "" for a key that is not stored.
        /// </summary>
        public string getSettingValue(string key)
        {
            lock (properties)
            {
                return properties.getProperty(key);
            }
        }

        /// <summary>
        /// Stores value.ToString() ("" for null) and rewrites the file, creating its folder first.
        /// </summary>
        public void saveSettingValue(string key, object value)
        {
            lock (properties)
            {
                properties.addProperty(key, value?.ToString() ?? "");
                string dir = Path.GetDirectoryName(properties.getFilePath());
                if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }
                properties.Save();
            }
        }

        protected bool getFlag(string key, bool defValue)
        {
            string value = getSettingValue(key).Trim();
            return value.Length == 0 ? defValue : value.Equals("true", StringComparison.OrdinalIgnoreCase);
        }

        protected void saveFlag(string key, bool flag)
        {
            saveSettingValue(key, flag ? "true" : "false");
        }

        protected int getInt(string key, int defValue)
        {
            return int.TryParse(getSettingValue(key).Trim(), out int value) ? value : defValue;
        }

        protected static string perDevice(string key, string serial)
        {
            return key + "|" + serial;
        }

        /// <summary>
        /// The key list in use: GameHotkeyConstant.GAME_KEY_MODE_AUTO (local), _DOWNLOAD, _CLOUD or
        /// _OFFICAL; GAME_KEY_MODE_DEFAULT when none is stored.
        /// </summary>
        public int getGameKeyMode() => getInt(GameHotkeyConstant.GAME_KEY_MODE, GameHotkeyConstant.GAME_KEY_MODE_DEFAULT);
        public void saveGameKeyMode(int mode) => saveSettingValue(GameHotkeyConstant.GAME_KEY_MODE, mode);
        public bool isOnKeyAutoMode() => getGameKeyMode() == GameHotkeyConstant.GAME_KEY_MODE_AUTO;
        public bool isOnKeyDownloadMode() => getGameKeyMode() == GameHotkeyConstant.GAME_KEY_MODE_DOWNLOAD;
        public bool isOnKeyCloudMode() => getGameKeyMode() == GameHotkeyConstant.GAME_KEY_MODE_CLOUD;
        public bool isOnKeyOfficalMode() => getGameKeyMode() == GameHotkeyConstant.GAME_KEY_MODE_OFFICAL;

        /// <summary>
        /// The downloaded key file in use; "" when none.
        /// </summary>
        public string getUseDownloadKeyFile() => getSettingValue(GameHotkeyConstant.USE_DOWNLOAD_KEY_FILE);
        public void saveUseDownloadKeyFile(string fileName) => saveSettingValue(GameHotkeyConstant.USE_DOWNLOAD_KEY_FILE, fileName);

        public bool getKeyCenterTipPopState() => getFlag(KEY_CENTER_TIP_POP_STATE, false);
        public void saveKeyCenterTipPopState(bool flag) => saveFlag(KEY_CENTER_TIP_POP_STATE, flag);

        /// <summary>
        /// The wheel step as a share of a sixth of 1080 px; 1 when none is stored or it is not a
        /// number.
        /// </summary>
        public double getMouseWheelPix()
        {
            return double.TryParse(getSettingValue(MOUSE_WHEEL_PIX).Trim(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double pix) ? pix : 1.0;
        }

        public bool getIsNeedSmageSeekScreenshot() => getFlag(IS_NEED_SMAGE_SEEK_SCREENSHOT, false);
        public bool GetGameShowUserHelpOneceForNewUser() => getFlag(GAME_SHOW_USER_HELP_ONECE_FOR_NEW_USER, false);
    }
}
