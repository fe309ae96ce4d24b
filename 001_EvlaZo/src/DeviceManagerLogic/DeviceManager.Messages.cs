/*
 * Gives the device manager's message ids, each an offset from the Win32 WM_USER value, and the
 * wParam states that go with them. Each status message has its own states, all following one
 * scheme: 0 while the step runs, 1 when it completes, 2 when it fails. The remove, ADB-change and
 * USB-change messages have no states.
 */
namespace EvlaZo.DeviceManagerLogic
{
    /// <summary>
    /// Callback messages of the device manager (DeviceManagerDll.dll) that DeviceManagerMessage
    /// handles, and the states each carries in wParam. The message ids follow the host message
    /// block of Common.Constants (WM_USER + 256 to WM_USER + 511).
    /// </summary>
    public partial class DeviceManager
    {
        /// <summary>
        /// 0x0400 is WM_USER (1024), so UM_DEVICE_STATUS is 1024 + 300 = 1324 and
        /// UM_DEVICE_CASTSCREEN_STATUS is 1024 + 313 = 1337. Both fall inside the +256 to +511
        /// block.
        /// </summary>
        private const int WM_USER_BASE = 0x0400;

        public const int UM_DEVICE_STATUS = WM_USER_BASE + 300;
        /// <summary>
        /// A wParam value has meaning only together with its message id. For example, 1 means READY
        /// under UM_DEVICE_STATUS but COMPLETED under the scan, start and forward messages.
        /// </summary>
        public const int UM_DEVICE_STATUS_INITIALIZING = 0;
        public const int UM_DEVICE_STATUS_READY = 1;
        public const int UM_DEVICE_STATUS_TERMINATED = 2;

        /// <summary>
        /// These three ids come with no wParam state constants.
        /// </summary>
        public const int UM_DEVICE_REMOVE = WM_USER_BASE + 301;
        public const int UM_ADB_STATUS_CHANGED = WM_USER_BASE + 302;
        public const int UM_USB_DEVICE_CHANGED = WM_USER_BASE + 303;

        public const int UM_USB_SCAN_STATUS = WM_USER_BASE + 304;
        public const int UM_USB_SCAN_STATUS_SCANNING = 0;
        public const int UM_USB_SCAN_STATUS_COMPLETED = 1;
        public const int UM_USB_SCAN_STATUS_FAILED = 2;

        public const int UM_ADB_START_STATUS = WM_USER_BASE + 305;
        public const int UM_ADB_START_STATUS_STARTING = 0;
        public const int UM_ADB_START_STATUS_COMPLETED = 1;
        public const int UM_ADB_START_STATUS_FAILED = 2;

        public const int UM_ADB_SCAN_STATUS = WM_USER_BASE + 306;
        public const int UM_ADB_SCAN_STATUS_SCANNING = 0;
        public const int UM_ADB_SCAN_STATUS_COMPLETED = 1;
        public const int UM_ADB_SCAN_STATUS_FAILED = 2;

        public const int UM_ADB_FORWARD_STATUS = WM_USER_BASE + 307;
        public const int UM_ADB_FORWARD_STATUS_FORWARDING = 0;
        public const int UM_ADB_FORWARD_STATUS_COMPLETED = 1;
        public const int UM_ADB_FORWARD_STATUS_FAILED = 2;

        public const int UM_DEVICE_GET_PROPERTY_STATUS = WM_USER_BASE + 308;
        public const int UM_DEVICE_GET_PROPERTY_STATUS_RUNNING = 0;
        public const int UM_DEVICE_GET_PROPERTY_STATUS_COMPLETED = 1;
        public const int UM_DEVICE_GET_PROPERTY_STATUS_FAILED = 2;

        public const int UM_DEVICE_GET_DAEMON_VERSION_STATUS = WM_USER_BASE + 309;
        public const int UM_DEVICE_GET_DAEMON_VERSION_STATUS_CHECKING = 0;
        public const int UM_DEVICE_GET_DAEMON_VERSION_STATUS_COMPLETED = 1;
        public const int UM_DEVICE_GET_DAEMON_VERSION_STATUS_FAILED = 2;

        public const int UM_DEVICE_INSTALL_APK_STATUS = WM_USER_BASE + 310;
        public const int UM_DEVICE_INSTALL_APK_STATUS_STARTING = 0;
        public const int UM_DEVICE_INSTALL_APK_STATUS_COMPLETED = 1;
        public const int UM_DEVICE_INSTALL_APK_STATUS_FAILED = 2;

        public const int UM_DEVICE_INSTALL_DAEMON_STATUS = WM_USER_BASE + 311;
        public const int UM_DEVICE_INSTALL_DAEMON_STATUS_STARTING = 0;
        public const int UM_DEVICE_INSTALL_DAEMON_STATUS_COMPLETED = 1;
        public const int UM_DEVICE_INSTALL_DAEMON_STATUS_FAILED = 2;

        public const int UM_DEVICE_INSTALL_HOOK_STATUS = WM_USER_BASE + 312;
        public const int UM_DEVICE_INSTALL_HOOK_STATUS_STARTING = 0;
        public const int UM_DEVICE_INSTALL_HOOK_STATUS_COMPLETED = 1;
        public const int UM_DEVICE_INSTALL_HOOK_STATUS_FAILED = 2;

        /// <summary>
        /// Offsets run from 300 to 313, one per message. A new message must take an unused offset
        /// inside the block so it does not share an id with another message.
        /// </summary>
        public const int UM_DEVICE_CASTSCREEN_STATUS = WM_USER_BASE + 313;
        public const int UM_DEVICE_CASTSCREEN_STATUS_STARTING = 0;
        public const int UM_DEVICE_CASTSCREEN_STATUS_COMPLETED = 1;
        public const int UM_DEVICE_CASTSCREEN_STATUS_FAILED = 2;
    }
}
