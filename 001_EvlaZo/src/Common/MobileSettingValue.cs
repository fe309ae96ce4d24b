using System.IO;
using EvlaZo.Setting;

namespace EvlaZo.Common
{
    /// <summary>
    /// The settings of one device window, in a setting file of its own named after the device's
    /// serial; without a window or serial, the shared mobile setting file.
    /// </summary>
    public class MobileSettingValue : SettingValue
    {
        private const string TIP_FOR_SHARE_KEY_SUCCESS = "TIP_FOR_SHARE_KEY_SUCCESS";
        private const string TIP_FOR_SMART_USE = "TIP_FOR_SMART_USE";

        public MobileSettingValue(DevicesMainWindow mainWindow) : base(GetFilePath(mainWindow?.DevViewModel?.DevModel?.DevSerial))
        {
        }

        /// <summary>
        /// "setting_mobile_&lt;serial&gt;.ini" beside the shared file, with '.' and ':' of the serial
        /// replaced by '_', as the per-device cast settings are named.
        /// </summary>
        private static string GetFilePath(string serial)
        {
            if (string.IsNullOrEmpty(serial))
            {
                return Constants.SETTING_FILE_MOBILE;
            }
            return Constants.TG_TEMP_RESOURCE_SETTING_PATH + Path.DirectorySeparatorChar + "setting_mobile_" + serial.Replace(".", "_").Replace(":", "_") + ".ini";
        }

        public bool getGameHotkeyLockState() => getFlag(SettingConstant.HOTKEY_LOCK_CURRENT_STATE, false);
        public void saveGameHotkeyLockState(bool locked) => saveFlag(SettingConstant.HOTKEY_LOCK_CURRENT_STATE, locked);

        /// <summary>
        /// The smart-key switch stored under the key; GameHotkeyConstant.OPEN_SMART_FUNC_DEFAULT when
        /// none is stored.
        /// </summary>
        public bool getOpenSmartFunc(string key) => getFlag(key, GameHotkeyConstant.OPEN_SMART_FUNC_DEFAULT);

        public bool getTipForShareKeySuccess() => getFlag(TIP_FOR_SHARE_KEY_SUCCESS, false);
        public void saveTipForShareKeySuccess(bool flag) => saveFlag(TIP_FOR_SHARE_KEY_SUCCESS, flag);
        public void saveTipForSmartUse(bool flag) => saveFlag(TIP_FOR_SMART_USE, flag);

        /// <summary>
        /// The folder of the downloaded key file in use, USE_DOWNLOAD_KEY_FOLDER_DOWNLOAD or _USER;
        /// "" when none.
        /// </summary>
        public string getUseDownloadKeyFolder() => getSettingValue(GameHotkeyConstant.USE_DOWNLOAD_KEY_FOLDER);

        public void saveUseDownloadKeyFile(string fileName, string folder)
        {
            saveUseDownloadKeyFile(fileName);
            saveSettingValue(GameHotkeyConstant.USE_DOWNLOAD_KEY_FOLDER, folder);
        }
    }
}
