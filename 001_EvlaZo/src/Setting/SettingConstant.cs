/*
 * Holds application-wide settings data as public static fields: default save folders built from
 * shared base paths, colour brushes, the strings that identify each setting, their default and
 * option values, the shortcut labels shown for each hotkey, and compile-time defaults for a new
 * device taken from SettingConstans. Each static field gets its value when the type is first used.
 */
using System.IO;
using System.Windows.Media;
using EvlaZo.Common;

namespace EvlaZo.Setting
{
    /// <summary>
    /// Declared without an access modifier, so the class is internal and reachable only from within
    /// its own assembly.
    /// </summary>
    class SettingConstant
    {
        /// <summary>
        /// The base path is joined with no separator before TG, so any separator there must come
        /// from Constants.MYDOCUMENTS_PATH; after it come TG, Files and Videos, each followed by
        /// Path.DirectorySeparatorChar, so the result ends in a separator and a file name can be
        /// appended directly.
        /// </summary>
        public static string SCREEN_SHOT_SAVED_FOLDER = Constants.MYDOCUMENTS_PATH + @"TG" + Path.DirectorySeparatorChar + "Files" + Path.DirectorySeparatorChar +
            "Videos" + Path.DirectorySeparatorChar;

        /// <summary>
        /// Built the same way as the folder above, ending in Apks instead of Videos.
        /// </summary>
        public static string SCREEN_APK_SAVED_FOLDER = Constants.MYDOCUMENTS_PATH + @"TG" + Path.DirectorySeparatorChar + "Files" + Path.DirectorySeparatorChar +
            "Apks" + Path.DirectorySeparatorChar;

        /// <summary>
        /// Unlike the two folders above, a separator is inserted after the base path,
        /// Constants.TG_TEMP_RESOURCE_PATH, before Scripts.
        /// </summary>
        public static string JS_MODULE_SAVED_FOLDER = Constants.TG_TEMP_RESOURCE_PATH + Path.DirectorySeparatorChar + "Scripts" + Path.DirectorySeparatorChar;

        /// <summary>
        /// ColorConverter.ConvertFromString returns object, hence the cast to Color; a string it
        /// could not parse would throw during type initialisation and leave every member of this
        /// class unusable. Being static and not readonly, each brush is one shared instance that
        /// can be reassigned.
        /// </summary>
        public static SolidColorBrush DEF_FONT_COLOR = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#e7f0ff"));

        public static SolidColorBrush BACK_COLOR = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#31305a"));

        public static SolidColorBrush BORDER_COLOR = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#34334c"));

        public static SolidColorBrush BOTTOM_BACK_COLOR = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#17162e"));

        public static SolidColorBrush BOTTOM_BORDER_COLOR = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#34334c"));


        /// <summary>
        /// In the setting-name strings that follow, each value equals its field name, except
        /// CONNECT_ADB_KEY below, whose value is CONNECT_ADB_MODE.
        /// </summary>
        public static string INTERNATIONAL = "INTERNATIONAL";

        public static string SETTING_MOBILE_BRIGHTNESS = "SETTING_MOBILE_BRIGHTNESS";

        public static string SETTING_SCREEN_SHOT_AND_RECORD_PATH = "SETTING_SCREEN_SHOT_AND_RECORD_PATH";

        public static string SETTING_APK_SAVED_PATH = "SETTING_APK_SAVED_PATH";

        public static string JS_MODULE_SAVED_SAVED_PATH = "JS_MODULE_SAVED_SAVED_PATH";

        public static string SCREEN_SHOT_SAVE_TYPE = "SCREEN_SHOT_SAVE_TYPE";

        public static string SCREEN_SHOT_IMAGE_FORMAT = "SCREEN_SHOT_IMAGE_FORMAT";

        public static string SCREEN_SHOT_IMAGE_QUALITY = "SCREEN_SHOT_IMAGE_QUALITY";

        public static string SCREEN_SHOT_FOUR_SCREEN_TYPE = "SCREEN_SHOT_FOUR_SCREEN_TYPE";

        public static string SIGMAINPUT_SWITCH_STATUS = "SIGMAINPUT_SWITCH_STATUS";

        public static string READ_MOBILE_CLIPBOARD_STATUS = "READ_MOBILE_CLIPBOARD_STATUS";

        public static string SIGMAINPUT_SWITCH_FUNC_KEY = "SIGMAINPUT_SWITCH_FUNC_KEY";

        public static string SCREEN_STOP_FUNC_KEY = "SCREEN_STOP_FUNC_KEY";

        public static string SCREEN_SHOT_FUNC_KEY = "SCREEN_SHOT_FUNC_KEY";

        public static string SCREEN_RECORD_FUNC_KEY = "SCREEN_RECORD_FUNC_KEY";

        public static string SCREEN_FULL_FUNC_KEY = "SCREEN_FULL_FUNC_KEY";

        public static string MOUSE_ON_SCREEN_FUNC_KEY = "MOUSE_ON_SCREEN_FUNC_KEY";

        public static string EXIT_SCREEN_FULL_FUNC_KEY = "EXIT_SCREEN_FULL_FUNC_KEY";

        /// <summary>
        /// The Ctrl, Alt and key fields are three names for parts of one hotkey; the same
        /// three-part pattern repeats for the boss key and the hotkey-lock key below.
        /// </summary>
        public static string MOUSE_LOCK_IN_WIN_FUNC_KEY_CTRL = "MOUSE_LOCK_IN_WIN_FUNC_KEY_CTRL";

        public static string MOUSE_LOCK_IN_WIN_FUNC_KEY_ALT = "MOUSE_LOCK_IN_WIN_FUNC_KEY_ALT";

        public static string MOUSE_LOCK_IN_WIN_FUNC_KEY = "MOUSE_LOCK_IN_WIN_FUNC_KEY";

        public static string BOSS_FUNC_KEY_CTRL = "BOSS_FUNC_KEY_CTRL";

        public static string BOSS_FUNC_KEY_ALT = "BOSS_FUNC_KEY_ALT";

        public static string BOSS_FUNC_KEY = "BOSS_FUNC_KEY";
        public static string HOTKEY_LOCK_FUNC_KEY_CTRL = "HOTKEY_LOCK_FUNC_KEY_CTRL";

        public static string HOTKEY_LOCK_FUNC_KEY_ALT = "HOTKEY_LOCK_FUNC_KEY_ALT";

        public static string HOTKEY_LOCK_FUNC_KEY = "HOTKEY_LOCK_FUNC_KEY";

        public static string HOTKEY_RECOVERY_FUNC_KEY = "HOTKEY_RECOVERY_FUNC_KEY";

        public static string HOTKEY_MOBILE_BACK_FUNC_KEY = "HOTKEY_MOBILE_BACK_FUNC_KEY";

        public static string HOTKEY_MOBILE_HOME_FUNC_KEY = "HOTKEY_MOBILE_HOME_FUNC_KEY";

        public static string HOTKEY_MOBILE_RECENT_TASK_FUNC_KEY = "HOTKEY_MOBILE_RECENT_TASK_FUNC_KEY";

        public static string HOTKEY_MOBILE_MOUSE_SYNC_FUNC_KEY = "HOTKEY_MOBILE_MOUSE_SYNC_FUNC_KEY";


        public static string HOTKEY_LOCK_CURRENT_STATE = "HOTKEY_LOCK_CURRENT_STATE";

        public static string HOTKEY_LOCK_CURRENT_APP_PACK = "HOTKEY_LOCK_CURRENT_APP_PACK";

        public static string HOTKEY_LOCK_CURRENT_APP_NAME = "HOTKEY_LOCK_CURRENT_APP_NAME";

        //速度模式
        public static string SPEED_MODE_RENDER = "SPEED_MODE_RENDER";
        public static string SPEED_MODE_DECODE = "SPEED_MODE_DECODE";

        //连接adb模式
        public static string CONNECT_ADB_KEY = "CONNECT_ADB_MODE";

        /// <summary>
        /// Option values for the CONNECT_ADB_MODE setting, held as the strings 0, 1 and 2 rather
        /// than as numbers; 0 is the one named auto.
        /// </summary>
        public static string CONNECT_ADB_AUTO_VAL = "0";


        public static string CONNECT_ADB1_VAL = "1";
        public static string CONNECT_ADB2_VAL = "2";

        public static string SHOW_MODE_CHECK_MODE = "SHOW_MODE_CHECK_MODE";

        /// <summary>
        /// Option values for SHOW_MODE_CHECK_MODE, also strings.
        /// </summary>
        public static string SHOW_MODE_CHECK_MODE1 = "1";

        public static string SHOW_MODE_CHECK_MODE2 = "2";

        public static string SHOW_MODE_CHECK_MODE3 = "3";


        public static string INVALID = "INVALID";

        public static string IMAGESREEN_BRIGHTNESS_VAL = "IMAGESREEN_BRIGHTNESS_VAL";

        /// <summary>
        /// Each colour setting has its name and a default of 5 beside it; the JPG variants have
        /// names of their own, so the two sets can hold different values.
        /// </summary>
        public static int IMAGESREEN_BRIGHTNESS_DEFUALT_VAL = 5;

        public static string IMAGESREEN_CONTRAST_VAL = "IMAGESREEN_CONTRAST_VAL";

        public static int IMAGESREEN_CONTRAST_DEFUALT_VAL = 5;

        public static string IMAGESREEN_SATURATION_VAL = "IMAGESREEN_SATURATION_VAL";

        public static int IMAGESREEN_SATURATION_DEFUALT_VAL = 5;

        public static string IMAGESREEN_BRIGHTNESS_JPG_VAL = "IMAGESREEN_BRIGHTNESS_JPG_VAL";

        public static int IMAGESREEN_BRIGHTNESS_JPG_DEFUALT_VAL = 5;

        public static string IMAGESREEN_SATURATION_JPG_VAL = "IMAGESREEN_SATURATION_JPG_VAL";

        public static int IMAGESREEN_SATURATION_JPG_DEFUALT_VAL = 5;

        public static string IMAGESREEN_CONTRAST_JPG_VAL = "IMAGESREEN_CONTRAST_JPG_VAL";

        public static int IMAGESREEN_CONTRAST_JPG_DEFUALT_VAL = 5;

        /// <summary>
        /// Strings for the image-format choice, separate from the IMAGE_FORMAT members of the enum
        /// at the end of this class.
        /// </summary>
        public static string ITEM_SCREEN_SHOT_SAVE_TO_FILE_IMAGE_JPG = "JPG";

        public static string ITEM_SCREEN_SHOT_SAVE_TO_FILE_IMAGE_PNG = "PNG";

        public static string ITEM_SCREEN_SHOT_SAVE_TO_FILE_IMAGE_BMP = "BMP";

        /// <summary>
        /// Text naming the accepted key ranges, F1 to F12 and A to Z.
        /// </summary>
        public static string ITEM_SHORTCUT_LABEL_INPUT_RANGE1 = "(F1~F12)";

        public static string ITEM_SHORTCUT_LABEL_INPUT_RANGE2 = "(A~Z)";

        public static string ITEM_SHORTCUT_KEY_CTRL = "Ctrl";

        public static string ITEM_SHORTCUT_KEY_ALT = "Alt";

        public static string ITEM_SHORTCUT_BOSS_KEY_VALUE = "B";

        public static string ITEM_SHORTCUT_HOTKEY_LOCK_KEY_SUFFIX_VALUE = "P";

        /// <summary>
        /// Prefixes have two spaces before the plus sign, so joining this prefix with the F5 suffix
        /// below gives "Ctrl  + F5".
        /// </summary>
        public static string ITEM_SHORTCUT_HOTKEY_RECOVERY_KEY_PREFIX_VALUE = "Ctrl  + ";

        public static string ITEM_SHORTCUT_HOTKEY_RECOVERY_KEY_SUFFIX_VALUE = "F5";


        /// <summary>
        /// Four shortcuts share the Alt prefix and differ only in the suffixes 1 to 4: back, home,
        /// recent tasks and mouse sync.
        /// </summary>
        public static string ITEM_SHORTCUT_HOTKEY_MOBILE_BACK_KEY_PREFIX_VALUE = "Alt  + ";
        public static string ITEM_SHORTCUT_HOTKEY_MOBILE_BACK_KEY_SUFFIX_VALUE = "1";

        public static string ITEM_SHORTCUT_HOTKEY_MOBILE_HOME_KEY_PREFIX_VALUE = "Alt  + ";

        public static string ITEM_SHORTCUT_HOTKEY_MOBILE_HOME_KEY_SUFFIX_VALUE = "2";

        public static string ITEM_SHORTCUT_HOTKEY_MOBILE_RECENT_TASK_KEY_PREFIX_VALUE = "Alt  + ";

        public static string ITEM_SHORTCUT_HOTKEY_MOBILE_RECENT_TASK_KEY_SUFFIX_VALUE = "3";

        public static string ITEM_SHORTCUT_HOTKEY_MOBILE_MOUSE_SYNC_KEY_PREFIX_VALUE = "Alt  + ";

        public static string ITEM_SHORTCUT_HOTKEY_MOBILE_MOUSE_SYNC_KEY_SUFFIX_VALUE = "4";

        /// <summary>
        /// Single-key shortcuts with no prefix, each value a complete label.
        /// </summary>
        public static string ITEM_SHORTCUT_SIGMAINPUT_SWITCH_VALUE = "F4";

        public static string ITEM_SHORTCUT_SCREEN_STOP_VALUE = "F6";

        public static string ITEM_SHORTCUT_SCREEN_SHOT_VALUE = "F7";

        public static string ITEM_SHORTCUT_SCREEN_RECORD_VALUE = "F8";

        public static string ITEM_SHORTCUT_SCREEN_FULL_VALUE = "F9";

        public static string ITEM_SHORTCUT_MOUSE_ON_SCREEN_VALUE = "F10";

        public static string ITEM_SHORTCUT_MOUSE_LOCK_IN_WIN_VALUE = "M";

        public static string ITEM_SHORTCUT_SCREEN_FULL_EXIT_VALUE = "Esc";

        public static string ITEM_SHORTCUT_HOME_MENU_VALUE = "Home";

        public static string ITEM_SHORTCUT_OPEN_MENU_VALUE = "End";

        public static string ITEM_SHORTCUT_PAGE_UP_VALUE = "Page Up";

        public static string ITEM_SHORTCUT_PAGE_DOWN_VALUE = "Page Down";

        public static string ITEM_SHORTCUT_BACK_APP_VALUE = "F11";

        public static string ITEM_SHORTCUT_OPEN_MOBILE_NOTICE_VALUE = "F12"; //通知栏

        public static string ITEM_SHORTCUT_SLIP_UP_VALUE = "Shift + ↑";

        public static string ITEM_SHORTCUT_SLIP_DOWN_VALUE = "Shift + ↓";

        public static string ITEM_SHORTCUT_SLIP_LEFT_VALUE = "Shift + ←";

        public static string ITEM_SHORTCUT_SLIP_RIGHT_VALUE = "Shift + →";

        /// <summary>
        /// Recording quality runs 1 to 3 with 1 the highest, per the comments; recording mode uses
        /// 0 for a normal single screen and 1 for the four-way split.
        /// </summary>
        public static int RECORD_SUPER_CLEAR = 1; //超清

        public static int RECORD_HIGH_CLEAR = 2; //高清

        public static int RECORD_NORMAL_CLEAR = 3; //标清

        public static int RECORD_MODE_FOUR = 1; //4分屏

        public static int RECORD_MODE_ONE = 0; //正常录屏

        /// <summary>
        /// Defaults of a new device's settings; where SettingConstans names the mode, its value is
        /// taken from there.
        /// </summary>
        public const int PROJECTION_OPEN_DEFAULT_ENCODE_MODE = SettingConstans.ENCODE_AVC_MODE;
        /// <summary>
        /// These are const, so their values are fixed when code using them is built, and a change
        /// in SettingConstans reaches that code only once it is rebuilt.
        /// </summary>
        public const int PROJECTION_OPEN_DEFAULT_DECODE_MODE = SettingConstans.DECODE_HWD_MODE;
        public const int MOBILE_PRIORITY_MODE = SettingConstans.PROJECTION_PRIORITY_FLUENCY;
        public const int MOBILE_RENDER_MODE = SettingConstans.RENDER_DIRECTX_MODE;
        public const int MOBILE_MOUSE_NAIVE_MODE = SettingConstans.MOBIE_MOUSE_SHOW_NORMAL;
        public const int MOBILE_DEFAULT_WINDOW_HEIGHT = 720;

        /// <summary>
        /// Colour values a non-member is reset to: the unchanged picture, as a new device starts.
        /// </summary>
        public const int IOS_DEFAULT_BRIGHTNESS_VALUE = 0;
        public const int IOS_DEFAULT_SATURATION_VALUE = 0;
        public const int IOS_DEFAULT_CONTRAST_VALUE = 0;

        //读取手机剪切板
        public static int MOBILE_CLIPBOARD_SWITCH_ON = 1;
        /// <summary>
        /// Clipboard-reading switch values as ints, 1 on and 0 off, while the setting name
        /// READ_MOBILE_CLIPBOARD_STATUS above is a string.
        /// </summary>
        public static int MOBILE_CLIPBOARD_SWITCH_OFF = 0;

        /// <summary>
        /// Mixes three groups of choices in one enum: save target, image format, and how a four-way
        /// split screenshot is saved to file or clipboard. No values are given, so each member
        /// takes its position: SAVE_TYPE_FILE is 0, IMAGE_FORMAT_JPG 3, FOUR_FILE_ONE_TO_ONE 6 and
        /// FOUR_CLIPBOARD_FOUR_TO_ONE 10, and inserting or reordering members changes every later
        /// number.
        /// </summary>
        public enum SCREEN_SHOT_OBJECT
        {
            SAVE_TYPE_FILE,
            SAVE_TYPE_CLIPBOARD,
            SAVE_TYPE_MOBILE,

            IMAGE_FORMAT_JPG,
            IMAGE_FORMAT_PNG,
            IMAGE_FORMAT_BMP,

            FOUR_FILE_ONE_TO_ONE, //一分屏保存到本地
            FOUR_FILE_FOUR_TO_FOUR,//四分屏保存到本地
            FOUR_FILE_FOUR_TO_ONE,//四分屏合并成一张 保存在本地
            FOUR_CLIPBOARD_ONE_TO_ONE, //一分屏保存到剪切板
            FOUR_CLIPBOARD_FOUR_TO_ONE,//四分屏合并成一张 保存在剪切板
        }
    }
}
