using System;

namespace EvlaZo.Connect.Enum
{
    /// <summary>
    /// Tells how a connection error is reported: not at all, in a tip popup, or in a web popup.
    /// </summary>
    public enum ConnectErrTypeEnum
    {
        None,
        TipPopup,
        WebPopup
    }

    /// <summary>
    /// Lock的返回值枚举
    /// </summary>
    public enum ConnectLockRetTypeEnum
    {
        /// <summary>
        /// The numeric values are part of the contract; callers compare them as numbers, and
        /// success is 1, not 0.
        /// </summary>
        RET_ERROR = -1,
        RET_TIME_OUT = 0,
        RET_SUCCESS = 1,
        RET_ABORT = 2
    }

    /// <summary>
    /// 连接队列
    /// </summary>
    public enum ConnectMsgQueueTypes
    {
        /// <summary>
        /// Members are in the order of the connection stages: before, during and after connecting.
        /// </summary>
        BEFORE_CONNECTING,
        WHEN_CONNECTING,
        AFTER_CONNECTING
    }

    /// <summary>
    /// 设备连接方式
    /// </summary>
    public enum DevicesConnectTypesEnum
    {
        NONE,
        WIFI,//具体放射方式(wifi,wifi2,cast)
        USB,
        WIFI_CAST,//adb 视频流
        USB_SHARE,
        ETH,
        WIFI_TCPIP,//adb 直接wifi
        // Kinds the screen controller still names for its heart beat; nothing here connects them.
        ADB,
        APP,
        Vphone,
        VphoneAndVpn
    }
}
