/*
 * Holds the application-wide settings as one plain object, and each property starts at its default
 * value. Path defaults come from SettingConstant. Shortcut keys are stored as display text.
 * Window-arrangement values are ints. The tip caches are collections that begin empty. The object
 * has no logic and no validation, so any value a caller sets, including a negative size or an
 * unmatched key string, is kept as given. The window settings view model reads and writes the
 * arrangement, tip and stretch-tile fields by these same names through
 * GlobalConfigHelper.Instance.SettingsModel.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using EvlaZo.View.ConnectManagerView.Enum;

namespace EvlaZo.View.SettingView.Model
{
    /// <summary>
    /// All defaults are property initialisers and there is no constructor logic. A new instance
    /// therefore carries exactly these values until something assigns over them.
    /// </summary>
    public class GlobalSettingsModel
    {      
        public string ProxySettingsIpAdress { get; set; }
        public string ProxySettingsIpPort { get; set; }
        /// <summary>
        /// Both save-folder defaults, this one and ScreenShotSavePath, come from SettingConstant
        /// rather than literals. Changing the constant changes the default for every new instance.
        /// </summary>
        public string JsSavePath { get; set; } = Setting.SettingConstant.JS_MODULE_SAVED_FOLDER;
        public string SelectAdbMode { get; set; } = "auto";
        public bool IsUnLockMouseOnCenterOfScreen { get; set; } = false;
        public bool IsOpenMouseAddSpeed { get; set; } = false;
        public bool IsOpenSmoothMouse { get; set; } = false;
        public int SelectMouseSpeedMode { get; set; } = 1;
        public int SelectMouseCurStyle { get; set; } = 9;
        public bool ProxySettingsIsOpen { get; set; } = false;
        public bool IsOpenTransferringFiles { get; set; } = false;
        public string ScreenShotSavePath { get; set; } = Setting.SettingConstant.SCREEN_SHOT_SAVED_FOLDER;
        public int ScreenShotSaveMode { get; set; } = 0;
        public int ScreenShotSaveFileType { get; set; } = 3;
        public int ScreenShotSaveFileQuality { get; set; } = 100;
        public string LanguageSelected { get; set; } = "auto";
        /// <summary>
        /// Hotkeys are human-readable strings with keys joined by " + ", for example "Ctrl + Alt +
        /// B". The slide keys use arrow symbols, and single keys such as "F4" have no separator.
        /// </summary>
        public string BossKey { get; set; } = "Ctrl + Alt + B";
        public string LockMouseKey { get; set; } = "Ctrl + Alt + M";
        public string LockKey { get; set; } = "Ctrl + Alt + P";
        public string RecoveryKey { get; set; } = "Ctrl + F5";
        public string BackKey { get; set; } = "Alt + 1";
        public string HomeKey { get; set; } = "Alt + 2";
        public string RecentTaskKey { get; set; } = "Alt + 3";
        public string MouseSyncKey { get; set; } = "Alt + 4";
        public string SigmaInputKey { get; set; } = "F4";
        public string ScreenPauseKey { get; set; } = "F6";
        public string ScreenShotKey { get; set; } = "F7";
        public string ScreenRecordKey { get; set; } = "F8";
        public string ScreenFullKey { get; set; } = "F9";
        public string ScreenExitFullKey { get; set; } = "F10";
        public string UpSlideKey { get; set; } = "Shift + ↑";
        public string DownSlideKey { get; set; } = "Shift + ↓";
        public string LeftSlideKey { get; set; } = "Shift + ←";
        public string RightSlideKey { get; set; } = "Shift + →";
        public bool IsBanShortCut { get; set; } = false;
        public bool IsStretchTile { get; set; } = false;
        public bool IsRecordLocation { get; set; } = false;
        public bool IsPopupsTip { get; set; } = true;
        public CloseWndTypes CloseWndModeSelecet { get; set; } = CloseWndTypes.DEFAULT;
        public int WindowArrangeOffsetMode { get; set; } = 0;
        /// <summary>
        /// Defaults for the arrangement are a 45-pixel X and Y offset, a height of 300, two
        /// windows, and row and column spacing of 10. Dock 0 matches the first entry, key "0", in
        /// the window settings view model's direction list.
        /// </summary>
        public int WindowArrangeOffsetX { get; set; } = 45;
        public int WindowArrangeOffsetY { get; set; } = 45;
        public int WindowArrangeHeightSetMode { get; set; } = 0;
        public int WindowHeightSize { get; set; } = 300;
        public int WindowArrangeGridMode { get; set; } = 0;
        public int WindowArrangeNum { get; set; } = 2;
        public int WindowArrangeStartLocMode { get; set; } = 0;
        public int WindowArrangeDock { get; set; } = 0;
        public int WindowArrangeSpaceMode { get; set; } = 0;
        public int WindowArrangeSpaceRow { get; set; } = 10;
        public int WindowArrangeSpaceCol { get; set; } = 10;
        public int IsShowConnectLoginTip { get; set; } = 1;
        public bool IsClearBrowserCache { get; set; } = false;
        public bool IsOpenDebugMode { get; set; } = false;
        public int SmartKeySpeedMode { get; set; } = 0;
        public double HotKeyScaleVal { get; set; } = 1.0;
        /// <summary>
        /// The caches are created empty, so callers can add to them without a null check. Their
        /// setters can still replace them with another set or with null.
        /// </summary>
        public HashSet<string> RedDotTipCache { get; set; } = new HashSet<string>();
        public HashSet<string> TipNotPopupCache { get; set; } = new HashSet<string>();
        public ConcurrentDictionary<string,object> TipPopupCache { get; set; } = new ConcurrentDictionary<string, object>();

        public bool IsNeedInstallApk { get; set; } = true;

    }
}
