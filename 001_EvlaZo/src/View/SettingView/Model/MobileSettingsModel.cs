using EvlaZo.Setting;

namespace EvlaZo.View.SettingView.Model
{
    /// <summary>
    /// Per-device settings record holding display, input, capture and streaming choices. The
    /// controller reads it and also writes back capped values for non-members, so it may change
    /// after it has been edited.
    /// </summary>
    public class MobileSettingsModel
    {
        /// <summary>
        /// 设备序列号
        /// </summary>
        public string Serial { get; set; }

        /// <summary>
        /// 手机IMEI码
        /// </summary>
        public string Imei { get; set; }

        /// <summary>
        /// 手机IP地址
        /// </summary>
        public string IpAdress { get; set; }

        /// <summary>
        /// 手机型号
        /// </summary>
        public string DeviceName { get; set; } = ValueConstant.MOBILE_DEVICE_NAME;

        /// <summary>
        /// 是否使能键盘输入
        /// </summary>
        public bool IsEnableInput { get; set; } = false;

        /// <summary>
        /// 是否使能复制粘贴
        /// </summary>
        public bool IsEnableCopyPaste { get; set; } = false;
        /// <summary>
        /// 是否开启预览连接
        /// </summary>
        public bool IsOpenTcpIp { get; set; } = false;

        /// <summary>
        /// 是否开启高帧率
        /// </summary>
        public bool IsOpenHighFrameRate { get; set; } = false;

        /// <summary>
        /// 连接方式选中项
        /// </summary>
        public int SelectedConnectMode { get; set; } = 1;

        /// <summary>
        /// 采集方式选中项
        /// </summary>
        public int SelectedEncodeMode { get; set; } = SettingConstant.PROJECTION_OPEN_DEFAULT_ENCODE_MODE;

        /// <summary>
        /// 渲染方式选中项
        /// </summary>
        public int SelectedDecodeMode { get; set; } = SettingConstant.PROJECTION_OPEN_DEFAULT_DECODE_MODE;

        /// <summary>
        /// 截取方式选中项
        /// </summary>
        public int SelectedShotMode { get; set; } = ValueConstant.MOBILE_SHOT_DEFAULT_MODE;

        /// <summary>
        /// 运动场景截屏模式选中项
        /// </summary>
        public int SelectedMotionQualityMode { get; set; } = ValueConstant.MOBILE_MOTION_QUALITY_MODE;

        /// <summary>
        /// 清晰度截屏模式选中项
        /// </summary>
        public int SelectedQualityMode { get; set; } = ValueConstant.MOBILE_DEFINITION_QUALITY_MODE;


        /// <summary>
        /// 分辨率截取模式选中项
        /// </summary>
        public int SelectedResolutionMode { get; set; } = ValueConstant.MOBILE_SHOT_VERTICAL_MODE;

        /// <summary>
        /// 优先模式选中项
        /// </summary>
        public int SelectedPriorityMode { get; set; } = SettingConstant.MOBILE_PRIORITY_MODE;

        /// <summary>
        /// 软解渲染模式 选中项
        /// </summary>
        public int SelectedRenderMode { get; set; } = SettingConstant.MOBILE_RENDER_MODE;

        /// <summary>
        /// 亮度 选中项
        /// </summary>
        public int BrightnessVal { get; set; } = 0;

        /// <summary>
        /// 饱和度 选中项
        /// </summary>
        public int SaturationVal { get; set; } = 0;

        /// <summary>
        /// 对比度 选中项
        /// </summary>
        public int ContrastVal { get; set; } = 0;

        /// <summary>
        /// 帧率选中项
        /// </summary>
        public int SelectFps { get; set; } = ValueConstant.MOBILE_DEFAULT_FPS;

        /// <summary>
        /// 码率选中项
        /// </summary>
        public int SelectBitRate { get; set; } = ValueConstant.MOBILE_DEFAULT_BIT_RATE;

        /// <summary>
        /// 是否开启手机鼠标展示
        /// </summary>
        public bool IsOpenMobileMouse { get; set; } = false;

        /// <summary>
        /// 手机鼠标模式选中项
        /// </summary>
        public int MobileMouseShowMode { get; set; } = SettingConstant.MOBILE_MOUSE_NAIVE_MODE;

        /// <summary>
        /// 熄屏不黑
        /// </summary>
        public bool IsBreathScreen { get; set; } = false;

        /// <summary>
        /// 降低亮度
        /// </summary>
        public bool IsReduceBrightness { get; set; } = false;

        /// <summary>
        /// 手机操作休眠
        /// </summary>
        public bool IsBreathScreenControl { get; set; } = false;

        /// <summary>
        /// 窗口坐标模型
        /// </summary>
        public WindowLoctionModel WindowLoctionModel { get; set; } = new WindowLoctionModel();

        /// <summary>
        /// 是否显示GPU信息
        /// </summary>
        public int IsOpenFpsShow { get; set; } = -1;

        /// <summary>
        /// Flag kept alongside the device settings, defaulting to true. The shown controller never
        /// reads it.
        /// </summary>
        public bool IsNotBlackListDev { get; set; } = true;

        /// <summary>
        /// Defaults to true. The shown controller never reads it.
        /// </summary>
        public bool IsSuppostNative { get; set; } = true;

        /// <summary>
        /// Starts as an empty string rather than null, so callers can append to it or compare it
        /// without a null check.
        /// </summary>
        public string UsedDownloadKeyFolder { get; set; } = string.Empty;

        /// <summary>
        /// Starts as an empty string rather than null, matching the folder field above.
        /// </summary>
        public string UsedDownloadKeyFile { get; set; } = string.Empty;
    }
}
