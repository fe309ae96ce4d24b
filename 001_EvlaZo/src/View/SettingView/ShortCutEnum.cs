/*
 * Numbers shortcut actions from 100 upward, covering window, mouse, screen capture, navigation and
 * swipe keys.
 */
namespace EvlaZo.View.SettingView
{
    public enum ShortCutEnum
    {
        SHORTCUT_BOSS_KEY = 100,
        SHORTCUT_LOCKMOUSE_KEY = 101,
        SHORTCUT_RECOVERY_KEY = 102,

        SHORTCUT_SIGMAINPUT_KEY = 103,
        SHORTCUT_SCREENPAUSE_KEY = 104,
        SHORTCUT_SCREENSHOT_KEY = 105,
        SHORTCUT_SCREENRECORD_KEY = 106,
        SHORTCUT_SCREENFULL_KEY = 107,
        SHORTCUT_LOCKHOT_KEY = 108,
        SHORTCUT_MOBILEMOUSE_KEY = 109,

        /// <summary>
        /// 110 is not a member, so values jump from 109 to 111, and code that maps numbers to
        /// members must not assume a contiguous range.
        /// </summary>
        SHORTCUT_BACK_KEY = 111,
        SHORTCUT_HOME_KEY = 112,
        SHORTCUT_RECNETTASK_KEY = 113,
        SHORTCUT_SCREENEXITFULL_KEY = 114,
        SHORTCUT_MOUSESYNC_KEY = 115,
        SHORTCUT_UPSLIDE_KEY = 116,
        SHORTCUT_DOWNSLIDE_KEY = 117,
        SHORTCUT_LEFTSLIDE_KEY = 118,
        SHORTCUT_RIGHTSLIDE_KEY = 119

    }
}
