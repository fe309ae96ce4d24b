namespace EvlaZo.Connect
{
    /// <summary>
    /// Message heads of the device window's MessageHandler queue: the source a message comes
    /// from. The numbers are the ones the senders pass as plain ints (DevicesManager 2017, the
    /// mobile controller 2217, the screen controller 2317).
    /// </summary>
    public enum MessageType
    {
        DeviceManager = 2017,
        MobileAgent = 2217,
        ScreenClient = 2317,
        WifiConnect = 2417,
        UpdateDispTaskHandlerType = 2517,
        WifiConnectTaskHandlerType = 2617
    }

    /// <summary>
    /// Messages under MessageType.DeviceManager. BC_NEW (21), BC_CONNECT (2025) and BC_STATUS
    /// (2028) are the numbers DevicesManager sends.
    /// </summary>
    public enum DeviceManagerMessageType
    {
        BC_NEW = 21,
        BC_CHANGE_TITLE = 2018,
        BC_CHANGE_TAB = 2019,
        BC_HELP = 2020,
        BC_DROP = 2021,
        BC_CANCEL = 2022,
        BC_UPDATE_G_TIME = 2023,
        BC_REMOVE_WND = 2024,
        BC_CONNECT = 2025,
        BC_STATUS = 2028
    }

    /// <summary>
    /// Messages under MessageType.MobileAgent. Where the phone's own message has one, the number
    /// is that message's (the mobile controller passes 2349 and 2371 on as they came: top app
    /// 2326, resolution 2309, alias 2339, THC 2386, HDMI mode 2387); the others follow the head.
    /// </summary>
    public enum MobileAgentMessageType
    {
        UQU_CONNECT_ERROR = 2218,
        UPDATE_TOP_APP = 2326,
        BC_MOBILE_RESOLUTION = 2309,
        BC_REFRESH_MOBILE_NAME = 2339,
        USR_PROJECTION_NOT_VIP = 2222,
        BC_THC_STATUS = 2386,
        BC_REFRESH_WIFI = 2224,
        USR_TRANSSOUND_FAIL = 2225,
        USR_TRANSSOUND_PERMISSIONS = 2226,
        USR_PROJECTION_PERMISSIONS = 2227,
        USR_TRANSSOUND_LOCK_APP = 2228,
        UPDATE_AUDIO_LEVEL = 2229,
        BC_MOBILE_HDMI_MODE = 2387,
        USR_AUDIO_PROJECTION_FLOAT_WIN_FAIL = 2231,
        USR_AUDIO_PROJECTION_REQ_FLOAT_WIN_FAIL = 2232,
        BC_VERSION_ERR = 2233,
        BC_REFRESH_MOBILE_MOUSE_STATUS = 2349,
        BC_THB_STATUS = 2371
    }

    /// <summary>
    /// Messages under MessageType.ScreenClient (2319 is the one the mobile controller sends).
    /// </summary>
    public enum ScreenClientMessageType
    {
        USQ_CONNECT_SUCCESS = 2318,
        BC_RESTART_DECODER = 2319,
        BC_RESOLUTION_CHANGE = 2320,
        BC_ANGLE_CHANGED = 2321,
        BC_CONFRIM_CONNECT = 2322,
        BC_RENDER_MODE_CHANGED = 2323,
        BC_START_SOUND = 2324,
        BC_STOP_SOUND = 2325
    }

    /// <summary>
    /// Messages under MessageType.WifiConnect.
    /// </summary>
    public enum WifiConnectMessageType
    {
        BC_WIFI_COMMAND_CONNECT = 2418,
        BC_WIFI_COMMAND_DISCONNECT = 2419
    }
}
