/*
 * Wraps a native device manager that finds Android devices over USB and TCP/IP and turns its
 * events into connection-page view models and dialogs. The constructor sets logging, creates the
 * native API object and its callback delegate, picks the adb executable from settings, builds
 * three message-control objects around this instance and starts a background check for conflicting
 * processes. Nothing runs until Start, which goes through StartADB to stop, create, configure and
 * start the native manager in that order. Native messages enter through DeviceManagerMessage under
 * a lock. The public Msg* handlers update view models through GetDevViewModel and answer with
 * small integer codes. The handlers share DeviceCache, TCPIPCache and DevIsOffline.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Threading;
using System.Threading;
using System.Windows.Controls;
using System.Runtime;


using EvlaZo.DeviceManagerLogic;
using EvlaZo.Helper;
using EvlaZo.Connect;
using EvlaZo.Connect.Enum;
using EvlaZo.Pages;
using EvlaZo.View.SettingView.Model;

namespace EvlaZo.Connect
{
    public class DevicesManager
    {
        /// <summary>
        /// Default adb executable, relative to the working directory. InitADB may replace it from
        /// settings before StartADB hands it to both the native manager and AdbTools.
        /// </summary>
        public string ADBSelected { get; set; } = "./adb/adb-1-0-41-platform-29-0-6.exe";
        /// <summary>
        /// Window-to-serial map. Code here looks it up backwards with GetKeyByValue, so a serial
        /// finds its window, and a null result means no window is open for that serial.
        /// </summary>
        public DictionaryExpand<DevicesMainWindow, string> DeviceCache { get; set; } = new DictionaryExpand<DevicesMainWindow, string>();
        /// <summary>
        /// Keyed by the IP part of an adb serial (the text before ':'). GetSerial and
        /// MsgDevInitCompleted use it to match a TCP/IP adb device to a model already set up for
        /// that address.
        /// </summary>
        public DictionaryExpand<string, Model.DevicesModel> TCPIPCache { get; set; } = new DictionaryExpand<string, Model.DevicesModel>();
        /// <summary>
        /// Only key presence is checked, in GetDevViewModel, and MsgAdbRemove stores false. A
        /// serial is therefore treated as offline as soon as it is added, whatever the value.
        /// </summary>
        public DictionaryExpand<string, bool> DevIsOffline { get; set; } = new DictionaryExpand<string, bool>();

        /// <summary>
        /// Created at the end of the constructor. DeviceManagerMessage uses null-conditional calls,
        /// so a control that is still null yields null and the message moves on to the next
        /// control.
        /// </summary>
        private PubSubMessageControl? _pubSubMessageControl = null;
        private DevicesMessageControl? _devicesMessageControl = null;
        private PubBoxMessageControl? _pubBoxMessageControl = null;
        public static int MaxConnectNumber = 10;
        /// <summary>
        /// Counts RestartDM attempts. RestartDM returns at once after the count reaches 2.
        /// </summary>
        private int _adbRetryTimes = 0;

        /// <summary>
        /// Executable names scanned by ProccessConflictCheck. Each name found running is added to
        /// the conflict dialog.
        /// </summary>
        private string[] processName = { "tadb.exe", "service.exe", "kadb.exe",
                "360MobileLink.exe", "adb.exe", "nox_adb.exe", "uu.exe", "DolphinQ.exe" };
        public DeviceManagerInterface.DeviceManagerAPI deviceManagerAPI = null;
        /// <summary>
        /// Held in a field rather than a local so the delegate stays reachable while the native
        /// manager, which gets it in StartADB, may still call it.
        /// </summary>
        private DeviceManagerInterface.DeviceManagerAPI.DeviceManagerCallback? deviceManagerCallback = null;
        /// <summary>
        /// Owner window. RestartDM uses its handle, dialogs and view-model lookups go through it,
        /// and most methods dereference it without a null check.
        /// </summary>
        public ConnectManagerWindow? ConnectManPtr = null;
        /// <summary>
        /// Shell command line handed to SetDaemonStartCmdline. The trailing '&amp;' makes the
        /// device shell run it in the background.
        /// </summary>
        private const string startMaCmd = "/data/local/tmp/tcg/mobileagent -o 6 -a -s -t -r 720x1280 -z com.valbetec.tcg &";
        private int adbTcpip = 0;
        private bool isInstallApkService = false;
        private string? clientConfigPath = null;

        /// <summary>
        /// Serializes DeviceManagerMessage so only one native message is dispatched at a time.
        /// </summary>
        private object _lock = new object();

        /// <summary>
        /// The order matters: logging is set up before the native API is created, InitADB runs
        /// before anything can read ADBSelected, and the message controls are built last because
        /// they are given this instance. The manager is not started here.
        /// </summary>
        public DevicesManager(string clientConfigPath, ConnectManagerWindow ConnectMain)
        {
            this.clientConfigPath = clientConfigPath;
            // Level 7 when debug mode is on, otherwise 6. SetLogLevel applies the same number to
            // Log, LogMacro and the native manager.
            this.SetLogLevel(GlobalConfigHelper.Instance.SettingsModel.IsOpenDebugMode ? 7 : 6);
            isInstallApkService = false;
            ConnectManPtr = ConnectMain;

            // A static call, made before the API instance exists, so the native log file is set
            // before Create runs.
            DeviceManagerInterface.DeviceManagerAPI.DeviceManagerSetLogFilePath(Common.Constants.TG_LOG_PATH + "DeviceManager.log");
            deviceManagerAPI = new DeviceManagerInterface.DeviceManagerAPI();

            deviceManagerCallback = new DeviceManagerInterface.DeviceManagerAPI.DeviceManagerCallback(DeviceManagerMessage);
            this.InitADB();
            _pubSubMessageControl = new PubSubMessageControl(this);
            _devicesMessageControl = new DevicesMessageControl(this);
            _pubBoxMessageControl = new PubBoxMessageControl(this);

            // 检测进程冲突
            ProccessConflictCheck();
        }

        /// <summary>
        /// Passes the same window handle as both handle arguments of the native Start.
        /// </summary>
        public void Start(IntPtr handle)
        {
            this.StartADB(this.ADBSelected, handle);
        }


        /// <summary>
        /// Maps a known process executable name to a localized display string for the conflict
        /// dialog. Any other name is returned unchanged.
        /// </summary>
        private string ProcessSoftware(string process)
        {
            string retVal = process;
            switch (process) {
                case "tadb.exe":
                    retVal = CommonHelper.GetLanguageStr("tg.process.yingyongbao.diannaoguanjia"); // 应用宝电脑管家
                    break;
                case "service.exe":
                case "kadb.exe":
                    retVal = CommonHelper.GetLanguageStr("tg.process.kugou"); // 酷狗
                    break;
                case "360MobileLink.exe":
                    retVal = CommonHelper.GetLanguageStr("tg.process.360"); // 360
                    break;
                case "PPAdbServer.exe":
                    retVal = CommonHelper.GetLanguageStr("tg.process.wandoujia.ppzhushou"); // 豌豆荚PP助手
                    break;
                case "adb.exe":
                    retVal = CommonHelper.GetLanguageStr("tg.process.91.vivo.moniqi"); // 91、vivo模拟器
                    break;
                case "nox_adb.exe":
                    retVal = CommonHelper.GetLanguageStr("tg.process.yeshenmoniqi"); // 夜神模拟器
                    break;
                case "uu.exe":
                    retVal = CommonHelper.GetLanguageStr("tg.process.uujiasuqi"); // UU加速器
                    break;
                case "DolphinQ.exe":
                    retVal = CommonHelper.GetLanguageStr("tg.process.haitunjiasuqi"); // 海豚加速器
                    break;
            }
            return retVal;
        }

        /// <summary>
        /// Read-and-clear: returns the flag, then resets it, so a second call returns false until
        /// something sets it again.
        /// </summary>
        public bool GetInstallApkServiceStatus()
        {
            bool retVal = isInstallApkService;
            isInstallApkService = false;
            return retVal;
        }


        /// <summary>
        /// 获取时间戳形式日期
        /// </summary>
        /// <returns></returns>
        private long GetTimeStamp()
        {
            // Always true, so the result is milliseconds since the Unix epoch in UTC. For example,
            // 1.5 seconds after the epoch gives 1500.
            bool isMilliseconds = true;
            TimeSpan ts = (DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0));
            long retVal = Convert.ToInt64(isMilliseconds ? ts.TotalMilliseconds : ts.TotalSeconds);
            return retVal;
        }


        /// <summary>
        /// A null, empty or "auto" setting keeps the default path. Any other value is taken as the
        /// adb executable path, for example "./adb/custom.exe" becomes ADBSelected.
        /// </summary>
        private void InitADB()
        {
            string? adbMode = GlobalConfigHelper.Instance.SettingsModel.SelectAdbMode;
            if (!string.IsNullOrEmpty(adbMode)) {
                if (adbMode != "auto") {
                    ADBSelected = adbMode;
                }
            }
        }

        /// <summary>
        /// 重启设备管理
        /// </summary>
        public void RestartDM()
        {
            // Allows at most two restarts. The count is 0 and then 1 on the two calls that
            // restart, and a third call returns before logging.
            if (_adbRetryTimes >= 2) return;
            Log.SystemErr("", this.GetType().Name, "", string.Format("Device manager restart ==> failed...retry => {0}", _adbRetryTimes));
            // Blocks the calling thread for one second before StartADB, which itself stops the
            // current instance first.
            Thread.Sleep(1000);
            StartADB(ADBSelected, ConnectManPtr.Handle);
            _adbRetryTimes++;
        }

        public void ReTry()
        {
            // Asks the running native manager to scan for devices again.
            deviceManagerAPI.Scan();
        }

        private void ProccessConflictCheck()
        {
            // tip0 keeps the last name found and decides whether a dialog is shown. tip1 collects
            // "name(ID:pid)" entries. tip2 starts from a localized heading and has each display
            // label appended.
            string? tip0 = null;
            string tip1 = "";
            string tip2 = CommonHelper.GetLanguageStr("tg.process.software.check"); // 检测出以下软件/进程
            // Runs on a background thread so the process lookups do not hold up the constructor,
            // and IsBackground lets the app exit while it is still running.
            Thread thread = new Thread(delegate ()
            {
                // 检测是否存在adb进程
                for (int i = 0; i < processName.GetLength(0); i++) {
                    int processId = DeviceManagerInterface.DeviceManagerAPI.GetProcessIdByName(processName[i]);
                    // A positive id means the process is running. For example, adb.exe with id
                    // 1234 adds "adb.exe(ID:1234)   " to tip1.
                    if (processId > 0) {
                        tip0 = processName[i];
                        tip1 += processName[i] + "(ID:" + processId.ToString() + ")   ";
                        tip2 += ProcessSoftware(processName[i]);
                    }
                }
                if (tip0 != null) {
                    tip1 += CommonHelper.GetLanguageStr("tg.process.check"); // 正在侦测，请稍后...

                    // The dialog is a WPF window, so it is built on the UI dispatcher rather than
                    // on this worker thread. It is shown only when at least one listed process is
                    // running.
                    Application.Current.Dispatcher.Invoke(new Action(delegate ()
                    {
                        ProcessConflictTips pct = new ProcessConflictTips(ConnectManPtr, tip0);
                        pct.ShowLabel1.Text = tip1;
                        pct.ShowLabel2.Text = tip2;
                        pct.ShowWnd();
                    }));
                }
            });
            thread.IsBackground = true;
            thread.Start();
        }


        private void ThreeFingerScreenshortDisable(DevicesMainWindow mainWnd, string serial)
        {
            Thread thread = new Thread(delegate ()
            {
                Application.Current.Dispatcher.Invoke(new Action(delegate ()
                {
                }));
            });
            thread.IsBackground = true;
            thread.Start();
        }


        public void StartADB(string path, IntPtr handle)
        {
            // Stops any previous instance first, so calling StartADB again (as RestartDM does)
            // restarts the manager instead of creating a second one.
            StopADB();

            int ret = deviceManagerAPI.Create();
            // A negative Create result is only logged, and none of the configuration or Start
            // below runs.
            if (ret < 0) { //不双开注意应用进程冲突
                Log.UserErr("", GetType().Name, "", "Create device manager failed!");
            } else {

                // The ignore list and the USB white and black lists below are read from this
                // resource config folder under the temp path.
                string configPath = Common.Constants.TG_TEMP_PATH + "\\resource\\config\\";

                string daemonCmdline = startMaCmd;

                deviceManagerAPI.SetDaemonStartCmdline(daemonCmdline);
                deviceManagerAPI.SetADBPath(path);
                deviceManagerAPI.SetDaemonLocalDir("./apk/assets/ma");
                deviceManagerAPI.SetServiceLocalDir("./apk");
                // Gives AdbTools the same executable as the native manager, so both talk to the
                // same adb build.
                AdbTools.Instance.SetAdbPath(path);
                View.PopupView.PopupWndManager.Instance.ShowUsbNotInstallAppWnd(ConnectManPtr);
                // Service install and start follow the IsNeedInstallApk setting, while daemon
                // install and start are switched off below. All flags are set before the native
                // Start call.
                SetServiceHandle();

                deviceManagerAPI.SetIgnoreListPath(configPath + "ignore_list.txt");
                deviceManagerAPI.SetUSBWhiteListPath(configPath + "usb_white_list.txt");
                deviceManagerAPI.SetUSBBlackListPath(configPath + "usb_black_list.txt");
                deviceManagerAPI.DeviceManagerSetFastConnectionEnable(false);

                // 活动常规功能不再使用设备管理器启动
                deviceManagerAPI.SetDaemonInstallEnable(false);
                deviceManagerAPI.SetDaemonStartEnable(false);
                // The native manager reports events through deviceManagerCallback, which reaches
                // DeviceManagerMessage.
                deviceManagerAPI.Start(deviceManagerCallback, handle, handle);
            }
        }

        public void SetServiceHandle()
        {
            // One setting drives both service installation and service start.
            bool isNeedInstallApk = GlobalConfigHelper.Instance.SettingsModel.IsNeedInstallApk;
            deviceManagerAPI.SetServiceInstallEnable(isNeedInstallApk);
            deviceManagerAPI.SetServiceStartEnable(isNeedInstallApk);
        }

        public void StopADB()
        {
            deviceManagerAPI.Stop();
        }

        public void SetLogLevel(int level)
        {
            Log.SetLevel(level);
            LogMacro.SetLevel(level);
            DeviceManagerInterface.DeviceManagerAPI.DeviceManagerSetLogLevel(level);
            Log.UserInfo("", GetType().Name, "", string.Format("Set log level success result is {0}", level));
        }

        public string GetADBPath()
        {
            // Returns the file name of whichever of three known adb builds the reported path
            // contains, or "" if none matches. For example, a path ending in
            // "adb-1-0-40-platform-28-0-2.exe" returns exactly that name.
            string output = deviceManagerAPI.GetADBPath();
            string adb = "";
            if (output.Contains("adb-1-0-32-platform-23-0-1.exe")) {
                adb = "adb-1-0-32-platform-23-0-1.exe";
            } else if (output.Contains("adb-1-0-40-platform-28-0-2.exe")) {
                adb = "adb-1-0-40-platform-28-0-2.exe";
            } else if (output.Contains("adb-1-0-41-platform-29-0-6.exe")) {
                adb = "adb-1-0-41-platform-29-0-6.exe";
            }
            return adb;
        }

        //进入活动之后再调用该方法
        public bool CheckADBHighSpeedMode()
        {
            // Returns false only when the reported path contains the 1.0.32 build name. Any other
            // path, including an empty one, returns true.
            string pcadbpath = deviceManagerAPI.GetADBPath();
            if (pcadbpath.Contains("adb-1-0-32-platform-23-0-1")) {
                return false;
            } else {
                return true;
            }
        }
        /// <summary>
        /// IntPtr转换为C#字符串
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        private string? GetStringFromIntPtr(IntPtr str)
        {
            try {
                // A zero pointer gives null without touching memory.
                if (str == IntPtr.Zero)
                    return null;

                int maxNumberReturn = 16;
                // Reads the native text as a NUL-terminated ANSI string.
                string? n = Marshal.PtrToStringAnsi(str);
                if (n == null) {
                    // Fallback that decodes a fixed 16 bytes from the pointer as UTF-8.
                    byte[] bRawData = new byte[maxNumberReturn];
                    Marshal.Copy(str, bRawData, 0, maxNumberReturn);
                    return Encoding.UTF8.GetString(bRawData);
                } else {
                    return n;
                }
            } catch (Exception ex) {
                Log.UserErr("", GetType().Name, "", "String conversion error: " + ex?.ToString());
                return null;
            }
        }

        //C#版本枚举代理MyRetCode
        private string RetCodeToString(int retcode)
        {
            // Maps the native numeric result codes to text. Zero and the small positive values are
            // states, the negative values are errors, and any unlisted value becomes "Unknown".
            switch (retcode) {
                case 0:
                    return "completed";
                case 1:
                    return "running";
                case 2:
                    return "timeout";
                case 3:
                    return "teminated";
                case -1:
                    return "error";
                case -2:
                    return "invalid parameter";
                case -3:
                    return "memory not enough";
                case -4:
                    return "maximum limit";
                case -5:
                    return "not found";
                case -6:
                    return "not exist";
                case -7:
                    return "already exist";
                case -8:
                    return "unexpected input";
                case -9:
                    return "unexpected output";
                case -10:
                    return "process exception";
                case -11:
                    return "abort";
                default:
                    return "Unknown";
            }
        }

        public bool IsADBTCPIP(ulong lParam)
        {
            // A zero handle is treated as "no device" and returns false without calling native
            // code. The Get* accessors below follow the same rule and return null.
            if (lParam == 0) return false;
            return DeviceInterface.DeviceAPI.DeviceIsADBTCPIP(lParam);
        }

        public bool IsValidIP(string serial)
        {
            string pattern = @"^(25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)\.(25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)\.(25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)\.(25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)$";
            Regex regex = new Regex(pattern);
            return regex.IsMatch(serial);
        }

        public string? GetADBSerial(ulong lParam)
        {
            if (lParam == 0) return null;
            IntPtr deviceObj = DeviceInterface.DeviceAPI.DeviceGetADBSerial(lParam);
            return GetStringFromIntPtr(deviceObj);
        }

        public string? GetETHSerial(ulong lParam)
        {
            if (lParam == 0) return null;
            IntPtr deviceObj = DeviceInterface.DeviceAPI.DeviceGetETHSerial(lParam);
            return GetStringFromIntPtr(deviceObj);
        }

        public string? GetUSBSerial(ulong lParam)
        {
            if (lParam == 0) return null;
            IntPtr deviceObj = DeviceInterface.DeviceAPI.DeviceGetUSBSerial(lParam);
            return GetStringFromIntPtr(deviceObj);
        }

        //优先USB
        public string? GetSerial(ulong lParam)
        {
            if (lParam == 0) return null;
            // The USB serial wins whenever it is non-empty. The adb serial is used only when the
            // USB serial is null or empty.
            string? serial = GetUSBSerial(lParam);
            if (string.IsNullOrEmpty(serial)) {
                serial = GetADBSerial(lParam);
                if (serial == null) return null;
                // An ip:port adb serial whose IP is in TCPIPCache with a non-empty DevSerial
                // returns that cached serial as-is, without the character filter below.
                if (serial.Contains(":") && serial.Contains(".")) {
                    string[] list = serial.Split(':');
                    string ip = list[0];
                    if (TCPIPCache != null && TCPIPCache.ContainsKey(ip)) {
                        Model.DevicesModel model = TCPIPCache[ip];
                        if (!string.IsNullOrEmpty(model.DevSerial)) {
                            return model.DevSerial;
                        }
                    }
                }
            }
            serial = FilterInvalidCharacters(serial);
            return serial;
        }


        //window10存在adb服务架构问题，该设计稳定性问题需要进一步验证
        public void FixConnectADB()
        {
            uint stdCode;
            // Runs the Windows Winsock catalog reset command synchronously through the device API,
            // passing 1000 as the wait argument.
            int cancelRet = DeviceInterface.DeviceAPI.SyncCall("netsh.exe winsock reset",
                                IntPtr.Zero, 0, out stdCode, 1000);
            if (cancelRet < 0) {
            }
        }

        //过滤特殊字符
        public string FilterInvalidCharacters(string input)
        {
            // Removes every character except ASCII letters and digits, so "R58M-12_ab" becomes
            // "R58M12ab". Regex.Replace throws on a null input.
            string pattern = @"[^a-zA-Z0-9]";  // 只允许大小写字母和数字
            string result = Regex.Replace(input, pattern, "");
            return result;
        }

        public string? GetVid(ulong lParam)
        {
            if (lParam == 0) return null;
            // Formats the id as four uppercase hex digits with leading zeros. For example, 0x18D1
            // gives "18D1" and 10 gives "000A".
            return DeviceInterface.DeviceAPI.DeviceGetVid(lParam).ToString("X4");
        }

        public string? GetPid(ulong lParam)
        {
            if (lParam == 0) return null;
            return DeviceInterface.DeviceAPI.DeviceGetPid(lParam).ToString("X4");
        }

        public string? GetProductName(ulong lParam)
        {
            if (lParam == 0) return null;
            IntPtr deviceObj = DeviceInterface.DeviceAPI.DeviceGetProductName(lParam);
            return GetStringFromIntPtr(deviceObj);
        }

        public string? GetProductManufacturer(ulong lParam)
        {
            if (lParam == 0) return null;
            IntPtr deviceObj = DeviceInterface.DeviceAPI.DeviceGetProductManufacturer(lParam);
            return GetStringFromIntPtr(deviceObj);
        }

        public string? GetProductModel(ulong lParam)
        {
            if (lParam == 0) return null;
            IntPtr deviceObj = DeviceInterface.DeviceAPI.DeviceGetProductModel(lParam);
            return GetStringFromIntPtr(deviceObj);
        }


        public void MsgDevInitRunning((string serial, string usbSerial, string ethSerial, string adbSerial) parm)
        {
            string serial = parm.serial;
            string usbSerial = parm.usbSerial;
            string ethSerial = parm.ethSerial;
            string adbSerial = parm.adbSerial;
            // Passing true means a serial marked in DevIsOffline gets no new view, and the method
            // then does nothing.
            DevViewModel? vModel = GetDevViewModel(serial, true);
            if (vModel != null) {
                // DevMMS is the adb, ETH and main serials joined with no separator.
                // DevModel.DevName takes the USB serial directly, separately from the view model's
                // own DevName.
                vModel.DevModel.DevMMS = adbSerial + ethSerial + serial;
                vModel.DevModel.DevName = usbSerial;
                // Fallback chain for the display name: the first non-empty of USB, ETH and adb
                // serial, then the main serial. Each step assigns and saves, so with usb "" and
                // eth "" and adb "abc", "" is saved twice before "abc" is saved and the chain
                // stops.
                if (string.IsNullOrEmpty(vModel.DevName)) {
                    vModel.DevName = usbSerial;
                    DevicesConfigHelper.Instance.SaveByAttribute(vModel.MobileSettingsExModel.DevConfigName, "DeviceName", usbSerial);
                }
                if (string.IsNullOrEmpty(vModel.DevName)) {
                    vModel.DevName = ethSerial;
                    DevicesConfigHelper.Instance.SaveByAttribute(vModel.MobileSettingsExModel.DevConfigName, "DeviceName", ethSerial);
                }
                if (string.IsNullOrEmpty(vModel.DevName)) {
                    vModel.DevName = adbSerial;
                    DevicesConfigHelper.Instance.SaveByAttribute(vModel.MobileSettingsExModel.DevConfigName, "DeviceName", adbSerial);
                }
                if (string.IsNullOrEmpty(vModel.DevName)) {
                    vModel.DevName = serial;
                    DevicesConfigHelper.Instance.SaveByAttribute(vModel.MobileSettingsExModel.DevConfigName, "DeviceName", serial);
                }
                //格式化adb解禁状态
                vModel.RefreshDevStatus(Pages.ConncetPages.ConnectPagesEnum.DevConnectStatus.Scaning);
            }
        }

        public void MsgDevScaning(string serial)
        {
            //更新扫描状态

            DevViewModel? vModel = GetDevViewModel(serial, true);
            if (vModel != null) {
                //格式化adb解禁状态
                vModel.RefreshDevStatus(Pages.ConncetPages.ConnectPagesEnum.DevConnectStatus.Scaning);
            }
        }

        public async void MsgDevInitCompleted(string serial, uint lParam)
        {
            // TCP/IP devices take this branch and always return from it without reading ports or
            // device details.
            if (IsADBTCPIP(lParam)) {
                string adress = GetADBSerial(lParam);
                if (adress.Contains(":") && adress.Contains(".")) { //多设备连接会同时出现多个Oppo的问题：通过查必须是IP:端口号形式
                    string[] list = adress.Split(':');
                    string ip = list[0];
                    if (TCPIPCache != null && TCPIPCache.ContainsKey(ip)) {
                        Model.DevicesModel model = TCPIPCache[ip];
                        // Ties the cached Wi-Fi model to the serial the manager reported before
                        // the TCP/IP connection starts from that model.
                        model.DevSerial = serial;
                        //启动TCPIP扫描
                        model.DevConnectTypesEnum = Enum.DevicesConnectTypesEnum.WIFI_TCPIP;
                        ConnectManPtr.WifiConnectManager.StartConnectTCPIP(model);
                    } else {
                        DevViewModel? viewModel = GetDevViewModel(serial, true);
                        if (viewModel != null) {
                            viewModel.ChangeConnectIssueStatus(ConnectErrTypeEnum.TipPopup, CommonHelper.GetLanguageStr("tg.connect.popup.tip.tcpip.start.fail.reconnect")); // 启动失败，请重新连接设备
                            viewModel.RefreshDevStatus(Pages.ConncetPages.ConnectPagesEnum.DevConnectStatus.Failed);
                        }
                    }
                    //不同版本判定规则不同，需要同时处理在应用和页面内才关闭连接
                    deviceManagerAPI.DeviceManagerADBDisconnect(ip);

                }
                return;
            }

            DevicesMainWindow? wnd = DeviceCache.GetKeyByValue(serial);
            // Returns when a Wi-Fi window exists for this serial and the user does not agree to
            // switch. When there is no window, processing continues.
            if (!CheckIsConnectedWIFI(wnd)) return;
            string ipAdress = "127.0.0.1";
            // The native call returns a block of forwarded ports, and eight 16-bit values are
            // copied out of it.
            IntPtr portsPtr = DeviceInterface.DeviceAPI.DeviceGetForwardFromPorts(lParam);
            int lenght = 8;
            short[] bRawData = new short[lenght];
            Marshal.Copy(portsPtr, bRawData, 0, lenght);
            Log.UserDebug(serial, this.GetType().Name, "", string.Format("Get port num: {0}", lenght));
            Model.DevicesModel devModle = new Model.DevicesModel();
            devModle.DevForwardPort = new int[lenght];
            // Slot order is fixed. Slots 0 to 4 are the APK control, screen, audio, receive-data
            // and main ports, and slots 5 to 7 are the MA control, screen and receive-data ports,
            // stored both in DevForwardPort and in DevUsbInfoModel.
            devModle.DevForwardPort[0] = bRawData[0];
            devModle.DevForwardPort[1] = bRawData[1];
            devModle.DevForwardPort[2] = bRawData[2];
            devModle.DevForwardPort[3] = bRawData[3];
            devModle.DevForwardPort[4] = bRawData[4];
            devModle.DevForwardPort[5] = bRawData[5];
            devModle.DevForwardPort[6] = bRawData[6];
            devModle.DevForwardPort[7] = bRawData[7];
            devModle.DevUsbInfoModel = new() {
                IpAddress = ipAdress,
                ApkControlPort = bRawData[0],
                ApkScreenPort = bRawData[1],
                ApkAudioPort = bRawData[2],
                ApkReceiveDataPort = bRawData[3],
                ApkPort = bRawData[4],
                MaControlPort = bRawData[5],
                MaScreenPort = bRawData[6],
                MaReceiveDataPort = bRawData[7],
            };

            devModle.DevModel = GetStringFromIntPtr(DeviceInterface.DeviceAPI.DeviceGetProductModel(lParam));
            uint DevVid = DeviceInterface.DeviceAPI.DeviceGetVid(lParam);
            uint DevPid = DeviceInterface.DeviceAPI.DeviceGetPid(lParam);
            devModle.DevVid = GetVid(lParam);
            devModle.DevPid = GetPid(lParam);
            devModle.DevSerial = serial;
            IntPtr Manufacturer = DeviceInterface.DeviceAPI.DeviceGetProductManufacturer(lParam);
            devModle.DevManufacturer = GetStringFromIntPtr(Manufacturer);
            IntPtr Brand = DeviceInterface.DeviceAPI.DeviceGetProductBrand(lParam);
            devModle.DevBrand = GetStringFromIntPtr(Brand);
            IntPtr SDKVersion = DeviceInterface.DeviceAPI.DeviceGetSDKVersion(lParam);
            devModle.DevSDKVersion = GetStringFromIntPtr(SDKVersion);
            IntPtr Properties = DeviceInterface.DeviceAPI.DeviceGetProperties(lParam);
            devModle.DevProperties = GetStringFromIntPtr(Properties);
            IntPtr deviceObj = DeviceInterface.DeviceAPI.DeviceGetProductName(lParam);
            devModle.DevProductName = GetStringFromIntPtr(deviceObj);

            // USB connections use forwarded ports on the local loopback address, so the device IP
            // is recorded as 127.0.0.1.
            devModle.DevIP = ipAdress;
            devModle.DevConnectTypesEnum = Enum.DevicesConnectTypesEnum.USB;
            // Falls back to the model string when the product name is null or empty.
            if (string.IsNullOrEmpty(devModle.DevProductName)) {
                devModle.DevProductName = devModle.DevModel;
            }
            Log.UserInfo(serial, this.GetType().Name, "", "Device manager: " + devModle.DevForwardPort[0] + " " + devModle.DevForwardPort[1] + " " +
                            devModle.DevForwardPort[2] + " " + devModle.DevForwardPort[3] + " " + devModle.DevForwardPort[4] + " " + devModle.DevForwardPort[5] + " " +
                            devModle.DevForwardPort[6] + " " + devModle.DevForwardPort[7] + " " + devModle.DevVid + " " + devModle.DevPid + " " + devModle.DevManufacturer + " " + devModle.DevBrand + " " +
                            devModle.DevSDKVersion + " " + devModle.DevModel + " " + devModle.DevKernelVersion + " " + devModle.DevProductName + "\n");
            // Compares the raw decimal vendor id, not the hex string from GetVid.
            if (DevVid == 10007 || DevVid == 6353) deviceManagerAPI.StartActive(devModle.DevSerial);//USB声卡

            //处理机型乱码
            try {
                Log.UserInfo(serial, this.GetType().Name, "", "Device Model: " + devModle.DevModel);
                // Round-trips the model string through UTF-8. If DevModel is null, GetBytes throws
                // and the catch logs it, leaving the model unchanged.
                byte[] byteArray = Encoding.GetEncoding("UTF-8").GetBytes(devModle.DevModel);
                devModle.DevModel = Encoding.UTF8.GetString(byteArray);
                Log.UserInfo(serial, this.GetType().Name, "", "Device Model Convert UTF-8: " + devModle.DevModel);
            } catch (Exception ex) {
                Log.UserErr(serial, this.GetType().Name, "", "Model Convert UTF-8 failed." + ex?.ToString());
            }


            // The view model receives the fully built device model, then moves to the reading
            // state.
            DevViewModel? vModel = GetDevViewModel(serial, true);
            if (vModel != null) {
                vModel.DevModel = devModle;
                //格式化adb解禁状态
                vModel.RefreshDevStatus(Pages.ConncetPages.ConnectPagesEnum.DevConnectStatus.Reading);

                // The USB connection is started only while DeviceCache is empty, that is, while no
                // device window is cached.
                if (this.DeviceCache.Count < 1) {
                    vModel.StartConnectUSB();
                }
            }
        }

        private bool CheckIsConnectedWIFI(DevicesMainWindow? devWnd)
        {
            // No window, or a window that is not Wi-Fi connected, returns true at once so the
            // caller carries on.
            if (devWnd != null && devWnd.CheckWifiConnected()) {
                bool result = false;
                Application.Current.Dispatcher.Invoke(new Action(delegate () {
                    Windows.PopupWindowBase popupWnd = new Windows.PopupWindowBase(350, // 自定义窗口大小
                                                                                    devWnd, // 修饰窗口
                                                                                    CommonHelper.GetLanguageStr("tg.prompt"),
                                                                                    CommonHelper.GetLanguageStr("OK"),
                                                                                    CommonHelper.GetLanguageStr("Cancel"),
                                                                                    new List<Windows.LinkMsg>() {
                                                                                        new Windows.LinkMsg() {
                                                                                            Type = Windows.LinkMsgType.Str,
                                                                                            Message = CommonHelper.GetLanguageStr("tg.connect.popup.tip.switch.connect.mode")
                                                                                        },
                                                                                    },
                                                                                    Windows.PopupType.Normal,
                                                                                    Windows.PopupButtonShowType.Both, // 都显示
                                                                                    Windows.CloseType.Close // 小版关闭
                    );
                    // result is read after Invoke returns, so this relies on
                    // ShowCenterOfOwner(true) not returning until the dialog closes. Closing any
                    // other way leaves result false.
                    popupWnd.OkEventHandler += delegate (object? sender, object e) {
                        result = true;
                    };
                    popupWnd.ShowCenterOfOwner(true);
                }));
                if (result) {
                    // 关闭WIFI连接窗口
                    Application.Current.Dispatcher.Invoke(new Action(delegate () {
                        devWnd.DevViewModel.Loading();
                        // The flag is set before Close so the window's own close handling can tell
                        // a programmatic close.
                        devWnd.IsCloseWnd = true;
                        devWnd.Close();
                    }));
                    return true;
                } else {
                    return false;
                }
            }
            return true;
        }

        public void MsgDevProgress((string serial, int nProgress, string status) parm)
        {
            string serial = parm.serial;
            int nProgress = parm.nProgress;
            string status = parm.status;
            // Progress is forwarded only to an existing window. With no window the update is
            // dropped, and no view model is created.
            DevicesMainWindow? wnd = DeviceCache.GetKeyByValue(serial);
            if (wnd != null) {
                // Queued to the window's message handler rather than applied here. The payload
                // carries the serial, progress value and status text.
                wnd.MessageHandler.EnqueueTask(new object[] { 2017, 2028, new ConnectModel() { Serial = serial, Progress = nProgress, Status = status } });
            }
        }

        /// <summary>
        /// 连接提示消息
        /// </summary>
        /// <param name="parm"></param>
        /// <param name="isShow"></param>
        public void MsgDevWebHelp((string serial, int lParam, string usbSerial, string ethSerial, string adbSerial) parm, bool isShow = false)
        {
            string serial = parm.serial;
            int lParam = parm.lParam;
            string usbSerial = parm.usbSerial;
            string ethSerial = parm.ethSerial;
            string adbSerial = parm.adbSerial;
            DevViewModel? vModel = GetDevViewModel(serial, true);
            if (vModel != null) {
                if (string.IsNullOrEmpty(vModel.DevName)) {
                    vModel.DevName = usbSerial;
                    DevicesConfigHelper.Instance.SaveByAttribute(vModel.MobileSettingsExModel.DevConfigName, "DeviceName", usbSerial);
                }
                if (string.IsNullOrEmpty(vModel.DevName)) {
                    vModel.DevName = ethSerial;
                    DevicesConfigHelper.Instance.SaveByAttribute(vModel.MobileSettingsExModel.DevConfigName, "DeviceName", ethSerial);
                }
                if (string.IsNullOrEmpty(vModel.DevName)) {
                    vModel.DevName = adbSerial;
                    DevicesConfigHelper.Instance.SaveByAttribute(vModel.MobileSettingsExModel.DevConfigName, "DeviceName", adbSerial);
                }
                if (string.IsNullOrEmpty(vModel.DevName)) {
                    vModel.DevName = serial;
                    DevicesConfigHelper.Instance.SaveByAttribute(vModel.MobileSettingsExModel.DevConfigName, "DeviceName", serial);
                }
                // The integer from the message is passed through as the issue code.
                vModel.ChangeConnectIssueStatus(ConnectErrTypeEnum.WebPopup, lParam);
                vModel.RefreshDevStatus(Pages.ConncetPages.ConnectPagesEnum.DevConnectStatus.Failed);
                vModel.ShowConnectIssueStatus(isShow);
            }
        }

        /// <summary>
        /// 连接提示消息
        /// </summary>
        /// <param name="parm"></param>
        public void MsgDevPopupTip((string serial, string tip, string usbSerial, string ethSerial, string adbSerial) parm)
        {
            string serial = parm.serial;
            string tip = parm.tip;
            string usbSerial = parm.usbSerial;
            string ethSerial = parm.ethSerial;
            string adbSerial = parm.adbSerial;
            DevViewModel? vModel = GetDevViewModel(serial, true);
            if (vModel != null) {
                if (string.IsNullOrEmpty(vModel.DevName)) {
                    vModel.DevName = usbSerial;
                    DevicesConfigHelper.Instance.SaveByAttribute(vModel.MobileSettingsExModel.DevConfigName, "DeviceName", usbSerial);
                }
                if (string.IsNullOrEmpty(vModel.DevName)) {
                    vModel.DevName = ethSerial;
                    DevicesConfigHelper.Instance.SaveByAttribute(vModel.MobileSettingsExModel.DevConfigName, "DeviceName", ethSerial);
                }
                if (string.IsNullOrEmpty(vModel.DevName)) {
                    vModel.DevName = adbSerial;
                    DevicesConfigHelper.Instance.SaveByAttribute(vModel.MobileSettingsExModel.DevConfigName, "DeviceName", adbSerial);
                }
                if (string.IsNullOrEmpty(vModel.DevName)) {
                    vModel.DevName = serial;
                    DevicesConfigHelper.Instance.SaveByAttribute(vModel.MobileSettingsExModel.DevConfigName, "DeviceName", serial);
                }
                vModel.ChangeConnectIssueStatus(ConnectErrTypeEnum.TipPopup, tip);
                vModel.RefreshDevStatus(Pages.ConncetPages.ConnectPagesEnum.DevConnectStatus.Failed);
            }
        }

        public void MsgDevServiceStartCompleted()
        {
            // Blocks the calling thread for one second, and does nothing else.
            Thread.Sleep(1000);
        }

        public void MsgDevDaemonStartRunning()
        {
        }

        public void MsgDevDaemonStartCompleted()
        {
            Thread.Sleep(1000);
        }

        public int MsgAdbCollision()
        {
            StringBuilder? path = new StringBuilder(256);
            // Asks which process owns port 5037, the default adb server port. The buffer holds 256
            // characters, and 255 is passed to leave room for the terminator.
            int ret = DeviceManagerInterface.DeviceManagerAPI.GetProcessPathByPort(5037, path, 255);
            // The message shows the returned code followed by the process path, for example "1234
            // C:\\tools\\adb.exe" when the call returns 1234.
            string rest = ret + " " + path;
            string input = CommonHelper.GetLanguageStr("tg.adb.collision");
            string errTips = string.Format(input, rest);
            bool isRetry = false;
            Application.Current.Dispatcher.Invoke(new Action(delegate () {

                // 显示占用端口的进程名称
                Windows.PopupWindowBase popupWnd = new Windows.PopupWindowBase(350, // 自定义窗口大小
                                                                                null, // 修饰窗口
                                                                                CommonHelper.GetLanguageStr("tg.prompt"), // Tip
                                                                                CommonHelper.GetLanguageStr("tg.app.btn.ignore"), // 忽略
                                                                                CommonHelper.GetLanguageStr("tg.app.btn.retry"), // 重试
                                                                                new List<Windows.LinkMsg>() {
                                                                                    new Windows.LinkMsg() {
                                                                                        Type = Windows.LinkMsgType.Str,
                                                                                        Message = errTips
                                                                                    },
                                                                                },
                                                                                Windows.PopupType.Normal,
                                                                                Windows.PopupButtonShowType.Both, // 都显示
                                                                                Windows.CloseType.Close // 小版关闭
                );
                // 取消点击
                popupWnd.CancelEventHandler += delegate (object? sender, EventArgs e) {
                    isRetry = true;
                };
                popupWnd.Topmost = true;
                popupWnd.ShowCenterOfScreen(true);
            }));

            // 6 when retry was chosen, otherwise 7. MsgConnectConfirm and MsgAdbShellInputEnable
            // return the same pair.
            return isRetry ? 6 : 7;
        }

        public int MsgThreeFingerShotDisable(string serial)
        {
            // Always 5, whatever the serial. MsgConnectConfirm returns the same value for a
            // blacklisted device.
            return 5;
        }

        //返回:是否拉会模拟器窗口
        public int MsgConnectConfirm((string serial, string usbSerial, string ethSerial, string adbSerial) parm)
        {
            string serial = parm.serial;
            string usbSerial = parm.usbSerial;
            string ethSerial = parm.ethSerial;
            string adbSerial = parm.adbSerial;
            // The blacklist check comes first, so a blacklisted device gets 5 without any prompt
            // or view being created.
            MobileSettingsExModel? set = DevicesConfigHelper.Instance.GetDevice(serial, null);
            if (set != null) {
                if (!set.MobileSettingsModel.IsNotBlackListDev) { // 黑名单设备
                    Log.UserNotice(serial, this.GetType().Name, "", "The device " + serial + " is black list!");
                    return 5;
                }
            }
            DevicesMainWindow? wnd = DeviceCache.GetKeyByValue(serial);
            //(2)DeviceCache查询,WIFI连接重复,提示并直接跳过
            if (wnd != null && wnd.CheckWifiConnected()) {
                //(3)提示框确认断开WIFI连接再连USB
                bool result = false;
                // Runs on the window's own dispatcher, and result is read only after the dialog
                // has returned.
                wnd.Dispatcher.Invoke(new Action(delegate ()
                {
                    Windows.PopupWindowBase popupWnd = new Windows.PopupWindowBase(350, // 自定义窗口大小
                                                                                    wnd, // 修饰窗口
                                                                                    CommonHelper.GetLanguageStr("tg.prompt"), // Tip
                                                                                    CommonHelper.GetLanguageStr("OK"), // 确定
                                                                                    CommonHelper.GetLanguageStr("Cancel"), // 取消
                                                                                    new List<Windows.LinkMsg>() {
                                                                                        new Windows.LinkMsg() {
                                                                                            Type = Windows.LinkMsgType.Str,
                                                                                            Message = CommonHelper.GetLanguageStr("tg.allow.use.connect")
                                                                                        }
                                                                                    },
                                                                                    Windows.PopupType.Normal,
                                                                                    Windows.PopupButtonShowType.Both, // 都显示
                                                                                    Windows.CloseType.Close // 小版关闭
                    );
                    popupWnd.OkEventHandler += delegate (object? sender, object e) {
                        result = true;
                    };
                    popupWnd.ShowCenterOfOwner(true);
                }));
                // On consent, two tasks are queued to the existing window before 6 is returned.
                if (result) {
                    wnd.MessageHandler.EnqueueTask(new object[] { 2017, 21, serial }); // 通知
                    wnd.MessageHandler.EnqueueTask(new object[] { 2017, 2025, serial }); // 切换状态
                }
                return result ? 6 : 7;
            } else if (wnd != null && wnd.CheckConnected(serial)) {
                Log.UserInfo(serial, this.GetType().Name, "", "The device has connected !!!");
                return 7; //因为服务重启导致
            } else if (wnd == null) {
                //(4)DeviceCache查询,防重复,不同
                //(6)必须缓存
                this.MsgDevInitRunning((serial, usbSerial, ethSerial, adbSerial)); //重新写回配置的DeviceName字段需要注意
            }

            return 6;
        }

        public int MsgAdbShellInputEnable(string serial)
        {
            bool isRetry = false;
            Application.Current.Dispatcher.Invoke(new Action(delegate () {
                // The serial is the dialog title, so the user can tell which device asks.
                Windows.PopupWindowBase popupWnd = new Windows.PopupWindowBase(350, // 自定义窗口大小
                                                                                null, // 修饰窗口
                                                                                serial, // serial信息
                                                                                CommonHelper.GetLanguageStr("tg.app.btn.ignore"), // 忽略
                                                                                CommonHelper.GetLanguageStr("tg.app.btn.retry"), // 重试
                                                                                new List<Windows.LinkMsg>() {
                                                                                    new Windows.LinkMsg() {
                                                                                        Type = Windows.LinkMsgType.Str,
                                                                                        Message = CommonHelper.GetLanguageStr("tg.simulated.click")
                                                                                    },
                                                                                },
                                                                                Windows.PopupType.Normal,
                                                                                Windows.PopupButtonShowType.Both, // 都显示
                                                                                Windows.CloseType.Close // 小版关闭
                );
                // 取消点击
                popupWnd.CancelEventHandler += delegate (object? sender, EventArgs e) {
                    isRetry = true;
                };
                popupWnd.ShowCenterOfScreen(true);
            }));

            return isRetry ? 6 : 7;
        }

        public void MsgAdbRemove(string serial)
        {
            // Passing true means a serial that has no view and is not yet offline gets one created
            // before it is removed.
            DevViewModel? vModel = GetDevViewModel(serial, true);
            if (vModel != null) {
                // Only NONE, USB and USB_SHARE connections are removed. Wi-Fi and any other type
                // keep their view.
                switch (vModel.DevModel.DevConnectTypesEnum) {
                    case Enum.DevicesConnectTypesEnum.NONE:
                    case Enum.DevicesConnectTypesEnum.USB:
                    case Enum.DevicesConnectTypesEnum.USB_SHARE:
                        // Marked offline before the view is removed, so later GetDevViewModel
                        // calls in USB mode do not create it again.
                        DevIsOffline.Add(serial, false);
                        ConnectManPtr.ConnectPagesManager.RemoveDevView(serial);
                        break;
                }
            }
        }

        #region 设备管理器回调
        //设备管理器回调
        private int DeviceManagerMessage(IntPtr message_handle, uint message, uint wParam, uint lParam)
        {
            // Each control gets the message in turn: publish/subscribe, then device service, then
            // manager. The first non-null result is returned, and 0 is returned when none claims
            // it. Anything a control does runs while the lock is held, so the next message waits.
            lock (_lock) {
                // 发布订阅
                int? pubValue = _pubSubMessageControl?.HandleMessage(message, wParam, lParam);
                if (pubValue != null) return (int)pubValue;
                // 设备服务
                int? devValue = _devicesMessageControl?.HandleMessage(message, wParam, lParam);
                if (devValue != null) return (int)devValue;
                // 管理器
                int? boxValue = _pubBoxMessageControl?.HandleMessage(message, wParam, lParam);
                if (boxValue != null) return (int)boxValue;
                //其他状态处理
                return 0;
            }
        }
        #endregion

        #region DevViewModel
        /// <summary>
        /// 获取设备管理模块
        /// </summary>
        /// <param name="serial"></param>
        /// <param name="isUSBMode"></param>
        /// <returns></returns>
        public DevViewModel? GetDevViewModel(string serial, bool isUSBMode = true)
        {
            // Existing views are always returned first, whatever the mode.
            DevViewModel? vModel = ConnectManPtr.ConnectPagesManager.GetDevVM(serial);
            if (vModel == null) {
                if (isUSBMode) {
                    // In USB mode a serial marked offline gets no view and the result is null. The
                    // non-USB branch below creates a view with no offline check.
                    if (!DevIsOffline.ContainsKey(serial)) {//离线设备不会创建ViewModel
                        ConnectManPtr.ConnectPagesManager.AddNewDevView(serial, new Model.DevicesModel(), ConnectManPtr);
                        vModel = ConnectManPtr.ConnectPagesManager.GetDevVM(serial);
                        //从单设备界面跳转到多设备界面
                        if (ConnectManPtr.ConnectPagesManager.ConnectListPageViewModel.DevListBoxData.Count == 2) {
                            ConnectManPtr.ConnectPagesManager.ChangePage(Pages.ConncetPages.PageTypes.DevList);
                        }
                    }
                } else {
                    // Same creation as the USB branch but unconditional, followed by the same
                    // one-time switch to the list page.
                    ConnectManPtr.ConnectPagesManager.AddNewDevView(serial, new Model.DevicesModel(), ConnectManPtr);
                    vModel = ConnectManPtr.ConnectPagesManager.GetDevVM(serial);
                    //从单设备界面跳转到多设备界面
                    if (ConnectManPtr.ConnectPagesManager.ConnectListPageViewModel.DevListBoxData.Count == 2) {
                        ConnectManPtr.ConnectPagesManager.ChangePage(Pages.ConncetPages.PageTypes.DevList);
                    }
                }
            }
            return vModel;
        }
        #endregion
    }
}
