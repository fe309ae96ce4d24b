/*
 * Shared constants for the hot-key feature: key-code tokens, the reverse-domain package
 * identifiers of specific apps, and three slide-attack mode numbers. Each KEYBOARD_* and
 * MOUSE_RIGHT token is a numeric code followed by Common.GameHotkeyConstant.SEPARATOR, so it has
 * the same shape as one element of a separator-joined code list.
 */
namespace EvlaZo.GameHotKey.Constant
{
    public class GameHotKeyConstant
    {
        /// <summary>
        /// These are static readonly rather than const because each value is built at run time from
        /// an enum cast, ToString and concatenation, and a const cannot hold that.
        /// </summary>
        public static readonly string KEYBOARD_ALT = ((int)User32.VK.ALT).ToString() + Common.GameHotkeyConstant.SEPARATOR;  //"18,";

        public static readonly string KEYBOARD_TAB = ((int)User32.VK.TAB).ToString() + Common.GameHotkeyConstant.SEPARATOR; //"9," ;

        public static readonly string KEYBOARD_M = ((int)User32.VK.M).ToString() + Common.GameHotkeyConstant.SEPARATOR; //"77,";

        public static readonly string KEYBOARD_Q = ((int)User32.VK.Q).ToString() + Common.GameHotkeyConstant.SEPARATOR; //"81," ;

        public static readonly string KEYBOARD_E = ((int)User32.VK.E).ToString() + Common.GameHotkeyConstant.SEPARATOR; // "69,";

        /// <summary>
        /// Unlike the keyboard tokens, this code comes from a custom mouse constant in
        /// Common.GameHotkeyConstant, not from a User32 virtual-key value.
        /// </summary>
        public static readonly string MOUSE_RIGHT = Common.GameHotkeyConstant.CUSTOM_MOUSE_CODE_RIGHT.ToString() + Common.GameHotkeyConstant.SEPARATOR; //"8192," ; // 右键

        public const string MULTIPLE_FLAG = "$Multiple";

        // 新加应用
        public const string PUBG_M = "com.tencent.tmgp.pubgm";
        /// <summary>
        /// Each package identifier is a separate exact string, so a variant that only adds a
        /// suffix, such as the "ce" forms below, has its own constant.
        /// </summary>
        public const string CALL_OF_DUTY = "com.activision.callofduty.shooter";
        public const string PUBG_M_HD = "com.tencent.tmgp.pubgmhd";
        public const string PUBG_M_HD_TEST = "com.tencent.tmgp.pubgmhdce";
        public const string PUBG_M_HD_INTERNET = "com.tencent.ig";
        public const string PUBG_M_HD_INTERNET_TEST = "com.tencent.igce"; //内网抢先体验服
        public const string PUBG_M_HD_KR = "com.pubg.krmobile"; // 韩国服
        public const string CORSS_FIRE = "com.tencent.tmgp.cf";
        public const string SAUSAGE = "com.sofunny.Sausage";
        public const string HIGH_ENERGY_HERO = "com.tencent.tmgp.gnyx";
        public const string CODEV_WA_HA_HA = "com.tencent.tmgp.codev";
        public const string DFM_ZHOU_XI_FAN = "com.tencent.tmgp.dfm";
        public const string DFM_ZHOU_XI_FAN_EN = "com.proxima.dfm";
        public const string CREATICVE_DESTRUCTION = "com.titan.cd.gb";
        public const string HOPELESS_LAND = "com.herogame.gplay.hopelessland";
        public const string ISLAND_ACTION = "com.tencent.tmgp.projectg"; // 代号ProjectG
        public const string BRAWLSTARS_CN = "com.youzu.bs";
        public const string BRAWLSTARS_EN = "com.supercell.brawlstars"; // BrawlStars海外服
        public const string DNF_CN = "com.tencent.tmgp.dnf"; // 地下城与联盟大陆服

        /// <summary>
        /// 滑动攻击模式：设置模式，默认
        /// </summary>
        public const int SLIDE_ATTACK_SET_NORMAL_MODE = 0;

        /// <summary>
        /// 滑动攻击模式：设置模式，快速
        /// </summary>
        public const int SLIDE_ATTACK_SET_FAST_MODE = 1;

        /// <summary>
        /// 滑动攻击模式：设置模式，延时
        /// </summary>
        public const int SLIDE_ATTACK_SET_DELAY_MODE = 2;
    }
}
