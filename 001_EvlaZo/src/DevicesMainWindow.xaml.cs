/*
 * Part of the device window: it works out per-device config file paths, holds the window's display
 * flags (portrait, maximized, full display, bar state), sizes and places the window and its mirror
 * area, toggles the top and right bars, and opens the key-map drag editor. Bar toggles call
 * RefreshDevWndSizeAndLoction, which either derives the window size from a height and
 * _picAspectRatio and moves the window through CheckWindowIsInScreenRanger, or recomputes the
 * mirror margins when maximized or in full display. Window size, location and state events run
 * ControlWindowSizeChanged and ChangeGameHotKeyLocAndSize, so the hot key overlay window keeps
 * covering _screenAutoGird. These paths share _barSize, _picAspectRatio, the IsMaxDispaly and
 * IsFullDisplay flags, and whether the top bar has height 40.
 */
using HandyControl.Controls;
using Jint;
using OpenCvSharp;
using SkiaSharp;
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Threading;
using EvlaZo.AppCenter;
using EvlaZo.AppCenter.Event;
using EvlaZo.Common;
using EvlaZo.Connect;
using EvlaZo.Connect.ConnectManager;
using EvlaZo.GameHotKey.Handler;
using EvlaZo.GameHotKey.Lock;
using EvlaZo.GameHotKey.Model;
using EvlaZo.GameHotKey.Widget.KeysList;
using EvlaZo.Interface;
using EvlaZo.Main;
using EvlaZo.Main.Encrypt;
using EvlaZo.Main.Tips;
using EvlaZo.Pages;
using NotifyIcon = HandyControl.Controls.NotifyIcon;
using EvlaZo.Helper;




namespace EvlaZo;

public partial class DevicesMainWindow : GlowWindow, IDevMainWndProvider, ITGWebUserVipForShowMouseOnMoblie
{
    #region 弹出窗口
    private SoftwareCloseWnd softwareCloseWnd;
    private SoftwareCloseCurrentWnd softwareCloseCurrentWnd;
    private KeyPopShow shortcutConflictShow;
    private OptimizeReferenceWnd optimizeReferenceWnd;

    #endregion

    #region NeedLockApp 监听

    private System.Threading.Timer ProjectionNeedLockAppTimer, NeedLockAppTimer;
    private NeedLockAppWnd needLockAppWnd;

    #endregion

    private HighRefreshRateTip highRefreshRateTip;

    private double _resizeCheckWidth;
    private double _resizeCheckHieght;
    private int totalX;
    private int totalY;
    private const int mouseRespRate = 125;
    private const int rate = 8;
    private const int DVICE_NUMS = 4;
    protected EncryptDecryptWnd encryptDecryptWnd;

    #region 界面显示和更新及操控相关UI变量定义

    [DllImport("user32.dll", CharSet = CharSet.Auto)]
    public static extern bool AnimateWindow(IntPtr hwnd, int dwTime, int dwFlags);

    private string _tempPackageName = null;
    private GameHotKeyDragDlg m_gameHotKeyDragDlg;


    public DevViewModel DevViewModel { get; set; }

    public EvlaZo.View.SettingView.SettingsManager SettingsManager { get; set; }

    public ConnectControlManager ConnectControlManager { get; set; }

    private string castSettingPath;

    /// <summary>
    /// Per-device cast settings file. When a device is connected or a connection manager exists and
    /// the serial is not empty, the name becomes cast_setting plus "_" plus the serial, with dots
    /// and colons turned into underscores ("ab.cd:12" gives cast_setting_ab_cd_12.ini). A missing
    /// file is first created empty, then overwritten by the shared cast template if that template
    /// exists. The shared template path is returned when there is no connection, when the serial is
    /// empty, or after any exception. The setter ignores its value.
    /// </summary>
    public string CastSettingPath
    {
        get
        {
            try
            {
                if (IsDeviceConnected() || (null != ConnectControlManager))
                {
                    string DevSerial = string.IsNullOrEmpty(DevViewModel.DevModel.DevSerial) ? "" : (string.IsNullOrEmpty(DevViewModel.DevModel.DevSerial)) ? DevViewModel.DevModel.DevSerial : DevViewModel.DevModel.DevSerial;
                    if (!string.IsNullOrEmpty(DevSerial))
                    {
                        DevSerial = DevSerial.Insert(0, "_");
                        castSettingPath = Constants.TG_TEMP_CONFIG_PATH + "" + Path.DirectorySeparatorChar + "cast_setting" + DevSerial.Replace(".", "_").Replace(":", "_") + ".ini";
                        if (!File.Exists(castSettingPath))
                        {
                            FileOperate.WriteFile(castSettingPath, "");
                            if (File.Exists(Constants.TG_TEMP_CONFIG_CAST_PATH))
                            {
                                FileOperate.FileCoppy(Constants.TG_TEMP_CONFIG_CAST_PATH, castSettingPath);
                            }
                        }
                        return castSettingPath;
                    }
                }
                else
                {
                    //断开连接
                    castSettingPath = null;
                } 
            }
            catch (Exception e)
            {
                Log.UserErr(DevViewModel.DevModel.DevSerial, this.GetType().Name, "", "Get cast setting path fail: " + DevViewModel.DevModel.DevSerial + "  " + e.ToString());
            }
            return Constants.TG_TEMP_CONFIG_CAST_PATH;
        }
        set
        {
        }
    }

    public MessageHandler MessageHandler { get; set; }

    /// <summary>
    /// The confirm prompt for a newly found device; the USB device manager reads its answer.
    /// </summary>
    public DeviceConnectConfirmWnd ConnectConfirm = null;

    /// <summary>
    /// Key list rows ask the window whether this is the international build.
    /// </summary>
    public static bool International => Constants.International;

    /// <summary>
    /// The connection of this window: screen data, picture size and the device's info.
    /// </summary>
    public ConnectControlManager getConnectionLogic()
    {
        return ConnectControlManager;
    }

    /// <summary>
    /// The USB device manager's messages (module, message, serial, two values) go to the window's
    /// queue as head, message and the first value, which the DM_Msg* methods take.
    /// </summary>
    public void SendMessage(int module, int message, object serial, object value1, object value2)
    {
        MessageHandler?.EnqueueTask(module, message, value1);
    }

    /// <summary>
    /// The aim mode's mouse listener: raw mouse moves reach MouseEventManager through the connect
    /// window while this is its device window, so starting it makes this window that one.
    /// Stopping leaves it to deactivation.
    /// </summary>
    public void ListenMosueEvent(bool listen)
    {
        if (listen) ConnectManagerWindow.HANDLE_MAIN_DEV_WINDOWS = this;
    }

    /// <summary>
    /// The direction key setting tip (go to the guide, or set automatically).
    /// </summary>
    public void ShowDirectionSetTipWnd()
    {
        // The tip's "no longer tip" box saves the package (fixed form) and the time under this flag.
        string flag = getGameControlMode()?.getValueFromObject(GameHotkeyConstant.GAME_HOT_KEY_RANDOM_SET_TIP_FLAG, null)?.ToString();
        if (flag != null && flag.Split(',')[0] == EvlaZo.Helper.GlobalConfigHelper.Instance.ToFixed20String(getGameControlMode().getPackName())) return;
        PopupDevWndManager?.ShowDirectionSetWnd(this);
    }

    /// <summary>
    /// While a shadow edge is dragged the device panel is hidden and only the dragged edge's bar
    /// stays shown (this window has a top and a right bar); all true shows them again. Opacity
    /// keeps the bars' own shown/hidden state and the layout as they are.
    /// </summary>
    public void DragShowOrHideUIElements(bool screen, bool top, bool bottom, bool left, bool right)
    {
        _deviceShowPanelContainer.Visibility = screen ? Visibility.Visible : Visibility.Collapsed;
        _TopBarPanel.Opacity = top ? 1 : 0;
        _rightBarPanel.Opacity = right ? 1 : 0;
    }


    private bool _showMouseOnMobileFlag = false;

    public bool ShowMouseOnMobileFlag
    {
        get { return _showMouseOnMobileFlag; }
        set { _showMouseOnMobileFlag = value; }
    }

    private bool isMultiSupportCallback = false;

    public bool IsMultiSupportCallback
    {
        get { return isMultiSupportCallback; }
        set { isMultiSupportCallback = value; }
    }

    private string _dstIniPath;

    /// <summary>
    /// Holds only what callers assign; nothing in this part reads it.
    /// </summary>
    public string DstIniPath
    {
        get { return _dstIniPath; }
        set { _dstIniPath = value; }
    }

    private string _windowCfg;

    /// <summary>
    /// Per-device window config file, named the same way as CastSettingPath but with the window_cfg
    /// prefix and no template copy. Without a usable serial it falls back to a shared
    /// window_cfg.ini, created empty if missing. After an exception it returns whatever _windowCfg
    /// already held, which may be an earlier path or null.
    /// </summary>
    public string WindowCfg
    {
        get
        {
            try
            {
                if (IsDeviceConnected() || (null != ConnectControlManager))
                {
                    string DevSerial = string.IsNullOrEmpty(DevViewModel.DevModel.DevSerial) ? "" : (string.IsNullOrEmpty(DevViewModel.DevModel.DevSerial)) ? DevViewModel.DevModel.DevSerial : DevViewModel.DevModel.DevSerial;
                    if (!string.IsNullOrEmpty(DevSerial))
                    {
                        DevSerial = DevSerial.Insert(0, "_");
                        _windowCfg = Constants.TG_TEMP_CONFIG_PATH + "" + Path.DirectorySeparatorChar + "window_cfg" + DevSerial.Replace(".", "_").Replace(":", "_") + ".ini";
                        if (!File.Exists(_windowCfg))
                        {
                            FileOperate.WriteFile(_windowCfg, "");
                        }
                        return _windowCfg;
                    }
                }
                _windowCfg = Constants.TG_TEMP_CONFIG_PATH + "" + Path.DirectorySeparatorChar + "window_cfg" + ".ini";
                if (!File.Exists(_windowCfg))
                {
                    FileOperate.WriteFile(_windowCfg, "");
                }
            }
            catch (Exception e)
            {
                Log.SystemErr(DevViewModel.DevModel.DevSerial, this.GetType().Name, "", "get windows config path:[" + _windowCfg + "] >>> error... " + e.Message + " ");

            }
            return _windowCfg;
        }
    }



    //resolution data
    private object _resolutionChangeLock =  new object();
    private bool _isPortrait = false;

    /// <summary>
    /// Both accessors take _resolutionChangeLock, so callers on any thread read and write the
    /// orientation through the same monitor.
    /// </summary>
    public bool IsPortrait
    {
        get
        {
            lock (_resolutionChangeLock)
            {
                return _isPortrait;
            }
        }
        set
        {
            lock (_resolutionChangeLock)
            {
                _isPortrait = value;
            }
        }
    }

    //top and right bar display
    private bool _isShowAllBar = false;

    /// <summary>
    /// True means the bars are currently collapsed to show all of the picture. The toggles read it
    /// to decide which way to switch, so it must match what the bars actually show.
    /// </summary>
    public bool IsShowAllBar
    {
        get { return _isShowAllBar; }
        set { _isShowAllBar = value; }
    }

    private bool _isShowRightBar = true;

    public bool IsShowRightBar
    {
        get { return _isShowRightBar; }
        set { _isShowRightBar = value; }
    }

    private bool _isFullDisplay;
    public bool IsFullDisplay
    {
        get { return _isFullDisplay; }
        set { _isFullDisplay = value; }
    }

    /// <summary>
    /// The public field and the property share the same storage, so a write through either one
    /// changes how layout and sizing behave.
    /// </summary>
    public bool _isMaxDispaly;

    public bool IsMaxDispaly
    {
        get { return _isMaxDispaly; }
        set { _isMaxDispaly = value; }
    }

    private bool _isConnectDev;

    public bool IsConnectDev
    {
        get { return _isConnectDev; }
        set { _isConnectDev = value; }
    }

    private double _picAspectRatio = 0;
    /// <summary>
    /// Width divided by height of the mirrored picture: RefreshDevWndSizeAndLoction multiplies a
    /// height by it and the margin code divides a width by it. This part only reads it; it stays 0
    /// until set elsewhere.
    /// </summary>
    public double PicAspectRatio
    {
        get
        {
            return _picAspectRatio;
        }
    }

    public GameKeyBoardHandler GameKeyBoardHandler { get; set; }

    private MobileSettingValue mbSetting;
    /// <summary>
    /// Created on first access and cached. If construction throws, nothing is cached and a
    /// MobileSettingValue built with null is returned, so the next access tries again with this
    /// window.
    /// </summary>
    public MobileSettingValue MobileSettingValue
    {
        get
        {
            try
            {
                if (null == mbSetting)
                {
                    mbSetting = new MobileSettingValue(this);
                }
                return mbSetting;
            }
            catch (Exception)
            {
                mbSetting = null;
                return new MobileSettingValue(null);
            }
        }
    }

    /// <summary>
    /// Decided by height alone: the bar toggles collapse the top bar to Height 0 and restore it to
    /// 40, so any other height counts as hidden.
    /// </summary>
    public bool TopBarIsVisible()
    {
        if (_TopBarPanel.Height == 40)
        {
            return true;
        }
        else return false;
    }

    /// <summary>
    /// 刷新窗体的大小和位置
    /// </summary>
    /// <param name="screenH"></param>
    public void RefreshDevWndSizeAndLoction(double screenH)
    {

        // Runs under _sizeChangeLock, so it never overlaps another refresh using the same lock. In
        // a normal window the mirror size is computed here and the window is moved; maximized or
        // full display only updates the mirror margins.
        lock (_sizeChangeLock)
        {
            double check_x = 0;
            double check_y = 0;
            double check_w = 0;
            double check_h = 0;

            double height = 0;
            double width = 0;

            // The current window centre, taken before any change, becomes the anchor the resized
            // window is centred on unless a saved location takes over.
            double centerX = Left + Width / 2;
            double centerY = Top + Height / 2;

            if (IsMaxDispaly == false && IsFullDisplay == false)
            {
                //记录位置大小
                if (GlobalConfigHelper.Instance.SettingsModel.IsRecordLocation)
                {
                    // With location recording on, the height passed in is replaced by the height
                    // saved for the current orientation. A visible top bar is then subtracted. A
                    // saved 800 with the bar shown gives 752, and _picAspectRatio 0.5625 makes the width
                    // 423.
                    int h = (int)screenH;


                    if (IsPortrait)
                    {
                        h = DevViewModel.MobileSettingsExModel.MobileSettingsModel.WindowLoctionModel.LoctionVerH;
                    }
                    else
                    {
                        h = DevViewModel.MobileSettingsExModel.MobileSettingsModel.WindowLoctionModel.LoctionHorH;
                    }
                    screenH = h;

                    if (TopBarIsVisible())
                    {
                        screenH = screenH - _barSize;
                    }
                }

                // The size passed on covers the mirror only; CheckWindowIsInScreenRanger mode 0
                // adds the visible bars back.
                height = screenH;
                width = screenH * _picAspectRatio;

                check_w = width;
                check_h = height;
                CheckWindowIsInScreenRanger(check_x, check_y, check_w, check_h, centerX, centerY, 0);
            }
            else
            {
                ChangeMirrorMarginSize();
            }
        }
    }

    //投屏区域大小改变
    private void _screenAutoGird_SizeChanged(object sender, SizeChangedEventArgs e)
    {
        ChangeMirrorMarginSize();

        ChangeGameHotKeyLocAndSize(true);
    }


    private int _barSize = 48;
    private int _sizeChangeVal = 0;

    /// <summary>
    /// Places the mirror grid inside the device tab. A normal window uses a zero margin because the
    /// window itself is sized to the picture. Maximized and full display letterbox the picture with
    /// margins. lr and ll are small edge offsets, 2 and 0 when maximized and 3 and 4 in full
    /// display.
    /// </summary>
    public void ChangeMirrorMarginSize()
    {
        // A value of 1 makes this method do nothing, so any margin already set stays as it is.
        if (_sizeChangeVal == 1) return;

        if (IsMaxDispaly == false && IsFullDisplay == false)
        {
            _screenAutoGird.Margin = MirrorMarginDefualt;
        }
        else
        {
            int lr = 2;
            int ll = 0;
            if (IsFullDisplay)
            {
                lr = 3;
                ll = 4;
            }
            if (IsPortrait)
            {
                // Portrait fills the height and splits the spare width evenly. A 1920 x 1040 tab
                // with _picAspectRatio 0.5 gives a 520 wide mirror and 700 on each side.
                double wh = _deviceShowTabItem.ActualHeight * _picAspectRatio;
                double w = (_deviceShowTabItem.ActualWidth - wh) / 2;
                MirrorMarginChanging.Left = w + lr;
                MirrorMarginChanging.Top = lr;
                MirrorMarginChanging.Right = w + ll;
                MirrorMarginChanging.Bottom = 4;

                // MirrorMarginChanging is a Thickness struct field changed in place, and assigning
                // it to Margin stores a copy, so the assignment is what applies the new edges.
                _screenAutoGird.Margin = MirrorMarginChanging;
            }
            else
            {
                // With this VIP level and stretch tiling both on, landscape fills the whole tab
                // with no letterbox.
                if (AppCenter.TGWebUserHandler.Instance.isVipOne() && GlobalConfigHelper.Instance.SettingsModel.IsStretchTile)
                {
                    _screenAutoGird.Margin = MirrorMarginDefualt;
                }
                else
                {
                    double hh = _deviceShowTabItem.ActualHeight;
                    double ww = _deviceShowTabItem.ActualHeight * _picAspectRatio;

                    // Landscape first fills the height and, if that is too wide, fills the width
                    // instead. A 1920 x 1040 tab at ratio 2.0 gives ww 2080, which is clamped to
                    // 1920 with hh 960. That leaves w 0 and h 40, so the margins are Left 3, Top
                    // 40 + lr, Right ll and Bottom 44.
                    if (ww > _deviceShowTabItem.ActualWidth)
                    {
                        ww = _deviceShowTabItem.ActualWidth;
                        hh = ww / _picAspectRatio;
                    }

                    double w = (_deviceShowTabItem.ActualWidth - ww) / 2;

                    double h = (_deviceShowTabItem.ActualHeight - hh) / 2;
                    // With the right bar gone, the right margin becomes 4 even when maximized.
                    if (!_rightBarPanel.IsVisible)
                    {
                        ll = 4;
                    }
                    MirrorMarginChanging.Left = w + 3;
                    MirrorMarginChanging.Top = h + lr;
                    MirrorMarginChanging.Right = w + ll;
                    MirrorMarginChanging.Bottom = h + 4;

                    _screenAutoGird.Margin = MirrorMarginChanging;
                }
            }
        }
    }

    private readonly Thickness MirrorMarginDefualt = new Thickness(0);

    private Thickness MirrorMarginChanging;

    private object _sizeChangeLock = new object();

    /// <summary>
    /// Moves and resizes the native window so a check_w x check_h rectangle is centred on an anchor
    /// point, within the screen area that CheckWindowLocationByAllScreens reports through its ref
    /// arguments. Only mode 0 changes the size; the incoming check_x and check_y are always
    /// replaced below.
    /// </summary>
    private void CheckWindowIsInScreenRanger(double check_x, double check_y, double check_w, double check_h, double centerX, double centerY, int mode)
    {

        double vx = SystemParameters.VirtualScreenLeft;
        double vy = SystemParameters.VirtualScreenTop;

        double vw = SystemParameters.VirtualScreenWidth;
        double vh = SystemParameters.VirtualScreenHeight;

        // 多屏幕切换获取计算出窗体坐标
        CheckWindowLocationByAllScreens(ref vx, ref vy, ref vw, ref vh, true);

        switch (mode)
        {
            case 0:
                // Mode 0 receives the mirror size only, so visible bars are added back. If the
                // total is wider than the screen, width is clamped and height recomputed from the
                // ratio without the bars. With vw 1920 and _picAspectRatio 2.0 that gives 1920 x 960.
                if (_rightBarPanel.IsVisible) check_w += _barSize;
                if (TopBarIsVisible()) check_h += _barSize;
                if (check_w > vw)
                {
                    check_w = vw;
                    // The recomputed height leaves out the top bar that was just added.
                    check_h = check_w / _picAspectRatio;
                }
                break;
            case -1:
                break;
            case 1:
                break;
            default:
                break;
        }

        var halfWidth = check_w / 2;
        var halfHeight = check_h / 2;

        // A saved location is a centre point, not a corner. A saved (0, 0) counts as nothing saved
        // and falls back to the current centre.
        if (GlobalConfigHelper.Instance.SettingsModel.IsRecordLocation)
        {
            int r_x = 0;
            int r_y = 0;

            r_x = DevViewModel.MobileSettingsExModel.MobileSettingsModel.WindowLoctionModel.LoctionX;
            r_y = DevViewModel.MobileSettingsExModel.MobileSettingsModel.WindowLoctionModel.LoctionY;

            if ((r_x == 0) && (r_y == 0))
            {
                check_x = centerX - halfWidth;
                check_y = centerY - halfHeight;
            }
            else
            {
                check_x = r_x - halfWidth;
                check_y = r_y - halfHeight;
            }
        }
        else
        {
            check_x = centerX - halfWidth;
            check_y = centerY - halfHeight;
        }

        // Only the right and bottom edges are limited, and the right-edge limit lets the left edge
        // sit as far as the screen's right border. With the right bar hidden, the bottom of the
        // window is kept at least half a bar (24) above the screen bottom.
        if (_rightBarPanel.IsVisible)
        {
            if (check_x > vx + vw) { check_x = vx + vw; }

            if (check_y > vy + vh) { check_y = vy + vh; }
        }
        else
        {
            if (check_x > vx + vw) { check_x = vx + vw; }

            if (check_y + halfHeight > vy + vh - _barSize / 2) { check_y = vy + vh - _barSize / 2 - halfHeight; }
        }

        // The values so far are in device-independent units, while MoveWindow takes physical
        // pixels, so they are scaled by the window's DPI. At scale 1.5, an x of 100 becomes 150.
        // The final false skips the repaint request.
        var dpi = VisualTreeHelper.GetDpi(this);
        Common.Win32Api.MoveWindow(MainHandle, (int)(check_x * dpi.DpiScaleX), (int)(check_y * dpi.DpiScaleY), (int)(check_w * dpi.DpiScaleX), (int)(check_h * dpi.DpiScaleY), false);
    }

    //更改中间区域的位置
    private void ChangeCenterGridLocAndSizeInCanvas()
    {
        try
        {
            int _h = 0;
            int _w = 0;
            if (TopBarIsVisible())
            {
                _h = _barSize;
            }
            if (_rightBarPanel.IsVisible)
            {
                _w = _barSize;
            }
            _centerGrid.Margin = new Thickness(0, _h, _w, 0);
        }
        catch (Exception e)
        {
            Log.SystemErr(DevViewModel.DevModel.DevSerial, this.GetType().Name, "", "Change Center Grid Loc And Size In Canvas Err. " + e.Message);
        }
    }
    //更改窗体大小
    public void CheckWindowSize(bool start)
    {
        if (IsMaxDispaly == false && IsFullDisplay == false)
        {
            if (start)
            {
                double vx = 0;
                double vy = 0;
                double vw = 0;
                double vh = 0;
                // 多屏幕切换获取计算出窗体坐标
                CheckWindowLocationByAllScreens(ref vx, ref vy, ref vw, ref vh, true);
                var halfScreenHeight = vh / 2;
                if ((Height) < halfScreenHeight)
                {
                    // 高度小于屏幕高度一半则使用最佳展示                   
                    ChangeWindowBestDisplay(true, false);
                }
            }
        }
    }

    /// <summary>
    /// Opens the key-map editor over the window. It first stops the smart macro tools, image
    /// seeking, the smart wheel and any wilderness brawl centre seek, hides the key mask on the PC
    /// and the phone, and clears macros, so nothing keeps acting on the picture while keys are
    /// edited. The dialog is created once and reused afterwards.
    /// </summary>
    public void ControlShowGameHotKeyDragWindow()
    {
        // getGameControlMode is called right after this, so the method stops here when there is no
        // connection.
        if (ConnectControlManager == null) return;
        if (this.getGameControlMode().getControlMacro() != null)
        {
            this.getGameControlMode().getControlMacro().ClearSmartKeyHandleToolsAndScreenInfoHandle();
            this.getGameControlMode().getControlMacro().stopMacroSmartImageSeek();
            this.getGameControlMode().GSGameControlSmartWheel.SmartWheelInitClearStop(1, false);
        }

        if (this.getGameControlMode().WildernessBrawlCenterPosImageSeekEle != null) this.getGameControlMode().WildernessBrawlCenterPosImageSeekEle.ControlImageSeekInitClearStop("CLEARANDSTOP", false);


        if (m_gameHotKeyDragDlg == null)
        {
            m_gameHotKeyDragDlg = new GameHotKeyDragDlg(this);
        }
        // 摁键模式打开，将Mask隐藏
        KeyMapDisplayMaskControl(false);
        if (ConnectControlManager != null)
        {
            //同步摁键mask的显示与关闭给手机显示
            ConnectControlManager.ChangeMobileHotKeyDisplay(false);
        }
        this.getGameControlMode().getControlMacro()?.MacroClearAndClose();

        // Maximized, the dialog covers the main grid exactly at its screen position, cannot be
        // drag-moved, and always shows its expand buttons.
        if (IsMaxDispaly)
        {
            System.Windows.Point groupPoint = m_MainWindowGrid.PointToScreen(new System.Windows.Point(0, 0));
            m_gameHotKeyDragDlg.Left = groupPoint.X;
            m_gameHotKeyDragDlg.Top = groupPoint.Y;
            m_gameHotKeyDragDlg.Width = m_MainWindowGrid.ActualWidth;
            m_gameHotKeyDragDlg.Height = m_MainWindowGrid.ActualHeight;
            m_gameHotKeyDragDlg.HotKeyDragGrid.Width = m_gameHotKeyDragDlg.Width;
            m_gameHotKeyDragDlg.HotKeyDragGrid.Height = m_gameHotKeyDragDlg.Height;
            m_gameHotKeyDragDlg._expandBtnGrid.Visibility = Visibility.Visible;
            m_gameHotKeyDragDlg.c_MacroExpandBtn.Visibility = Visibility.Visible;
            m_gameHotKeyDragDlg.IsNeedDragMove = false;
        }
        else
        {
            // Otherwise a 280 wide editing panel is added beside the window, unless that would be
            // wider than the screen, in which case the dialog keeps the window width and shows
            // expand buttons instead. For a 600 wide window on a 1920 screen, 880 fits, so the
            // dialog is 600 + 280 - 48 = 832 wide.
            int eWidth = 280;//编辑页的宽度

            double vx = 0;
            double vy = 0;
            double vw = SystemParameters.PrimaryScreenWidth;
            double vh = SystemParameters.PrimaryScreenHeight;
            // 多屏幕切换获取计算出窗体坐标
            CheckWindowLocationByAllScreens(ref vx, ref vy, ref vw, ref vh, true);
            int sw = (int)vw;//屏幕宽
            if (Width + eWidth > sw)
            {
                m_gameHotKeyDragDlg.Width = Width;
                m_gameHotKeyDragDlg._expandBtnGrid.Visibility = Visibility.Visible;
                m_gameHotKeyDragDlg.c_MacroExpandBtn.Visibility = Visibility.Visible;
            }
            else
            {
                m_gameHotKeyDragDlg._expandBtnGrid.Visibility = Visibility.Collapsed;
                m_gameHotKeyDragDlg.c_MacroExpandBtn.Visibility = Visibility.Collapsed;
                m_gameHotKeyDragDlg.Width = Width + eWidth - _barSize;
            }

            m_gameHotKeyDragDlg.Height = Height;
            // Right-to-left, the dialog grows leftwards: for the 832 wide example, Left moves 232
            // to the left of the window.
            if (m_MainWindowGrid.FlowDirection == FlowDirection.RightToLeft)
            {
                m_gameHotKeyDragDlg.Left = Left - (m_gameHotKeyDragDlg.Width - Width);
            }
            else
            {
                m_gameHotKeyDragDlg.Left = Left;
            }
            m_gameHotKeyDragDlg.Top = Top;
            m_gameHotKeyDragDlg.HotKeyDragGrid.Width = m_gameHotKeyDragDlg.Width;
            m_gameHotKeyDragDlg.HotKeyDragGrid.Height = m_gameHotKeyDragDlg.Height;
            m_gameHotKeyDragDlg.IsNeedDragMove = true;
        }
        m_gameHotKeyDragDlg.HotKeyDragGrid.FlowDirection = m_MainWindowGrid.FlowDirection;

        // The drag area is the mirror grid's offset inside the window (its margin plus the centre
        // grid's margin, less 1) together with its current size.
        double Drag_X = this._screenAutoGird.Margin.Left + this._centerGrid.Margin.Left - 1;
        double Drag_Y = this._screenAutoGird.Margin.Top + this._centerGrid.Margin.Top - 1;
        double Drag_W = this._screenAutoGird.ActualWidth;
        double Drag_H = this._screenAutoGird.ActualHeight;

        // The window cannot be resized while the editor is open, so the drag area stays valid.
        this.ResizeMode = ResizeMode.NoResize;
        //关闭所有弹出层
        this.getGameHotKeyShowWnd()?.MacroTipController?.Hide();
        this.getGameHotKeyShowWnd()?.MacroTipController?.IsNotPopup(true);
        m_gameHotKeyDragDlg.ShowDragDlg(Left, Top, Width, Height, Drag_X, Drag_Y, Drag_W, Drag_H);
        // The keys shown are those of the app object that KeysLock resolves from the current app.
        m_gameHotKeyDragDlg.startShowKeys(this.KeysLock.getLockedAppObject(this.getCurrentAppObject()));
        this.getGameControlMode().resetMobileClickState("Open-KeyMapSet");
        // The package name is cleared in the window and in the control mode.
        _tempPackageName = string.Empty;
        this.getGameControlMode().TempPackageName = string.Empty;
    }

    /// <summary>
    /// Toggles between showing the top and right bars and hiding them to show more of the picture.
    /// In full display nothing changes. Without VIP the bars can be brought back but not hidden.
    /// The float button controller is switched to FullScreen or HideAllBar while the bars are
    /// hidden and back to None when they return.
    /// </summary>
    public void ControlMianWindowBarHideOrShow()
    {
        if (IsFullDisplay) return;

        if (!AppCenterConstant.checkIsVip(this))
        {
            if (IsShowAllBar == false)
            {
                //若不是vip 且无法显示全内容时
                return;
            }
        }
        // Maximized, the window size does not change, so only the main panel and centre grid are
        // laid out again. The window's own size only changes in the normal branch.
        if (IsMaxDispaly)
        {
            if (IsShowAllBar == true)
            {
                getGameHotKeyShowWnd().FloatBtnController.StartHandle(EvlaZo.View.PopupView.Enum.FloatBtnVisTypes.None, false);
                _isShowAllBar = !_isShowAllBar;
                if (IsShowRightBar) _rightBarPanel.Visibility = Visibility.Visible;
                _TopBarPanel.Height = 40;

                ControlWindowSizeChanged();
                HideESCTip();
            }
            else
            {
                getGameHotKeyShowWnd().FloatBtnController.StartHandle(EvlaZo.View.PopupView.Enum.FloatBtnVisTypes.FullScreen, true);
                _isShowAllBar = !_isShowAllBar;
                if (IsShowRightBar)
                {
                    _rightBarPanel.Visibility = Visibility.Collapsed;
                }
                _TopBarPanel.Height = 0;

                ControlWindowSizeChanged();

                ShowESCTip("tg.full.screen.exit.full.esc.notice.4");
            }
        }
        else
        {
            if (IsShowAllBar == true)
            {
                getGameHotKeyShowWnd().FloatBtnController.StartHandle(EvlaZo.View.PopupView.Enum.FloatBtnVisTypes.None, false);
                _isShowAllBar = !_isShowAllBar;
                if (IsShowRightBar) _rightBarPanel.Visibility = Visibility.Visible;
                _TopBarPanel.Height = 40;
                // When the bars come back the window is at least 500 high, and the full height is
                // passed because RefreshDevWndSizeAndLoction subtracts the top bar itself when it
                // is visible.
                if (Height < 500)
                {
                    Height = 500;
                }

                RefreshDevWndSizeAndLoction(Height);
                HideESCTip();
            }
            else
            {
                getGameHotKeyShowWnd().FloatBtnController.StartHandle(EvlaZo.View.PopupView.Enum.FloatBtnVisTypes.HideAllBar, true);
                _isShowAllBar = !_isShowAllBar;
                if (IsShowRightBar)
                {
                    _rightBarPanel.Visibility = Visibility.Collapsed;
                }
                _TopBarPanel.Height = 0;

                // The top bar is already at height 0 here, so the refresh does not subtract it;
                // the 48 is taken off by the caller instead so the picture shrinks by the bar it
                // lost.
                RefreshDevWndSizeAndLoction(Height - _barSize);

                ShowESCTip("tg.full.screen.exit.full.esc.notice.4");
            }

        }

        // Whichever branch ran, the overlay is moved to match the new mirror position.
        ChangeGameHotKeyLocAndSize(false);
    }


    /// <summary>
    /// Same bar toggle as the normal-window branch of ControlMianWindowBarHideOrShow, but with no
    /// VIP check and no float button update; it does nothing when maximized.
    /// </summary>
    private void StartChangeWindowBarHideOrShow()
    {
        if (IsMaxDispaly) return;

        if (IsShowAllBar == true)
        {
            _isShowAllBar = !_isShowAllBar;
            if (IsShowRightBar) _rightBarPanel.Visibility = Visibility.Visible;
            _TopBarPanel.Height = 40;
            if (Height < 500)
            {
                Height = 500;
            }

            RefreshDevWndSizeAndLoction(Height);
            HideESCTip();
        }
        else
        {
            _isShowAllBar = !_isShowAllBar;
            if (IsShowRightBar)
            {
                _rightBarPanel.Visibility = Visibility.Collapsed;
            }
            _TopBarPanel.Height = 0;

            RefreshDevWndSizeAndLoction(Height - _barSize);

            ShowESCTip("tg.full.screen.exit.full.esc.notice.4");
        }
    }


    /// <summary>
    /// Keeps the hot key overlay window exactly over the mirror grid and then lets each of its
    /// floating controllers reposition. Nothing happens without an overlay or before the grid has a
    /// height. PointToScreen already gives physical pixels, so only the size is scaled by DPI; the
    /// width gets one extra pixel.
    /// </summary>
    public void ChangeGameHotKeyLocAndSize(bool isRefrsh = false)
    {
        if ((null != getGameHotKeyShowWnd()) && (_screenAutoGird.ActualHeight != 0))
        {

            var location = _screenAutoGird.PointToScreen(new System.Windows.Point(0d, 0d));
            var dpi = VisualTreeHelper.GetDpi(_screenAutoGird);
            int actual_w = (int)(_screenAutoGird.ActualWidth * dpi.DpiScaleX), actual_h = (int)(_screenAutoGird.ActualHeight * dpi.DpiScaleY);

            Common.Win32Api.MoveWindow(getGameHotKeyShowWnd().Handle, (int)location.X, (int)location.Y, actual_w + 1, actual_h, false);

            getGameHotKeyShowWnd().FloatBtnController.RefreshLocation(isRefrsh);
            getGameHotKeyShowWnd().MacroTipController.RefreshLocation(isRefrsh);
            getGameHotKeyShowWnd().MouseSyncStateController.RefreshLocation(isRefrsh);
            getGameHotKeyShowWnd().WakeUpBtnController.RefreshLocation(isRefrsh);
            getGameHotKeyShowWnd().SmartTipController.RefreshLocation(isRefrsh);

           
        }
    }

    /// <summary>
    /// Moving the window moves the overlay with it.
    /// </summary>
    private void Window_LocationChanged(object sender, EventArgs e)
    {
        ChangeGameHotKeyLocAndSize(false);
    }
    private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
    {
        ControlWindowSizeChanged();
    }

    /// <summary>
    /// Used by the size-change event and by the maximized bar toggle; the main panel is sized first
    /// because the centre grid margins are laid out inside it.
    /// </summary>
    private void ControlWindowSizeChanged()
    {
        ChangeMainPanelSize();
        ChangeCenterGridLocAndSizeInCanvas();
    }
    private void Window_StateChanged(object sender, EventArgs e)
    {
        ControlWindowStateChanged();
    }

    /// <summary>
    /// Maximized but not in full display, the main grid is kept 10 smaller than the window in each
    /// direction; otherwise it matches the window exactly.
    /// </summary>
    private void ChangeMainPanelSize()
    {
        if (IsFullDisplay == false && IsMaxDispaly == true)
        {
            m_MainWindowGrid.Width = Width - 10;
            m_MainWindowGrid.Height = Height - 10;
        }
        else
        {
            m_MainWindowGrid.Width = Width;
            m_MainWindowGrid.Height = Height;
        }
    }
    #endregion
}
