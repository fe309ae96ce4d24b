/*
 * Part of the device window that prepares per-user config files and window helpers at startup,
 * answers questions about the current connection, and reacts to connect, disconnect and
 * screen-size events from the device. InitializeEvlaZo copies default ini files into a temp config
 * folder and builds the hotkey, lock, message-box and recorder helpers, timing each step into the
 * log. DeviceIsConnected and DeviceIsDisconnected flip DevIsConnected on the shared
 * DevViewModel.DevModel and mirror it into IsConnectDev, which ResolutionChanged and
 * IsDeviceConnected then read. ResolutionOrAngleChange derives portrait or landscape from width
 * and height and resizes the window when that changes. Recent Wi-Fi IPs and HDMI devices are kept
 * in property files as newest-first JSON arrays of at most five entries.
 */
using HandyControl.Tools;
using Newtonsoft.Json.Linq;
using OpenCvSharp.WpfExtensions;
using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Management;
using System.Net.Security;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Media.TextFormatting;
using System.Windows.Shapes;
using System.Windows.Threading;
using EvlaZo.AppCenter;
using EvlaZo.AppCenter.Event;
using EvlaZo.BackgroundListener;
using EvlaZo.Common;
using EvlaZo.Connect;
using EvlaZo.Connect.ConnectManager;
using EvlaZo.Connect.Enum;
using EvlaZo.Connect.Model;
using EvlaZo.Helper;
using EvlaZo.GameHotKey;
using EvlaZo.GameHotKey.Control;
using EvlaZo.GameHotKey.Lock;
using EvlaZo.GameHotKey.Model;
using EvlaZo.GameHotKey.Smartkeys;
using EvlaZo.Interface;
using EvlaZo.Main;
using EvlaZo.Main.Help;
using EvlaZo.Main.IniConfig;
using EvlaZo.Main.THA;
using EvlaZo.Main.Tips;
using EvlaZo.PublicComponents;
using EvlaZo.Statistics;
using EvlaZo.View.SettingView.Controller;
using OpenCvSharp;
using HandyControl.Controls;
using System.Windows.Interop;
using System.Windows.Media.Animation;
using HandyControl.Data;
using DeviceInfo = EvlaZo.DeviceManagerLogic.DeviceManager.DeviceInfo;
namespace EvlaZo
{
    /// <summary>
    /// DevicesMainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class DevicesMainWindow : GlowWindow, IDevMainWndProvider, ITGWebUserVipForShowMouseOnMoblie
    {
        /// <summary>
        /// Startup setup for the window. Steps that can throw are wrapped so that a failure is
        /// logged and the later steps still run, which can leave helpers such as KeysLock or
        /// videoRecorder null. Each GetTimeStamp pair brackets one step, and the differences are
        /// logged in milliseconds.
        /// </summary>
        private void InitializeEvlaZo()
        {
            SettingsController = new SettingsController(this);

            // The per-user copies of the ini files live under the temp path, and the folder is
            // created first so the File.Copy calls below have a target.
            string clientSetPath = (Constants.TG_TEMP_PATH + @"\resource\config\");
            if (!Directory.Exists(clientSetPath))
            {
                Directory.CreateDirectory(clientSetPath);
            }

            // Defaults ship beside the program in the working directory's config folder and are
            // only read, never written.
            string defualtPath = Directory.GetCurrentDirectory() + @"\config\CLIENT_SETTING.INI";
            string defaultCast = Directory.GetCurrentDirectory() + @"\config\CAST_SETTING.INI";
            ClientSettingPath = clientSetPath + "client_setting.ini";
            CastSettingPath = clientSetPath + "cast_setting.ini";
            try               
            {
                // A missing user copy is seeded from the default. An existing one is replaced
                // whenever its CONFIG_VERSION differs from the default's, in either direction, and
                // the replacement discards any user edits. For example, default version 3 and user
                // version 2 cause an overwrite.
                if (!File.Exists(ClientSettingPath))
                {
                    File.Copy(defualtPath, ClientSettingPath, true);
                }
                else
                {
                    var tempVersionPort = 0;
                    var defualtVersionPort = 0;
                    // Both reads pass 0 as the default, so a file lacking the key counts as
                    // version 0 in the comparison.
                    defualtVersionPort = (int)IniConfig.ReadIni("CONFIG_VERSION", "version", defualtVersionPort, defualtPath);
                    tempVersionPort = (int)IniConfig.ReadIni("CONFIG_VERSION", "version", tempVersionPort, ClientSettingPath);
                    if (defualtVersionPort != tempVersionPort)
                    {
                        File.Copy(defualtPath, ClientSettingPath, true);
                    }
                }//客户端设置文件cli

                if (!File.Exists(CastSettingPath))
                {
                    File.Copy(defaultCast, CastSettingPath, true);
                }
                else
                {
                    var tempVersionPort = 0;
                    var defualtVersionPort = 0;
                    // The cast file is checked the same way but under the key "Version", so each
                    // file must carry its own spelling of the key.
                    defualtVersionPort = (int)IniConfig.ReadIni("CONFIG_VERSION", "Version", defualtVersionPort, defaultCast);
                    tempVersionPort = (int)IniConfig.ReadIni("CONFIG_VERSION", "Version", tempVersionPort, CastSettingPath);
                    if (defualtVersionPort != tempVersionPort)
                    {
                        File.Copy(defaultCast, CastSettingPath, true);
                    }
                }//cast 客户端设置文件
            }
            catch (Exception e)
            {
                // A failed copy, for example a missing default file, is only logged, and the
                // settings paths stay assigned even if no file exists at them.
                Log.UserErr(DevViewModel.DevModel.DevSerial,this.GetType().Name, "", "Cast client setting path failed. " + e?.ToString());
            }

            long start = GetTimeStamp();
            ViewModel.InitialLoadModel.initEnvParam();
            long initEnvParam = GetTimeStamp();

            // A false result is logged and startup goes on without the help package.
            if (!EvlaZo.Main.Help.UpdateConnGuidePack.UnzipHelpPackage())
            {
                Log.UserErr(DevViewModel.DevModel.DevSerial, this.GetType().Name, "", "Local help package does not exist");
            }
            try
            {
                // Creation order matters to later code: controlMode, KeysLock, the no-network
                // dialog and videoRecorder are all built here, and an exception in one skips the
                // ones after it.
                long ControlAndKeyShowWindow1 = GetTimeStamp();
                _controlAndKeyShowWindow = new ControlAndKeyShowWindow(this);
                long ControlAndKeyShowWindow2 = GetTimeStamp();

                controlMode = new EvlaZo.GameHotKey.Control.GameControlMode(this);
                long GameControlMode = GetTimeStamp();
                KeysLock = new EvlaZo.GameHotKey.Lock.GameKeysLock(this);
                long GameKeysLock = GetTimeStamp();
                m_notNetTipDialog = new PublicMessageBoxEx(this);
                long PublicMessageBoxEx = GetTimeStamp();
                videoRecorder = new EvlaZo.VideoRecorder(this);
                long VideoRecorder = GetTimeStamp();
                Log.UserDebug(DevViewModel.DevModel.DevSerial, this.GetType().Name, "", "ControlAndKeyShowWindow:[" + (ControlAndKeyShowWindow2 - ControlAndKeyShowWindow1) + "ms] GameControlMode:[" + (GameControlMode - ControlAndKeyShowWindow2) + "ms] GameKeysLock:[" + (GameKeysLock - GameControlMode) + "ms] PublicMessageBoxEx:[" + (PublicMessageBoxEx - GameKeysLock) + "ms] VideoRecorder:[" + (VideoRecorder - PublicMessageBoxEx) + "ms] ");
            }
            catch (Exception e)
            {
                Log.UserErr(DevViewModel.DevModel.DevSerial, this.GetType().Name, "", "Init Object error. " + e?.ToString());
            }
            long ControlAndKeyShowWindow = GetTimeStamp();
            // Keyboard listening starts after the helper objects exist, so key handlers can reach
            // them.
            ListenKeyboardEvent(true);
            long ListenKeyboardEventTime = GetTimeStamp();
            GetOSystem.InitReadOSystem();
            long InitReadOSystem = GetTimeStamp();
            InitShowSkin();

            long InitShowSkinTime = GetTimeStamp();
            // The native handle of the hosted control is kept in mainHwnd for later native calls.
            mainHwnd = this.WindowHostControl.Handle;//窗口句柄
            long MainHwndTime = GetTimeStamp();
            // The first timing log covers object creation, and this one covers the environment and
            // window steps around it.
            Log.UserDebug(DevViewModel.DevModel.DevSerial, this.GetType().Name, "", "initEnvParam:[" + (initEnvParam - start) + "ms] ListenKeyboardEvent:[" + (ListenKeyboardEventTime - ControlAndKeyShowWindow) + "ms] InitReadOSystem:[" + (InitReadOSystem - ListenKeyboardEventTime) + "ms] InitShowSkin:[" + (InitShowSkinTime - InitReadOSystem) + "ms] mainHwnd:[" + (MainHwndTime - InitShowSkinTime) + "ms] ");
            ((DataContext as ViewModel.DevicesMainWindowViewModel)).InitScreenRecordSampingEvents();

            Log.UserInfo(DevViewModel.DevModel.DevSerial, this.GetType().Name, "", "Windows version: " + System.Environment.OSVersion.Version?.ToString() + " " + "UserName: " + System.Environment.UserName + " " + "MachinName: " + System.Environment.MachineName);
        }
        /// <summary>
        /// Returns the native window handle behind a WPF element. The element must already be shown
        /// in a window, because FromDependencyObject gives null otherwise and reading Handle would
        /// then throw.
        /// </summary>
        private IntPtr GetHandleByDependencyObject(DependencyObject dependencyObject)
        {
            HwndSource source = (HwndSource)PresentationSource.FromDependencyObject(dependencyObject);
            IntPtr hwnd = source.Handle;
            return hwnd;
        }

        /// <summary>
        /// Maps any negative index to 3 and passes other values through, so -1 becomes 3 and 2
        /// stays 2.
        /// </summary>
        private static int ERROR_CHECK(int index)
        {
            if (index < 0) return 3;
            else return index;
        }

        /// <summary>
        /// 设备是否已连接
        /// </summary>
        /// <returns></returns>
        public bool IsDeviceConnected()
        {
            // With no view model the cached IsConnectDev flag is reset to false as well as being
            // returned.
            if (DevViewModel == null)
            {
                IsConnectDev = false;
                return IsConnectDev;
            }
            return DevViewModel.DevModel.DevIsConnected;
        }

        public bool CheckWifiConnected()
        {
            // Counts WIFI, WIFI_CAST, WIFI_TCPIP and ETH as network connections. For any other
            // type, such as a cable link, it returns false even when the device is connected.
            if (DevViewModel != null && (DevViewModel.DevModel.DevConnectTypesEnum == DevicesConnectTypesEnum.WIFI || DevViewModel.DevModel.DevConnectTypesEnum == DevicesConnectTypesEnum.WIFI_CAST || DevViewModel.DevModel.DevConnectTypesEnum == DevicesConnectTypesEnum.WIFI_TCPIP || DevViewModel.DevModel.DevConnectTypesEnum == DevicesConnectTypesEnum.ETH))
            {
                return DevViewModel.DevModel.DevIsConnected;
            }
            return false;
        }
        public bool CheckConnected(string id) //检查连接
        {
            // The first log line reads DevViewModel.DevModel before the null check below, so the
            // view model itself must exist.
            Log.UserInfo(DevViewModel.DevModel.DevSerial, this.GetType().Name, "", "Serial id: " + id);
            if (DevViewModel.DevModel != null)
            {
                Log.UserInfo(DevViewModel.DevModel.DevSerial, this.GetType().Name, "", " IsConnected: " + DevViewModel.DevModel.DevIsConnected);
                // True only when the given serial matches the current device's serial exactly and
                // that device is marked connected.
                if (id == DevViewModel.DevModel.DevSerial && DevViewModel.DevModel.DevIsConnected) return true;
                else return false;
            }
            else return false;
        }
        /// <summary>
        /// Reports the connection type of the current device, or NONE when no device model is set.
        /// </summary>
        public DevicesConnectTypesEnum GetWifiConnectModel()
        {
            if (DevViewModel.DevModel != null)
            {
                return DevViewModel.DevModel.DevConnectTypesEnum;
            }
            return DevicesConnectTypesEnum.NONE;
        }

        public String SaveDeviceSerial
        {
            get { return this.saveDeviceSerial; }
            set
            {
                this.saveDeviceSerial = value;
            }
        }
        public String SaveDevicePid
        {
            get { return this.saveDevicePid; }
            set
            {
                this.saveDevicePid = value;
            }
        }
        public String SaveDeviceVid
        {
            get { return this.saveDeviceVid; }
            set
            {
                this.saveDeviceVid = value;
            }
        }
        public String SaveDeviceModel
        {
            get { return this.saveDeviceModel; }
            set
            {
                this.saveDeviceModel = value;
            }
        }

        /// <summary>
        /// Flag for an image seek in progress, read and written through this pair by other code.
        /// </summary>
        public bool GetSeekImageStatus()
        {
            return seekImageStatus;
        }
        public void SetSeekImageStatus(bool status)
        {
            seekImageStatus = status;
        }
          /// <summary>
        /// 音频连接成功提示
        /// </summary>
        private void ShowAudioTips()
        {
            // The tip runs on the UI thread; it waits 2.5 seconds without blocking the window
            // while it is shown, then closes it.
            Dispatcher.BeginInvoke(new Action(async () =>
            {
                THAConnectSuccess THAConnectSuccess = new THAConnectSuccess(this);
                THAConnectSuccess.Show();
                await Task.Delay(2500);
                THAConnectSuccess.Close();
            }));
        }
        /// <summary>
        /// Runs on the UI thread. The international layout resets the send-sound icon (-1) only
        /// when ThcTransmission is off, while the other layout closes the THA panel too and resets
        /// the icon only when both ThbTransmission and ThcTransmission are off.
        /// </summary>
        private void CloseAudioTransmissionUI()
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                Log.UserInfo(DevViewModel.DevModel.DevSerial,this.GetType().Name, "", "CloseAudioTransmission: International = " + Constants.International);
                if (Constants.International)
                {
                    if (soundTransmissionSettingsInternational != null)
                        soundTransmissionSettingsInternational.HiddenSoftwareAudioCloseBtn();
                    if (!ThcTransmission)
                        (this.DataContext as ViewModel.DevicesMainWindowViewModel).ChangeSendSoundButtonIcon(-1);
                }
                else
                {
                    if (soundTransmissionSettings != null)
                        soundTransmissionSettings.HiddenSoftwareAudioCloseBtn();
                    if (soundTransmissionSettings != null)
                        soundTransmissionSettings.THAClose();
                    if (!ThbTransmission && !ThcTransmission)
                        (this.DataContext as ViewModel.DevicesMainWindowViewModel).ChangeSendSoundButtonIcon(-1);
                }
            }));
        }
        private void ChangeBrightAndVolumeWithUI(object obj)
        {
        }
        /// <summary>
        /// Accepts build 19041 only from revision 264 up, and any later build with any revision.
        /// For example, 19041.263 gives false, 19041.264 gives true and 19042.0 gives true.
        /// </summary>
        private bool checkSystemVersion()
        {
            int buildVersion = System.Environment.OSVersion.Version.Build;
            int revisionVersion = System.Environment.OSVersion.Version.Revision;

            Log.UserInfo(DevViewModel.DevModel.DevSerial,this.GetType().Name, "", "buildVersion: " + buildVersion + " " + "revisionVersion: " + revisionVersion);

            if (buildVersion < 19041)
            {
                return false;
            }
            else if (buildVersion == 19041 && revisionVersion < 264)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Every running process name is logged while scanning, and the scan stops at the first
        /// exact, case-sensitive name match.
        /// </summary>
        private bool checkBluetoothAudioReceiver()
        {
            System.Diagnostics.Process[] processes = System.Diagnostics.Process.GetProcesses();
            foreach (System.Diagnostics.Process process in processes)
            {
                Log.UserInfo(DevViewModel.DevModel.DevSerial,this.GetType().Name, "", process.ProcessName);
                if (process.ProcessName == "Bluetooth Audio Reveicer")
                {
                    return true;
                }
            }
            return false;
        }
        private void _reconnectBtn_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// The ser argument is only logged: the device that gets disconnected is always the current
        /// DevViewModel.DevModel.
        /// </summary>
        public void DisconnectConnectDevices(string ser)
        {
            if (DevViewModel.DevModel != null)
            {
                Log.UserInfo(DevViewModel.DevModel.DevSerial, this.GetType().Name, "", "Disconnect： ---" + ser);
                DeviceIsDisconnected(DevViewModel.DevModel);
            }
            else
            {
                Log.UserInfo("", this.GetType().Name, "", "Disconnect：deviceInfo=NULL");
            }
        }

        /// <summary>
        /// Returns the VERSION property from the version file next to the program. A missing file,
        /// a missing key or any read error all give an empty string, and errors are logged.
        /// </summary>
        public static string getTGVersion()
        {
            string version = "";
            try
            {
                string property_path = Constants.APP_RUN_PATH() + Constants.VERSION_PROPERTIESFILE_APK;
                if (File.Exists(property_path))
                {
                    using (PropertyOper oper = new PropertyOper(property_path))
                    {
                        if (oper.ContainsKey("VERSION"))
                        {
                            version = oper.getProperty("VERSION", "");
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Log.UserErr("", typeof(DevicesMainWindow).Name, "", "Get current version of TG error.  " + e);
            }
            return version;
        }

        /// <summary>
        /// 分辨率发生变化时执行
        /// </summary>
        private void ResolutionChanged(EvlaZo.Connect.Model.DevicesModel devicesModel)
        {
            // Stores width over height for later sizing, for example 1080 by 2400 gives 0.45. A
            // zero PicHeight gives Infinity or NaN rather than an exception, because the division
            // is done in double.
            _picAspectRatio = Convert.ToDouble(devicesModel.PicWidth) / Convert.ToDouble(devicesModel.PicHeight);
            ResolutionOrAngleChange(ResolutionChangedType.ISUPDOWN, devicesModel.PicWidth, devicesModel.PicHeight, devicesModel.DevAngle);
            // The picture size may come after the connect message, whose InitWindowSize then had none.
            if (!_isSizedByPic && IsConnectDev) InitWindowSize(devicesModel.PicWidth, devicesModel.PicHeight);
            // Any ongoing image seek by the macro is stopped before the screen size changes;
            // the seeks then take frames again at the new size.
            MacroWaitHandle(ScreenShotHandleMsg.SCREEN_SEEK_IMAGE_STOP);
            MacroWaitHandle(ScreenShotHandleMsg.SCREEN_RESOLUTION_CHANGED);
            // Queued on the UI thread. The sleep image on the hotkey window is hidden only when
            // the screen is not locked and that window is on its sleep tab.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                    if (!IsScreenLocked)
                    {
                        if (getGameHotKeyShowWnd() != null && getGameHotKeyShowWnd().IsOnSleepTab())
                        {
                            getGameHotKeyShowWnd().HideSleepImage();
                        }
                    }

            }));
        }

        private void ClosePromptWindow()
        {
            if (SimulatedClick != null)
            {
                SimulatedClick.CloseWnd();
                // Clearing the reference after closing makes a second call do nothing.
                SimulatedClick = null;
            }
        }

        /// <summary>
        /// value1 is used only if it is a boxed int and value2 only if it is a string; otherwise
        /// index stays 0 and msg stays null. The serial argument is cast to string and passed on to
        /// ConnectErr.
        /// </summary>
        public void ShowWizardHelp(Object serial, Object value1, Object value2)
        {
            int index = 0;
            string msg = null;
            if (value1 is int) index = (int)value1;
            if (value2 is string) msg = (string)value2;
            ConnectErr((string)serial, msg, index);

            string log = string.Empty;
            log = log + " " + msg + " " + index;

            // The label shows the current device serial, a dash and the built text. For example,
            // msg "timeout" with index 2 shows "SERIAL-  timeout 2", with two spaces because log
            // starts empty.
            label.Text = DevViewModel.DevModel.DevSerial + "-" + log;
            Log.UserInfo(DevViewModel.DevModel.DevSerial,this.GetType().Name, "", log);
        }

        /// <summary>
        /// Shows the serial and message on the label and switches to the start-connect tab. The
        /// index is only logged, as a percentage.
        /// </summary>
        public void ShowConnectionStatus(Object serial, DevicesModel DevicesModel, Object value1, Object value2)
        {
            string DeviceSerial = (string)serial;
            string msg = null;
            int index = 0;
            if (value1 is int) index = (int)value1;
            if (value2 is string) msg = (string)value2;

            string progressStr = DeviceSerial + " " + msg;

            label.Text = progressStr;

            ChangeTabControlPage(_deviceStartConnectTabItem, false);

            Log.UserDebug(DevViewModel.DevModel.DevSerial,this.GetType().Name, "", progressStr + " (" + index + "%)");
        }

        /// <summary>
        /// 设备信息打印
        /// </summary>
        /// <param name="devicesModel"></param>
        private void PrintDeviceInfo(DevicesModel devicesModel)
        {
            string deviceInfo = null;
            string ForwardPort = null;
            string Resolution = null;
            // The loop condition checks for null first, so a null port array leaves ForwardPort
            // null and it prints as "[ ]". For example, ports {27183, 27184} become "[ 27183 27184
            // ]".
            for (int i = 0; devicesModel.DevForwardPort != null && i < devicesModel.DevForwardPort.Length; i++)
            {
                ForwardPort = ForwardPort + " " + devicesModel.DevForwardPort[i];
            }

            // Each resolution gets a "p" suffix, so {720, 1080} becomes "[ 720p 1080p ]".
            for (int i = 0; devicesModel.ResolutionList != null && i < devicesModel.ResolutionList.Length; i++)
            {
                Resolution = Resolution + " " + devicesModel.ResolutionList[i] + "p";
            }
            deviceInfo = "\n"
            + "---------------------------------------------------------\n"
            + "| ConnectTime:    " + devicesModel.ConnectTime + "ms\n"
            + "| DeviceIndex:    " + devicesModel.DevIndex + "\n"
            + "| CastMode:       " + devicesModel.DevConnectTypesEnum + "\n"
            + "| Serial:         " + devicesModel.DevSerial + "\n"
            + "| Ip:             " + devicesModel.DevIP + "\n"
            + "| ForwardPort:    [" + ForwardPort + " ]\n"
            + "| Resolution:     [" + Resolution + " ]\n"
            + "| Vid:            " + devicesModel.DevVid + "\n"
            + "| Pid:            " + devicesModel.DevPid + "\n"
            + "| Manufacturer:   " + devicesModel.DevManufacturer + "\n"
            + "| Brand:          " + devicesModel.DevBrand + "\n"
            + "| SDKVersion:     " + devicesModel.DevSDKVersion + "\n"
            + "| Model:          " + devicesModel.DevModel + "\n"
            + "| ProductName:    " + devicesModel.DevProductName + "\n"
            + "| DevWidth:       " + devicesModel.DevWidth + "\n"
            + "| DevHeight:      " + devicesModel.DevHeight + "\n"
            + "| PicWidht:       " + devicesModel.PicWidth + "\n"
            + "| PicHeight:      " + devicesModel.PicHeight + " \n"
            + "| IsConnected:    " + devicesModel.DevIsConnected + " \n"
            + "| EncoderType:    " + devicesModel.EncoderType + " \n"
            + "---------------------------------------------------------\n";

            // The block is logged at debug level under the current device's serial, which can
            // differ from the serial of the model being printed.
            Log.UserDebug(DevViewModel.DevModel.DevSerial,this.GetType().Name, "", deviceInfo);
        }
      /// <summary>
      /// The top bar name changes only while a device is connected, so names sent before the
      /// connection is up are dropped.
      /// </summary>
      public void UpdateDeviceName(string name)
        {
            if (DevViewModel.DevModel != null && DevViewModel.DevModel.DevIsConnected)
            {
                ChangeTopBarTabDeviceShowName(name);
            }
        }

        /// <summary>
        /// wifi连接方式， 连接成功后，更改设备信息
        /// </summary>
        /// <param name="devicesModel"></param>
        /// <param name="serial"></param>
        /// <param name="obj"></param>
        /// <param name="value"></param>
        private void WifiUpdateDeviceInfo(DevicesModel devicesModel, Object serial, Object obj, Object value)
        {
            // Copies identity fields from the device manager's record into the connection model. A
            // null model is ignored, while obj must be a DeviceInfo or the cast throws.
            if (devicesModel == null) return;
            DeviceInfo deviceInfo = (DeviceInfo)obj;

            devicesModel.DevSerial = deviceInfo.Serial;
            devicesModel.DevVid = deviceInfo.Vid;
            devicesModel.DevPid = deviceInfo.Pid;
            devicesModel.DevModel = deviceInfo.Model;
            devicesModel.DevManufacturer = deviceInfo.Manufacturer;
            devicesModel.DevBrand = deviceInfo.Brand;
            devicesModel.DevSDKVersion = deviceInfo.SDKVersion;
            devicesModel.DevProperties = deviceInfo.Properties;
            devicesModel.DevKernelVersion = deviceInfo.KernelVersion;
            devicesModel.DevProductName = deviceInfo.ProductName;
        }
        /// <summary>
        /// 设备方向
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="angle"></param>
        public int ResolutionOrAngleChange(int mes, int width, int height, int angle)
        {
            // The old orientation is kept so the window is only resized when portrait or landscape
            // actually changes.
            bool oldPortraitValue = IsPortrait;
            switch (mes)
            {
                // Only this case recomputes Ratio and orientation. For example, 2400 by 1080 gives
                // Ratio 2.22 and landscape, and a square or taller picture counts as portrait.
                // Case 1 and any other value leave IsPortrait as it was.
                case 0:
                    Ratio = Convert.ToDouble(width) / Convert.ToDouble(height);
                    if (width > height)
                    {
                        IsPortrait = false;
                        if (IsShowHotkeyAutoLoadFlag)
                        {
                            // The flag is cleared before the delayed work is queued, so the hotkey
                            // auto-load runs once per setting of the flag, on the first landscape
                            // picture.
                            IsShowHotkeyAutoLoadFlag = false;
                            System.Windows.Application.Current.Dispatcher.InvokeAsync(async () =>
                            {                               
                                //手机横屏情况以下代码才生效
                                await Task.Delay(3000);
                                // After 3 seconds the drag window is shown if it does not exist or
                                // is hidden, and 2 more seconds pass before it is used. The calls
                                // below assume the window exists by then.
                                if (this.getGameHotKeyDragDlg() == null)
                                {
                                    ControlShowGameHotKeyDragWindow();
                                    await Task.Delay(2000);
                                }
                                else if (!this.getGameHotKeyDragDlg().IsVisible)
                                {
                                    ControlShowGameHotKeyDragWindow();
                                    await Task.Delay(2000);
                                }
                                // Switches to all-hotkey mode, waits for the hotkey list to
                                // refresh, then selects the default entry, in that order.
                                this.getGameHotKeyDragDlg().GameHotKeySelectVM.SwitchToAllHotKeyMode();
                                await this.getGameHotKeyDragDlg().GameHotKeySelectVM.RefreshHotKey();
                                this.getGameHotKeyDragDlg().GameHotKeySelectVM.SelectDefault();
                            });
                        }
                    }
                    else
                    {
                        IsPortrait = true;
                    }

                    ControlRemoteSupportBtnText(!IsPortrait);
                    break;
                case 1:
                    break;
            }

            // The starting value from Height is replaced in both branches below by a height saved
            // in the mobile settings.
            if (oldPortraitValue != IsPortrait)
            {
                int screenHeight = (int)Height;
                // With location recording on, separate heights are kept for portrait (LoctionVerH)
                // and landscape (LoctionHorH); otherwise the single LoctionH is used for both.
                if (EvlaZo.Helper.GlobalConfigHelper.Instance.SettingsModel.IsRecordLocation)
                {
                        if (IsPortrait)
                        {
                            screenHeight = DevViewModel.MobileSettingsExModel.MobileSettingsModel.WindowLoctionModel.LoctionVerH;
                        }
                        else
                        {
                            screenHeight = DevViewModel.MobileSettingsExModel.MobileSettingsModel.WindowLoctionModel.LoctionHorH;
                        }
                }
                else
                {
                    screenHeight = DevViewModel.MobileSettingsExModel.MobileSettingsModel.WindowLoctionModel.LoctionH;
                }
                // An open drag dialog is force-closed, because its layout belongs to the old
                // orientation.
                if(this.getGameHotKeyDragDlg() != null && this.getGameHotKeyDragDlg().IsVisible)
                {
                    //手机方向改变
                    this.getGameHotKeyDragDlg().NeedForceClose = true;
                    this.getGameHotKeyDragDlg().toolForClose();
                }
                // The chosen height is adjusted by reference for the top bar's visibility before
                // the window size and position are refreshed.
                GetScreenPanelHeightByTopBarVisable(ref screenHeight);
                RefreshDevWndSizeAndLoction(screenHeight);

            }

            Log.UserInfo(DevViewModel.DevModel.DevSerial,this.GetType().Name, "", "width: " + width + " height: " + height  + " angle:" + angle );
            // The return value is 0 on every path.
            return 0;
        }

        private void ControlRemoteSupportBtnText(bool showText)
        {
        }

        /// <summary>
        /// Only a JObject is handled; any other argument does nothing. Any exception while parsing
        /// or saving is caught and dropped without logging.
        /// </summary>
        private void saveHdmiDeviceConnectionInfo(Object deviceInfo)
        {
            if (deviceInfo is JObject)
            {
                try
                {
                    HdmiDevice hdmi = new HdmiDevice(deviceInfo.ToString());

                    using (PropertyOper oper = new PropertyOper(Constants.PROPERTIES_FILE_HDMI_RECORD))
                    {
                        // MOBILE_INFO holds a JSON array and defaults to "[]" when absent.
                        string tempString = oper.getProperty("MOBILE_INFO", "[]");

                        // The duplicate check is a substring search on the raw JSON text for the
                        // device's IP address, not a parse.
                        if (!tempString.Contains(hdmi.IpAdddress))
                        {
                            JArray jarray = JArray.Parse(tempString);
                            // When the list holds exactly five entries the oldest (last) is
                            // dropped, and the new device is put first. The list is kept
                            // newest-first with a cap of five.
                            if (jarray.Count == 5)
                            {
                                jarray.RemoveAt(4);
                            }
                            jarray.AddFirst(hdmi.ToJson());

                            tempString = jarray.ToString();
                            // 防止把换行符也写进去了
                            tempString = tempString.Trim();
                            tempString = tempString.Replace("\r\n", string.Empty);
                            oper.Update("MOBILE_INFO", tempString);
                            oper.Save();
                        }
                    }
                }
                catch (System.Exception)
                {
                }
            }
        }

        private void saveTCPConnectionInfo(DevicesModel devicesModel)
        {
            try
            {
                using (PropertyOper oper = new PropertyOper(Constants.SETTING_FILE))
                {
                    // Recording is on unless the setting is present with a value other than
                    // "true", since a missing key defaults to "true".
                    if (oper.getProperty("SAVE_TCP_CONNECTION_RECORD", "true").Equals("true"))
                    {
                        // Only WIFI, WIFI_CAST and WIFI_TCPIP connections are recorded. ETH and
                        // other types fall through with nothing saved.
                        switch (devicesModel.DevConnectTypesEnum)
                        {
                            case DevicesConnectTypesEnum.WIFI:
                            case DevicesConnectTypesEnum.WIFI_CAST:
                            case DevicesConnectTypesEnum.WIFI_TCPIP:
                                using (PropertyOper oper1 = new PropertyOper(Constants.PROPERTIES_FILE_IP_RECORD))
                                {

                                    string tempString = oper1.getProperty("IPJSON", "[]");
                                    string temp_ip = "\"" + devicesModel.DevIP + "\"";
                                    if (!tempString.Contains(temp_ip))
                                    {
                                        JArray jarray = JArray.Parse(tempString);
                                        var jobject = new JObject();
                                        jobject.Add("name", devicesModel.DevIP);

                                        // Same newest-first, five-entry rule as the HDMI list:
                                        // drop the last entry at exactly five, then insert at the
                                        // front.
                                        if (jarray.Count == 5)
                                        {
                                            jarray.RemoveAt(4);
                                        }
                                        jarray.AddFirst(jobject);
                                        tempString = jarray.ToString();
                                        // 防止把换行符也写进去了
                                        tempString = tempString.Trim();
                                        tempString = tempString.Replace("\r\n", string.Empty);
                                        oper1.Update("IPJSON", tempString);
                                        oper1.Save();
                                    }

                                    // A second list in the same file stores richer entries. It is
                                    // checked separately, so an IP already in IPJSON can still be
                                    // added here.
                                    tempString = oper1.getProperty("MOBILE_INFO", "[]");
                                    if (!tempString.Contains(temp_ip))
                                    {
                                        JArray jarray = JArray.Parse(tempString);
                                        var jobject = new JObject();
                                        jobject.Add("deviceName", devicesModel.DevModel.ToLower());
                                        jobject.Add("ip", devicesModel.DevIP);
                                        // The entry stores the device model in lower case, the
                                        // local time as text, and an empty password field. A null
                                        // DevModel would throw here and be caught below, leaving
                                        // this list unsaved.
                                        jobject.Add("newDate", DateTime.Now.ToString());
                                        jobject.Add("password", "");
                                        if (jarray.Count == 5)
                                        {
                                            jarray.RemoveAt(4);
                                        }
                                        jarray.AddFirst(jobject);
                                        tempString = jarray.ToString();
                                        // 防止把换行符也写进去了
                                        tempString = tempString.Trim();
                                        tempString = tempString.Replace("\r\n", string.Empty);
                                        oper1.Update("MOBILE_INFO", tempString);
                                        oper1.Save();
                                    }
                                }
                                break;
                        }
                    }
                }
            }
            catch (System.Exception se)
            {
                Log.UserErr(DevViewModel.DevModel.DevSerial,this.GetType().Name, "", "save ip: " + se.Message);
            }
        }

        /// <summary>
        /// Connect handler. It returns -11 for a null model and 0 otherwise, and DevIsConnected is
        /// set before any other step so the later checks see the device as connected.
        /// </summary>
        public int DeviceIsConnected(EvlaZo.Connect.Model.DevicesModel devicesModel)
        {
            if (devicesModel == null) return -11;
            Log.UserInfo(DevViewModel.DevModel.DevSerial,this.GetType().Name, "", devicesModel.DevProductName + " The device has been connected.");
            ConnectControlManager.SetMobileHostName(System.Environment.MachineName);
            devicesModel.DevIsConnected = true;
            saveTCPConnectionInfo(devicesModel);
            // A serial equal to "WIFI" or empty leaves the previously saved serial in place. Pid,
            // Vid and model are likewise only overwritten by non-empty values.
            if (devicesModel.DevSerial != "WIFI" && !string.IsNullOrEmpty(devicesModel.DevSerial)) SaveDeviceSerial = devicesModel.DevSerial;
            if (!string.IsNullOrEmpty(devicesModel.DevPid)) SaveDevicePid = devicesModel.DevPid;
            if (!string.IsNullOrEmpty(devicesModel.DevVid)) SaveDeviceVid = devicesModel.DevVid;
            if (!string.IsNullOrEmpty(devicesModel.DevModel)) SaveDeviceModel = devicesModel.DevModel;

            UpdateWebDevicesStatus(devicesModel.DevSerial, true);

            // The aspect ratio and IsConnectDev must be set before InitWindowSize, and
            // ResolutionChanged relies on IsConnectDev when the picture size arrives later.
            _picAspectRatio = Convert.ToDouble(devicesModel.PicWidth) / Convert.ToDouble(devicesModel.PicHeight);
            IsConnectDev = devicesModel.DevIsConnected;
            InitWindowSize(devicesModel.PicWidth, devicesModel.PicHeight);

            PrintDeviceInfo(devicesModel);

            // The game-hotkey lock is initialised and then applied, in that order. It is skipped
            // if KeysLock was not created at startup.
            if (KeysLock != null)
            {
                KeysLock.initGamehotkeyLockStateAndApp();
                KeysLock.doHandlerForGameHotkeyLockState();
            }

            ControlFastMode();

            if (TGWebUserHandler.Instance != null)
            {
                TGWebUserHandler.Instance.resetMcheckStatus();
                TGWebUserHandler.Instance.isVip();
            }

            doProcessingFilterSameNameConditions();
            // IsDeviceConnected reads the shared DevViewModel.DevModel, not the argument.
            // IsMultiSupportCallback is cleared just before the multi-touch query is sent.
            if (IsDeviceConnected() && ConnectControlManager != null)
            {
                ConnectControlManager.GetMobileImei();
                IsMultiSupportCallback = false;
                ConnectControlManager.GetMobileSupportMultiTouch();
            }

            StatisticsOperation.getInstance().addMobileConnected(this);
            // Invoke blocks until the UI thread has hidden the sleep image, so the steps after it
            // run with the image already gone.
            Dispatcher.Invoke(() =>
            {
                if (getGameHotKeyShowWnd() != null)
                {
                    getGameHotKeyShowWnd().HideSleepImage();
                }
            });
            NewUserShowUserHelp();

            ConnectMain.CreateNotifyMenuItem(this);

            // Each successful connection ends with a garbage collection request.
            SysCleaner.StartGC("device connection succes");

            return 0;
        }

        /// <summary>
        /// Disconnect handler. It returns 0 on every path, including a null model, which is only
        /// logged.
        /// </summary>
        public int DeviceIsDisconnected(EvlaZo.Connect.Model.DevicesModel devicesModel)
        {
            if (devicesModel == null)
            {
                Log.UserInfo(DevViewModel.DevModel.DevSerial,this.GetType().Name, "", "The device disconnect start ..., deviceInfo = null");
                return 0;
            }

            Log.UserInfo(DevViewModel.DevModel.DevSerial,this.GetType().Name, "", devicesModel.DevProductName + "The device disconnect start ...");
            UpdateWebDevicesStatus(devicesModel.DevSerial, false);
            // The macro is told about the disconnect before the audio panels and the full-screen
            // state are torn down.
            MacroWaitHandle(ScreenShotHandleMsg.SCREEN_DISCONNECTED);

            if (soundTransmissionSettingsInternational != null) soundTransmissionSettingsInternational.Close();
            if (soundTransmissionSettings != null) soundTransmissionSettings.Close();

            ChangeWindowFullDisplay(false);
            // If all bars were shown, the flag is toggled back and the top bar returns to its
            // 40-pixel height.
            if (this.IsShowAllBar)
            {
                _isShowAllBar = !_isShowAllBar;
                _TopBarPanel.Height = 40;
            }

            Log.UserInfo(DevViewModel.DevModel.DevSerial, this.GetType().Name, "", "Device resource release. 111");
            // Recording, audio transmission and the connected flag are released only when the
            // model was still marked connected, so a repeated disconnect skips these steps.
            if (devicesModel.DevIsConnected)
            {
                Log.UserWarning(DevViewModel.DevModel.DevSerial, this.GetType().Name, "", "Device" + devicesModel.DevProductName + "'s resource has been released.");
                videoRecorder.StopMp4(true);

                CloseAudioTransmission();
                devicesModel.DevIsConnected = false;
                IsConnectDev = devicesModel.DevIsConnected;
            }
            Log.UserInfo(DevViewModel.DevModel.DevSerial, this.GetType().Name, "", "Device resource release. 222");
            // Handlers are cleared on every disconnect, but the default state is restored only
            // when the application is not exiting.
            clearHandler();
            if (appExit == false)
            {
                DefaultState();
                Log.UserInfo(DevViewModel.DevModel.DevSerial, this.GetType().Name, "", "Default state.");
            }

            Log.UserInfo(DevViewModel.DevModel.DevSerial, this.GetType().Name, "", devicesModel.DevProductName + " The device has been disconnected.");

            return 0;
        }
        private void DefaultState()
        {
            tmpProductName = null;
        }
        /// <summary>
        /// Reads openMic from the client ini, where only the value 1 means on. A missing key or any
        /// other number gives false, and the result is also stored in OpenMic.
        /// </summary>
        public bool GetOpenMicStatus()
        {
            int openMicState = 0;
            openMicState = (int)IniConfig.ReadIni("CLIENT_SETTINGS", "openMic", openMicState, ClientSettingPath);
            OpenMic = openMicState == 1 ? true : false;
            return OpenMic;
        }
        public bool GetOpenSpkStatus()
        {
            int openSpkState = 0;
            openSpkState = (int)IniConfig.ReadIni("CLIENT_SETTINGS", "openSpk", openSpkState, ClientSettingPath);
            OpenSpk = openSpkState == 1 ? true : false;
            return OpenSpk;
        }

        /// <summary>
        /// Sets OpenMic and logs the change, and GetOpenMicStatus later re-reads the ini value into
        /// the same property.
        /// </summary>
        public void SaveOpenMicStatus(bool openMic)
        {
            this.OpenMic = openMic;
            Log.UserInfo(DevViewModel.DevModel.DevSerial,this.GetType().Name, "", "Open mic or close mic: " + openMic);
        }

        public void SaveOpenSpkStatus(bool openSpk)
        {
            this.OpenSpk = openSpk;
            Log.UserInfo(DevViewModel.DevModel.DevSerial,this.GetType().Name, "", "Open spk or close spk: " + openSpk);
        }

    }

}
