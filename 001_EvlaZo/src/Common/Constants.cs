/*
 * Gathers the program's shared numeric codes, string keys, ports, file paths and window-message
 * ids into one static class, along with a few helpers that use them. The path fields are built
 * from AppDomain.BaseDirectory by chained string concatenation, so each one depends on fields
 * declared above it. The *_SECURITY_CHECK methods map a stored or received setting onto an allowed
 * set or range and return a fixed fallback otherwise. The other helpers provide millisecond clocks
 * and a precise sleep, centre dialogs, and resolve save folders from the global settings with
 * defaults. They also handle Unicode escaping, search the WPF visual tree, and wrap concurrent
 * collections with insert-or-replace, remove and drain operations. Many members are public static
 * fields without readonly, so any caller can change them at run time for every reader.
 */
using OpenCvSharp;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using System.Windows.Forms;
using System.Drawing;
using System.Windows.Input;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using EvlaZo.GameHotKey.Control;
using EvlaZo.GameHotKey.MouseIncremental;
using EvlaZo.GameHotKey.SmartCastings;
using EvlaZo.GameHotKey.Smartkeys;
using EvlaZo.GameHotKey.ViewingAngle;
using EvlaZo.GameHotKey.Model;
using EvlaZo.Setting;
using EvlaZo.Statistics.Model;
using EvlaZo.ViewModel;
using Window = System.Windows.Window;
using Point = System.Drawing.Point;
using static EvlaZo.Common.TgDateUtils;

namespace EvlaZo.Common
{
    /// <summary>
    /// All members are const, static or nested enums, so the class is used only through its type
    /// name. A const value is copied into each calling assembly at compile time, so changing one
    /// needs those callers rebuilt. A static field is read at run time instead.
    /// </summary>
    public class Constants
    {
        public const string EMPTY_STRING = "";

        /// <summary>
        /// 产品id
        /// </summary>
        public static int PRODUCT_ID = (int)AppCenterProductType.EvlaZo3x;

        /// <summary>
        /// 背景颜色
        /// </summary>
        public static System.Drawing.Color TG_BG_COLOR = System.Drawing.Color.FromArgb(33, 33, 33);

        /// <summary>
        /// 窗体左右下边框大小
        /// </summary>
        public static int TG_BORDER_SIZE = 0;
        /// <summary>
        /// 窗体上边框大小
        /// </summary>
        public static int TG_TOP_TITLE_H = 38;
        /// <summary>
        /// 窗体右侧面板宽度
        /// </summary>
        public static int TG_RIGHT_PANEL_W = 40;
        /// <summary>
        /// 网络请求超时时间
        /// </summary>
        public static int TG_HTTP_GET_TIMEOUT = 12000;

        public static bool COLLECT_INFORMATION = false;

        /// <summary>
        /// 加载 OpenCV 的状态
        /// </summary>
        public static int LOAD_OPENCV_STATE = LOAD_OPENCV_INIT;

        /// <summary>
        /// 限制帧率
        /// </summary>
        public const int LIMIT_FRAME_RATE = 60;
        /// <summary>
        /// 不限制帧率状态
        /// </summary>
        public const int UNLIMIT_FRAME_RATE = -1;
        /// <summary>
        /// Two-state flag for the high frame rate option: 0 when unchecked, 1 when checked. A
        /// zero-initialised int field therefore reads as unchecked.
        /// </summary>
        public const int HIGH_FRAME_RATE_UNCHECKED = 0;
        public const int HIGH_FRAME_RATE_CHECKED = 1;

        /// <summary>
        /// 断开设备
        /// </summary>
        public const int DISCONNECT_PRE_DEVICE = 1;

        /// <summary>
        /// 设备连接成功调整
        /// 解码方式设置
        /// 显示方式设置
        /// 显示FPS设置
        /// 水印logo设置
        /// 时间延迟设置
        /// </summary>
        public const int DECODER_SETTING = 1;
        /// <summary>
        /// Together with DECODER_SETTING, these setting-change codes run from 1 to 12 without gaps.
        /// A new code appended after SCREEN_SHOT_SETTING would take 13.
        /// </summary>
        public const int RENDER_SETTING = 2;
        public const int FPS_SETTING = 3;
        public const int LOGO_SETTING = 4;
        public const int TIME_SETTING = 5;
        public const int BRIGHTNESS_SETTING = 6;//亮度
        public const int SATURATION_SETTING = 7;//饱和度
        public const int CONTRAST_SETTING = 8;//对比度
        public const int RESOLUTION_SETTING = 9;//分辨率
        public const int PICTURE_QUALITY_SETTING = 10;//软件设置里面的清晰度
        public const int DYN_PICTURE_QUALIITY_SETTING = 11;//悬浮窗中的清晰度
        public const int SCREEN_SHOT_SETTING = 12;//截图质量设置

        /// <summary>
        /// These equal RENDER_MODE_GDI and RENDER_MODE_DIRECTX (8 and 9) further down, so a value
        /// produced with either pair compares equal to the other.
        /// </summary>
        public const int GDI_RENDER = 8;
        public const int DIRECTX_RENDER = 9;

        /// <summary>
        /// Decoder choice codes. An int field that was never assigned reads 0, which is SF_DECODER.
        /// </summary>
        public const int SF_DECODER = 0;
        public const int HW_DECODER = 1;

        /// <summary>
        /// This pair works together: the _S text is the character being replaced and the _T text is
        /// the placeholder put in its place. Encoding and decoding must use the same pair, and any
        /// input that already contains the _T sequence would decode back into "=".
        /// </summary>
        public const string ESCAPE_CHARACTER_EQUAL_S = "=";//等号优化，替换这个符号
        public const string ESCAPE_CHARACTER_EQUAL_T = "&#61#&";//等号优化，替换这个符号

        //录屏采样设置的相关常量
        public const bool SCREEN_RECORD_SAMPLING_STATE = false;
        /// <summary>
        /// Sampling defaults: sampling is off, frame rate and bitrate are 0, and the resolution is
        /// 640, the same number as SET_DEV_RES_640P.
        /// </summary>
        public const int SCREEN_RECORD_SAMPLING_FRAMERATE = 0;
        public const int SCREEN_RECORD_SAMPLING_RESOLUTION = 640;
        public const int SCREEN_RECORD_SAMPLING_BITRATE = 0;

        #region 宽屏模式：短边做宽，长边做高
        public const int DEFAULT_VERTICAL_SMALL_W = 328;
        public const int DEFAULT_VERTICAL_W = 390;
        public const int DEFAULT_LANDSCAPE_W = 900;
        #endregion

        /// <summary>
        /// 加载 OpenCV 的中间状态
        /// </summary>
        public const int LOAD_OPENCV_FAILED = -1;
        /// <summary>
        /// The four loading states run from -1 to 2, and only LOAD_OPENCV_FAILED is negative, so
        /// "state &lt; 0" singles out failure.
        /// </summary>
        public const int LOAD_OPENCV_INIT = 0;
        public const int LOAD_OPENCV_LOADING = 1;
        public const int LOAD_OPENCV_FINISHED = 2;

        /// <summary>
        /// sigma输入类型
        /// </summary>
        public const int SIGMA_INPUT_TYPE_STRING = 1;
        public const int SIGMA_INPUT_TYPE_ENTER = 2;
        public const int SIGMA_INPUT_TYPE_BACKSPACE = 3;

        /// <summary>
        /// 系统的分辨率
        /// </summary>
        public static float RESOLUTION = 0f;

        /// <summary>
        /// Initialised from the same enum member as PRODUCT_ID. Both are mutable static fields, so
        /// reassigning one leaves the other unchanged.
        /// </summary>
        public static int TG_PRODUCT_ID = (int)AppCenterProductType.EvlaZo3x;
        public static string TCG_NAME = "EvlaZo4.0";
        public static string TG_IMAGES_NAME = "third-images-resource4.0";

        /// <summary>
        /// Read once at type initialisation. The paths below append folder names to it without
        /// inserting a separator, so they depend on BaseDirectory ending with one.
        /// </summary>
        private static string APP_DATA_FOLDER = "" + AppDomain.CurrentDomain.BaseDirectory;
        /// <summary>
        /// 软件APP临时存储文件夹
        /// EvlaZo
        /// </summary>
        public static string TG_TEMP_PATH = APP_DATA_FOLDER + "EvlaZo4.0";
        /// <summary>
        /// 软件APP临时存储文件夹
        /// EvlaZo/resource
        /// </summary>
        public static string TG_TEMP_RESOURCE_PATH = TG_TEMP_PATH + "/resource";

        /// <summary>
        /// EvlaZo/resource/bin
        /// </summary>
        public static string TG_TEMP_BIN_PATH = TG_TEMP_RESOURCE_PATH + "/bin";
        /// <summary>
        /// EvlaZo/resource/aimod
        /// </summary>
        public static string TG_TEMP_AIMOD_PATH = TG_TEMP_RESOURCE_PATH + "/aimod";
        /// <summary>
        /// EvlaZo/resource/exports
        /// </summary>
        public static string TG_TEMP_EXPORT_PATH = TG_TEMP_RESOURCE_PATH + "/exports";
        /// <summary>
        /// These two files sit in the same folder as TG_TEMP_RESOURCE_SETTING_PATH, but they spell
        /// the "/setting" part out instead of reusing that field, so renaming the folder means
        /// editing all three lines.
        /// </summary>
        public static string SETTING_FILE = TG_TEMP_RESOURCE_PATH + "/setting/setting_pc.ini";
        public static string SETTING_FILE_MOBILE = TG_TEMP_RESOURCE_PATH + "/setting/setting_mobile.ini";

        public static string TG_TEMP_RESOURCE_SETTING_PATH = TG_TEMP_RESOURCE_PATH + "/setting";

        /// <summary>
        /// The config subfolders below also repeat the literal TG_TEMP_PATH + "/config" instead of
        /// building on TG_TEMP_CONFIG_PATH. A change to the config folder name has to be made in
        /// each of them.
        /// </summary>
        public static string TG_TEMP_CONFIG_PATH = TG_TEMP_PATH + "/config";

        public static string TG_TEMP_CONFIG_WINDOW_PATH = TG_TEMP_PATH + "/config/window";

        public static string TG_TEMP_CONFIG_DEVICES = TG_TEMP_PATH + "/config/devices";

        public static string TG_TEMP_CONFIG_GLOBAL = TG_TEMP_PATH + "/config/global";
        public static string TG_TEMP_CONFIG_DEVICE_CONNECT_STATUS_PATH = TG_TEMP_PATH + "/config/device_connect_status";

        public static string TG_TEMP_CONFIG_CAST_PATH = TG_TEMP_PATH + "/config/cast";

        public static string TG_TEMP_CONFIG_CLIENT_PATH = TG_TEMP_PATH + "/config/client";
        /// <summary>
        /// Log folder, a sibling of resource and config under TG_TEMP_PATH.
        /// </summary>
        public static string TG_LOG_PATH = TG_TEMP_PATH + "/log";
        /// <summary>
        /// 本地免费信息缓存
        /// </summary>
        public static string TG_MOBILEINFO_PATH = TG_TEMP_PATH + "/config/mobileinfo";
        /// <summary>
        /// 缓存 appcenter 本地安装的版本信息
        /// </summary>
        public static string TG_APPCENTER_CACHE_PATH = TG_TEMP_PATH + "/config/appcenterdownload";
        /// <summary>
        /// Cache of the game launch counts (popular statistics), AES-encrypted JSON.
        /// </summary>
        public static string PGPST_CACHE_FILE_PATH = TG_TEMP_PATH + "/config/popularstatistics";
        /// <summary>
        /// The .NET file-writing APIs do not create missing directories, so the
        /// PGPST_CACHE_FILE_PATH folder must exist before this file can be written.
        /// </summary>
        public static string PGPST_CACHE_FILE = PGPST_CACHE_FILE_PATH + "/pgpst.dat";

        /// <summary>
        /// Evaluated once, during type initialisation, through GetMyDocumentsPath. A later change
        /// to the user's documents location is not reflected here.
        /// </summary>
        public static string MYDOCUMENTS_PATH = GetMyDocumentsPath();

        /// <summary>
        /// This record lives under config/global, while the IP history file on the next line lives
        /// under resource, so the two are stored in different folders.
        /// </summary>
        public static string PROPERTIES_FILE_HDMI_RECORD = Constants.TG_TEMP_CONFIG_GLOBAL + "/hdmi_device_connect_record.properties";
        public static string PROPERTIES_FILE_IP_RECORD = Constants.TG_TEMP_RESOURCE_PATH + "/usercontrol_device_connected_history.properties";

        /// <summary>
        /// 传屏U盘资源安装路径
        /// </summary>
        public static string TG_INSTALL_PATH_RESOURCE = TG_TEMP_RESOURCE_PATH;
        /// <summary>
        /// 连接码安装路径
        /// </summary>
        public static string TG_INSTALL_PATH_KEY = Constants.TG_TEMP_RESOURCE_PATH + "/key";
        /// <summary>
        /// 解密聚合安装路径
        /// </summary>
        public static string TG_INSTALL_PATH_KEY_ZIP = TG_INSTALL_PATH_KEY + "/key.rar";
        /// <summary>
        /// 解密聚合安装版本路径
        /// </summary>
        public static string TG_INSTALL_PATH_KEY_VER = TG_INSTALL_PATH_KEY + "/ver.info";

        /// <summary>
        /// Paths starting with "./" resolve against the process's current working directory, not
        /// BaseDirectory. They point at the same folder as APP_RUN_RESOURCE_PATH only when the
        /// program was started from its own directory.
        /// </summary>
        public static string VIP_DESC_FILE = "./resource/licence_state.ini";

        public static string VIP_DESC_FILE_INTERNATIONAL = "./resource/sc_licence_state.ini";

        /// <summary>
        /// 软件进入状态：0正常 1注册码更新后重启
        /// </summary>
        public static string SOFTWARE_STATE_RESTART = "SOFTWARE_STATE_RESTART";

        public static string SIGMA_DOWNLOAD_LOACL_URL = "https://download.example/downloadpage/software/sigmaime.apk";
        public static string SIGMA_DOWNLOAD_INTERNATION_URL = "https://download-intl.example/downloadpage/software/sigmaime.apk";

        /// <summary>
        /// 驱动安装
        /// </summary>
        public static string SPE_DRIVER_SETUP;
        /// <summary>
        /// None of these driver fields is assigned in this class, so each reads null until other
        /// code sets it.
        /// </summary>
        public static string GEN_DRIVER_SETUP;
        public static string GEN_DRIVER_SETUP_ORG;
        public static string SYSTEM64_PNOUTIL_PATH;
        public static string SYSTEM32_PNOUTIL_PATH;

        /// <summary>
        /// 应用中心窗体尺寸
        /// </summary>
        public const int TG_APPCENTER_INIT_WIDTH = 900;
        /// <summary>
        /// The initial app-centre size is 900 by 700. The CURRENT and unsuffixed width and height
        /// fields have no initialiser and start at 0.
        /// </summary>
        public const int TG_APPCENTER_INIT_HEIGHT = 700;
        public static int TG_APPCENTER_CURRENT_WIDTH;
        public static int TG_APPCENTER_CURRENT_HEIGHT;
        public static int TG_APPCENTER_WIDTH;
        public static int TG_APPCENTER_HEIGHT;

        public static readonly System.Threading.Tasks.TaskScheduler syncContextTaskScheduler;

        /// <summary>
        /// None of the string fields in this group is assigned in this class, so each reads null
        /// until set elsewhere. USER_HELP_SECOND_TIP_DEFUALT_VAL starts at 0.
        /// </summary>
        public static string VERSION_PROPERTIESFILE_APK;
        public static string VERSION_PROPERTIESFILE_TG;
        public static string VERSION_PROPERTIESFILE_TG_KEY_TG_VERSION;
        public static string VERSION_DISPLAY_PROPERTIESFILE_TG_KEY_TG_VERSION;
        public static string QUICK_SCREEN_CONNECTNAME_PATH;
        public static string PROPERTY_FLAG_FILE_INFO;
        public static string PROPERTY_FLAG_FILE_INFO_KEY_COMPUTER_ID;
        public static string WINDOW_POSITION_AND_SIZE;
        public static string WINDOW_JPG_PERIVET;
        public static string SHOW_NOTIFICATION_POP_WIN;
        public static string WINDOW_POSITION_AND_SIZE_VERTICAL;
        public static string WINDOW_POSITION_AND_SIZE_HORIZONTAL;
        public static string WINDOW_POSITION_AND_SIZE_HORIZONTAL_GAME_CORE;
        public static string WINDOW_SHOW_ALL_BTN;
        public static string WINDOW_RECOMMEND_APP_VERSION;
        public static string USER_HELP_SECOND_TIP_VAL;
        public static int USER_HELP_SECOND_TIP_DEFUALT_VAL;

        /// <summary>
        /// Like most string keys in this class, the value spells out the identifier. Changing the
        /// text changes the key that every reader and writer uses.
        /// </summary>
        public const string CLIENT_SHOW_FPS = "CLIENT_SHOW_FPS";

        /// <summary>
        /// How mouse moves reach the aim (the setting SelectMouseSpeedMode; 1 is its default).
        /// </summary>
        public enum MOUSE_SPEED_MODE
        {
            /// <summary>
            /// Numbering starts at 1, so default(MOUSE_SPEED_MODE) and an unassigned field hold 0,
            /// which is not a named member. Casting any int, for example 0 or 5, to this enum
            /// succeeds without error and yields an unnamed value.
            /// </summary>
            DEFULT = 1,
            SIMULATOR = 2,
            MUTI_SPEED_INC = 3,
            ORIGINAL = 4,
        }

        /// <summary>
        /// STARTED is 0, so a field of this enum type that was never assigned reads as STARTED, not
        /// STOPPED.
        /// </summary>
        public enum MOUSE_SYNC_STATE
        {
            /// <summary>
            /// 运行中
            /// </summary>
            STARTED = 0,
            /// <summary>
            /// 停止
            /// </summary>
            STOPPED = 1,
            /// <summary>
            /// 暂停
            /// </summary>
            SUSPEND = 2,
        }

        /// <summary>
        /// These values differ from the MOUSE_STATE_* ints further down, where MOVE is 0 and CLICK
        /// is 3. Casting between the two sets would mix up click and move.
        /// </summary>
        public enum MOUSE_SYNC_ITEM
        {
            /// <summary>
            /// 单击
            /// </summary>
            CLICK = 0,
            /// <summary>
            /// 移动
            /// </summary>
            MOVE = 1,
        }

        /// <summary>
        /// The members run from 0 to 13 without gaps, and UI_UPDATE is the zero value an unassigned
        /// field holds.
        /// </summary>
        public enum SETTING_SYNC_ITEM
        {
            /// <summary>
            /// ui变化
            /// </summary>
            UI_UPDATE = 0,
            /// <summary>
            /// web操作 
            /// </summary>
            WEB_OPERATION = 1,
            /// <summary>
            /// 鼠标操作同步
            /// </summary>
            MOUSE_SYNC = 2,
            /// <summary>
            /// 显示鼠标
            /// </summary>
            SHOW_MOUSE = 3,
            /// <summary>
            /// 宏按键半透明显示
            /// </summary>
            GAMEKEYS_SHOW_ALPHA = 4,
            /// <summary>
            /// 呼吸屏
            /// </summary>
            BREATH_SCREEN = 5,
            /// <summary>
            /// 打开或关闭 手机黑屏
            /// </summary>
            AUTO_SLEEP = 6,
            /// <summary>
            /// 打开或关闭 太阳神
            /// </summary>
            AUTO_BRIGHTNESS_REDUCTION = 7,
            /// <summary>
            /// 显示FPS
            /// </summary>
            SHOW_FPS = 8,
            /// <summary>
            /// 画面效果变化：清晰度/帧率/分辨率/方向
            /// </summary>
            SCREEN_EFFECT = 9,
            /// <summary>
            /// sigma输入号 0数字输入 1 字母输入
            /// </summary>
            SIGMA_INPUT_METHOD = 10,
            OPEN_INPUT_METHOD = 11,
            /// <summary>
            /// 粘贴客户端剪贴板到手机端
            /// </summary>
            PASTE_CLIPBOARD_TO_CLIENT = 12,
            /// <summary>
            /// 语言变化
            /// </summary>
            LANGUAGE = 13,
        }

        /// <summary>
        /// The numbers here are independent of SETTING_SYNC_ITEM. For example, SHOW_MOUSE is 5 here
        /// and 3 there, and MOUSE_SYNC is 6 here and 2 there, so converting between the two enums
        /// has to go by name, not by value.
        /// </summary>
        public enum SETTING_SYNC_SHORTCURT_UI_ITEM
        {
            /// <summary>
            /// 鼠标是否锁定
            /// </summary>
            MOUSE_LOCK = 0,
            /// <summary>
            /// 暂停
            /// </summary>
            SCREEN_STOP = 1,
            /// <summary>
            /// 屏幕截图
            /// </summary>
            SCREEN_SHOT = 2,
            /// <summary>
            /// 屏幕录制
            /// </summary>
            SCREEN_RECORD = 3,
            /// <summary>
            /// 全屏
            /// </summary>
            SCREEN_FULL = 4,
            /// <summary>
            /// 显示鼠标
            /// </summary>
            SHOW_MOUSE = 5,
            /// <summary>
            /// 游戏控制
            /// </summary>
            MOUSE_SYNC = 6,
            /// <summary>
            /// 退出全屏
            /// </summary>
            EXIT_FULL_SCRREN = 7,
        }

        /// <summary>
        /// REFRESH is the only member and is also 0, the default, so an unassigned field of this
        /// type reads REFRESH.
        /// </summary>
        public enum WEB_EXECUTE_ITEM
        {
            /// <summary>
            /// 刷新界面
            /// </summary>
            REFRESH = 0,
        }

        public static string ITEM_SHORTCUT_SCREEN_FULL_EXIT_VALUE = "";
        /// <summary>
        /// 向上滑动手势
        /// </summary>
        public static string ITEM_SHORTCUT_SLIP_UP_VALUE = "";
        /// <summary>
        /// 向下滑动手势
        /// </summary>
        public static string ITEM_SHORTCUT_SLIP_DOWN_VALUE = "";
        /// <summary>
        /// 向左滑动手势
        /// </summary>
        public static string ITEM_SHORTCUT_SLIP_LEFT_VALUE = "";
        /// <summary>
        /// 向右滑动手势
        /// </summary>
        public static string ITEM_SHORTCUT_SLIP_RIGHT_VALUE = "";

        /// <summary>
        /// 文件上传默认文件夹
        /// </summary>
        public static string FILE_UPLOAD_DEFAULT_FLODER_TCGAME = "EvlaZo";
        /// <summary>
        /// A device-side folder written with forward slashes. It is not combined with any Windows
        /// path in this class.
        /// </summary>
        public static string FILE_UPLOAD_DEFAULT_FLODER = "/sdcard";

        /// <summary>
        /// 测试与部署环境、日志级别
        /// </summary>
        public static int TEST_LEVEL;
        /// <summary>
        /// Environment codes: 0 deploy, 1 and 2 test. TEST_LEVEL has no initialiser and starts at
        /// 0, the same value as DEPLOY_ENV.
        /// </summary>
        public static int TEST_ENV = 1;
        public static int TEST_ENV_2 = 2;
        public static int DEPLOY_ENV = 0;
        /// <summary>
        /// Copies DEPLOY_ENV's value at initialisation. These are static fields, not const, so
        /// reassigning DEPLOY_ENV later does not change it. LOG_LEVEL_DEFAULT and LOG_LEVEL start
        /// at 0.
        /// </summary>
        public static int DEFAULT_TEST_LEVEL = DEPLOY_ENV;
        public static int LOG_LEVEL_DEFAULT;
        public static int LOG_LEVEL;

        public static string APP_RUN_PATH()
        {
            // Unlike APP_DATA_FOLDER, which is captured once, this reads BaseDirectory on every
            // call.
            return System.AppDomain.CurrentDomain.BaseDirectory;
        }

        public static string APP_RUN_RESOURCE_PATH()
        {
            // The result ends with the platform separator, so callers can append a file name
            // directly. On Windows it is BaseDirectory + "resource\".
            return AppDomain.CurrentDomain.BaseDirectory + "resource" + Path.DirectorySeparatorChar;
        }

        /// <summary>
        /// Returns a log label for one of the four cast-mode codes NATIVE_AVC to PROJECTION_JPEG (0
        /// to 3). Any other number, for example 7 or -1, falls to the default label. The case
        /// labels compile only because those codes are const.
        /// </summary>
        public static string CAST_MODE(int value)
        {
            switch (value)
            {
                case NATIVE_AVC:
                    return "[Native avc]";
                case PROJECTION_AVC:
                    return "[Projection avc]";
                case PROJECTION_HEVC:
                    return "[Projection hevc]";
                case PROJECTION_JPEG:
                    return "[Projection high-precision]";
                default:
                    return "Unkown mode";
            }
        }

        public static int QUALITY_SECURITY_CHECK(int res)
        {
            // Accepts exactly the seven SET_DEV_QUALITY_* values: 4, 0, 2, 8, 16, 32 and 254.
            // Anything else becomes 4, SET_DEV_QUALITY_LOW. For example, 100 returns 4 and 16
            // returns 16.
            if (res != 4 && res != 0 && res != 2 && res != 8 && res != 16 && res != 32 && res != 254)
            {
                return 4;
            }
            return res;
        }

        public static int RES_SECURITY_CHECK(int res)
        {
            // Accepts only the four SET_DEV_RES_* heights: 1080, 720, 640 and 480. Anything else,
            // for example 900 or 0, becomes 640.
            if (res != 1080 && res != 720 && res != 640 && res != SET_DEV_RES_480P)
            {
                return 640;
            }
            return res;
        }

        public static int DYNAMIC_QUALITY_SECURITY_CHECK(int res)
        {
            // Accepts only the GOP values 30, 45, 60 and 75. Any other value, including 0, falls
            // back to 75, the largest of them.
            if (res != Constants.DISPLAY_DYNAMIC_QUALITY_GOP_30 && res != Constants.DISPLAY_DYNAMIC_QUALITY_GOP_45
                && res != Constants.DISPLAY_DYNAMIC_QUALITY_GOP_60 && res != Constants.DISPLAY_DYNAMIC_QUALITY_GOP_75)
            {
                return Constants.DISPLAY_DYNAMIC_QUALITY_GOP_75;
            }
            return res;
        }

        public static int FPS_SECURITY_CHECK(int res)
        {
            // The range 0 to 120 is inclusive at both ends, so 0 and 120 pass unchanged, while 121
            // or 144 returns 60.
            if (res < 0 || res > 120)
            {
                return 60;
            }
            return res;
        }

        public static int BITRATE_MODE_SECURITY_CHECK(int res)
        {
            // Only the two priority constants defined on SoftwareSettingViewModel pass. Anything
            // else, including the BITRATE_MODE_VBR and BITRATE_MODE_CBR values declared in this
            // class if they differ from those, becomes the fluency priority.
            if (res != SoftwareSettingViewModel.PROJECTION_PRIORITY_FLUENCY && res != SoftwareSettingViewModel.PROJECTION_PRIORITY_IMAGEQUALITY)
            {
                return SoftwareSettingViewModel.PROJECTION_PRIORITY_FLUENCY;
            }

            return res;
        }

        public static int BITRATE_SECURITY_CHECK(int res)
        {
            // The range 2,000,000 to 60,000,000 is inclusive. Out-of-range input falls to the
            // lower bound, not the nearest bound, so 80,000,000 returns 2,000,000 rather than
            // 60,000,000.
            if (res < 2000000 || res > 60000000)
            {
                return 2000000;
            }

            return res;
        }

        public const int SET_ENCODER_SUSPEND = 1;
        public const int SET_ENCODER_RESUME = 2;

        /// <summary>
        /// Mouse event states run from 0 to 3, with MOVE at 0. The key states below reuse 1 to 3
        /// for up, down and click, so those three numbers mean the same action for both devices.
        /// </summary>
        public const int MOUSE_STATE_MOVE = 0;
        public const int MOUSE_STATE_UP = 1;
        public const int MOUSE_STATE_DOWN = 2;
        public const int MOUSE_STATE_CLICK = 3;

        public const int KEY_STATE_UP = 1;
        public const int KEY_STATE_DOWN = 2;
        public const int KEY_STATE_CLICK = 3;

        /// <summary>
        /// These equal RSU_CODEC_HA2, RSU_CODEC_HA1 and RSU_CODEC_SFC (5, 6 and 7) further down.
        /// RSU_CODEC adds JPEG at 4 and HE1 and HE2 at 8 and 9.
        /// </summary>
        public const int SET_DEV_ENCODER_HA2 = 5;
        public const int SET_DEV_ENCODER_HA1 = 6;
        public const int SET_DEV_ENCODER_SFC = 7;

        public const int RENDER_MODE_GDI = 8;
        public const int RENDER_MODE_DIRECTX = 9;

        /**
         * x10 质量 < 4 || 254|| 0 || 8 || 16 || 32
         * x9 质量 < 4 || 254|| 0 || 8 || 16 || 32
         * v5.0.0 质量 254 || 32 || 16 || 8
         **/
        public const int SET_DEV_QUALITY_HIGH3 = 32;
        public const int SET_DEV_QUALITY_HIGH2 = 16;
        public const int SET_DEV_QUALITY_HIGH1 = 8;
        /// <summary>
        /// HIGH is 254, set apart from the small values used by the other levels.
        /// QUALITY_SECURITY_CHECK accepts exactly these seven numbers and returns
        /// SET_DEV_QUALITY_LOW for anything outside them.
        /// </summary>
        public const int SET_DEV_QUALITY_HIGH = 254;
        public const int SET_DEV_QUALITY_HD = 0;
        public const int SET_DEV_QUALITY_MID = 2;
        public const int SET_DEV_QUALITY_LOW = 4;

        /**
         *x10 1080p,720p,640p
         *x9  1080p,720p,640p
         *v5.0.0 1080p,720p,640p
         **/
        public const int SET_DEV_RES_1080P = 1080;
        public const int SET_DEV_RES_720P = 720;
        public const int SET_DEV_RES_640P = 640;
        public const int SET_DEV_RES_480P = 480;

        /// <summary>
        /// These encoder quality levels equal JPG_QUALITY_FLUENT to JPG_QUALITY_SUPER_CLEAR (35,
        /// 50, 65 and 80) further down.
        /// </summary>
        public const int PRO_ENCODER_QUALITY_FLUENT = 35;
        public const int PRO_ENCODER_QUALITY_NOMAL = 50;
        public const int PRO_ENCODER_QUALITY_CLEAR = 65;
        public const int PRO_ENCODER_QUALITY_HD = 80;

        /// <summary>
        /// These GOP values are the same numbers as DISPLAY_DYNAMIC_QUALITY_GOP_* below, which
        /// DYNAMIC_QUALITY_SECURITY_CHECK validates against.
        /// </summary>
        public const int PRO_ENCODER_GOP_30 = 30;
        public const int PRO_ENCODER_GOP_45 = 45;
        public const int PRO_ENCODER_GOP_60 = 60;
        public const int PRO_ENCODER_GOP_75 = 75;

        /// <summary>
        /// Two quality-rate levels, 100 and 130. No check method in this class validates them.
        /// </summary>
        public const int PRO_ENCODER_QUALITYRATE_100 = 100;//图像质量：较高
        public const int PRO_ENCODER_QUALITYRATE_130 = 130;//图像质量：超清

        public const int DISPLAY_DYNAMIC_QUALITY_GOP_30 = 30;
        public const int DISPLAY_DYNAMIC_QUALITY_GOP_45 = 45;
        public const int DISPLAY_DYNAMIC_QUALITY_GOP_60 = 60;
        public const int DISPLAY_DYNAMIC_QUALITY_GOP_75 = 75;

        public const string DIRECTION_CHECKE_TIP_FLAG = "DIRECTION_CHECKE_TIP_FLAG";

        /// <summary>
        /// The rotation codes run 0 to 3 in the order up, right, down, left, so (value + 1) % 4
        /// moves to the next name in that order.
        /// </summary>
        public const int IMAGE_ROTATE_TYPE_UP = 0;
        public const int IMAGE_ROTATE_TYPE_RIGHT = 1;
        public const int IMAGE_ROTATE_TYPE_DOWN = 2;
        public const int IMAGE_ROTATE_TYPE_LEFT = 3;
        /// <summary>
        /// 主窗体移动和控制窗体的交互
        /// </summary>
        public const int MAIN_WINDOW_BOUNDS_IS_DEVICE_MODE = 0;
        /// <summary>
        /// Main-window bound modes: 0 and 1 describe a connected state with or without device mode,
        /// and -1 means no connection.
        /// </summary>
        public const int MAIN_WINDOW_BOUNDS_IS_NOT_DEVICE_MODE = 1;
        public const int MAIN_WINDOW_BOUNDS_NOT_CONNECT_MODE = -1;

        /// <summary>
        /// 设置：vip值更新
        /// </summary>
        public const int SETTING_UPDATE_VIP_STATE = 0;

        /// <summary>
        /// 设置：获取配置
        /// </summary>
        public const int SETTING_GET_CONFIG = 1;

        /// <summary>
        /// 设置：改变配置
        /// </summary>
        public const int SETTING_CHANGE_CONFIG = 2;

        /// <summary>
        /// 设置：改变显示鼠标
        /// </summary>
        public const int SETTING_SHOW_MOUSE_ON_SCREEN = 3;
        /// <summary>
        /// 设置：投屏
        /// </summary>
        public const int SETTING_CAST_SCREEN = 4;

        /// <summary>
        /// 设置：高级功能
        /// </summary>
        public const int SETTING_PROFILE_LEVEL = 5;

        /// <summary>
        /// 增量模拟鼠标灵敏度
        /// </summary>
        public const string AIM_DYNAMIC_PRESSURE_GUN_X = "0";

        /// <summary>
        /// These settings are stored as strings, so they must be parsed before any arithmetic.
        /// </summary>
        public const string AIM_DYNAMIC_PRESSURE_GUN_Y = "1";
        public const string AIM_DYNAMIC_PRESSURE_GUN_D = "30";
        public const string AIM_DYNAMIC_PRESSURE_GUN_C = "10000";

        /// <summary>
        /// Connection kinds 0 to 4. WIFI_CONNECT is 0, the value an unassigned int holds.
        /// </summary>
        public const int WIFI_CONNECT = 0;
        public const int USB_CONNECT = 1;
        public const int WIFI_CAST_CONNECT = 2;
        public const int USB_SHARE_CONNECT = 3;
        public const int ETHERNET_CONNECT = 4;

        /// <summary>
        /// These are the four codes that CAST_MODE turns into labels. A fifth mode needs a matching
        /// case there or it logs as unknown.
        /// </summary>
        public const int NATIVE_AVC = 0;
        public const int PROJECTION_AVC = 1;
        public const int PROJECTION_HEVC = 2;
        public const int PROJECTION_JPEG = 3;

        /// <summary>
        /// jpg图片质量高精度  35
        /// </summary>
        public const int JPG_QUALITY_FLUENT = 35;
        /// <summary>
        /// jpg图片质量高精度  50
        /// </summary>
        public const int JPG_QUALITY_NOMAL = 50;
        /// <summary>
        /// jpg图片质量高精度  65
        /// </summary>
        public const int JPG_QUALITY_CLEAR = 65;
        /// <summary>
        /// jpg图片质量高精度  80
        /// </summary>
        public const int JPG_QUALITY_SUPER_CLEAR = 80;
        /// <summary>
        /// The JPEG quality steps are 15 apart from 35 to 80 (35, 50, 65, 80) and then 5 apart up
        /// to 95 (85, 90, 95).
        /// </summary>
        public const int JPG_QUALITY_SUPER_CLEAR1 = 85;
        public const int JPG_QUALITY_SUPER_CLEAR2 = 90;
        public const int JPG_QUALITY_SUPER_CLEAR3 = 95;

        /// <summary>
        /// 投屏连接请求与回复
        /// </summary>
        public const int PROJECTION_CONNECTION_REQUEST = 1025;
        public const int PROJECTION_CONNECTION_REPLY = 1026;
        public const int PROJECTION_START_REQUEST = 1053;

        public const int CONNECT_INIT_VALUE = 888;

        /// <summary>
        /// 迷你窗体尺寸
        /// </summary>
        public const int MINI_WIDTH = 320;
        /// <summary>
        /// 320 by 180 is a 16:9 ratio.
        /// </summary>
        public const int MINI_HEIGHT = 180;

        /// <summary>
        /// No initialiser, so both read 0 until assigned.
        /// </summary>
        public static int MAINWINDOW_WIDTH;
        public static int MAINWINDOW_HEIGHT;

        /// <summary>
        /// 主窗体默认最小宽度
        /// </summary>
        public const int MAIN_VERTICAL_WINDOW_MIN_W = 488;
        /// <summary>
        /// 主窗体默认横屏最小宽度
        /// </summary>
        public const int MAIN_LANDSCAP_WINDOW_MIN_W = 780;

        /// <summary>
        /// 主窗体默认最小高度
        /// </summary>
        public const int MAIN_WINDOW_MIN_H = 360;

        /// <summary>
        /// 主窗体边框W
        /// </summary>
        public const int MAIN_WINDOW_BORDER_MIN_W = 0;
        /// <summary>
        /// The main-window border width is bounded from 0 to 5.
        /// </summary>
        public const int MAIN_WINDOW_BORDER_MAX_W = 5;

        /// <summary>
        /// WM_USER (0x0400, 1024) is the Win32 start of the range for application-defined window
        /// messages. The UM_* and TM_* blocks below are offsets from it.
        /// </summary>
        public const int WM_USER = 0x0400;

        /// <summary>
        /// 主程序消息定义 1024+UM_MIN
        /// </summary>
        public const int UM_MIN = WM_USER + 256;
        public const int UM_ETH_DEVICE_CHANGE = WM_USER + 257;
        public const int UM_BTH_DEVICE_CHANGE = WM_USER + 258;
        public const int UM_ADB_INIT = WM_USER + 259;
        public const int UM_USB_DEVICE_ARRIVAL = WM_USER + 260;
        public const int UM_USB_DEVICE_REMOVE = WM_USER + 261;
        public const int UM_USB_SCAN = WM_USER + 262;
        public const int UM_USB_DEVICE_CHANGE = WM_USER + 263;
        public const int UM_USB_DRIVER_INST = WM_USER + 264;
        public const int UM_ADB_DRIVER_INST = WM_USER + 265;
        public const int UM_ADB_DEVICE_ARRIVAL = WM_USER + 266;
        public const int UM_ADB_DEVICE_REMOVE = WM_USER + 267;
        public const int UM_ADB_SCAN = WM_USER + 268;
        public const int UM_ADB_FORWARD = WM_USER + 269;
        public const int UM_ADB_DEVICE_CHANGE = WM_USER + 270;
        public const int UM_DEVICE_INIT = WM_USER + 271;
        public const int UM_PROPERTIES_INIT = WM_USER + 272;
        public const int UM_DAEMON_VERSION_CHECK = WM_USER + 273;
        public const int UM_DAEMON_INSTALL = WM_USER + 274;
        public const int UM_DAEMON_START = WM_USER + 275;
        public const int UM_DAEMON_STOP = WM_USER + 276;
        public const int UM_DAEMON_RESTART = WM_USER + 277;
        public const int UM_DAEMON2_START = WM_USER + 278;
        public const int UM_DAEMON2_STOP = WM_USER + 279;
        public const int UM_DAEMON2_RESTART = WM_USER + 280;
        public const int UM_SERVICE_VERSION_CHECK = WM_USER + 281;
        public const int UM_SERVICE_INSTALL = WM_USER + 282;
        public const int UM_SERVICE_START = WM_USER + 283;
        public const int UM_SERVICE_SETUP = WM_USER + 284;
        public const int UM_SERVICE_RESTART = WM_USER + 285;
        public const int UM_SERVICE_ACTIVE = WM_USER + 286;
        public const int UM_HTTPDOWNLOAD = WM_USER + 289;
        public const int UM_MESSAGE_BOX = WM_USER + 384;
        public const int UM_QUIT = WM_USER + 511;
        public const int UM_MAX = WM_USER + 511;

        /// <summary>
        /// 设备管理器消息定义 1024+UM_MIN
        /// </summary>
        public const int TM_MIN = WM_USER + 512 + 1;
        public const int TM_DEVICECHANGE = WM_USER + 513;
        public const int TM_DEVICESCAN = WM_USER + 514;
        public const int TM_SERVICE_ACTIVE = WM_USER + 515;
        public const int TM_SERVICE_RESTART = WM_USER + 516;
        public const int TM_QUIT = WM_USER + 527;
        public const int TM_MAX = WM_USER + 527;
        /// <summary>
        /// MSG_WPARAM_NA and MSG_WPARAM_START are both 0, so a receiver cannot tell them apart and
        /// a switch cannot list both as case labels.
        /// </summary>
        public const int MSG_WPARAM_NA = 0;
        public const int MSG_WPARAM_START = 0;
        public const int MSG_WPARAM_RUNNING = 1;
        public const int MSG_WPARAM_COMPLETED = 2;
        public const int MSG_WPARAM_TIMEOUT = 3;
        public const int MSG_WPARAM_FAILED = 4;
        public const int MSG_WPARAM_TERMINATED = 5;
        public const int MSG_WPARAM_ABORT = 6;
        public const int MSG_WPARAM_USER = 15;

        /// <summary>
        /// Host message-box codes start at 1, and device codes start at 257, one above 256, so the
        /// two groups never overlap. The device list skips 270 to 272.
        /// </summary>
        public const int MSG_BOX_HOST_USER_CONFIRM = 1;
        public const int MSG_BOX_HOST_REBOOT = 2;
        public const int MSG_BOX_HOST_APP_RESTART = 3;
        public const int MSG_BOX_HOST_DRIVER_INSTALL_CONFIRM = 4;
        public const int MSG_BOX_HOST_ADB_INIT_ERROR = 5;
        public const int MSG_BOX_HOST_ADB_SERVER_ERROR = 6;
        public const int MSG_BOX_HOST_ADB_COLLISION = 7;
        public const int MSG_BOX_HOST_MEMORY_NOT_ENOUGH = 8;
        public const int MSG_BOX_HOST_STORAGE_NOT_ENOUGH = 9;
        public const int MSG_BOX_HOST_USB_CONNECTION_CONFIRM = 10;//检测到当前设备链接异常，是否尝试解决
        public const int MSG_BOX_HOST_ADB_CONNECTION_CONFIRM = 11;//检测到当前无线设备链接异常，是否尝试解决
        public const int MSG_BOX_HOST_ETH_CONNECTION_CONFIRM = 12;

        public const int MSG_BOX_DEVICE_USER_CONFIRM = 257;
        public const int MSG_BOX_DEVICE_REBOOT = 258;
        public const int MSG_BOX_DEVICE_APP_RESTART = 259;
        public const int MSG_BOX_DEVICE_USB_DEBUG_ENABLE = 260;
        public const int MSG_BOX_DEVICE_USB_DRIVER_INSTALL = 261;
        public const int MSG_BOX_DEVICE_ADB_DRIVER_INSTALL = 262;
        public const int MSG_BOX_DEVICE_ADB_SHELL_INPUT_ENABLE = 263;
        public const int MSG_BOX_DEVICE_ADB_DAEMON_ERROR = 264;
        public const int MSG_BOX_DEVICE_ADB_STATUS_OFFLINE = 265;
        public const int MSG_BOX_DEVICE_ADB_STATUS_EXCEPTION = 266;
        public const int MSG_BOX_DEVICE_ADB_STATUS_UNAUTHORIZED = 267;
        public const int MSG_BOX_DEVICE_MEMORY_NOT_ENOUGH = 268;
        public const int MSG_BOX_DEVICE_STORAGE_NOT_ENOUGH = 269;
        public const int MSG_BOX_DEVICE_INSTALL_FAILED_INSUFFICIENT_STORAGE = 273;
        public const int MSG_BOX_DEVICE_INSTALL_FAILED_USER_RESTRICTED = 274;
        public const int MSG_BOX_DEVICE_INSTALL_CANCELED_BY_USER = 275;
        public const int MSG_BOX_DEVICE_THREE_FINGER_SCREENSHOT_DISABLE = 276;
        public const int MSG_BOX_DEVICE_TOUCH_ENGINE_DEBUG_DISABLE = 277;
        public const int MSG_BOX_DEVICE_APP_LOCKED = 278;//APP被锁定alert
        public const int MSG_RESULT_DEFAULT = 0;
        /// <summary>
        /// Codes 1 to 11 follow the Win32 MessageBox result ids, IDOK through IDCONTINUE, and 0
        /// stands for no result.
        /// </summary>
        public const int MSG_RESULT_OK = 1;
        public const int MSG_RESULT_CANCEL = 2;
        public const int MSG_RESULT_ABORT = 3;
        public const int MSG_RESULT_RETRY = 4;
        public const int MSG_RESULT_IGNORE = 5;
        public const int MSG_RESULT_YES = 6;
        public const int MSG_RESULT_NO = 7;
        public const int MSG_RESULT_CLOSE = 8;
        public const int MSG_RESULT_HELP = 9;
        public const int MSG_RESULT_TRYAGAIN = 10;
        public const int MSG_RESULT_CONTINUE = 11;
        public const int MSG_RESULT_TIMEOUT = 32000;

        /// <summary>
        /// These are declared as short. Comparing them with an int widens them implicitly, but
        /// assigning an int to a short variable needs an explicit cast.
        /// </summary>
        public const short CONNECT_MODE_UNKNOWN = -1;
        public const short CONNECT_MODE_P_WIFI_M = 1;
        public const short CONNECT_MODE_P_USB_M = 2;
        public const short CONNECT_MODE_M_WIFI_M = 3;
        public const short CONNECT_MODE_M_OTG_M = 4;
        public const short CONNECT_MODE_M_WIFI_M_TCV = 5;
        public const short CONNECT_MODE_M_WIFI_M_IDI = 6;
        /*******new version begin*******/
        public const short CONNECT_MODE_P_WIFI_M_PROJECTION = 7;
        public const short CONNECT_MODE_P_USBNETWORK_M_PROJECTION = 8;
        public const short CONNECT_MODE_P_ETHERNET_M = 9;
        /*******new version end*******/

        public const string KEY_MAPPING = "KEY_MAPPING";
        public const string MOUSE_SETTING = "MOUSE_SETTING";
        public const string PAUSE_SCREEN = "PAUSE_SCREEN";
        public const string FULL_SCREEN = "FULL_SCREEN";
        public const string BEST_SCREEN = "BEST_SCREEN";
        public const string SCREEN_SHOT = "SCREEN_SHOT";
        public const string SCREEN_RECORD = "SCREEN_RECORD";
        public const string SOUND_SETTING = "SOUND_SETTING";
        public const string BREATH_SCREEN = "BREATH_SCREEN";
        public const string HIDE_BORDER = "HIDE_BORDER";
        public const string LIVE_STREAMING = "LIVE_STREAMING";
        /// <summary>
        /// 2019年8月28日 9:17:46 b4.0新增
        /// </summary>
        public const string MAIN_WINDOW_RIGHT_BAR_USERCONTROL_ORDER_SHOW = "MAIN_WINDOW_RIGHT_BAR_USERCONTROL_ORDER_SHOW";

        /// <summary>
        /// The format is entries separated by ";", each entry being "NAME,True", with a trailing
        /// ";". The list gives eight items in display order. SOUND_SETTING, BREATH_SCREEN and
        /// HIDE_BORDER are not in it. Splitting on ";" yields a final empty entry.
        /// </summary>
        public static string MAIN_WINDOW_RIGHT_BAR_USERCONTROL_ORDER_SHOW_DEFUALT = "KEY_MAPPING,True;MOUSE_SETTING,True;PAUSE_SCREEN,True;FULL_SCREEN,True;BEST_SCREEN,True;SCREEN_SHOT,True;SCREEN_RECORD,True;LIVE_STREAMING,True;";

        /// <summary>
        /// 设备与投屏指令消息定义
        /// </summary>
        public const int TM_BASE = 2304;
        public const int TM_DEV_SET = 2305;
        public const int TM_DEV_CONNECT = 2306;
        public const int TM_DEV_DISCONNECT = 2307;
        public const int TM_DEV_MULTI_TOUCH_SUPPORT = 2308;
        public const int TM_DEV_GET_RESOLUTION = 2309;
        public const int TM_DEV_SET_RESOLUTION = 2310;
        public const int TM_DEV_SET_ENCODER = 2311;
        public const int TM_DEV_SET_FPS = 2312;
        public const int TM_DEV_SET_GOP = 2313;
        public const int TM_DEV_GET_KEYFRAME = 2314;
        public const int TM_DEV_MOUSE_EVENT = 2315;
        public const int TM_DEV_KEY_EVENT = 2316;
        public const int TM_DEV_SET_PAUSE = 2317;
        public const int TM_DEV_MULTI_TOUCH = 2318;
        public const int TM_DEV_SNAPSHOT = 2319;
        public const int TM_PRO_CONNECT = 2321;
        public const int TM_PRO_START = 2322;
        public const int TM_PRO_SET_ENCODER = 2323;
        public const int TM_PRO_GET_INFO = 2324;
        public const int TM_PRO_DISCONNECT = 2325;
        public const int TM_PRO_TOPAPP = 2326;
        public const int TM_PRO_TEXT = 2327;
        public const int TM_PRO_SET_IME = 2328;
        public const int TM_PRO_WAKEUP_IME = 2350;
        public const int TM_DEV_SCREEN_STATUS = 2359;
        public const int TM_PRO_GET_IMEI = 2360;
        public const int TM_PRO_DOWNLOAD_APP_FOLDER = 2361;
        public const int TM_PRO_APP_INSTALL_RUNNING = 2363;
        public const int TM_DEV_VC = 2329;
        public const int TM_DEV_DECRYPT = 2332;
        public const int TM_PRO_GET_MOUSE_STATUS = 2349;
        public const int TM_PRO_AUTO_SLEEP = 2333;
        public const int TM_PRO_BRIGHTLESS = 2334;
        public const int TM_PRO_SIGMA_IME = 2335;
        public const int TM_PRO_IME_STATUS = 2336;
        public const int TM_PRO_INPUT_TEXT = 2337;
        public const int TM_PRO_SET_ALIAS = 2338;
        public const int TM_PRO_GET_ALIAS = 2339;
        public const int TM_PRO_DEV_INFO = 2340;
        public const int TM_DEV_DEV_INFO = 2370;
        public const int TM_PRO_CNT_INFO = 2341;
        /// <summary>
        /// Has the same value, 2319, as TM_DEV_SNAPSHOT above, and also as WIFI_DISCONNECT_START
        /// (2017 + 300 + 2) further down.
        /// </summary>
        public const int TM_PRO_SCREEN_SHOT_INFO = 2319;
        public const int TM_PRO_APK_DOWNLOAD_INFO = 2351;
        public const int TM_PRO_VIP_DISCONNECT = 2364;
        public const int TM_PRO_THB_STATUS = 2371;
        public const int TM_PRO_MOBILE_INFO = 2365;
        public const int TM_DEV_NATIVE_QUERY = 2373;
        public const int TM_PRO_PURCHASE = 2374;
        public const int TM_PRO_PURCHASE2DB = 2375;
        public const int TM_DEV_FILEUPLOAD = 2357;
        public const int TM_DEV_FILEUPLOAD_CANCEL = 2358;
        public const int TM_PRO_CLIPBOARD_SWITCH = 2376;
        public const int TM_PRO_CLIPBOARD_CONTENT = 2377;
        public const int TM_PRO_FILE_TRANS_DONE = 2378;
        public const int TM_PRO_INSTALL_APK = 2379;
        public const int TM_PRO_LAUNCH_APK = 2380;
        public const int TM_PRO_CONNECT_PURCHASE = 2381;
        public const int TM_PRO_DISCONNECT_PURCHASE = 2382;
        public const int TM_PRO_GET_BRIGHTNESS_VOL = 2383;
        public const int TM_PRO_SET_MEDIA_VOL = 2384;
        public const int TM_PRO_SET_RING_VOL = 2385;
        public const int TM_PRO_THC_STATUS = 2386;
        public const int TM_PRO_HDMI_MODE = 2387;
        public const int TM_PRO_SFAUDIO_STATUS = 2388;
        public const int TM_PRO_SHOW_IME_DIALOG = 2389;
        public const int TM_PRO_FILE_PATH = 2390;
        public const int TM_PRO_HOTKEY_ALPHA = 2391;
        public const int TM_PRO_HOTKEY_CONTENT = 2392;
        public const int TM_PRO_HOTKEY_SHOW = 2393;
        public const int TM_PRO_PERMISSION_STATUS = 2400;
        public const int TM_PRO_REQUEST_PERMISSION = 2401;
        public const int TM_PRO_ERROR = 2402;
        public const int TM_PRO_HEARTBEAT_REQUEST = 2403;
        public const int TM_PRO_HEARTBEAT_REPLY = 2404;
        public const int TM_PRO_CALIBRATION_STATUE_REQUEST = 2405;
        public const int TM_PRO_CALIBRATION_STATUE_REPLY = 2406;
        public const int TM_PRO_CHECK_APP_INSTALL_REQUEST = 2407;
        public const int TM_PRO_CHECK_APP_INSTALL_REPLY = 2408;

        /// <summary>
        /// Setting keys whose value equals the identifier, like the other string keys.
        /// </summary>
        public const string SCREEN_ASPECT_RATIO_STRETCH = "SCREEN_ASPECT_RATIO_STRETCH";
        public const string WINDOW_SIZE_AND_LOCTION_FLAG = "WINDOW_SIZE_AND_LOCTION_FLAG";

        public const string MOUSE_CURSOR_STYLE = "MOUSE_CURSOR_STYLE";
        /// <summary>
        /// Each cursor style has a string key plus two Cursor fields, one normal and one for
        /// right-click. All the Cursor fields start as null and nothing in this class loads them,
        /// so readers must handle null.
        /// </summary>
        public static System.Windows.Input.Cursor CURSOR_STYLE = null;
        public static System.Windows.Input.Cursor CURSOR_STYLE_RIGHT_MOUSE_CLICK = null;
        public const string CURSOR_DEFUALT = "CURSOR_DEFUALT";
        public static System.Windows.Input.Cursor CURSOR_STYLE_DEFUALT = null;
        public static System.Windows.Input.Cursor CURSOR_STYLE_DEFUALT_RIGHT_MOUSE_CLICK = null;
        public const string CURSOR_CRYSTAL_BLUE = "CURSOR_CRYSTAL_BLUE";
        public static System.Windows.Input.Cursor CURSOR_STYLE_CRYSTAL_BLUE = null;
        public static System.Windows.Input.Cursor CURSOR_STYLE_CRYSTAL_BLUE_RIGHT_MOUSE_CLICK = null;
        public const string CURSOR_CRYSTAL_GOLD = "CURSOR_CRYSTAL_GOLD";
        public static System.Windows.Input.Cursor CURSOR_STYLE_CRYSTAL_GOLD = null;
        public static System.Windows.Input.Cursor CURSOR_STYLE_CRYSTAL_GOLD_RIGHT_MOUSE_CLICK = null;

        public const string CURSOR_CRYSTAL_PURPLE = "CURSOR_CRYSTAL_PURPLE";
        public static System.Windows.Input.Cursor CURSOR_STYLE_CRYSTAL_PURPLE = null;
        public static System.Windows.Input.Cursor CURSOR_STYLE_CRYSTAL_PURPLE_RIGHT_MOUSE_CLICK = null;

        public const string CURSOR_IRONWARE_STONE = "CURSOR_IRONWARE_STONE";
        public static System.Windows.Input.Cursor CURSOR_STYLE_IRONWARE_STONE = null;
        public static System.Windows.Input.Cursor CURSOR_STYLE_IRONWARE_STONE_RIGHT_MOUSE_CLICK = null;
        public const string CURSOR_IRONWARE_SWORD = "CURSOR_IRONWARE_SWORD";
        public static System.Windows.Input.Cursor CURSOR_STYLE_IRONWARE_SWORD = null;
        public static System.Windows.Input.Cursor CURSOR_STYLE_IRONWARE_SWORD_RIGHT_MOUSE_CLICK = null;
        public const string CURSOR_STEEL_BLUE = "CURSOR_STEEL_BLUE";
        public static System.Windows.Input.Cursor CURSOR_STYLE_STEEL_BLUE = null;

        public static System.Windows.Input.Cursor CURSOR_STYLE_STEEL_BLUE_RIGHT_MOUSE_CLICK = null;
        public const string CURSOR_STEEL_GOLD = "CURSOR_STEEL_GOLD";
        public static System.Windows.Input.Cursor CURSOR_STYLE_STEEL_GOLD = null;
        public static System.Windows.Input.Cursor CURSOR_STYLE_STEEL_GOLD_RIGHT_MOUSE_CLICK = null;
        public const string CURSOR_STEEL_RED = "CURSOR_STEEL_RED";
        public static System.Windows.Input.Cursor CURSOR_STYLE_STEEL_RED = null;
        public static System.Windows.Input.Cursor CURSOR_STYLE_STEEL_RED_RIGHT_MOUSE_CLICK = null;

        /// <summary>
        /// Non-negative codes mean completed or still in progress, and negative codes are failures
        /// from -1 to -12, so "code &lt; 0" is a general error test.
        /// </summary>
        public const int RETCODE_COMPLETED = 0;
        public const int RETCODE_RUNNING = 1;
        public const int RETCODE_TIMEOUT = 2;
        public const int RETCODE_TERMINATED = 3;
        public const int RETCODE_ERROR = -1;
        public const int RETCODE_INVALID_PARAM = -2;
        public const int RETCODE_MEMORY_NOT_ENOUGH = -3;
        public const int RETCODE_MAX_LIMIT = -4;
        public const int RETCODE_NOT_FOUND = -5;
        public const int RETCODE_NOT_EXIST = -6;
        public const int RETCODE_ALREADY_EXIST = -7;
        public const int RETCODE_UNEXPECTED_INPUT = -8;
        public const int RETCODE_UNEXPECTED_OUTPUT = -9;
        public const int RETCODE_PROCESS_EXCEPTION = -10;
        public const int RETCODE_ABORT = -11;
        public const int RETCODE_NOT_IMPLEMENTED = -12;
        /// <summary>
        /// Indexes 0 to 7 into a port table. CONFIG_FORWARD_PORTS_MAX is 8, the count, so an array
        /// sized by it has exactly one slot per index.
        /// </summary>
        public const int CONFIG_SERVICE_CONTROL_PORT_INDEX = 0;
        public const int CONFIG_SERVICE_SCREEN_PORT_INDEX = 1;
        public const int CONFIG_SERVICE_AUDIO_PORT_INDEX = 2;
        public const int CONFIG_SERVICE_DATA_PORT_INDEX = 3;
        public const int CONFIG_APPLICATION_PORT_INDEX = 4;
        public const int CONFIG_DAEMON_CONTROL_PORT_INDEX = 5;
        public const int CONFIG_DAEMON_SCREEN_PORT_INDEX = 6;
        public const int CONFIG_DAEMON_DATA_PORT_INDEX = 7;
        public const int CONFIG_FORWARD_PORTS_MAX = 8;

        public const int PERMISSION_TARGET_HOTKET = 1;

        /// <summary>
        /// VBR is 1 and CBR is 2. BITRATE_MODE_SECURITY_CHECK validates against
        /// SoftwareSettingViewModel constants instead of these.
        /// </summary>
        public const int BITRATE_MODE_VBR = 1;
        public const int BITRATE_MODE_CBR = 2;

        /// <summary>
        /// Codec ids 4 to 9. The values 5 to 7 coincide with SET_DEV_ENCODER_HA2,
        /// SET_DEV_ENCODER_HA1 and SET_DEV_ENCODER_SFC.
        /// </summary>
        public const int RSU_CODEC_JPEG = 4;
        public const int RSU_CODEC_HA2 = 5;
        public const int RSU_CODEC_HA1 = 6;
        public const int RSU_CODEC_SFC = 7;
        public const int RSU_CODEC_HE1 = 8;
        public const int RSU_CODEC_HE2 = 9;

        public const int RECORDER_MODEL_INTERNAL = 1;
        public const int RECORDER_MODEL_EXTERNAL = 2;

        /// <summary>
        /// Bare file names with no folder. They are not combined with TG_LOG_PATH in this class.
        /// </summary>
        public const string LOG_NAME = "evlazo.log";
        public const string JS_LOG_NAME = "macro_javascript.log";

        #region 解决 Log 打印时间禁止异步出现 DateTime错误问题
        /// <summary>
        /// The four fields below initialise in declaration order. _epoch must stay above
        /// _startMillis, which reads it; otherwise _startMillis would subtract
        /// default(DateTimeOffset) instead of the Unix epoch and come out far too large. _offset
        /// and _startMillis are captured at nearly the same instant and together form the base
        /// point for GetCurrentTimeMillis.
        /// </summary>
        private static readonly DateTimeOffset _epoch = new DateTimeOffset(1970, 1, 1, 0, 0, 0, TimeSpan.Zero);
        // 初始化标记
        private static readonly long _offset = Stopwatch.GetTimestamp();
        // 初始化时的 Unix 毫秒
        private static readonly long _startMillis = (DateTimeOffset.UtcNow - _epoch).Ticks / TimeSpan.TicksPerMillisecond;
        // 每秒计时器滴答数
        private static readonly double _frequency = (double)TimeSpan.TicksPerSecond / Stopwatch.Frequency;

        /// <summary>
        /// Wall-clock Unix milliseconds, which jump whenever the system clock is adjusted. Its name
        /// differs from the monotonic GetCurrentTimeMillis only in the case of the first letter, so
        /// picking the wrong one still compiles.
        /// </summary>
        public static long getCurrentTimeMillis()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        }

        public static string getCurrentDate()
        {
            // Local time as fourteen digits with no separators: year, month, day, hour, minute,
            // second. Strings in this format sort in time order when compared as text.
            return DateTime.Now.ToString("yyyyMMddHHmmss");
        }

        /// <summary>
        /// Monotonic millisecond clock built from Stopwatch ticks, so wall-clock adjustments cannot
        /// make it jump backwards. The result is the Unix time in milliseconds captured when the
        /// class was initialised plus the milliseconds elapsed since then. `_frequency` turns
        /// Stopwatch counts into 100 ns TimeSpan ticks, which are converted to milliseconds.
        /// </summary>
        public static long GetCurrentTimeMillis()
        {
            // Example: if Stopwatch.Frequency is 10,000,000, then _frequency is 1.0. A diff of
            // 25,000,000 counts then gives 25,000,000 ticks, and 25,000,000 / 10,000 is 2,500 ms
            // added to _startMillis.
            long diff = Stopwatch.GetTimestamp() - _offset;
            long ticks = (long)(diff * _frequency);
            return _startMillis + ticks / TimeSpan.TicksPerMillisecond;
        }
        #endregion

        #region AnimateWindow
        /// <summary>
        /// Win32 AnimateWindow flags meant to be combined with bitwise OR. For example, AW_SLIDE |
        /// AW_HOR_POSITIVE is 0x00040001, and adding AW_HIDE gives 0x00050001.
        /// </summary>
        public const int AW_HOR_POSITIVE = 0x00000001;
        public const int AW_HOR_NEGATIVE = 0x00000002;
        public const int AW_VER_POSITIVE = 0x00000004;
        public const int AW_VER_NEGATIVE = 0x00000008;
        public const int AW_CENTER = 0x00000010;
        public const int AW_HIDE = 0x00010000;
        public const int AW_ACTIVATE = 0x00020000;
        public const int AW_SLIDE = 0x00040000;
        public const int AW_BLEND = 0x00080000;
        #endregion

        #region WIFI链接过程信息提示状态
        /// <summary>
        /// Wi-Fi connection status codes run from 0 to 3.
        /// </summary>
        public const int CS_UPDATE_INFOTEXT = 0;
        public const int CS_SHOW_CONNECTHELPER = 1;
        public const int CS_HIDE_CONNECTHELPER = 2;
        public const int CS_SET_CODE = 3;

        #endregion

        private const int MES = 16;

        #region WM_SYSCOMMAND
        /// <summary>
        /// 消息定义常数[移动鼠标，则所在窗体成为活动窗体]
        /// </summary>
        public const int WM_SYSCOMMAND = 0x112;
        /// <summary>
        /// 预置常数用于设定活动窗口[WM_SYSCOMMAND]
        /// </summary>
        public const int SC_MOVE = 0xF010;
        /// <summary>
        /// 设定FORM的Caption[WM_SYSCOMMAND]
        /// </summary>
        public const int HTCAPTION = 0x2;
        // 窗口border[鼠标移动到边框和四角自动变换成相应的鼠标形状]
        public const int HTLEFT = 10;
        /// <summary>
        /// Together with HTLEFT above, the values 10 to 17 are the Win32 WM_NCHITTEST codes for the
        /// window edges and corners. HTCAPTION (2) marks the title bar, and SC_MOVE + HTCAPTION
        /// gives 0xF012.
        /// </summary>
        public const int HTRIGHT = 11;
        public const int HTTOP = 12;
        public const int HTTOPLEFT = 13;
        public const int HTTOPRIGHT = 14;
        public const int HTBOTTOM = 15;
        public const int HTBOTTOMLEFT = 16;
        public const int HTBOTTOMRIGHT = 17;
        #endregion

        /// <summary>
        /// 员工反馈验证返回值：true
        /// </summary>
        public static int VIP_VERIFICATION_RESULT_TRUE = 1;
        /// <summary>
        /// 员工反馈验证返回值：false
        /// </summary>
        public static int VIP_VERIFICATION_RESULT_FALSE = -1;
        /// <summary>
        /// 员工反馈验证返回值：未验证
        /// </summary>
        public static int VIP_VERIFICATION_RESULT_UNVERIFY = 0;
        /// <summary>
        /// 员工反馈验证返回值：unknown
        /// </summary>
        public static int VIP_VERIFICATION_RESULT_UNKNOWN = -9;
        /// <summary>
        /// 员工反馈验证返回值：异常
        /// </summary>
        public static int VIP_VERIFICATION_RESULT_EXCEPTION = -99;

        /// <summary>
        /// Auto-properties with no initialiser, so both start false.
        /// </summary>
        public static bool DeveloperModeFlag { get; set; }
        public static bool International { get; set; }
        /// <summary>
        /// A public mutable flag, false at start-up, that any caller can flip for the whole
        /// process.
        /// </summary>
        public static bool FREE_HOT_KEY_VIP_CHECK_FLAG = false;

        #region 定义全局通讯端口
        /// <summary>
        ///  图像传输TCP连接端口(12001)
        /// </summary>
        public const int PORT_MA_CONTROL = 12001;
        /// <summary>
        /// 控制录制通道TCP连接端口(12002)
        /// </summary>
        public const int PORT_MA_SCREEN = 12002;
        /// <summary>
        /// 投屏连接端口
        /// </summary>
        public const int PORT_PROJECTION = 12003;
        /// <summary>
        /// 投屏数据流连接端口
        /// </summary>
        public const int PORT_PROJECTION_DATA = 12028;
        /// <summary>
        /// 控制APK启动TCP连接端口(12010)
        /// </summary>
        public const int PORT_APK_CONTROL = 12010;
        /// <summary>
        /// 控制下载的应用连接端口
        /// </summary>
        public const int PORT_APP_CONTROL = 12026;
        /// <summary>
        /// 控制交互数据流程连接端口
        /// </summary>
        public const int PORT_DATA_CONTROL = 12015;
        /// <summary>
        ///  获取音频连接端口
        /// </summary>
        public const int PORT_AUDIO_CONTROL = 12012;
        /// <summary>
        /// UDP后台监听端口(12011)
        /// </summary>
        public const int DEFAULT_BACKGROUND_LISTENER_UDP_PORT = 12011;
        /// <summary>
        /// TCP后台监听端口(12013)
        /// </summary>
        public const int DEFAULT_BACKGROUND_LISTENER_TCP_PORT = 12013;
        /// <summary>
        /// PC在需要TCP建立连接前，会先进行用UDP广播PC的IP，（PORT_BROADCAST_RECEIVE_CLIENT_PACKAGE）：（AUTHENTIFICATION_DEV）
        ///  手机端接收此包以后，继续用UDP启动[PORT_UDP_BROADCAST_CONNECTION]偿试收广播让PC知道手机端的存在，然后在PC端建立获取Client IP和PORT的连接。
        /// </summary>
        public const int PORT_BROADCAST_RECEIVE_CLIENT_PACKAGE = 12016;
        /// <summary>
        /// 12016 and 12017 form the UDP discovery pair described above, and 12025 is a further UDP
        /// port. The thirteen ports in this region all lie between 12001 and 12028 and no two share
        /// a value.
        /// </summary>
        public const int PORT_UDP_BROADCAST_CONNECTION = 12017;
        public const int PORT_UDP_BROADCAST_HDMI = 12025;
        #endregion

        /// <summary>
        /// 设备管理器发送消息到主窗体
        /// </summary>
        public const int WINDOW_MSG_BY_DEVICES_MANAGER = UI_DEVICE_MANAGER_STATUS;
        /// <summary>
        /// ScreenClient发送消息到主窗体
        /// </summary>
        public const int WINDOW_MSG_BY_SCREEN_CLIENT = WINDOW_MSG_BY_DEVICES_MANAGER + 100;
        /// <summary>
        /// MobileAgent发送消息到主窗体
        /// </summary>
        public const int WINDOW_MSG_BY_MOBILE_AGENT = WINDOW_MSG_BY_DEVICES_MANAGER + 200;
        /// <summary>
        /// The message bases are offsets from 2017: 2117 for the screen client, 2217 for the mobile
        /// agent and 2317 for Wi-Fi connect.
        /// </summary>
        public const int WINDOW_MSG_BY_WIFI_CONNECT = WINDOW_MSG_BY_DEVICES_MANAGER + 300;

        /// <summary>
        /// These are 2318 and 2319, the same numbers as TM_DEV_MULTI_TOUCH and TM_DEV_SNAPSHOT, so
        /// they cannot be case labels in one switch with those commands.
        /// </summary>
        public const int WIFI_CONNECT_START = WINDOW_MSG_BY_WIFI_CONNECT + 1;//连接wifi过程开始
        public const int WIFI_DISCONNECT_START = WINDOW_MSG_BY_WIFI_CONNECT + 2;//断开wifi过程结束

        /// <summary>
        /// 控制客户端链接错误次数,如果次数超过2次，弹出提示窗口
        /// </summary>
        public const int UI_CONNECTION_ERR = 1017;

        /// <summary>
        /// Base value 16 for the SCREEN_* connection codes below. SCREEN_MSG_CONNECT_STATUS also
        /// equals 16.
        /// </summary>
        public const int CONNECT_MSG = 16;


        #region 屏幕消息
        /// <summary>
        /// Screen message codes run from 1 to 16 without gaps.
        /// </summary>
        public const int SCREEN_MSG_OK = 1;
        public const int SCREEN_MSG_RECVDATA_ERR = 2;
        public const int SCREEN_MSG_NOTICE = 3;
        public const int SCREEN_MSG_RESOLUTION = 4;
        public const int SCREEN_MSG_DECODER_INITIALIZED = 5;
        public const int SCREEN_MSG_CONNECT_SUCCESS = 6;
        public const int SCREEN_MSG_SOCKET = 7;
        public const int SCREEN_MSG_CONNECT_FAILED = 8;
        public const int SCREEN_MSG_DECODING_FAILED = 9;
        public const int SCREEN_MSG_ANGLE = 10;
        public const int SCREEN_MSG_PROFILE = 11;
        public const int SCREEN_MSG_AUDIO_START = 12;
        public const int SCREEN_MSG_AUDIO_OVER = 13;
        public const int SCREEN_MSG_RENDER_MODE_CHANGED = 14;
        public const int SCREEN_MSG_REINIT_DECODER = 15;
        public const int SCREEN_MSG_CONNECT_STATUS = 16;
        #endregion

        /// <summary>
        /// 设置消息:QuickScreen
        /// </summary>
        public const int SETTING_MSG_QUICK_SCREEN = 110;

        /// <summary>
        /// Derived from CONNECT_MSG, these run from 16 to 22. SCREEN_DISCONNECTED equals
        /// SCREEN_MSG_CONNECT_STATUS (16), and SCREEN_CONNECT_FAILED (18) is reused as
        /// APK_VERSION_ERR.
        /// </summary>
        public const int SCREEN_DISCONNECTED = CONNECT_MSG;
        public const int SCREEN_RECV_DATA_FAILED = CONNECT_MSG + 1;
        public const int SCREEN_CONNECT_FAILED = CONNECT_MSG + 2;
        public const int SCREEN_DECODING_FAILED = CONNECT_MSG + 3;
        public const int SCREEN_CONNECT_MA_FAILED = CONNECT_MSG + 4;
        public const int SCREEN_DISCONNECT = CONNECT_MSG + 5;
        public const int SCREEN_DISCONNECT_TIPS = CONNECT_MSG + 6;

        /// <summary>
        /// Device-manager status codes run from 2017 to 2029. UI_DEVICE_MANAGER_STATUS is also the
        /// base of the WINDOW_MSG_BY_* offsets above.
        /// </summary>
        public const int UI_DEVICE_MANAGER_STATUS = 2017;
        public const int CONNECT_DEVICE = 2018;
        public const int NEW_DEVICE = 2019;//一个新的设备连接，PC端发送到主窗体的提示消息

        public const int CANCEL_SIMULATED_CLICK_WND = 2020;//取消模拟点击
        public const int NO_DEVICE = 2021;//设备被拔出时
        public const int DEVICE_INIT_RUNNING = 2022;
        public const int CONNECTION_REFUSED = 2023;//连接超时，提示对方拒绝连接
        public const int DEVICE_INIT_FAILED = 2024;
        public const int DEVICE_AGREE_CONNECT = 2025;//对方同意连接

        /// <summary>
        /// 设备链接成功以后，且是自动链接情况下，PC端发送到主窗体的提示消息
        /// </summary>
        public const int DEVICE_INFO_REFESH = 2026;

        /// <summary>
        /// 设备链接成功以后，且是没有链接成功的情况下，PC端发送到主窗体的提示消息-创建对应的设备窗体
        /// </summary>
        public const int DEVICE_CREAT_WINDOW = 2027;

        /// <summary>
        /// 设备链接成功以后，设置窗体链接状态
        /// </summary>
        public const int CONNECT_STATUS_REFRESH = 2028;

        /// <summary>
        /// Demo Web 根据配置打开要连接失败的网页
        /// </summary>
        public const int CONNECT_FAIL_WEBPAGE = 2029;

        public const int UI_DEVICE_MANAGER_ERR = 3017;//设备管理器线程上抛的消息的类型。
        public const int ADB_INIT_FAILED = 3018;
        public const int INSTALL_APK_ERR = 3019;
        public const int ADB_COLLISION = 3020;//adb冲突错误；

        /// <summary>
        /// These continue the 3017-based error codes after ADB_COLLISION (3020): SIMULATED_CLICK is
        /// 3021 and DRIVER_INSTALL_CONFIRM is 3026.
        /// </summary>
        public const int SIMULATED_CLICK = UI_DEVICE_MANAGER_ERR + 4;//无线下检验;
        public const int ADB_STATUS_UNAUTHORIZED = UI_DEVICE_MANAGER_ERR + 5;//USB授权
        public const int ADB_SHELL_INPUT_ENABLE = UI_DEVICE_MANAGER_ERR + 6;
        public const int INSTALL_FAILED_USER_RESTRICTED = UI_DEVICE_MANAGER_ERR + 7;//USB授权
        public const int USB_DEBUG_ENABLE = UI_DEVICE_MANAGER_ERR + 8;//USB调试模式
        public const int DRIVER_INSTALL_CONFIRM = UI_DEVICE_MANAGER_ERR + 9;//驱动授权


        public const int UI_MA_CLIENT_STATUS = 4017;
        /// <summary>
        /// Offset 0, so this is the same number as UI_MA_CLIENT_STATUS (4017).
        /// </summary>
        public const int PROJECTION_NON_VIP = UI_MA_CLIENT_STATUS + 0;

        public const int UI_SCREEN_CLIENT_STATUS = 5017;
        /// <summary>
        /// Screen-client codes run from 5017 to 5025, each one offset from
        /// SCREEN_CONNECTION_SUCCESS, which equals the block base.
        /// </summary>
        public const int SCREEN_CONNECTION_SUCCESS = UI_SCREEN_CLIENT_STATUS + 0;
        public const int SCREEN_DECODER_INITIALIZED = SCREEN_CONNECTION_SUCCESS + 1;
        public const int SCREEN_RESOLUTION_CHANGED = SCREEN_CONNECTION_SUCCESS + 2;
        public const int SCREEN_ANGLE_CHANGED = SCREEN_CONNECTION_SUCCESS + 3;
        public const int SCREEN_NATIVE_NOT_AVAILABLE = SCREEN_CONNECTION_SUCCESS + 4;
        public const int SCREEN_AUDIO_START = SCREEN_CONNECTION_SUCCESS + 5;
        public const int SCREEN_AUDIO_OVER = SCREEN_CONNECTION_SUCCESS + 6;
        public const int SCREEN_SEEK_IMAGE_STOP = SCREEN_CONNECTION_SUCCESS + 7;
        public const int SCREEN_CONNECT_TIMEOUT_CONFRIM = SCREEN_CONNECTION_SUCCESS + 8;


        public const int UI_WIFI = 6017;
        /// <summary>
        /// Both UI_WIFI and REMIN_BUY_VIP_TIP are 6017, so a received 6017 cannot be told apart
        /// from the number alone.
        /// </summary>
        public const int REMIN_BUY_VIP_TIP = 6017;
        public const int GET_DEVICE_INFO = 6018;

        /// <summary>
        /// Equals SCREEN_CONNECT_FAILED, 16 + 2 = 18.
        /// </summary>
        public const int APK_VERSION_ERR = SCREEN_CONNECT_FAILED;
        public const int UI_AUDIO_TRANSMISSION_STATUS = 7017;
        /// <summary>
        /// Audio and permission codes run from 7017 to 7020, and the first equals the block base.
        /// </summary>
        public const int RECORD_AUDIO_PERMISSION = UI_AUDIO_TRANSMISSION_STATUS + 0;
        public const int PROJECTION_PERMISSION = UI_AUDIO_TRANSMISSION_STATUS + 1;
        public const int LOCK_APP = UI_AUDIO_TRANSMISSION_STATUS + 2;
        /// <summary>
        /// 音频传输失败
        /// </summary>
        public const int AUDIO_TRANSMISSION_FAILED = UI_AUDIO_TRANSMISSION_STATUS + 3;

        public const int CONNECT_WINDOW_STATUS = 8017;
        public const int MAN_WIFI_CONNECT_START = 16018;
        /// <summary>
        /// The manual Wi-Fi steps are 16018, 16019 and 16020, each one more than the previous.
        /// </summary>
        public const int WIFI_ADBTCPIP_START_APK_COMPLETED = MAN_WIFI_CONNECT_START + 1;
        public const int WIFI_ADBTCPIP_START_MA_COMPLETED = WIFI_ADBTCPIP_START_APK_COMPLETED + 1;

        public static int doHandlerNegativeCoordinates(int val, int maxVal)
        {
            return val;
        }

        #region 为Window对话框，进行居中计算
        /// <summary>
        /// 为Window对话框，进行居中计算
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="dialog"></param>
        public static void doDialogCenterToScreen(Window owner, Window dialog)
        {

            // If either window is null the call does nothing. The dialog is centred over the owner
            // window, not over the screen. Example: an owner at Left 100 that is 800 wide and a
            // dialog 400 wide give Left 100 + (800 - 400) / 2 = 300; Top is computed the same way
            // from the heights.
            if (owner != null && dialog != null)
            {
                dialog.Left = owner.Left + (owner.Width - dialog.Width) / 2;
                dialog.Top = owner.Top + (owner.Height - dialog.Height) / 2;

            }
        }

        public static void doDialogCenterOnForm(DevicesMainWindow form, Window dialog)
        {
            if (form != null && dialog != null)
            {
                // Same centring as doDialogCenterToScreen, but the owner position and size are
                // truncated to int before the math, and the result is truncated again. For
                // example, owner Left 100.7, width 801 and dialog width 400 give 100 + 401 / 2.0 =
                // 300.5, which is stored as 300.
                Point p = new Point();
                p.X = (int)form.Left;
                p.Y = (int)form.Top;
                int ownerWith = (int)form.Width;
                int ownerHeight = (int)form.Height;
                int x = (int)(p.X + (ownerWith - dialog.Width) / 2d);
                int y = (int)(p.Y + (ownerHeight - dialog.Height) / 2d);
                dialog.Left = x;
                dialog.Top = y;
            }
        }
        #endregion

        #region 同设置获取截图路径
        public static string getScreenOrRecordSavePath()
        {
            // Starts from the built-in default folder, and switches to the user's saved folder
            // only when that setting is neither null nor empty.
            string savePath = EvlaZo.Setting.SettingConstant.SCREEN_SHOT_SAVED_FOLDER;
            try
            {
                String path = GlobalSettingValue.getInstance().getSettingValue(SettingConstant.SETTING_SCREEN_SHOT_AND_RECORD_PATH);
                if (!StringHelper.IsNullOrEmpty(path))
                {
                    savePath = path;
                }
            }
            catch (Exception e)
            {
                // Any failure while reading the setting is logged, and the default chosen above is
                // returned, so the caller always gets a path string and never this exception.
                Log.SystemErr("", MethodBase.GetCurrentMethod().DeclaringType.Name, "", "Screenshot: open File {" + savePath + "} fail. " + e.ToString());
            }
            return savePath;
        }

        public static string getApkSavePath()
        {
            // Same fallback pattern as getScreenOrRecordSavePath, using the APK folder default and
            // setting.
            string savePath = EvlaZo.Setting.SettingConstant.SCREEN_APK_SAVED_FOLDER;
            try
            {
                String path = GlobalSettingValue.getInstance().getSettingValue(SettingConstant.SETTING_APK_SAVED_PATH);
                if (!StringHelper.IsNullOrEmpty(path))
                {
                    savePath = path;
                }
            }
            catch (Exception e)
            {
                Log.SystemErr("", MethodBase.GetCurrentMethod().DeclaringType.Name, "", "Screenshot: open File {" + savePath + "} fail. " + e.ToString());
            }
            return savePath;
        }


        public static string getJsModuleSavePath()
        {
            // Same fallback pattern, for the script-module folder.
            string savePath = EvlaZo.Setting.SettingConstant.JS_MODULE_SAVED_FOLDER;
            try
            {
                String path = GlobalSettingValue.getInstance().getSettingValue(SettingConstant.JS_MODULE_SAVED_SAVED_PATH);
                if (!StringHelper.IsNullOrEmpty(path))
                {
                    savePath = path;
                }
            }
            catch (Exception e)
            {
                Log.SystemErr("", MethodBase.GetCurrentMethod().DeclaringType.Name, "", "js module: open File {" + savePath + "} fail. " + e.ToString());
            }
            return savePath;
        }
        #endregion

        #region C#精确实现线程带有毫秒级的延时 => 相当于Android中的Thread.Sleep(Long time);
        /// <summary>
        /// 相当于Android中的Thread.Sleep(Long time),<para></para>
        /// public static void Sleep(int ms);
        /// </summary>
        /// <param name="ms"></param>
        public static void Sleep(int ms)
        {
            // A zero or negative ms returns at once. Otherwise the method sleeps coarsely for ms -
            // 16 and then yields with Sleep(0) until the stopwatch reaches ms. Example: ms = 50
            // sleeps 34 first and then spins; ms = 10 gives a delay of -6, so it skips the coarse
            // sleep and spins for the whole 10 ms, keeping a CPU core busy.
            if (ms > 0)
            {
                Stopwatch sw = Stopwatch.StartNew();
                int delay = ms - 16;
                if (delay > 0)
                {
                    System.Threading.Thread.Sleep(delay);//先休眠毫秒级
                }
                // Sleep(0) gives up the rest of the time slice but can return at once, so this
                // loop keeps the CPU busy while it waits.
                while (sw.ElapsedMilliseconds < ms)
                {
                    //空转消耗CPU 直到满足ms后停止
                    System.Threading.Thread.Sleep(0);
                }
            }
        }
        #endregion

        #region ==============16进制数据处理=================
        public static short LOshort(uint value)
        {
            // Keeps the low 16 bits and reinterprets them as signed. Example: 0x0001FFFF gives
            // 0xFFFF, which is -1 as a short.
            return (short)(value & 0xffff);
        }
        public static short HIshort(uint value)
        {
            // Shifts out the low half, and the cast to short can turn the result negative. For
            // example, 0x0001FFFF gives 1, but 0x80000000 gives 0x8000, which is -32768.
            return (short)(value >> 16);
        }
        #endregion

        #region 非ASCII转换成Unicode编码
        /**
         * 字符串转换Unicode
         * 非ASCII转换成Unicode编码
         * @param string 要转换的字符串
         * @return unicode
         */
        public static string ToUnicodeString(string str)
        {
            StringBuilder strResult = new StringBuilder();
            if (!string.IsNullOrEmpty(str))
            {
                for (int i = 0; i < str.Length; i++)
                {
                    strResult.Append("\\u");
                    strResult.Append(((int)str[i]).ToString("x"));
                }
            }
            return strResult.ToString();
        }

        public static string FromUnicodeString(string str)
        {
            StringBuilder strResult = new StringBuilder();
            if (!string.IsNullOrEmpty(str))
            {
                string[] strlist = str.Replace("\\", "").Split('u');
                try
                {
                    for (int i = 1; i < strlist.Length; i++)
                    {
                        //将unicode字符转为10进制整数，然后转为char中文字符  
                        int number = Convert.ToInt32(strlist[i], 16);
                        strResult.Append((char)number);
                    }
                }
                catch (FormatException ex)
                {
                    Log.UserErr("", MethodBase.GetCurrentMethod().DeclaringType.Name, "", ex.ToString());
                    // Only FormatException, raised when a piece is not hex, reaches this fallback.
                    // It logs the error and returns Regex.Unescape of the original input. Other
                    // exceptions from the conversion propagate to the caller.
                    return System.Text.RegularExpressions.Regex.Unescape(str);
                }
            }
            return strResult.ToString();
        }

        #endregion

        #region 通用查找子控件 FindVisualChild
        ///<summary>     
        ///查找子控件
        ///</summary >     
        ///<typeparam name="T">子控件类型</typeparam>     
        ///<param name="parent">父控件</param>     
        ///<returns></returns>     
        public static T FindVisualChild<T>(DependencyObject parent)
            where T : DependencyObject
        {
            // A depth-first search that checks each child before descending into it. Example: with
            // children A (a Grid containing Button B) and C (a Button), searching for Button
            // returns B, because A's subtree is searched before C is looked at.
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                if (child is T)
                {
                    return (T)child;
                }

                T childOfChild = FindVisualChild<T>(child);
                if (childOfChild != null)
                    return childOfChild;
            }
            // Returns null when no descendant of type T exists, including when parent has no
            // children.
            return null;
        }

        #endregion


        #region 支持C#多线程 键
        /// <summary>
        /// 将自己定义的值添加到 ConcurrentDictionary
        /// </summary>
        /// <param name="result"></param>
        /// <param name="key"></param>
        /// <param name="val"></param>
        public static void addDataToTable(ConcurrentDictionary<string, TGMobileConnectedFailedBean> result, string key, TGMobileConnectedFailedBean val)
        {
            // The net effect is insert-or-replace: after the call, val is stored under key whether
            // or not the key was present. ConcurrentDictionary's indexer setter alone already adds
            // or replaces. The same pattern repeats in every overload below except the
            // GameControlContinuousClickThreadEle one.
            if (result.ContainsKey(key))
            {
                result[key] = val;
            }
            else
            {
                result.TryAdd(key, val);
            }
        }

        /// <summary>
        /// Stores a reference to the inner dictionary, so later changes the caller makes to val are
        /// seen through result[key].
        /// </summary>
        public static void addDataToTable(ConcurrentDictionary<string, ConcurrentDictionary<string, Point>> result, string key, ConcurrentDictionary<string, Point> val)
        {
            if (result.ContainsKey(key))
            {
                result[key] = val;
            }
            else
            {
                result.TryAdd(key, val);
            }
        }

        public static void addDataToTable(ConcurrentDictionary<string, long> result, string key, long val)
        {
            if (result.ContainsKey(key))
            {
                result[key] = val;
            }
            else
            {
                result.TryAdd(key, val);
            }
        }

        public static void addDataToTable(ConcurrentDictionary<string, SortedList<string, ConcurrentBag<XYPoint>>> result, string key, SortedList<string, ConcurrentBag<XYPoint>> val)
        {
            if (result.ContainsKey(key))
            {
                result[key] = val;
            }
            else
            {
                result.TryAdd(key, val);
            }
        }

        /// <summary>
        /// An int-keyed variant of the same pattern. It stores val whether or not the key was
        /// present.
        /// </summary>
        public static void addDataToTable(ConcurrentDictionary<int, object> result, int key, object val)
        {
            if (result.ContainsKey(key))
            {
                result[key] = val;
            }
            else
            {
                result.TryAdd(key, val);
            }
        }

        public static void addDataToTable(ConcurrentDictionary<string, MacroSmartImageSeek> result, string key, MacroSmartImageSeek val)
        {
            if (result.ContainsKey(key))
            {
                result[key] = val;
            }
            else
            {
                result.TryAdd(key, val);
            }
        }

        public static void addDataToTable(ConcurrentDictionary<string, ConcurrentDictionary<int, object>> result, string key, ConcurrentDictionary<int, object> val)
        {
            if (result.ContainsKey(key))
            {
                result[key] = val;
            }
            else
            {
                result.TryAdd(key, val);
            }
        }

        public static void addDataToTable(ConcurrentDictionary<string, List<object>> result, string key, List<object> val)
        {
            if (result.ContainsKey(key))
            {
                result[key] = val;
            }
            else
            {
                result.TryAdd(key, val);
            }
        }

        public static void addDataToTable(ConcurrentDictionary<string, string> result, string key, string val)
        {
            if (result.ContainsKey(key))
            {
                result[key] = val;
            }
            else
            {
                result.TryAdd(key, val);
            }
        }

        /// <summary>
        /// The Mat already stored under key is replaced without being disposed by this method, so
        /// whoever holds the old instance remains responsible for releasing it.
        /// </summary>
        public static void addDataToTable(ConcurrentDictionary<string, Mat> result, string key, Mat val)
        {
            if (result.ContainsKey(key))
            {
                result[key] = val;
            }
            else
            {
                result.TryAdd(key, val);
            }
        }

        public static void addDataToTable(ConcurrentDictionary<string, object> result, string key, object val)
        {
            if (result.ContainsKey(key))
            {
                result[key] = val;
            }
            else
            {
                result.TryAdd(key, val);
            }
        }

        public static void addDataToTable(ConcurrentDictionary<string, int> result, string key, int val)
        {
            if (result.ContainsKey(key))
            {
                result[key] = val;
            }
            else
            {
                result.TryAdd(key, val);
            }
        }

        public static void addDataToTable(ConcurrentDictionary<int, ConcurrentBag<XYPoint>> result, int key, ConcurrentBag<XYPoint> val)
        {
            if (result.ContainsKey(key))
            {
                result[key] = val;
            }
            else
            {
                result.TryAdd(key, val);
            }
        }

        public static void addDataToTable(ConcurrentDictionary<string, ConcurrentBag<XYPoint>> result, string key, ConcurrentBag<XYPoint> val)
        {
            if (result.ContainsKey(key))
            {
                result[key] = val;
            }
            else
            {
                result.TryAdd(key, val);
            }
        }

        public static void addDataToTable(ConcurrentDictionary<string, Point> result, string key, Point val)
        {
            if (result.ContainsKey(key))
            {
                result[key] = val;
            }
            else
            {
                result.TryAdd(key, val);
            }
        }

        public static void addDataToTable(ConcurrentDictionary<int, int> result, int key, int val)
        {
            if (result.ContainsKey(key))
            {
                result[key] = val;
            }
            else
            {
                result.TryAdd(key, val);
            }
        }

        public static void addDataToTable(ConcurrentDictionary<String, GameControlMacroHandleThread> result, String key, GameControlMacroHandleThread val)
        {
            if (result.ContainsKey(key))
            {
                result[key] = val;
            }
            else
            {
                result.TryAdd(key, val);
            }
        }

        public static void addDataToTable(ConcurrentDictionary<String, GameControlContinuousClickThreadEle> result, String key, GameControlContinuousClickThreadEle val)
        {
            // Uses the indexer setter directly, which adds the key if it is missing and replaces
            // its value if present. The result matches the other overloads.
            result[key] = val;
        }

        public static void addDataToTable(ConcurrentDictionary<String, GameControlJSEngine> result, String key, GameControlJSEngine val)
        {
            if (result.ContainsKey(key))
            {
                result[key] = val;
            }
            else
            {
                result.TryAdd(key, val);
            }
        }

        public static void addDataToTable(ConcurrentDictionary<String, MouseIncrementalElement> result, String key, MouseIncrementalElement val)
        {
            if (result.ContainsKey(key))
            {
                result[key] = val;
            }
            else
            {
                result.TryAdd(key, val);
            }
        }

        public static void addDataToTable(ConcurrentDictionary<String, ViewingAngleElement> result, String key, ViewingAngleElement val)
        {
            if (result.ContainsKey(key))
            {
                result[key] = val;
            }
            else
            {
                result.TryAdd(key, val);
            }
        }

        public static void addDataToTable(ConcurrentDictionary<string, SmartCastingElement> result, string key, SmartCastingElement val)
        {
            if (result.ContainsKey(key))
            {
                result[key] = val;
            }
            else
            {
                result.TryAdd(key, val);
            }
        }

        public static void RemoveKeyFromConcurrentDictionary(ConcurrentDictionary<string, long> result, string key)
        {
            long tempVal;
            // A missing key is a no-op: TryRemove returns false, which is ignored, and the removed
            // value is discarded.
            result.TryRemove(key, out tempVal);
        }

        public static void RemoveKeyFromConcurrentDictionary(ConcurrentDictionary<string, TGMobileConnectedFailedBean> result, string key)
        {
            TGMobileConnectedFailedBean tempVal;
            result.TryRemove(key, out tempVal);
            // Setting the local to null clears only the method's own variable. The removed object
            // is not changed.
            tempVal = null;
        }

        public static void RemoveKeyFromConcurrentDictionary(ConcurrentDictionary<string, List<object>> result, string key)
        {
            List<object> tempVal;
            result.TryRemove(key, out tempVal);
            tempVal = null;
        }

        public static void RemoveKeyFromConcurrentDictionary(ConcurrentDictionary<int, ConcurrentBag<XYPoint>> result, int key)
        {
            ConcurrentBag<XYPoint> tempVal;
            result.TryRemove(key, out tempVal);
            tempVal = null;
        }

        public static void RemoveKeyFromConcurrentDictionary(ConcurrentDictionary<string, int> result, string key)
        {
            int tempVal;
            result.TryRemove(key, out tempVal);
        }

        public static void RemoveKeyFromConcurrentDictionary(ConcurrentDictionary<int, int> result, int key)
        {
            int tempVal;
            result.TryRemove(key, out tempVal);
        }

        public static void ClearBag(ConcurrentBag<string> bag)
        {
            if (bag == null)
            {
                return;
            }
            string temp;
            // Keeps taking items until the bag is observed empty, so items other threads add
            // during the loop are drained too. A null bag returns without doing anything.
            while (!bag.IsEmpty)
            {
                bag.TryTake(out temp);
            }
            temp = null;
        }

        public static void ClearBag(ConcurrentBag<int[]> bag)
        {
            if (bag == null)
            {
                return;
            }
            int[] temp;
            while (!bag.IsEmpty)
            {
                bag.TryTake(out temp);
            }
            temp = null;
        }

        public static void ClearBag(ConcurrentBag<int> bag)
        {
            if (bag == null)
            {
                return;
            }
            int temp;
            while (!bag.IsEmpty)
            {
                bag.TryTake(out temp);
            }
        }

        public static void ClearBag(ConcurrentBag<EvlaZo.GameHotKey.Model.XYPoint> bag)
        {
            if (bag == null)
            {
                return;
            }
            EvlaZo.GameHotKey.Model.XYPoint temp;
            while (!bag.IsEmpty)
            {
                bag.TryTake(out temp);
            }
            temp = null;
        }

        public static void RemoveKeyFromBag(ConcurrentBag<int> bag, int key)
        {
            if (bag == null)
            {
                return;
            }
            ConcurrentBag<int> tempBag = new ConcurrentBag<int>();
            // ConcurrentBag's enumerator works on a snapshot, so the loop sees every original item
            // while TryTake drains one item per pass. Values equal to key are skipped when copying
            // into tempBag, so every occurrence is dropped. For example, {1, 2, 1} with key 1 ends
            // as {2}.
            foreach (int val in bag)
            {
                int tempVal = 0;
                bag.TryTake(out tempVal);
                if (val == key)
                {
                    continue;
                }
                tempBag.Add(val);
            }
            foreach (int val in tempBag)
            {
                bag.Add(val);
            }
            tempBag = null;
        }

        public static void RemoveKeyFromBag(ConcurrentBag<string> bag, string key)
        {
            if (bag == null)
            {
                return;
            }
            ConcurrentBag<string> tempBag = new ConcurrentBag<string>();
            // The same rebuild as the int overload, comparing strings with ==, which compares
            // their text, not their references.
            foreach (string val in bag)
            {
                String tempVal = null;
                bag.TryTake(out tempVal);
                if (val == key)
                {
                    continue;
                }
                tempBag.Add(val);
            }
            foreach (string val in tempBag)
            {
                bag.Add(val);
            }
            tempBag = null;
        }

        public static bool ContainKeyInTag(ConcurrentBag<int> bag, int key)
        {
            if (bag == null)
            {
                return false;
            }
            // A linear scan of the bag's snapshot. A null bag reports false rather than throwing.
            foreach (int val in bag)
            {
                if (val == key)
                {
                    return true;
                }
            }
            return false;
        }

        public static bool ContainKeyInTag(ConcurrentBag<string> bag, string key)
        {
            if (bag == null)
            {
                return false;
            }
            // Uses string == and so compares by text. A null key matches a null item in the bag.
            foreach (string val in bag)
            {
                if (val == key)
                {
                    return true;
                }
            }
            return false;
        }

        public static void ClearQueue(ConcurrentQueue<string> queue)
        {
            if (queue == null)
            {
                return;
            }
            string row;
            // Dequeues until the queue is empty, discarding each item. A null queue returns
            // without doing anything.
            while (queue.TryDequeue(out row))
            {
            }
            row = null;
        }
        #endregion

        /// <summary>
        /// 安卓头文件： ADB_1_0_32 , 
        /// </summary>
        public const String ADB_1_0_32 = "adb-1-0-32-platform-23-0-1.exe";
        public const String ADB_1_0_40 = "adb-1-0-40-platform-28-0-2.exe";
        public const String ADB_1_0_41 = "adb-1-0-41-platform-29-0-6.exe";
        /// <summary>
        /// These relative paths resolve against the current working directory, not BaseDirectory,
        /// like VIP_DESC_FILE.
        /// </summary>
        public const String ADB_1_0_32_PATH = "./adb/adb-1-0-32-platform-23-0-1.exe";
        public const String ADB_1_0_40_PATH = "./adb/adb-1-0-40-platform-28-0-2.exe";
        public const String ADB_1_0_41_PATH = "./adb/adb-1-0-41-platform-29-0-6.exe";
        public const string ADB_AUTO = "auto";
        /// <summary>
        /// 有线投屏pull数据
        /// </summary>
        public const string MOBILE_RETURN_FILE_TRANSFER_CODE_SUCCESS = "0";
        public const string MOBILE_RETURN_FILE_TRANSFER_CODE_FAILED = "-100001";
        public const string MOBILE_RETURN_FILE_TRANSFER_CODE_FAILED_1 = "-101";
        public const string MOBILE_RETURN_FILE_TRANSFER_CODE_FAILED_2 = "-102";
        public const string MOBILE_RETURN_FILE_TRANSFER_CODE_FAILED_3 = "-103";
        public const string MOBILE_RETURN_FILE_TRANSFER_CODE_FAILED_4 = "-99";
        /// <summary>
        /// 有线投屏安装c/s配置文件报错
        /// </summary>
        public static string MOBILE_RETURN_FILE_TRANSFER_CODE_FAILED_MSG => ResourceUtils.getString("_s_file_trans_error_desc");//文件已损坏，请下载重试
        public static string MOBILE_RETURN_FILE_TRANSFER_CODE_FAILED_MSG_1 => ResourceUtils.getString("_s_file_trans_error_info_1");//文件不存在，请检查文件路径
        public static string MOBILE_RETURN_FILE_TRANSFER_CODE_FAILED_MSG_2 => ResourceUtils.getString("_s_file_trans_error_info_2");
        public static string MOBILE_RETURN_FILE_TRANSFER_CODE_FAILED_MSG_3 => ResourceUtils.getString("_s_file_trans_error_info_3");
        public static string MOBILE_RETURN_FILE_TRANSFER_CODE_FAILED_MSG_4 => ResourceUtils.getString("_s_file_trans_error_info_4");

        /// <summary>
        /// 有线投屏app安装
        /// </summary>
        public const string MOBILE_RETURN_FILE_INSTALL_CODE_SUCCESS = "0";
        /// <summary>
        /// Install result codes follow the same string convention as the transfer codes: "0" means
        /// success and "-100002" means failure, described by
        /// MOBILE_RETURN_FILE_INSTALL_CODE_FAILED_MSG.
        /// </summary>
        public const string MOBILE_RETURN_FILE_INSTALL_CODE_FAILED = "-100002";
        public static string MOBILE_RETURN_FILE_INSTALL_CODE_FAILED_MSG => ResourceUtils.getString("_s_file_trans_install_failed_desc");//安装失败

        /// <summary>
        /// Protocol reply id, declared as Int32, which is the same type as int.
        /// PROTOCOL_ERROR_REFLECT uses -1, the same value as RETCODE_ERROR.
        /// </summary>
        public const Int32 PROTOCOL_GET_DEVICE_INFORMATION_REPLY = 1106;
        public const Int32 PROTOCOL_ERROR_REFLECT = -1;
    }
}
