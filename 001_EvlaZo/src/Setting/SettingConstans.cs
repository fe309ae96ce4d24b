/*
 * Holds the fixed integer and string codes for the app's settings, one region per setting, so that
 * stored choices can be compared by name rather than by bare number. The same number appears in
 * many groups, for example 1 means AVC encoding, hardware decoding and fluency priority alike, so
 * a value only has meaning alongside the setting it belongs to. Because these are C# const fields,
 * their values are copied into calling code at compile time, so changing one needs every user
 * recompiled.
 */
namespace EvlaZo.Setting
{
    /// <summary>
    /// 常量设置
    /// </summary>
    public class SettingConstans
    {
        #region 连接方式
        /// <summary>
        /// Native is 0, so an int setting left at its default value selects native mode.
        /// </summary>
        public const int CONNECT_NATIVE_MODE = 0;      //原生模式
        public const int CONNECT_PROJECTION_MODE = 1;  //投屏模式
        #endregion

        #region 编码类型设置
        /// <summary>
        /// The two encoding codes are 1 and 3, not consecutive, so code should test for these names
        /// instead of assuming a 0-based or contiguous range.
        /// </summary>
        public const int ENCODE_AVC_MODE = 1;              //H.264编码
        public const int ENCODE_HIGH_PRECISION_MODE = 3;   //高清编码
        #endregion

        #region 解码类型设置
        /// <summary>
        /// Software decoding is 0 here while hardware is 1, so a never-set int falls back to
        /// software decoding.
        /// </summary>
        public const int DECODE_HWD_MODE = 1;          //硬件解码
        public const int DECODE_SFD_MODE = 0;          //软件解码
        #endregion

        #region 截图方式设置
        public const int SCREENSHOT_HARDWARE_MODE = 6; //高清截图
        public const int SCREENSHOT_SOFTWARE_MODE = 5; //快速截图
        #endregion

        #region 性能优先设置
        public const int PRIORITY_FAST_MODE = 1;   //流畅模式
        public const int PRIORITY_QUALITY_MODE = 2;//画质优先
        #endregion

        #region 渲染模式设置
        /// <summary>
        /// DirectX is 9 and GDI is 8, so the higher code is listed first; compare by name, not by
        /// order.
        /// </summary>
        public const int RENDER_DIRECTX_MODE = 9;   //DIRECTX模式
        public const int RENDER_GDI_MODE = 8;       //GDI模式
        #endregion

        #region 鼠标速度设置
        /// <summary>
        /// The four speed modes run 1 to 4 in order, with no code for 0.
        /// </summary>
        public const int MOUSE_SPEED_DEFUALT_MODE = 1;              //默认慢速模式
        public const int MOUSE_SPEED_EMULATOR_MODE = 2;             //模拟器仿真模式
        public const int MOUSE_SPEED_125_MODE = 3;                  //125%放大模式
        public const int MOUSE_SPEED_ORIGINAL_MODE = 4;             //原始模式
        #endregion

        #region 鼠标样式设置
        /// <summary>
        /// Styles one to eight use 1 to 8 and the default entry comes last as 9, so a loop over
        /// 1..8 covers the styles only.
        /// </summary>
        public const int MOUSE_STYLE_1 = 1;             //鼠标一
        public const int MOUSE_STYLE_2 = 2;             //鼠标二
        public const int MOUSE_STYLE_3 = 3;             //鼠标三
        public const int MOUSE_STYLE_4 = 4;             //鼠标四
        public const int MOUSE_STYLE_5 = 5;             //鼠标五
        public const int MOUSE_STYLE_6 = 6;             //鼠标六
        public const int MOUSE_STYLE_7 = 7;             //鼠标七
        public const int MOUSE_STYLE_8 = 8;             //鼠标八
        public const int MOUSE_STYLE_DEFUALT = 9;       //鼠标设置
        #endregion

        #region 截图设置
        /// <summary>
        /// 截图功能方式
        /// 保存文件、粘贴板、投送到手机
        /// </summary>
        public const int CUT_SAVE_FILE_MODE = 0;        //截图方式
        /// <summary>
        /// Save-mode codes 0 to 2 and file-format codes 3 to 5 continue one sequence without
        /// overlap, so a mode value can never be mistaken for a format value.
        /// </summary>
        public const int CUT_SAVE_CLIP_MODE = 1;        //截图方式
        public const int CUT_SAVE_PHONE_MODE = 2;       //截图方式
        public const int CUT_SAVE_FILE_JPG_TYPE = 3;    //JPG格式
        public const int CUT_SAVE_FILE_PNG_TYPE = 4;    //PNG格式
        public const int CUT_SAVE_FILE_BMP_TYPE = 5;    //BMP格式
        #endregion

        #region 窗口自动排序
        /// <summary>
        /// 距离方式（默认为自动处理、自定义） * 
        /// </summary>
        public const int WINDOW_ARRANGE_OFFSET_AUTO_MODE = 0;
        /// <summary>
        /// Every arrange setting in this region uses the same pair, 0 for automatic and 1 for
        /// custom, so an unset value means automatic.
        /// </summary>
        public const int WINDOW_ARRANGE_OFFSET_CUSTOM_MODE = 1;

        /// <summary>
        /// 播放高度（默认为自动处理、自定义）* 
        /// </summary>
        public const int WINDOW_ARRANGE_HEIGHT_AUTO_MODE = 0;
        public const int WINDOW_ARRANGE_HEIGHT_CUSTOM_MODE = 1;

        /// <summary>
        /// 播放栅格（默认为自动处理、自定义）* 
        /// </summary>
        public const int WINDOW_ARRANGE_GRID_AUTO_MODE = 0;
        public const int WINDOW_ARRANGE_GRID_CUSTOM_MODE = 1;

        /// <summary>
        /// 起始位置（默认为自动处理、自定义）* 
        /// </summary>
        public const int WINDOW_ARRANGE_STARTLOC_AUTO_MODE = 0;
        public const int WINDOW_ARRANGE_STARTLOC_CUSTOM_MODE = 1;

        /// <summary>
        /// 窗口与窗口之间的间隔（默认为自动处理、自定义）* 
        /// </summary>
        public const int WINDOW_ARRANGE_SPACE_AUTO_MODE = 0;
        public const int WINDOW_ARRANGE_SPACE_CUSTOM_MODE = 1;

        #endregion

        #region 手机端鼠标显示设置
        /// <summary>
        /// The two display choices for the phone-side pointer are 1 and 2; neither is 0.
        /// </summary>
        public const int MOBIE_MOUSE_SHOW_NORMAL = 1;  //正常鼠标 *
        public const int MOBIE_MOUSE_SHOW_HEAD = 2;    //美人头    *

        #endregion

        #region 智能按键设置
        /// <summary>
        /// CPU is 0 and GPU is 1, so the default int value picks CPU mode.
        /// </summary>
        public const int SMART_KEY_SPEED_MODE_CPU = 0;     //CPU模式（稳定）  *
        public const int SMART_KEY_SPEED_MODE_GPU = 1;     //GPU模式（快速）   *
        #endregion

        #region H.264编码质量设置
        /// <summary>
        /// These quality codes do not rise with quality: HD is 0, MID 2, LOW 4, the HIGH1 to HIGH3
        /// levels 8, 16 and 32, and HIGH 254, so they must be matched exactly, never compared with
        /// less-than or greater-than.
        /// </summary>
        public const int AVC_QUALITY_HIGH3 = 32;
        public const int AVC_QUALITY_HIGH2 = 16;
        public const int AVC_QUALITY_HIGH1 = 8;
        public const int AVC_QUALITY_HIGH = 254;
        public const int AVC_QUALITY_HD = 0; 
        public const int AVC_QUALITY_MID = 2;
        public const int AVC_QUALITY_LOW = 4;
        #endregion

        #region 高清编码时的精细度
        /// <summary>
        /// Unlike the AVC codes, the precision levels rise steadily from 35 at level 1 to 95 at
        /// level 7.
        /// </summary>
        public const int HIGH_PRECISION_1 = 35;
        public const int HIGH_PRECISION_2 = 50;
        public const int HIGH_PRECISION_3 = 65;
        public const int HIGH_PRECISION_4 = 80;
        public const int HIGH_PRECISION_5 = 85;
        public const int HIGH_PRECISION_6 = 90;
        public const int HIGH_PRECISION_7 = 95;
        #endregion

        #region 分辨率配置
        /// <summary>
        /// Each resolution constant equals the number in its name.
        /// </summary>
        public const int RESILUTION_480 = 480;
        public const int RESILUTION_640 = 640;
        public const int RESILUTION_720 = 720;
        public const int RESILUTION_1080 = 1080;
        #endregion

        #region 动态配置
        // GOP
        public const int DYNAMIC_QUALITY_GOP_30 = 30;
        /// <summary>
        /// Each GOP constant equals the number in its name.
        /// </summary>
        public const int DYNAMIC_QUALITY_GOP_45 = 45;
        public const int DYNAMIC_QUALITY_GOP_60 = 60;
        public const int DYNAMIC_QUALITY_GOP_75 = 75;
        #endregion

        #region Projection设置
        /// <summary>
        /// These reuse the values of PRIORITY_FAST_MODE and PRIORITY_QUALITY_MODE, 1 and 2.
        /// </summary>
        public const int PROJECTION_PRIORITY_FLUENCY = 1;                              //流畅优先
        public const int PROJECTION_PRIORITY_IMAGEQUALITY = 2;                         //画质优先
        #endregion

        #region ADB设置
        /// <summary>
        /// Only the auto mode is a keyword; the other three are relative executable paths starting
        /// with "./", which resolve against the process's current directory, not the folder the
        /// program runs from.
        /// </summary>
        public const string ADB_AUTO_MODE = "auto";                                    //ADB速度——自动分配
        public const string ADB_HIGH_SPEED_MODE = "./adb/adb-1-0-41-platform-29-0-6.exe";        //ADB速度——高速模式
        public const string ADB_NORMAL_SPEED_MODE = "./adb/adb-1-0-40-platform-28-0-2.exe";        //ADB速度——正常模式
        public const string ADB_LOW_SPEED_MODE = "./adb/adb-1-0-32-platform-23-0-1.exe";          //ADB速度——低速模式
        #endregion

        #region 键盘快捷键默认值
        /// <summary>
        /// Defaults are display text with keys joined by " + ", single keys such as "F4" have no
        /// separator, and the slide keys use arrow characters.
        /// </summary>
        public const string SHORTCUT_BOSS_KEY_DEFUALT = "Ctrl + Alt + B";           //一键老板模式
        public const string SHORTCUT_LOCKMOUSE_KEY_DEFUALT = "Ctrl + Alt + M";      //锁定鼠标
        public const string SHORTCUT_LOCKHOT_KEY_DEFUALT = "Ctrl + Alt + P";        //锁定热键
        public const string SHORTCUT_RECOVERY_KEY_DEFUALT = "Ctrl + F5";            //恢复到默认尺寸
        public const string SHORTCUT_BACK_KEY_DEFUALT = "Alt + 1";                  //返回上一级
        public const string SHORTCUT_HOME_KEY_DEFUALT = "Alt + 2";                  //返回主菜单
        public const string SHORTCUT_RECNETTASK_KEY_DEFUALT = "Alt + 3";            //近期任务列表
        public const string SHORTCUT_MOUSESYNC_KEY_DEFUALT = "Alt + 4";             //鼠标同步模式
        public const string SHORTCUT_SIGMAINPUT_KEY_DEFUALT = "F4";                 //单窗口输入
        public const string SHORTCUT_SCREENPAUSE_KEY_DEFUALT = "F6";                //暂停画面
        public const string SHORTCUT_SCREENSHOT_KEY_DEFUALT = "F7";                 //截图
        public const string SHORTCUT_SCREENRECORD_KEY_DEFUALT = "F8";               //录屏
        public const string SHORTCUT_SCREENFULL_KEY_DEFUALT = "F9";                 //全屏模式
        public const string SHORTCUT_SCREENEXITFULL_KEY_DEFUALT = "F10";            //退出全屏模式
        public const string SHORTCUT_UPSLIDE_KEY_DEFUALT = "Shift + ↑";             //向上滑动
        public const string SHORTCUT_DOWNSLIDE_KEY_DEFUALT = "Shift + ↓";           //向下滑动
        public const string SHORTCUT_LEFTSLIDE_KEY_DEFUALT = "Shift + ←";           //向左滑动
        public const string SHORTCUT_RIGHTSLIDE_KEY_DEFUALT = "Shift + →";          //向右滑动
        #endregion

        #region 关闭所有时操作成功后弹框
        /// <summary>
        /// 0 hides the tip, 1 shows it right after login, and 2 shows it when all are closed.
        /// </summary>
        public const int HIDE_CONNECT_LOGIN_TIP = 0;     //不显示PC端登录成功提示框
        public const int SHOW_CONNECT_LOGIN_TIP = 1;     //PC端登录成功后立即显示
        public const int SHOW_CONNECT_LOGIN_TIP_AND_CLOSE_ALL = 2; //关闭所有时显示；
        #endregion
    }
}
