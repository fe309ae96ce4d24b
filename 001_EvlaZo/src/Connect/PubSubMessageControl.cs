/*
 * Handles bus-level device-manager events that are not tied to a single prompt: adb start-up, USB
 * arrival and removal, scans, driver installs, port forwarding and device-list changes.
 * HandleMessage switches on message, then on wParam for the phase. Most branches only log, but an
 * adb init failure restarts the device manager through RestartDM, and a USB removal passes the
 * device's serial to MsgAdbRemove. Branches that need device details look them up from lParam
 * through DevicesManager, and most of them log an error instead when lParam is 0. Known messages
 * return 0 and unknown ones null, apart from the driver-install case below.
 */
using static EvlaZo.DeviceListInterface.DeviceListAPI;
using static EvlaZo.DeviceListInterface.DeviceListConst;

namespace EvlaZo.Connect
{
    public class PubSubMessageControl : IMessage
    {
        private DevicesManager _devicesManager = null;
        public PubSubMessageControl(DevicesManager devicesManager)
        {
            this._devicesManager = devicesManager;
        }

        public int? HandleMessage(uint message, uint wParam, uint lParam)
        {
            // These strings are filled only in branches that read device details. Bus-wide events
            // log with an empty serial.
            string serial = string.Empty, name = string.Empty, model = string.Empty, manufacturer = string.Empty, vid = string.Empty;
            switch (message)
            {
                case DM_MESS_ADB_INIT:
                    // Any adb init wParam other than running or completed triggers RestartDM, not
                    // just DM_MESS_INIT_FAILED.
                    switch (wParam)
                    {
                        case DM_MESS_INIT_RUNNING:
                            Log.SystemInfo("", this.GetType().Name, "", "Bus device manager adb init running...");
                            break;
                        case DM_MESS_INIT_COMPLETED:
                            Log.SystemInfo("", this.GetType().Name, "", "Bus device manager adb init completed...");
                            break;
                        case DM_MESS_INIT_FAILED:
                        default:
                            this._devicesManager.RestartDM();
                            break;
                    }
                    break;
                case DM_MESS_USB_DEVICE_ARRIVAL:
                    switch (wParam)
                    {
                        case DM_MESS_HANDLE_ACTION:
                            // lParam 0 leaves no device to look up, so the error is logged and
                            // break leaves the inner switch. The message still returns 0.
                            if (lParam == 0)
                            {
                                Log.SystemErr("", this.GetType().Name, "", $"Bus device manager usb device arrival lParam failed...");
                                break;
                            }

                            serial = _devicesManager.GetSerial(lParam);
                            Log.SystemInfo(serial, this.GetType().Name, "", $"Bus device manager usb device arrival sussused...");
                            break;
                    }
                    break;
                case DM_MSG_USB_DEVICE_REMOVE:
                    //设备移除
                    switch (wParam)
                    {
                        case DM_MESS_HANDLE_ACTION:
                            if (lParam == 0)
                            {
                                Log.SystemErr("", this.GetType().Name, "", $"Bus device manager usb device remove lParam failed...");
                                break;
                            }

                            serial = _devicesManager.GetSerial(lParam);
                            // Removal is the only USB device event that notifies DevicesManager,
                            // using the serial looked up just above.
                            this._devicesManager.MsgAdbRemove(serial);
                            Log.SystemInfo(serial, this.GetType().Name, "", $"Bus device manager usb device remove sussused...");
                            break;
                    }
                    break;
                case DM_MESS_USB_AGT_USB_SCAN:
                    // This inner switch has no default, so an unlisted wParam is ignored silently
                    // and the message still returns 0.
                    switch (wParam)
                    {
                        case DM_MESS_INIT_RUNNING:
                            Log.SystemInfo("", this.GetType().Name, "", "Bus device manager usb scan running...");
                            break;
                        case DM_MESS_INIT_COMPLETED:
                            Log.SystemInfo("", this.GetType().Name, "", "Bus device manager usb scan completed...");
                            break;
                        case DM_MESS_INIT_FAILED:
                            Log.SystemErr("", this.GetType().Name, "", "Bus device manager usb scan failed...");
                            break;
                    }
                    break;
                case DM_MSG_USB_DEVICE_CHANGED:
                    switch (wParam)
                    {
                        case DM_MESS_HANDLE_STORE:
                            if (lParam == 0)
                            {
                                Log.SystemErr("", this.GetType().Name, "", $"Bus device manager usb device changed failed...");
                                break;
                            }
                            // Calls DeviceListLength on DeviceListAPI directly with lParam. The
                            // length is only written to the log.
                            int deviceListLength = EvlaZo.DeviceListInterface.DeviceListAPI.DeviceListLength(lParam);
                            Log.SystemInfo("", this.GetType().Name, "",
                                $"Bus device manager usb device changed completed...length => {deviceListLength}");
                            break;
                    }
                    break;
                case DM_MESS_USB_DRIVER_INSTALL:
                    // Unlike the other branches, a zero lParam here ends the call with null rather
                    // than 0.
                    if (lParam == 0)
                    {
                        Log.SystemErr("", this.GetType().Name, "", $"Bus device manager adb driver install lParam failed...");
                        return default(int?);
                    }
                    serial = _devicesManager.GetSerial(lParam);
                    vid = _devicesManager.GetVid(lParam);
                    switch (wParam)
                    {
                        case DM_MESS_INIT_RUNNING:
                            Log.SystemInfo(serial, this.GetType().Name, "", $"Bus device manager adb driver install running...");
                            break;
                        case DM_MESS_INIT_COMPLETED:
                            Log.SystemInfo(serial, this.GetType().Name, "", $"Bus device manager adb driver install completed...");
                            break;
                        case DM_MESS_INIT_FAILED:
                            Log.SystemErr(serial, this.GetType().Name, "", $"Bus device manager adb driver install failed...");
                            break;
                    }
                    break;
                case DM_MSG_USB_DRIVER_INSTALL_ARRIVAL:
                    //驱动安装
                    switch (wParam)
                    {
                        case DM_MESS_HANDLE_ACTION:
                            if (lParam == 0)
                            {
                                Log.SystemErr("", this.GetType().Name, "", "Bus device manager adb driver arrival lParam failed...");
                                break;
                            }
                            serial = _devicesManager.GetSerial(lParam);
                            Log.SystemInfo(serial, this.GetType().Name, "", $"Bus device manager adb driver arrival running...");
                            break;
                    }
                    break;
                case DM_MSG_USB_DRIVER_INSTALL_REMOVE:
                    serial = _devicesManager.GetSerial(lParam);
                    switch (wParam)
                    {
                        case DM_MESS_HANDLE_ACTION:
                            if (lParam == 0)
                            {
                                Log.SystemErr("", this.GetType().Name, "", "Bus device manager adb driver remove lParam failed...");
                                break;
                            }
                            serial = _devicesManager.GetSerial(lParam);
                            Log.SystemInfo(serial, this.GetType().Name, "", $"Bus device manager adb driver remove running...");
                            break;
                    }
                    break;
                // Adb scan and forward phases are only logged, with failures at error level.
                case DM_MESS_USB_ADB_SCAN:
                    switch (wParam)
                    {
                        case DM_MESS_INIT_RUNNING:
                            Log.SystemInfo("", this.GetType().Name, "", "Bus device manager adb scan running...");
                            break;
                        case DM_MESS_INIT_COMPLETED:
                            Log.SystemInfo("", this.GetType().Name, "", "Bus device manager adb scan completed...");
                            break;
                        case DM_MESS_INIT_FAILED:
                            Log.SystemErr("", this.GetType().Name, "", "Bus device manager adb scan failed...");
                            break;
                    }
                    break;
                case DM_MESS_USB_AGENT_FORWARD:
                    switch (wParam)
                    {
                        case DM_MESS_INIT_RUNNING:
                            Log.SystemInfo("", this.GetType().Name, "", "Bus device manager adb forward running...");
                            break;
                        case DM_MESS_INIT_COMPLETED:
                            Log.SystemInfo("", this.GetType().Name, "", "Bus device manager adb forward completed...");
                            break;
                        case DM_MESS_INIT_FAILED:
                            Log.SystemErr("", this.GetType().Name, "", "Bus device manager adb forward failed...");
                            break;
                    }
                    break;
                case DM_MESS_USB_DEVICE_INFO_CHANGED:
                    switch (wParam)
                    {
                        // Only the store phase is logged for a device-info change; other wParam
                        // values pass without a log.
                        case DM_MESS_HANDLE_STORE:
                            Log.SystemInfo("", this.GetType().Name, "", $"Bus device manager adb device change completed...");
                            break;
                    }
                    break;
                default:
                    // An unknown message id returns null, so it can be told apart from handled
                    // events, which return 0 below.
                    return default(int?);
            }
            return 0;
        }
    }
}
