namespace EvlaZo.DeviceListInterface
{
    /// <summary>
    /// Message ids and states of the device manager's callback (DeviceManagerDll.dll): the message
    /// says which stage or bus event it is, wParam its state, lParam the device handle. The
    /// DM_MESS_TIP_* values are the help page numbers shown for a failed USB connection.
    /// </summary>
    public static class DeviceListConst
    {
        // States carried in wParam.
        public const uint DM_MESS_INIT_RUNNING = 0;
        public const uint DM_MESS_INIT_COMPLETED = 1;
        public const uint DM_MESS_INIT_FAILED = 2;
        public const uint DM_MESS_HANDLE_ACTION = 3;
        public const uint DM_MESS_HANDLE_STORE = 4;

        // Bus events.
        public const uint DM_MESS_ADB_INIT = 0x0100;
        public const uint DM_MESS_USB_DEVICE_ARRIVAL = 0x0101;
        public const uint DM_MSG_USB_DEVICE_REMOVE = 0x0102;
        public const uint DM_MSG_USB_DEVICE_CHANGED = 0x0103;
        public const uint DM_MESS_USB_DEVICE_INFO_CHANGED = 0x0104;
        public const uint DM_MESS_USB_AGT_USB_SCAN = 0x0105;
        public const uint DM_MESS_USB_ADB_SCAN = 0x0106;
        public const uint DM_MESS_USB_AGENT_FORWARD = 0x0107;
        public const uint DM_MESS_USB_DRIVER_INSTALL = 0x0108;
        public const uint DM_MSG_USB_DRIVER_INSTALL_ARRIVAL = 0x0109;
        public const uint DM_MSG_USB_DRIVER_INSTALL_REMOVE = 0x010A;

        // Device start stages.
        public const uint DM_MESS_START_INIT = 0x0200;
        public const uint DM_MESS_START_PROPERTIES_INIT = 0x0201;
        public const uint DM_MEG_START_DAEMON_VERSION_CHECK = 0x0202;
        public const uint DM_MESS_START_DAEMON_INSTALL = 0x0203;
        public const uint DM_MESS_START_SERVICE_INSTALL = 0x0204;
        public const uint DM_MESS_START_DAEMON_START = 0x0205;
        public const uint DM_MESS_START_DAEMON_START2 = 0x0206;
        public const uint DM_MESS_START_SERVICE_START = 0x0207;

        // Host message box requests.
        public const uint DM_MESS_HOST_MESSAGE_BOX = 0x0300;

        // Help page numbers.
        public const int DM_MESS_TIP_1002 = 1002;
        public const int DM_MESS_TIP_1003 = 1003;
        public const int DM_MESS_TIP_1005 = 1005;
        public const int DM_MESS_TIP_1006 = 1006;
        public const int DM_MESS_TIP_1007 = 1007;
        public const int DM_MESS_TIP_1008 = 1008;
        public const int DM_MESS_TIP_1010 = 1010;
        public const int DM_MESS_TIP_1012 = 1012;
        public const int DM_MESS_TIP_1014 = 1014;
        public const int DM_MESS_TIP_1019 = 1019;
        public const int DM_MESS_TIP_1030 = 1030;
        public const int DM_MESS_TIP_1036 = 1036;
    }
}
