/*
 * Turns device-manager progress notifications for one device into DevicesManager calls and log
 * entries. HandleMessage picks the stage from message: device init, properties init, daemon
 * version check, daemon install, service install, daemon start, second daemon start or service
 * start. It reads serial, product name, model and manufacturer for the device referred to by
 * lParam through DevicesManager getters, then branches on wParam for running, completed or failed.
 * Running stages mostly report scanning, failures mostly raise a popup or web help tip, and a few
 * completions notify DevicesManager. The only state kept between calls is a retry counter used
 * when a service install fails.
 */
using EvlaZo.Helper;
using static EvlaZo.DeviceListInterface.DeviceListAPI;
using static EvlaZo.DeviceListInterface.DeviceListConst;

namespace EvlaZo.Connect
{
    public class DevicesMessageControl : IMessage
    {
        /// <summary>
        /// Counts consecutive service-install failures seen by this instance, starting at 1. It is
        /// not keyed by serial, so every device handled here shares it. Only the service-install
        /// failure branch changes it.
        /// </summary>
        private int _retryCount = 1;

        /// <summary>
        /// Supplies device details for an lParam and receives each stage notification. The
        /// constructor sets it once.
        /// </summary>
        private DevicesManager _devicesManager = null;

        public DevicesMessageControl(DevicesManager devicesManager)
        {
            this._devicesManager = devicesManager;
        }

        /// <summary>
        /// Returns null when message is none of the stages below and 0 after any handled stage. A
        /// failed service install returns 3 or 4 directly to the caller instead of showing a tip.
        /// </summary>
        public int? HandleMessage(uint message, uint wParam, uint lParam)
        {
            // Each stage case fills these strings from lParam before branching on wParam, so the
            // values always describe the device named in the current call.
            string serial = string.Empty, name = string.Empty, model = string.Empty, manufacturer = string.Empty, vid = string.Empty;
            switch (message)
            {
                case DM_MESS_START_INIT:
                    serial = _devicesManager.GetSerial(lParam);
                    name = _devicesManager.GetProductName(lParam);
                    model = _devicesManager.GetProductModel(lParam);
                    manufacturer = _devicesManager.GetProductManufacturer(lParam);

                    // Every inner switch has the same shape: running, completed, and a failure
                    // branch that also catches any wParam not listed. An unexpected status is
                    // therefore handled as a failure.
                    switch (wParam)
                    {
                        case DM_MESS_INIT_RUNNING:
                            // A device starting init again is taken off DevIsOffline before
                            // MsgDevInitRunning is called. The offline entry for this serial is
                            // gone by the time the running notice is handled.
                            if (_devicesManager.DevIsOffline.ContainsKey(serial))
                            {
                                _devicesManager.DevIsOffline.Remove(serial);
                            }
                            this._devicesManager.MsgDevInitRunning((serial, name, model, manufacturer));
                            Log.SystemInfo(serial, this.GetType().Name, "", "device manager device init running...");
                            break;
                        case DM_MESS_INIT_COMPLETED:
                            // Completion passes the raw lParam along with the serial. The running
                            // branch passes the looked-up name, model and manufacturer tuple
                            // instead.
                            this._devicesManager.MsgDevInitCompleted(serial, lParam);
                            Log.SystemInfo(serial, this.GetType().Name, "", "device manager device init completed...");
                            break;
                        case DM_MESS_INIT_FAILED:
                        default:
                            // A failed device init is only logged. No tip is raised, unlike the
                            // failures of the later stages.
                            Log.SystemInfo(serial, this.GetType().Name, "", $"device manager device init failed...");
                            break;
                    }
                    break;
                case DM_MESS_START_PROPERTIES_INIT:
                    serial = _devicesManager.GetSerial(lParam);
                    name = _devicesManager.GetProductName(lParam);
                    model = _devicesManager.GetProductModel(lParam);
                    manufacturer = _devicesManager.GetProductManufacturer(lParam);

                    switch (wParam)
                    {
                        case DM_MESS_INIT_RUNNING:
                            // MsgDevScaning is the running notice shared by properties init,
                            // daemon version check, daemon install, both daemon starts and service
                            // start.
                            this._devicesManager.MsgDevScaning(serial);
                            Log.SystemInfo(serial, this.GetType().Name, "", "device manager properties init running...");
                            break;
                        case DM_MESS_INIT_COMPLETED:
                            Log.SystemInfo(serial, this.GetType().Name, "", "device manager properties init completed...");
                            break;
                        case DM_MESS_INIT_FAILED:
                        default:
                            // Raises a popup tip that carries the serial, a failure text, name,
                            // model and manufacturer.
                            this._devicesManager.MsgDevPopupTip((serial, $"Device manager properties init failed...", name, model, manufacturer));
                            Log.SystemInfo(serial, this.GetType().Name, "", "device manager properties init failed...");
                            break;
                    }
                    break;
                case DM_MEG_START_DAEMON_VERSION_CHECK:
                    serial = _devicesManager.GetSerial(lParam);
                    name = _devicesManager.GetProductName(lParam);
                    model = _devicesManager.GetProductModel(lParam);
                    manufacturer = _devicesManager.GetProductManufacturer(lParam);

                    switch (wParam)
                    {
                        case DM_MESS_INIT_RUNNING:
                            this._devicesManager.MsgDevScaning(serial);
                            Log.SystemInfo(serial, this.GetType().Name, "", "device manager daemon version check running...");
                            break;
                        case DM_MESS_INIT_COMPLETED:
                            Log.SystemInfo(serial, this.GetType().Name, "", "device manager daemon version check completed...");
                            break;
                        case DM_MESS_INIT_FAILED:
                        default:
                            this._devicesManager.MsgDevPopupTip((serial, $"Device manager daemon version check failed...", name, model, manufacturer));
                            Log.SystemInfo(serial, this.GetType().Name, "", "device manager daemon version check failed...");
                            break;
                    }
                    break;
                case DM_MESS_START_DAEMON_INSTALL:
                    serial = _devicesManager.GetSerial(lParam);
                    name = _devicesManager.GetProductName(lParam);
                    model = _devicesManager.GetProductModel(lParam);
                    manufacturer = _devicesManager.GetProductManufacturer(lParam);

                    switch (wParam)
                    {
                        case DM_MESS_INIT_RUNNING:
                            this._devicesManager.MsgDevScaning(serial);
                            Log.SystemInfo(serial, this.GetType().Name, "", "device manager daemon install running...");
                            break;
                        case DM_MESS_INIT_COMPLETED:
                            Log.SystemInfo(serial, this.GetType().Name, "", "device manager daemon install completed...");
                            break;
                        case DM_MESS_INIT_FAILED:
                        default:
                            this._devicesManager.MsgDevPopupTip((serial, $"Device manager daemon install failed...", name, model, manufacturer));
                            Log.SystemInfo(serial, this.GetType().Name, "", "device manager daemon install failed...");
                            break;
                    }
                    break;
                case DM_MESS_START_SERVICE_INSTALL:
                    serial = _devicesManager.GetSerial(lParam);
                    name = _devicesManager.GetProductName(lParam);
                    model = _devicesManager.GetProductModel(lParam);
                    manufacturer = _devicesManager.GetProductManufacturer(lParam);
                    switch (wParam)
                    {
                        case DM_MESS_INIT_RUNNING:
                            Log.SystemInfo(serial, this.GetType().Name, "", "device manager service install running...");
                            // A running service install shows web help tip DM_MESS_TIP_1005 at
                            // once instead of a scanning notice. It passes the same false flag as
                            // every other MsgDevWebHelp call in this handler.
                            this._devicesManager.MsgDevWebHelp((serial, DM_MESS_TIP_1005, name, model, manufacturer), false);
                            break;
                        case DM_MESS_INIT_COMPLETED:
                            Log.SystemInfo(serial, this.GetType().Name, "", "device manager service install completed...");
                            break;
                        case DM_MESS_INIT_FAILED:
                        default:
                            // Trace from a fresh count of 1: the first failure raises it to 2 and
                            // returns 4, and the second raises it to 3 and returns 4. The third
                            // sees 3 > 2, resets to 1 and returns 3, and the next failure starts
                            // the cycle again. A completed install does not reset the count.
                            if (_retryCount > 2)
                            {
                                _retryCount = 1;
                                return 3;
                            }
                            _retryCount++;
                            return 4;
                    }
                    // Reached only from the running and completed branches, because the failure
                    // branch returns above.
                    break;
                case DM_MESS_START_DAEMON_START:
                    serial = _devicesManager.GetSerial(lParam);
                    name = _devicesManager.GetProductName(lParam);
                    model = _devicesManager.GetProductModel(lParam);
                    manufacturer = _devicesManager.GetProductManufacturer(lParam);
                    switch (wParam)
                    {
                        case DM_MESS_INIT_RUNNING:
                            this._devicesManager.MsgDevScaning(serial);
                            Log.SystemInfo(serial, this.GetType().Name, "", "device manager daemon start running...");
                            break;
                        case DM_MESS_INIT_COMPLETED:
                            // Only this first daemon start reports its completion to
                            // DevicesManager. The second daemon start just logs it.
                            this._devicesManager.MsgDevDaemonStartCompleted();
                            Log.SystemInfo(serial, this.GetType().Name, "", "device manager daemon start completed...");
                            break;
                        case DM_MESS_INIT_FAILED:
                        default:
                            // Both daemon starts use DM_MESS_TIP_1007 on failure, while the
                            // service start uses DM_MESS_TIP_1008.
                            this._devicesManager.MsgDevWebHelp((serial, DM_MESS_TIP_1007, name, model, manufacturer), false);
                            Log.SystemInfo(serial, this.GetType().Name, "", "device manager daemon start failed...");
                            break;
                    }
                    break;
                case DM_MESS_START_DAEMON_START2:
                    serial = _devicesManager.GetSerial(lParam);
                    name = _devicesManager.GetProductName(lParam);
                    model = _devicesManager.GetProductModel(lParam);
                    manufacturer = _devicesManager.GetProductManufacturer(lParam);
                    switch (wParam)
                    {
                        case DM_MESS_INIT_RUNNING:
                            this._devicesManager.MsgDevScaning(serial);
                            Log.SystemInfo(serial, this.GetType().Name, "", "device manager daemon2 start running...");
                            break;
                        case DM_MESS_INIT_COMPLETED:
                            Log.SystemInfo(serial, this.GetType().Name, "", "device manager daemon2 start completed...");
                            break;
                        case DM_MESS_INIT_FAILED:
                        default:
                            this._devicesManager.MsgDevWebHelp((serial, DM_MESS_TIP_1007, name, model, manufacturer), false);
                            Log.SystemInfo(serial, this.GetType().Name, "", "device manager daemon2 start failed...");
                            break;
                    }
                    break;
                case DM_MESS_START_SERVICE_START:
                    serial = _devicesManager.GetSerial(lParam);
                    name = _devicesManager.GetProductName(lParam);
                    model = _devicesManager.GetProductModel(lParam);
                    manufacturer = _devicesManager.GetProductManufacturer(lParam);
                    switch (wParam)
                    {
                        case DM_MESS_INIT_RUNNING:
                            this._devicesManager.MsgDevScaning(serial);
                            Log.SystemInfo(serial, this.GetType().Name, "", "device manager service start running...");
                            break;
                        case DM_MESS_INIT_COMPLETED:
                            // Service start completion goes to MsgDevServiceStartCompleted, which
                            // takes no device details.
                            this._devicesManager.MsgDevServiceStartCompleted();
                            Log.SystemInfo(serial, this.GetType().Name, "", "device manager service start completed...");
                            break;
                        case DM_MESS_INIT_FAILED:
                        default:
                            this._devicesManager.MsgDevWebHelp((serial, DM_MESS_TIP_1008, name, model, manufacturer), false);
                            Log.SystemInfo(serial, this.GetType().Name, "", "device manager service start failed...");
                            break;
                    }
                    break;
                default:
                    // An unknown message id returns null rather than 0, so the caller can tell it
                    // apart from a handled stage.
                    return default(int?);
            }

            // Every handled stage ends here with 0, except the service-install failure branch.
            return 0;
        }
    }
}
