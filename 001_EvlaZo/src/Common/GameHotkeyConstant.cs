/*
 * Holds the shared settings keys, default values, colours, file-system paths and numeric codes
 * used by the hotkey-mapping feature, plus a few static helpers. Other classes read most of these
 * as public static fields or constants, and any field that is static but not const can be
 * reassigned at run time. The path fields are computed once from Constants.TG_TEMP_PATH when the
 * type is first initialised. The helpers deep-copy objects, scale coordinates between an image and
 * a device screen, and fetch an advertisement picture on a background thread. They also choose
 * which hotkey folder to use, sometimes creating a per-device folder and copying the user's key
 * files into it. RequestAdPic writes KEY_AD_PIC_LINK and the KEY_AD_PIC_SAVED_FILE image.
 */
using System;
using System.Drawing;
using System.Windows.Media;
using System.IO;
using System.Windows.Forms;
using System.Windows;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Threading;

namespace EvlaZo.Common
{
    public class GameHotkeyConstant
    {
        /// <summary>
        /// Every value is written out and they run from 0 to 26 without gaps, so any int in that
        /// range casts to a named member; a new member needs the next free number, 27, and
        /// reordering the lines changes no stored number.
        /// </summary>
        public enum ToolboxType
        {
            DIRECTION = 0,
            AIM = 1,
            VIRAIM = 2,
            AIM_X = 3,
            AIM_Y = 4,
            BOUNDARYPOINTERBACK = 5,
            AREARANGE = 6,
            MOUSEAIM_BACK_MODE = 7,
            FIRE = 8,
            SLIDE = 9,
            SLIDE_PERSPECTIVEL = 10,
            CLEAR = 11,
            RESET = 12,
            SAVE = 13,
            HELP = 14,
            CLOSE = 15,
            DEFAULT = 16,
            MACRO = 17,
            ROTATETYPE = 18,
            CONTINUOUS_CLICK = 19,
            SMART_CASTING = 20,
            CANCEL_SMART_CASTING = 21,
            CUSTOM_SLIDE = 22,
            RIGHT_MOUSE_CLICK_MOVE = 23,
            VIEWING_ANGLE = 24,
            MOUSE_INCREMENTAL = 25,
            LEFT_MOUSE_CONTROLLER = 26

        }
        /// <summary>
        /// Two-valued, like HORIZION below, with the first member 0 and the second 1, so a stored 0
        /// or 1 casts straight back to a member.
        /// </summary>
        public enum VERTICAL
        {
            UP = 0,
            DOWN = 1
        }
        public enum HORIZION
        {
            LEFT = 0,
            RIGHT = 1
        }

        /// <summary>
        /// Values 0 to 8 cover the four edges, the centre and the four corners; 9 to 24 combine a
        /// left or right corner with a centre half, in blocks of four: plain left, left with _BACK,
        /// plain right, right with _BACK.
        /// </summary>
        public enum KEY
        {
            UP = 0,
            RIGHT = 1,
            DOWN = 2,
            LEFT = 3,
            CENTER = 4,
            RIGHT_UP = 5,
            RIGHT_DOWN = 6,
            LEFT_UP = 7,
            LEFT_DOWN = 8,
            LEFT_UP_CENTER_UP = 9,
            LEFT_UP_CENTER_DOWN = 10,
            LEFT_DOWN_CENTER_UP = 11,
            LEFT_DOWN_CENTER_DOWN = 12,
            LEFT_UP_CENTER_UP_BACK = 13,
            LEFT_UP_CENTER_DOWN_BACK = 14,
            LEFT_DOWN_CENTER_UP_BACK = 15,
            LEFT_DOWN_CENTER_DOWN_BACK = 16,
            RIGHT_UP_CENTER_UP = 17,
            RIGHT_UP_CENTER_DOWN = 18,
            RIGHT_DOWN_CENTER_UP = 19,
            RIGHT_DOWN_CENTER_DOWN = 20,
            RIGHT_UP_CENTER_UP_BACK = 21,
            RIGHT_UP_CENTER_DOWN_BACK = 22,
            RIGHT_DOWN_CENTER_UP_BACK = 23,
            RIGHT_DOWN_CENTER_DOWN_BACK = 24,
        }

        /// <summary>
        /// Copies by round-tripping obj through a DataContractSerializer on an in-memory stream, so
        /// the copy holds only the members the data-contract rules serialize. The serializer is
        /// built for the static type T, so a derived runtime type it does not know makes
        /// WriteObject throw unless it is declared as a known type.
        /// </summary>
        public static T DeepCopyByBinary<T>(T obj)
        {
            object retval;
            using (MemoryStream ms = new MemoryStream())
            {
                //序列化成流
                System.Runtime.Serialization.DataContractSerializer serializer = new System.Runtime.Serialization.DataContractSerializer(typeof(T));
                serializer.WriteObject(ms, obj);
                // Rewinds to the start of the written data; without it ReadObject would begin at
                // the end of the stream and find nothing to read.
                ms.Seek(0, System.IO.SeekOrigin.Begin);
                //反序列化成对象
                retval = serializer.ReadObject(ms);
                ms.Close();
            }
            return (T)retval;
        }


        /// <summary>
        /// Same in-memory round trip with XmlSerializer. That serializer needs T to be public with
        /// a parameterless constructor and carries over only public read/write properties and
        /// public fields, so private state of the original is not copied.
        /// </summary>
        public static T DeepCopyByXml<T>(T obj)
        {
            object retval;
            using (MemoryStream ms = new MemoryStream())
            {
                //序列化成流
                System.Xml.Serialization.XmlSerializer xml = new System.Xml.Serialization.XmlSerializer(typeof(T));
                xml.Serialize(ms, obj);
                ms.Seek(0, System.IO.SeekOrigin.Begin);
                //反序列化成对象
                retval = xml.Deserialize(ms);
                ms.Close();
            }
            return (T)retval;
        }
        /// <summary>
        /// Copies recursively, field by field. It creates a fresh instance of obj's runtime type
        /// with Activator.CreateInstance, so that type needs a public parameterless constructor,
        /// then fills every instance field, public or not, by calling itself on each field value.
        /// </summary>
        public static T DeepCopyByReflect<T>(T obj)
        {
            //如果是字符串或值类型则直接返回
            if (obj is string || obj.GetType().IsValueType) return obj;

            object retval = Activator.CreateInstance(obj.GetType());
            // With these flags GetFields lists the runtime type's own fields and inherited
            // non-private ones; private fields declared in base classes are not returned, so those
            // keep whatever the constructor set.
            System.Reflection.FieldInfo[] fields = obj.GetType().GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic |
                System.Reflection.BindingFlags.Instance);
            foreach (System.Reflection.FieldInfo field in fields)
            {
                // T is inferred as object because GetValue returns object, so the value's runtime
                // type still drives the nested copy. A failure on one field, such as an array type
                // or a class without a parameterless constructor, leaves that field at its
                // constructor value and the loop moves on.
                try { field.SetValue(retval, DeepCopyByReflect(field.GetValue(obj))); }
                catch { }
            }
            return (T)retval;
        }

        /// <summary>
        /// Static initialisers run in textual order, so this must stay above the folder fields
        /// built from it. Those fields copy the string at initialisation, so assigning a new value
        /// here later does not move them.
        /// </summary>
        public static string GAME_HOTKEY_PARENT_FOLDER = Constants.TG_TEMP_PATH + Path.DirectorySeparatorChar + "resource" + Path.DirectorySeparatorChar + "game";
        public static string GAME_OFFICIAL_HOTKEY_SAVED_FOLDER = GAME_HOTKEY_PARENT_FOLDER + Path.DirectorySeparatorChar + "official";
        public static string GAME_CUSTOM_HOTKEY_SAVED_FOLDER = GAME_HOTKEY_PARENT_FOLDER + Path.DirectorySeparatorChar + "user";
        public static string GAME_CLOUD_HOTKEY_SAVED_FOLDER = GAME_HOTKEY_PARENT_FOLDER + Path.DirectorySeparatorChar + "cloud";

        public static string GAME_DOWNLOAD_HOTKEY_SAVED_FOLDER = GAME_HOTKEY_PARENT_FOLDER + Path.DirectorySeparatorChar + "download";
        public static string GAME_SMART_HOTKEY_SAVED_FOLDER = GAME_HOTKEY_PARENT_FOLDER + Path.DirectorySeparatorChar + "smartkey";
        /// <summary>
        /// Same path as the smartkey folder with a trailing separator added, so a file name can be
        /// appended directly.
        /// </summary>
        public static string GAME_SYSTEM_IMAGES_SAVED_FOLDER = GAME_SMART_HOTKEY_SAVED_FOLDER + Path.DirectorySeparatorChar;

        /// <summary>
        /// The four numeric modes are 1 to 4. GAME_KEY_MODE is a string whose text repeats its own
        /// field name.
        /// </summary>
        public const int GAME_KEY_MODE_AUTO = 1;
        public const int GAME_KEY_MODE_DOWNLOAD = 2;
        public const int GAME_KEY_MODE_CLOUD = 3;
        public const int GAME_KEY_MODE_OFFICAL = 4;
        /// <summary>
        /// Static rather than const, so it can be changed at run time; it starts equal to
        /// GAME_KEY_MODE_AUTO, which is 1.
        /// </summary>
        public static int GAME_KEY_MODE_DEFAULT = GAME_KEY_MODE_AUTO;
        public static string GAME_KEY_MODE = "GAME_KEY_MODE";

        public static string GAME_KEY_STATUS_LOCAL_OR_DOWNLOAD_MODE = "GAME_KEY_STATUS_LOCAL_OR_DOWNLOAD_MODE";
        public static string USE_DOWNLOAD_KEY_FILE = "USE_DOWNLOAD_KEY_FILE";

        public static string USE_DOWNLOAD_KEY_FOLDER = "USE_DOWNLOAD_KEY_FOLDER";
        public static string USE_DOWNLOAD_KEY_FOLDER_DOWNLOAD = "download";
        public static string USE_DOWNLOAD_KEY_FOLDER_USER = "user";

        public static int GAME_KEY_SHARE_UPLOAD_IMAGE_SIZE = 200;
        public static int GAME_KEY_SHARE_UPLOAD_IMAGE_SPECIFY_WIDTH = 800;

        public static string GAME_SET_IMPORT_SMART_FILE_FLAG = "smartkey";
        public static string USER_CLOUD_USE_KEYFILE_NAME_PREFIX = "TG_CLOUD";




        public const int GAME_SET_TIP_TYPE_LOCAL = 1;
        public const int GAME_SET_TIP_TYPE_DOWNLOADED = 2;
        public const int GAME_SET_TIP_TYPE_CLOUD = 3;
        /// <summary>
        /// Fixed destination for the picture that RequestAdPic downloads; it sits directly in the
        /// parent hotkey folder, not in any of the subfolders.
        /// </summary>
        public static string KEY_AD_PIC_SAVED_FILE = GAME_HOTKEY_PARENT_FOLDER + Path.DirectorySeparatorChar + "TG_KEY_AD.png";

        /// <summary>
        /// RequestAdPic replaces this from its worker thread when the server reply has a link;
        /// until then it keeps its initial value.
        /// </summary>
        public static string KEY_AD_PIC_LINK = "";


        //我的共享当前提交的客户端code码
        public const int ERROR_CODE_SESSION_ID_FAILD = -3001;

        //线上返回的报错编码
        public const int ERROR_CODE_ONLINE_BACK_LIST = -3002;

        public const int ERROR_CODE_SCRIPT_SHARE_MAX = -3003;


        //解绑手机号，引导继续解绑
        public const int ERROR_CODE_UNBOUND_PHONE = -3004;

        public static string HOTKEY_FILE_SUFFIX = ".properties";
        public const int HOTKEY_SINGLE_UPDATE = 0;
        public const int HOTKEY_SINGLE_NO_UPDATE = 1003;
        public const int HOTKEY_MULTI_UPDATE = 1001;
        public const int HOTKEY_MULTI_NO_UPDATE = 1002;

        public const int HOTKEY_MODIFY_PRIVATE_TITLE_REPEAT = -2200;


        public static int HOTKEY_ADVANCE_OUT = 20;
        public static int INTERVAL = 5;

        public static int WINDOW_LIMIT_WIDTH = 350;

        /// <summary>
        /// These are System.Drawing colours, unlike the System.Windows.Media brushes below, which
        /// are separate types and cannot be used in each other's place.
        /// </summary>
        public static System.Drawing.Color CONFLICT_COLOR = System.Drawing.Color.Red;

        public static System.Drawing.Color SELECTED_BORDER = System.Drawing.Color.White;

        public static System.Drawing.Color DELETE_BORDER = System.Drawing.Color.Red;

        //框架公共常规色
        public static System.Windows.Media.Brush TCG_GAME_MEDIA_COLOR_GRAY = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 97, 106, 120));
        /// <summary>
        /// Each brush is one shared static instance, so a caller that changes a brush's Color
        /// changes it for every place that uses that field.
        /// </summary>
        public static System.Windows.Media.Brush TCG_GAME_MEDIA_COLOR_RED = new SolidColorBrush(System.Windows.Media.Colors.Red);
        public static System.Windows.Media.Brush TCG_GAME_MEDIA_COLOR_WHITE = new SolidColorBrush(System.Windows.Media.Colors.White);

        /// <summary>
        /// The first FromArgb argument is alpha. The unselected slide-attack fill uses 125 and the
        /// selected one uses 225, both over the same orange RGB.
        /// </summary>
        public static System.Windows.Media.Brush SLIDE_ATTACK_COLOR = new SolidColorBrush(System.Windows.Media.Color.FromArgb(125, 255, 92, 00));
        public static System.Windows.Media.Brush SLIDE_ATTACK_SELECT_COLOR = new SolidColorBrush(System.Windows.Media.Color.FromArgb(225, 255, 92, 00));
        public static System.Windows.Media.Brush GAME_HOT_KEY_SELETE_BY_WHITE_BACKGROUND_COLOR = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 137, 137, 137));
        /// <summary>
        /// Alpha 50 of 255 makes these red and black overlays roughly 20 percent opaque.
        /// </summary>
        public static System.Windows.Media.Brush TCG_GAME_MEDIA_COLOR_TRANSLUCENT_RED = new SolidColorBrush(System.Windows.Media.Color.FromArgb(50, 255, 0, 0));
        public static System.Windows.Media.Brush TCG_GAME_MEDIA_COLOR_TRANSLUCENT_BLACK = new SolidColorBrush(System.Windows.Media.Color.FromArgb(50, 00, 0, 0));

        public static System.Windows.Media.Brush TCG_GAME_MEDIA_COLOR_HOTKEY_BLUE = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 103, 123, 255));
        public static System.Windows.Media.Brush TCG_GAME_MEDIA_COLOR_HOTKEY_GREEN = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 124, 255, 103));
        public static System.Windows.Media.Brush GAME_HOT_KEY_SELETE_BY_GREEN_BACKGROUND_COLOR = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 111, 244, 103));

        public static System.Windows.Media.Brush TCG_GAME_MEDIA_COLOR_HOTKEY_WHITE_BLUE = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 103, 234, 255));
        public static System.Windows.Media.Brush GAME_HOT_KEY_SELETE_BY_WHITE_BLUE_BACKGROUND_COLOR = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 90, 223, 255));

        public static System.Windows.Media.Brush TCG_GAME_MEDIA_COLOR_HOTKEY_BLUE_HOVER = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 119, 145, 254));
        /// <summary>
        /// Alpha 127 of 255 gives the default key background black at about half opacity.
        /// </summary>
        public static System.Windows.Media.Brush GAME_HOT_KEY_DEFUALT_BACKGROUND_COLOR = new SolidColorBrush(System.Windows.Media.Color.FromArgb(127, 00, 0, 0));
        public static System.Windows.Media.Brush GAME_HOT_KEY_SELETE_BACKGROUND_COLOR = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 90, 112, 255));

        public static System.Windows.Media.Brush GAME_HOT_HEY_PINCH_ZOOM_COLOR = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 104, 00, 255));

        public static System.Windows.Media.Brush GAME_HOT_HEY_ROULETTE_SELECTION_COLOR = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 160, 85, 185));

        /// <summary>
        /// Each style name string repeats its own field name.
        /// </summary>
        public const string GAME_HOT_KEY_ONE_KEY_DEFUALT_STYLE = "GAME_HOT_KEY_ONE_KEY_DEFUALT_STYLE";
        public const string GAME_HOT_KEY_ONE_KEY_MOUSE_MIDDLE_STYLE = "GAME_HOT_KEY_ONE_KEY_MOUSE_MIDDLE_STYLE";
        public const string GAME_HOT_KEY_ONE_KEY_MOUSE_RIGHT_STYLE = "GAME_HOT_KEY_ONE_KEY_MOUSE_RIGHT_STYLE";
        public const string GAME_HOT_KEY_ONE_KEY_MOUSE_LEFT_STYLE = "GAME_HOT_KEY_ONE_KEY_MOUSE_LEFT_STYLE";

        public static int NATIVE_KEY_PRESSED = 0x100;//KeyDown  
        public static int NATIVE_KEY_RELEASED = 0x101;//KeyUp
        /// <summary>
        /// 0x104 and 0x105 are the Windows WM_SYSKEYDOWN and WM_SYSKEYUP message codes. Windows
        /// sends them instead of the plain key messages while Alt is held, or for F10.
        /// </summary>
        public static int NATIVE_KEY_SPECIAL_PRESSED = 0x104;
        public static int NATIVE_KEY_SPECIAL_RELEASED = 0x105;

        /// <summary>
        /// Windows virtual-key codes: 0x12 is Alt, 45 Insert, 46 Delete, 13 Enter. Only the Alt
        /// code is const, so it alone can be used as a switch case label.
        /// </summary>
        public const int NATIVE_KEY_SPECIAL_VK_LALT = 0x12;
        public static int NATIVE_KEY_SPECIAL_VK_INSERT = 45;
        public static int NATIVE_KEY_SPECIAL_VK_DELETE = 46;
        public static int NATIVE_KEY_SPECIAL_VK_ENTER = 13;

        /// <summary>
        /// Ends with a separator so a file name can be appended directly.
        /// </summary>
        public static string TG_IMAGES_PATH = Constants.TG_IMAGES_NAME + Path.DirectorySeparatorChar;


        public const string APPKEYSCRIPTVERSION = "appKeyScriptVersion";

        public static string ORIENTATION_FIELD = "ORIENTATION";

        /// <summary>
        /// Each no-data variant repeats its base digit: 1 becomes 11, 2 becomes 22, 3 becomes 33.
        /// The private type adds more repetitions, 333 and 3333.
        /// </summary>
        public const int HOTKEY_TYPE_OFFICIAL = 1;
        public const int HOTKEY_TYPE_OFFICIAL_NO_DATA = 11;
        public const int HOTKEY_TYPE_LOCAL = 2;
        public const int HOTKEY_TYPE_LOCAL_NO_DATA = 22;
        public const int HOTKEY_TYPE_PRIVATE = 3;
        public const int HOTKEY_TYPE_PRIVATE_NO_DATA = 33;
        public const int HOTKEY_TYPE_PRIVATE_NO_LOGIN = 333;
        public const int HOTKEY_TYPE_PRIVATE_NO_VIP = 3333;
        public const int HOTKEY_TYPE_NO_NETWORK = -99;
        public const int HOTKEY_TYPE_LOADING = -999;

        public const string HOTKEY_PANEL_SIZE = "HOTKEY_PANEL_SIZE";

        public const string RESOLUTION = "RESOLUTION";

        public const string MOUSEAIM_BACK_MODE = "MOUSEAIM_BACK_MODE";

        public const string MOUSEAIM_KEYBOARD_RESET = "MOUSEAIM_KEYBOARD_RESET";

        /// <summary>
        /// Each *_DEFAULT boolean in this run pairs with the string declared just above it, whose
        /// text repeats its own field name.
        /// </summary>
        public static bool MOUSEAIM_KEYBOARD_RESET_DEFAULT = true;
        public const string AIM_STATIC_RESETAIM = "AIM_STATIC_RESETAIM";

        public static bool AIM_STATIC_RESETAIM_DEFAULT = true;

        public const string AIM_GUN_PRESS_LR_RANDOM = "AIM_GUN_PRESS_LR_RANDOM";

        public static bool AIM_GUN_PRESS_LR_RANDOM_DEFAULT = false;

        public const string HOTKEY_SLIDE_RANDOM = "HOTKEY_SLIDE_RANDOM";

        public static bool HOTKEY_SLIDE_RANDOM_DEFAULT = false;

        public const string HOTKEY_JITTER_RANDOM = "HOTKEY_JITTER_RANDOM";

        public static bool HOTKEY_JITTER_RANDOM_DEFAULT = false;


        /// <summary>
        /// Must stay equal to SEPARATOR_CHAR; the SPECIAL_* strings below end with this same
        /// character.
        /// </summary>
        public static string SEPARATOR = "&";

        public static char SEPARATOR_CHAR = '&';
        public static string COMBINATION_SYMBOL = "+";


        /// <summary>
        /// 写脚本是拼接特殊键时用的临时拼接符
        /// </summary>
        public static string TEMPKEY = "_TEMP";

        /**
         * 瞄准替换标记
         */
        public static string FLAGFORAIM = "SIGMA_AIM";

        /**
         * 开火替换标记
         */
        public static string FLAGFORFIRE = "SIGMA_FIRE";


        /// <summary>
        /// Single-letter key names for the four movement directions, with X for
        /// RIGHT_MOUSE_WLAK_STOP.
        /// </summary>
        public static string DIRECTION_LEFT = "A";
        public static string DIRECTION_RIGHT = "D";
        public static string DIRECTION_TOP = "W";
        public static string DIRECTION_BOTTOM = "S";
        public static string RIGHT_MOUSE_WLAK_STOP = "X";


        public static string SIDE_PERSPECTIVE_LEFT = "←";
        public static string SIDE_PERSPECTIVE_RIGHT = "→";
        public static string SIDE_PERSPECTIVE_UP = "↑";
        public static string SIDE_PERSPECTIVE_DOWN = "↓";


        /// <summary>
        /// Each is a decimal Windows virtual-key code followed by the &amp; separator: 18 Alt, 9
        /// Tab, 77 the M key, 16 Shift. SPECIAL_SHIFT_EX keeps the trailing &amp; but puts a word
        /// in place of the number.
        /// </summary>
        public const string SPECIAL_ALT = "18&";

        public const string SPECIAL_TAB = "9&";

        public const string SPECIAL_M = "77&";

        public const string SPECIAL_SHIFT = "16&";

        public const string SPECIAL_SHIFT_EX = "ShiftHandle&";

        /// <summary>
        /// Values are written out from 0 to 6 without gaps.
        /// </summary>
        public enum SmartSkillModeEnum
        {
            _DEFUALT = 0,
            _FAST = 1,
            _SWITCH = 2,

            _DFS_CTL_WASD = 3,
            _WASD_CTL_DFS = 4,

            _CLICK = 5,
            _CLICK_CTL_WASD = 6,
        }

        /// <summary>
        /// IN 仅按下时跳跃，工作于所有的视角压枪
        /// OUT 仅松开时跳跃，工作于所有的视角压枪
        /// IGNORE 镜头压枪期间不接受后台镜头锁
        /// false false 压枪期间不跳跃
        /// true true 压枪期间跳跃
        /// </summary>
        public static bool BOUNDARYPOINTERBACK_DEFAULT = false;

        /// <summary>
        /// Defaults for the keys declared below, from MOUSEAIM_CUT_IN_OUT to SINGLE_POINT_FIREAIM;
        /// each of those key strings repeats its field name.
        /// </summary>
        public static bool MOUSEAIM_CUT_IN_OUT_DEFAULT = true;
        public static bool MOUSEAIM_CUT_IN_OUT_M_DEFAULT = true;
        public static bool MOUSEAIM_CUT_IN_OUT_TAB_DEFAULT = true;
        public static bool SPECIAL_DEVICE_STUCK_POINT_DEFAULT = false;
        public static bool MOUSEAIM_DPAD_RESET_DEFAULT = true;
        public static bool SINGLE_POINT_FIREAIM_DEFAULT = false;

        /**
         * 	MOUSEAIM_CUT_IN_OUT标识 ESC联锁 ALT 才可以不配置
         */
        public const string MOUSEAIM_CUT_IN_OUT = "MOUSEAIM_CUT_IN_OUT";
        /**
         * 	MOUSEAIM_CUT_IN_OUT标识 M联锁	SHIFT 可以不配置
         */
        public const string MOUSEAIM_CUT_IN_OUT_M = "MOUSEAIM_CUT_IN_OUT_M";

        /**
         * 	MOUSEAIM_CUT_IN_OUT标识 TAB联锁 M 可以不配置
         */
        public const string MOUSEAIM_CUT_IN_OUT_TAB = "MOUSEAIM_CUT_IN_OUT_TAB";

        /**
         * 	SPECIAL_DEVICE_STUCK_POINT标识 特殊设备卡mousemove 硬件不支持  Direct Input方式连续鼠标相对位移。图吧游戏是一个例子
         */
        public const string SPECIAL_DEVICE_STUCK_POINT = "SPECIAL_DEVICE_STUCK_POINT";


        /**
             * Dpad 视角重置 绝对视角重置 丢失视角重置
             */
        public const string MOUSEAIM_DPAD_RESET = "MOUSEAIM_DPAD_RESET";

        /**
         * 	单次瞄准																标识
         */
        public const string SINGLE_POINT_FIREAIM = "SINGLE_POINT_FIREAIM";


        /// <summary>
        /// 方向
        /// </summary>
        public const string DIRECTION_MODE = "DIRECTION_MODE";
        public static bool DIRECTION_MODE_DEFAULT = true;

        /// <summary>
        /// 反方向摇键是否关联shift
        /// </summary>
        public const string DIRECTION_ROCK_MODE_BIND_SHIFT = "DIRECTION_ROCK_MODE_BIND_SHIFT";
        public static bool DIRECTION_ROCK_MODE_BIND_SHIFT_DEFAULT = false;

        /// <summary>
        /// walk or run
        /// </summary>
        public const string DIRECTION_ROCK_MODE_WLAK_RUN_MODE = "DIRECTION_ROCK_MODE_WLAK_RUN_MODE";
        public static string DIRECTION_ROCK_MODE_WLAK_RUN_MODE_DEFAULT = string.Empty;

        /// <summary>
        /// walk or run
        /// </summary>
        public const string DIRECTION_ROCK_MODE_WLAK_RUN_SELECTED = "DIRECTION_ROCK_MODE_WLAK_RUN_SELECTED";
        public static int DIRECTION_ROCK_MODE_WLAK_RUN_SELECTED_DEFAULT = 0;

        /// <summary>
        /// 鼠标右键滑延迟控制随机化 灵敏度系数
        /// </summary>
        public const string GAME_CONTROL_RANDOM_THRESHOLD = "GAME_CONTROL_RANDOM_THRESHOLD";
        /// <summary>
        /// Two separate statics that both start at 20, so reassigning one at run time leaves the
        /// other unchanged.
        /// </summary>
        public static int GAME_CONTROL_RANDOM_THRESHOLD_DEFAULT_S = 20;
        public static int GAME_CONTROL_RANDOM_THRESHOLD_DEFAULT = 20;

        /// <summary>
        /// 游戏按键 提示
        /// </summary>
        public const string GAME_HOT_KEY_RANDOM_SET_TIP_FLAG = "GAME_HOT_KEY_RANDOM_SET_TIP_FLAG";

        /// <summary>
        /// 
        /// //MOBA 鼠标矫正，右键 瞄准无死角
        /// </summary>
        public const string GAME_CONTROL_MOBA_MOUSE_CORRECT_PARAMETERS = "GAME_CONTROL_MOBA_MOUSE_CORRECT_PARAMETERS";
        public static int GAME_CONTROL_MOBA_MOUSE_CORRECT_PARAMETERS_DEFAULT = 17;

        /**
         * 设置“回到重心”的参数
         */
        public const string GAME_CONTROL_MOBA_CENTER_POINT_PARAMETERS = "GAME_CONTROL_MOBA_CENTER_POINT_PARAMETERS";
        /// <summary>
        /// No default of its own is declared for this _LR key.
        /// </summary>
        public const string GAME_CONTROL_MOBA_CENTER_POINT_PARAMETERS_LR = "GAME_CONTROL_MOBA_CENTER_POINT_PARAMETERS_LR";
        public static int GAME_CONTROL_MOBA_CENTER_POINT_PARAMETERS_DEFAULT = 60;

        /// <summary>
        /// 鼠标右键滑的惯性
        /// </summary>
        public static int MOUSER_RIGHT_MOVE_INERTIA_DEFAULT = 42;

        /// <summary>
        /// The default for this key is HOT_KEY_SYNC_VAL_DEFUALT below, 50.
        /// </summary>
        public const string HOT_KEY_SYNC_VAL = "HOT_KEY_SYNC_VAL";

        public static int HOT_KEY_SYNC_VAL_DEFUALT = 50;

        public static string SCRIPT_CURRENT_USE_SUFFIX = "";
        public static string SCRIPT_NEW_SUFFIX = "_newsg";
        public static string SCRIPT_OFFICIAL_SUFFIX = "";
        public static string SCRIPT_OFFICIAL_GROUP_SEPARATOR = "_officialhb_";


        public static string SCRIPT_OFFICIAL_ACTIVE = "_official_active";
        public static string SCRIPT_PRIVATE_ACTIVE = "_private_active";



        public const string GAME_HOT_KEY_SMART_CAST_GLOBAL_PARM_FLAG = "GAME_HOT_KEY_SMART_CAST_GLOBAL_PARM_FLAG";



        /// <summary>
        /// Most strings from here to VIRAIM match the name of a ToolboxType member, so calling
        /// ToString on that member gives the same text. SLIDE_ATTACK and the PINCH_ZOOM and
        /// ROULETTE_SELECTION texts have no matching member.
        /// </summary>
        public const string AIM_X = "AIM_X";

        public const string AIM_Y = "AIM_Y";
        public const string ROTATETYPE = "ROTATETYPE";

        public const string BOUNDARYPOINTERBACK = "BOUNDARYPOINTERBACK";

        public const string AREARANGE = "AREARANGE";

        public const string MACRO = "MACRO";

        public const string CONTINUOUS_CLICK = "CONTINUOUS_CLICK";

        public const string CUSTOM_SLIDE = "CUSTOM_SLIDE";

        public const string SMART_CASTING = "SMART_CASTING";

        public const string CANCEL_SMART_CASTING = "CANCEL_SMART_CASTING";

        public const string DIRECTION = "DIRECTION";

        public const string SLIDE = "SLIDE";

        public const string SLIDE_ATTACK = "SLIDE_ATTACK";

        public const string SLIDE_PERSPECTIVEL = "SLIDE_PERSPECTIVEL";

        public const string DEFAULT = "DEFAULT";

        public const string AIM = "AIM";

        public const string VIEWING_ANGLE = "VIEWING_ANGLE";

        public const string RIGHT_MOUSE_CLICK_MOVE = "RIGHT_MOUSE_CLICK_MOVE";
        public const string MOUSE_INCREMENTAL = "MOUSE_INCREMENTAL";

        /// <summary>
        /// The field names carry a GAME_HOTKEY_ prefix that the text lacks.
        /// </summary>
        public const string GAME_HOTKEY_PINCH_ZOOM = "PINCH_ZOOM";
        public const string GAME_HOTKEY_ROULETTE_SELECTION = "ROULETTE_SELECTION";

        public const string FIRE = "FIRE";

        public const string VIRAIM = "VIRAIM";

        /// <summary>
        /// The text is ID, not the field name; the other SCRIPT_* keys here repeat their field
        /// names.
        /// </summary>
        public const string SCRIPT_ID = "ID";
        public const string SCRIPT_DESCRIPTION = "SCRIPT_DESCRIPTION";
        public const string SCRIPT_EXPLAIN = "SCRIPT_EXPLAIN";
        /**
         * 图片标识
         */
        public const string SCRIPT_IMAGE = "SCRIPT_IMAGE";


        public const string SCRIPT_V = "SCRIPT_V";


        public const string MOUSE_WHEEL_DOWN_POINTS = "MOUSE_WHEEL_DOWN_POINTS";

        public const string MOUSE_WHEEL_UP_POINTS = "MOUSE_WHEEL_UP_POINTS";


        /// <summary>
        /// The valid range is 0 to 9, and the invalid marker -1 lies outside it, so it can never be
        /// mistaken for a valid digit.
        /// </summary>
        public static int FLAG_FOR_NUMBER = 0;
        public static int FLAG_FOR_NUMBER_MAX = 9;
        public static int FLAG_FOR_NUMBER_INVALID = -1;

        /// <summary>
        /// Each virtual code starts with #. The pinch-zoom and roulette codes use mixed case, so
        /// ordinal comparisons must match that case exactly.
        /// </summary>
        public static string VIRTUAL_CODE_DEFAULT = "#default";

        public static string VIRTUAL_CODE_CONTINUOUS_CLICK = "#contclick";

        public static string VIRTUAL_CODE_STUCK_POINT = "#stuck";

        public static string VIRTUAL_CODE_SMART_POINT = "#smart";

        public static string VIRTUAL_CODE_DIRECTION = "#direction";

        public static string VIRTUAL_CODE_DIRECTION_TWO = "#directiontwo";

        public static string VIRTUAL_CODE_SLIDE = "#slide";

        public static string VIRTUAL_CODE_SLIDE_ATTACK = "#slideattack";

        public static string VIRTUAL_CODE_FIRE = "#fire";

        public static string VIRTUAL_CODE_SHOT_ONE = "#shotone";

        public static string VIRTUAL_CODE_SHOT_TWO = "#shottwo";

        public static string VIRTUAL_CODE_SLIDE_PERSPECTIVEL = "#slideperspective";

        public static string VIRTUAL_CODE_WHEEL = "#wheel";

        public static string VIRTUAL_CODE_SMART_CASTING = "#casting";

        public static string VIRTUAL_CODE_MOUSE_CLICK_MOVE = "#clickmove";

        public static string VIRTUAL_CODE_MOUSE_INCREMENTAL_ONE = "#mouseincrementalone";
        public static string VIRTUAL_CODE_MOUSE_INCREMENTAL_TWO = "#mouseincrementaltwo";

        public static string VIRTUAL_CODE_PINCKZOOM_ONE = "#PinckZoomOne";
        public static string VIRTUAL_CODE_PINCKZOOM_TWO = "#PinckZoomTwo";

        public static string VIRTUAL_CODE_ROULETTE_SELECTION = "#RouletteSelection";

        //单点压枪
        public const int MOUSEAIM_BACK_MODE_0 = 0;
        //视角压枪
        public const int MOUSEAIM_BACK_MODE_1 = 1;
        //方向键视角压枪
        public const int MOUSEAIM_BACK_MODE_2 = 2;
        //瞄准压枪
        public const int MOUSEAIM_BACK_MODE_3 = 3;

        public const int MOUSEAIM_BACK_MODE_99 = 99;

        /// <summary>
        /// Starts at mode 0 and, being static rather than const, can be reassigned at run time.
        /// </summary>
        public static int MOUSEAIM_BACK_MODE_DEFAULT = MOUSEAIM_BACK_MODE_0;

        public static int HOTKEY_SEND_DELAY = 20;

        public static int MOUSE_LIMIT_MOVE_PADDING = 50;


        /// <summary>
        /// The X and Y intervals each range from 1 to 30, and both current values start at 25,
        /// inside that range.
        /// </summary>
        public static int MOUSE_MOVE_INTERVAL_X_MAX = 30;


        public static int MOUSE_MOVE_INTERVAL_X_MIN = 1;

        public static int MOUSE_MOVE_INTERVAL_Y_MAX = 30;

        public static int MOUSE_MOVE_INTERVAL_Y_MIN = 1;

        public static int MOUSE_MOVE_INTERVAL_X = 25;

        public static int MOUSE_MOVE_INTERVAL_Y = 25;

        /// <summary>
        /// The click speed ranges from 1 to 10, and its default of 5 lies inside that range.
        /// </summary>
        public static int HOTKEY_CONTINUOUS_CLICK_SPEED_MAX = 10;

        public static int HOTKEY_CONTINUOUS_CLICK_SPEED_MIN = 1;

        public static int HOTKEY_CONTINUOUS_CLICK_SPEED = 5;

        /// <summary>
        /// The default 350 lies inside the 200 to 540 range defined by the next two fields.
        /// </summary>
        public static int SMART_CASTING_RANGE_VAL_DEFAULT = 350;
        public static int SMART_CASTING_RANGE_VAL_MIN = 200;
        public static int SMART_CASTING_RANGE_VAL_MAX = 540;


        /// <summary>
        /// 宏教程
        /// </summary>
        public static string MACRO_COURSE_URL = "http://www.keymap-help.example{0}/evlazo/help/?u=09";

        /// <summary>
        /// 按键教程
        /// </summary>
        public static string SMART_KEY_COURSE_URL = "http://www.keymap-help.example{0}/evlazo/help/index.php?u=10";

        public const string MACRO_SHOW_OR_HIDE_COMMAND_TEXT = "MACRO_SHOW_OR_HIDE_COMMAND_TEXT";//是否启动宏的时候显示脚本指令文本

        public static bool MACRO_SHOW_OR_HIDE_COMMAND_TEXT_DEFUALT = true;//是否启动宏的时候显示脚本指令文本默认值


        public static string IS_GAMEHOTKEY_HELP_TIP = "IS_GAMEHOTKEY_HELP_TIP";
        public static string DIALOG_GAMEHOTKEY_ALPHA = "DIALOG_GAMEHOTKEY_ALPHA";
        public static string FIRST_MOUSE_ACCELEATION_STATU = "FIRST_MOUSE_ACCELEATION_STATU";


        public static string MOUSE_SPEED_MODE_FLAG = "MOUSE_SPEED_MODE_FLAG";
        public const string MOUSE_SPEED_MODE_FLAG_DEFUALT = "DEFUALT_MODE";
        public const string MOUSE_SPEED_MODE_FLAG_SIMULATOR = "SIMULATOR_MODE";
        public const string MOUSE_SPEED_MODE_FLAG_COMPATIBLE = "COMPATIBLE_MODE";
        public const string MOUSE_SPEED_MODE_FLAG_ORIGINAL = "ORIGINAL_MODE";

        /// <summary>
        /// 按键地图透明度
        /// </summary>
        public static int GAME_ALPHA_DEFAULT = 40;


        /// <summary>
        /// 方向摇
        /// </summary>
        public const string DIRECTION_ROCK_MODE_VAL = "DIRECTION_ROCK_MODE_VAL";

        /// <summary>
        /// Twelve direction names: four single directions and eight two-word ones. UP_RIGHT and
        /// RIGHT_UP are distinct strings, so the word order matters.
        /// </summary>
        public const string DIRECTION_ROCK_UP = "DIRECTION_ROCK_UP";

        public const string DIRECTION_ROCK_DOWN = "DIRECTION_ROCK_DOWN";

        public const string DIRECTION_ROCK_LEFT = "DIRECTION_ROCK_LEFT";

        public const string DIRECTION_ROCK_RIGHT = "DIRECTION_ROCK_RIGHT";

        public const string DIRECTION_ROCK_UP_RIGHT = "DIRECTION_ROCK_UP_RIGHT";

        public const string DIRECTION_ROCK_UP_LEFT = "DIRECTION_ROCK_UP_LEFT";

        public const string DIRECTION_ROCK_RIGHT_UP = "DIRECTION_ROCK_RIGHT_UP";

        public const string DIRECTION_ROCK_RIGHT_DOWN = "DIRECTION_ROCK_RIGHT_DOWN";

        public const string DIRECTION_ROCK_LEFT_UP = "DIRECTION_ROCK_LEFT_UP";

        public const string DIRECTION_ROCK_LEFT_DOWN = "DIRECTION_ROCK_LEFT_DOWN";

        public const string DIRECTION_ROCK_DOWN_RIGHT = "DIRECTION_ROCK_DOWN_RIGHT";

        public const string DIRECTION_ROCK_DOWN_LEFT = "DIRECTION_ROCK_DOWN_LEFT";

        /// <summary>
        /// The value ranges from 1 to 10, and the default 5 lies inside it.
        /// </summary>
        public static int DIRECTION_ROCK_MODE_VAL_MAX = 10;
        public static int DIRECTION_ROCK_MODE_VAL_MIN = 1;
        public static int DIRECTION_ROCK_MODE_DEFAULT = 5;//默认值


        /// <summary>
        ///旁视值
        /// </summary>
        public const string SIDE_PERSPECTIVEL_SENSITIVITY = "SIDE_PERSPECTIVEL_SENSITIVITY";
        /// <summary>
        /// The value ranges from 1 to 30, and the default 5 lies inside it.
        /// </summary>
        public static int SIDE_PERSPECTIVE_VAL_MAX = 30;
        public static int SIDE_PERSPECTIVE_VAL_MIN = 1;
        public static int SIDE_PERSPECTIVE_DEFAULT = 5;//默认值


        /// <summary>
        /// 鼠标设备延迟/灵敏度
        /// </summary>
        public static float MOUSE_SPEED_REDUCED_VALUE = 1.5F;


        /// <summary>
        /// The scale ranges from 1 to 11, and its default sits at the minimum, 1.
        /// </summary>
        public static int SMART_CASTING_RANGE_VAL_SCALE_MAX = 11;
        public static int SMART_CASTING_RANGE_VAL_SCALE_MIN = 1;

        public static int SMART_CASTING_RANGE_VAL_SCALE_DEFAULT = 1;
        public static bool SMART_CASTING_RANGE_SWITCH_DEFAULT = false;



        //touch统一模式 start
        /// <summary>
        /// 启用智能uid视角模式矫正模式
        /// </summary>
        public const string SMART_CASTING_HAND_MODE = "SMART_CASTING_HAND_MODE";
        /// <summary>
        /// 自动脚本执行模式
        /// </summary>
        public const string SMART_CASTING_ATUO_MODE = "SMART_CASTING_ATUO_MODE";
        /// <summary>
        /// 启用蓝点为痛点现象
        /// 采用两个精灵离散处理技术
        /// 蓝点本身作为一个标点，一直停留，并且不参与视角运动。
        /// 整体MOUSEMOVE是一次性的。没有任何执行时间。
        /// 用两个技术赢得了命中率和体验。
        /// </summary>
        public const string SMART_CASTING_CLICK_PRESS_MODE = "SMART_CASTING_CLICK_PRESS_MODE";

        /// <summary>
        /// 启用常规点击uid回归视角模式
        /// </summary>
        public const string SMART_CASTING_NORMOL_CLICK_MODE = "SMART_CASTING_NORMOL_CLICK_MODE";
        /// <summary>
        /// 启动技能控制wasd模式
        /// </summary>
        public const string SMART_CASTING_SKILL_CONTROL_WASD_MODE = "SMART_CASTING_SKILL_CONTROL_WASD_MODE";

        /// <summary>
        /// 启动强制点击控制wasd模式
        /// </summary>
        public const string SMART_CASTING_CLICK_CONTROL_WASD_MODE = "SMART_CASTING_CLICK_CONTROL_WASD_MODE";

        /// <summary>
        /// 启动wasd控制技能模式
        /// </summary>
        public const string SMART_CASTING_WASD_CONTROL_SKILL_MODE = "SMART_CASTING_WASD_CONTROL_SKILL_MODE";

        /// <summary>
        /// 启动滑动转鼠标模式
        /// </summary>
        public const string SMART_CASTING_SLIDE_TO_MOUSE_MODE = "SMART_CASTING_SLIDE_TO_MOUSE_MODE";

        /// <summary>
        /// 默认模式
        /// </summary>
        public const string SMART_CASTING_DEFUALT_MODE = "SMART_CASTING_DEFUALT_MODE";

        //touch统一模式 end




        /// <summary>
        /// 是否弹出智能按键（自动按键->全部按键）提示弹窗的标记
        /// </summary>
        public const string SMART_TIP_FOR_CHANGE_HOT_KEY_AUTO_TO_ALL = "SMART_TIP_FOR_CHANGE_HOT_KEY_AUTO_TO_ALL";
        /// <summary>
        /// 是否弹出智能按键（改变游戏分辨率为720P:小号正常）提示弹窗的标记
        /// </summary>
        public const string SMART_TIP_FOR_CHANGE_SETTING_RELUTION_TO_720P = "SMART_TIP_FOR_CHANGE_SETTING_RELUTION_TO_720P";
        /// <summary>
        /// 是否弹出智能按键（开启悬浮窗按键）弹窗的标记
        /// </summary>
        public const string SMART_TIP_FOR_OPEN_FLOAT_WINDOW_PERMISSIONS = "SMART_TIP_FOR_OPEN_FLOAT_WINDOW_PERMISSIONS";

        /// <summary>
        /// 是否提示开启浏览器无硬件加速功能提示弹窗的标记
        /// </summary>
        public const string SMART_TIP_FOR_DISABLE_HW_ACCELERATION = "SMART_TIP_FOR_DISABLE_HW_ACCELERATION";

        public const string SMART_TIP_FOR_APP_VERSISON = "SMART_TIP_FOR_APP_VERSISON";

        //--------------自定义按键参数-start
        /// <summary>
        /// 滚轮向上按键
        /// </summary>
        public static int CUSTOM_MOUSE_CODE_WHEEL_UP = -123;
        /// <summary>
        /// 滚轮向下按键
        /// </summary>
        public static int CUSTOM_MOUSE_CODE_WHEEL_DOWN = -234;

        /// <summary>
        /// 左键
        /// </summary>
        public static int CUSTOM_MOUSE_CODE_LEFT = -111;
        /// <summary>
        /// 中间键
        /// </summary>
        public static int CUSTOM_MOUSE_CODE_MIDDLE = -222;
        /// <summary>
        /// 右键
        /// </summary>
        public static int CUSTOM_MOUSE_CODE_RIGHT = -333;


        /// <summary>
        /// 侧键1
        /// </summary>
        public static int CUSTOM_MOUSE_SIDE_CODE_4 = -334;
        /// <summary>
        /// 侧键2
        /// </summary>
        public static int CUSTOM_MOUSE_SIDE_CODE_5 = -335;

        /// <summary>
        /// 侧键3
        /// </summary>
        public static int CUSTOM_MOUSE_SIDE_CODE_6 = -336;

        /// <summary>
        /// 侧键4
        /// </summary>
        public static int CUSTOM_MOUSE_SIDE_CODE_7 = -337;

        /// <summary>
        /// 侧键5
        /// </summary>
        public static int CUSTOM_MOUSE_SIDE_CODE_8 = -338;

        /// <summary>
        /// 侧键6
        /// </summary>
        public static int CUSTOM_MOUSE_SIDE_CODE_9 = -339;

        /// <summary>
        /// 侧键7
        /// </summary>
        public static int CUSTOM_MOUSE_SIDE_CODE_10 = -340;

        /// <summary>
        /// 侧键8
        /// </summary>
        public static int CUSTOM_MOUSE_SIDE_CODE_11 = -341;

        /// <summary>
        /// 侧键9
        /// </summary>
        public static int CUSTOM_MOUSE_SIDE_CODE_12 = -342;

        /// <summary>
        /// 侧键10
        /// </summary>
        public static int CUSTOM_MOUSE_SIDE_CODE_13 = -343;

        /// <summary>
        /// 侧键11
        /// </summary>
        public static int CUSTOM_MOUSE_SIDE_CODE_14 = -344;

        /// <summary>
        /// 侧键12
        /// </summary>
        public static int CUSTOM_MOUSE_SIDE_CODE_15 = -345;


        /// <summary>
        /// XButton3 to XButton12 take consecutive values from 0x0005 to 0x000E, one apart.
        /// </summary>
        public static int XButton3 = 0x0005;

        public static int XButton4 = 0x0006;

        public static int XButton5 = 0x0007;

        public static int XButton6 = 0x0008;

        public static int XButton7 = 0x0009;

        public static int XButton8 = 0x000A;

        public static int XButton9 = 0x000B;

        public static int XButton10 = 0x000C;

        public static int XButton11 = 0x000D;

        public static int XButton12 = 0x000E;

        /// <summary>
        /// 开启智能按键功能设置项
        /// </summary>
        public static bool OPEN_SMART_FUNC_DEFAULT = false;
        /// <summary>
        /// The stored key text is OPEN_SMART_FUNC, without the _SAVE_VALUE part of the field name.
        /// </summary>
        public static string OPEN_SMART_FUNC_SAVE_VALUE = "OPEN_SMART_FUNC";


        /// <summary>
        /// Label N pairs with side code N+3, so Side1 goes with CUSTOM_MOUSE_SIDE_CODE_4 (-334) and
        /// Side12 with CUSTOM_MOUSE_SIDE_CODE_15 (-345).
        /// </summary>
        public static string MOUSE_SIDE_CODE_4_LABEL = "Side1";

        public static string MOUSE_SIDE_CODE_5_LABEL = "Side2";

        public static string MOUSE_SIDE_CODE_6_LABEL = "Side3";
        public static string MOUSE_SIDE_CODE_7_LABEL = "Side4";
        public static string MOUSE_SIDE_CODE_8_LABEL = "Side5";

        public static string MOUSE_SIDE_CODE_9_LABEL = "Side6";
        public static string MOUSE_SIDE_CODE_10_LABEL = "Side7";
        public static string MOUSE_SIDE_CODE_11_LABEL = "Side8";
        public static string MOUSE_SIDE_CODE_12_LABEL = "Side9";
        public static string MOUSE_SIDE_CODE_13_LABEL = "Side10";
        public static string MOUSE_SIDE_CODE_14_LABEL = "Side11";
        public static string MOUSE_SIDE_CODE_15_LABEL = "Side12";

        /// <summary>
        /// Takes CUSTOM_MOUSE_CODE_RIGHT, -333, because that field is declared earlier. Moving this
        /// line above it would leave the value 0, since static initialisers run in textual order.
        /// </summary>
        public static int AIM_HOTKEY_DEFAULT_CODE = CUSTOM_MOUSE_CODE_RIGHT;


        public static string GAME_HOTKEY_DOWNLOAD_SUCCESS_GUIDE_STATE = "GAME_HOTKEY_DOWNLOAD_SUCCESS_GUIDE_STATE";
        //--------------自定义按键参数-end

        public static int SwitchImageToMobileLocation(int mobileSize, int imageSize, int point)
        {
            // Scales a coordinate from image space to device space as round(mobileSize × point /
            // imageSize) in decimal, so nothing is lost before the final rounding. Example:
            // mobileSize 1920, imageSize 800 and point 333 give 639360 / 800 = 799.2, returned as
            // 799.
            decimal mobileValue = Convert.ToDecimal(mobileSize);
            decimal pointValue = Convert.ToDecimal(point);
            decimal imageValue = Convert.ToDecimal(imageSize);
            // The product of two whole numbers is already whole, so this rounding leaves it
            // unchanged; for int inputs the product always fits in a decimal.
            decimal scaled = Math.Round(mobileValue * pointValue);
            // Math.Round on decimal rounds halves to even. With mobileSize 3 and imageSize 2,
            // point 3 gives 4.5, returned as 4, while point 5 gives 7.5, returned as 8. An
            // imageSize of 0 throws DivideByZeroException.
            return (int)Math.Round(scaled / imageValue);
        }

        public static void RequestAdPic(ConnectManagerWindow wnd)
        {
            Thread td = new Thread(new ThreadStart(() =>
            {
                try
                {
                    string languageStr = LanguageUtil.getCurrentLanguage();
                    // Builds the JSON body by string concatenation; International is written in
                    // lower case as true or false.
                    string param = "{\"deviceId\":\"" + AppCenterConstant.getDeviceId() + "\", \"version\":\"" + AppCenterConstant.getTGVersion() + "\", \"language\":\"" + languageStr + "\", \"international\":\"" + Constants.International.ToString().ToLower() + "\", \"productId\":\"" + AppCenterConstant.getProductId() + "\"}";

                    // Any exception from the post reaches the outermost catch and is logged there.
                    string resultStr = HttpHelper.HttpPost(AppCenterConstant.tgKeymapAdImageUrl, param, Constants.TG_HTTP_GET_TIMEOUT);

                    Log.UserDebug("", typeof(GameHotkeyConstant).Name, "", "RequestAdPic - Response the reslutStr=" + resultStr + "   param=" + param);

                    if (!StringHelper.IsNullOrEmpty(resultStr) && !"null".Equals(resultStr))
                    {
                        try
                        {
                            // The cast assumes the body is a JSON object; an array or a bare value
                            // makes it throw, and the catch below logs that as a request
                            // exception.
                            JObject json = (JObject)JsonConvert.DeserializeObject(resultStr);
                            if (!StringHelper.IsNullOrEmpty(json))
                            {
                                // Only status 0 counts as success. The value is compared as text,
                                // so both a numeric 0 and the string "0" pass.
                                if (json.ContainsKey("status") && json.GetValue("status").ToString().Equals("0"))
                                {

                                    Log.UserDebug("", typeof(GameHotkeyConstant).Name, "", "RequestAdPic request - success.");


                                    try
                                    {
                                        object resultObj = json["result"];
                                        // A missing result or an empty JSON array ends the thread
                                        // here, so the trailing warning is not logged in this
                                        // case.
                                        if (StringHelper.IsNullOrEmpty(resultObj) || resultObj.ToString().Trim().Equals("[]"))
                                        {
                                            Log.UserInfo("", typeof(GameHotkeyConstant).Name, "", "RequestAdPic request - no data.");
                                            return;
                                        }

                                        // FromObject throws on a result that is an array or a
                                        // plain value, and the inner catch logs that.
                                        JObject dataResult = JObject.FromObject(resultObj);
                                        if (!StringHelper.IsNullOrEmpty(dataResult))
                                        {
                                            if (dataResult.ContainsKey("link"))
                                            {

                                                // Written from the worker thread without locking;
                                                // readers on other threads may still see the old
                                                // value until this runs.
                                                KEY_AD_PIC_LINK = dataResult["link"].ToString();
                                            }
                                            if (dataResult.ContainsKey("adpic"))
                                            {
                                                // The link and the picture are handled
                                                // independently, so a reply may set one without the
                                                // other.
                                                ImageHelper.SavePhotoFromUrl(KEY_AD_PIC_SAVED_FILE, dataResult["adpic"].ToString());

                                            }
                                        }


                                    }

                                    catch (Exception e2)
                                    {
                                        Log.SystemErr("", typeof(GameHotkeyConstant).Name, "", "RequestAdPic response data - Exception. " + e2.ToString());
                                    }
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            Log.SystemErr("", typeof(GameHotkeyConstant).Name, "", "RequestAdPic request - Exception. " + e.ToString());
                        }
                    }

                    Log.SystemWarning("", typeof(GameHotkeyConstant).Name, "", "RequestAdPic - failed.");
                }
                catch (Exception e)
                {
                    Log.SystemErr("", typeof(GameHotkeyConstant).Name, "", "RequestAdPic - The url is not valid. " + e.ToString());
                }

            }));

            // As a background thread it does not keep the process alive, so the request may be cut
            // off if the application exits first.
            td.IsBackground = true;
            td.Start();
        }

        public static System.Drawing.Point Cover2AbsolWorldPoint(int curX, int curY, int curW, int curH)
        {
            // Uses integer division, so the factor is truncated before multiplying. With curW 1920
            // the factor is 65335 / 1920 = 34, and curX 100 becomes 3400. A curW or curH of 0
            // throws DivideByZeroException.
            int newX = curX * (65335 / curW);
            int newY = curY * (65335 / curH);
            return new System.Drawing.Point(newX, newY);
        }

        //转换坐标
        public static System.Drawing.Point Cover2NormalPoint(int worldX, int worldY, int curW, int curH)
        {
            // Divides by the same truncated factor as Cover2AbsolWorldPoint: with curW 1920,
            // worldX 3400 / 34 gives back 100. Besides 0, any size above 65335 makes the factor 0,
            // so this division throws.
            int newX = worldX / (65335 / curW);
            int newY = worldY / (65335 / curH);
            return new System.Drawing.Point(newX, newY);
        }

        /// <summary>
        /// GetKeysPath maps each of the three members to its own folder.
        /// </summary>
        public enum KEYS_FLAG
        {
            OFFICIAL = 0,
            USER = 1,
            CLOUD = 2
        }

        /// <summary>
        /// 官方按键、自定义按键 云端按键 下载按键
        /// </summary>
        /// <returns></returns>
        public static string GetKeysPath(ConnectManagerWindow connectManagerWnd, KEYS_FLAG flag, string uniqueID)
        {
            // A flag outside the three members, possible through a cast, returns null, so callers
            // must handle null.
            switch (flag)
            {
                case KEYS_FLAG.OFFICIAL:
                    return RetKeysPath(connectManagerWnd, flag, GameHotkeyConstant.GAME_OFFICIAL_HOTKEY_SAVED_FOLDER, uniqueID);
                case KEYS_FLAG.USER:
                    return RetKeysPath(connectManagerWnd, flag, GameHotkeyConstant.GAME_CUSTOM_HOTKEY_SAVED_FOLDER, uniqueID);
                case KEYS_FLAG.CLOUD:
                    return RetKeysPath(connectManagerWnd, flag, GameHotkeyConstant.GAME_CLOUD_HOTKEY_SAVED_FOLDER, uniqueID);
                default:
                    return null;
            }
        }
        /// <summary>
        /// Returns the per-device subfolder folder/uniqueID when uniqueID is given and either more
        /// than one device is connected or that subfolder already exists; otherwise it returns the
        /// shared folder. Example: with one device and no subfolder, USER gets the shared user
        /// folder; once a second device connects, it gets the subfolder, filled first with the
        /// shared key files.
        /// </summary>
        private static string RetKeysPath(ConnectManagerWindow connectManagerWnd, KEYS_FLAG flag, string folder, string uniqueID)
        {
            if (!StringHelper.IsNullOrEmpty(uniqueID))
            {
                string specialFolder = folder + System.IO.Path.DirectorySeparatorChar + uniqueID;
                // The device check runs first and short-circuits. When it is true, the subfolder
                // path is returned even if it does not exist on disk, and only the USER case
                // creates it.
                if (CheckExistMultiDevices(connectManagerWnd) || CheckExistFileKeys(specialFolder))
                {
                    switch (flag)
                    {
                        case KEYS_FLAG.USER:
                            // For OFFICIAL and CLOUD nothing is created or copied; the subfolder
                            // path is returned as it stands.
                            CopyAllLocalKeysToSnFloder(specialFolder);
                            break;
                    }
                    return specialFolder;
                }
            }

            return folder;
        }

        /**
    * 检查是否存多个设备
    * @return
    */
        private static bool CheckExistMultiDevices(ConnectManagerWindow connectManagerWnd)
        {
            // A null window, or any exception while reading the device cache, counts as a single
            // device and returns false.
            try
            {
                if (connectManagerWnd != null && connectManagerWnd.devicesManager.DeviceCache.Count > 1)
                {
                    return true;
                }
            }
            catch (Exception e)
            {
                Log.SystemErr("", typeof(GameHotkeyConstant).Name, "", "Check MultiDevices error. " + e.ToString());
            }
            return false;
        }

        /**
         * 判断是否存在对应文件夹
         * @param folder
         * @return
         */
        private static bool CheckExistFileKeys(string folder)
        {
            // Only directories count; a plain file at this path returns false.
            if (System.IO.Directory.Exists(folder))
            {
                return true;
            }

            return false;
        }

        /**
         * 创建一个文件夹，把本地自定义的按键方案copy到新创建的文件夹
         * @param folder
         */
        private static void CopyAllLocalKeysToSnFloder(string folder)
        {
            // Acts only when the target folder is missing, so after the first call the per-device
            // copy and the shared user folder change separately. Only top-level files are copied,
            // so subfolders, including the per-device ones, are left out.
            try
            {
                if (!System.IO.Directory.Exists(folder))
                {
                    System.IO.Directory.CreateDirectory(folder);
                    // A file removed after the listing is skipped by the File.Exists check below.
                    if (System.IO.Directory.Exists(GameHotkeyConstant.GAME_CUSTOM_HOTKEY_SAVED_FOLDER)
                            && System.IO.Directory.GetFiles(GameHotkeyConstant.GAME_CUSTOM_HOTKEY_SAVED_FOLDER).Length > 0)
                    {
                        foreach (string filepath in System.IO.Directory.GetFiles(GameHotkeyConstant.GAME_CUSTOM_HOTKEY_SAVED_FOLDER))
                        {
                            if (System.IO.File.Exists(filepath))
                            {
                                // Keeps each file's original name in the new folder. An exception
                                // stops the remaining copies and is logged, leaving the folder
                                // partly filled.
                                FileOperate.FileCoppy(filepath, folder + System.IO.Path.DirectorySeparatorChar + (new FileInfo(filepath)).Name);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Log.SystemErr("", typeof(GameHotkeyConstant).Name, "", "Copy All LocalKeys To SnFloder Error. " + e.ToString());
            }
        }
    }
}
