using EvlaZo.Setting;

namespace EvlaZo.View.SettingView.Model
{
    /// <summary>
    /// Default values of a device's mirror settings. They are also the highest values a
    /// non-member keeps: the settings controller lowers anything above them back to these.
    /// </summary>
    public class ValueConstant
    {
        /// <summary>
        /// 默认手机型号
        /// </summary>
        public const string MOBILE_DEVICE_NAME = "Android";

        /// <summary>
        /// 默认截取方式
        /// </summary>
        public const int MOBILE_SHOT_DEFAULT_MODE = SettingConstans.SCREENSHOT_SOFTWARE_MODE;

        /// <summary>
        /// 运动场景默认画质（GOP）
        /// </summary>
        public const int MOBILE_MOTION_QUALITY_MODE = SettingConstans.DYNAMIC_QUALITY_GOP_30;

        /// <summary>
        /// 高清编码默认精细度
        /// </summary>
        public const int MOBILE_DEFINITION_QUALITY_MODE = SettingConstans.HIGH_PRECISION_3;

        /// <summary>
        /// 默认分辨率
        /// </summary>
        public const int MOBILE_SHOT_VERTICAL_MODE = SettingConstans.RESILUTION_640;

        /// <summary>
        /// 默认帧率；MOBILE_MAX_FPS (-1) is the frame-rate list's unlimited entry.
        /// </summary>
        public const int MOBILE_DEFAULT_FPS = 60;
        public const int MOBILE_MAX_FPS = -1;

        /// <summary>
        /// 默认码率，bits per second (16 Mbps on the bitrate slider).
        /// </summary>
        public const int MOBILE_DEFAULT_BIT_RATE = 16000000;
    }
}
