/*
 * The application's main management window. It hosts the navigation pages and the tray icon, and
 * it is the hub for every per-device control window held in devicesManager.DeviceCache. The
 * constructor prepares local files and language, creates the page, Wi-Fi and device managers,
 * starts the LAN listeners and multi-sync callers, and sends the startup network requests.
 * OnSourceInitialized hooks WndProc and starts devicesManager with the native handle; Loaded then
 * registers raw input. WndProc forwards raw mouse and keyboard input to the static active device
 * window, sends WM_HOTKEY ids to shortcut handlers, and intercepts WM_CLOSE. Close shuts the
 * device windows, waits, then calls base.Close, whose Closing handler runs ExitApp and ends the
 * process.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using EvlaZo.AppCenter;
using EvlaZo.BackgroundListener;
using EvlaZo.Common;
using EvlaZo.Concurrent;
using EvlaZo.Connect;
using EvlaZo.Connect.WifiConnect;
using EvlaZo.Control.GloabalCall;
using EvlaZo.Control.Main;
using EvlaZo.Control.Main.BuyVipNotice;
using EvlaZo.Control.Others.PopularStatistics;
using EvlaZo.GameHotKey.Enum;
using EvlaZo.Helper;
using EvlaZo.Http.Client;
using EvlaZo.InitEnviroment;
using EvlaZo.Main;
using EvlaZo.Main.Help;
using EvlaZo.Main.ScreenShot;
using EvlaZo.Main.Tips;
using EvlaZo.Model;
using EvlaZo.Model.DataSync;
using EvlaZo.Pages;
using EvlaZo.Pages.ConncetPages;
using EvlaZo.Pages.ConncetPages.ConncetPagesViews;
using EvlaZo.Setting;
using EvlaZo.Statistics;
using EvlaZo.View.ConnectManagerView.Enum;
using EvlaZo.View.ConnectManagerView.View;
using EvlaZo.View.PopupView;
using EvlaZo.View.PopupView.Contoller;
using EvlaZo.View.SettingView;
using EvlaZo.Windows;

using ComboBoxItem = System.Windows.Controls.ComboBoxItem;
using MessageBox = System.Windows.MessageBox;
using Rectangle = System.Drawing.Rectangle;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EvlaZo.ViewModel;
using EvlaZo.ViewModel.Data;
using EvlaZo.ViewModel.Public;
using static System.Windows.Forms.VisualStyles.VisualStyleElement.Window;
using static EvlaZo.Common.Win32Api;
using static EvlaZo.Helper.DWMHelper;

namespace EvlaZo
{
    /// <summary>
    /// ConnectManagerWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ConnectManagerWindow : HandyControl.Controls.GlowWindow
    {
        public static int MaxConnectNumber = 10;
        /// <summary>
        /// Shared user images built from embedded resources at the end of every constructor run, so
        /// each new instance overwrites them. They stay null until the first window has been
        /// constructed.
        /// </summary>
        public static BitmapImage PART_USER_D;
        public static BitmapImage PART_USER_V;
        /// <summary>
        /// Read and cleared only by PART_NotifyIcon_Click, and only while the tray icon is
        /// blinking. When it is empty, clicking the blinking icon only stops the blink and opens
        /// nothing.
        /// </summary>
        private string _popupUrl = string.Empty;// Important notification link

        /// <summary>
        /// Win32 hotkey message id. WndProc passes its wParam, which is the id a hotkey was
        /// registered with, to CallBackShortCutKey, where ids 100 to 119 select the action.
        /// </summary>
        private const int WM_HOTKEY = 786;

        /// <summary>
        /// Static, so one target is shared by every instance. WndProc sends every raw mouse packet,
        /// and keyboard packets when that window allows them, to whatever this holds. While it is
        /// null, raw input is dropped and the held-key list is cleared.
        /// </summary>
        public static DevicesMainWindow HANDLE_MAIN_DEV_WINDOWS { get; set; } = null;// 主动控制的handlers
        public bool showMaxFlag = true;// 如果界面被打开了那么显示界面，如果没打开显示就行
        public NotificationWnd notificationWnd;// Important message notification

        /// <summary>
        /// DeviceCache pairs each device control window (key) with its serial (value), and almost
        /// every method here walks its keys. It is created in the constructor because
        /// OnSourceInitialized calls Start on it with the native handle.
        /// </summary>
        public DevicesManager devicesManager = null;
        public DeviceConnectConfirmWnd ConnectConfirm = null;

        /// <summary>
        /// Stays IntPtr.Zero until OnSourceInitialized stores the HwndSource handle. That handle
        /// then goes to DwmSetWindowAttribute and devicesManager.Start.
        /// </summary>
        public IntPtr Handle { get; set; } = IntPtr.Zero;
        public object _deviceManagerLock { get; set; } = new object();

        /// <summary>
        /// ExitApp relaunches the executable with the restart argument only when this is true at
        /// exit time.
        /// </summary>
        public bool IsRestart { get; set; } = false;
        /// <summary>
        /// Gate for WM_CLOSE in WndProc. While false, a system close is turned into the close-mode
        /// choice in ClosePopup. Close sets it to true so that its own base.Close gets through.
        /// </summary>
        public bool IsCloseApp { get; set; } = false;

        #region Multi - sync operation

        /// <summary>
        /// All three are built with this window and started in the constructor, then stopped in
        /// ExitApp. They feed MouseWheelSync, KeyboardSync and ScriptSync.
        /// </summary>
        public MultiMouseSyncCall MouseSyncCall { get; set; }
        public MultiKeyboardSyncCall KeyboardSyncCall { get; set; }
        public MultiScriptSyncCall ScriptSyncCall { get; set; }

        #endregion

        #region Business

        public BuyVipNoticeHandler BuyVipNotice { get; set; }// Purchase membership notice handler

        #endregion

        /// <summary>
        /// Started in the constructor. Its ProcessInfoReturnValue runs the update checker, and
        /// ExitApp calls ClearResource on it.
        /// </summary>
        internal Initialization EnvInit { get; set; } = null;// Environment initialization

        public ConnectPagesManager ConnectPagesManager { get; set; }// Connect name page manager

        public WifiConnectManager WifiConnectManager { get; set; }// Wifi connection manager control

        public SettingsManager SettingsManager { get; set; } = null;// 设置界面管理

        public RootConnectController RootConnectController { get; set; } = null;

        #region Keyboard key monitoring

        /// <summary>
        /// Unmanaged 256-byte buffer, allocated only after RegisterRawInputDevices succeeds. Raw
        /// input is registered and the buffer allocated in the same call, so WndProc never sees
        /// WM_INPUT before the buffer exists. Each packet's data is copied into it before it is
        /// marshalled to RAWINPUT.
        /// </summary>
        private IntPtr KeyBuffer = IntPtr.Zero;
        /// <summary>
        /// Virtual keys currently held down, according to the raw press and release messages seen
        /// so far. A press is forwarded only if its key is not already in the list, and a release
        /// only if it is.
        /// </summary>
        private ConcurrentList<int> _receiveKeyList = new ConcurrentList<int>();

        #endregion

        /// <summary>
        /// Delay in milliseconds awaited before every hotkey action in CallBackShortCutKey.
        /// </summary>
        private int _waitTime = 100;

        #region [Check whether package exists]
        /// <summary>
        /// Counts calls to CheckPackNullState with an empty package name. Once it passes
        /// CheckPackMaxCount, further calls return at once, so the tip window is shown at most once
        /// per run.
        /// </summary>
        private int CheckPackCount = 0;
        private int CheckPackMaxCount = 3;
        #endregion

        /// <summary>
        /// Order matters here: local files and the current language are loaded before the language
        /// resources are applied, and the managers receive this window before the listeners and
        /// sync callers that call back into it are started.
        /// </summary>
        public ConnectManagerWindow()
        {
            InitializeComponent();

            // Shows the version string from AppCenterConstant in the title area.
            PART_Version.Content = AppCenterConstant.getTGVersion();
            Height = 800;
            Width = 1200;
            // Copies recorder files, refreshes the key resources and loads language, computer id
            // and browser parameters. Each of its two blocks logs its own failure, so a failure
            // here does not stop construction.
            InitClientParmas();

            LanguageUtil.InitLangsDatum();
            LangAndSkinHelper.ControlLangResources(GlobalData.Config.Lang);
            LanguageUtil.LoadLangsComboBoxDatum();

            // The embedded web page is reloaded only when its singleton already exists, after the
            // environment parameters it reads have been set up.
            if (AppCenterWebBrowser.Instance != null)
            {
                InitialLoadModel.initEnvParam();
                AppCenterWebBrowser.Instance.ReloadPage();
            }

            RootConnectController = new RootConnectController();

            // Support buttons are hidden for international builds before the window is shown.
            InitSuppostBtnVisible();

            WifiConnectManager = new WifiConnectManager(this);
            ConnectPagesManager = new ConnectPagesManager(this);
            // The device manager gets the temporary client config path and this window. It is not
            // started until OnSourceInitialized supplies the native handle.
            devicesManager = new DevicesManager(Constants.TG_TEMP_CONFIG_CLIENT_PATH, this);

            // The LAN listeners hand devices that announce themselves to this window's managers.
            BackgroundRunnableListener.Instance.ConnectManagerWindow = this;
            // Both listeners run on background threads, so they do not keep the process alive once
            // the foreground threads end.
            new Thread(BackgroundRunnableListener.Instance.StartListener) { IsBackground = true }.Start();
            new Thread(new BackgroundTCPListiener().Start) { IsBackground = true }.Start();

            #region Multi - sync operation

            MouseSyncCall = new MultiMouseSyncCall(this);
            KeyboardSyncCall = new MultiKeyboardSyncCall(this);
            ScriptSyncCall = new MultiScriptSyncCall(this);
            // Multi - sync/ Mouse event
            MouseSyncCall.StartEvt();
            // Multi - sync/ Keyboard keys event
            KeyboardSyncCall.StartEvt();
            // Multi - sync/ Script event
            ScriptSyncCall.StartEvt();
            #endregion

            #region
            // Environment initialization is started after the managers exist, because it receives
            // this window.
            EnvInit = new Initialization(this);
            EnvInit.StartInit();
            #endregion

            // Fires the startup requests (notifications, heartbeat, statistics, ad picture and
            // membership notice), then selects the skin checkbox for the current user state.
            InitClientRequest(this);
            InitShowSkin();

            // Raw input registration waits for Loaded. If it fails, the Loaded handler throws
            // instead of closing the startup UI.
            this.Loaded += ConnectManagerWindow_Loaded;

            PART_USER_D = ImageHelper.BitmapToBitmapImage(Properties.Resources.logo_tg.ToBitmap());
            PART_USER_V = ImageHelper.BitmapToBitmapImage(Properties.Resources.logo_tg_v.ToBitmap());
        }

        #region Windows notification bar (main control bar) operations

        // Add menu item
        public void CreateNotifyMenuItem(DevicesMainWindow devMainWnd)
        {
            // The menu item's Tag holds the device window, so DevMenuItem_Click can activate that
            // window without any lookup.
            MenuItem aMenuItem = new MenuItem
            {
                Style = (Style)System.Windows.Application.Current.TryFindResource("MenuItemStyle"),
                Tag = devMainWnd
            };
            aMenuItem.Click += DevMenuItem_Click;

            //Bind devNAme
            var extMenuItem = new Binding()
            {
                Source = devMainWnd.DevViewModel,
                Path = new PropertyPath(nameof(DevViewModel.DevName))
            };
            // The header is bound to DevViewModel.DevName, so renaming a device updates its tray
            // menu entry without rebuilding the item.
            BindingOperations.SetBinding(aMenuItem, HeaderedItemsControl.HeaderProperty, extMenuItem);
            // The item is stored on the device window so that DestoryNotifyMenuItem can later find
            // it, unhook it and remove it.
            devMainWnd.DevMenuItem = aMenuItem;

            PART_NotifyContext.Items.Add(aMenuItem);

            // The tray context menu stays collapsed while it has no device entries and is shown
            // when the first one is added.
            if (PART_NotifyContext.Visibility == Visibility.Collapsed)
            {
                PART_NotifyContext.Visibility = Visibility.Visible;
            }
        }

        public void DestoryNotifyMenuItem(DevicesMainWindow devMainWnd)
        {
            // A window without a menu item is ignored, so a second call for the same window finds
            // DevMenuItem null and does nothing.
            if (devMainWnd.DevMenuItem != null)
            {
                devMainWnd.DevMenuItem.Click -= DevMenuItem_Click;
                PART_NotifyContext.Items.Remove(devMainWnd.DevMenuItem);
                devMainWnd.DevMenuItem = null;

                // Collapses the tray context menu again once the last device entry has been
                // removed.
                if (PART_NotifyContext.Items.Count == 0)
                {
                    PART_NotifyContext.Visibility = Visibility.Collapsed;
                }
            }
        }

        // Menu item event callback processing
        private void DevMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // Only a MenuItem whose Tag is a DevicesMainWindow is handled. That window is brought
            // to the foreground.
            if (sender is MenuItem menuItem && menuItem.Tag is DevicesMainWindow mainWnd)
            {
                mainWnd.Activate();
            }
        }

        public DevicesMainWindow GetActiveDevWnd()
        {
            // Returns the first cached device window whose IsActive is true. It returns null when
            // the manager is missing, the cache is empty or no device window has focus.
            if (devicesManager != null && devicesManager.DeviceCache.Count > 0)
            {
                foreach (var wnd in devicesManager.DeviceCache.Keys)
                {
                    if (wnd.IsActive) return wnd;
                }
            }

            return null;
        }

        #endregion

        /// <summary>
        /// Hides the base Show with new. It adds nothing, and calls made through a base-type
        /// reference go straight to the base method.
        /// </summary>
        public new void Show()
        {
            base.Show();
        }

        //Determine whether individual regions need to be turned off.
        private void InitSuppostBtnVisible()
        {
            if (Constants.International)
            {
                PART_Support.Visibility = Visibility.Collapsed;
                PART_Suppost_QQ.Visibility = Visibility.Collapsed;
            }
        }

        protected void InitClientParmas()
        {
            // Check the flag file and delete the help folder
            try
            {
                // Deletes the help folder under the temporary path, based on the presence of the
                // first-installation flag file.
                if (!File.Exists(Constants.TG_TEMP_PATH + Path.DirectorySeparatorChar + "flag" + Path.DirectorySeparatorChar + "TG_firstIntallation")
                    || File.Exists(Constants.TG_TEMP_PATH + Path.DirectorySeparatorChar + "flag" + Path.DirectorySeparatorChar + "TG_firstIntallation"))
                {
                    FileOperate.DeleteFolder(Constants.TG_TEMP_PATH + Path.DirectorySeparatorChar + "help");
                }

                // The recorder files are gathered in a record folder under the user's APPDATA
                // directory, which is created if it does not exist.
                string appdata = Environment.GetEnvironmentVariable("APPDATA");//Obtain dynamic path of APPDATA
                string filepath2 = appdata + @"\ValbeTec\EvlaZo\record";//Generating video saving path

                if (!Directory.Exists(filepath2))
                {
                    Directory.CreateDirectory(filepath2);
                }

                // Source files are resolved against the current working directory, not the
                // executable's folder, so they are only found when the process starts in the
                // install directory.
                string avutil = Directory.GetCurrentDirectory() + "\\avutil-54.dll";
                string swscale = Directory.GetCurrentDirectory() + "\\swscale-3.dll";
                string mp4v2 = Directory.GetCurrentDirectory() + "\\libmp4v2.dll";
                string audioenc = Directory.GetCurrentDirectory() + "\\audioenc.dll";
                string mftavcenc = Directory.GetCurrentDirectory() + "\\mftavcenc.dll";
                string mp4recorder = Directory.GetCurrentDirectory() + "\\bin\\MP4Recorder.exe";


                // Each copy overwrites the target, so every start refreshes the recorder files. If
                // any copy throws, the remaining copies and the key-resource check below are
                // skipped and the error is only logged.
                System.IO.File.Copy(avutil, filepath2 + "\\avutil-54.dll", true);
                System.IO.File.Copy(swscale, filepath2 + "\\swscale-3.dll", true);
                System.IO.File.Copy(mp4v2, filepath2 + "\\libmp4v2.dll", true);
                System.IO.File.Copy(audioenc, filepath2 + "\\audioenc.dll", true);
                System.IO.File.Copy(mftavcenc, filepath2 + "\\mftavcenc.dll", true);
                System.IO.File.Copy(mp4recorder, filepath2 + "\\MP4Recorder.exe", true);

                // The key resource folder is rebuilt when it is missing, when its version file is
                // missing, or when the stored version differs from the running version. For
                // example, a stored "2.1.0" against a running "2.1.1" deletes the folder and
                // unpacks it again; "2.1.1" against "2.1.1" keeps it.
                if (!Directory.Exists(Constants.TG_INSTALL_PATH_KEY))
                {
                    ZipGenerateKeys();
                }
                else
                {
                    if (!File.Exists(Constants.TG_INSTALL_PATH_KEY_VER))
                    {
                        Directory.Delete(Constants.TG_INSTALL_PATH_KEY, true);
                        ZipGenerateKeys();
                    }
                    else
                    {
                        string resourceKeyVer = File.ReadAllText(Constants.TG_INSTALL_PATH_KEY_VER);
                        string tgKeyVer = AppCenterConstant.getTGVersion();
                        // The version comparison ignores case, so two version strings that differ
                        // only in letter case count as equal and do not trigger a rebuild.
                        if (!resourceKeyVer.Equals(tgKeyVer, StringComparison.OrdinalIgnoreCase))
                        {
                            Directory.Delete(Constants.TG_INSTALL_PATH_KEY, true);
                            ZipGenerateKeys();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // The failure is logged only; construction continues with whatever files were
                // copied.
                Log.SystemErr("", this.GetType().Name, "", "Copy dll failed. " + e.ToString());
            }

            // Runs independently of the copy block, so language, computer id and browser
            // parameters still load when the file copies fail.
            try
            {
                LanguageUtil.loadCurrentLanguage();
                InitialLoadModel.StoreComputerID();
                WebBrowserHelper.LoadBaseParams();
            }
            catch (Exception e)
            {
                Log.SystemErr("", this.GetType().Name, "", "Load params failed. " + e.ToString());
            }
        }

        protected void InitClientRequest(ConnectManagerWindow wnd)
        {
            //Request important notification message
            CheckNotifyMessages();

            //Activity statistics heartbeat
            new ActiveUsedHearbeat();

            //Global statistics for each launch
            StatisticsOperation.getInstance().statisticsForTG();

            //Request advertising image, This operation runs on a separate thread
            GameHotkeyConstant.RequestAdPic(wnd);

            // Purchase an membership to pop-up notification
            BuyVipNotice = new BuyVipNoticeHandler();
            BuyVipNotice.CheckPopBuyVipMessages();
        }

        // Generate keyboard keys file
        private void ZipGenerateKeys()
        {
            if (File.Exists(Constants.TG_INSTALL_PATH_KEY_ZIP))
            {
                // Unpacks the key archive into the resource directory. It is only called after the
                // old key folder has been deleted or found missing.
                SharpZip.UnpackFiles(Constants.TG_INSTALL_PATH_KEY_ZIP, Constants.TG_INSTALL_PATH_RESOURCE + Path.DirectorySeparatorChar);

                // The version file is rewritten only if unpacking produced it. Otherwise a warning
                // is logged, and the next start finds no version file and rebuilds again.
                if (File.Exists(Constants.TG_INSTALL_PATH_KEY_VER))
                {
                    File.WriteAllText(Constants.TG_INSTALL_PATH_KEY_VER, AppCenterConstant.getTGVersion());
                }
                else
                {
                    Log.SystemWarning("", this.GetType().Name, "", "Generate hot keys zip failed...");
                }
            }
            else
            {
                Log.SystemWarning("", this.GetType().Name, "", "Generate hot keys does not exist...");
            }
        }

        // Check important message
        public void CheckNotifyMessages()
        {
            // Runs the notification request on its own background thread with up to three
            // attempts, so the constructor is not blocked by the HTTP call.
            System.Threading.Thread t = new System.Threading.Thread(() =>
            {
                try
                {
                    int t_count = 0;
                    long t_start_time = 0;
                    int t_limit_time = 5000;
                    int t_max_try = 3;

                    while (t_count < t_max_try)
                    {
                        // Limit the time between retries
                        long cur_time = Constants.getCurrentTimeMillis();
                        // Throttles attempts to one per 5000 ms, polling every 500 ms.
                        // t_start_time starts at 0, so the first attempt runs at once. If it fails
                        // at time T, the second runs at or after T+5000 and the third at or after
                        // T+10000; after three failures the loop ends.
                        if (cur_time - t_start_time < t_limit_time)
                        {
                            Thread.Sleep(500);
                            continue;
                        }
                        t_start_time = cur_time;

                        // Submit request
                        if (NotifyMessagesRequestServer())
                        {
                            break;
                        }
                        t_count++;
                    }
                }
                catch (Exception ex)
                {
                    // Any exception ends the retry loop and is logged; it is not retried.
                    Log.SystemErr("", this.GetType().Name, "", "Notification - The url is not valid. " + ex);
                }
            });
            t.IsBackground = true;
            t.Start();
        }

        // Submit request to query important messages
        private bool NotifyMessagesRequestServer()
        {
            // The body is a JSON object built by concatenation from device id, version, current
            // language, the international flag in lower case and product id, all sent as strings.
            var lang = LanguageUtil.getCurrentLanguage();
            String param =
                    "{\"deviceId\":\"" + AppCenterConstant.getDeviceId()
                    + "\", \"version\":\"" + AppCenterConstant.getTGVersion()
                    + "\", \"language\":\"" + lang
                    + "\", \"international\":\"" + Constants.International.ToString().ToLower()
                    + "\", \"productId\":\"" + AppCenterConstant.getProductId().ToString()
                    + "\"}";
            // Posts with the client's HTTP timeout. The full response and the request body are
            // logged at debug level before parsing.
            var reslutStr = HttpHelper.HttpPost(AppCenterConstant.tgImportantMsg, param, Constants.TG_HTTP_GET_TIMEOUT);
            Log.UserDebug("", this.GetType().Name, "", "Notification - Response the reslutStr=" + reslutStr + "   param=" + param);

            // An empty reply or the literal text "null" skips parsing and counts as a failed
            // attempt.
            if (!StringHelper.IsNullOrEmpty(reslutStr) && !"null".Equals(reslutStr))
            {
                try
                {
                    var jobj = (JObject)JsonConvert.DeserializeObject(reslutStr);
                    if (!StringHelper.IsNullOrEmpty(jobj))
                    {
                        // Success is a "status" field whose string form is "0", so both a numeric
                        // 0 and the string "0" are accepted.
                        if (jobj.ContainsKey("status") && jobj.GetValue("status").ToString().Equals("0"))
                        {
                            Log.UserDebug("", this.GetType().Name, "", "Notification request - success.");

                            // Parse parameters, if the parameter does not exist, return null
                            try
                            {
                                var resultToken = jobj["result"];
                                // A missing result, or an empty array "[]", counts as no data and
                                // returns false, so the caller tries again after the throttle
                                // interval.
                                if (StringHelper.IsNullOrEmpty(resultToken) || resultToken.ToString().Trim().Equals("[]"))
                                {
                                    Log.UserDebug("", this.GetType().Name, "", "Notification request - no data.");
                                    return false;
                                }

                                // Accepts either an array of notifications or a single object. If
                                // the array conversion throws, the token is wrapped as one object;
                                // if that also throws, the list stays empty and the data-error
                                // branch returns false.
                                JArray notifications = new JArray();
                                try
                                {
                                    //multiple notifications
                                    notifications = JArray.FromObject(resultToken);
                                }
                                catch (Exception)
                                {
                                    //single object
                                    try
                                    {
                                        notifications.Add(JObject.FromObject(resultToken));
                                    }
                                    catch (Exception)
                                    {

                                    }
                                }

                                if (notifications == null || notifications.Count == 0)
                                {
                                    Log.UserDebug("", this.GetType().Name, "", "Notification request - data error.");
                                    return false;
                                }

                                JObject result = null;
                                for (int i = 0; i < notifications.Count; i++)
                                {
                                    // Each entry is handled independently. An entry with a "url"
                                    // opens the notification window; an entry without one may only
                                    // update the connect-login tip setting.
                                    result = JObject.FromObject(notifications[i]);

                                    if (!StringHelper.IsNullOrEmpty(result) && result.ContainsKey("url"))
                                    {
                                        string url = result["url"].ToString();
                                        if (!StringHelper.IsNullOrEmpty(url))
                                        {
                                            // The title falls back to the localized important-news
                                            // text when the entry has no "title", or when reading
                                            // it throws.
                                            string title = CommonHelper.GetLanguageStr("tg.software.important.news");
                                            if (result.ContainsKey("title"))
                                            {
                                                try
                                                {
                                                    title = result["title"].ToString();
                                                    if (!StringHelper.IsNullOrEmpty(title))
                                                    {
                                                        Log.SystemDebug("", this.GetType().Name, "", "Notification request title. " + title);
                                                    }
                                                }
                                                catch (Exception) { }
                                            }
                                            Log.SystemDebug("", this.GetType().Name, "", "Notification request url. " + url);

                                            // Invoke runs synchronously on the UI thread. One
                                            // NotificationWnd is created on first use and then
                                            // reused, so each entry with a url shows its page in
                                            // that same window in turn.
                                            this.Dispatcher.Invoke((System.Action)(() =>
                                            {
                                                if (notificationWnd == null) notificationWnd = new NotificationWnd(this);
                                                // Support custom width and height, and if the system's width and height range is exceeded, use the default value
                                                if (result.ContainsKey("width") && result.ContainsKey("height"))
                                                {
                                                    try
                                                    {
                                                        int width = StringHelper.ParseInt(result["width"].ToString(), 0);
                                                        int height = StringHelper.ParseInt(result["height"].ToString(), 0);

                                                        // Server sizes are used only above 20. Width "640"
                                                        // sets 640, while "0", "15" or text that does not
                                                        // parse (parsed as 0) keeps the window's current
                                                        // size.
                                                        if (width > 20)
                                                        {
                                                            notificationWnd.Width = width;
                                                        }
                                                        if (height > 20)
                                                        {
                                                            notificationWnd.Height = height;
                                                        }
                                                    }
                                                    catch (Exception) { }
                                                }

                                                // Delay time update
                                                if (result.ContainsKey("delay"))
                                                {
                                                    try
                                                    {
                                                        // A delay that does not parse becomes 0.
                                                        notificationWnd.Delay = StringHelper.ParseInt(result["delay"].ToString(), 0);
                                                    }
                                                    catch (Exception) { }
                                                }

                                                notificationWnd.ShowWnd(url, title);
                                            }));
                                        }
                                        else
                                        {
                                            Log.UserDebug("", this.GetType().Name, "", "Notification request - url is empty.");
                                        }
                                    }
                                    else
                                    {
                                        // 更新是否显示登录tip状态
                                        if (!StringHelper.IsNullOrEmpty(result) && result.ContainsKey("connectLogin"))
                                        {
                                            // The value is converted to an integer and saved in
                                            // the global config under IsShowConnectLoginTip. An
                                            // empty value leaves the saved setting unchanged.
                                            string connectLogin = result["connectLogin"].ToString();
                                            if (!StringHelper.IsNullOrEmpty(connectLogin))
                                            {
                                                int IsShowConnectLoginTip = connectLogin.ConvertToInt();
                                                GlobalConfigHelper.Instance.SaveByAttribute(nameof(GlobalConfig.IsShowConnectLoginTip), IsShowConnectLoginTip);
                                                Log.UserDebug("", this.GetType().Name, "", $"change connect login tip status is {IsShowConnectLoginTip}");
                                            }
                                        }
                                    }
                                }

                                // Reached after all entries have been processed, whether or not
                                // any of them opened a window.
                                return true;
                            }
                            catch (Exception ex)
                            {
                                Log.SystemErr("", this.GetType().Name, "", "Notification response data - Exception. " + ex);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Log.SystemErr("", this.GetType().Name, "", "Notification request - Exception. " + ex);
                }
            }

            // Every path that does not return true ends here: empty reply, bad JSON, non-zero
            // status or an exception while handling the result.
            Log.SystemWarning("", this.GetType().Name, "", "Notification - failed.");
            return false;
        }

        private void ConnectManagerWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Register event manager
            if (!RegisterEventManager())
            {
                // Without raw input the device windows get no mouse or keyboard forwarding, so
                // startup stops with an exception, and the startup UI is not closed by this
                // handler.
                throw new ApplicationException("Failed to register raw input device(s).");
            }
            App.CloseStartupUI();
        }

        // Register event manager
        private bool RegisterEventManager()
        {
            // Register to receive raw keyboard input.
            RAWINPUTDEVICE[] rid = new RAWINPUTDEVICE[2];

            // Generic desktop usage page. Together with the entry below it registers the keyboard
            // and mouse raw input that WndProc dispatches by RIM_TYPEKEYBOARD and RIM_TYPEMOUSE.
            rid[0].usUsagePage = 0x01;
            rid[0].usUsage = 0x06;
            // RIDEV_INPUTSINK delivers input to this window even when it is not in the foreground.
            // This matters because the device control windows, not this one, usually have focus.
            rid[0].dwFlags = 256;// RIDEV_INPUTSINK
            rid[0].hwndTarget = new WindowInteropHelper(this).Handle;

            rid[1].usUsagePage = 0x01;
            rid[1].usUsage = 0x02;
            rid[1].dwFlags = 256;     // RIDEV_INPUTSINK
            rid[1].hwndTarget = new WindowInteropHelper(this).Handle;

            // The element size is passed so the API can walk the array of both entries. A false
            // return is logged and turns into the exception in the Loaded handler.
            if (!RegisterRawInputDevices(rid, (uint)rid.Length, (uint)Marshal.SizeOf(rid[0])))
            {
                Log.UserErr("", this.GetType().Name, "", "Failed to register raw input device(s).");
                return false;
            }

            // Allocated only on success and reused for every WM_INPUT.
            KeyBuffer = Marshal.AllocHGlobal(256);
            return true;
        }

        // Initial window instanced
        protected override void OnSourceInitialized(EventArgs e)
        {
            // Runs once the native window exists, which is before Loaded, so WndProc is hooked
            // before raw input is registered.
            base.OnSourceInitialized(e);

            // Get this window's handle
            HwndSource hTargetWnd = PresentationSource.FromVisual(this) as HwndSource;
            if (hTargetWnd != null)
            {
                // Hook wndproc
                hTargetWnd.AddHook(new HwndSourceHook(WndProc));
                // Called with true to remove the maximize box and add a resizable thick frame.
                SetDragMoveMaxWnd(true, hTargetWnd.Handle);
            }
            Handle = hTargetWnd.Handle;

            #region Window attribute
            int attribute = 1;
            // Sets DWM window attribute 33 to 1 on this window's handle.
            DwmSetWindowAttribute(Handle, 33, ref attribute, sizeof(int));
            #endregion

            // The device manager is started only here, because it needs the native window handle.
            devicesManager.Start(Handle);

            // The settings interface needs to buffer the initialization of the display first to prevent confusion caused by fast opening
            SettingsManager = new SettingsManager(ConnectPagesManager);
        }

        /// <summary>
        /// With true it clears WS_MAXIMIZEBOX and sets WS_THICKFRAME, so the window can be resized
        /// by its frame but not maximized. With false it does the reverse. Both read the current
        /// style first, so other style bits are kept.
        /// </summary>
        private void SetDragMoveMaxWnd(bool isNeed, IntPtr handle)
        {
            if (isNeed)
            {
                int winStyle = GetWindowLong(handle, GWL.STYLE);
                winStyle &= ~WS.MAXIMIZEBOX;     // Clear the WS_MAXIMIZEBOX property
                winStyle |= WS.THICKFRAME;     // Set the WS_THICKRAME property
                SetWindowLong(handle, GWL.STYLE, winStyle);    // Reset the window property
            }
            else
            {
                int winStyle = GetWindowLong(handle, GWL.STYLE);
                winStyle |= WS.MAXIMIZEBOX;    // Set the WS_MAXIMIZEBOX property
                winStyle &= ~WS.THICKFRAME;    // Clear the WS_THICKRAME property
                SetWindowLong(handle, GWL.STYLE, winStyle);    // Reset the window property
            }
        }

        #region Overwrite system messages

        /// <summary>
        /// Hook on this window's message loop. It forwards raw input, dispatches global hotkeys and
        /// intercepts close. It always returns IntPtr.Zero and sets handled only for an intercepted
        /// WM_CLOSE, so other messages keep their normal processing.
        /// </summary>
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            switch (msg)
            {
                #region Mouse and key messages (transmitted to the active mobile control window)

                case WM_INPUT:
                    {
                        // Processing mouse / keyboard processing
                        if (HANDLE_MAIN_DEV_WINDOWS == null) // No active window
                        {
                            // Clearing the held keys here ensures that a key still recorded as
                            // held from an earlier device window does not block its next press
                            // once a window becomes active again.
                            if (_receiveKeyList.Count > 0)
                                _receiveKeyList.Clear();
                            return IntPtr.Zero;
                        }

                        // Gets the header information
                        uint dwSize = 0;
                        // The first call, with a null buffer, only writes the packet size into
                        // dwSize. The second copies the packet into KeyBuffer using that size.
                        GetRawInputData(lParam, RID_INPUT, IntPtr.Zero, ref dwSize, (uint)Marshal.SizeOf(typeof(RAWINPUTHEADER)));
                        // get data
                        GetRawInputData(lParam, RID_INPUT, KeyBuffer, ref dwSize, (uint)Marshal.SizeOf(typeof(RAWINPUTHEADER)));

                        // The header's dwType decides whether the mouse or the keyboard part of
                        // the union is read.
                        RAWINPUT raw = (RAWINPUT)Marshal.PtrToStructure(KeyBuffer, typeof(RAWINPUT));
                        // Mouse event
                        if (raw.header.dwType == RIM_TYPEMOUSE)
                        {
                            // Relative mouse motion is forwarded whenever a device window is
                            // active, including when it is minimized; only keyboard input checks
                            // for that.
                            HANDLE_MAIN_DEV_WINDOWS.MouseEventManager(raw.mouse.lLastX, raw.mouse.lLastY);
                        }
                        else if (raw.header.dwType == RIM_TYPEKEYBOARD && HANDLE_MAIN_DEV_WINDOWS.OpenKeyboardEvent) // Keyboard events only when enabled
                        {
                            // A minimized device window receives no key events, and the held-key
                            // list is left unchanged.
                            if (HANDLE_MAIN_DEV_WINDOWS.WindowState == WindowState.Minimized) return IntPtr.Zero;

                            int tmpVkey = raw.keyboard.VKey;
                            int tmpMessage = (int)raw.keyboard.Message;

                            bool keyStateChanged = false;
                            // F10 F11 F12 keys are converted because their message number positions are exchanged
                            if (tmpMessage == GameHotkeyConstant.NATIVE_KEY_SPECIAL_PRESSED)
                            {
                                tmpMessage = GameHotkeyConstant.NATIVE_KEY_PRESSED;
                            }
                            else if (tmpMessage == GameHotkeyConstant.NATIVE_KEY_SPECIAL_RELEASED)
                            {
                                tmpMessage = GameHotkeyConstant.NATIVE_KEY_RELEASED;
                            }

                            // The return event is deduplicated and deduplicated to prevent multiple operations caused by the repeated return of the driver.
                            if (tmpMessage == GameHotkeyConstant.NATIVE_KEY_PRESSED)
                            {
                                // Driver repeats are reduced to one state change. If key A arrives
                                // as pressed, pressed, released, the first press adds A and is
                                // forwarded, the second finds A and is ignored, and the release
                                // removes A and is forwarded.
                                if (!_receiveKeyList.Contains(tmpVkey))
                                {
                                    _receiveKeyList.Add(tmpVkey);
                                    keyStateChanged = true;
                                }
                            }
                            else if (tmpMessage == GameHotkeyConstant.NATIVE_KEY_RELEASED)
                            {
                                if (_receiveKeyList.Contains(tmpVkey))
                                {
                                    _receiveKeyList.Remove(tmpVkey);
                                    keyStateChanged = true;
                                }
                            }

                            // The raw VKey is forwarded together with the normalized message, so
                            // the special F10 to F12 messages reach the device window as plain
                            // press or release.
                            if (keyStateChanged)
                                HANDLE_MAIN_DEV_WINDOWS.KeyBoardEventManager(raw.keyboard.VKey, tmpMessage);
                        }
                    }
                    break;
                #endregion

                default:
                    #region Global short-cut key callback processing
                    // Hotkey messages come through the default branch because their id is not a
                    // case constant.
                    if (msg == WM_HOTKEY)
                    {
                        try
                        {
                            // wParam carries the registered hotkey id. Exceptions thrown before
                            // the handler's first await are swallowed here, so a failing shortcut
                            // does not break the message loop.
                            CallBackShortCutKey(wParam.ToInt32());
                        }
                        catch (Exception) { }
                    }
                    #endregion
                    break;

                // Case order does not matter in a C# switch, so WM_CLOSE is still matched here
                // although it follows default.
                case 16: //WM_CLOSE                    
                    // While the app is not closing, a system close such as Alt+F4 or the taskbar
                    // close goes to ClosePopup and is marked handled, so the window stays open
                    // unless the chosen mode exits.
                    if (!IsCloseApp)
                    {
                        ClosePopup();
                        handled = true;
                    } 
                    break;
            }
            return IntPtr.Zero;
        }

        /// <summary>
        /// Milliseconds since the Unix epoch in UTC.
        /// </summary>
        private long GetTimeStamp()
        {
            TimeSpan ts = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0);
            long ret = Convert.ToInt64(ts.TotalMilliseconds);
            return ret;
        }

        #endregion

        // close window
        public void RemoveWnd(string serial)
        {
            // Looks up the window by its serial and closes it on that window's dispatcher after
            // showing its loading state. IsCloseWnd is set before Close so the device window can
            // tell a forced close from a user close.
            if (devicesManager.DeviceCache.Count > 0 && devicesManager.DeviceCache.ContainsValue(serial))
            {
                var wnd = devicesManager.DeviceCache.GetKeyByValue(serial);
                wnd.Dispatcher.Invoke(() =>
                {
                    if (wnd != null)
                    {
                        wnd.DevViewModel.Loading();
                        wnd.IsCloseWnd = true;
                        wnd.Close();
                    }
                });
            }
           // The serial entry is removed even when no window matched, so calling this for an
           // unknown serial does nothing else.
           devicesManager.DeviceCache.Remove(serial);
        }

        public void RemoveDevices(DevicesMainWindow wnd)
        {
            // Removes a window that has already closed. When it was the last cached device window,
            // this window is centered, shown and activated again on the application's dispatcher.
            if (devicesManager.DeviceCache.ContainsKey(wnd))
            {
                devicesManager.DeviceCache.Remove(wnd);

                if (devicesManager.DeviceCache.Count == 0)
                {
                    System.Windows.Application.Current.Dispatcher.Invoke((Action)(() =>
                    {
                        WindowStartupLocation = WindowStartupLocation.CenterScreen;
                        Show();
                        Activate();
                    }));
                }
            }
        }

        // notification apk installaiton status
        public void SetApkInstallFlag()
        {
            // Passes the installation notice to the device manager's service handle.
            devicesManager.SetServiceHandle();
        }

        #region Windows arrangement

        /// <summary>
        /// Cascade layout. It needs at least two device windows. The target window is the one
        /// given, else the active device window, else the first cached one; each other window is
        /// then placed one offset step further down and to the right.
        /// </summary>
        public void StackedArrangeWnd(DevicesMainWindow mainControlWnd = null)
        {
            if (devicesManager.DeviceCache != null && devicesManager.DeviceCache.Count > 1)
            {
                if (mainControlWnd == null)
                {
                    // Take the foreground window as the main control if none is given
                    foreach (var wnd in devicesManager.DeviceCache.Keys)
                    {
                        if (wnd.IsActive)
                        {
                            mainControlWnd = wnd;
                            break;
                        }
                    }
                }

                if (mainControlWnd == null)
                {
                    mainControlWnd = devicesManager.DeviceCache.Keys.FirstOrDefault();
                }

                // The main window is made visible, restored from minimized or maximized, and taken
                // out of full display, so its Left and Top describe a normal window before the
                // others are placed relative to it.
                if (!mainControlWnd.IsVisible) mainControlWnd.Show();
                if (mainControlWnd.WindowState == WindowState.Minimized || mainControlWnd.IsMaxDispaly) mainControlWnd.WindowState = WindowState.Normal;
                if (mainControlWnd.IsFullDisplay) mainControlWnd.ChangeWindowFullDisplay(false);

                // The default step is 45 by 45 pixels; offset mode 1 uses the configured X and Y
                // instead. With the main window at (100, 80), the next windows go to (145, 125)
                // and then (190, 170).
                int movDistanceX = 45;
                int movDistanceY = 45;
                //Custom settings
                if (GlobalConfigHelper.Instance.SettingsModel.WindowArrangeOffsetMode == 1)
                {
                    movDistanceX = GlobalConfigHelper.Instance.SettingsModel.WindowArrangeOffsetX;
                    movDistanceY = GlobalConfigHelper.Instance.SettingsModel.WindowArrangeOffsetY;
                }

                // rect starts as the primary screen's bounds and is passed by ref, so it holds
                // whatever the location check leaves in it when that check returns.
                Rectangle rect = System.Windows.Forms.Screen.PrimaryScreen.Bounds;
                var primaryDpi = VisualTreeHelper.GetDpi(mainControlWnd);

                //To converge the size of the main control, move according to the movement range of the relative position of the main control
                WindowUtils.CheckWindowLocationByAllScreens(mainControlWnd, ref rect, true, primaryDpi);

                // The offsets add up from the main window's position after the location check has
                // moved it.
                var left = mainControlWnd.Left;
                var top = mainControlWnd.Top;

                //Arrange the rest of the sub windows relative to the main control window
                foreach (var wnd in devicesManager.DeviceCache.Keys)
                {
                    if (wnd.Equals(mainControlWnd)) continue;

                    left += movDistanceX;
                    top += movDistanceY;

                    if (!wnd.IsVisible) wnd.Show();
                    if (wnd.WindowState == WindowState.Minimized || wnd.IsMaxDispaly) wnd.WindowState = WindowState.Normal;
                    if (wnd.IsFullDisplay) wnd.ChangeWindowFullDisplay(false);

                    // Each window is activated as it is placed, so the last window in cache order
                    // ends up in front.
                    wnd?.Activate();
                    wnd.Left = left;
                    wnd.Top = top;
                }
            }
        }

        // 排列算法：平铺 自定义
        public void SideBySideArrangeWnd(DevicesMainWindow mainControlWnd = null)
        {
            //When there are multiple mobile control windows, they are arranged in tiles (deprecated algorithm, strong convergence)
            //This algorithm is intended to accommodate up to 12 device windows with multiple left and right arrangements
            if (devicesManager.DeviceCache != null && devicesManager.DeviceCache.Count > 1)
            {
                // Same main-window choice as the cascade: the given window, else the active one,
                // else the first cached.
                if (mainControlWnd == null)
                {
                    //Take the foreground window and give it to the main control if you don't
                    foreach (var wnd in devicesManager.DeviceCache.Keys)
                    {
                        if (wnd.IsActive)
                        {
                            mainControlWnd = wnd;
                            break;
                        }
                    }
                }

                if (mainControlWnd == null)
                {
                    mainControlWnd = devicesManager.DeviceCache.Keys.FirstOrDefault();
                }

                // Normalizes the main window's state before measuring it, as in the cascade.
                if (!mainControlWnd.IsVisible) mainControlWnd.Show();
                if (mainControlWnd.WindowState == WindowState.Minimized || mainControlWnd.IsMaxDispaly) mainControlWnd.WindowState = WindowState.Normal;
                if (mainControlWnd.IsFullDisplay) mainControlWnd.ChangeWindowFullDisplay(false);

                //os Screen area
                Rectangle rect = System.Windows.Forms.Screen.PrimaryScreen.Bounds;
                var primaryDpi = VisualTreeHelper.GetDpi(mainControlWnd);

                //To converge the size of the main control, move according to the movement range of the relative position of the main control
                WindowUtils.CheckWindowLocationByAllScreens(mainControlWnd, ref rect, true, primaryDpi);

                // Algorithm algorithm parameters

                //Spacing between rows and columns
                int rowSpace = 10;
                int colSpace = 10;
                //  Number of rows and columns
                int lineNum = -1;
                //Starting point coordinates
                int lineDock = 0;
                // line counts the rows already started. Row 1 holds the main window, and each wrap
                // computes its top from line before incrementing it.
                int line = 1;

                //Get custom configuration values

                //Number of rows and columns
                if (GlobalConfigHelper.Instance.SettingsModel.WindowArrangeGridMode == 1)
                {
                    // Grid mode 1 uses the configured number of windows per row; a configured 0
                    // becomes 2. Any other mode leaves -1, which selects the automatic layout.
                    lineNum = GlobalConfigHelper.Instance.SettingsModel.WindowArrangeNum;

                    if (lineNum == 0)
                    {
                        lineNum = 2;
                    }
                }
                //Starting point
                if (GlobalConfigHelper.Instance.SettingsModel.WindowArrangeStartLocMode == 1)
                {
                    // Start-location mode 1 takes the configured dock. 0 fills rows left to right
                    // from the top-left; any other value fills them right to left from the
                    // top-right.
                    lineDock = GlobalConfigHelper.Instance.SettingsModel.WindowArrangeDock;
                }

                //Interval
                if (GlobalConfigHelper.Instance.SettingsModel.WindowArrangeSpaceMode == 1)
                {
                    rowSpace = GlobalConfigHelper.Instance.SettingsModel.WindowArrangeSpaceRow;
                    colSpace = GlobalConfigHelper.Instance.SettingsModel.WindowArrangeSpaceCol;
                }

                //Auto algorithm processing
                if (lineNum == -1)
                {
                    // Preset number of windows per row
                    int defultNum = 2;
                    // Preset number of rows
                    int defultRaceNum = 2;

                    // Automatic grid size by device count: up to 4 devices use 2 per row and 2
                    // rows, 5 to 9 use 3 and 3, and more than 9 use 3 per row and 4 rows.
                    if (devicesManager.DeviceCache.Count > 9)
                    {
                        defultRaceNum = 4;
                        defultNum = 3;
                    }
                    else if (devicesManager.DeviceCache.Count > 4 && devicesManager.DeviceCache.Count <= 9)
                    {
                        defultRaceNum = 3;
                        defultNum = 3;
                    }

                    //The number of device connections is very few.It meets the conditions for automatic adjustment sorting.(In the case of a fixed number of rows and columns, the connected number of devices can be changed.)

                    //Take the column value that has the highest proportion in the arrangement
                    // If enough take the widest and highest layout 'arrangeHeight' can be arrnaged.If the algorithm 'arrangeHeight' is very large, the window width cannot be adjusted, or even the window is not visible, the height will be adjusted.
                    var orderByDescendingS = devicesManager.DeviceCache.Keys.OrderByDescending(n => n.PicAspectRatio).Take(defultNum);

                    // Calculate the width of the device arrangement area except the reserved width (fixed width when the window is displayed vertically) and the interval area
                    double ratioSum = 0;
                    int rightBarWidthSum = 0;
                    // Spacing budget: rowSpace times (rows + 1). The same value is subtracted from
                    // the screen width and from the screen height below.
                    int tempWidthSpace = rowSpace * (defultRaceNum + 1);

                    foreach (var wnd in orderByDescendingS)
                    {
                        ratioSum = ratioSum + wnd.PicAspectRatio;

                        // The width of 40 niche is controlled by verticalization.
                        if (wnd._rightBarPanel.IsVisible)
                        {
                            // Each window whose right bar panel is visible reserves 40 pixels of
                            // width.
                            rightBarWidthSum = rightBarWidthSum + 40;
                        }
                    }
                    // Window Height Parameter
                    int arrangeHeightTemp = (int)((rect.Width - rightBarWidthSum - tempWidthSpace) / ratioSum + 40);
                    // You need to control the height of every window to see the customer service button at the bottom
                    int arrangeHeight = (rect.Height - tempWidthSpace) / defultRaceNum;

                    // The row height is the smaller of the width-based and height-based limits. On
                    // a 1920x1080 screen with 3 devices (2 rows, spacing 10, so 30 reserved), two
                    // widest ratios of 0.5 each and no right bars, the width gives
                    // (1920-0-30)/1.0+40 = 1930 and the height gives (1080-30)/2 = 525, so 525 is
                    // used.
                    if (arrangeHeightTemp < arrangeHeight)
                    {
                        arrangeHeight = arrangeHeightTemp;
                    }

                    // Height mode 1 replaces the computed row height with the configured
                    // WindowHeightSize. This applies only in the automatic layout.
                    if (GlobalConfigHelper.Instance.SettingsModel.WindowArrangeHeightSetMode == 1)
                    {
                        arrangeHeight = GlobalConfigHelper.Instance.SettingsModel.WindowHeightSize;
                    }

                    // Resize main control window
                    mainControlWnd.ResizeSizeByArrange(arrangeHeight, primaryDpi);

                    // The main window is resized first so that its width is known before the row
                    // is filled next to it.
                    if (lineDock == 0)
                    {
                        int mainX = rect.Left + rowSpace;
                        int mainY = rect.Top + colSpace;

                        mainControlWnd.Left = mainX;
                        mainControlWnd.Top = mainY;

                        // main control change usedW
                        int tempX = mainX;
                        int tempY = mainY;
                        // usedW is the right edge of the last placed window. With rect.Left 0,
                        // spacing 10 and a 300-pixel main window, the main window sits at 10 and
                        // usedW is 310.
                        int usedW = tempX + (int)mainControlWnd.Width;

                        foreach (var wnd in devicesManager.DeviceCache.Keys)
                        {
                            if (wnd.Equals(mainControlWnd)) continue; // Skip the main control window
                            wnd.ResizeSizeByArrange(arrangeHeight, primaryDpi);

                            // Places each remaining window after the previous one, wrapping to a
                            // new row when it would cross the right edge of rect.
                            ArrangeAlgorithmAuto(wnd, rect, lineDock, mainY, arrangeHeight, lineNum, rowSpace, colSpace, ref usedW, ref tempY, ref line);
                        }
                    }
                    else
                    {
                        // Right dock: the main window's right edge is kept rowSpace pixels inside
                        // the right edge of rect.
                        double mainX = rect.X + rect.Width - rowSpace - mainControlWnd.Width;
                        int mainY = rect.Top + colSpace;

                        mainControlWnd.Left = mainX;
                        mainControlWnd.Top = mainY;

                        // main control change usedx
                        double tempX = mainX;
                        int tempY = mainY;
                        // For the right dock, usedW is the left edge of the last placed window,
                        // and each next window goes to its left.
                        int usedW = (int)(tempX);
                        foreach (var wnd in devicesManager.DeviceCache.Keys)
                        {
                            if (wnd.Equals(mainControlWnd)) continue; // Skip the main control window
                            wnd.ResizeSizeByArrange(arrangeHeight, primaryDpi);
                            ArrangeAlgorithmAuto(wnd, rect, lineDock, mainY, arrangeHeight, lineNum, rowSpace, colSpace, ref usedW, ref tempY, ref line);
                        }
                    }
                }
                else
                {
                    // Custom arrangement

                    // How many _lines are currently occupied
                    int curLineMum = 1;
                    // curLineMum counts the windows in the current row and starts at 1 for the
                    // main window. lineCount is the number of rows needed.
                    int lineCount = 1;

                    // Several rows are needed only when there are more devices than windows per
                    // row. For example, 5 devices at 2 per row give ceil(2.5) = 3 rows and a
                    // spacing budget of 10*(3+1) = 40 with the default spacing.
                    if (devicesManager.DeviceCache.Count > lineNum)
                    {
                        // If the device number exceeds the preset number of rows, scan the arrange window size from multiple
                        lineCount = (int)Math.Ceiling(((double)devicesManager.DeviceCache.Count) / lineNum);

                        // As in the automatic layout, the widest aspect ratios, one per window in
                        // a row, set the width limit.
                        var orderByDescendingS = devicesManager.DeviceCache.Keys.OrderByDescending(n => n.PicAspectRatio).Take(lineNum);
                        double ratioSum = 0;
                        int rightBarWidthSum = 0;
                        // Window spacing parameters
                        int tempWidthSpace = rowSpace * (lineCount + 1);

                        foreach (var wnd in orderByDescendingS)
                        {
                            ratioSum = ratioSum + wnd.PicAspectRatio;
                            // Vertical window width
                            if (wnd._rightBarPanel.IsVisible)
                            {
                                rightBarWidthSum = rightBarWidthSum + 40;
                            }
                        }

                        //Window Height Parameter
                        int arrangeHeightTemp = (int)((rect.Width - rightBarWidthSum - tempWidthSpace) / ratioSum + 40);
                        // Height limit per row: (screen height minus spacing) divided by the row
                        // count. The smaller of the two limits is kept below.
                        int arrangeHeight = (rect.Height - tempWidthSpace) / lineCount;

                        if (arrangeHeightTemp < arrangeHeight)
                        {
                            arrangeHeight = arrangeHeightTemp;
                        }

                        // Resize main control window
                        mainControlWnd.ResizeSizeByArrange(arrangeHeight, primaryDpi);

                        if (lineDock == 0)
                        {
                            int mainX = rect.Left + rowSpace;
                            int mainY = rect.Top + colSpace;

                            mainControlWnd.Left = mainX;
                            mainControlWnd.Top = mainY;

                            // main control change usedW
                            int tempX = mainX;
                            int tempY = mainY;
                            // Same left-dock start as the automatic layout, but rows also wrap
                            // after lineNum windows.
                            int usedW = tempX + (int)mainControlWnd.Width;
                            foreach (var wnd in devicesManager.DeviceCache.Keys)
                            {
                                if (wnd.Equals(mainControlWnd)) continue; // Skip the main control window

                                wnd.ResizeSizeByArrange(arrangeHeight, primaryDpi);

                                // Custom arrangement  algorithm algorithm, currnt line, left edge, top edge, row width, line height, current line is full  ----    lineNum 每一行显示最大窗口数< line最大行行数
                                ArrangeAlgorithmCustom(wnd, rect, lineDock, mainY, arrangeHeight, lineNum, rowSpace, colSpace, ref curLineMum, ref usedW, ref tempY, ref line);
                            }
                        }
                        else
                        {
                            // Right-dock start for the custom grid, mirroring the automatic right
                            // dock.
                            double mainX = rect.X + rect.Width - rowSpace - mainControlWnd.Width;
                            int mainY = rect.Top + colSpace;

                            mainControlWnd.Left = mainX;
                            mainControlWnd.Top = mainY;

                            // main control change usedx
                            double tempX = mainX;
                            int tempY = mainY;
                            int usedW = (int)(tempX);
                            foreach (var wnd in devicesManager.DeviceCache.Keys)
                            {
                                if (wnd.Equals(mainControlWnd)) continue; // Skip the main control window

                                wnd.ResizeSizeByArrange(arrangeHeight, primaryDpi);

                                // Custom arrangement  algorithm algorithm, currnt line, left edge, top edge, row width, line height, current line is full  ----    lineNum 每一行显示最大窗口数< line最大行行数
                                ArrangeAlgorithmCustom(wnd, rect, lineDock, mainY, arrangeHeight, lineNum, rowSpace, colSpace, ref curLineMum, ref usedW, ref tempY, ref line);
                            }
                        }

                    }
                    else
                    {
                        // All windows in one line

                        // Calculate the width of the device placement area except the reserved width (fixed width when the window is displayed vertically) and the interval area
                        double ratioSum = 0;
                        // Single-row case: all windows, including the main one, share the screen
                        // width, so every ratio and every visible right bar counts.
                        int rightBarWidthSum = 0;
                        // Window spacing parameters
                        int rightPadding = (devicesManager.DeviceCache.Count + 1) * rowSpace;

                        // Here the loop covers the whole cache, not only the widest ratios,
                        // because every window is in the one row.
                        foreach (var wnd in devicesManager.DeviceCache.Keys)
                        {
                            ratioSum = ratioSum + wnd.PicAspectRatio;

                            // Vertical window width
                            if (wnd._rightBarPanel.IsVisible)
                            {
                                rightBarWidthSum = rightBarWidthSum + 40;
                            }
                        }
                        // Window Height Parameter
                        int arrangeHeight = (int)((rect.Width - rightBarWidthSum - rightPadding) / ratioSum + 40);

                        // A row taller than the screen is clamped to the screen height minus twice
                        // colSpace. With 2 devices on 1920x1080, spacing 10 and ratios 0.5 each,
                        // the width gives (1920-30)/1.0+40 = 1930, which is clamped to 1080-20 =
                        // 1060.
                        if (arrangeHeight > rect.Height)
                        {
                            arrangeHeight = rect.Height - colSpace * 2;
                        }
                        // Resize main control window
                        mainControlWnd.ResizeSizeByArrange(arrangeHeight, primaryDpi);

                        // Centers the single row vertically. In the example above, (1080-1060)/2 =
                        // 10 pixels from the top.
                        int tempMore = (rect.Height - arrangeHeight) / 2;

                        if (lineDock == 0)
                        {

                            int mainX = rect.Left + rowSpace;
                            int mainY = tempMore;

                            mainControlWnd.Left = mainX;
                            mainControlWnd.Top = mainY;

                            // main control change usedW
                            int tempX = mainX;
                            int tempY = mainY;
                            int usedW = tempX + (int)mainControlWnd.Width;

                            foreach (var wnd in devicesManager.DeviceCache.Keys)
                            {
                                if (wnd.Equals(mainControlWnd)) continue; // Skip the main control window

                                wnd.ResizeSizeByArrange(arrangeHeight, primaryDpi);
                                // Windows are placed one after another to the right without any
                                // wrap check, since the row height was chosen to fit their widths.
                                wnd.Left = usedW + rowSpace;
                                wnd.Top = tempY;

                                usedW = usedW + (int)wnd.Width + rowSpace;
                            }
                        }
                        else
                        {
                            double mainX = rect.X + rect.Width - rowSpace - mainControlWnd.Width;
                            int mainY = tempMore;

                            mainControlWnd.Left = mainX;
                            mainControlWnd.Top = mainY;

                            // main control change usedx
                            double tempX = mainX;
                            int tempY = mainY;
                            int usedW = (int)(tempX);
                            foreach (var wnd in devicesManager.DeviceCache.Keys)
                            {
                                if (wnd.Equals(mainControlWnd)) continue; // Skip the main control window
                                wnd.ResizeSizeByArrange(arrangeHeight, primaryDpi);

                                // The right dock mirrors this, with each window placed to the left
                                // of the previous one and usedW moving to its new left edge.
                                double x = usedW - wnd.Width - rowSpace;
                                wnd.Left = x;
                                wnd.Top = tempY;
                                usedW = (int)x;
                            }
                        }
                    }
                }
            }
        }

        // Custom arrangement algorithm, currnt line, left edge, top edge, row width, line height, current line is full     ----    lineNum 每一行显示最大窗口数< line最大行行数
        private void ArrangeAlgorithmCustom(DevicesMainWindow devWnd, Rectangle rect, int lineDock, int startY, int arrangeHeight, int lineNum, int lineSpaceRow, int lineSpaceCol, ref int curLineMum, ref int usedW, ref int tempY, ref int line)
        {
            // Places one window in the custom grid, starting a new row when the current row
            // already has lineNum windows or the window would cross the edge of rect. After a wrap
            // it calls itself once with the reset row state, so the window is placed at the start
            // of the new row.
            if (lineDock == 0)
            {
                if (curLineMum < lineNum)
                {
                    // The window fits when its right edge plus spacing stays within rect.X +
                    // rect.Width.
                    if ((usedW + devWnd.Width + lineSpaceRow) <= (rect.X + rect.Width))
                    {
                        devWnd.Left = usedW + lineSpaceRow;
                        devWnd.Top = tempY;

                        usedW = usedW + (int)devWnd.Width + lineSpaceRow;
                        curLineMum++;
                    }
                    else
                    {
                        // Wrap for the left dock: the next row's top is startY + (row height +
                        // colSpace) * line. With startY 10, height 525 and colSpace 10, the second
                        // row starts at 545 and the third at 1080.
                        tempY = startY + (arrangeHeight + lineSpaceCol) * line;
                        usedW = rect.Left;
                        // curLineMum restarts at 0, and the recursive call places the window and
                        // raises it to 1. With lineNum 2, every row then holds 2 windows, just as
                        // the first row holds the main window plus one.
                        curLineMum = 0;
                        line++;
                        ArrangeAlgorithmCustom(devWnd, rect, lineDock, startY, arrangeHeight, lineNum, lineSpaceRow, lineSpaceCol, ref curLineMum, ref usedW, ref tempY, ref line);
                    }
                }
                else
                {
                    // The row already has lineNum windows, so the window moves down even if there
                    // is horizontal space left.
                    tempY = startY + (arrangeHeight + lineSpaceCol) * line;
                    usedW = rect.Left;
                    curLineMum = 0;
                    line++;
                    ArrangeAlgorithmCustom(devWnd, rect, lineDock, startY, arrangeHeight, lineNum, lineSpaceRow, lineSpaceCol, ref curLineMum, ref usedW, ref tempY, ref line);
                }
            }
            else
            {
                if (curLineMum < lineNum)
                {
                    // Right dock: the candidate left edge is the previous left edge minus this
                    // window's width and the spacing. It is accepted only if it stays at or right
                    // of rect.X.
                    double x = usedW - devWnd.Width - lineSpaceRow;

                    if (x >= rect.X)
                    {
                        devWnd.Left = x;
                        devWnd.Top = tempY;
                        usedW = ((int)x);
                        curLineMum++;
                    }
                    else
                    {
                        tempY = startY + (arrangeHeight + lineSpaceCol) * line;
                        // After a right-dock wrap, placement restarts from the right edge of rect.
                        usedW = rect.Left + rect.Width;
                        curLineMum = 0;
                        line++;
                        ArrangeAlgorithmCustom(devWnd, rect, lineDock, startY, arrangeHeight, lineNum, lineSpaceRow, lineSpaceCol, ref curLineMum, ref usedW, ref tempY, ref line);
                    }
                }
                else
                {
                    tempY = startY + (arrangeHeight + lineSpaceCol) * line;
                    usedW = rect.Left + rect.Width;
                    curLineMum = 0;
                    line++;
                    ArrangeAlgorithmCustom(devWnd, rect, lineDock, startY, arrangeHeight, lineNum, lineSpaceRow, lineSpaceCol, ref curLineMum, ref usedW, ref tempY, ref line);
                }
            }
        }

        // Auto arrangement algorithm
        private void ArrangeAlgorithmAuto(DevicesMainWindow devWnd, Rectangle rect, int lineDock, int startY, int arrangeHeight, int lineNum, int lineSpaceRow, int lineSpaceCol, ref int usedW, ref int tempY, ref int line)
        {
            // Places one window in the automatic grid. The only limit is horizontal space: a
            // window that would cross the edge starts a new row, and the method calls itself once
            // to place it there.
            if (lineDock == 0)
            {
                // With usedW 310, a 300-pixel window and spacing 10, 310+300+10 = 620 fits within
                // 1920. Its Left becomes 320 and usedW becomes 620.
                if ((usedW + devWnd.Width + lineSpaceRow) <= (rect.X + rect.Width))
                {
                    devWnd.Left = usedW + lineSpaceRow;
                    devWnd.Top = tempY;

                    usedW = usedW + (int)devWnd.Width + lineSpaceRow;
                }
                else
                {
                    // On wrap, usedW resets to rect.Left, so the first window of the new row lands
                    // at rect.Left plus rowSpace, and line advances for the next wrap.
                    tempY = startY + (arrangeHeight + lineSpaceCol) * line;
                    usedW = rect.Left;
                    line++;
                    ArrangeAlgorithmAuto(devWnd, rect, lineDock, startY, arrangeHeight, lineNum, lineSpaceRow, lineSpaceCol, ref usedW, ref tempY, ref line);
                }
            }
            else
            {
                // Mirror of the left-dock case, measured from the previous window's left edge.
                double x = usedW - devWnd.Width - lineSpaceRow;

                if (x >= rect.X)
                {
                    devWnd.Left = x;
                    devWnd.Top = tempY;
                    usedW = ((int)x);
                }
                else
                {
                    tempY = startY + (arrangeHeight + lineSpaceCol) * line;
                    // After a right-dock wrap, placement restarts at the right edge of rect.
                    usedW = rect.Left + rect.Width;
                    line++;
                    ArrangeAlgorithmAuto(devWnd, rect, lineDock, startY, arrangeHeight, lineNum, lineSpaceRow, lineSpaceCol, ref usedW, ref tempY, ref line);
                }
            }
        }

        #endregion

        #region Mouse and keyboard events for synchronizing operations

        /// <summary>
        /// Mouse click
        /// </summary>
        // Get the window position of the current device relative to the execution machine and calculate the position to be executed by the remote device.
        public void MouseClickSync(MouseSyncClickModel model)
        {
            // Nothing happens until the page manager, its list view model and the device list all
            // exist.
            if (ConnectPagesManager?.ConnectListPageViewModel?.DevListBoxData == null) return;
            var items = ConnectPagesManager?.ConnectListPageViewModel?.DevListBoxData;

            //This operation requires at least two devices
            if (items.Count > 1)
            {
                foreach (var i in items)
                {
                    if (i is DevView view)
                    {
                        //Render to main thread action
                        System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                          {
                              if (view.DataContext is DevViewModel devViewModel)
                              {
                                  //Synchronize switch on
                                  if (!devViewModel.DevSyncIsOpen) return;
                                  //Skip the device that performs the operation
                                  if (devViewModel.DevMainWnd.Equals(model.MainControlWnd)) return;
                                  //Device is disconnected
                                  if (!devViewModel.DevMainWnd.IsDeviceConnected()) return;
                                  //The execution logic for each device needs to be calculated by the display window of each device, and it is repeatedly delayed in the task, and there is no problem in a few milliseconds.
                                  //Avoid blocking the main thread
                                  ThreadPool.QueueUserWorkItem((state) =>
                                  {
                                      //Get the click position coordinates
                                      model.x = SwitchRealMobilePoint(model.x, model.rw, devViewModel.DevMainWnd.getGameControlMode().MobileWidth);
                                      model.y = SwitchRealMobilePoint(model.y, model.rh, devViewModel.DevMainWnd.getGameControlMode().MobileHeight);
                                  });
                              }
                          }));
                    }
                }
            }
        }

        /// <summary>
        /// Mouse wheel
        /// </summary>
        public void MouseWheelSync(MouseSyncWheelModel model)
        {
            // Replays a mouse-wheel event on every other synced device. The sender's point is
            // scaled from the sender's resolution to each receiver's resolution.
            if (ConnectPagesManager?.ConnectListPageViewModel?.DevListBoxData == null) return;
            var items = ConnectPagesManager?.ConnectListPageViewModel?.DevListBoxData;

            //This operation requires at least two devices
            if (items.Count > 1)
            {
                foreach (var i in items)
                {
                    if (i is DevView view)
                    {
                        //Render to main thread action
                        System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                          {
                              // The checks run on the UI thread because they read view and window
                              // state. return leaves only this device's lambda, so the loop goes
                              // on to the next device.
                              if (view.DataContext is DevViewModel devViewModel)
                              {
                                  //Synchronize switch on
                                  if (!devViewModel.DevSyncIsOpen) return;
                                  //Skip the device that performs the operation
                                  if (devViewModel.DevMainWnd.Equals(model.MainControlWnd)) return;
                                  //Device is disconnected
                                  if (!devViewModel.DevMainWnd.IsDeviceConnected()) return;
                                  //The execution logic for each device needs to be calculated by the display window of each device, and it is repeatedly delayed in the task, and there is no problem in a few milliseconds.
                                  //Avoid blocking the main thread
                                  ThreadPool.QueueUserWorkItem((state) =>
                                  {
                                      //Get the click position coordinates (each device scales the sender's point, not the last one's)
                                      var point = new EvlaZo.GameHotKey.Model.XYPoint(model.p.EventType,
                                          SwitchRealMobilePoint(model.p.X, model.rw, devViewModel.DevMainWnd.getGameControlMode().MobileWidth),
                                          SwitchRealMobilePoint(model.p.Y, model.rh, devViewModel.DevMainWnd.getGameControlMode().MobileHeight), model.p.Delay);
                                      //execution
                                      devViewModel.DevMainWnd.getGameControlMode().SendWheelPoint(model.e, point);
                                  });
                              }
                          }));
                    }
                }
            }
        }

        /// <summary>
        /// keyboard action
        /// </summary>
        // Get the window position of the current device relative to the execution machine and calculate the position to be executed by the remote device.
        internal void KeyboardSync(KeyboardSyncModel model)
        {
            // Replays a multi-touch frame on every other synced and connected device. It needs at
            // least two entries in the device list.
            if (ConnectPagesManager?.ConnectListPageViewModel?.DevListBoxData == null) return;
            var items = ConnectPagesManager?.ConnectListPageViewModel?.DevListBoxData;

            //This operation requires at least two devices
            if (items.Count > 1)
            {
                foreach (var i in items)
                {
                    if (i is DevView view)
                    {
                        //Render to main thread action
                        System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            if (view.DataContext is DevViewModel devViewModel)
                            {
                                //Synchronize switch on
                                if (!devViewModel.DevSyncIsOpen) return;
                                //Skip the device that performs the operation
                                if (devViewModel.DevMainWnd.Equals(model.MainControlWnd)) return;
                                //Device is disconnected
                                if (!devViewModel.DevMainWnd.IsDeviceConnected()) return;

                                //Avoid blocking the main thread
                                ThreadPool.QueueUserWorkItem((state) =>
                                {
                                    // Takes a new array of the first SendPosListLength entries, so
                                    // only the valid part of the send list is read on the pool
                                    // thread.
                                    int[] copyedList = model.SendPosList.Skip(0).Take(model.SendPosListLength).ToArray();

                                    //Analytical data
                                    for (int pos = 0; pos < copyedList.Length; pos += 4)
                                    {
                                        //touch id
                                        int id = copyedList[pos];
                                        //touch coordinates
                                        int x = copyedList[pos + 1];
                                        int y = copyedList[pos + 2];
                                        //Touch state
                                        int state_i = copyedList[pos + 3];

                                        //Get the click position coordinates
                                        int tempX = SwitchRealMobilePoint(x, model.rw, devViewModel.DevMainWnd.getGameControlMode().MobileWidth);
                                        int tempY = SwitchRealMobilePoint(y, model.rh, devViewModel.DevMainWnd.getGameControlMode().MobileHeight);

                                        //Touch state
                                        PointStateTypes pointStatus = PointStateTypes.Release;
                                        // State 2 is a press, 0 is a move, and 1 or any other
                                        // value is a release.
                                        switch (state_i)
                                        {
                                            case 2:
                                                pointStatus = PointStateTypes.Down;
                                                break;

                                            case 0:
                                                pointStatus = PointStateTypes.Move;
                                                break;

                                            case 1:
                                            default:
                                                pointStatus = PointStateTypes.Release;
                                                break;
                                        }
                                        //execution
                                        devViewModel.DevMainWnd.getGameControlMode().GamePointReceiver.StartReceiver($"{id}$Multiple", tempX, tempY, pointStatus);
                                    }
                                });
                            }
                        }));
                    }
                }
            }
        }

        /// <summary>
        /// Script binding
        /// </summary>
        // Get the window position of the current device relative to the execution machine and calculate the position to be executed by the remote device.
        internal void ScriptSync(ScriptSyncModel model)
        {
            if (devicesManager.DeviceCache != null && devicesManager.DeviceCache.Count > 1)
            {
                foreach (var wnd in devicesManager.DeviceCache.Keys)
                {
                    // Skip the execution point
                    if (wnd.Equals(model.MainControlWnd)) continue;
                    // Skip not connected devices
                    if (!wnd.IsDeviceConnected()) continue;

                    // Execute the script according to the preset parameters
                    string contenttemp = "";
                    while (model.count > 0)
                    {
                        if (!string.IsNullOrEmpty(model.file))
                        {
                            if (File.Exists(model.file))
                            {
                                contenttemp = FileOperate.ReadFile(model.file);
                            }
                        }

                        if (!string.IsNullOrEmpty(model.content))
                        {
                            contenttemp = model.content;
                        }

                        model.count--;
                    }
                }
            }
        }

        /// <summary>
        /// Scales a coordinate from the sender's resolution to the receiver's with integer
        /// division. For example, x 540 on a 1080-wide sender becomes 540*720/1080 = 360 on a
        /// 720-wide receiver.
        /// </summary>
        private int SwitchRealMobilePoint(int val, int oldR, int newR)
        {
            // If either resolution is 0 or negative, the value is returned unscaled.
            if (oldR > 0 && newR > 0)
            {
                try
                {
                    val = ((val * newR) / oldR);
                }
                catch (Exception)
                {
                    Log.SystemErr("", GetType().Name, "", "switchRealMobilePointX - exception. val=" + "{ " + val + " }" + ", oldR=" + "{ " + oldR + " }" + ", newR=" + "{ " + newR + " }");
                }
            }
            return val;
        }

        #endregion

        #region Setting: Keyboard and key mapping transparency adjustment operation

        /// <summary>
        /// Keyboard key mapping transparency adjustment operation
        /// </summary>
        public void Setting_GamekeysAlpha()
        {
            // Applies the key-map transparency change on each connected device window's own
            // dispatcher. Disconnected windows are skipped.
            if (devicesManager.DeviceCache != null && devicesManager.DeviceCache.Count > 0)
            {
                foreach (DevicesMainWindow item in devicesManager.DeviceCache.Keys)
                {
                    if (item.IsDeviceConnected())
                    {
                        item.Dispatcher.Invoke((Action)(() =>
                        {
                            (item.DataContext as DevicesMainWindowViewModel).KeyMapTransValueChanged();
                        }));
                    }
                }
            }
        }

        #endregion

        #region Setting: Key mouse auto-program enable operation

        /// <summary>
        /// Automatic sleep setting event handling
        /// </summary>
        public void Setting_AutoSleep(SettingSyncAutoSleepModel model)
        {
            if (devicesManager.DeviceCache != null && devicesManager.DeviceCache.Count > 0)
            {
                foreach (DevicesMainWindow item in devicesManager.DeviceCache.Keys)
                {
                    if (item.IsDeviceConnected())
                    {
                    }
                }
            }
        }

        #endregion

        #region Setting: Automatic turn off screen

        /// <summary>
        /// Turn off the screen automatically
        /// </summary>
        internal void Setting_AutoBrightnessReduction(SettingSyncAutoBrightnessReductionModel model)
        {
            if (devicesManager.DeviceCache != null && devicesManager.DeviceCache.Count > 0)
            {
                foreach (DevicesMainWindow item in devicesManager.DeviceCache.Keys)
                {
                    if (item.IsDeviceConnected())
                    {
                    }
                }
            }
        }

        #endregion

        #region Setting: breath light switch

        /// <summary>
        /// Breathing light switch
        /// </summary>
        internal void Setting_BreathScreen(SettingSyncBreathScreenModel model)
        {

            if (devicesManager.DeviceCache != null && devicesManager.DeviceCache.Count > 0)
            {
                foreach (DevicesMainWindow item in devicesManager.DeviceCache.Keys)
                {
                    if (item.IsDeviceConnected())
                    {
                    }
                }
            }
        }

        #endregion

        #region Setting: PC clipboard sync to mobile on PC

        /// <summary>
        ///PC clipboard sync
        /// </summary>
        internal void Setting_PasteClipboardToClient(SettingSyncPasteClipboardToClientModel model)
        {

            if (devicesManager.DeviceCache != null && devicesManager.DeviceCache.Count > 0)
            {
                foreach (DevicesMainWindow item in devicesManager.DeviceCache.Keys)
                {
                    // The clipboard switch is sent only to connected devices.
                    if (item.IsDeviceConnected())
                    {
                        item.ConnectControlManager.ChangeMobileClipboardEnable(model.flag ? SettingConstant.MOBILE_CLIPBOARD_SWITCH_ON : SettingConstant.MOBILE_CLIPBOARD_SWITCH_OFF);

                    }
                    // The setting is saved inside the loop, so it is stored only when at least one
                    // device window exists, and is written once per window with the same value.
                    GlobalSettingValue.getInstance().saveSettingValue(SettingConstant.READ_MOBILE_CLIPBOARD_STATUS, model.flag.ToString() ?? "");
                }
            }
        }

        #endregion

        #region Setting: Screen effects

        internal void Setting_ScreenEffect(SettingSyncScreenEffectModel model)
        {
            if (devicesManager.DeviceCache != null && devicesManager.DeviceCache.Count > 0)
            {
                foreach (DevicesMainWindow item in devicesManager.DeviceCache.Keys)
                {
                }
            }
        }

        #endregion

        #region set FPS

        public void Setting_ShowFps(int fps)
        {
            if (devicesManager.DeviceCache != null && devicesManager.DeviceCache.Count > 0)
            {
                foreach (DevicesMainWindow item in devicesManager.DeviceCache.Keys)
                {
                }
            }
        }

        #endregion

        #region Setting: Quick input panel toggle

        /// <summary>
        /// Quick input panel switch
        /// </summary>
        internal void Setting_SigmaInputMethod(SettingSyncSigmaInputMethodModel model)
        {

            if (devicesManager.DeviceCache != null && devicesManager.DeviceCache.Count > 0)
            {
                foreach (DevicesMainWindow item in devicesManager.DeviceCache.Keys)
                {
                    // The input-method switch goes to every window that has a control manager,
                    // whether or not its device is connected.
                    if (item.ConnectControlManager != null)
                    {
                        item.ConnectControlManager.ChangeMobileImeEnable(model.flag);
                    }
                }
            }
        }

        #endregion

        #region Setting: Toggle panel

        /// <summary>
        /// Toggle panel
        /// </summary>
        internal void Setting_OpenInputMethod(SettingSyncOpenInputMethodModel model)
        {

            if (devicesManager.DeviceCache != null && devicesManager.DeviceCache.Count > 0)
            {
                foreach (DevicesMainWindow item in devicesManager.DeviceCache.Keys)
                {
                    if (item.ConnectControlManager != null)
                    {
                        // Sends the jump-input-method command to every window that has a control
                        // manager.
                        item.ConnectControlManager.ChangeMobileJumpIme();
                    }
                }
            }
        }

        #endregion

        #region Setting: Select Language

        /// <summary>
        /// Select Language
        /// </summary>
        internal void Setting_Language(SettingSyncLanguageModel model)
        {
            if (devicesManager.DeviceCache != null && devicesManager.DeviceCache.Count > 0)
            {
                foreach (DevicesMainWindow item in devicesManager.DeviceCache.Keys)
                {
                    if (item != null)
                    {
                        item.Dispatcher.Invoke((Action)(() =>
                        {
                        }));
                    }
                }
            }
        }

        #endregion

        #region Global short-cut key

        /// <summary>
        /// async void: the caller in WndProc returns as soon as the work is handed to Task.Run. The
        /// whole switch runs on the thread pool, so each action waits _waitTime and then reaches
        /// the windows through their dispatchers.
        /// </summary>
        public async void CallBackShortCutKey(int key)
        {
            // Operate in the background using asynchronous task
            await Task.Run(async () =>
            {
                // The key is the hotkey id from WM_HOTKEY's wParam. Ids without a case do nothing.
                switch (key)
                {
                    #region Hot key operation
                    case 100:
                        //Wait for a while for the stratege to catch up
                        await Task.Delay(_waitTime);
                        //boss key
                        ShortCutBossKey();
                        break;

                    case 101:
                        //Wait for a while for the stratege to catch up
                        await Task.Delay(_waitTime);
                        // Mouse area lock switch
                        ShortCutLockMouseKey();
                        break;

                    case 108:
                        //Wait for a while for the stratege to catch up
                        await Task.Delay(_waitTime);
                        // One-key lock, unlock
                        ShortCutLockHotKey();
                        break;

                    case 102:
                        //Wait for a while for the stratege to catch up
                        await Task.Delay(_waitTime);
                        // One-click recovery
                        ShortCutRecoveryKey();
                        break;
                    #endregion

                    #region Simulation virtual key

                    // Return key
                    case 111:
                        //Wait for a while for the stratege to catch up
                        await Task.Delay(_waitTime);
                        // Return key
                        ShortCutBackKey();
                        break;

                    // Home key
                    case 112:
                        //Wait for a while for the stratege to catch up
                        await Task.Delay(_waitTime);
                        // Home key
                        ShortCutHomeKey();
                        break;

                    // Recent task key
                    case 113:
                        //Wait for a while for the stratege to catch up
                        await Task.Delay(_waitTime);
                        // Recent task key
                        ShortCutRecetTaskKey();
                        break;

                    // Enable mouse synchronization
                    case 115:
                        //Wait for a while for the stratege to catch up
                        await Task.Delay(_waitTime);
                        // Enable mouse synchronization
                        ShortCutMouseSyncKey();
                        break;
                    #endregion

                    #region Set shortcut operations

                    // Turn on quick input
                    case 103:
                        //Wait for a while for the stratege to catch up
                        await Task.Delay(_waitTime);
                        // Turn on quick input
                        ShortCutSigmaInputKey();
                        break;

                    // Screen pause
                    case 104:
                        //Wait for a while for the stratege to catch up
                        await Task.Delay(_waitTime);
                        // Screen pause
                        ShortCutScreenPauseKey();
                        break;

                    // Screenshot
                    case 105:
                        //Wait for a while for the stratege to catch up
                        await Task.Delay(_waitTime);
                        // Screenshot
                        ShortCutScreenShotKey();
                        break;

                    // Screen recording
                    case 106:
                        //Wait for a while for the stratege to catch up
                        await Task.Delay(_waitTime);
                        // Screen recording
                        ShortCutScreenRecordKey();
                        break;

                    // Turn on full screen
                    case 107:
                        //Wait for a while for the stratege to catch up
                        await Task.Delay(_waitTime);
                        // Turn on full screen
                        ShortCutScreenFullKey();
                        break;

                    // Enable mouse display
                    case 109:
                        //Wait for a while for the stratege to catch up
                        await Task.Delay(_waitTime);
                        // Enable mouse display
                        ShortCutScreenMouseKey();
                        break;

                    // Exit full screen
                    case 114:
                        //Wait for a while for the stratege to catch up
                        await Task.Delay(_waitTime);
                        // Exit full screen
                        ShortCutExitScreenFullKey();
                        break;

                    case 116:
                        //Wait for a while for the stratege to catch up
                        await Task.Delay(_waitTime);
                        break;

                    #endregion

                    case 117:
                        {
                            //Wait for a while for the stratege to catch up
                            await Task.Delay(_waitTime);
                            break;
                        }
                    case 118:
                        {
                            //Wait for a while for the stratege to catch up
                            await Task.Delay(_waitTime);
                            break;
                        }
                    case 119:
                        {
                            //Wait for a while for the stratege to catch up
                            await Task.Delay(_waitTime);
                            break;
                        }
                }
            });
        }

        #endregion

        #region Hot key operation

        // Boss key
        public void ShortCutBossKey()
        {
            // Boss key: every cached device window toggles on its own, so windows that were hidden
            // appear and visible ones hide.
            if (devicesManager.DeviceCache != null && devicesManager.DeviceCache.Count > 0)
            {
                foreach (var item in devicesManager.DeviceCache.Keys)
                {
                    item.Dispatcher.Invoke(() =>
                    {
                        if (item.IsVisible)
                        {
                            item.Hide();
                        }
                        else
                        {
                            item.Show();
                        }
                    });
                }
            }
        }

        /// <summary>
        /// Acts only on the active device window. Each window is checked on its own dispatcher, and
        /// isCancel stops the loop after the first window that handled the key. The shortcut
        /// methods below follow the same pattern.
        /// </summary>
        public void ShortCutLockMouseKey()
        {
            // Mouse area lock switch
            if (devicesManager.DeviceCache != null && devicesManager.DeviceCache.Count > 0)
            {
                // isCancel is set inside the synchronous Invoke, so the loop sees it on the next
                // iteration.
                bool isCancel = false;
                foreach (var item in devicesManager.DeviceCache.Keys)
                {
                    if (isCancel) break;

                    item.Dispatcher.Invoke(() =>
                    {
                        if (item.IsActive)
                        {
                            // This setting is only valid for the mouse display event switch
                            item.getGameControlMode().GameAimReceiver.StartReceiver(GameAimTypes.AIM_MOUSE_AREA_LOCK_SWITCH_LEVEL_1, false);
                            isCancel = true;
                        }
                    });
                }
            }
        }

        // One-key lock, unlock
        public void ShortCutLockHotKey()
        {
            // One-key lock, unlock
            if (devicesManager.DeviceCache != null && devicesManager.DeviceCache.Count > 0)
            {
                bool isCancel = false;
                foreach (var item in devicesManager.DeviceCache.Keys)
                {
                    if (isCancel) break;

                    item.Dispatcher.Invoke(() =>
                    {
                        // Windows in special mode ignore the lock hotkey.
                        if (item.IsActive && !item.IsSpecialMode())
                        {
                            item.HotkeyLock();
                            isCancel = true;
                        }
                    });
                }
            }
        }

        // One-click recovery
        public void ShortCutRecoveryKey()
        {
            if (devicesManager.DeviceCache != null && devicesManager.DeviceCache.Count > 0)
            {
                bool isCancel = false;
                foreach (var item in devicesManager.DeviceCache.Keys)
                {
                    if (isCancel) break;

                    item.Dispatcher.Invoke(() =>
                    {
                        if (item.IsActive)
                        {
                            // One-key recovery on the active device window's game control mode.
                            item.getGameControlMode().oneKeyRecovery();
                            isCancel = true;
                        }
                    });
                }
            }
        }

        // Back key
        public void ShortCutBackKey()
        {
            if (devicesManager.DeviceCache != null && devicesManager.DeviceCache.Count > 0)
            {
                bool isCancel = false;
                foreach (var item in devicesManager.DeviceCache.Keys)
                {
                    if (isCancel) break;

                    item.Dispatcher.Invoke(() =>
                    {
                        if (item.IsActive)
                        {
                            // The event binding is performed on the window that is activated.
                            item.ConnectControlManager?.SendKeyEvents(65307, 3);

                            isCancel = true;
                        }
                    });
                }
            }
        }

        // Home key
        public void ShortCutHomeKey()
        {
            if (devicesManager.DeviceCache != null && devicesManager.DeviceCache.Count > 0)
            {
                bool isCancel = false;
                foreach (var item in devicesManager.DeviceCache.Keys)
                {
                    if (isCancel) break;

                    item.Dispatcher.Invoke(() =>
                    {
                        if (item.IsActive)
                        {
                            // The event binding is performed on the window that is activated.
                            item.ConnectControlManager?.SendKeyEvents(65360, 3);

                            isCancel = true;
                        }
                    });
                }
            }
        }

        // Recent key
        public void ShortCutRecetTaskKey()
        {
            if (devicesManager.DeviceCache != null && devicesManager.DeviceCache.Count > 0)
            {
                bool isCancel = false;
                foreach (var item in devicesManager.DeviceCache.Keys)
                {
                    if (isCancel) break;

                    item.Dispatcher.Invoke(() =>
                    {
                        if (item.IsActive)
                        {
                            // The event binding is performed on the window that is activated.
                            item.ConnectControlManager?.SendKeyEvents(65440, 3);

                            isCancel = true;
                        }
                    });
                }
            }
        }

        public void ShortCutMouseSyncKey()
        {
            if (devicesManager.DeviceCache != null && devicesManager.DeviceCache.Count > 0)
            {
                bool isCancel = false;
                foreach (var item in devicesManager.DeviceCache.Keys)
                {
                    if (isCancel) break;

                    item.Dispatcher.Invoke(() =>
                    {
                        if (item.IsActive)
                        {
                            // The event binding is performed on the window that is activated.
                            item.DevicesMainWindowVM.StartTriggerMouseSync();

                            isCancel = true;
                        }
                    });
                }
            }
        }
        #endregion

        #region Set operation

        // Turn on quick input
        public void ShortCutSigmaInputKey()
        {
            if (devicesManager.DeviceCache != null && devicesManager.DeviceCache.Count > 0)
            {
                bool isCancel = false;
                foreach (var item in devicesManager.DeviceCache.Keys)
                {
                    if (isCancel) break;

                    item.Dispatcher.Invoke(() =>
                    {
                        // While the hotkey drag dialog is visible, return leaves the lambda
                        // without setting isCancel, so the loop moves on to the next window.
                        if (item.getGameHotKeyDragDlg() != null)
                        {
                            if (item.getGameHotKeyDragDlg().IsVisible)
                                return;
                        }

                        if (item.IsActive && !item.IsSpecialMode())
                        {
                            if (item.DevViewModel != null)
                            {
                                // Toggles the input switch, applies it through the settings
                                // controller and saves it under the device's config name. The
                                // search ends only when DevViewModel exists.
                                item.DevViewModel.MobileSettingsExModel.MobileSettingsModel.IsEnableInput =
                                    !item.DevViewModel.MobileSettingsExModel.MobileSettingsModel.IsEnableInput;

                                item.SettingsController?.ChangeMobileSigmaInput(true);

                                DevicesConfigHelper.Instance.SaveByAttribute(
                                    item.DevViewModel.MobileSettingsExModel?.DevConfigName,
                                    nameof(item.DevViewModel.MobileSettingsExModel.MobileSettingsModel.IsEnableInput),
                                    item.DevViewModel.MobileSettingsExModel.MobileSettingsModel.IsEnableInput);

                                isCancel = true;
                            }
                        }
                    });
                }
            }
        }

        // Screen pause
        public void ShortCutScreenPauseKey()
        {
            bool isCancel = false;
            if (devicesManager.DeviceCache != null && devicesManager.DeviceCache.Count > 0)
            {
                foreach (var item in devicesManager.DeviceCache.Keys)
                {
                    if (isCancel) break;

                    item.Dispatcher.Invoke(() =>
                    {
                        if (item.IsActive)
                        {
                            // Suspends or resumes the screen of the active device window through
                            // its suspend handler.
                            item.doSuspendHandler();

                            isCancel = true;
                        }
                    });
                }
            }
        }

        // Screenshot
        public void ShortCutScreenShotKey()
        {
            if (devicesManager.DeviceCache != null && devicesManager.DeviceCache.Count > 0)
            {
                bool isCancel = false;
                foreach (var item in devicesManager.DeviceCache.Keys)
                {
                    if (isCancel) break;

                    item.Dispatcher.Invoke(() =>
                    {
                        // Screenshots are taken only from an active window that is not in special
                        // mode.
                        if (item.IsActive && !item.IsSpecialMode())
                        {
                            ScreenShotUtil.doScreenShot(item);

                            isCancel = true;
                        }
                    });
                }
            }
        }

        // Screen recording
        public void ShortCutScreenRecordKey()
        {
            if (devicesManager.DeviceCache != null && devicesManager.DeviceCache.Count > 0)
            {
                bool isCancel = false;
                foreach (var item in devicesManager.DeviceCache.Keys)
                {
                    if (isCancel) break;

                    item.Dispatcher.Invoke(() =>
                    {
                        if (item.IsActive)
                        {
                            (item.DataContext as DevicesMainWindowViewModel).RecordScreenHandler();

                            // Screen recording is toggled through the active window's view model,
                            // which is cast from DataContext.
                            isCancel = true;
                        }
                    });
                }
            }
        }

        // Turn on full screen
        public void ShortCutScreenFullKey()
        {
            if (devicesManager.DeviceCache != null && devicesManager.DeviceCache.Count > 0)
            {
                bool isCancel = false;
                foreach (var item in devicesManager.DeviceCache.Keys)
                {
                    if (isCancel) break;

                    item.Dispatcher.Invoke(() =>
                    {
                        if (item.IsActive)
                        {
                            // Toggles full display on the active device window.
                            item.ChangeWindowFullDisplay(!item.IsFullDisplay);
                            isCancel = true;
                        }
                    });
                }
            }
        }

        // one key collapse and shrink
        public void ShortCutExitScreenFullKey()
        {
            if (devicesManager.DeviceCache != null && devicesManager.DeviceCache.Count > 0)
            {
                bool isCancel = false;
                foreach (var item in devicesManager.DeviceCache.Keys)
                {
                    if (isCancel) break;

                    item.Dispatcher.Invoke(() =>
                    {
                        if (item.IsActive)
                        {
                            // Exit prefers leaving full display. Otherwise, if all bars are shown,
                            // it hides them; a window with neither does nothing but still ends the
                            // search.
                            if (item.IsFullDisplay)
                            {
                                item.ChangeWindowFullDisplay(!item.IsFullDisplay);
                            }
                            else
                            {
                                if (item.IsShowAllBar)
                                {
                                    item.ControlMianWindowBarHideOrShow();
                                }
                            }

                            isCancel = true;
                        }
                    });
                }
            }
        }

        public void ShortCutScreenMouseKey()
        {
            if (devicesManager.DeviceCache != null && devicesManager.DeviceCache.Count > 0)
            {
                bool isCancel = false;
                foreach (var item in devicesManager.DeviceCache.Keys)
                {
                    if (isCancel) break;

                    item.Dispatcher.Invoke(() =>
                    {
                        // The mouse-display toggle applies only to an active window that is in
                        // special mode, the reverse of the quick-input toggle.
                        if (item.IsActive && item.IsSpecialMode())
                        {
                            var b = item.DevViewModel.MobileSettingsExModel.MobileSettingsModel.IsOpenMobileMouse;

                            if (item.DevViewModel != null)
                            {
                                // Flips the mobile mouse display, applies it through the settings
                                // controller and saves it under the device's config name.
                                item.DevViewModel.MobileSettingsExModel.MobileSettingsModel.IsOpenMobileMouse =
                                    !item.DevViewModel.MobileSettingsExModel.MobileSettingsModel.IsOpenMobileMouse;

                                item.SettingsController?.ChangeMobileMouseShow(true);

                                DevicesConfigHelper.Instance.SaveByAttribute(
                                    item.DevViewModel.MobileSettingsExModel?.DevConfigName,
                                    nameof(item.DevViewModel.MobileSettingsExModel.MobileSettingsModel.IsOpenMobileMouse),
                                    item.DevViewModel.MobileSettingsExModel.MobileSettingsModel.IsOpenMobileMouse);

                                isCancel = true;
                            }
                        }
                    });
                }
            }
        }
        #endregion



        /// <summary>
        /// Check if the package exists
        /// </summary>
        /// <param name="mainPtr"></param>
        /// <param name="packName"></param>
        public void CheckPackNullState(DevicesMainWindow mainPtr, string packName)
        {
            // Only empty package names count. With CheckPackMaxCount 3, the first three empty
            // calls raise the count to 3, the fourth shows the tip on the device window and raises
            // it to 4, and every later call returns here.
            if (CheckPackCount > CheckPackMaxCount) return;

            if (string.IsNullOrEmpty(packName))
            {
                if (CheckPackCount == CheckPackMaxCount)
                {
                    mainPtr.Dispatcher.Invoke(() =>
                    {
                        PackIsNullTipWnd packIsNullTipWnd = new PackIsNullTipWnd(mainPtr);

                        packIsNullTipWnd.ShowWnd();

                        Log.SystemInfo(mainPtr?.DevViewModel?.DevModel?.DevSerial, this.GetType().Name, "", "Show PackNull tip.");
                    });
                }
                CheckPackCount += 1;
            }
        }

        /// <summary>
        /// Member refresh switch
        /// </summary>
        /// <param name="isVip"></param>
        public void RefreshAllWndVipStatus(bool isVip)
        {
            // With device windows present, VIP users first get the device config reloaded from
            // file once, then every window's settings replaced from it; all users get
            // ReloadSettings on each window.
            if (devicesManager.DeviceCache != null && devicesManager.DeviceCache.Count > 0)
            {
                if (AppCenter.TGWebUserHandler.Instance.isVipOne())
                {
                    DevicesConfigHelper.Instance.LoadConfigFromFile();
                }

                foreach (var item in devicesManager.DeviceCache.Keys)
                {
                    if (item != null)
                    {
                        item.Dispatcher.Invoke(() =>
                        {
                            if (AppCenter.TGWebUserHandler.Instance.isVipOne())
                            {
                                // Each window receives a clone of the stored device entry, looked
                                // up by serial and IMEI.
                                item.DevViewModel.MobileSettingsExModel = (View.SettingView.Model.MobileSettingsExModel)DevicesConfigHelper.Instance.GetDevice(item?.DevViewModel?.DevModel?.DevSerial, item?.DevViewModel?.DevModel?.DevIMEI).Clone();
                            }

                            // Re-determine each setting attribute
                            item.SettingsController?.ReloadSettings();
                        });
                    }
                }
            }

            // The skin is re-evaluated on the application dispatcher even when no device windows
            // exist, so losing VIP status falls back to the default skin.
            System.Windows.Application.Current.Dispatcher.Invoke((Action)(() =>
            {
                InitShowSkin();
            }));
        }

        // Change the login avatar by login status
        public void ChangeUserLoginStatus(int status)
        {
            // Status 0 shows the logged-out icon, 1 the logged-in icon and 2 the VIP crown. 1 and
            // 2 also return to the temporary page and run the program-launch check. Other values
            // leave the icon empty, because it is cleared first.
            Dispatcher.Invoke(() =>
            {
                PART_User.Icon = null;

                switch (status)
                {
                    //Not logged in
                    case 0:
                        PART_User.Icon = ImageHelper.BitmapToBitmapImage(Properties.Resources.icon_unlogin);
                        break;
                    //Logged in
                    case 1:
                        PART_User.Icon = ImageHelper.BitmapToBitmapImage(Properties.Resources.icon_logined);
                        //After successful login, enter the temporary page function (after successful login, jump to the temporary page)
                        ConnectPagesManager.BackToTempPage();
                        //Logged in check for start of program operation
                        GamePopularStatisticsSingleton.Instance.LauchProgamCheck();
                        break;
                    //VIP
                    case 2:
                        PART_User.Icon = ImageHelper.BitmapToBitmapImage(Properties.Resources.icon_vip_crown);
                        //After successful login, enter the temporary page function (after successful login, jump to the temporary page)
                        ConnectPagesManager.BackToTempPage();
                        //Logged in check for start of program operation
                        GamePopularStatisticsSingleton.Instance.LauchProgamCheck();
                        break;
                }
            });
        }

        // Open the management window, by default open the device list page
        public void OpenConnectManagerWnd(PageTypes pageTypes)
        {
            // Centers, shows, restores and activates the window before switching to the requested
            // page.
            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            this.Show();
            if (this.WindowState == WindowState.Minimized)
            {
                this.WindowState = WindowState.Normal;
            }
            Activate();
            ConnectPagesManager.ChangePage(pageTypes);
        }

        private void PART_DragMove(object sender, MouseButtonEventArgs e)
        {
            // Lets the user move the borderless window by dragging its title area.
            this.DragMove();
        }

        // linkName Main Page
        private void Home_Click(object sender, RoutedEventArgs e)
        {
            // The navigation buttons below each switch the page manager to one page type.
            ConnectPagesManager.ChangePage(PageTypes.WebHome);
        }

        // Recharge purchase page
        private void Pay_Click(object sender, RoutedEventArgs e)
        {
            ConnectPagesManager.ChangePage(PageTypes.WebPay);
        }

        // Key message page
        private void HotKey_Click(object sender, RoutedEventArgs e)
        {
            ConnectPagesManager.ChangePage(PageTypes.WebHotKey);
        }

        // Device List page
        private void DevList_Click(object sender, RoutedEventArgs e)
        {
            ConnectPagesManager.ChangePage(PageTypes.DevList);
        }

        // Commonly used online customer service pages
        private void Support_Click(object sender, RoutedEventArgs e)
        {
            ConnectPagesManager.ChangePage(PageTypes.WebOnlineSuprot);
        }

        // Member login page frame
        private void PART_User_Click(object sender, RoutedEventArgs e)
        {
            var pageType = PageTypes.WebUser;

            ConnectPagesManager.ChangePage(pageType);
        }

        // Window minimization
        private void PART_MinSizeWnd(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }

        private void PART_MeumBtn_Click(object sender, RoutedEventArgs e)
        {
            // Opens the menu popup. Its entries close it again before acting.
            PART_PopupSetting.IsOpen = true;
        }
        private void PART_ChangeSkin_Click(object sender, RoutedEventArgs e)
        {
            PART_ChangeSkin_Popup.IsOpen = true;
        }

        // close window
        private void PART_CloseManagerWnd(object sender, RoutedEventArgs e)
        {
            // The close button uses the same close-mode choice as a system WM_CLOSE.
            ClosePopup();
        }

        // Win notification column
        private void PART_NotifyIcon_Click(object sender, RoutedEventArgs e)
        {
            // A click acts only while the icon blinks. The pending link is opened if set, and the
            // finally block clears it and stops the blink even if starting the process fails.
            if (PART_NotifyIcon.IsBlink)
            {
                try
                {
                    if (!string.IsNullOrEmpty(_popupUrl)) Process.Start(_popupUrl);
                }
                catch (Exception) { }
                finally
                {
                    _popupUrl = string.Empty;
                    PART_NotifyIcon.IsBlink = false;
                }
            }
        }

        // Double-click on the notification bar
        private void PART_NotifyIcon_MouseDoubleClick(object sender, RoutedEventArgs e)
        {
            // Double-clicking the tray icon restores, shows and activates this window.
            if (WindowState == WindowState.Minimized) WindowState = WindowState.Normal;
            if (!IsVisible) Show();
            this.Activate();
        }

        private void PART_NotifyIconBuy_Click(object sender, RoutedEventArgs e)
        {
            if (this.WindowState == WindowState.Minimized) this.WindowState = WindowState.Normal;
            if (!this.IsVisible) this.Show();
            Activate();
            // Brings this window forward and opens the payment page.
            ConnectPagesManager.ChangePage(PageTypes.WebPay);
        }

        private void PART_NotifyIconClose_Click(object sender, RoutedEventArgs e)
        {
            // The tray exit skips the close-mode choice and exits directly.
            IsCloseApp = true;
            Close();
        }

        // Window closing confirmation pop-up
        private void ClosePopup()
        {
            // Close method judgment
            switch (EvlaZo.Helper.GlobalConfigHelper.Instance.SettingsModel.CloseWndModeSelecet)
            {
                // default 隐藏管理
                case CloseWndTypes.DEFAULT:
                    // Default mode asks the user: OK exits the app, Cancel only hides the window.
                    PopupWindowBase pop = new PopupWindowBase(350, this,
                        CommonHelper.GetLanguageStr("tg.prompt"),
                        CommonHelper.GetLanguageStr("tg.app.btn.ok"),
                        CommonHelper.GetLanguageStr("tg.exit.choice.3"), new List<LinkMsg>()
                        {
                            new LinkMsg(){Type=LinkMsgType.Str,Message =CommonHelper.GetLanguageStr("tg.main.close.btn.set.message") }
                        },
                        PopupType.Normal, PopupButtonShowType.ShowOkAndCancel, CloseType.Close);
                    // OK marks the app as closing and runs the full Close path.
                    pop.OkEventHandler += (ss, ee) =>
                    {
                        IsCloseApp = true;
                        Close();

                    };
                    // Cancel hides the window. The app and the device windows keep running.
                    pop.CancelEventHandler += (ss, ee) =>
                    {
                        Hide();

                    };
                    pop.ShowCenterOfOwner(false);
                    break;
                // 全部关闭
                case CloseWndTypes.CLOSE_ALL:
                    // Close-all mode exits without asking.
                    IsCloseApp = true;
                    Close();
                    break;

                // 保持隐藏
                case CloseWndTypes.HIDE_IN:
                    // Hide mode keeps the app running in the tray.
                    this.Hide();
                    break;

                default:
                    break;
            }
        }

        // close window
        public new void Close()
        {
            // Every caller means to exit (the clear-cache restart too), so WndProc lets the close through.
            IsCloseApp = true;
            // The shutdown work runs on a thread-pool task, and every UI call is marshalled
            // through a dispatcher so the UI thread is never blocked by the wait below.
            Task.Factory.StartNew(async () =>
            {
                #region Forcibly remove the confirmation window to avoid occupying the shutdown process

                List<DevicesMainWindow> wndList = null;
                if (devicesManager != null && devicesManager.DeviceCache != null && devicesManager.DeviceCache.Keys.Count > 0)
                {
                    // A snapshot list is taken so the loop does not enumerate DeviceCache itself
                    // while device windows close.
                    wndList = devicesManager.DeviceCache.Keys.ToList();
                }

                if (wndList != null && wndList.Count > 0)
                {
                    foreach (var item in wndList)
                    {
                        //To the main thread synchronization operation
                        item.Dispatcher.Invoke(() =>
                        {
                            // Each device window shows its loading state, is flagged as a forced
                            // close and is closed on its own dispatcher.
                            item.DevViewModel.Loading();
                            item.IsCloseWnd = true;
                            item.Close();
                        });
                    }
                }

                this.Dispatcher.Invoke(() =>
                {
                    // The manager window is minimized and hidden, and the tray icon and settings
                    // manager are disposed before the final close.
                    this.WindowState = WindowState.Minimized;
                    this.Hide();
                    this.PART_NotifyIcon.Dispose();
                    this.SettingsManager?.Dispose();
                });

                #endregion

                // Gives the device windows one second to finish closing before the manager window
                // closes.
                await Task.Delay(1000);

                this.Dispatcher.Invoke(() =>
                {
                    // base.Close bypasses this new Close and raises Closing, whose handler runs
                    // ExitApp.
                    base.Close();
                });
            });
        }

        private void PART_Closing(object sender, CancelEventArgs e)
        {
            // The Closing arguments are never cancelled. ExitApp always ends the process.
            ExitApp();
        }

        private void ExitApp()
        {
            Log.UserInfo("", this.GetType().Name, "", "==============================================");
            Log.UserInfo("", this.GetType().Name, "", "===================Exit Start=================");
            Log.UserInfo("", this.GetType().Name, "", "==============================================");

            try
            {
                // If it is initiated from the control window, the ADB connection is restored.
                if (this.devicesManager.TCPIPCache != null && this.devicesManager.TCPIPCache.Count > 0)
                {
                    // Every device connected over TCP/IP is disconnected through the device
                    // manager API. A non-zero result is logged and the loop continues.
                    foreach (var serial in this.devicesManager.TCPIPCache.Keys)
                    {
                        if (devicesManager.deviceManagerAPI.DeviceManagerADBDisconnect(serial) != 0)
                        {
                            Log.SystemErr("", this.GetType().Name, "", "Exit tcpip mode disconnect failed..." + serial);
                        }
                    }
                }

                //Destroy webBrowser to prevent software from freezing after closing
                WebBrowserHelper.DisposedBrowser(AppCenterWebBrowser.Instance.GetWebBrowser());
                // Both embedded browsers are disposed before CefSharp is shut down further below.
                WebBrowserHelper.DisposedBrowser(ConnectHelp.Instance.GetWebBrowser());

                #region Multi - sync operation

                // The sync callers are stopped before browsers and resources are released.
                MouseSyncCall.StoptEvt();
                KeyboardSyncCall.StoptEvt();
                ScriptSyncCall.StoptEvt();
                #endregion

                WebBrowserHelper.CloseCefSharp();
                // Release initialization resource state design
                EnvInit.ClearResource();

                #region Popup windows

                PopupWndManager.Instance.Dispose();

                #endregion

                // For a restart, the app's own assembly is launched with the restart argument
                // before this process ends.
                if (IsRestart)
                {
                    Process appProcess = new Process();
                    appProcess.StartInfo.FileName = Application.ResourceAssembly.Location;
                    appProcess.StartInfo.Arguments = Constants.SOFTWARE_STATE_RESTART;
                    appProcess.Start();
                    Log.UserInfo("", this.GetType().Name, "", "Restart evlazo...");
                }

                // Popularity statistics are saved before the helper processes are killed.
                GamePopularStatisticsSingleton.Instance.DataSaving();
                // Kills the leftover CefSharp subprocesses.
                KillProcess();
            }
            catch (Exception ex)
            {
                Log.SystemErr("", this.GetType().Name, "", "Exit Error..." + ex.ToString());
            }
            finally
            {
                Log.UserInfo("", this.GetType().Name, "", "==============================================");
                Log.UserInfo("", this.GetType().Name, "", "===================Exit End===================");
                Log.UserInfo("", this.GetType().Name, "", "==============================================");

                // Runs even after an error in the try block, so exiting always ends the process.
                System.Diagnostics.Process.GetCurrentProcess().Kill();
                Environment.Exit(0);
            }
        }

        // Kill process operation
        private void KillProcess()
        {
            // Force-kills each listed image name with taskkill and logs the result. A failure for
            // one name is logged and the loop continues.
            List<string> processNames = new List<string>() { "CefSharp.BrowserSubprocess.exe" };
            foreach (var item in processNames)
            {
                try
                {
                    string result = SysCleaner.RunCmd("taskkill /im " + item + " /f ");
                    Log.SystemInfo("", this.GetType().Name, "", "Kill Process result {" + result + "}.");
                }
                catch (Exception ex)
                {
                    Log.SystemWarning("", this.GetType().Name, "", "Kill Process error. " + ex.ToString());
                }
            }
        }

        // advanced settings
        private void PART_Setting_Click(object sender, RoutedEventArgs e)
        {
            // Closes the menu popup before opening the advanced settings window.
            if (PART_PopupSetting.IsOpen)
                PART_PopupSetting.IsOpen = false;


            PopupWndManager.Instance.ShowConManagerSettingWnd(this);
        }

        // Change skin COLOR, built-in 3 kinds
        private void PART_SelectSkin_Click(object sender, RoutedEventArgs e)
        {
            if (PART_PopupSetting.IsOpen)
                PART_PopupSetting.IsOpen = false;

            if (PART_ChangeSkin_Popup.IsOpen)
                PART_ChangeSkin_Popup.IsOpen = false;


            // Skin changes are a VIP feature. Non-VIP users get the buy tip and the selection is
            // put back to the default skin.
            if (!AppCenter.TGWebUserHandler.Instance.isVipOne())
            {
                PopupWndManager.Instance.ShowBuyVipTip(this);

                //Restore the skin change to the original style

                SkinType skinType = GlobalData.Config.Skin;
                // Dark, White and LightGray re-check Default before applying it. Any other saved
                // skin only applies Default.
                switch (skinType)
                {
                    case SkinType.Dark:
                    case SkinType.White:
                    case SkinType.LightGray:
                        Default.IsChecked = true;
                        UpdateSkinCheckbox(Default);
                        break;
                    default:
                        UpdateSkinCheckbox(Default);
                        break;
                }
            }
            else
            {
                // VIP users get the clicked checkbox applied, when the event came from a CheckBox.
                if (e.Source is System.Windows.Controls.CheckBox)
                {
                    UpdateSkinCheckbox(e.Source as System.Windows.Controls.CheckBox);
                }
            }
        }

        // CheckBox Operating Method
        private void UpdateSkinCheckbox(System.Windows.Controls.CheckBox checkBox)
        {
            // Modify radio control operation
            UpdateUISkin(checkBox.Tag);
            // Undo other operations
            UnCheckOthers(checkBox.Tag);
        }

        private void UnCheckOthers(object checkTag)
        {
            System.Windows.Controls.CheckBox ck = null;

            // Scans both checkbox rows and unchecks every checked box whose Tag differs from the
            // selected one, restoring its accent border, so at most one skin stays selected.
            for (int i = 0; i < PART_RowOne.Children.Count; i++)
            {
                if (PART_RowOne.Children[i] is System.Windows.Controls.CheckBox)
                {
                    ck = PART_RowOne.Children[i] as System.Windows.Controls.CheckBox;
                    if (ck.IsChecked.Value)
                    {
                        if (!ck.Tag.Equals(checkTag))
                        {
                            ck.SetResourceReference(System.Windows.Controls.Control.BorderBrushProperty, "AccentBackgroundBrush");
                            ck.IsChecked = false;
                        }
                    }
                }
            }


            for (int i = 0; i < PART_RowTwo.Children.Count; i++)
            {
                if (PART_RowTwo.Children[i] is System.Windows.Controls.CheckBox)
                {
                    ck = PART_RowTwo.Children[i] as System.Windows.Controls.CheckBox;
                    if (ck.IsChecked.Value)
                    {
                        if (!ck.Tag.Equals(checkTag))
                        {
                            ck.SetResourceReference(System.Windows.Controls.Control.BorderBrushProperty, "AccentBackgroundBrush");
                            ck.IsChecked = false;
                        }
                    }
                }
            }
            ck = null;
        }

        private void UpdateUISkin(object tag)
        {
            // Does nothing when the tag already matches the current skin. Tags "Dark", "White" and
            // "LightGray" map to their skins, and any other tag maps to Default.
            if (!tag.ToString().Equals(GlobalData.Config.Skin.ToString()))
            {
                SkinType skinType = SkinType.Default;
                switch (tag.ToString())
                {
                    case "Dark":
                        skinType = SkinType.Dark;
                        break;
                    case "White":
                        skinType = SkinType.White;
                        break;
                    case "LightGray":
                        skinType = SkinType.LightGray;
                        break;
                    default:
                        break;
                }
                //singleton
                LangAndSkinHelper.ChangeSkin(skinType);
            }
        }
        public void InitShowSkin()
        {
            // Non-VIP users, or a missing user handler, always get the Default checkbox and
            // default skin resources, whatever skin is saved. VIP users get the checkbox for their
            // saved skin.
            System.Windows.Controls.CheckBox ck = Default;

            var skinType = SkinType.Default;

            if (AppCenter.TGWebUserHandler.Instance != null && AppCenter.TGWebUserHandler.Instance.isVipOne())
            {
                skinType = GlobalData.Config.Skin;
                switch (skinType)
                {
                    case SkinType.Dark:
                        ck = Dark;
                        break;
                    case SkinType.LightGray:
                        ck = LightGray;
                        break;
                    case SkinType.White:
                        ck = White;
                        break;
                    default:
                        break;
                }
            }

            // Checks the chosen box, clears the others and loads the matching skin resources.
            if (ck != null)
            {
                ck.IsChecked = true;
                UnCheckOthers(ck.Tag);
                LangAndSkinHelper.ControlSkinResources(skinType);
            }
        }

        // Update exe
        private void PART_UpDate_Click(object sender, RoutedEventArgs e)
        {
            if (PART_PopupSetting.IsOpen)
                PART_PopupSetting.IsOpen = false;
            // The update checker runs on a background thread so its process wait does not block
            // the UI.
            Thread updateThread = new Thread(new ThreadStart(() =>
            {
                //Start the update checker, return value updated 1, return value not updated 9
                string checkUpdatePath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\ValbeTec\EvlaZo\bin\SigmaCheckUpdate.exe";
                Log.UserInfo("", this.GetType().Name, "", "Path==>" + checkUpdatePath);
                // Launches the checker with the product info file, the product id and the current
                // directory, and logs the process return value.
                int retureVaule = EnvInit.ProcessInfoReturnValue("\"" + checkUpdatePath + "\"" + " -i resource\\product_info_tg.txt -p " + Constants.PRODUCT_ID + " -u -a " + "\"" + Environment.CurrentDirectory + "\"");
                string content = "\"" + checkUpdatePath + "\"" + " -i resource\\product_info_tg.txt -p " + Constants.PRODUCT_ID + " -u -a " + "\"" + Environment.CurrentDirectory + "\"";
                Log.UserDebug("", this.GetType().Name, "", content);
                Log.UserInfo("", this.GetType().Name, "", "From_Control execute process. retureVaule " + retureVaule);
            }));
            updateThread.IsBackground = true;
            updateThread.Start();
        }

        // help
        private void PART_CheckHelp_Click(object sender, RoutedEventArgs e)
        {
            if (PART_PopupSetting.IsOpen)
                PART_PopupSetting.IsOpen = false;
            try
            {
                // Opens the help document for the international or the domestic build. Failures to
                // start it are ignored.
                if (Constants.International)
                {
                    Process.Start("https://docs.qq.com/doc/DWUJRdEFrTkREWnBL");
                }
                else
                {
                    Process.Start("https://docs.qq.com/doc/DVXVTQmt4eHJpVG5s");
                }
            }
            catch (Exception) { }
        }

        // about us
        private void PART_About_Click(object sender, RoutedEventArgs e)
        {
            if (PART_PopupSetting.IsOpen)
                PART_PopupSetting.IsOpen = false;

            // Shows the about view in a custom-content popup with only a close button.
            ConnectManagerMenuAboutView about = new ConnectManagerMenuAboutView();
            EvlaZo.Windows.PopupWindowBase pop = new EvlaZo.Windows.PopupWindowBase(600, this,
                CommonHelper.GetLanguageStr("tg.about"),
                CommonHelper.GetLanguageStr("tg.app.btn.ok"),
                CommonHelper.GetLanguageStr("tg.app.btn.cancel")
                , about, PopupType.CustomContent, PopupButtonShowType.ShowClose, CloseType.Close);
            pop.ShowCenterOfOwner(false);
        }

        // Feedback and suggestions
        private void PART_FeedBack_Click(object sender, RoutedEventArgs e)
        {
            if (PART_PopupSetting.IsOpen)
                PART_PopupSetting.IsOpen = false;
            try
            {
                // Opens the feedback page. Failures to start it are ignored.
                Process.Start(HttpClientUrl.PAGE_URL_SET_FEEDBACK);
            }
            catch (Exception) { }
        }

        // Services Directory
        private void PART_Suppost_Click(object sender, RoutedEventArgs e)
        {
            if (PART_PopupSetting.IsOpen)
                PART_PopupSetting.IsOpen = false;
            try
            {
                // Opens the customer service page. Failures to start it are ignored.
                Process.Start("http://www.product-site-cn.example/csr");
            }
            catch (Exception) { }
        }

        // User Guide
        private void PART_UserGuid_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Opens the user guide for the international or the domestic build. Unlike the
                // menu entries, this handler does not close the menu popup first.
                if (Constants.International)
                {
                    Process.Start("https://www.vendor-site.example/en/evlazo/guide/");
                }
                else
                {
                    Process.Start("https://www.vendor-site-cn.example/evlazo/guide/");
                }
            }
            catch (Exception) { }
        }

        private void PART_IconClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                // Opens the official website in the current language's variant and marks the click
                // handled so it does not also start a window drag.
                System.Diagnostics.Process.Start(string.Format(AppCenterConstant.OFFICIAL_WEBSITE, Common.LanguageUtil.getLangFlagForOfficialWeb()));
                e.Handled = true;
            }
            catch (Exception) { }
        }
    }
}
