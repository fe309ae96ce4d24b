/*
 * Answers device-manager message-box prompts for a device with a numeric reply. HandleMessage acts
 * only on DM_MESS_HOST_MESSAGE_BOX. When lParam is nonzero, it reads serial, name, manufacturer,
 * model and vendor id through DevicesManager. It then switches on the prompt id in wParam to log
 * the prompt, optionally show a web help tip, and return either a fixed code or the result of a
 * DevicesManager call. Any other message, and any wParam not listed, yields null.
 */
using System;
using static EvlaZo.DeviceListInterface.DeviceListAPI;
using static EvlaZo.DeviceListInterface.DeviceListConst;
using EvlaZo.Helper;
using EvlaZo.DeviceInterface;

namespace EvlaZo.Connect
{
    public class PubBoxMessageControl : IMessage
    {
        private DevicesManager _devicesManager = null;

        private int _retryCount = 1;

        public PubBoxMessageControl(DevicesManager devicesManager)
        {
            this._devicesManager = devicesManager;
        }

        /// <summary>
        /// Picks the reply by the prompt id in wParam. Several ids share one branch, such as 1 with
        /// 257, 2 with 258, 3 with 259, 8 with 268 and 9 with 269, so both ids of a pair always get
        /// the same reply.
        /// </summary>
        public int? HandleMessage(uint message, uint wParam, uint lParam)
        {
            switch (message)
            {
                case DM_MESS_HOST_MESSAGE_BOX:

                    // Declared inside the case, so these strings exist only while a message box is
                    // handled. With lParam 0 they all stay empty, and any tip below carries empty
                    // device details.
                    string serial = string.Empty, name = string.Empty, manufacturer = string.Empty, model = string.Empty, vid = string.Empty;
                    if (lParam != 0)
                    {
                        serial = _devicesManager.GetSerial(lParam);
                        name = _devicesManager.GetProductName(lParam);
                        manufacturer = _devicesManager.GetProductManufacturer(lParam);
                        model = _devicesManager.GetProductModel(lParam);
                        vid = _devicesManager.GetVid(lParam);
                    }

                    // A device with no product name is shown by its model. If both are empty, name
                    // stays empty.
                    if (String.IsNullOrEmpty(name))
                    {
                        name = model;
                    }

                    if (!string.IsNullOrEmpty(vid))
                    {
                        // A vendor id of exactly "18D1", compared with case-sensitive string
                        // equality, is rewritten to "2717", and the rewrite is written to the user
                        // log.
                        if (vid.Equals("18D1"))
                        {
                            vid = "2717";
                            Log.UserInfo(serial, this.GetType().Name, "", "device manager message box change vid for xiaomi mobile");
                        }
                    }

                    switch (wParam)
                    {
                        case 7:
                            Log.UserErr(serial, this.GetType().Name, "", "device manager message box adb collision...");
                            // The reply comes from MsgAdbCollision rather than a fixed code, so
                            // the caller gets whatever that method returns.
                            return this._devicesManager.MsgAdbCollision();
                        case 5:
                            Log.UserErr(serial, this.GetType().Name, "", "device manager message box adb init failed...");
                            this._devicesManager.MsgDevWebHelp((serial, DM_MESS_TIP_1030, name, model, manufacturer), false);
                            return 3;
                        case 6:
                            Log.UserErr(serial, this.GetType().Name, "", "device manager message box adb server error...");
                            return 7;
                        case 10:
                            Log.UserInfo(serial, this.GetType().Name, "", "device manager message box usb connect confirm...");
                            return 8;
                        case 11:
                        case 12:
                            {
                                // When the settings say no APK install is needed, the device
                                // service is uninstalled through DeviceAPI with the raw lParam
                                // before the connect confirmation. With the setting on, the
                                // confirmation runs directly.
                                if (!GlobalConfigHelper.Instance.SettingsModel.IsNeedInstallApk)
                                {
                                    DeviceAPI.DeviceServiceUninstall(lParam);
                                }

                                // The confirmation's return value becomes the reply and is also
                                // written into the log line.
                                int ret = this._devicesManager.MsgConnectConfirm((serial, name, model, manufacturer));
                                Log.UserInfo(serial, this.GetType().Name, "",
                                    $"device manager message box adb or eth connect confirm..., ret={ret}");
                                return ret;
                            }
                        case 260:
                            Log.UserInfo(serial, this.GetType().Name, "", "device manager message box need open usb debug mode...");
                            this._devicesManager.MsgDevWebHelp((serial, DM_MESS_TIP_1002, name, model, manufacturer), false);
                            return 11;
                        case 261:
                        case 262:
                            Log.UserErr(serial, this.GetType().Name, "", "device manager message box adb or use driver install failed...");
                            this._devicesManager.MsgDevWebHelp((serial, DM_MESS_TIP_1003, name, model, manufacturer), false);
                            return 11;
                        case 1:
                        case 257:
                            Log.UserInfo(serial, this.GetType().Name, "", "device manager message box host or dev user confirm...");
                            return 7;
                        case 3:
                        case 259:
                            Log.UserInfo(serial, this.GetType().Name, "", "device manager message box host or dev app restart...");
                            return 7;
                        case 2:
                        case 258:
                            Log.UserInfo(serial, this.GetType().Name, "", "device manager message box host or dev reboot...");
                            return 11;
                        case 264:
                            Log.UserErr(serial, this.GetType().Name, "", "device manager message box adb daemon error...");
                            return 7;
                        case 265:
                        case 266:
                            Log.UserErr(serial, this.GetType().Name, "", "device manager message box device offline...");
                            return 11;
                        case 267:
                            Log.UserErr(serial, this.GetType().Name, "", "device manager message box adb status unauthorized...");
                            this._devicesManager.MsgDevWebHelp((serial, DM_MESS_TIP_1010, name, model, manufacturer), false);
                            return 11;
                        case 4:
                            Log.UserErr(serial, this.GetType().Name, "", "device manager message box host driver install confirm...");
                            this._devicesManager.MsgDevWebHelp((serial, DM_MESS_TIP_1014, name, model, manufacturer), false);
                            return 7;
                        case 263:
                        case 277:
                            Log.UserErr(serial, this.GetType().Name, "", "device manager message box virtual click permission is not turned on...");
                            this._devicesManager.MsgDevWebHelp((serial, DM_MESS_TIP_1012, name, model, manufacturer), false);
                            // After the tip is raised, the reply is delegated to
                            // MsgAdbShellInputEnable for this serial.
                            return this._devicesManager.MsgAdbShellInputEnable(serial);
                        case 9:
                        case 269:
                            // This pair replies 5 without logging or showing a tip.
                            return 5;
                        case 8:
                        case 268:
                            Log.UserErr(serial, this.GetType().Name, "", "device manager message box host or dev memeory not enough...");
                            return 7;
                        case 274:
                            Log.UserErr(serial, this.GetType().Name, "", "device manager message box apk installation refused...");
                            this._devicesManager.MsgDevWebHelp((serial, DM_MESS_TIP_1019, name, model, manufacturer), false);
                            return 7;
                        case 273:
                            Log.UserErr(serial, this.GetType().Name, "", "device manager message box apk installation storage is full...");
                            this._devicesManager.MsgDevWebHelp((serial, DM_MESS_TIP_1036, name, model, manufacturer), false);
                            return 7;
                        case 275:
                            Log.UserErr(serial, this.GetType().Name, "", "device manager message box apk installation cancel...");
                            this._devicesManager.MsgDevWebHelp((serial, DM_MESS_TIP_1006, name, model, manufacturer), false);
                            return 7;
                        case 276:
                            Log.UserWarning(serial, this.GetType().Name, "", "device manager message box close three finger shot screen...");
                            // The reply for this prompt comes from MsgThreeFingerShotDisable for
                            // this serial.
                            return this._devicesManager.MsgThreeFingerShotDisable(serial);
                        case 278:
                            Log.UserWarning(serial, this.GetType().Name, "", "device manager message box app not locked...");
                            return 7;
                        default:
                            break;
                    }
                    // An unlisted wParam breaks out here and reaches the null return below, the
                    // same as an unknown message.
                    break;
            }
            return default(int?);
        }
    }
}
