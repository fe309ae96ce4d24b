/*
 * Runs the key-mapping editor window that is laid over the device screen, where hotkey widgets are
 * dragged onto a panel and advanced options are edited. ShowDragDlg sizes the set panel and its
 * sibling overlays to one display rectangle, shows the window and resets which overlays are
 * visible; startShowKeys then binds the current app and starts setup, including a background
 * request for a help link. Drags of hotkey buttons share one drag adorner and adorner layer, and
 * several button kinds are allowed only when checkIsVip passes. Saved values in StorageFileHotkeys
 * are copied back onto the advanced-setting controls, and moves of this window are copied onto
 * DevicesMainWindow.
 */
using CefSharp;
using HandyControl.Controls;
using HandyControl.Data;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using OpenCvSharp;
using SkiaSharp;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Effects;
using EvlaZo.Common;
using EvlaZo.GameHotKey;
using EvlaZo.GameHotKey.Model;
using EvlaZo.GameHotKey.SmartCastings;
using EvlaZo.GameHotKey.Widget;
using EvlaZo.GameHotKey.Widget.KeysList;
using EvlaZo.Helper;
using EvlaZo.ViewModel.Model;
using EvlaZo.ViewModel.Public;
using EvlaZo.GameHotKey.Macro.MacroTools;
using Point = System.Windows.Point;

namespace EvlaZo
{
    /// <summary>
    /// GameHotKeyDragDlg.xaml 的交互逻辑
    /// </summary>
    public partial class GameHotKeyDragDlg : System.Windows.Window
    {
        /// <summary>
        /// Window message hook. On WM_MOUSEACTIVATE it hands the foreground to the main form's
        /// handle and returns MA_NOACTIVATE, so a click in this window does not activate it and
        /// keyboard focus stays with the main form. Every other message returns zero with handled
        /// left false, so default processing goes on.
        /// </summary>
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            switch (msg)
            {
                case Win32Api.WM_MOUSEACTIVATE:
                    Win32Api.SetForegroundWindow(getMainForm().MainHandle);
                    handled = true;
                    return MA_NOACTIVATE;
            }
            return IntPtr.Zero;
        }

        private void InitMobileResolutionShowText()
        {
            // Shows the device resolution as width, a literal " x ", then height; for example a
            // 1080 by 2340 mode reads "1080 x 2340".
            _mobileResolutionTxt.Text = DevicesMainWindow.getGameControlMode().MobileWidth + " x " + DevicesMainWindow.getGameControlMode().MobileHeight;
        }

        /// <summary>
        /// Reads the colour of the device pixel under a point on the macro panel. The point is
        /// converted with switchPanelToMobile, using the screen width or height with the matching
        /// MarcoSetPanel dimension, and the pixel is read from a Mat of the current screen. The
        /// result is null when X or Y is zero or negative, when any of the needed helpers is null,
        /// or when any step throws.
        /// </summary>
        private GameHotKey.SmartCastings.ColorARGB GetMousePointColorARGB(Point mouse)
        {
            try
            {
                if (mouse.X > 0 && mouse.Y > 0)
                {
                    if (getMainForm() != null && getMainForm().getGameControlMode() != null && getMainForm().getGameControlMode().ScreenInfoHandleTools != null
                                    && getMainForm().getGameControlMode().SmartKeyHandleTools != null)
                    {
                        var px = switchPanelToMobile(getMainForm().getGameControlMode().ScreenInfoHandleTools.ScreenW, (int)mouse.X, (int)MarcoSetPanel.Width);
                        var py = switchPanelToMobile(getMainForm().getGameControlMode().ScreenInfoHandleTools.ScreenH, (int)mouse.Y, (int)MarcoSetPanel.Height);

                        // The using block disposes the Mat, including on the early return of the
                        // colour.
                        using (Mat mat = getMainForm().getGameControlMode().ScreenInfoHandleTools.ScreenDataSwitchToMat())
                        {
                            GameHotKey.SmartCastings.ColorARGB colorARGB = getMainForm().getGameControlMode().SmartKeyHandleTools.GetPointARGB(mat, px, py);


                            return colorARGB;
                        }
                    }

                }
            }
            catch (Exception e)
            {
                return null;
            }
            return null;
        }



        /// <summary>
        /// Entry point that switches the dialog to the advanced-settings view.
        /// </summary>
        public void AdvSettingCallBack()
        {
            ChangeAdvSettingViewVisibiByFlag(true);
        }

        /// <summary>
        /// Hides the margin grid first so the two sub-views never show together. true shows the
        /// advanced grid and replaces Save, Clear and Close with Back; false restores those buttons
        /// and re-enables HotKeySetPanel, which the margin view disables.
        /// </summary>
        private void ChangeAdvSettingViewVisibiByFlag(bool flag)
        {

            _magrinSettingGrid.Visibility = Visibility.Collapsed;
            if (flag)
            {
                _adbSetExpGrid.Visibility = Visibility.Visible;
                SaveBtn.Visibility = Visibility.Collapsed;
                ClearBtn.Visibility = Visibility.Collapsed;
                CloseBtn.Visibility = Visibility.Collapsed;
                BackBtn.Visibility = Visibility.Visible;
            }
            else
            {
                _adbSetExpGrid.Visibility = Visibility.Collapsed;
                SaveBtn.Visibility = Visibility.Visible;
                ClearBtn.Visibility = Visibility.Visible;
                CloseBtn.Visibility = Visibility.Visible;
                BackBtn.Visibility = Visibility.Collapsed;
                HotKeySetPanel.IsEnabled = true;
            }
        }

        /// <summary>
        /// The advanced grid is always hidden first, but nothing else changes when
        /// getGameControlMode returns null. The false branch leaves HotKeySetPanel.IsEnabled
        /// unchanged; ChangeAdvSettingViewVisibiByFlag(false) is the path that sets it back to
        /// true.
        /// </summary>
        private void ChangeMarginSettingViewVisibiByFlag(bool flag)
        {
            _adbSetExpGrid.Visibility = Visibility.Collapsed;
            if (getMainForm().getGameControlMode() != null)
            {
                if (flag)
                {
                    // Converts 100 device pixels of width into panel units; dividing by 50 then
                    // gives CoeMarginSize, the panel size of 2 device pixels.
                    var margin_val = switchMobileToPanel(getMainForm().getGameControlMode().MobileWidth, 100, (int)HotKeySetPanel.Width);
                    CoeMarginSize = margin_val / 50f;
                    _magrinSettingGrid.Visibility = Visibility.Visible;
                    SaveBtn.Visibility = Visibility.Collapsed;
                    ClearBtn.Visibility = Visibility.Collapsed;
                    CloseBtn.Visibility = Visibility.Collapsed;
                    BackBtn.Visibility = Visibility.Visible;
                    HotKeySetPanel.IsEnabled = false;
                }
                else
                {
                    _magrinSettingGrid.Visibility = Visibility.Collapsed;
                    SaveBtn.Visibility = Visibility.Visible;
                    ClearBtn.Visibility = Visibility.Visible;
                    CloseBtn.Visibility = Visibility.Visible;
                    BackBtn.Visibility = Visibility.Collapsed;
                }
            }

        }

        /// <summary>
        /// Gives the panel a back-reference to this dialog so it can call into it.
        /// </summary>
        private void InitHotKeySetPanel()
        {
            if (HotKeySetPanel != null)
            {
                HotKeySetPanel.HotKeyDragDlg = this;
            }
        }

        /// <summary>
        /// Derives the smart-casting radius bounds from the panel's current size, so it must run
        /// after ShowDragDlg has set Width and Height.
        /// </summary>
        private void InitSmartCastingRangerMaxAndMinVal()
        {
            if (HotKeySetPanel != null)
            {
                // The maximum is the shorter side, cast to int; a 960 x 540 panel gives 540.
                if (HotKeySetPanel.Width > HotKeySetPanel.Height)
                {
                    _smartCastingRangeMaxVal = (int)HotKeySetPanel.Height;
                }
                else
                {
                    _smartCastingRangeMaxVal = (int)HotKeySetPanel.Width;
                }

                // Step size per scale unit: the span between the maximum and minimum radius
                // divided by the integer span of the scale constants.
                _smartCastingRanger = (_smartCastingRangeMaxVal - _smartCastingRangeMinVal)
                    / (int)(GameHotkeyConstant.SMART_CASTING_RANGE_VAL_SCALE_MAX - GameHotkeyConstant.SMART_CASTING_RANGE_VAL_SCALE_MIN);
            }
        }

        /// <summary>
        /// Lays out and shows the editor. The set panel takes display_w by display_h at display_x,
        /// display_y; the macro panel, grid overlay and colour overlay reuse the same size and
        /// margin so all of them cover the same area.
        /// </summary>
        public void ShowDragDlg(double x, double y, double w, double h, double display_x, double display_y, double display_w, double display_h)
        {
            HotKeySetPanel.Width = display_w;
            HotKeySetPanel.Height = display_h;
            m_hotKeySetPanelMargin.Left = display_x;
            m_hotKeySetPanelMargin.Top = display_y;
            // Right and bottom margins fill the rest of the window; for Width 1280, display_x 100
            // and a 1000-wide panel the right margin is 180.
            m_hotKeySetPanelMargin.Right = (int)(Width - display_x - HotKeySetPanel.Width);
            m_hotKeySetPanelMargin.Bottom = (int)(Height - display_y - HotKeySetPanel.Height);
            HotKeySetPanel.Margin = m_hotKeySetPanelMargin;
            MarcoSetPanel.Width = HotKeySetPanel.Width;
            MarcoSetPanel.Height = HotKeySetPanel.Height;
            MarcoSetPanel.Margin = m_hotKeySetPanelMargin;
            _gridControl.Width = HotKeySetPanel.Width;
            _gridControl.Height = HotKeySetPanel.Height;
            _gridControl.Margin = m_hotKeySetPanelMargin;
            _colorControlGrid.Width = HotKeySetPanel.Width;
            _colorControlGrid.Height = HotKeySetPanel.Height;
            _colorControlGrid.Margin = m_hotKeySetPanelMargin;
            c_setPanelTopBar.Width = HotKeySetPanel.Width;
            // The top bar shares only the horizontal margins, so it spans the panel's width and
            // stays at the top.
            c_setPanelTopBar.Margin = new Thickness(m_hotKeySetPanelMargin.Left, 0, m_hotKeySetPanelMargin.Right, 0);

            // Show comes after the sizes are set, and the range step after it reads those sizes.
            Show();
            InitDeveloperMode();
            ErrorTip.ShowOnlyCloseBtn();
            InitSmartCastingRangerMaxAndMinVal();

            // Resets the overlays so each opening starts with only the drag panel, set panel and
            // top setting button visible.
            c_MacroLocationRedFlag.Visibility = Visibility.Hidden;
            MarcoSetPanel.Visibility = Visibility.Hidden;
            c_MarcoEditPanel.Visibility = Visibility.Hidden;
            _imageSeekCutAreaWidget.Visibility = Visibility.Hidden;
            _gridControl.Visibility = Visibility.Hidden;
            _colorControlGrid.Visibility = Visibility.Hidden;
            c_HotKeyDragPanel.Visibility = Visibility.Visible;
            HotKeySetPanel.Visibility = Visibility.Visible;
            PART_TopSettingBtn.Visibility = Visibility.Visible;
            PART_ZoomHotkey.Value = GlobalConfigHelper.Instance.SettingsModel.HotKeyScaleVal;
            InitMobileResolutionShowText();
        }

        /// <summary>
        /// Shows the find-image macro UI only in developer mode; when DevicesMainWindow is null its
        /// visibility is left as it was.
        /// </summary>
        private void InitDeveloperMode()
        {
            if (this.DevicesMainWindow != null)
            {
                if (Constants.DeveloperModeFlag)
                {
                    _findImageMacroUI.Visibility = Visibility.Visible;
                }
                else
                {
                    _findImageMacroUI.Visibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Copies stored values back onto the advanced controls. Nothing happens when the store is
        /// null or empty, and GlobalSmartCastAdjDataModel is then left as it was. bool.Parse and
        /// int.Parse throw on a null or malformed value, and nothing here catches that, so a bad
        /// entry stops every later key from loading.
        /// </summary>
        public void RefreshAdvanceSettingIsChecked()
        {
            if (StorageFileHotkeys != null && StorageFileHotkeys.Count > 0)
            {
                if (StorageFileHotkeys.ContainsKey("SPECIAL_DEVICE_STUCK_POINT"))
                {
                    // bool.Parse ignores case, so "True" and "true" both check the box.
                    SPECIAL_DEVICE_STUCK_POINT.IsChecked = bool.Parse(StorageFileHotkeys["SPECIAL_DEVICE_STUCK_POINT"]?.ToString());
                }

                if (StorageFileHotkeys.ContainsKey("AIM_STATIC_RESETAIM"))
                {
                    AIM_STATIC_RESETAIM.IsChecked = bool.Parse(StorageFileHotkeys["AIM_STATIC_RESETAIM"]?.ToString());
                }

                if (StorageFileHotkeys.ContainsKey("MOUSEAIM_CUT_IN_OUT_M"))
                {
                    MOUSEAIM_CUT_IN_OUT_M.IsChecked = bool.Parse(StorageFileHotkeys["MOUSEAIM_CUT_IN_OUT_M"]?.ToString());
                }

                if (StorageFileHotkeys.ContainsKey("MOUSEAIM_CUT_IN_OUT_TAB"))
                {
                    MOUSEAIM_CUT_IN_OUT_TAB.IsChecked = bool.Parse(StorageFileHotkeys["MOUSEAIM_CUT_IN_OUT_TAB"]?.ToString());
                }

                if (StorageFileHotkeys.ContainsKey("MOUSEAIM_DPAD_RESET"))
                {
                    MOUSEAIM_DPAD_RESET.IsChecked = bool.Parse(StorageFileHotkeys["MOUSEAIM_DPAD_RESET"]?.ToString());
                }

                if (StorageFileHotkeys.ContainsKey("SINGLE_POINT_FIREAIM"))
                {
                    SINGLE_POINT_FIREAIM.IsChecked = bool.Parse(StorageFileHotkeys["SINGLE_POINT_FIREAIM"]?.ToString());
                }

                if (StorageFileHotkeys.ContainsKey("MOUSEAIM_KEYBOARD_RESET"))
                {
                    MOUSEAIM_KEYBOARD_RESET.IsChecked = bool.Parse(StorageFileHotkeys["MOUSEAIM_KEYBOARD_RESET"]?.ToString());
                }

                if (StorageFileHotkeys.ContainsKey("HOT_KEY_SYNC_VAL"))
                {
                    // The margin slider takes the stored sync value as a whole number.
                    _hotKeyMarginSlider.Value = int.Parse(StorageFileHotkeys["HOT_KEY_SYNC_VAL"]?.ToString());
                }

                if (StorageFileHotkeys.ContainsKey("GAME_CONTROL_RANDOM_THRESHOLD"))
                {
                    GAME_CONTROL_RANDOM_THRESHOLD.Value = int.Parse(StorageFileHotkeys["GAME_CONTROL_RANDOM_THRESHOLD"]?.ToString());
                }

                if (StorageFileHotkeys.ContainsKey("AIM_GUN_PRESS_LR_RANDOM"))
                {
                    AIM_GUN_PRESS_LR_RANDOM.IsChecked = bool.Parse(StorageFileHotkeys["AIM_GUN_PRESS_LR_RANDOM"]?.ToString());
                }

                if (StorageFileHotkeys.ContainsKey("HOTKEY_JITTER_RANDOM"))
                {
                    HOTKEY_JITTER_RANDOM.IsChecked = bool.Parse(StorageFileHotkeys["HOTKEY_JITTER_RANDOM"]?.ToString());
                }

                if (StorageFileHotkeys.ContainsKey("HOTKEY_SLIDE_RANDOM"))
                {
                    HOTKEY_SLIDE_RANDOM.IsChecked = bool.Parse(StorageFileHotkeys["HOTKEY_SLIDE_RANDOM"]?.ToString());
                }

                if (StorageFileHotkeys.ContainsKey("GAME_HOT_KEY_RANDOM_SET_TIP_FLAG"))
                {
                    // Kept as the raw string; it is not parsed here.
                    _hotkeyRandomSetTipFlag = StorageFileHotkeys["GAME_HOT_KEY_RANDOM_SET_TIP_FLAG"]?.ToString();
                }

                if (StorageFileHotkeys.ContainsKey("GAME_HOT_KEY_SMART_CAST_GLOBAL_PARM_FLAG"))
                {
                    try
                    {
                        string gSCP = StorageFileHotkeys["GAME_HOT_KEY_SMART_CAST_GLOBAL_PARM_FLAG"]?.ToString();
                        // An empty stored string gives default parameters; a JSON parse failure is
                        // logged and the previous model is kept.
                        if (!string.IsNullOrEmpty(gSCP))
                        {
                            GlobalSmartCastAdjDataModel = JsonConvert.DeserializeObject<SmartCastAdjDataModel>(gSCP);
                        }
                        else
                        {
                            GlobalSmartCastAdjDataModel = new SmartCastAdjDataModel();
                        }
                    }
                    catch (Exception e)
                    {
                        Log.UserDebug(DevicesMainWindow?.DevViewModel?.DevModel?.DevSerial, GetType().Name, "", "load smart cast global parm error..." + e.Message);
                    }
                }
                else
                {
                    // A store without this key gets fresh default parameters.
                    GlobalSmartCastAdjDataModel = new SmartCastAdjDataModel();
                }
            }
        }

        /// <summary>
        /// The expanders whose state drives the centre grid's row heights; filled by InitExpander.
        /// </summary>
        public List<Expander> GetSetExpList
        {
            get { return _expList; }
            set { _expList = value; }
        }
        /// <summary>
        /// Sets row 0 from _setKeyExp and row 2 from downKeyExp: an expanded section takes a star
        /// share of the height and a collapsed one shrinks to its content. Matching is by the Name
        /// string, so renaming either expander in XAML leaves its row unchanged. Row 1 is never
        /// touched.
        /// </summary>
        public void ExpandedControl()
        {
            if (GetSetExpList != null && GetSetExpList.Count > 0)
            {
                foreach (Expander exp in GetSetExpList)
                {
                    if (exp.Name.Equals("_setKeyExp"))
                    {
                        if (exp.IsExpanded)
                        {
                            _CenterGrid.RowDefinitions[0].Height = _gridLengthStar;
                        }
                        else
                        {
                            _CenterGrid.RowDefinitions[0].Height = _gridLengthAuto;
                        }
                    }

                    if (exp.Name.Equals("downKeyExp"))
                    {
                        if (exp.IsExpanded)
                        {
                            _CenterGrid.RowDefinitions[2].Height = _gridLengthStar;
                        }
                        else
                        {
                            _CenterGrid.RowDefinitions[2].Height = _gridLengthAuto;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Expanding or collapsing either section recomputes both rows.
        /// </summary>
        private void Expanded_Expanded(object sender, RoutedEventArgs e)
        {
            ExpandedControl();
        }

        private void Expanded_Collapsed(object sender, RoutedEventArgs e)
        {
            ExpandedControl();
        }

        /// <summary>
        /// Clears the list before adding, so repeated calls don't add duplicates; both sections
        /// start expanded with star rows. When _expList is null nothing changes.
        /// </summary>
        private void InitExpander()
        {
            if (_expList != null)
            {
                _expList.Clear();
                _expList.Add(_setKeyExp);
                _expList.Add(downKeyExp);
                //初始化应该展开的界面
                _setKeyExp.IsExpanded = true;
                downKeyExp.IsExpanded = true;
                _CenterGrid.RowDefinitions[0].Height = _gridLengthStar;
                _CenterGrid.RowDefinitions[2].Height = _gridLengthStar;
            }
        }

        /// <summary>
        /// Order matters: CurrentAppObject is set first because ShowOfficalHelpLink reads it on its
        /// worker thread.
        /// </summary>
        public void startShowKeys(CurrentAppObject appObject)
        {
            CurrentAppObject = appObject;
            initOperation();
            ShowOfficalHelpLink();
            InitExpander();
            getMainForm().ConnectMain.SettingsManager?.RegisterShortCutKey(false);
            InitHotKeySyncType();
            GameHotKeySelectVM.Init(this);
        }

        /// <summary>
        /// Opens the key-adapt popup and wires its events only in developer mode.
        /// </summary>
        private void ShowDebugTools()
        {
            if (Constants.DeveloperModeFlag)
            {
                _keysAdaptSetPopup.IsOpen = true;
                InitKeysAdaptEvents();
            }
        }

        private void ShowShareAdvGrid()
        {
            shareAdvGrid.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Fetches the help URL on a worker thread so the HTTP post does not block the UI.
        /// IsBackground lets the process exit while the request is still pending.
        /// </summary>
        private void ShowOfficalHelpLink()
        {
            var thread = new Thread(() =>
            {
                try
                {
                    // Without an app object no request is sent.
                    if (StringHelper.IsNullOrEmpty(CurrentAppObject))
                    {
                        Log.UserWarning(DevicesMainWindow?.DevViewModel?.DevModel?.DevSerial, GetType().Name, "", "request help link app is null.");
                        return;
                    }
                    string language = LanguageUtil.getCurrentLanguage();
                    // The JSON body is built by concatenating strings, so the values are inserted
                    // without escaping.
                    string param = "{\"deviceId\":\"" + AppCenterConstant.getDeviceId() + "\", \"version\":\"" + AppCenterConstant.getTGVersion()
                        + "\", \"appPackName\":\"" + getMainForm().getAppPackNameHash() + "\", \"language\":\"" + language + "\", \"international\":\"" + Constants.International.ToString().ToLower()
                        + "\", \"productId\":\"" + AppCenterConstant.getProductId().ToString() + "\"}";
                    string resultStr = HttpHelper.HttpPost(AppCenterConstant.tgKeymapHelpUrl, param, Constants.TG_HTTP_GET_TIMEOUT);

                    Log.UserDebug(DevicesMainWindow?.DevViewModel?.DevModel?.DevSerial, GetType().Name, "", "OfficalHelpLink - Response the reslutStr=" + resultStr +
                        "   param=" + param);
                    // An empty body or the literal text "null" skips parsing.
                    if (!StringHelper.IsNullOrEmpty(resultStr) && !"null".Equals(resultStr))
                    {
                        try
                        {
                            // A body that is not a JSON object fails the cast; the exception is
                            // logged by the catch below.
                            JObject jobject = (JObject)JsonConvert.DeserializeObject(resultStr);
                            if (!StringHelper.IsNullOrEmpty(jobject))
                            {
                                // Only status "0" counts as success.
                                if (jobject.ContainsKey("status") && jobject.GetValue("status").ToString().Equals("0"))
                                {
                                    Log.UserDebug(DevicesMainWindow?.DevViewModel?.DevModel?.DevSerial, GetType().Name, "", "OfficalHelpLink request - success.");
                                    try
                                    {
                                        var result = jobject["result"];
                                        // A missing result or an empty JSON array means no link is
                                        // configured.
                                        if (StringHelper.IsNullOrEmpty(result) || result.ToString().Trim().Equals("[]"))
                                        {
                                            Log.UserInfo(DevicesMainWindow?.DevViewModel?.DevModel?.DevSerial, GetType().Name, "", "OfficalHelpLink request - no data.");
                                            return;
                                        }

                                        // A result that is not an object throws here and is logged
                                        // by the catch below.
                                        JObject robject = JObject.FromObject(result);
                                        if (!StringHelper.IsNullOrEmpty(robject) && robject.ContainsKey("url"))
                                        {
                                            OfficialHelpUrl = robject["url"].ToString();
                                            // The label is shown on the UI thread, and only if the
                                            // window is still visible when the response arrives;
                                            // OfficialHelpUrl is set either way.
                                            Dispatcher.Invoke(() =>
                                            {
                                                if (IsVisible)
                                                {
                                                    officialHelpLabel.Visibility = Visibility.Visible;
                                                }
                                            });
                                        }
                                    }
                                    catch (Exception e)
                                    {
                                        Log.SystemErr(DevicesMainWindow?.DevViewModel?.DevModel?.DevSerial, GetType().Name, "", "OfficalHelpLink response data - Exception. " + e.ToString());
                                    }
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            Log.SystemErr(DevicesMainWindow?.DevViewModel?.DevModel?.DevSerial, GetType().Name, "", "OfficalHelpLink request - Exception. " + e.ToString());
                        }
                    }
                    // Every path that does not return early ends here, including the one that set
                    // the URL.
                    Log.SystemWarning(DevicesMainWindow?.DevViewModel?.DevModel?.DevSerial, GetType().Name, "", "OfficalHelpLink - failed.");
                }
                catch (Exception e)
                {
                    Log.SystemErr(DevicesMainWindow?.DevViewModel?.DevModel?.DevSerial, GetType().Name, "", "OfficalHelpLink - The url is not valid. " + e.ToString());
                }
            })
            {
                IsBackground = true
            };
            thread.Start();
        }

        /// <summary>
        /// 指定窗口拖动
        /// </summary>

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove blocks until the mouse button is released, so the location is saved after
            // the move ends. DragMove throws if the left button is no longer pressed, and the
            // empty catch absorbs that.
            try
            {
                if (IsNeedDragMove)
                {
                    DragMove();
                    DevicesMainWindow.SaveLoction();
                }
            }
            catch (Exception)
            {
            }
        }

        private void Window_LocationChanged(object sender, EventArgs e)
        {
            // Moves made while hidden are ignored and do not set IsLocationChange.
            if (!IsVisible) return;
            IsLocationChange = true;
            if (DevicesMainWindow != null)
            {
                // In right-to-left layout the right edges are aligned; with Left 100, Width 1200
                // and a 400-wide main window the main window goes to Left 900, so both right edges
                // sit at 1300.
                if (DevicesMainWindow.m_MainWindowGrid.FlowDirection == FlowDirection.RightToLeft)
                {
                    DevicesMainWindow.Left = Left + (Width - DevicesMainWindow.Width);
                }
                else
                {
                    DevicesMainWindow.Left = Left;
                }

                DevicesMainWindow.Top = Top;
            }
        }



        public void FreeHotKeyVipCheckRefresh()
        {
        }

        //单个按键拖动实现
        private void HotKeyButton_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Marked handled first so the button does not also process the press as a click.
            e.Handled = true;
            Button button = sender as Button;
            // When the sender is not a Button, m_DragName keeps the name from the previous press.
            if (button != null)
                m_DragName = button.Name;
            if (m_DragName != null && !m_DragName.Equals(""))
            {
                // Maps the button name to the widget to drag. Names without a case leave
                // DraggedElement as it was.
                switch (m_DragName)
                {
                    case "DIRECTION":
                        m_DragAdorner.DraggedElement = DIRECTION;
                        break;
                    case "AIM":
                        m_DragAdorner.DraggedElement = AIM;
                        break;
                    // For this and the other gated kinds a failed checkIsVip returns before any
                    // drag starts.
                    case "VIRAIM":
                        //默认不允许拖动
                        if (!AppCenterConstant.checkIsVip(this))
                        {
                            return;
                        }
                        m_DragAdorner.DraggedElement = VIRAIM;
                        break;
                    case "FIRE":
                        m_DragAdorner.DraggedElement = FIRE;
                        break;
                    case "SLIDE":
                        m_DragAdorner.DraggedElement = SLIDE;
                        break;
                    case "SLIDE_ATTACK":
                        m_DragAdorner.DraggedElement = SLIDE_ATTACK;
                        break;
                    case "PINCH_ZOOM":
                        m_DragAdorner.DraggedElement = PINCH_ZOOM;
                        break;
                    case "ROULETTE_SELECTION":
                        m_DragAdorner.DraggedElement = ROULETTE_SELECTION;
                        break;
                    case "MACRO":
                        if (!AppCenterConstant.checkIsVip(this))
                        {
                            return;
                        }
                        m_DragAdorner.DraggedElement = MACRO;
                        break;
                    case "SLIDE_PERSPECTIVEL":
                        //默认不允许拖动
                        if (!AppCenterConstant.checkIsVip(this))
                        {
                            return;
                        }
                        m_DragAdorner.DraggedElement = SLIDE_PERSPECTIVEL;
                        break;
                    case "CONTINUOUS_CLICK":
                        if (!AppCenterConstant.checkIsVip(this))
                        {
                            return;
                        }
                        m_DragAdorner.DraggedElement = CONTINUOUS_CLICK;
                        break;
                    case "SMART_CASTING":
                        if (!AppCenterConstant.checkIsVip(this))
                        {
                            return;
                        }
                        m_DragAdorner.DraggedElement = SMART_CASTING;
                        break;
                    case "CANCEL_SMART_CASTING":
                        if (!AppCenterConstant.checkIsVip(this))
                        {
                            return;
                        }
                        m_DragAdorner.DraggedElement = CANCEL_SMART_CASTING;
                        break;
                    case "RIGHT_MOUSE_CLICK_MOVE":
                        if (!AppCenterConstant.checkIsVip(this))
                        {
                            return;
                        }
                        m_DragAdorner.DraggedElement = RIGHT_MOUSE_CLICK_MOVE;
                        break;
                    case "VIEWING_ANGLE":
                        if (!AppCenterConstant.checkIsVip(this))
                        {
                            return;
                        }
                        m_DragAdorner.DraggedElement = VIEWING_ANGLE;
                        break;
                    case "MOUSE_INCREMENTAL":
                        if (!AppCenterConstant.checkIsVip(this))
                        {
                            return;
                        }
                        m_DragAdorner.DraggedElement = MOUSE_INCREMENTAL;
                        break;
                }

                // The adorner is added only for the drag; DoDragDrop blocks until the drop ends,
                // and the adorner is removed afterwards. The element is passed as both source and
                // data, so drop handlers receive the widget itself.
                if (m_DragAdorner.DraggedElement != null)
                {
                    m_AdornerLayer.Add(m_DragAdorner);
                    System.Windows.DragDrop.DoDragDrop(m_DragAdorner.DraggedElement, m_DragAdorner.DraggedElement, System.Windows.DragDropEffects.Copy | System.Windows.DragDropEffects.Move);
                    m_AdornerLayer.Remove(m_DragAdorner);
                }
            }
        }

        /// <summary>
        /// Re-renders the adorner layer on each drag query, so the drag adorner is redrawn while
        /// the pointer moves.
        /// </summary>
        private void HotKeyButton_QueryContinueDrag(object sender, QueryContinueDragEventArgs e)
        {
            if (m_AdornerLayer != null)
            {
                m_AdornerLayer.Update();
            }
        }

        /// <summary>
        /// Records that the drag has entered the set panel.
        /// </summary>
        private void HotKeySetPanel_PreviewDragEnter(object sender, DragEventArgs e)
        {
            m_isDragIn = true;
        }
    }
}
