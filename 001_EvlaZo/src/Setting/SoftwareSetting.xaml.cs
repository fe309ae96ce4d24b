/*
 * Code-behind for the device settings window, which turns clicks, sliders and check boxes into
 * stored preferences, INI entries and calls on the casting, client and connection managers of the
 * owning DevicesMainWindow. The constructor builds the helper objects, loads saved values into the
 * controls and creates two dispatcher timers. Casting, encoder, resolution, quality and ADB
 * buttons share one pattern: each remembers the last value it sent, so a second click on the
 * active option sends nothing. After each change, the 200 ms timer disables those controls and the
 * 2 s timer re-enables them. Several options are checked against VIP status and are put back to a
 * free value when the check fails.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Drawing;
using System.Linq;
using System.Net.NetworkInformation;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using EvlaZo.AppCenter;
using EvlaZo.AppCenter.Event;
using EvlaZo.BaseWindow;
using EvlaZo.Common;
using EvlaZo.View.PopupView;
using EvlaZo.ViewModel;
using Control = System.Windows.Controls.Control;
using HorizontalAlignment = System.Windows.HorizontalAlignment;
using MessageBox = System.Windows.MessageBox;
using Thread = System.Threading.Thread;
using ButtonBase = System.Windows.Controls.Primitives.ButtonBase;
using FlowDirection = System.Windows.FlowDirection;
using MouseEventArgs = System.Windows.Input.MouseEventArgs;
using RadioButton = System.Windows.Controls.RadioButton;
using TextBox = System.Windows.Controls.TextBox;
using Timer = System.Windows.Forms.Timer;
using EvlaZo.Main.IniConfig;
using EvlaZo.Main.Tips;
using EvlaZo.Setting;
using EvlaZo.Settings;
using EvlaZo.Main;
using EvlaZo.Helper;
using EvlaZo.Model;
using EvlaZo.Util;
using EvlaZo.PublicComponents;

namespace EvlaZo.Setting
{
    /// <summary>
    /// SoftwareSetting.xaml 的交互逻辑
    /// </summary>
    public partial class SoftwareSetting : SimpleBaseWindow, ITGWebUserVipForShowMouseOnMoblie
    {
        /// <summary>
        /// Helper objects created in the constructor with this window as owner; the Loaded handler
        /// and ShowWnd call their LoadInitShow and initDatum methods to fill the tabs.
        /// </summary>
        public SettingForPowerSaving forPowerSaving { get; set; }

        public SettingForScreenShot forScreenShot { get; set; }

        public SettingForSavePath forSavePath { get; set; }

        public CastingSettings castingSettings { get; set; }

        public ClientSettings clientSettings { get; set; }

        /// <summary>
        /// Mouse speed mode string, taken from the Tag of the clicked radio button and saved under
        /// MOUSE_SPEED_MODE_FLAG; MouseSpeedModeInit uses "DEFUALT_MODE" when nothing is stored.
        /// </summary>
        public string MouseSpeedModeFlag { get; set; }

        public CefSharp.WinForms.ChromiumWebBrowser feedbackBrowser { get; set; } = null;

        /// <summary>
        /// Cached "host:port" text shared by getProxyHost and getPort. It is read from
        /// IEProxyConfigue only while it is null or blank, so once it holds a value every later
        /// call reuses it.
        /// </summary>
        private static string proxyAndPort = "";

        public DevicesMainWindow MainWindow
        {
            get { return mainWindow; }
            set { mainWindow = value; }
        }

        #region tip
        public ProjectionNoticeWnd ProNoticeWnd
        {
            get { return projectionNeedLockApp; }
            set { projectionNeedLockApp = value; }
        }
        #endregion

        private DevicesMainWindow mainWindow;

        #region Datum for adb restart mobile

        /// <summary>
        /// At most one restart window is kept; RestartMobileBtn_Click and
        /// updateSettingComponentState close the old instance before dropping the reference.
        /// </summary>
        private RestartMobileWnd restartMobileWnd = null;

        #endregion

        private SwitchGDITip gdiTip = null;

        public IntPtr SettingHwnd = IntPtr.Zero;

        #region Datum for RadioButton Change State

        /// <summary>
        /// Runs 200 ms after a setting is sent. Its tick disables the casting controls and then
        /// starts timer_RadioButtonEnable, which turns them back on 2 s later.
        /// </summary>
        private DispatcherTimer timer_RadioButtonDisEnable = null;

        private DispatcherTimer timer_RadioButtonEnable = null;

        #endregion

        #region keep data for slider

        /// <summary>
        /// Last image-quality slider value that was accepted. CheckSliderForValidVip moves the
        /// slider back to this value when a non-VIP user picks a locked level. It starts at 1, the
        /// lowest level that needs no VIP.
        /// </summary>
        private double image_qulity_slider_val = 1;

        /// <summary>
        /// Last motion-quality slider value; non-VIP users are snapped back to it by the preview
        /// and ValueChanged handlers.
        /// </summary>
        private double motion_qulity_slider_val = 1;

        #endregion

        public string VersionText
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Reloads the casting and client parameters into the controls. Both show paths call it
        /// after Show, so every opening reflects the current configuration.
        /// </summary>
        public void InitialSettingInterface()
        {
            castingSettings.GetCastSettingConfigParam();
            clientSettings.GetClientSettingConfigParam();
        }

        //获取时间戳
        public long GetTimeStamp()
        {
            // The flag is fixed to true, so the result is always in milliseconds since the Unix
            // epoch (UTC); for example, 1.5 s after the epoch gives 1500.
            bool isMillisecond = true;
            TimeSpan ts = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0);
            long time_stamp = Convert.ToInt64(isMillisecond ? ts.TotalMilliseconds : ts.TotalSeconds);
            return time_stamp;
        }

        #region Timer when RadioButton no respond

        /// <summary>
        /// Set by ChangRenderMode just before it checks the GDI button, so radioButton_GDI_Checked
        /// consumes the flag once and skips sending the setting and showing the tip for a change
        /// the code made itself.
        /// </summary>
        private bool autoGdiMode = false;

        #endregion

        #region ADB

        /// <summary>
        /// Last ADB mode sent (0 to 3). The starting value of -1 matches no button, so the first
        /// click on any ADB option always gets through.
        /// </summary>
        private int adbMode = -1;

        #endregion

        #region Stream
        private bool OpenStrem = false;
        #endregion

        #region Pause Stream
        private bool PauseStrem = false;
        #endregion

        #region SavePreviousMode
        /// <summary>
        /// Last casting mode, encoder and screenshot option sent by the click handlers. Each starts
        /// at -1 so the first click is never suppressed. Outside code can align them through
        /// ChangeCastingMode and setGResolutionVal, so that clicking the option already in effect
        /// sends nothing.
        /// </summary>
        private int gCastingMode = -1;
        private int gEncoder = -1;
        private int gScreenShot = -1;
        /// <summary>
        /// -1.默认值<para></para>
        /// 0.清晰<para></para>
        /// 1.均衡<para></para>
        /// 2.流畅<para></para>
        /// 3.极速
        /// </summary>
        private int gDynQuality = -1;
        /// <summary>
        /// -1.默认值<para></para>
        /// 0.1920*1080<para></para>
        /// 1.1280*720<para></para>
        /// 2.640*360<para></para>
        /// 3.360*640
        /// </summary>
        private int gResolution = -1;
        #endregion

        private SoftwareCloseWndForNative forNativeWnd = null;

        /// <summary>
        /// The order of these steps matters. InitializeComponent must run before anything touches
        /// named controls, and the DataContext view model must exist before handlers cast to
        /// SoftwareSettingViewModel. The two settings helpers are built before config values are
        /// read into them. Proxy values load on a background thread and arrive later through the
        /// dispatcher. The timers are created after the mouse settings are initialised, and the
        /// client configuration is read last, so control values it sets do not go through the
        /// language and proxy initialisers.
        /// </summary>
        public SoftwareSetting(DevicesMainWindow mainWindow) : base(mainWindow)
        {
            MainWindow = mainWindow;
            InitializeComponent();
            this.DataContext = new SoftwareSettingViewModel(this);
            forPowerSaving = new SettingForPowerSaving(this);
            forScreenShot = new SettingForScreenShot(this);
            forSavePath = new SettingForSavePath(this);

            clientSettings = new ClientSettings(mainWindow, this);
            castingSettings = new CastingSettings(mainWindow, this);
            castingSettings.InitCastSettingConfigParam(); // 避免多台设备下重复获取配置文件导致设置界面显示不正确

            TGWebUserHandler.Instance.setVipForShowMouse(this);
            InitLanguageSetting();
            // 退出方式设置
            InitExitChoiceSetting();
            // 代理设置
            InitProxySetting();
            StatusOfVip(false);

            MouseAccelerationInit();

            // 初始化鼠标显示模式
            MouseSpeedModeInit();
            // The disable timer fires 200 ms after a change; the enable timer waits 2 s (days,
            // hours, minutes, seconds form of TimeSpan) before restoring the controls.
            timer_RadioButtonDisEnable = new System.Windows.Threading.DispatcherTimer();
            timer_RadioButtonDisEnable.Tick += new EventHandler(timer_RadioButtonDisEnable_Tick);
            timer_RadioButtonDisEnable.Interval = new TimeSpan(0, 0, 0, 0, 200);
            timer_RadioButtonEnable = new DispatcherTimer();
            timer_RadioButtonEnable.Tick += new EventHandler(timer_RadioButtonEnable_Tick);
            timer_RadioButtonEnable.Interval = new TimeSpan(0, 0, 0, 2);
            if (clientSettings != null)
            {
                clientSettings.GetClientSettingConfigParam();
                clientSettings.GetClientSettingADBConfig();
            }

            // Restores the saved state of the unlock-shot-mouse option straight from
            // GlobalSettingValue, without going through its Click handler.
            shotMouseUnlockLocation.IsChecked = GlobalSettingValue.getInstance().GetUnLockShotMouseShowOnCenter();
        }

        /// <summary>
        /// Logs the call, then forwards the mode to the casting settings with the remaining six
        /// arguments fixed at zero.
        /// </summary>
        public void SetProjectionPerties(int mode)
        {
            Log.UserInfo(mainWindow?.DevViewModel?.DevModel?.DevSerial, this.GetType().Name, "", "888 castingSettings.SetProjectionPerties");
            if (castingSettings != null) castingSettings.SetProjectionPerties(mode, 0, 0, 0, 0, 0, 0);
        }

        public void StatusOfVip(bool vip)
        {
        }

        #region Init Acceleration statue

        /// <summary>
        /// On the first run (no FIRST_MOUSE_ACCELEATION_STATU key yet) the key is written and
        /// Windows mouse acceleration is switched off, and the check box is cleared to match. On
        /// later runs the box simply mirrors the system value, which is read into the shared static
        /// first. After the first run, only whether the key exists is checked here; its stored text
        /// is not.
        /// </summary>
        private void MouseAccelerationInit()
        {
            GlobalMouseLlistener._userSystemMouseAcceleration = GlobalMouseLlistener.GetSystemParametersMouseInfo();

            if (!GlobalSettingValue.getInstance().isExistKey(GameHotkeyConstant.FIRST_MOUSE_ACCELEATION_STATU))
            {
                GlobalSettingValue.getInstance().saveSettingValue(GameHotkeyConstant.FIRST_MOUSE_ACCELEATION_STATU, "false");
                GlobalMouseLlistener.SetSystemParametersMouseInfo(false);
                if (c_MouseAcceleration.IsChecked.Value == true)
                {
                    c_MouseAcceleration.IsChecked = false;
                }
            }
            else
            {
                if (c_MouseAcceleration.IsChecked.Value != GlobalMouseLlistener._userSystemMouseAcceleration)
                {
                    c_MouseAcceleration.IsChecked = GlobalMouseLlistener._userSystemMouseAcceleration;
                }
            }
        }

        /// <summary>
        /// A stored value is trimmed before matching, so "ORIGINAL_MODE " still selects the
        /// original-mode button. The three named modes check their own button and return.
        /// "DEFUALT_MODE", or any value that matches no case, falls through to checking the default
        /// button.
        /// </summary>
        private void MouseSpeedModeInit()
        {
            MouseSpeedModeFlag = "DEFUALT_MODE";
            if (GlobalSettingValue.getInstance().isExistKey(GameHotkeyConstant.MOUSE_SPEED_MODE_FLAG))
            {
                MouseSpeedModeFlag = GlobalSettingValue.getInstance().getSettingValue(GameHotkeyConstant.MOUSE_SPEED_MODE_FLAG).Trim();
            }

            switch (MouseSpeedModeFlag)
            {
                case "DEFUALT_MODE":
                    break;
                case "SIMULATOR_MODE":
                    _simulator_mode.IsChecked = true;
                    return;
                case "COMPATIBLE_MODE":
                    _compatible_mode.IsChecked = true;
                    return;
                case "ORIGINAL_MODE":
                    _original_mode.IsChecked = true;
                    return;
            }

            _defualt_mode.IsChecked = true;
        }

        /// <summary>
        /// Applies the box's new state directly to the Windows mouse acceleration setting; nothing
        /// is written to the app's own settings here.
        /// </summary>
        private void c_MouseAcceleration_Click(object sender, RoutedEventArgs e)
        {
            if (this.c_MouseAcceleration != null)
            {
                GlobalMouseLlistener.SetSystemParametersMouseInfo(c_MouseAcceleration.IsChecked.Value);
            }
        }
        #endregion

        /// <summary>
        /// The radio button's Name doubles as the cursor style id passed to ChangeMouseStyle.
        /// CURSOR_DEFUALT and CURSOR_CRYSTAL_PURPLE are free. For any other style, a non-VIP user
        /// is put back to the stored style, or to CURSOR_DEFUALT if the stored style is itself not
        /// free. The main window is then told which style is in effect, whether or not it changed.
        /// </summary>
        private void RadioButton_Click(object sender, RoutedEventArgs e)
        {
            RadioButton ct = sender as RadioButton;
            string current_mouse_style = ct.Name;
            if (ct != null && this.MainWindow != null)
            {
                switch (current_mouse_style)
                {
                    case "CURSOR_DEFUALT":
                    case "CURSOR_CRYSTAL_PURPLE":
                        break;
                    default:
                        if (!AppCenterConstant.checkIsVip(this))
                        {
                            current_mouse_style = GlobalSettingValue.getInstance().GetMouseStyleStr();
                            switch (current_mouse_style)
                            {
                                case "CURSOR_DEFUALT":
                                    this.CURSOR_DEFUALT.IsChecked = true;
                                    break;
                                case "CURSOR_CRYSTAL_PURPLE":
                                    this.CURSOR_CRYSTAL_PURPLE.IsChecked = true;
                                    break;
                                default:
                                    {
                                        this.CURSOR_DEFUALT.IsChecked = true;
                                        current_mouse_style = this.CURSOR_DEFUALT.Name;
                                    }
                                    break;
                            }
                        }
                        break;
                }
                this.MainWindow.ChangeMouseStyle(current_mouse_style);
            }
        }

        /// <summary>
        /// Only a button that ends up checked saves its Tag as the new mode. Any exception, such as
        /// a null Tag, is caught and ignored, leaving the previous flag in place.
        /// </summary>
        private void MouseSpeedMode_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (sender is RadioButton)
                {
                    RadioButton ck = sender as RadioButton;
                    if (ck != null && ck.IsChecked.Value)
                    {
                        MouseSpeedModeFlag = ck.Tag.ToString();
                        GlobalSettingValue.getInstance().saveSettingValue(GameHotkeyConstant.MOUSE_SPEED_MODE_FLAG, MouseSpeedModeFlag);
                    }
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Checks the button matching the stored cursor style. When the user is not VIP, any style
        /// other than the two free ones is shown as CURSOR_DEFUALT. A stored name that matches no
        /// case leaves every button unchanged. The stored value itself is not rewritten here.
        /// </summary>
        public void InitSelectMouseRadioButton()
        {
            string currMouseStyle = GlobalSettingValue.getInstance().GetMouseStyleStr();
            if (!TGWebUserHandler.Instance.isVipOne())
            {
                switch (currMouseStyle)
                {
                    case "CURSOR_DEFUALT":
                    case "CURSOR_CRYSTAL_PURPLE":
                        break;
                    default:
                        currMouseStyle = CURSOR_DEFUALT.Name;
                        break;
                }
            }
            switch (currMouseStyle)
            {
                case "CURSOR_DEFUALT":
                    this.CURSOR_DEFUALT.IsChecked = true;
                    break;
                case "CURSOR_CRYSTAL_BLUE":
                    this.CURSOR_CRYSTAL_BLUE.IsChecked = true;
                    break;
                case "CURSOR_CRYSTAL_GOLD":
                    this.CURSOR_CRYSTAL_GOLD.IsChecked = true;
                    break;
                case "CURSOR_CRYSTAL_PURPLE":
                    this.CURSOR_CRYSTAL_PURPLE.IsChecked = true;
                    break;
                case "CURSOR_IRONWARE_STONE":
                    this.CURSOR_IRONWARE_STONE.IsChecked = true;
                    break;
                case "CURSOR_IRONWARE_SWORD":
                    this.CURSOR_IRONWARE_SWORD.IsChecked = true;
                    break;
                case "CURSOR_STEEL_BLUE":
                    this.CURSOR_STEEL_BLUE.IsChecked = true;
                    break;
                case "CURSOR_STEEL_GOLD":
                    this.CURSOR_STEEL_GOLD.IsChecked = true;
                    break;
                case "CURSOR_STEEL_RED":
                    this.CURSOR_STEEL_RED.IsChecked = true;
                    break;
            }
        }

        #region mouseShowOnMoblieScreen

        /// <summary>
        /// Reading returns the check box state. Setting it checks the box, then runs
        /// ShowMouseOnMoblieScreen, which may clear the box again for non-VIP users or in special
        /// mode.
        /// </summary>
        public bool ChangeShowOrHideMobileMousePoint
        {
            get
            {
                return c_ShowMouseOnScreen.IsChecked.Value;
            }
            set
            {
                c_ShowMouseOnScreen.IsChecked = value;
                ShowMouseOnMoblieScreen(c_ShowMouseOnScreen.IsChecked.Value);
            }
        }

        #region tt

        /// <summary>
        /// 鼠标显示在安卓屏幕选项
        /// </summary>
        public void checkIsSelected()
        {
            // Applies the saved show-device-mouse preference through the property setter, so the
            // VIP and special-mode rules in ShowMouseOnMoblieScreen also apply on load.
            if (this.c_ShowMouseOnScreen != null && this.MainWindow != null)
            {
                ChangeShowOrHideMobileMousePoint = GlobalSettingValue.getInstance().gettgShowDeviceMouse();
            }
        }

        private void c_ShowMouseCalibration_Checked(object sender, RoutedEventArgs e)
        {
            changeComponentState(sender);
        }

        /// <summary>
        /// The sender's Tag picks the mode: "Normol" stores SHOW_MODE_CHECK_MODE1 and "Shaped"
        /// stores SHOW_MODE_CHECK_MODE2. The same constant is parsed to an int and sent to the
        /// device. Nothing happens if the matching button is not checked, which keeps the
        /// unchecking event from saving anything.
        /// </summary>
        private void changeComponentState(object sender)
        {
            RadioButton ct = sender as RadioButton;
            if (ct.Tag.ToString().Equals("Normol"))
            {
                if (this.c_ShowMouseNormol.IsChecked.Value)
                {
                    GlobalSettingValue.getInstance().saveSettingValue(SettingConstant.SHOW_MODE_CHECK_MODE, SettingConstant.SHOW_MODE_CHECK_MODE1);
                    changeCalibrationModel(int.Parse(SettingConstant.SHOW_MODE_CHECK_MODE1));
                }

            }
            else if (ct.Tag.ToString().Equals("Shaped"))
            {
                if (this.c_ShowMouseShaped.IsChecked.Value)
                {
                    GlobalSettingValue.getInstance().saveSettingValue(SettingConstant.SHOW_MODE_CHECK_MODE, SettingConstant.SHOW_MODE_CHECK_MODE2);
                    changeCalibrationModel(int.Parse(SettingConstant.SHOW_MODE_CHECK_MODE2));
                }
            }
        }

        /// <summary>
        /// Non-VIP users only get the box cleared. In special mode the box is cleared and select is
        /// forced to false. Otherwise the choice is saved, and turning it on also shows the
        /// calibration grid and re-applies the stored calibration mode. In every branch the
        /// resulting select is handed to the main window, which applies it to the device
        /// asynchronously.
        /// </summary>
        public void ShowMouseOnMoblieScreen(bool select)
        {
            if (!TGWebUserHandler.Instance.isVipOne())
            {
                c_ShowMouseOnScreen.IsChecked = false;
            }
            else if (MainWindow.IsSpecialMode())
            {
                c_ShowMouseOnScreen.IsChecked = false;
                select = false;
            }
            else
            {
                GlobalSettingValue.getInstance().tgShowDeviceMouse(select);

                if (select)
                {
                    this.c_ShowMouseSetGrid.Visibility = Visibility.Visible;
                    CheckCalibrationVal();
                }
                else
                {
                    this.c_ShowMouseSetGrid.Visibility = Visibility.Collapsed;
                }
            }
            MainWindow.AsynchronousControlMouseShowOnMobile(select);
        }

        /// <summary>
        /// Maps the stored calibration mode onto the radio buttons and resends it to the device. A
        /// missing or unknown value falls back to the Normal button, matching the first mode
        /// constant.
        /// </summary>
        public void CheckCalibrationVal()
        {
            string showMode = GlobalSettingValue.getInstance().getSettingValue(SettingConstant.SHOW_MODE_CHECK_MODE);
            if (showMode != null && showMode.Equals(SettingConstant.SHOW_MODE_CHECK_MODE1))
            {
                if (this.c_ShowMouseNormol != null && this.c_ShowMouseNormol.Tag != null)
                {
                    this.c_ShowMouseNormol.IsChecked = true;
                    ChangeRadioButtonState(this.c_ShowMouseNormol.Tag.ToString());
                }

            }
            else if (showMode != null && showMode.Equals(SettingConstant.SHOW_MODE_CHECK_MODE2))
            {
                if (this.c_ShowMouseShaped != null && this.c_ShowMouseShaped.Tag != null)
                {
                    this.c_ShowMouseShaped.IsChecked = true;
                    ChangeRadioButtonState(this.c_ShowMouseShaped.Tag.ToString());
                }
            }
            else
            {
                if (this.c_ShowMouseNormol != null)
                {
                    this.c_ShowMouseNormol.IsChecked = true;
                    ChangeRadioButtonState(this.c_ShowMouseNormol.Tag.ToString());
                }
            }
        }

        /// <summary>
        /// Resends the calibration mode for the button named by tag, but only if that button is
        /// checked. Unlike changeComponentState it does not save anything, so it only repeats the
        /// stored choice.
        /// </summary>
        public void ChangeRadioButtonState(string tag)
        {
            if (tag.Equals("Normol"))
            {
                if (this.c_ShowMouseNormol.IsChecked.Value)
                {
                    changeCalibrationModel(int.Parse(SettingConstant.SHOW_MODE_CHECK_MODE1));
                }

            }
            else if (tag.Equals("Shaped"))
            {
                if (this.c_ShowMouseShaped.IsChecked.Value)
                {
                    changeCalibrationModel(int.Parse(SettingConstant.SHOW_MODE_CHECK_MODE2));
                }
            }
        }

        /// <summary>
        /// Sends the mode only when a device is connected and the connection manager exists. A
        /// failure in the call is logged and does not reach the UI handler.
        /// </summary>
        private void changeCalibrationModel(int model)
        {
            if (this.MainWindow.IsDeviceConnected() && this.MainWindow.ConnectControlManager != null)
            {
                try
                {
                    MainWindow.ConnectControlManager.MobileMouseCalibration(model);
                }
                catch (Exception e)
                {
                    Log.SystemErr(mainWindow?.DevViewModel?.DevModel?.DevSerial, this.GetType().Name, "",
                        "changeCalibrationModel err = " + e.Message);
                }
            }
        }
        #endregion

        /// <summary>
        /// Dispatcher.Invoke runs the refresh on the window's UI thread and blocks until it
        /// finishes, so callers on other threads can safely update the mouse options this way.
        /// </summary>
        public void CheckShowMouseOnMoblie()
        {
            this.Dispatcher.Invoke(() =>
            {
                checkIsSelected();
                InitSelectMouseRadioButton();
                MainWindow.InitMouseStyle();
                (this.DataContext as SoftwareSettingViewModel).CheckLiveURLBtnStatus();
            });
        }

        #endregion

        /// <summary>
        /// Closes any restart window still open before creating and showing a new one, so at most
        /// one is on screen.
        /// </summary>
        private void RestartMobileBtn_Click(object sender, EventArgs e)
        {
            if (restartMobileWnd != null)
            {
                restartMobileWnd.CloseWnd();
                restartMobileWnd = null;
            }
            restartMobileWnd = new RestartMobileWnd(this);
            restartMobileWnd.ShowWnd();
        }

        private void MobileSleeepCheckbox_Click(object sender, RoutedEventArgs e)
        {
            if (forPowerSaving != null)
            {
            }
        }

        private void AutoSetScreenCheckbox_Click(object sender, RoutedEventArgs e)
        {
            if (forPowerSaving != null)
            {
            }
        }

        private void BreathScreenCheckBox_Click(object sender, RoutedEventArgs e)
        {
            if (forPowerSaving != null)
            {
            }
        }

        /// <summary>
        /// Sets the check box directly; Click does not fire for a value set in code, so no
        /// power-saving action is triggered.
        /// </summary>
        public void ChangeBreathScreenCheckBoxState(bool flag)
        {
            BreathScreenCheckBox.IsChecked = flag;
        }

        #region 退出方式设置
        /// <summary>
        /// The combo box's SelectedIndex is saved as the close choice without conversion, so the
        /// order of its items must match the stored values read back in InitExitChoiceSetting.
        /// </summary>
        private void ExitChoiceCombox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                GlobalSettingValue.getInstance().saveSoftwareClosedChoice(ExitChoiceCombox.SelectedIndex);
            }
            catch (Exception ex)
            {
                Log.SystemErr(mainWindow?.DevViewModel?.DevModel?.DevSerial, this.GetType().Name, "", "ExitChoice - SelectionChanged error. ex = " + ex.Message);
            }
        }

        private void InitExitChoiceSetting()
        {
            ExitChoiceCombox.SelectedIndex = GlobalSettingValue.getInstance().getSoftwareClosedChoice();
        }
        #endregion

        /// <summary>
        /// The restart button is enabled only while a device is connected. On disconnect, any open
        /// restart window is closed as well.
        /// </summary>
        public void updateSettingComponentState()
        {
            RestartMobileBtn.IsEnabled = mainWindow.IsDeviceConnected();
            if (!RestartMobileBtn.IsEnabled)
            {
                if (restartMobileWnd != null)
                {
                    restartMobileWnd.CloseWnd();
                    restartMobileWnd = null;
                }
            }
        }

        #region Code relate to multilingual

        /// <summary>
        /// Binds the language list and selects the saved language by value, or the first entry when
        /// none is saved. Changing the selection in code also raises
        /// Lange_ComboBox_SelectionChanged, which applies that language.
        /// </summary>
        private void InitLanguageSetting()
        {
            try
            {
                Lange_ComboBox.ItemsSource = LanguageUtil.LANGS_COMBOBOX;
                Lange_ComboBox.Items.Refresh();
                string language = LanguageUtil.USE_LANGUAGE;
                if (!StringHelper.IsNullOrEmpty(language))
                {
                    Lange_ComboBox.SelectedValue = language;
                }
                else
                {
                    Lange_ComboBox.SelectedIndex = 0;
                }
            }
            catch (Exception ex)
            {
                Log.SystemErr(mainWindow?.DevViewModel?.DevModel?.DevSerial, this.GetType().Name, "", "Init LanguageSetting - error. ex = " + ex.Message);
            }
        }

        /// <summary>
        /// An empty selection, such as during the rebind in InitLanguageSetting, is ignored.
        /// Otherwise the value's string form is passed to LangAndSkinHelper.UpdateLanguage and
        /// errors are logged.
        /// </summary>
        private void Lange_ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (!StringHelper.IsNullOrEmpty(Lange_ComboBox.SelectedValue))
                {
                    string language = (Lange_ComboBox.SelectedValue).ToString();
                    Log.SystemInfo(mainWindow?.DevViewModel?.DevModel?.DevSerial, this.GetType().Name, "", "Lange_ComboBox - change language to { " + language + " }.");
                    LangAndSkinHelper.UpdateLanguage(language);

                }

            }
            catch (Exception ex)
            {
                Log.SystemErr(mainWindow?.DevViewModel?.DevModel?.DevSerial, this.GetType().Name, "", "SettingForLanguageDialog - changeLanguage error. ex = " + ex.Message);
            }
        }

        /// <summary>
        /// Runs after a language change: the main window's strings are refreshed, the combo box is
        /// rebuilt in the new language, and layout direction is updated.
        /// </summary>
        public void UpdateLanguageHandler()
        {
            this.MainWindow.UpdateUILangShow();
            InitLanguageSetting();
            ChangeLayoutByLanguage();
        }

        /// <summary>
        /// LANGUAGE_AR_EG switches the main grid and this window to right-to-left; every other
        /// language uses left-to-right. The chosen direction is then copied to the windows owned by
        /// the hotkey window and by this window, because owned windows do not inherit FlowDirection
        /// from their owner. Finally the hotkey window's position and size are recalculated.
        /// </summary>
        private void ChangeLayoutByLanguage()
        {
            if (mainWindow != null)
            {
                if (LanguageUtil.getCurrentLanguage().Equals(LanguageUtil.LANGUAGE_AR_EG))
                {
                    mainWindow.m_MainWindowGrid.FlowDirection = FlowDirection.RightToLeft;
                    this.FlowDirection = FlowDirection.RightToLeft;
                }
                else
                {
                    mainWindow.m_MainWindowGrid.FlowDirection = FlowDirection.LeftToRight;
                    this.FlowDirection = FlowDirection.LeftToRight;
                }
                mainWindow.UpdateLayout();

                FlowDirection flowDirection = this.FlowDirection;
                if (mainWindow.getGameHotKeyShowWnd() != null)
                {
                    foreach (Window item in mainWindow.getGameHotKeyShowWnd().OwnedWindows)
                    {
                        item.FlowDirection = flowDirection;
                    }
                }
                foreach (Window item in this.OwnedWindows)
                {
                    item.FlowDirection = flowDirection;
                }
            }
            mainWindow.ChangeGameHotKeyLocAndSize(false);
        }
        #endregion

        #region Code Relate to  Proxy Net Work

        /// <summary>
        /// The proxy state, host and port are read on a background thread and written to the
        /// controls through Dispatcher.Invoke. If the state read differs from the check box's
        /// current value, assigning IsChecked raises Checked or Unchecked and so runs
        /// Net_UCCheckBox_CheckedChange.
        /// </summary>
        public void InitProxySetting()
        {
            Thread thread = new Thread(() =>
            {
                bool isProxyOpen = IEProxyConfigue.isOpenProxy();
                string proxy = getProxyHost();
                string port = getPort();
                this.Dispatcher.Invoke(() =>
                {
                    Net_UCCheckBox.IsChecked = isProxyOpen;
                    Net_Adress_TextBoxXP.Text = proxy;
                    Net_Port_TextBoxXP.Text = port;
                    if (isProxyOpen)
                    {

                        Net_Save_Button.Visibility = Visibility.Visible;
                        Net_Adress_TextBoxXP.IsEnabled = isProxyOpen;
                        Net_Port_TextBoxXP.IsEnabled = isProxyOpen;
                    }
                    else
                    {
                        Net_Save_Button.Visibility = Visibility.Hidden;
                        Net_Adress_TextBoxXP.IsEnabled = isProxyOpen;
                        Net_Port_TextBoxXP.IsEnabled = isProxyOpen;
                    }
                });
            });
            thread.IsBackground = true;
            thread.Start();
        }

        private void Net_UCCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            Net_UCCheckBox_CheckedChange(true);
        }

        private void Net_UCCheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            Net_UCCheckBox_CheckedChange(false);
        }

        /// <summary>
        /// Enables the address and port boxes and switches the system proxy on or off, with the
        /// save button shown only while it is on. Turning it on fills the boxes from the cached
        /// host and port. Turning it off writes the current box text back through setProxyAndPort,
        /// which does nothing if either box is empty.
        /// </summary>
        private void Net_UCCheckBox_CheckedChange(bool select)
        {
            Net_Adress_TextBoxXP.IsEnabled = select;
            Net_Port_TextBoxXP.IsEnabled = select;
            IEProxyConfigue.enableProxy(select);
            string proxyHost = getProxyHost();
            string port = getPort();

            if (select)
            {
                Net_Save_Button.Visibility = Visibility.Visible;
            }

            else
            {
                Net_Save_Button.Visibility = Visibility.Hidden;
            }

            if (select)
            {
                Net_Adress_TextBoxXP.Text = proxyHost;
                Net_Port_TextBoxXP.Text = port;
            }
            else
            {
                setProxyAndPort();
            }
        }

        /// <summary>
        /// Works only while the proxy box is checked. The address is validated first and then the
        /// port; the first failure shows its tip label and starts the hide timer, and saving
        /// happens only when both pass.
        /// </summary>
        private void Net_Save_Button_Click(object sender, RoutedEventArgs e)
        {
            if (Net_UCCheckBox.IsChecked.Value)
            {
                if (!isIP(Net_Adress_TextBoxXP.Text))
                {
                    Net_Adress_Tip_Label.Visibility = Visibility.Visible;
                    Show_Lable_Tip();
                }
                else if (!isPort(Net_Port_TextBoxXP.Text))
                {
                    Net_Port_Tip_Label.Visibility = Visibility.Visible;
                    Show_Lable_Tip();
                }
                else
                    setProxyAndPort();
            }
        }

        private void Hide_Tip_Lable(object sender, EventArgs e)
        {
            Net_Adress_Tip_Label.Visibility = Visibility.Hidden;
            Net_Port_Tip_Label.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Any earlier WinForms timer is stopped and disposed before a new 3000 ms timer is
        /// started, so only one timer ever hides the tip labels.
        /// </summary>
        private void Show_Lable_Tip()
        {
            if (Delay(3))
            {
                if (m_showLableTip != null)
                {
                    m_showLableTip.Stop();
                    m_showLableTip.Dispose();
                }
                m_showLableTip = new Timer();
                m_showLableTip.Enabled = true;
                m_showLableTip.Interval = 3000;
                m_showLableTip.Tick += Hide_Tip_Lable;
                m_showLableTip.Start();
            }
        }

        public static bool Delay(int delayTime)
        {
            DateTime now = DateTime.Now;
            int s;
            do
            {
                TimeSpan spand = DateTime.Now - now;
                s = spand.Seconds;
            }
            while (s > delayTime);
            return true;
        }

        /// <summary>
        /// Returns true when four dot-separated runs of one to three digits appear anywhere in the
        /// text.
        /// </summary>
        public static bool isIP(string str)
        {
            string reg = @"[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}";
            return Regex.Match(str, reg).Success;
        }

        /// <summary>
        /// Text that fails int.Parse leaves port at -1 and returns false after the error is logged.
        /// For example "8080" parses to 8080 and returns true, while "0" fails the lower bound.
        /// </summary>
        public static bool isPort(string str)
        {
            int port = -1;
            try
            {
                port = int.Parse(str);
            }
            catch (Exception e)
            {
                Log.SystemErr("", typeof(SoftwareSetting).Name, "", "string to int fail." + e.Message);
            }

            if (port > 0 && port < 65535)
            {
                return true;
            }
            else return false;
        }

        /// <summary>
        /// Splits the cached "host:port" text on ':' and returns the first part; "h:8080" gives
        /// "h", and text without a colon is returned whole. The result is null when the proxy
        /// source gives null, and "" when it gives an empty string.
        /// </summary>
        public static string getProxyHost()
        {
            string proxyHost = "";
            if (proxyAndPort == null || proxyAndPort.Trim() == string.Empty)
            {
                proxyAndPort = IEProxyConfigue.getProxyHostAndPort();
            }
            Log.SystemInfo("", typeof(SoftwareSetting).Name, "", "the porxy and port is [" + proxyAndPort + "]");
            if (proxyAndPort == null)
                return null;
            if (proxyAndPort != string.Empty)
            {
                var p_a_p = proxyAndPort.Split(':');
                if (p_a_p.Length >= 1)
                {
                    proxyHost = p_a_p[0];
                }
            }
            return proxyHost;
        }

        /// <summary>
        /// Same cache and split as getProxyHost, but returns the second part; "h:8080" gives
        /// "8080", and text without a colon gives "".
        /// </summary>
        public static string getPort()
        {
            string port = "";
            if (proxyAndPort == null || proxyAndPort.Trim() == string.Empty)
            {
                proxyAndPort = IEProxyConfigue.getProxyHostAndPort();
            }
            Log.SystemInfo("", typeof(SoftwareSetting).Name, "", "the porxy and port is [" + proxyAndPort + "]");
            if (proxyAndPort == null)
                return null;
            if (proxyAndPort != string.Empty)
            {
                var p_a_p = proxyAndPort.Split(':');
                if (p_a_p.Length >= 2)
                {
                    port = p_a_p[1];
                }
            }
            return port;
        }

        /// <summary>
        /// Writes the boxes to the system proxy only when both are non-empty.
        /// </summary>
        private void setProxyAndPort()
        {
            if (Net_Adress_TextBoxXP.Text != string.Empty && Net_Port_TextBoxXP.Text != string.Empty)
            {
                IEProxyConfigue.setProxy(Net_Adress_TextBoxXP.Text, Net_Port_TextBoxXP.Text);
            }
        }
        #endregion

        #region Third License

        /// <summary>
        /// Opens the third-party license page with the system's default handler; any exception is
        /// ignored.
        /// </summary>
        private void ThirdLicense_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                System.Diagnostics.Process.Start("http://www.vendor.example/en/protocol/3part/");
            }
            catch (Exception m)
            {
            }
        }

        /// <summary>
        /// Indexes follow the tab order declared in the window's XAML; Device_Manager_Click relies
        /// on this with index 12.
        /// </summary>
        public void SetTabControlSelected(int num)
        {
            tabControl_SettingList.SelectedIndex = num;
        }

        /// <summary>
        /// Decides per-tab setup by comparing the selected tab's header with localized strings, so
        /// the check follows the current language. The power tab reloads its values and the input
        /// tab focuses the hotkey label. Mouse acceleration is read from Windows again on every
        /// show, so the box matches the current system setting before the window appears.
        /// </summary>
        public void ShowWnd()
        {
            TabItem tabItem = tabControl_SettingList.SelectedItem as TabItem;
            object tabName = tabItem.Header;

            if (tabItem.Header.ToString() == CommonHelper.GetLanguageStr("tg.setting.dialog.item.feedback.set"))
            {

            }
            else if (tabItem.Header.ToString() == CommonHelper.GetLanguageStr("tg.device.setting.main.dialog.power"))
            {
                forPowerSaving.LoadInitShow();
            }
            else if (tabItem.Header.ToString() == CommonHelper.GetLanguageStr("tg.setting.dialog.item.input.set"))
            {
                hotkeyLabel.Focus();
            }

            (this.DataContext as SoftwareSettingViewModel).CheckLiveURLBtnStatus();
            
            GlobalMouseLlistener._userSystemMouseAcceleration = GlobalMouseLlistener.GetSystemParametersMouseInfo();
            if (c_MouseAcceleration.IsChecked.Value != GlobalMouseLlistener._userSystemMouseAcceleration)
            {
                c_MouseAcceleration.IsChecked = GlobalMouseLlistener._userSystemMouseAcceleration;
            }

            OnlyDoShow();
        }

        /// <summary>
        /// Owner must be set before SetShowLocation, which centres the window on Owner's bounds.
        /// The configuration is reloaded after Show.
        /// </summary>
        private void OnlyDoShow()
        {
            if (mainWindow.getGameHotKeyShowWnd() != null && mainWindow.getGameHotKeyShowWnd().IsVisible)
            {
                this.Owner = mainWindow;
            }
            else
            {
                this.Owner = mainWindow;
            }

            SetShowLocation();
            this.Show();

            InitialSettingInterface();
        }

        /// <summary>
        /// Like OnlyDoShow, but positions by the given margin instead of centring on the owner.
        /// </summary>
        public void OnlyDoShow(Thickness margin)
        {
            if (mainWindow.getGameHotKeyShowWnd() != null && mainWindow.getGameHotKeyShowWnd().IsVisible)
            {
                this.Owner = mainWindow;
            }
            else
            {
                this.Owner = mainWindow;
            }

            this.Margin = margin;
            this.Show();

            InitialSettingInterface();
        }

        /// <summary>
        /// Centres on the owner, then keeps the top-left corner inside the current screen. Example:
        /// owner Left 100 and Width 800 with this Width 600 gives Left = 100 + (800 − 600) / 2 =
        /// 200. If the result were −200 on a screen whose X is 0, Left becomes 0. Only the left and
        /// top edges are clamped.
        /// </summary>
        private void SetShowLocation()
        {
            this.Left = this.Owner.Left + (this.Owner.Width - this.Width) / 2;
            this.Top = this.Owner.Top + (this.Owner.Height - this.Height) / 2;
            Rectangle screenRect = this.mainWindow.getCurrentScrrenRect();
            if (Left < screenRect.X)
            {
                Left = screenRect.X;
            }
            if (Top < screenRect.Y)
            {
                Top = screenRect.Y;
            }
        }
        #endregion

        /// <summary>
        /// Hides rather than closes, so the same instance and its state are reused the next time
        /// ShowWnd runs; focus goes back to the main window.
        /// </summary>
        public void HideWnd()
        {
            this.Hide();
            MainWindow.Activate();
        }

        private void HideWnd_Click(object sender, RoutedEventArgs e)
        {
            HideWnd();
        }

        #region image quality mode
        /// <summary>
        /// 设置图像质量选项保存值
        /// </summary>
        public void SetImageQulityStoredVal(double val)
        {
            image_qulity_slider_val = val;
        }

        /// <summary>
        /// 鼠标释放选择slider重新归0变回原值
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImageQulitySlider_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            double val = (sender as Slider).Value;
            if (image_qulity_slider_val != val)
            {
                image_qulity_slider_val = val;
                Log.SystemInfo(mainWindow?.DevViewModel?.DevModel?.DevSerial, this.GetType().Name, "", "Change picture quality: " + val);
                timer_RadioButtonDisEnable.Start();
            }

            if (castingSettings != null)
            {
                castingSettings.MobileSetting(10, (int)val, true);
            }
        }

        private void ImageQulitySlider_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            CheckSliderForValidVip(sender);
        }

        private void ImageQulitySlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (this.IsVisible)
            {
                CheckSliderForValidVip(sender);
            }
        }

        /// <summary>
        /// 抽取重复代码方便维护
        /// </summary>
        private void CheckSliderForValidVip(object sender)
        {
            double val = (sender as Slider).Value;
            if (!CheckImaeQulityVipLimit(val))
            {
                if (image_qulity_slider_val > val) SetImageQulityStoredVal(val);
                ImageQulitySlider.Value = image_qulity_slider_val;
            }
        }

        /// <summary>
        /// 检测vip状态并返回true与否
        /// </summary>
        private bool CheckImaeQulityVipLimit(double val)
        {
            int temp = (int)val;
            switch (temp)
            {
                case 1:
                case 2:
                    return true;
                case 3:
                case 4:
                case 5:
                case 6:
                case 7:
                    if (AppCenterConstant.checkIsVip(this))
                    {
                        return true;
                    }
                    break;
                default:
                    break;
            }

            return false;
        }
        /// <summary>
        /// 设置动态画质选项保存值
        /// </summary>
        public void SetMotionQulityStoredVal(double val)
        {
            motion_qulity_slider_val = val;
        }

        /// <summary>
        /// 动态画质
        /// </summary>
        private void MotionQualitySlider_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            double val = (sender as Slider).Value;
            motion_qulity_slider_val = val;
            Log.SystemInfo(mainWindow?.DevViewModel?.DevModel?.DevSerial, this.GetType().Name, "", "Change motion quality: " + val);
            timer_RadioButtonDisEnable.Start();
            if (gDynQuality == val) return;
            else gDynQuality = (int)val;
            if (castingSettings != null)
            {
                castingSettings.MobileSetting(11, (int)val, true);
            }
        }

        /// <summary>
        /// Non-VIP users are sent back to the stored motion value before the drag starts;
        /// ValueChanged repeats the check while the window is visible.
        /// </summary>
        private void MotionQualitySlider_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!AppCenterConstant.checkIsVip(this))
            {
                MotionQualitySlider.Value = motion_qulity_slider_val;
            }
        }

        private void MotionQualitySlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (this.IsVisible)
            {
                if (!AppCenterConstant.checkIsVip(this))
                {
                    MotionQualitySlider.Value = motion_qulity_slider_val;
                }
            }
        }

        #endregion

        /// <summary>
        /// AddHandler with handledEventsToo set to true makes these handlers run even after the
        /// button or slider has marked the mouse event handled. Without it, slider releases would
        /// never reach the quality handlers. The helper tabs and the aspect-ratio box are filled
        /// only once the visual tree exists.
        /// </summary>
        private void SoftwareSetting_Loaded(object sender, RoutedEventArgs e)
        {
            hideWnd.AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler(this.HideWnd_Click), true);
            ImageQulitySlider.AddHandler(UIElement.MouseLeftButtonUpEvent, new MouseButtonEventHandler(ImageQulitySlider_MouseLeftButtonUp), true);
            ImageQulitySlider.AddHandler(UIElement.PreviewMouseLeftButtonDownEvent, new MouseButtonEventHandler(ImageQulitySlider_PreviewMouseLeftButtonDown), true);

            MotionQualitySlider.AddHandler(UIElement.MouseLeftButtonUpEvent, new MouseButtonEventHandler(MotionQualitySlider_MouseLeftButtonUp), true);
            MotionQualitySlider.AddHandler(UIElement.PreviewMouseLeftButtonDownEvent, new MouseButtonEventHandler(MotionQualitySlider_PreviewMouseLeftButtonDown), true);

            if (forPowerSaving != null)
            {
                forPowerSaving.LoadInitShow();
            }
            if (forSavePath != null)
            {
                forSavePath.LoadInitShow();
            }
            forScreenShot.initDatum();
            InitAspect_RatioChecked();
        }

        #region screenshot
        private void Radio_Checked(object sender, RoutedEventArgs e)
        {
            forScreenShot.Radio_Checked(sender, e);
        }
        #endregion

        private void InputLostFocus_MouseDown(object sender, MouseEventArgs e)
        {
            hotkeyLabel.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
        }

        private void Wnd_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (Mouse.LeftButton == MouseButtonState.Pressed)
                    this.DragMove();
            }
            catch (Exception ex)
            {
                Log.SystemErr(mainWindow?.DevViewModel?.DevModel?.DevSerial, this.GetType().Name, "", "Setting wnd dragmove error. " + ex.ToString());
            }
        }

        /// <summary>
        /// Sends client screen setting (2, 9) when DirectX is checked; GDI sends (2, 8) through its
        /// own handler.
        /// </summary>
        private void radioButton_DirectX_Checked(object sender, RoutedEventArgs e)
        {
            if (clientSettings != null) clientSettings.ClientScreenSetting(2, 9);

        }

        /// <summary>
        /// Sets the flag first so the Checked handler it triggers skips the setting and the tip. If
        /// GDI is already checked, no Checked event fires, and the flag stays set until the next
        /// time GDI becomes checked.
        /// </summary>
        public void ChangRenderMode()
        {
            this.autoGdiMode = true;
            this.radioButton_GDI.IsChecked = true;
        }

        /// <summary>
        /// The tip appears only while the window is visible, so GDI being checked in code while the
        /// window is hidden does not open it.
        /// </summary>
        private void radioButton_GDI_Checked(object sender, RoutedEventArgs e)
        {
            if (autoGdiMode)
            {
                this.autoGdiMode = false;
            }
            else
            {
                if (clientSettings != null) clientSettings.ClientScreenSetting(2, 8);
                if (this.IsVisible)
                {
                    ShowGDITip();
                }
            }
        }

        /// <summary>
        /// Replaces any GDI tip still open, so only one is shown.
        /// </summary>
        private void ShowGDITip()
        {
            if (gdiTip != null)
            {
                gdiTip.CloseWnd();
                gdiTip = null;
            }
            gdiTip = new SwitchGDITip(mainWindow);
            gdiTip.ShowWnd();
        }

        private void radioButton_HWD_Checked(object sender, RoutedEventArgs e)
        {
            if (clientSettings != null) clientSettings.ClientScreenSetting(1, 1);
        }

        private void radioButton_SFD_Checked(object sender, RoutedEventArgs e)
        {
            if (clientSettings != null) clientSettings.ClientScreenSetting(1, 0);
        }

        private void trackBar_Brightness_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {

        }

        private void trackBar_Saturation_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {

        }

        private void trackBar_ContrastRatio_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {

        }

        /// <summary>
        /// Puts all three image sliders back to 8.
        /// </summary>
        private void button_Reset_Click(object sender, RoutedEventArgs e)
        {
            trackBar_Brightness.Value = 8;
            trackBar_Saturation.Value = 8;
            trackBar_ContrastRatio.Value = 8;
        }

        /// <summary>
        /// Rejects any typed text containing a non-digit, so a minus sign cannot be typed in; it
        /// can only arrive through other edits such as paste.
        /// </summary>
        private void textBox_Brightness_PreviewTextInput(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
            System.Text.RegularExpressions.Regex re = new System.Text.RegularExpressions.Regex("[^0-9]+");
            e.Handled = re.IsMatch(e.Text);
        }

        #region TextChanged
        /// <summary>
        /// A lone "-" is left alone so a negative number can be started. More than one '-' or a '-'
        /// that is not first resets the text to "0". The text is then parsed (0 on failure),
        /// clamped to −100..100, written back and copied to the slider. Examples: "250" gives 100
        /// and "12-3" gives 0. Writing Text here raises TextChanged again, but the normalised text
        /// parses to itself, so it settles.
        /// </summary>
        private void textBox_Brightness_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox textBox = (TextBox)sender;
            if (textBox.Text == "-") return;
            if (textBox.Text.Contains("-"))
            {
                if (System.Text.RegularExpressions.Regex.Matches(textBox.Text, "-").Count > 1)
                {
                    textBox.Text = "0";
                }
                int i = textBox.Text.Trim().ToString().IndexOf('-');
                if (i != 0)
                {
                    textBox.Text = "0";
                }
            }
            int res = 0;
            if (!string.IsNullOrEmpty(textBox.Text)) int.TryParse(textBox.Text, out res);
            if (res > 100) res = 100;
            else if (res < -100) res = -100;
            textBox.Text = Convert.ToString(res);
            int val = res;
            textBox.Text = Convert.ToString(val);
            trackBar_Brightness.Value = val;
        }

        /// <summary>
        /// Same normalisation as the brightness box; the clamped value is written back and sent to
        /// the saturation slider.
        /// </summary>
        private void textBox_Saturation_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox textBox = (TextBox)sender;
            if (textBox.Text == "-") return;
            if (textBox.Text.Contains("-"))
            {
                if (System.Text.RegularExpressions.Regex.Matches(textBox.Text, "-").Count > 1)
                {
                    textBox.Text = "0";
                }
                int i = textBox.Text.Trim().ToString().IndexOf('-');
                if (i != 0)
                {
                    textBox.Text = "0";
                }
            }
            int res = 0;
            if (!string.IsNullOrEmpty(textBox.Text)) int.TryParse(textBox.Text, out res);
            if (res > 100) res = 100;
            else if (res < -100) res = -100;
            textBox.Text = Convert.ToString(res);
            int val = res;
            trackBar_Saturation.Value = val;
        }

        /// <summary>
        /// Same normalisation as the brightness box, applied to the contrast slider.
        /// </summary>
        private void textBox_ContrastRatio_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox textBox = (TextBox)sender;
            if (textBox.Text == "-") return;
            if (textBox.Text.Contains("-"))
            {
                if (System.Text.RegularExpressions.Regex.Matches(textBox.Text, "-").Count > 1)
                {
                    textBox.Text = "0";
                }
                int i = textBox.Text.Trim().ToString().IndexOf('-');
                if (i != 0)
                {
                    textBox.Text = "0";
                }
            }
            int res = 0;
            if (!string.IsNullOrEmpty(textBox.Text)) int.TryParse(textBox.Text, out res);
            if (res > 100) res = 100;
            else if (res < -100) res = -100;
            textBox.Text = Convert.ToString(res);
            int val = res;
            trackBar_ContrastRatio.Value = val;
        }
        #endregion

        #region ADB
        /// <summary>
        /// The four ADB handlers share adbMode and send modes 0 to 3. Clicking the mode already in
        /// effect returns before ClientADBSetting.
        /// </summary>
        private void label_ADB_Auto_Click(object sender, RoutedEventArgs e)
        {
            if (adbMode != 0) adbMode = 0;
            else return;
            if (clientSettings != null) clientSettings.ClientADBSetting(0);
        }

        private void label_ADB_HighSpeed_Click(object sender, RoutedEventArgs e)
        {
            if (adbMode != 1) adbMode = 1;
            else return;
            if (clientSettings != null) clientSettings.ClientADBSetting(1);
        }

        private void label_ADB_NormalSpeed_Click(object sender, RoutedEventArgs e)
        {
            if (adbMode != 2) adbMode = 2;
            else return;
            if (clientSettings != null) clientSettings.ClientADBSetting(2);
        }

        private void label_ADB_LowSpeed_Click(object sender, RoutedEventArgs e)
        {
            if (adbMode != 3) adbMode = 3;
            else return;
            if (clientSettings != null) clientSettings.ClientADBSetting(3);
        }
        #endregion

        #region Stream
        /// <summary>
        /// Passes the typed text unchanged to the connection manager; nothing happens when no
        /// manager exists.
        /// </summary>
        private void button_SaveStreamURL_Click(object sender, RoutedEventArgs e)
        {
            if (this.MainWindow.ConnectControlManager != null) this.MainWindow.ConnectControlManager.SetStreamUrl(textBox_StreamURL.Text);
        }

        private void button_SaveStremURL_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// OpenStrem tracks whether the button is in the started state; each click flips it, swaps
        /// the label, and calls StartStream or StopStream.
        /// </summary>
        private void button_StartStream_Click(object sender, RoutedEventArgs e)
        {
            if (!OpenStrem)
            {
                OpenStrem = true;
                button_StartStream.Content = "停止";
                MainWindow.ConnectControlManager?.StartStream();
            }
            else
            {
                OpenStrem = false;
                button_StartStream.Content = "推流";
                MainWindow.ConnectControlManager?.StopStream();
            }
        }

        /// <summary>
        /// The flag and label flip on each click, while the same PauseStream call is made both to
        /// pause and to resume.
        /// </summary>
        private void button_PauseStream_Click(object sender, RoutedEventArgs e)
        {
            if (!PauseStrem)
            {
                button_PauseStream.Content = "开始";
                PauseStrem = true;
            }
            else
            {
                PauseStrem = false;
                button_PauseStream.Content = "暂停";

            }
            MainWindow.ConnectControlManager?.PauseStream();
        }
        #endregion

        /// <summary>
        /// Empty names are ignored. The main window gets the raw text, while the device gets it
        /// converted with Constants.ToUnicodeString.
        /// </summary>
        private void button_SaveName_Click(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(textBox_DeviceName.Text))
            {
                this.MainWindow.UpdateDeviceName(textBox_DeviceName.Text);
                if (MainWindow.ConnectControlManager != null) MainWindow.ConnectControlManager.ChangeDeviceAlias(Constants.ToUnicodeString(textBox_DeviceName.Text));
            }
        }

        public void SetDeviceName(string name)
        {
            textBox_DeviceName.Text = name;
        }

        #region Show history status
        /// <summary>
        /// Native mode hides the JPEG option and forces AVC. The old image-quality panel is shown
        /// through the view model.
        /// </summary>
        private void radioButton_Native_Checked(object sender, RoutedEventArgs e)
        {
            radioButton_JPEG.Visibility = Visibility.Hidden;
            this.screenShotGroup.Visibility = Visibility.Visible;
            this.vip.Visibility = Visibility.Hidden;
            HightFrame.Visibility = Visibility.Collapsed;
            SportPicQaulity.Visibility = Visibility.Visible;
            radioButton_AVC.IsChecked = true;
            (this.DataContext as SoftwareSettingViewModel).ShowNewImageQualityPanel = System.Windows.Visibility.Collapsed;
            (this.DataContext as SoftwareSettingViewModel).ShowOldImageQualityPanel = System.Windows.Visibility.Visible;
        }

        /// <summary>
        /// The new quality panel appears only for projection with AVC; projection with JPEG keeps
        /// the old panel and hides the motion-quality row.
        /// </summary>
        private void radioButton_Projection_Checked(object sender, RoutedEventArgs e)
        {
            radioButton_JPEG.Visibility = Visibility.Visible;
            this.screenShotGroup.Visibility = Visibility.Collapsed;
            this.vip.Visibility = Visibility.Visible;
            HightFrame.Visibility = Visibility.Collapsed;

            if (radioButton_JPEG.IsChecked == true)
                SportPicQaulity.Visibility = Visibility.Collapsed;

            if (radioButton_AVC.IsChecked == true)
            {
                (this.DataContext as SoftwareSettingViewModel).ShowNewImageQualityPanel = System.Windows.Visibility.Visible;
                (this.DataContext as SoftwareSettingViewModel).ShowOldImageQualityPanel = System.Windows.Visibility.Collapsed;
            }
            else
            {
                (this.DataContext as SoftwareSettingViewModel).ShowOldImageQualityPanel = System.Windows.Visibility.Visible;
                (this.DataContext as SoftwareSettingViewModel).ShowNewImageQualityPanel = System.Windows.Visibility.Collapsed;
            }
        }

        private void radioButton_JPEG_Checked(object sender, RoutedEventArgs e)
        {
            SportPicQaulity.Visibility = Visibility.Collapsed;
            (this.DataContext as SoftwareSettingViewModel).ShowOldImageQualityPanel = System.Windows.Visibility.Visible;
            (this.DataContext as SoftwareSettingViewModel).ShowNewImageQualityPanel = System.Windows.Visibility.Collapsed;
        }

        /// <summary>
        /// Which quality panel shows depends on the casting mode that is checked, because AVC is
        /// available in both native and projection modes.
        /// </summary>
        private void radioButton_AVC_Checked(object sender, RoutedEventArgs e)
        {
            SportPicQaulity.Visibility = Visibility.Visible;

            if (radioButton_Native.IsChecked == true)
            {
                (this.DataContext as SoftwareSettingViewModel).ShowOldImageQualityPanel = System.Windows.Visibility.Visible;
                (this.DataContext as SoftwareSettingViewModel).ShowNewImageQualityPanel = System.Windows.Visibility.Collapsed; 
            }
            if (radioButton_Projection.IsChecked == true)
            {
                (this.DataContext as SoftwareSettingViewModel).ShowNewImageQualityPanel = System.Windows.Visibility.Visible;
                (this.DataContext as SoftwareSettingViewModel).ShowOldImageQualityPanel = System.Windows.Visibility.Collapsed;
            }

        }
        #endregion

        #region Timer for making Radiobutton status control sync
        private void timer_RadioButtonEnable_Tick(object sender, EventArgs e)
        {
            RadioButtonEnable();
        }

        private void timer_RadioButtonDisEnable_Tick(object sender, EventArgs e)
        {
            RadioButtonDisEnable();
        }

        /// <summary>
        /// Disables every casting-related control while a change is being applied, then swaps
        /// timers: the 200 ms timer is stopped and the 2 s enable timer started, so each change
        /// gives one disable followed by one enable.
        /// </summary>
        public void RadioButtonDisEnable()
        {
            //Monitor
            ucCheckBox_HighFrameRate.IsEnabled = false;
            //Casting
            radioButton_Projection.IsEnabled = false;
            radioButton_Native.IsEnabled = false;
            //Encoder
            radioButton_JPEG.IsEnabled = false;
            radioButton_DPQ1.IsEnabled = false;
            radioButton_DPQ2.IsEnabled = false;
            radioButton_DPQ3.IsEnabled = false;
            radioButton_DPQ4.IsEnabled = false;
            //Resolution
            radioButton_1080P.IsEnabled = false;
            radioButton_720P.IsEnabled = false;
            radioButton_640P.IsEnabled = false;
            radioButton_480P.IsEnabled = false;
            //Profile
            radioButton_AVC.IsEnabled = false;
            //ScreenShot
            radioButton_SC.IsEnabled = false;
            radioButton_AVC.IsEnabled = false;
            radioButton_HC.IsEnabled = false;
            ImageQulitySlider.IsEnabled = false;
            MotionQualitySlider.IsEnabled = false;
            ImageQualityPanel.IsEnabled = false;
            timer_RadioButtonDisEnable.Stop();
            timer_RadioButtonEnable.Start();
        }

        /// <summary>
        /// The DPQ buttons and the high-frame-rate box come back only for VIP users. The native
        /// button stays disabled when SupportNativeMode in the cast config reads 1 or 888; a failed
        /// read keeps the default 0 and enables it. The timer stops itself so this runs once per
        /// cycle.
        /// </summary>
        private void RadioButtonEnable()
        {
            if (TGWebUserHandler.Instance.isVipOne())
            {
                radioButton_DPQ1.IsEnabled = true;
                radioButton_DPQ2.IsEnabled = true;
                radioButton_DPQ3.IsEnabled = true;
                radioButton_DPQ4.IsEnabled = true;
                ucCheckBox_HighFrameRate.IsEnabled = true;
            }
            radioButton_Projection.IsEnabled = true;
            radioButton_JPEG.IsEnabled = true;
            int nativeEnable_ = 0;
            try
            {
                nativeEnable_ = Main.IniConfig.IniConfig.ReadIni("CAST_SETTINGS", "SupportNativeMode", nativeEnable_, Constants.TG_TEMP_CONFIG_CAST_PATH);
            }
            catch (Exception ex)
            {
                Log.UserErr(mainWindow?.DevViewModel?.DevModel?.DevSerial, this.GetType().Name, "", "Read Support nativeMode flag err");
            }
            if (nativeEnable_ == 1 || nativeEnable_ == 888)
                radioButton_Native.IsEnabled = false;
            else
                radioButton_Native.IsEnabled = true;
            radioButton_1080P.IsEnabled = true;
            radioButton_720P.IsEnabled = true;
            radioButton_640P.IsEnabled = true;
            radioButton_480P.IsEnabled = true;
            radioButton_AVC.IsEnabled = true;
            radioButton_SC.IsEnabled = true;
            radioButton_HC.IsEnabled = true;
            ImageQulitySlider.IsEnabled = true;
            MotionQualitySlider.IsEnabled = true;
            ImageQualityPanel.IsEnabled = true;


            timer_RadioButtonEnable.Stop();
        }
        #endregion

        #region ChangeCastingMode

        /// <summary>
        /// Lets outside code record the casting mode now in effect, so a click on that same radio
        /// button does not send it again.
        /// </summary>
        public void ChangeCastingMode(int value)
        {
            gCastingMode = value;
        }

        /// <summary>
        /// When nativeEnable in the client config is 0, startMa decides what happens. With 0, the
        /// close-for-native window is created on first need and shown if hidden. With 1,
        /// nativeEnable is set to 1 instead. Then the native mode and encoder 0 are sent. gEncoder
        /// becomes 2, which matches neither the AVC (1) nor the JPEG (3) guard, so the next click
        /// on either encoder button is always sent.
        /// </summary>
        private void radioButton_Native_Click(object sender, RoutedEventArgs e)
        {
            if (gCastingMode != 0) gCastingMode = 0;
            else return;
            if (castingSettings != null)
            {
                int nativeEnable_ = 0;
                nativeEnable_ = Main.IniConfig.IniConfig.ReadIni("CLIENT_SETTINGS", "nativeEnable", nativeEnable_, mainWindow.ClientSettingPath);
                if (nativeEnable_ == 0)
                {
                    int flag = 0;
                    flag = Main.IniConfig.IniConfig.ReadIni("CLIENT_SETTINGS", "startMa", flag, mainWindow.ClientSettingPath);
                    if (forNativeWnd == null)
                        forNativeWnd = new SoftwareCloseWndForNative(MainWindow);
                    if (this.forNativeWnd.IsVisible == false && flag == 0)
                        forNativeWnd.Show();
                    if (flag == 1)
                        Main.IniConfig.IniConfig.WriteIni("CLIENT_SETTINGS", "nativeEnable", 1, mainWindow.ClientSettingPath);
                }
                timer_RadioButtonDisEnable.Start();
                castingSettings.SwitchScreenCastingMode(0);
                castingSettings.SetEncoder(0);
                gEncoder = 2;
            }
        }

        private int preConnectMode = 0;

        /// <summary>
        /// Only mode 3 has an effect, and it is stored as 2, the same value the JPEG click uses.
        /// The next projection click then checks JPEG.
        /// </summary>
        public void GetPreConnectMode(int mode)
        {
            if (mode == 3) preConnectMode = 2;
        }

        /// <summary>
        /// Clears nativeEnable in the client config. If the last encoder choice was JPEG
        /// (preConnectMode 2), JPEG is checked first. Setting IsChecked in code raises Checked but
        /// not Click, so the VIP check in radioButton_JPEG_Click does not run here. The casting
        /// mode sent is 1 for AVC and 3 for JPEG.
        /// </summary>
        private void radioButton_Projection_Click(object sender, RoutedEventArgs e)
        {
            if (gCastingMode != 1) gCastingMode = 1;
            else return;
            if (castingSettings != null)
            {
                EvlaZo.Main.IniConfig.IniConfig.WriteIni("CLIENT_SETTINGS", "nativeEnable", 0, mainWindow.ClientSettingPath);
                timer_RadioButtonDisEnable.Start();
                if (preConnectMode == 2)
                {
                    radioButton_JPEG.IsChecked = true;
                }

                if (radioButton_AVC.IsChecked == true)
                    castingSettings.SwitchScreenCastingMode(1);
                else if (radioButton_JPEG.IsChecked == true)
                    castingSettings.SwitchScreenCastingMode(3);
            }
        }
        #endregion

        #region SetEncoder
        /// <summary>
        /// Sends encoder 1 and records preConnectMode 1, so a later projection switch keeps AVC.
        /// </summary>
        private void radioButton_AVC_Click(object sender, RoutedEventArgs e)
        {
            if (gEncoder != 1) gEncoder = 1;
            else return;
            if (castingSettings != null)
            {
                timer_RadioButtonDisEnable.Start();
                castingSettings.SetEncoder(1);
                preConnectMode = 1;
            }
        }

        /// <summary>
        /// Non-VIP users get the purchase tip, and AVC is checked in code. That raises AVC's
        /// Checked event but not its Click, so no encoder change is sent. VIP users send encoder 3
        /// and record preConnectMode 2 for the next projection switch.
        /// </summary>
        private void radioButton_JPEG_Click(object sender, RoutedEventArgs e)
        {
            if (!TGWebUserHandler.Instance.isVipOne())
            {
                PopupWndManager.Instance.ShowBuyVipTip(this);
                radioButton_AVC.IsChecked = true;
            }
            else
            {
                if (gEncoder != 3) gEncoder = 3;
                else return;
                if (castingSettings != null)
                {
                    timer_RadioButtonDisEnable.Start();
                    castingSettings.SetEncoder(3);
                    preConnectMode = 2;
                }
            }
        }
        #endregion

        /// <summary>
        /// The two screenshot buttons share gScreenShot and send setting code 12 with value 0 or 1.
        /// </summary>
        private void radioButton_HC_Click(object sender, RoutedEventArgs e)
        {
            if (gScreenShot != 0) gScreenShot = 0;
            else return;
            if (castingSettings != null)
            {
                timer_RadioButtonDisEnable.Start();
                castingSettings.MobileSetting(12, 0, true);
            }
        }

        private void radioButton_SC_Click(object sender, RoutedEventArgs e)
        {
            if (gScreenShot != 1) gScreenShot = 1;
            else return;
            if (castingSettings != null)
            {
                timer_RadioButtonDisEnable.Start();
                castingSettings.MobileSetting(12, 1, true);
            }
        }

        #region MotionQuality
        /// <summary>
        /// The four DPQ buttons send setting code 11 with values 0 to 3, which matches the
        /// gDynQuality table above. The field is shared with the motion slider, so a value already
        /// sent from either side is not sent again.
        /// </summary>
        private void radioButton_DPQ1_Click(object sender, RoutedEventArgs e)
        {
            if (gDynQuality != 0) gDynQuality = 0;
            else return;
            if (castingSettings != null)
            {
                timer_RadioButtonDisEnable.Start();
                castingSettings.MobileSetting(11, 0, true);
            }
        }

        private void radioButton_DPQ2_Click(object sender, RoutedEventArgs e)
        {
            if (gDynQuality != 1) gDynQuality = 1;
            else return;
            if (castingSettings != null)
            {
                timer_RadioButtonDisEnable.Start();
                castingSettings.MobileSetting(11, 1, true);
            }

        }

        private void radioButton_DPQ3_Click(object sender, RoutedEventArgs e)
        {
            if (gDynQuality != 2) gDynQuality = 2;
            else return;
            if (castingSettings != null)
            {
                timer_RadioButtonDisEnable.Start();
                castingSettings.MobileSetting(11, 2, true);
            }
        }

        private void radioButton_DPQ4_Click(object sender, RoutedEventArgs e)
        {
            if (gDynQuality != 3) gDynQuality = 3;
            else return;
            if (castingSettings != null)
            {
                timer_RadioButtonDisEnable.Start();
                castingSettings.MobileSetting(11, 3, true);
            }
        }
        #endregion

        #region Resplution
        /// <summary>
        /// Called only by the 1080P and 720P buttons. A non-VIP user gets the purchase tip and is
        /// moved to 640P when the current resolution is 640, and to 480P otherwise. gResolution is
        /// set to 2 or 3 to match, so the radio button and the guard field stay in step. Returns
        /// false in that case, and the caller then sends nothing.
        /// </summary>
        private bool ResolutionSettingCheck()
        {
            if (!TGWebUserHandler.Instance.isVipOne())
            {
                PopupWndManager.Instance.ShowBuyVipTip(this);

                if (castingSettings.getResolution() == 640)
                {
                    radioButton_640P.IsChecked = true;
                    setGResolutionVal(2);
                }
                else {
                    radioButton_480P.IsChecked = true;
                    setGResolutionVal(3);
                }

                return false;
            }
            return true;
        }

        private void radioButton_1080P_Click(object sender, RoutedEventArgs e)
        {
            if (!ResolutionSettingCheck())
            {
            }
            else
            {
                if (gResolution != 0) gResolution = 0; else return;
                if (castingSettings != null)
                {
                    timer_RadioButtonDisEnable.Start();
                    castingSettings.MobileSetting(9, 0, true);
                }
            }
           
        }

        private void radioButton_720P_Click(object sender, RoutedEventArgs e)
        {
            if (!ResolutionSettingCheck())
            {
            }
            else
            {
                if (gResolution != 1) gResolution = 1;
                else return;
                if (castingSettings != null)
                {
                    timer_RadioButtonDisEnable.Start();
                    castingSettings.MobileSetting(9, 1, true);
                }
            }    
        }

        /// <summary>
        /// 640P and 480P are not VIP-gated; they send setting code 9 with values 2 and 3.
        /// </summary>
        private void radioButton_640P_Click(object sender, RoutedEventArgs e)
        {
            if (gResolution != 2) gResolution = 2;
            else return;
            if (castingSettings != null)
            {
                timer_RadioButtonDisEnable.Start();
                castingSettings.MobileSetting(9, 2, true);
            }
        }

        private void radioButton_480P_Click(object sender, RoutedEventArgs e)
        {
            if (gResolution != 3) gResolution = 3;
            else return;
            if (castingSettings != null)
            {
                timer_RadioButtonDisEnable.Start();
                castingSettings.MobileSetting(9, 3, true);
            }
        }

        /// <summary>
        /// Lets outside code align gResolution with the resolution in effect, using the index table
        /// on gResolution.
        /// </summary>
        public void setGResolutionVal(int val)
        {
            gResolution = val;
        }
        #endregion

        #region Click each setting item for log
        private void radioButton_Native_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Log.UserDebug(mainWindow?.DevViewModel?.DevModel?.DevSerial, this.GetType().Name, "", "radioButton_Native_PreviewMouseLeftButtonDown: IsChecked: " + radioButton_Native.IsChecked + " castingSettings: " + castingSettings);
            if (radioButton_Native.IsChecked == false)
            {
            }
        }

        private void radioButton_Projection_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Log.UserDebug(mainWindow?.DevViewModel?.DevModel?.DevSerial, this.GetType().Name, "", "radioButton_Projection_PreviewMouseLeftButtonDown: IsChecked: " + radioButton_Projection.IsChecked + " castingSettings: " + castingSettings);
            if (radioButton_Projection.IsChecked == false)
            {
            }
        }

        private void radioButton_AVC_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Log.UserDebug(mainWindow?.DevViewModel?.DevModel?.DevSerial, this.GetType().Name, "", "radioButton_AVC_PreviewMouseLeftButtonDown: IsChecked: " + radioButton_AVC.IsChecked + " castingSettings: " + castingSettings);
            if (radioButton_AVC.IsChecked == false)
            {
            }
        }

        private void radioButton_JPEG_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Log.UserDebug(mainWindow?.DevViewModel?.DevModel?.DevSerial, this.GetType().Name, "", "radioButton_JPEG_PreviewMouseLeftButtonDown: IsChecked: " + radioButton_JPEG.IsChecked + " castingSettings: " + castingSettings);
            if (radioButton_JPEG.IsChecked == false)
            {
            }
        }

        private void radioButton_HC_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (radioButton_HC.IsChecked == false)
            {
            }
        }

        private void radioButton_SC_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (radioButton_SC.IsChecked == false)
            {
            }
        }

        private void radioButton_DPQ1_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (radioButton_DPQ1.IsChecked == false)
            {
            }
        }

        private void radioButton_DPQ2_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (radioButton_DPQ2.IsChecked == false)
            {
            }
        }

        private void radioButton_DPQ3_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (radioButton_DPQ3.IsChecked == false)
            {
            }
        }

        private void radioButton_DPQ4_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (radioButton_DPQ4.IsChecked == false)
            {
            }
        }

        /// <summary>
        /// Runs before the box toggles, so the current state is the old one: a checked box is about
        /// to turn off and sends 0, and an unchecked box sends 1.
        /// </summary>
        private void ucCheckBox_HighFrameRate_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (ucCheckBox_HighFrameRate.IsChecked == true)
            {
                if (castingSettings != null) castingSettings.SetHighFrameRate(0);
            }
            else
            {
                if (castingSettings != null) castingSettings.SetHighFrameRate(1);
            }
        }
        #endregion

        private void SwitchInputBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {

            }
            catch (Exception ex)
            {

            }
        }

        #region Screen Aspect Ration
        /// <summary>
        /// Loads the saved stretch flag into the box without raising its Click handler.
        /// </summary>
        public void InitAspect_RatioChecked()
        {
            if (this.ucCheckBox_Aspect_Ratio != null)
            {
                ucCheckBox_Aspect_Ratio.IsChecked = GlobalSettingValue.getInstance().GetScreenAspectRatioStretchFlag();
            }
        }

        /// <summary>
        /// Saves the bool's string form ("True" or "False"). The mirror margins are recalculated
        /// only in maximised or full-screen display, since the other layouts are not changed here.
        /// </summary>
        private void ucCheckBox_Aspect_Ratio_Click(object sender, RoutedEventArgs e)
        {
            GlobalSettingValue.getInstance().SaveScreenAspectRatioStretchFlag(ucCheckBox_Aspect_Ratio.IsChecked.ToString());
            if (mainWindow != null && (mainWindow.IsMaxDispaly || mainWindow.IsFullDisplay))
            {
                mainWindow.ChangeMirrorMarginSize();
            }
        }
        #endregion

        #region Develop Mode
        private int clickCountNum = 0;
        /// <summary>
        /// A hidden counter: the seventh click turns on developer mode, opens the developer popup,
        /// fills the debug info and resets the count. The counter resets only when mainWindow
        /// exists.
        /// </summary>
        private void Image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            clickCountNum++;
            if (mainWindow != null && clickCountNum == 7)
            {
                clickCountNum = 0;
                Constants.DeveloperModeFlag = true;
                this.MainWindow._developModePop.IsOpen = true;
                InitDebugInfo();
            }
        }

        /// <summary>
        /// Collects OS, runtime, permission and embedded-browser state into DebugStaticList for the
        /// developer popup, then starts the server polling loop. Any exception is logged, and the
        /// fields set before it keep their values.
        /// </summary>
        public void InitDebugInfo()
        {
            try
            {
                DebugStaticList.SystemVer = System.Environment.OSVersion.ToString();
                DebugStaticList.SystemFIPS = Md5Helper.CheckMD5Effectiveness(mainWindow).ToString() ?? "";
                DebugStaticList.SystemAuthority = CommonHelper.getAuthority();
                CommonHelper.ReadProgramDataRights(Constants.TG_TEMP_PATH);
                DebugStaticList.DataPathPermissions = CommonHelper.HasProgramDataRights;
                DebugStaticList.NetVer = System.Environment.Version.ToString();

                if (AppCenterWebBrowser.Instance != null && AppCenterWebBrowser.Instance.GetWebBrowser() != null)
                {
                    DebugStaticList.IsCenterAccessible = AppCenterWebBrowser.Instance.GetWebBrowser().IsAccessible.ToString();
                    DebugStaticList.IsCenterActivating = AppCenterWebBrowser.Instance.GetWebBrowser().IsActivating.ToString();
                    DebugStaticList.IsCenterBrowserInitialized = AppCenterWebBrowser.Instance.GetWebBrowser().IsBrowserInitialized.ToString();
                    DebugStaticList.IsCenterDisposed = AppCenterWebBrowser.Instance.GetWebBrowser().IsDisposed.ToString();
                    DebugStaticList.IsCenterHandleCreated = AppCenterWebBrowser.Instance.GetWebBrowser().IsHandleCreated.ToString();
                }

                GetServerStatus();

            }
            catch (Exception ex)
            {
                Log.SystemErr(mainWindow?.DevViewModel?.DevModel?.DevSerial, this.GetType().Name, "", "Get Debug Info error. " + ex.ToString());
            }

        }

        /// <summary>
        /// A background thread loops while DeveloperModeFlag stays true, once every 3 s. It picks
        /// the global or China server by Constants.International, resolves its IP, and pings it
        /// with a 4-byte ASCII payload, a 1000 ms timeout and DontFragment set. Success colours the
        /// round-trip and TTL labels green and stores both values; any failure goes through
        /// SetServerFailDatum. Each call starts a new thread, so opening developer mode again while
        /// the flag is still true adds another loop.
        /// </summary>
        private void GetServerStatus()
        {
            Thread thread = new Thread(() =>
            {
                while (Constants.DeveloperModeFlag)
                {
                    try
                    {
                        if (Constants.International)
                        {
                            DebugStaticList.ServerDomain = AppCenterConstant.WEB_SERVER_URL_GLOBAL;
                        }
                        else
                        {
                            DebugStaticList.ServerDomain = AppCenterConstant.WEB_SERVER_URL_CHINA;
                        }
                        string serverIp = EvlaZo.Common.NetHelper.GetDomainIP(DebugStaticList.ServerDomain);
                        if (!StringHelper.IsNullOrEmpty(serverIp))
                        {
                            DebugStaticList.ServerIp = serverIp;
                            Ping pingSender = new Ping();
                            PingOptions options = new PingOptions();
                            options.DontFragment = true;
                            string data = "test";
                            byte[] buffer = Encoding.ASCII.GetBytes(data);
                            int timeout = 1000;

                            PingReply pingReply = pingSender.Send(serverIp, timeout, buffer, options);

                            if (pingReply.Status == IPStatus.Success)
                            {
                                this.Dispatcher.Invoke(() =>
                                {
                                    mainWindow.ServerRoundtripTime.Foreground = new SolidColorBrush(Colors.Green);
                                    mainWindow.ServerTTL.Foreground = new SolidColorBrush(Colors.Green);
                                });
                                DebugStaticList.IsServerConnected = true;
                                DebugStaticList.ServerRoundtripTime = pingReply.RoundtripTime;
                                DebugStaticList.ServerTTL = pingReply.Options.Ttl;
                            }
                            else
                            {
                                SetServerFailDatum();
                                Log.SystemErr(mainWindow?.DevViewModel?.DevModel?.DevSerial, this.GetType().Name, "", "Failure： " + pingReply.Status.ToString());
                            }
                        }
                        else
                        {
                            DebugStaticList.ServerIp = "";
                            SetServerFailDatum();
                        }
                    }
                    catch (Exception ex)
                    {
                        SetServerFailDatum();
                        Log.SystemErr(mainWindow?.DevViewModel?.DevModel?.DevSerial, this.GetType().Name, "", "GetServerStatus error. " + ex.ToString());
                    }

                    Thread.Sleep(3000);
                }
            });
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// Marks the server as unreachable: the labels turn red on the UI thread, and the connected
        /// flag, round-trip time and TTL are reset to false and zero.
        /// </summary>
        private void SetServerFailDatum()
        {
            this.Dispatcher.Invoke(() =>
            {
                mainWindow.ServerRoundtripTime.Foreground = new SolidColorBrush(Colors.Red);
                mainWindow.ServerTTL.Foreground = new SolidColorBrush(Colors.Red);
            });
            DebugStaticList.IsServerConnected = false;
            DebugStaticList.ServerRoundtripTime = 0;
            DebugStaticList.ServerTTL = 0;
        }
        #endregion

        #region Under connectting tip
        private AdbTcpIpTip tcpTip;
        /// <summary>
        /// Passes the new state to the client settings first. When it is turned on, any earlier tip
        /// window is closed and a new one is shown. Errors, for example a sender that is not a
        /// CheckBox, are logged.
        /// </summary>
        private void TCPIPCheckBox_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                bool status = (sender as System.Windows.Controls.CheckBox).IsChecked.Value;
                clientSettings.SetTcpIpStatus(status);

                if (status)
                {
                    if (tcpTip != null)
                    {
                        tcpTip.Close();
                        tcpTip = null;
                    }
                    tcpTip = new AdbTcpIpTip(MainWindow);
                    tcpTip.Show();
                }
                Log.SystemInfo(mainWindow?.DevViewModel?.DevModel?.DevSerial, this.GetType().Name, "", "Change tcpip status: " + status);
            }
            catch (Exception ex)
            {
                Log.SystemErr(mainWindow?.DevViewModel?.DevModel?.DevSerial, this.GetType().Name, "", "Change tcpip status error. " + ex.ToString());
            }
        }

        #endregion

        private Timer m_showLableTip;

        private ProjectionNoticeWnd projectionNeedLockApp;

        /// <summary>
        /// Returns false without showing anything when no device is connected or when
        /// getProjectionLockAppTip is true for this device's serial. Otherwise any previous notice
        /// is closed, and a new one is created with this window or the main window as owner,
        /// depending on isOpenOnSettingWnd, then shown, and true is returned.
        /// </summary>
        public bool ShowProjectionNeedLockAppWndTip(bool isOpenOnSettingWnd)
        {
            if (!MainWindow.IsDeviceConnected() || GlobalSettingValue.getInstance().getProjectionLockAppTip(MainWindow?.DevViewModel?.DevModel?.DevSerial))
            {
                return false;
            }

            if (projectionNeedLockApp != null)
            {
                projectionNeedLockApp.CloseWnd();
                projectionNeedLockApp = null;
            }
            if (isOpenOnSettingWnd)
            {
                projectionNeedLockApp = new ProjectionNoticeWnd(this, MainWindow?.DevViewModel?.DevModel?.DevSerial);
            }
            else
            {
                projectionNeedLockApp = new ProjectionNoticeWnd(MainWindow, MainWindow?.DevViewModel?.DevModel?.DevSerial);
            }
            projectionNeedLockApp.ShowWnd();
            return true;
        }

        public void ShowFps(int fps)
        {
            clientSettings.ShowFps(fps);
        }

        #region DeviceListBox
        private void DeviceListBoxLoaded(object sender, RoutedEventArgs e)
        {
            InitDeviceListBox();
        }

        /// <summary>
        /// Rebuilds the list from connectlist.ini under the temp config folder and does nothing
        /// when the folder or file is missing.
        /// </summary>
        public void InitDeviceListBox()
        {
            if (_deviceListBox != null)
            {
                _deviceListBox.Items.Clear();
                string configDir = Constants.TG_TEMP_PATH + "\\resource\\config\\";
                string filepath = null;

                filepath = configDir + "connectlist.ini";

                if (Directory.Exists(configDir) && File.Exists(filepath))
                {
                    List<string> sections = IniConfig.ReadSections(filepath);
                    if (sections != null && sections.Count > 0)
                    {
                        foreach (string mandIde in sections)
                        {
                            int ConfirmConnectEnable = 0;
                            string nameStr = string.Empty;
                            bool autoConnect = false;
                            ConfirmConnectEnable = IniConfig.ReadIni(mandIde, "ConfirmConnect", ConfirmConnectEnable, filepath);
                            nameStr = IniConfig.ReadIni(mandIde, "productName", filepath);
                            if (ConfirmConnectEnable == 1)
                            {
                                autoConnect = true;
                            }

                            if (!String.IsNullOrEmpty(nameStr))
                            {
                                nameStr = nameStr.Insert(0, ", ");
                            }
                        }
                    }
                }
            }
        }

        private void Device_Manager_Click(object sender, RoutedEventArgs e)
        {
            SetTabControlSelected(12);
        }
        #endregion

        private void shotMouseUnlockLocation_Click(object sender, RoutedEventArgs e)
        {
            GlobalSettingValue.getInstance().SetUnLockShotMouseShowOnCenter(shotMouseUnlockLocation.IsChecked.Value);
        }

        /// <summary>
        /// Clicking the text label next to a render or decode option checks its radio button, which
        /// in turn runs that button's Checked handler.
        /// </summary>
        private void DirectXRadioText_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.radioButton_DirectX.IsChecked = true;
        }

        private void GDIRadioText_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.radioButton_GDI.IsChecked = true;
        }

        private void HardwareRadioText_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.radioButton_HWD.IsChecked = true;
        }

        private void SoftwareRadioText_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.radioButton_SFD.IsChecked = true;
        }

        /// <summary>
        /// Returns null when the 720P control does not exist yet, so callers can tell "not built"
        /// apart from unchecked.
        /// </summary>
        public bool? GetRadioButton720PIsChecked()
        {
            if (radioButton_720P != null)
                return radioButton_720P.IsChecked;
            return null;
        }

        /// <summary>
        /// Delegates to the view model, so it requires DataContext to still be a
        /// SoftwareSettingViewModel.
        /// </summary>
        public int GetBitRateSize()
        {
            return (this.DataContext as SoftwareSettingViewModel).GetBitRateSelectSize();
        }
    }
}
