namespace EvlaZo.DeviceManagerLogic
{
    /// <summary>
    /// ADB status codes the device manager reports in the low 16 bits of wParam while it brings a
    /// phone up (12 is answered like a rejected device and has no name here).
    /// </summary>
    public static class ADBInfo
    {
        public const short ADB_STATUS_UNAUTHORIZED = 1;
        public const short ADB_STATUS_DEVICE_UNAUTHORIZED = 2;
        public const short ADB_STATUS_DEVICE_REJECTED = 3;
        public const short ADB_STATUS_FIND_MORE_PACKAGE = 4;
        public const short ADB_STATUS_UNSIMULATED_CLICK = 5;
        public const short ADB_STATUS_UNINSTALL_APK_PERMISSION = 6;
        public const short ADB_STATUS_UNSET_USBDEGUB = 7;
        public const short ADB_STATUS_UNINSTALL_DRIVER = 8;
        public const short ADB_STATUS_OFFLINE = 9;
        public const short ADB_STATUS_ABORT = 10;
        public const short ADB_STATUS_THREE_FINGER_SCREENSHOT = 11;
    }
}
