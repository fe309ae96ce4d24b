/*
 * Shows a diagnostics window that collects display, device, connection and path details from the
 * owner main window and its current connection, and lets the user copy them, scan USB devices,
 * change the log level and open or zip the log folder. DiagnosisShowDialog shows the window and
 * runs usbscan.exe through RunCMDCommand, while RefreshTextValueAndShow fills the value labels
 * from a Connection on the dispatcher. CopyInfoBtn_Click reads those labels back with the last
 * scan output kept in _usbScanInfo, draws the text with TextToBitmap and puts the image on the
 * clipboard. Slow work runs on background threads and returns to the UI through the Dispatcher,
 * and a shared five-second timer closes the copy tips after the info tip opens.
 */
using HandyControl.Tools.Extension;
using Newtonsoft.Json;
using OpenCvSharp;
using System;
using System.Diagnostics;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net.WebSockets;
using System.Runtime.Caching;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices.ComTypes;
using System.Runtime.Remoting.Contexts;
using System.Runtime.Remoting.Messaging;
using System.Security.Cryptography;
using System.Security.Policy;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using EvlaZo.BaseWindow;
using EvlaZo.Common;
using EvlaZo.ConnectionLogic;
using EvlaZo.Helper;
using EvlaZo.PublicComponents;
using EvlaZo.Setting;

namespace EvlaZo.Dialog.Prompt
{
    /// <summary>
    /// DialogForDiagnosis.xaml 的交互逻辑
    /// </summary>
    public partial class DialogForDiagnosis : SimpleBaseWindow
    {
        /// <summary>
        /// Owner main window. It supplies the GPU type, AVC support, device manager, connection
        /// state and the device serial used in error logs, and it becomes this window's Owner in
        /// SetOwner.
        /// </summary>
        private DevicesMainWindow m_from = null;
        /// <summary>
        /// Static, so one timer serves every instance of this dialog. The constructor sets its
        /// interval to 5 seconds, CopyInfoSuccessTip_Opened starts it, and timeCycle stops it after
        /// one tick.
        /// </summary>
        static DispatcherTimer popupTimer = new DispatcherTimer();
       
        /// <summary>
        /// Codes matched against the connection's deviceInfo fields in RefreshTextValueAndShow to
        /// choose each label's text. The capture, decoding, render, connect-mode and GOP values are
        /// the ones read in this class.
        /// </summary>
        public const int SCREEN_CAPTURE_MODE_HARDWARE = (6);
        public const int SCREEN_CAPTURE_MODE_SOFTWARE = (5);
        public const int DECODING_MODE_HARDWARE = (1);
        public const int DECODING_MODE_SOFTWARE = (0);
        public const int RENDER_MODE_GDI = (8);
        public const int RENDER_MODE_DIRECTX = (9);
        public const int SET_DEV_QUALITY_HIGH3 = (32);  // 32=极高（3） 
        public const int SET_DEV_QUALITY_HIGH2 = (16);  // 16=极高（2） 
        public const int SET_DEV_QUALITY_HIGH1 = (8);   // 8=极高（1） 
        public const int PICTURE_QUALITY_SUPERHD = (254); // 254（极高）
        public const int PICTURE_QUALITY_HD = (0);        // 0（高清）
        public const int PICTURE_QUALITY_NORMOL = (2);     // 2（普通）
        public const int PICTURE_QUALITY_FAST = (4);     // 4（流畅）
        public const int CURRENT_CONNECT_MODE_USB = 1;
        public const int CURRENT_CONNECT_MODE_WIFI = 0;
        public const int CURRENT_CONNECT_MODE_CAST = 2; // 设备的投屏设置 -- 本地的连接设备为WIFI
        public const int CURRENT_CONNECT_MODE_USB_SHARE = 3; // 设备的投屏设置 -- 本地的连接设备为USB
        public const int CURRENT_SCREEN_MODE_NATIVE = 0;
        public const int CURRENT_SCREEN_MODE_PROJECTION_AVC = 1;
        public const int CURRENT_SCREEN_MODE_PROJECTION_JPEG = 3;
        private const int ENCODE_MODE_HA1 = 6;
        private const int ENCODE_MODE_HA2 = 5;
        public const int DISPLAY_DYNAMIC_QUALITY_GOP_30 = (30);
        public const int DISPLAY_DYNAMIC_QUALITY_GOP_45 = (45);
        public const int DISPLAY_DYNAMIC_QUALITY_GOP_60 = (60);
        public const int DISPLAY_DYNAMIC_QUALITY_GOP_75 = (75);

        /// <summary>
        /// Passes the owner to the base window, then keeps it for later lookups. The window stays
        /// out of the taskbar, and the timer handler is wired here so that timeCycle runs on each
        /// tick.
        /// </summary>
        public DialogForDiagnosis(DevicesMainWindow from):base(from)
        {
            this.m_from = from;

            InitializeComponent();

            this.ShowInTaskbar = false;
            popupTimer.Tick += new EventHandler(timeCycle);
            popupTimer.Interval = new TimeSpan(0, 0, 0, 5);
        }

        /// <summary>
        /// Output of the last usbscan.exe run. It is written by DiagnosisShowDialog and by the scan
        /// button's worker thread, and it is read on the UI thread for the scan text box and for
        /// the copied image.
        /// </summary>
        private string _usbScanInfo = string.Empty;

        /// <summary>
        /// 显示对话框
        /// </summary>
        public void DiagnosisShowDialog()
        {
            // The checkbox starts from the User-scope LOG_LEVEL variable, which the checkbox click
            // handler also writes. It is ticked only when the parsed value is Debug or higher. An
            // unset or empty variable leaves it unticked, and ParseInt is given 0 as its fallback.
            string levelVal = Environment.GetEnvironmentVariable("LOG_LEVEL", EnvironmentVariableTarget.User);
            bool isCheck = false;
            
            if (!String.IsNullOrEmpty(levelVal)) {
                int LOG_LEVEL = StringHelper.ParseInt(levelVal, 0);
                if (LOG_LEVEL >= (int)LogLevel.Debug)
                {
                    isCheck = true;
                }
            }
            // Centering, owner setup and Show are queued on the dispatcher. If this method is
            // called on the UI thread, they run only after it returns, which means after the
            // synchronous scan below has finished.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                Constants.doDialogCenterToScreen(m_from, this);
                dia_diagnosis_delay_check_value_checkbox.IsChecked = isCheck;
                SetOwner();
                this.Show();
            }));

            // The scan runs on the calling thread and blocks it until cmd.exe exits. The label
            // update after it is queued again because _usbScanText belongs to the UI thread.
            string exeFullPath = System.Windows.Forms.Application.StartupPath + "\\usbscan.exe\\";
            if (!File.Exists(exeFullPath))
            {
                RunCMDCommand(System.Windows.Forms.Application.StartupPath, "usbscan.exe", out _usbScanInfo);
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    _usbScanText.Text = _usbScanInfo;
                }));
            }
        }

        /// <summary>
        /// Picks the z-order before showing. While the game hotkey window is visible, this window
        /// is not topmost so it does not cover that window. Otherwise it is topmost only while a
        /// device is connected. In both cases the main window is the owner.
        /// </summary>
        private void SetOwner()
        {
            if (m_from.getGameHotKeyShowWnd() is ControlAndKeyShowWindow && m_from.getGameHotKeyShowWnd().IsVisible)
            {
                this.Topmost = false;
                Owner = m_from;
            }
            else
            {
                if (m_from.IsDeviceConnected())
                {
                    this.Topmost = true;
                }
                else
                {
                    this.Topmost = false;
                }
                Owner = m_from;
            }
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
        }

        /// <summary>
        /// Hides instead of closing, so the same instance and its label text can be shown again.
        /// The call is queued, so any thread may call this method.
        /// </summary>
        public void DiagnosisHide()
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.Hide();
            }));
        }

        /// <summary>
        /// Fills the labels on the dispatcher and does not show the window itself. With a null
        /// connection, the device-specific values are blanked, and the AVC row titles are blanked
        /// too so that CopyInfoBtn_Click leaves those rows out. The GPU, ADB path, version, IE
        /// version, working directory and log path are set in both cases.
        /// </summary>
        public void RefreshTextValueAndShow(ConnectionLogic.Connection framConnectionDeviceInfo)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (m_from != null)
                {
                    // 显卡类型
                    dia_diagnosis_graphics_type_value_lable.Text = m_from.GPU_TYPE;
                    dia_diagnosis_adb_value_lable.Text = m_from.GetDeviceManagerObj().GetADBPath();
                    dia_diagnosis_version_value_lable.Text = AppCenterConstant.GetSoftwareVersion();
                    // 显卡信息

                    if (m_from.SupportAVC) {
                        dia_diagnosis_avc_hardware_decoding_value_lable.Text = CommonHelper.GetLanguageStr("tg.setting.diagnosisi.dialog.video.card.supoort");
                    }
                    else
                    {
                        dia_diagnosis_avc_hardware_decoding_value_lable.Text = CommonHelper.GetLanguageStr("tg.setting.diagnosisi.dialog.video.card.no.supoort");
                    }

                    if (framConnectionDeviceInfo != null)
                    {
                        if (m_from.SupportAVC)
                        {
                            dia_diagnosis_avc_hardware_decoding_value_lable.Text = CommonHelper.GetLanguageStr("tg.setting.diagnosisi.dialog.video.card.supoort");
                        }
                        else
                        {
                            dia_diagnosis_avc_hardware_decoding_value_lable.Text = CommonHelper.GetLanguageStr("tg.setting.diagnosisi.dialog.video.card.no.supoort");
                        }
                        // 手机标识
                        dia_diagnosis_mobile_type_value_lable.Text = framConnectionDeviceInfo.deviceInfo.Model;
                        // 手机快加速编码
                        if (m_from.SupportAVC)
                        {
                            dia_diagnosis_avc_hardware_coding_value_lable.Text = CommonHelper.GetLanguageStr("tg.setting.diagnosisi.dialog.video.card.supoort");
                        }
                        else
                        {
                            dia_diagnosis_avc_hardware_coding_value_lable.Text = CommonHelper.GetLanguageStr("tg.setting.diagnosisi.dialog.video.card.no.supoort");
                        }
                        // 手机类别
                        dia_diagnosis_mobile_name_value_lable.Text = framConnectionDeviceInfo.GetDevName();
                        // 投屏模式
                        if (framConnectionDeviceInfo.deviceInfo.CastMode == 0)
                        {
                            dia_diagnosis_screen_mode_value_lable.Text = CommonHelper.GetLanguageStr("tg.setting.device.setting.cast.native");
                        }
                        else if (framConnectionDeviceInfo.deviceInfo.CastMode == 1)
                        {
                            dia_diagnosis_screen_mode_value_lable.Text = CommonHelper.GetLanguageStr("tg.setting.device.setting.cast.projection");
                        }
                        else if (framConnectionDeviceInfo.deviceInfo.CastMode == 3)
                        {
                            dia_diagnosis_screen_mode_value_lable.Text = CommonHelper.GetLanguageStr("tg.setting.device.setting.cast.projection");
                        }
                        // 运动质量
                        if (framConnectionDeviceInfo.deviceInfo.DynamicPictureQuality == DISPLAY_DYNAMIC_QUALITY_GOP_30)
                        {
                            dia_diagnosis_sports_quality_value_lable.Text = "1";
                        }
                        else if (framConnectionDeviceInfo.deviceInfo.DynamicPictureQuality == DISPLAY_DYNAMIC_QUALITY_GOP_45)
                        {
                            dia_diagnosis_sports_quality_value_lable.Text = "2";
                        }
                        else if (framConnectionDeviceInfo.deviceInfo.DynamicPictureQuality == DISPLAY_DYNAMIC_QUALITY_GOP_60)
                        {
                            dia_diagnosis_sports_quality_value_lable.Text = "3";
                        }
                        else if (framConnectionDeviceInfo.deviceInfo.DynamicPictureQuality == DISPLAY_DYNAMIC_QUALITY_GOP_75)
                        {
                            dia_diagnosis_sports_quality_value_lable.Text = "4";
                        }

                        // 截图模式
                        if (framConnectionDeviceInfo.deviceInfo.ScreenCaptureMode == SCREEN_CAPTURE_MODE_HARDWARE)
                        {
                            dia_diagnosis_capture_mode_value_lable.Text = CommonHelper.GetLanguageStr("tg.setting.device.setting.screenshot.one");
                        }
                        else if (framConnectionDeviceInfo.deviceInfo.ScreenCaptureMode == SCREEN_CAPTURE_MODE_SOFTWARE)
                        {
                            dia_diagnosis_capture_mode_value_lable.Text = CommonHelper.GetLanguageStr("tg.setting.device.setting.screenshot.two");
                        }

                        // 编码方式
                        if ((framConnectionDeviceInfo.deviceInfo.CastMode == 0) || (framConnectionDeviceInfo.deviceInfo.CastMode == 1))
                        {
                            dia_diagnosis_coding_mode_value_lable.Text = CommonHelper.GetLanguageStr("tg.setting.device.setting.code.two");
                        }
                        else if (framConnectionDeviceInfo.deviceInfo.CastMode == 3)
                        {
                            dia_diagnosis_coding_mode_value_lable.Text = CommonHelper.GetLanguageStr("tg.setting.device.setting.code.four");
                        }

                        // 解码方式
                        if (framConnectionDeviceInfo.deviceInfo.DecodingMode == DECODING_MODE_HARDWARE)
                        {
                            dia_diagnosis_decoding_mode_value_lable.Text = CommonHelper.GetLanguageStr("tg.mainframe.graphics.mode.decode.hardware");
                        }
                        else if (framConnectionDeviceInfo.deviceInfo.DecodingMode == DECODING_MODE_SOFTWARE)
                        {
                            dia_diagnosis_decoding_mode_value_lable.Text = CommonHelper.GetLanguageStr("tg.mainframe.graphics.mode.decode.software");
                        }

                        // 渲染模式
                        if (framConnectionDeviceInfo.deviceInfo.RenderMode == RENDER_MODE_GDI)
                        {
                            dia_diagnosis_rendering_mode_value_lable.Text = CommonHelper.GetLanguageStr("tg.mainframe.graphics.mode.render.gdi");
                        }
                        else if (framConnectionDeviceInfo.deviceInfo.RenderMode == RENDER_MODE_DIRECTX)
                        {
                            dia_diagnosis_rendering_mode_value_lable.Text = CommonHelper.GetLanguageStr("tg.mainframe.graphics.mode.render.directx");
                        }

                        // 设置分辨率
                        dia_diagnosis_resolution_value_lable.Text = framConnectionDeviceInfo.deviceInfo.Resolution.ToString();
                        // 模拟触屏
                        dia_diagnosis_simulated_click_value_lable.Text = framConnectionDeviceInfo.deviceInfo.SupportMultiTouch.ToString();

                        //投屏方式
                        if (framConnectionDeviceInfo.deviceInfo.CurrentConnectMode == CURRENT_CONNECT_MODE_USB)
                        {
                            dia_diagnosis_connect_mode_value_lable.Text = CommonHelper.GetLanguageStr("tg.set.dan.panle.auto.usb");
                        }
                        else if (framConnectionDeviceInfo.deviceInfo.CurrentConnectMode == CURRENT_CONNECT_MODE_WIFI)
                        {
                            dia_diagnosis_connect_mode_value_lable.Text = CommonHelper.GetLanguageStr("tg.set.dan.panle.auto.wifi");
                        }
                        else if (framConnectionDeviceInfo.deviceInfo.CurrentConnectMode == CURRENT_CONNECT_MODE_USB_SHARE ||
                            framConnectionDeviceInfo.deviceInfo.CurrentConnectMode == CURRENT_CONNECT_MODE_CAST)
                        {
                            dia_diagnosis_connect_mode_value_lable.Text = CommonHelper.GetLanguageStr("tg.set.dan.panle.auto.fast");
                        }
                    }
                    else
                    {
                        dia_diagnosis_avc_hardware_decoding_lable.Text = "";
                        dia_diagnosis_avc_hardware_decoding_value_lable.Text = "";
                        // 手机标识
                        dia_diagnosis_mobile_type_value_lable.Text = "";
                        dia_diagnosis_avc_hardware_coding_lable.Text = "";
                        dia_diagnosis_avc_hardware_coding_value_lable.Text = "";
                        // 手机类别
                        dia_diagnosis_mobile_name_value_lable.Text = "";
                        // 投屏模式
                        dia_diagnosis_screen_mode_value_lable.Text = "";
                        // 运动质量
                        dia_diagnosis_sports_quality_value_lable.Text = "";
                        // 截图模式
                        dia_diagnosis_capture_mode_value_lable.Text = "";

                        // 编码方式
                        dia_diagnosis_coding_mode_value_lable.Text = "";
                        // 解码方式
                        dia_diagnosis_decoding_mode_value_lable.Text = "";
                        // 渲染模式
                        dia_diagnosis_rendering_mode_value_lable.Text = "";
                        // 运行帧数
                        dia_diagnosis_fps_value_lable.Text = "";
                        // 传输码率
                        dia_diagnosis_bit_value_lable.Text = "";
                        // 设置分辨率
                        dia_diagnosis_resolution_value_lable.Text = "";
                        // 模拟触屏
                        dia_diagnosis_simulated_click_value_lable.Text = "";

                        //投屏方式
                        dia_diagnosis_connect_mode_value_lable.Text = "";
                    }

                    // Ie 版本
                    dia_diagnosis_ie_version.Text = IEVersionHelper.getIEVersion();
                    // 软件路径
                    dia_diagnosis_software_path.Text = System.IO.Directory.GetCurrentDirectory();
                    // log日志路径
                    dia_diagnosis_log_path.Text = Constants.TG_LOG_PATH;
                    // The path can be longer than the label, so the tooltip repeats it in full.
                    dia_diagnosis_log_path.ToolTip = dia_diagnosis_log_path.Text;
                }
            }));
        }

        /// <summary>
        /// 隐藏
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CloseBtn_Click_Hide(object sender, RoutedEventArgs e)
        {
            // Uses the queued hide, so the click returns before the window disappears.
            DiagnosisHide();
        }

        /// <summary>
        /// 复制文本
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CopyInfoBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Builds one "title: value" line per row from the visible labels, so the copy
                // matches exactly what is on screen. The AVC rows are added only when their titles
                // are non-empty, because a refresh with no connection blanks those titles.
                string diagnosisInfo = "";
                diagnosisInfo += dia_diagnosis_graphics_type_lable.Text + ": " + dia_diagnosis_graphics_type_value_lable.Text + "\n";
                diagnosisInfo += dia_diagnosis_mobile_type_lable.Text + ": " + dia_diagnosis_mobile_type_value_lable.Text + "\n";
                if (!StringHelper.IsNullOrEmpty(dia_diagnosis_avc_hardware_decoding_lable.Text)) {
                    diagnosisInfo += dia_diagnosis_avc_hardware_decoding_lable.Text + ": " + dia_diagnosis_avc_hardware_decoding_value_lable.Text + "\n";
                }
                if (!StringHelper.IsNullOrEmpty(dia_diagnosis_avc_hardware_coding_lable.Text))
                {
                    diagnosisInfo += dia_diagnosis_avc_hardware_coding_lable.Text + ": " + dia_diagnosis_avc_hardware_coding_value_lable.Text + "\n";
                }
                diagnosisInfo += dia_diagnosis_mobile_name_lable.Text + ": " + dia_diagnosis_mobile_name_value_lable.Text + "\n";
                diagnosisInfo += dia_diagnosis_screen_mode_lable.Text + ": " + dia_diagnosis_screen_mode_value_lable.Text + "\n";
                diagnosisInfo += dia_diagnosis_sports_quality_lable.Text + ": " + dia_diagnosis_sports_quality_value_lable.Text + "\n";
                diagnosisInfo += dia_diagnosis_capture_mode_lable.Text + ": " + dia_diagnosis_capture_mode_value_lable.Text + "\n";
                diagnosisInfo += dia_diagnosis_coding_mode_lable.Text + ": " + dia_diagnosis_coding_mode_value_lable.Text + "\n";
                diagnosisInfo += dia_diagnosis_decoding_mode_lable.Text + ": " + dia_diagnosis_decoding_mode_value_lable.Text + "\n";
                diagnosisInfo += dia_diagnosis_rendering_mode_lable.Text + ": " + dia_diagnosis_rendering_mode_value_lable.Text + "\n";
                diagnosisInfo += dia_diagnosis_fps_lable.Text + ": " + dia_diagnosis_fps_value_lable.Text + "\n";
                diagnosisInfo += dia_diagnosis_bit_lable.Text + ": " + dia_diagnosis_bit_value_lable.Text + "\n";
                diagnosisInfo += dia_diagnosis_resolution_lable.Text + ": " + dia_diagnosis_resolution_value_lable.Text + "\n";
                diagnosisInfo += dia_diagnosis_simulated_click_lable.Text + ": " + dia_diagnosis_simulated_click_value_lable.Text + "\n";
                diagnosisInfo += dia_diagnosis_adb_lable.Text + ": " + dia_diagnosis_adb_value_lable.Text + "\n";
                diagnosisInfo += dia_diagnosis_version_lable.Text + ": " + dia_diagnosis_version_value_lable.Text + "\n";
                diagnosisInfo += dia_diagnosis_connect_mode_lable.Text + ": " + dia_diagnosis_connect_mode_value_lable.Text + "\n";
                diagnosisInfo += dia_diagnosis_log_path_title.Text + ": " + dia_diagnosis_log_path.Text + "\n";
                diagnosisInfo += dia_diagnosis_ie_version_title.Text + ": " + dia_diagnosis_ie_version.Text + "\n";
                diagnosisInfo += dia_diagnosis_software_path_title.Text + ": " + dia_diagnosis_software_path.Text + "\n";

                // A banner of asterisk lines separates the label rows from the raw usbscan output.
                // That output is appended as it was last captured and may be empty if no scan
                // produced text.
                diagnosisInfo += "\r\n***********************************************************************************************************************************\r\n" +
                    "***********************************************************************************************************************************\r\n" +
                    "***********************************************************************************************************************************\r\n" +
                    "\r\n" + _usbScanInfo;

                // The text is copied as a rendered image, not as plain text. CreateImage replaces
                // the clipboard contents with that bitmap.
                CreateImage(diagnosisInfo);

                // Opening the tip fires CopyInfoSuccessTip_Opened, which starts the five-second
                // timer that closes it again.
                if (!CopyInfoSuccessTip.IsOpen) {
                    CopyInfoSuccessTip.IsOpen = true;
                }

            }
            catch (Exception ex)
            {
                // Any error from building the text, rendering it or accessing the clipboard ends
                // here. It is only logged, and the success tip does not open.
                Log.SystemErr(m_from?.DevViewModel?.DevModel?.DevSerial, this.GetType().Name, "", " Copy diagnosis info error. " + ex.ToString());
            }

        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // This handler already runs on the UI thread, so Invoke runs the delegate inline.
            // DragMove must run while the left button is still down, which holds inside this
            // mouse-down handler.
            this.Dispatcher.Invoke(new Action(() =>
            {
                DragMove();
            }));

        }

        /// <summary>
        /// Applies the new level to the running device manager at once: Debug when ticked, Trace
        /// otherwise. It then writes the same number to the User-scope LOG_LEVEL variable that
        /// DiagnosisShowDialog reads next time.
        /// </summary>
        private void dia_diagnosis_delay_check_value_checkbox_Click(object sender, RoutedEventArgs e)
        {
            if (m_from != null && m_from.GetDeviceManagerObj() != null)
            {
                int logLevel = (int)LogLevel.Trace;
                if (dia_diagnosis_delay_check_value_checkbox.IsChecked.Value)
                {
                    logLevel = (int)LogLevel.Debug;
                }
                m_from.GetDeviceManagerObj().SetLogLevel(logLevel);
            }

            string levelVal = ((int)LogLevel.Trace).ToString();
            if (dia_diagnosis_delay_check_value_checkbox.IsChecked.Value) {
                levelVal = ((int)LogLevel.Debug).ToString();
            }

            // Setting a User-scope variable writes the registry and broadcasts a settings change.
            // That can take a while, so it runs on a thread-pool task that nothing waits on.
            Task task = new Task(() =>
            {
                Environment.SetEnvironmentVariable("LOG_LEVEL", levelVal, EnvironmentVariableTarget.User);
            });
            task.Start();
        }

        /// <summary>
        /// Full path to cmd.exe in the Windows system folder, used by RunCMDCommand as the process
        /// to start.
        /// </summary>
        private static string CMDPath = Environment.GetFolderPath(Environment.SpecialFolder.System) + @"\cmd.exe";

        /// <summary>
        /// Clears the old output and shows the spinner first. The scan then runs on a background
        /// thread, so the UI stays responsive while cmd.exe runs.
        /// </summary>
        private void dia_diagnosis_scanbtn_Click(object sender, RoutedEventArgs e)
        {
            _usbScanText.Text = string.Empty;
            _loadCircle.Visibility = Visibility.Visible;
            Thread thread = new Thread(new ThreadStart(() =>
            {
                // Waits one second before scanning.
                Thread.Sleep(1000);

                try
                {
                    // 小工具获取设备信息
                    string exeFullPath = System.Windows.Forms.Application.StartupPath + "\\usbscan.exe\\";
                    if (!File.Exists(exeFullPath))
                    {
                        RunCMDCommand(System.Windows.Forms.Application.StartupPath, "usbscan.exe", out _usbScanInfo);
                    }

                    dia_diagnosis_scanbtn.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // If the scan left no text, a fixed message asking to reconnect the phone
                        // is shown. The spinner is hidden only on this success path.
                        if (string.IsNullOrEmpty(_usbScanInfo))
                        {
                            _usbScanText.Text = "usb scan error...can not scan please reconnect mobile...";
                        }
                        else
                        {
                            _usbScanText.Text = _usbScanInfo;
                        }

                        _loadCircle.Visibility = Visibility.Collapsed;
                    }));
                }
                catch (Exception ex)
                {
                    Log.SystemErr(m_from?.DevViewModel?.DevModel?.DevSerial, this.GetType().Name, "", "usb scan error... " + ex.Message);
                }
            }));

            // As a background thread, it does not keep the application alive if the app exits
            // during a scan. The same holds for the other worker threads below.
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// Creates the log folder if needed so that Process.Start has a folder to open. Both steps
        /// run off the UI thread, and any failure is only logged.
        /// </summary>
        private void OpenLogPath_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Thread thread = new Thread(new ThreadStart(() =>
            {
                try
                {
                    FileOperate.FolderCreate(Constants.TG_LOG_PATH);
                    Process.Start(Constants.TG_LOG_PATH);
                }
                catch (Exception ex)
                {
                    Log.SystemErr(m_from?.DevViewModel?.DevModel?.DevSerial, this.GetType().Name, "", "OpenLogPath error. " + ex.ToString());
                }
            }));
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// Greys out and disables the button for the length of the zip, then restores it. Both UI
        /// changes go through Invoke, so each one finishes before the worker moves on. A second
        /// click cannot start another zip while the button is disabled.
        /// </summary>
        private void CompressionLogPath_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Thread thread = new Thread(new ThreadStart(() =>
            {
                try
                {
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        CompressionLogPath.IsEnabled = false;
                        CompressionLogPath.Background = new SolidColorBrush(Colors.Gray);
                    }));

                    Util.ZipUtil.generateLogZip(false);

                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        CompressionLogPath.IsEnabled = true;
                        CompressionLogPath.Background = new SolidColorBrush(Colors.LightGray);
                    }));
                }
                catch (Exception ex)
                {
                    Log.SystemErr(m_from?.DevViewModel?.DevModel?.DevSerial, this.GetType().Name, "", "CompressionLogPath error. " + ex.ToString());
                }
            }));
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// Runs once, 5 seconds after the timer is started. It closes whichever copy tips are open,
        /// and setting IsEnabled to false stops the timer so it does not tick again.
        /// </summary>
        public void timeCycle(object sender, EventArgs e)
        {
            if (CopyInfoSuccessTip.IsOpen) { 
                CopyInfoSuccessTip.IsOpen = false;
            }
            if (CopyLogPathSuccessTip.IsOpen)
            {
                CopyLogPathSuccessTip.IsOpen = false;
            }

            popupTimer.IsEnabled = false;
        }

        /// <summary>
        /// Each time the info tip opens, the timer is enabled and started, so the tip closes on the
        /// next tick.
        /// </summary>
        private void CopyInfoSuccessTip_Opened(object sender, EventArgs e)
        {
            popupTimer.IsEnabled = true;
            popupTimer.Start();
        }

        private void Dia_diagnosis_log_path_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only a double click acts. ClickCount 1 and any higher count do nothing, so a triple
            // click does not copy again.
            switch (e.ClickCount)
            {
                case 1:

                    break;
                case 2:
                    
                    // The path is copied as text only when the label holds one. The tip is then
                    // shown after a short delay.
                    if (!StringHelper.IsNullOrEmpty(dia_diagnosis_log_path.Text))
                    {
                        ClipboardHelper.CopyText(dia_diagnosis_log_path.Text);

                        ShowCopyLogPathTip();
                    }
                    
                    break;
            }
        }

        /// <summary>
        /// Waits half a second on a background thread, then opens the log-path tip on the UI
        /// thread. The tip is opened only if it is not already open.
        /// </summary>
        private void ShowCopyLogPathTip()
        {
            Thread thread = new Thread(new ThreadStart(() =>
            {
                Thread.Sleep(500);
                this.Dispatcher.Invoke(new Action(() =>
                {
                    if (!CopyLogPathSuccessTip.IsOpen)
                    {
                        CopyLogPathSuccessTip.IsOpen = true;
                    }
                }));
            }));
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// Runs the command inside cmd.exe: the first line sent changes into the path, then the
        /// command; outPut holds everything cmd writes to stdout, including its banner and prompts.
        /// </summary>
        public static void RunCMDCommand(string path, string command, out string outPut)
        {
            // The process is disposed by the using block, and the caller is blocked until cmd.exe
            // exits.
            using (Process process = new Process())
            {
                process.StartInfo.FileName = CMDPath;
                process.StartInfo.CreateNoWindow = true;
                process.StartInfo.RedirectStandardError = true;
                process.StartInfo.RedirectStandardInput = true;
                process.StartInfo.RedirectStandardOutput = true;
                process.StartInfo.UseShellExecute = false;

                process.Start();
                // Reading stderr asynchronously, with no handler attached, keeps its pipe drained
                // and discards it. This lets the ReadToEnd on stdout finish instead of waiting on
                // a full error pipe.
                process.BeginErrorReadLine();

                // /d lets cd switch drives too, and the quotes keep paths with spaces intact. For
                // example, path C:\Program Files\App sends cd /d "C:\Program Files\App".
                process.StandardInput.WriteLine("cd /d \"" + path + "\"");//输入目录，如果是C#程序，记得目录双斜线
                process.StandardInput.AutoFlush = true;

                process.StandardInput.WriteLine(command);

                process.StandardInput.Close();//这句必须要，不然WaitForExit()会无限等待下去
                // ReadToEnd returns only after cmd.exe closes stdout, which follows the end of
                // input and the exit of the command it ran.
                outPut = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                process.Close();
            }
        }

        /// <summary>
        /// Locks the bitmap as 32bpp ARGB. On little-endian Windows those bytes lie in memory in B,
        /// G, R, A order, so the WPF source is created as Bgra32. The buffer size is stride times
        /// height. For example, a 300-pixel-wide bitmap has a 1200-byte stride, and 50 rows give
        /// 60000 bytes.
        /// </summary>
        public System.Windows.Media.Imaging.BitmapSource ConvertBitmapToBitmapSource(System.Drawing.Bitmap bitmap)
        {
            var bitmapData = bitmap.LockBits(new System.Drawing.Rectangle(0, 0, bitmap.Width, bitmap.Height), System.Drawing.Imaging.ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            var bitmapSource = System.Windows.Media.Imaging.BitmapSource.Create(bitmapData.Width, bitmapData.Height, bitmap.HorizontalResolution, bitmap.VerticalResolution, PixelFormats.Bgra32, null, bitmapData.Scan0, bitmapData.Stride * bitmapData.Height, bitmapData.Stride);
            // BitmapSource.Create reads the locked buffer during the call, so the lock is released
            // only after it returns.
            bitmap.UnlockBits(bitmapData);
            return bitmapSource;
        }

        /// <summary>
        /// Renders the text in bold 15-point white on black, sized to fit the text. The bitmap is
        /// disposed when the clipboard call returns.
        /// </summary>
        public void CreateImage(string txt)
        {
            using (System.Drawing.Bitmap bitmap = TextToBitmap(txt, new System.Drawing.Font("微软雅黑", 15, System.Drawing.FontStyle.Bold), System.Drawing.Rectangle.Empty, System.Drawing.Brushes.White, System.Drawing.Color.Black))
            {
                System.Windows.Clipboard.SetImage(ConvertBitmapToBitmapSource(bitmap));
            }
        }

        private void CopyToClipboard(bool cut, string files)
        {
            if (files != null)
            {
                string[] args = { files };
                System.Windows.IDataObject data = new DataObject(DataFormats.FileDrop, args);
                MemoryStream dropEffect = new System.IO.MemoryStream(4);
                byte[] moveEffect = new byte[] { cut ? (byte)2 : (byte)5, 0, 0, 0 };
                dropEffect.Write(moveEffect, 0, moveEffect.Length);
                data.SetData("Preferred DropEffect", dropEffect);
                System.Windows.Clipboard.SetDataObject(data);
            }
        }

        /// <summary>
        /// An empty rect means the bitmap is sized to fit the text. Any other rect sets the bitmap
        /// size directly, and the text is drawn within it. The caller owns and must dispose the
        /// returned bitmap.
        /// </summary>
        private System.Drawing.Bitmap TextToBitmap(string text, System.Drawing.Font font, System.Drawing.Rectangle rect, System.Drawing.Brush fontcolor, System.Drawing.Color backColor)
        {

            System.Drawing.Graphics g;
            System.Drawing.Bitmap bmp;
            System.Drawing.StringFormat textFormat = new System.Drawing.StringFormat(System.Drawing.StringFormatFlags.NoClip) ;
            if (rect == System.Drawing.Rectangle.Empty)
            {
                // A 1x1 scratch bitmap exists only to get a Graphics for measuring. It is disposed
                // once the size is known.
                bmp = new System.Drawing.Bitmap(1, 1);
                g = System.Drawing.Graphics.FromImage(bmp);
                System.Drawing.SizeF sizef = g.MeasureString(text, font, System.Drawing.PointF.Empty, textFormat);
                // Adds 1 before truncating so the fractional part of the measured size still fits.
                // For example, 812.4 x 455.7 becomes 813 x 456 pixels.
                int width = (int)(sizef.Width + 1);
                int height = (int)(sizef.Height + 1);
                rect = new System.Drawing.Rectangle(0, 0, width, height);
                bmp.Dispose();
                bmp = new System.Drawing.Bitmap(width, height);
            }
            else
            {
                bmp = new System.Drawing.Bitmap(rect.Width, rect.Height);
            }


            g = System.Drawing.Graphics.FromImage(bmp);
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            // The background is filled first, because a new Bitmap starts fully transparent and
            // the text is drawn over it.
            g.FillRectangle(new System.Drawing.SolidBrush(backColor), rect);
            g.DrawString(text, font, fontcolor, rect,textFormat);

            return bmp;
        }
    }
}
