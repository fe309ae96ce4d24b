using EvlaZo.Setting;

namespace EvlaZo.Common
{
    /// <summary>
    /// The PC's settings, in the PC setting file. Per-device flags are stored under "KEY|serial".
    /// </summary>
    public class GlobalSettingValue : SettingValue
    {
        public const string USER_HELP_GUIDE_SHOW_1 = "USER_HELP_GUIDE_SHOW_1";

        private const string THREE_FINGER_SCREENSHOT_TIP = "THREE_FINGER_SCREENSHOT_TIP";
        private const string PROCESS_CONFLICT_TIP = "PROCESS_CONFLICT_TIP";
        private const string THC_CONNECT_TIP = "THC_CONNECT_TIP";
        private const string MOBILE_PHONE_AUTO_SLEEP = "MOBILE_PHONE_AUTO_SLEEP";
        private const string MOBILE_BREATH_SCREEN = "MOBILE_BREATH_SCREEN";
        private const string BREATH_SCREEN_POP_STATE = "BREATH_SCREEN_POP_STATE";
        private const string UNLOCK_SHOT_MOUSE_SHOW_ON_CENTER = "UNLOCK_SHOT_MOUSE_SHOW_ON_CENTER";
        private const string TG_SHOW_DEVICE_MOUSE = "TG_SHOW_DEVICE_MOUSE";
        private const string TG_SHOW_DEVICE_HOT_KEY = "TG_SHOW_DEVICE_HOT_KEY";
        private const string SOFTWARE_CLOSED_CHOICE = "SOFTWARE_CLOSED_CHOICE";
        private const string PROJECTION_LOCK_APP_TIP = "PROJECTION_LOCK_APP_TIP";
        private const string LOCK_APP_TIP = "LOCK_APP_TIP";
        private const string THA_LOCK_APP_TIP = "THA_LOCK_APP_TIP";
        private const string PAYMENT_CONFIRM_TIP = "PAYMENT_CONFIRM_TIP";
        private const string FIPS_ALGORITHM_ERROR_TIP = "FIPS_ALGORITHM_ERROR_TIP";
        private const string FIPS_ALGORITHM_POLICY_TIP = "FIPS_ALGORITHM_POLICY_TIP";
        private const string HIGH_REFRESH_RATE_TIP = "HIGH_REFRESH_RATE_TIP";
        private const string TC_ADVERT_VERSION = "TC_ADVERT_VERSION";
        private const string TC_ADVERT_TIP = "TC_ADVERT_TIP";
        private const string COPY_OR_INSTALL_FILE_TIP = "COPY_OR_INSTALL_FILE_TIP";
        private const string DIRECTION_SPEED_IS_TIP = "DIRECTION_SPEED_IS_TIP";
        private const string SMART_TIP_RELUTION_NOT_MACTH = "SMART_TIP_RELUTION_NOT_MACTH";

        private static GlobalSettingValue instance = null;
        private static readonly object LockHelper = new object();

        public static new GlobalSettingValue getInstance()
        {
            if (instance != null)
                return instance;
            lock (LockHelper)
            {
                instance = instance ?? new GlobalSettingValue(Constants.SETTING_FILE);
            }
            return instance;
        }

        public GlobalSettingValue(string filePath) : base(filePath)
        {
        }

        // "Don't show again" flags of the per-device tips: false until the user ticks the box.
        public bool getThreeFingerScreenshotTip(string serial) => getFlag(perDevice(THREE_FINGER_SCREENSHOT_TIP, serial), false);
        public void saveThreeFingerScreenshotTip(string serial, bool flag) => saveFlag(perDevice(THREE_FINGER_SCREENSHOT_TIP, serial), flag);
        public bool getProcessConflictTip(string serial) => getFlag(perDevice(PROCESS_CONFLICT_TIP, serial), false);
        public void saveProcessConflictTip(string serial, bool flag) => saveFlag(perDevice(PROCESS_CONFLICT_TIP, serial), flag);
        public bool getTHCConnectTip(string serial) => getFlag(perDevice(THC_CONNECT_TIP, serial), false);
        public void saveTHCConnectTip(string serial, bool flag) => saveFlag(perDevice(THC_CONNECT_TIP, serial), flag);
        public bool getCheckedBreathScreenPopState(string serial) => getFlag(perDevice(BREATH_SCREEN_POP_STATE, serial), false);
        public void saveCheckedBreathScreenPopState(bool flag, string serial) => saveFlag(perDevice(BREATH_SCREEN_POP_STATE, serial), flag);
        public bool getProjectionLockAppTip(string serial) => getFlag(perDevice(PROJECTION_LOCK_APP_TIP, serial), false);
        public void saveProjectionLockAppTip(string serial, bool flag) => saveFlag(perDevice(PROJECTION_LOCK_APP_TIP, serial), flag);
        public bool getLockAppTip(string serial) => getFlag(perDevice(LOCK_APP_TIP, serial), false);
        public void saveLockAppTip(string serial, bool flag) => saveFlag(perDevice(LOCK_APP_TIP, serial), flag);
        public bool getThaLockAppTip(string serial) => getFlag(perDevice(THA_LOCK_APP_TIP, serial), false);
        public void saveThaLockAppTip(string serial, bool flag) => saveFlag(perDevice(THA_LOCK_APP_TIP, serial), flag);
        public bool getFipsAlgorithmErrorTip(string serial) => getFlag(perDevice(FIPS_ALGORITHM_ERROR_TIP, serial), false);
        public void saveFipsAlgorithmErrorTip(string serial, bool flag) => saveFlag(perDevice(FIPS_ALGORITHM_ERROR_TIP, serial), flag);
        public bool getFipsAlgorithmPolicyTip(string serial) => getFlag(perDevice(FIPS_ALGORITHM_POLICY_TIP, serial), false);
        public void saveFipsAlgorithmPolicyTip(string serial, bool flag) => saveFlag(perDevice(FIPS_ALGORITHM_POLICY_TIP, serial), flag);
        public bool getHighRefreshRateTip(string serial) => getFlag(perDevice(HIGH_REFRESH_RATE_TIP, serial), false);
        public void saveHighRefreshRateTip(string serial, bool flag) => saveFlag(perDevice(HIGH_REFRESH_RATE_TIP, serial), flag);
        public bool getCopyOrInstallFileTip(string serial) => getFlag(perDevice(COPY_OR_INSTALL_FILE_TIP, serial), false);
        public void saveCopyOrInstallFileTip(string serial, bool flag) => saveFlag(perDevice(COPY_OR_INSTALL_FILE_TIP, serial), flag);
        public bool getPaymentConfirmTip() => getFlag(PAYMENT_CONFIRM_TIP, false);
        public void savePaymentConfirmTip(bool flag) => saveFlag(PAYMENT_CONFIRM_TIP, flag);

        public bool getMobilePhoneAutoSleep() => getFlag(MOBILE_PHONE_AUTO_SLEEP, false);
        public void saveMobilePhoneAutoSleep(bool flag) => saveFlag(MOBILE_PHONE_AUTO_SLEEP, flag);
        public bool getMobileBrightness() => getFlag(SettingConstant.SETTING_MOBILE_BRIGHTNESS, false);
        public void saveMobileBrightness(bool flag) => saveFlag(SettingConstant.SETTING_MOBILE_BRIGHTNESS, flag);

        /// <summary>
        /// The screen-off state stored for the window's device; false when none is stored.
        /// </summary>
        public bool getMobileBreathScreen(DevicesMainWindow mainWindow) => getFlag(perDevice(MOBILE_BREATH_SCREEN, mainWindow?.DevViewModel?.DevModel?.DevSerial), false);
        public void saveMobileBreathScreen(bool flag, string serial) => saveFlag(perDevice(MOBILE_BREATH_SCREEN, serial), flag);

        public bool GetUnLockShotMouseShowOnCenter() => getFlag(UNLOCK_SHOT_MOUSE_SHOW_ON_CENTER, false);
        public void SetUnLockShotMouseShowOnCenter(bool flag) => saveFlag(UNLOCK_SHOT_MOUSE_SHOW_ON_CENTER, flag);
        public bool gettgShowDeviceMouse() => getFlag(TG_SHOW_DEVICE_MOUSE, false);
        public void tgShowDeviceMouse(bool flag) => saveFlag(TG_SHOW_DEVICE_MOUSE, flag);
        public bool GetTGShowDeviceHotKey() => getFlag(TG_SHOW_DEVICE_HOT_KEY, false);
        public void SetTGShowDeviceHotKey(bool flag) => saveFlag(TG_SHOW_DEVICE_HOT_KEY, flag);

        /// <summary>
        /// True, the default, shows the direction speed tip; false once the user has turned it off.
        /// </summary>
        public bool GetDirectionSpeedIsTip() => getFlag(DIRECTION_SPEED_IS_TIP, true);
        public void SetDirectionSpeedIsTip(bool flag) => saveFlag(DIRECTION_SPEED_IS_TIP, flag);
        public void SetSmartTipRelutionNotMacth(bool flag) => saveFlag(SMART_TIP_RELUTION_NOT_MACTH, flag);

        /// <summary>
        /// True, the default, shows the guide; the guide clears it once shown.
        /// </summary>
        public bool GetUserHelpGuideShow(string key) => getFlag(key, true);
        public void SetUserHelpGuideShow(string key, bool flag) => saveFlag(key, flag);

        /// <summary>
        /// The index of the close choice; 0 when none is stored.
        /// </summary>
        public int getSoftwareClosedChoice() => getInt(SOFTWARE_CLOSED_CHOICE, 0);
        public void saveSoftwareClosedChoice(int index) => saveSettingValue(SOFTWARE_CLOSED_CHOICE, index);

        /// <summary>
        /// The advert version last seen for a language; 0 when none is stored.
        /// </summary>
        public int getTCAdvertVersion(string language) => getInt(TC_ADVERT_VERSION + "|" + language, 0);
        public void saveTCAdvertVersion(string language, string version) => saveSettingValue(TC_ADVERT_VERSION + "|" + language, version);
        public bool getTCAdvertTip() => getFlag(TC_ADVERT_TIP, false);
        public void saveTCAdvertTip(bool flag) => saveFlag(TC_ADVERT_TIP, flag);

        /// <summary>
        /// True for the domestic edition, false for the international one, which the setting file
        /// marks with INTERNATIONAL=true.
        /// </summary>
        public bool getSoftwareNature() => !getFlag(SettingConstant.INTERNATIONAL, false);

        /// <summary>
        /// The cursor style name; CURSOR_DEFUALT when none is stored.
        /// </summary>
        public string GetMouseStyleStr()
        {
            string style = getSettingValue(Constants.MOUSE_CURSOR_STYLE).Trim();
            return style.Length == 0 ? Constants.CURSOR_DEFUALT : style;
        }

        public void SaveMouseStyleByName(string name) => saveSettingValue(Constants.MOUSE_CURSOR_STYLE, name);

        /// <summary>
        /// The comma-separated order of the right bar's controls; the default order when none is
        /// stored.
        /// </summary>
        public string GetMainWindowRightBarShowListStr()
        {
            string list = getSettingValue(Constants.MAIN_WINDOW_RIGHT_BAR_USERCONTROL_ORDER_SHOW).Trim();
            return list.Length == 0 ? Constants.MAIN_WINDOW_RIGHT_BAR_USERCONTROL_ORDER_SHOW_DEFUALT : list;
        }

        public void SaveMainWindowRightBarShowListStr(string list) => saveSettingValue(Constants.MAIN_WINDOW_RIGHT_BAR_USERCONTROL_ORDER_SHOW, list);

        public bool GetScreenAspectRatioStretchFlag() => getFlag(Constants.SCREEN_ASPECT_RATIO_STRETCH, false);
        public void SaveScreenAspectRatioStretchFlag(string flag) => saveSettingValue(Constants.SCREEN_ASPECT_RATIO_STRETCH, flag);
        public void SaveWindowSizeAndLoctionFlag(string flag) => saveSettingValue(Constants.WINDOW_SIZE_AND_LOCTION_FLAG, flag);
    }
}
