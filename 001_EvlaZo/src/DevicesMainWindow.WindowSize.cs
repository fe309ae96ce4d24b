/*
 * Sizes, places and switches the state of the device window, in WPF units, with Win32 calls for
 * native moves and style bits. Most sizing paths share one sequence. They work out a device-area
 * size, often from the picture aspect ratio _picAspectRatio, add _barSize for each visible bar,
 * set Width/Height or call MoveWindow, and then reposition the popups through
 * doHandlerForAllPopWndMove. CheckWindowLocationByAllScreens supplies the target monitor: the one
 * the window overlaps most, converted to device-independent units. State shared across methods
 * includes IsMaxDispaly, IsFullDisplay, IsShowRightBar, _sizeChangeVal (0 on the device tab, 1
 * elsewhere) and the saved heights in WindowLoctionModel, which SaveLoction writes and
 * InitWindowSize and ChangeTabControlPage read. ResizeDragStartedCheckSize must run before
 * ResizeDragCompletedCheckSize, because it records the size that tells which axis was dragged.
 */
using System;
using System.IO;
using System.Threading;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using HandyControl.Data;
using HandyControl.Controls;
using HandyControl.Tools;
using HandyControl.Tools.Extension;
using Constants = EvlaZo.Common.Constants;
using EvlaZo.ViewModel.Public;
using EvlaZo.Common;
using EvlaZo.Helper;
using EvlaZo.Interface;
using EvlaZo.Pages;
using EvlaZo.AppCenter.Event;
using EvlaZo.View.PopupView.Enum;
using EvlaZo.GameHotKey.Enum;
using GlobalConfigHelper = EvlaZo.Helper.GlobalConfigHelper;
using DevicesConfigHelper = EvlaZo.Helper.DevicesConfigHelper;

namespace EvlaZo
{
    public partial class DevicesMainWindow : GlowWindow, IDevMainWndProvider, ITGWebUserVipForShowMouseOnMoblie
    {

        /// <summary>
        /// Reacts to the current WindowState by swapping the max/restore icon, adjusting the grid
        /// border and the native style bits, and resizing the device area. Whatever the branch, the
        /// state is passed on to ControlAllPopWnds at the end.
        /// </summary>
        private void ControlWindowStateChanged()
        {
            if (this.WindowState == WindowState.Normal)
            {
                // The icon geometry is parsed from its path string by the Geometry type converter
                // each time. In the normal state the button offers to maximise.
                _maxOrNormolWindowBtn.PathData = (System.Windows.Media.Geometry)TypeDescriptor.GetConverter(typeof(System.Windows.Media.Geometry)).ConvertFromString(MaxIcon)!;
                // IsMaxDispaly changes only while the window has its standard border. In
                // full-screen WindowStyle is None, so the flag keeps its value, and
                // ChangeWindowFullDisplay(false) reads it to decide whether to go back to
                // maximised.
                if (WindowStyle == WindowStyle.SingleBorderWindow)
                {
                        IsMaxDispaly = false;
                }
                // Clears any padding that the maximised full-display branch put on the grid.
                m_MainWindowGrid.BorderThickness = new Thickness(0);
                SetDragMoveMaxWnd(true);

                // The device area excludes the top bar. For example, a window Height of 840 with
                // the top bar visible and a _barSize of 40 passes 800.
                double resHeight = Height;
                if (TopBarIsVisible())
                {
                    resHeight -= _barSize;
                }
                RefreshDevWndSizeAndLoction(resHeight);

                // The developer-mode popup is reopened on restore and closed on minimise.
                if (Constants.DeveloperModeFlag)
                {
                    _developModePop.IsOpen = true;
                }
            }
            else if (this.WindowState == WindowState.Maximized)
            {
                _maxOrNormolWindowBtn.PathData = (System.Windows.Media.Geometry)TypeDescriptor.GetConverter(typeof(System.Windows.Media.Geometry)).ConvertFromString(NormolIcon)!;
                if (WindowStyle == WindowStyle.SingleBorderWindow)
                {
                        IsMaxDispaly = true;
                }

                // Only in full display is the grid padded by the system resize border thickness,
                // with the bottom one unit thinner.
                if (IsFullDisplay)
                {
                    var resizeBorder = SystemParameters.WindowResizeBorderThickness;
                    m_MainWindowGrid.BorderThickness = new Thickness(resizeBorder.Left, resizeBorder.Top, resizeBorder.Right, resizeBorder.Bottom - 1);
                }

                // While maximised, the window loses its sizing border and keeps the maximise box.
                // The normal branch does the reverse.
                SetDragMoveMaxWnd(false);
            }
            else if (this.WindowState == WindowState.Minimized)
            {
                if (Constants.DeveloperModeFlag)
                {
                    _developModePop.IsOpen = false;
                }
            }
            ControlAllPopWnds(WindowState);
        }

        /// <summary>
        /// Closes the toolbar overflow first so its dropdown does not stay open over the resized
        /// window.
        /// </summary>
        private void _maxOrNormolWindowBtn_Click(object sender, RoutedEventArgs e)
        {
            if (_topRightToolBarTray.IsOverflowOpen) _topRightToolBarTray.IsOverflowOpen = false;
            ControlWindowMaxNormolChanged();
        }

        /// <summary>
        /// Toggles between normal and maximised. Both the maximised and full-display states count
        /// as "max" here and are restored to Normal.
        /// </summary>
        public void ControlWindowMaxNormolChanged()
        {
            if (IsMaxDispaly || IsFullDisplay)
            {
                // With the right bar hidden, the float button controller is told again to show its
                // hidden-bar state for the new layout. The maximise branch below does this only
                // while a device is connected.
                if (!_rightBarPanel.IsVisible)
                {
                    getGameHotKeyShowWnd()!.FloatBtnController.StartHandle(FloatBtnVisTypes.HideRightBar, true);
                }
                IsMaxDispaly = false;
                this.WindowState = WindowState.Normal;

                // On restore, the remote support text follows the orientation (the flag is true
                // when in landscape). On maximise it is always true. Game-core mode leaves it
                // alone.
                if (!isGameCore) ControlRemoteSupportBtnText(!IsPortrait);
            }
            else
            {
                if (!_rightBarPanel.IsVisible && IsConnectDev)
                {
                    getGameHotKeyShowWnd()!.FloatBtnController.StartHandle(FloatBtnVisTypes.HideRightBar, true);
                }
                IsMaxDispaly = true;
                this.WindowState = WindowState.Maximized;

                if (!isGameCore) ControlRemoteSupportBtnText(true);

            }

            // The call comes from the UI thread, so Invoke runs the popup reposition inline, after
            // the new WindowState has been set.
            Dispatcher.Invoke(new Action(() =>
            {
                doHandlerForAllPopWndMove();
            }));
        }

        /// <summary>
        /// Writes into the ref values the working area (isNeedWorkArea) or full bounds of the
        /// monitor the window overlaps most, divided by this window's DPI scale. The incoming
        /// values are only overwritten, so on an exception the callers' seeds remain.
        /// </summary>
        private void CheckWindowLocationByAllScreens(ref double rLeft, ref double rTop, ref double rWidth, ref double rHeight,bool isNeedWorkArea)
        {
            try
            {
                System.Windows.Forms.Screen[]? allScreen = System.Windows.Forms.Screen.AllScreens;
                // One DPI scale, this window's, is used both to turn the window into pixels and to
                // turn each screen back into units. A monitor at a different scale is therefore
                // converted by this window's factor.
                var dpis = VisualTreeHelper.GetDpi(this);
                if (allScreen != null && allScreen.Length > 1)
                {
                    //为了实现主屏判断，实现屏幕根据占用范围进行排序
                    System.Drawing.Rectangle windowRectangle = new((int)(Left * dpis.DpiScaleX), (int)(Top * dpis.DpiScaleY), (int)(Width * dpis.DpiScaleX), (int)(Height * dpis.DpiScaleY));
                    // A bubble sort on overlap area in descending order, so that after every pass
                    // allScreen[0] holds the largest overlap. For example, a 1000×800 pixel window
                    // at x 1500 across two 1920-wide screens overlaps the first by 420×800 =
                    // 336000 and the second by 580×800 = 464000, so the second comes first.
                    for (int i = 0; i < allScreen.Length - 1; i++)
                    {
                        for (int j = 0; j < (allScreen.Length - 1) - i; j++)
                        {
                            System.Windows.Forms.Screen? tempScreen = allScreen[j];
                            int overlapArea = 0;
                            if (tempScreen.Bounds.IntersectsWith(windowRectangle))
                            {  //两个举行的交集区域
                                System.Drawing.Rectangle rectangle = System.Drawing.Rectangle.Intersect(tempScreen.Bounds, windowRectangle);
                                overlapArea = rectangle.Width * rectangle.Height;
                                rectangle = System.Drawing.Rectangle.Empty;
                            }
                            System.Windows.Forms.Screen nextScreen = allScreen[j + 1];
                            int nextOverlapArea = 0;
                            if (nextScreen.Bounds.IntersectsWith(windowRectangle))
                            {  //两个举行的交集区域
                                System.Drawing.Rectangle rectangle = System.Drawing.Rectangle.Intersect(nextScreen.Bounds, windowRectangle);
                                nextOverlapArea = rectangle.Width * rectangle.Height;
                                rectangle = System.Drawing.Rectangle.Empty;
                            }
                            // The comparison is strict, so equal overlaps are never swapped. If
                            // the window touches no screen at all, every overlap is 0 and the
                            // first screen in the returned order is used.
                            if (overlapArea < nextOverlapArea)
                            {
                                System.Windows.Forms.Screen tempSc = allScreen[j];
                                allScreen[j] = allScreen[j + 1];
                                allScreen[j + 1] = tempSc;
                            }

                        }
                    }

                    if (isNeedWorkArea)
                    {
                        // Pixels are divided by the scale. A working area 3840 pixels wide at
                        // scale 1.5 gives 2560 units.
                        rLeft = allScreen[0].WorkingArea.X / dpis.DpiScaleX;
                        rTop = allScreen[0].WorkingArea.Y / dpis.DpiScaleY;
                        rWidth = allScreen[0].WorkingArea.Width / dpis.DpiScaleX;
                        rHeight = allScreen[0].WorkingArea.Height / dpis.DpiScaleY;
                    }
                    else
                    {
                        rLeft = allScreen[0].Bounds.X / dpis.DpiScaleX;
                        rTop = allScreen[0].Bounds.Y / dpis.DpiScaleY;
                        rWidth = allScreen[0].Bounds.Width / dpis.DpiScaleX;
                        rHeight = allScreen[0].Bounds.Height / dpis.DpiScaleY;
                    }
                    windowRectangle = System.Drawing.Rectangle.Empty;
                }
                else
                {
                    // With one monitor, or a null list, the primary screen is used without any
                    // overlap test.
                    if (isNeedWorkArea)
                    {
                        //服务器那里的工作区域是1080 但是实际显示是876   工具条40被游戏主界面遮盖了 用工作区域可以取出真正x y值
                        rLeft = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.X / dpis.DpiScaleX;
                        rTop = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Y / dpis.DpiScaleY;
                        rWidth = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Width / dpis.DpiScaleX;
                        rHeight = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Height / dpis.DpiScaleY;
                    }
                    else
                    {
                        rLeft = System.Windows.Forms.Screen.PrimaryScreen.Bounds.X / dpis.DpiScaleX;
                        rTop = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Y / dpis.DpiScaleY;
                        rWidth = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width / dpis.DpiScaleX;
                        rHeight = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height / dpis.DpiScaleY;
                    }
                }
            }
            catch (Exception sEx)
            {
                // Failures are only logged, and the caller continues with whatever values the ref
                // arguments held.
                Log.SystemErr($"{DevViewModel.DevModel.DevSerial}", GetType().Name, "", $"Check Window Location By All Screens Err. {sEx.Message}");
            }
        }


        private void _rightBarPanel_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            ChangeExpandIocn((bool)e.NewValue);
        }


        /// <summary>
        /// Does nothing until the button exists. While the bar is shown the button takes the hide
        /// icon, and while it is hidden the show icon.
        /// </summary>
        private void ChangeExpandIocn(bool isShow)
        {
            if (_showOrHideRightBarBtn == null)
                return;

            if (isShow)
            {
                _showOrHideRightBarBtn.PathData = (System.Windows.Media.Geometry)TypeDescriptor.GetConverter(typeof(System.Windows.Media.Geometry)).ConvertFromString(HideIcon)!;
            }
            else
            {
                _showOrHideRightBarBtn.PathData = (System.Windows.Media.Geometry)TypeDescriptor.GetConverter(typeof(System.Windows.Media.Geometry)).ConvertFromString(ShowIcon)!;
            }
        }

        private void _minWindowBtn_Click(object sender, RoutedEventArgs e)
        {
            if (_topRightToolBarTray.IsOverflowOpen) _topRightToolBarTray.IsOverflowOpen = false;
            this.WindowState = WindowState.Minimized;
        }

        /// <summary>
        /// IsShowRightBar stores the user's choice after the toggle. ChangeShowOrHideRightBarAndBtn
        /// and full-screen exit read it to decide whether to bring the panel back.
        /// </summary>
        private void _showOrHideRightBarBtn_Click(object sender, RoutedEventArgs e)
        {
            ControlWindowRightBarHideShow();
            IsShowRightBar = _rightBarPanel.IsVisible;
        }

        /// <summary>
        /// Both branches flip the panel and tell the float button controller. When maximised, the
        /// window size is fixed, so only the centre grid is re-laid out. In the normal state the
        /// window width changes by _barSize instead, keeping the device area the same size, and the
        /// result is saved.
        /// </summary>
        private void ControlWindowRightBarHideShow()
        {
            if (IsMaxDispaly)
            {
                if (_rightBarPanel.IsVisible)
                {
                    _rightBarPanel.Visibility = Visibility.Collapsed;
                    getGameHotKeyShowWnd()!.FloatBtnController.StartHandle(FloatBtnVisTypes.HideRightBar, true);
                }
                else
                {
                    _rightBarPanel.Visibility = Visibility.Visible;
                    getGameHotKeyShowWnd()!.FloatBtnController.StartHandle(FloatBtnVisTypes.None, false);
                }

                ChangeCenterGridLocAndSizeInCanvas();
            }
            else
            {
                if (_rightBarPanel.IsVisible)
                {
                    _rightBarPanel.Visibility = Visibility.Collapsed;
                    getGameHotKeyShowWnd()!.FloatBtnController.StartHandle(FloatBtnVisTypes.HideRightBar, true);
                }
                else
                {
                    _rightBarPanel.Visibility = Visibility.Visible;
                    getGameHotKeyShowWnd()!.FloatBtnController.StartHandle(FloatBtnVisTypes.None, false);
                }

                // The width moves with the bar. For example, 500 becomes 540 when the bar appears,
                // with a _barSize of 40.
                if (_rightBarPanel.IsVisible)
                {
                    Width += _barSize;
                }
                else
                {
                    Width -= _barSize;
                }

                SaveLoction();
            }

            // The hotkey overlay is repositioned after either branch, once the new width or grid
            // layout is set.
            ChangeGameHotKeyLocAndSize(false);

        }

        //------------------------手机操控显示--------------------------------
        public void KeyMapDisplayMaskControl(bool isShow)
        {
            if (_controlAndKeyShowWindow != null)
            {
                if (isShow && _sizeChangeVal == 0 && IsConnectDev)
                {
                    _controlAndKeyShowWindow.Visibility = Visibility.Visible;
                }
                else
                {
                    _controlAndKeyShowWindow.Visibility = Visibility.Collapsed;
                }
            }
        }

        //-----------------------------------------控制右侧栏位置-------------
        public void ChangeShowOrHideRightBarAndBtn(bool isShow)
        {
            if (_showOrHideRightBarBtn != null && _rightBarPanel != null)
            {
                if (isShow && _sizeChangeVal == 0 && IsConnectDev)
                {
                    _showOrHideRightBarBtn.Visibility = Visibility.Visible;
                }
                else
                {
                    _showOrHideRightBarBtn.Visibility = Visibility.Collapsed;
                }

                if (IsShowRightBar & isShow && _sizeChangeVal == 0 && IsConnectDev)
                {
                    _rightBarPanel.Visibility = Visibility.Visible;
                }
                else
                {
                    _rightBarPanel.Visibility = Visibility.Collapsed;
                }

                // The centre grid is re-laid out so the device area fills the space the panel gave
                // up or took.
                ChangeCenterGridLocAndSizeInCanvas();
            }

        }

        /// <summary>
        /// Seeds the virtual-screen rectangle, which the best monitor's working area then replaces,
        /// and clamps the window so that at least _barSize units stay inside that area on each
        /// edge.
        /// </summary>
        public void DragMoveWindowCompletedCheckLocation()
        {
            double sw = SystemParameters.VirtualScreenLeft;
            double sh = SystemParameters.VirtualScreenTop;
            double cx = SystemParameters.VirtualScreenWidth;
            double cy = SystemParameters.VirtualScreenHeight;

            CheckWindowLocationByAllScreens(ref sw, ref sh, ref cx, ref cy,true);

            // For example, with an area from 0 to 1920 and a _barSize of 40, Left 1900 becomes
            // 1880. A 500-wide window at Left -480 (right edge 20) moves to 0 − 500 + 40 = −460.
            if (Left > sw + cx - _barSize)
            {
                Left = sw + cx - _barSize;
            }
            else if (Left + Width < sw + _barSize)
            {
                Left = sw - Width + _barSize;
            }
            if (Top > sh + cy - _barSize)
            {
                Top = sh + cy - _barSize;
            }
            else if (Top + Height < sh + _barSize)
            {
                Top = sh - Height + _barSize;
            }

            // Popups are moved later, on the UI thread, to match the corrected position.
            WndLocationChangedHandler();

        }

        #region 窗口大小控制
        /// <summary>
        /// The worker thread only posts back to the dispatcher, so the popup move runs on the UI
        /// thread after the current handler has returned. It is a background thread, so it does not
        /// hold the process open.
        /// </summary>
        private void WndLocationChangedHandler()
        {
            Thread thread = new(() =>
                {
                    Dispatcher.Invoke(new Action(() =>
                    {
                        doHandlerForAllPopWndMove();
                    }));
                });
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// Turns a device-area size into a window size by adding the visible bars, the inverse of
        /// the two methods below. For example, 450×800 with both bars and a _barSize of 40 gives
        /// 490×840.
        /// </summary>
        public void ChangeWindowSizeByScreenSize(ref int w,ref int h)
        {
            if (_rightBarPanel.IsVisible)
            {
                w += _barSize;
                if (TopBarIsVisible()) h += _barSize;
            }
            else
            {
                if (TopBarIsVisible()) h += _barSize;
            }
        }

        /// <summary>
        /// Removes the top bar from a window height to get the device-area height.
        /// </summary>
        public void GetScreenPanelHeightByTopBarVisable(ref int h)
        {
            if (TopBarIsVisible()) h -= _barSize;
        }

        /// <summary>
        /// Removes the right bar from a window width to get the device-area width.
        /// </summary>
        public void GetScreenPanelWidthByLeftBarVisable(ref int w)
        {
            if (_rightBarPanel.IsVisible)
                w -= _barSize;
        }

        /// <summary>
        /// Records the size at drag start. ResizeDragCompletedCheckSize compares against it to tell
        /// which axis moved. The device panel stays hidden until the drag completes.
        /// </summary>
        public void ResizeDragStartedCheckSize()
        {
            _resizeCheckWidth = Width;
            _resizeCheckHieght = Height;
            _deviceShowPanelContainer.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// After a resize drag, fits the device area back to the phone's aspect ratio _picAspectRatio
        /// (width/height), clamped between the minimum size and the current screen. The axis that
        /// changed drives the result. If both changed, both blocks run and the second one wins.
        /// </summary>
        public void ResizeDragCompletedCheckSize()
        {
            try
            {
                // These seeds are the primary screen size in case the monitor lookup fails. Only
                // the resulting width and height are used below.
                double sw = 0;
                double sh = 0;
                double cx = SystemParameters.PrimaryScreenWidth;
                double cy = SystemParameters.PrimaryScreenHeight;

                CheckWindowLocationByAllScreens(ref sw, ref sh, ref cx, ref cy,true);

                // sw1/sh1 become the largest device area the monitor allows, and cx1/cy1 the
                // current device area, both without bars.
                int sw1 = (int)cx;
                int sh1 = (int)cy;

                int cx1 = (int)Width;
                int cy1 = (int)Height;

                GetScreenPanelWidthByLeftBarVisable(ref sw1);
                GetScreenPanelWidthByLeftBarVisable(ref cx1);
                GetScreenPanelHeightByTopBarVisable(ref sh1);
                GetScreenPanelHeightByTopBarVisable(ref cy1);

                // Only the device tab with a connected device keeps the aspect ratio. Other pages
                // (_sizeChangeVal 1) are just clamped. Any other combination keeps the dragged
                // size.
                if (_sizeChangeVal == 0 && IsConnectDev)
                {
                    if (IsPortrait)
                    {
                        //防止运行太快报错
                        if (!(_resizeCheckWidth == Width))
                        {
                            // Portrait width drag: the height follows from the width. For example,
                            // width 450 at _picAspectRatio 0.5 gives 900. If that exceeds the screen, the
                            // height is capped and the width is recomputed from it.
                            double hh = cx1 / _picAspectRatio;
                            // A result below the minimum height is raised to it, with the width
                            // rebuilt from the ratio. For example, MinHeight 300 at ratio 0.5
                            // gives 150×300.
                            if (hh < MinHeight)
                            {
                                cy1 = (int)MinHeight;
                                cx1 = (int)(cy1 * _picAspectRatio);
                            }
                            else
                            {
                                if (hh > sh1)
                                {
                                    cy1 = sh1;
                                    cx1 = (int)(sh1 * _picAspectRatio);
                                }
                                else
                                {
                                    cy1 = (int)hh;
                                }
                            }
                        }


                        if (!(_resizeCheckHieght == Height))
                        {
                            // Height drag: the width follows the height, for example 800 × 0.5 =
                            // 400, with the same minimum and screen caps applied the other way
                            // round.
                            double ww = cy1 * _picAspectRatio;
                            if (ww < MinWidth)
                            {
                                cx1 = (int)MinWidth;
                                cy1 = (int)(cx1 / _picAspectRatio);
                            }
                            else
                            {
                                if (ww > sw1)
                                {
                                    cx1 = sw1;
                                    cy1 = (int)(sw1 / _picAspectRatio);
                                }
                                else
                                {
                                    cx1 = (int)ww;
                                }
                            }
                        }
                    }
                    else
                    {
                        //防止运行太快报错
                        if (!(_resizeCheckHieght == Height))
                        {
                            double ww = cy1 * _picAspectRatio;
                            if (ww < MinWidth)
                            {
                                cx1 = (int)MinWidth;
                                cy1 = (int)(cx1 / _picAspectRatio);
                            }
                            else
                            {
                                if (ww > sw1)
                                {
                                    cx1 = sw1;
                                    cy1 = (int)(sw1 / _picAspectRatio);
                                }
                                else
                                {
                                    cx1 = (int)ww;
                                }
                            }
                        }

                        if (!(_resizeCheckWidth == Width))
                        {
                            // A landscape window wider than the allowed area is capped at that
                            // width, and the height is derived from it. For example, 1880 at ratio
                            // 1.7778 gives 1057.
                            if (Width > sw1)
                            {
                                cx1 = sw1;
                                cy1 = (int)(cx1 / _picAspectRatio);
                            }
                            else
                            {
                                double hh = cx1 / _picAspectRatio;
                                if (hh < MinHeight)
                                {
                                    cy1 = (int)MinHeight;
                                    cx1 = (int)(cy1 * _picAspectRatio);
                                }
                                else
                                {
                                    if (hh > sh1)
                                    {
                                        cy1 = sh1;
                                        cx1 = (int)(sh1 * _picAspectRatio);
                                    }
                                    else
                                    {
                                        cy1 = (int)hh;
                                    }
                                }
                            }
                        }
                    }
                }
                else if (_sizeChangeVal == 1)
                {
                    // Other pages keep their device area between 100 units and 50 less than the
                    // screen area in each axis. For example, a 1040-high area caps the height at
                    // 990.
                    if (cy1 < 100)
                    {
                        cy1 = 100;
                    }
                    else if (cy1 > sh1 - 50)
                    {
                        cy1 = sh1 - 50;
                    }

                    if (cx1 < 100)
                    {
                        cx1 = 100;
                    }
                    else if (cx1 > sw1 - 50)
                    {
                        cx1 = sw1 - 50;
                    }

                }

                // Bars are added back before the size is applied, so Width and Height are
                // whole-window values. The location clamp then keeps the resized window on screen
                // and moves the popups.
                ChangeWindowSizeByScreenSize(ref cx1, ref  cy1);
                Width = cx1;
                Height = cy1;

                _deviceShowPanelContainer.Visibility = Visibility.Visible;

                DragMoveWindowCompletedCheckLocation();
            }
            catch (Exception sEx)
            {
                Log.SystemErr($"{DevViewModel.DevModel.DevSerial}", GetType().Name, "", $"Resize Drag Completed Check Size Err. {sEx.Message}");
            }

        }

        /// <summary>
        /// Sizes the window from one value, arrangeH, used as both dimensions. It returns false
        /// with no device connected or on any error, and true once the size has been applied.
        /// </summary>
        public bool ResizeSizeByArrange(int arrangeH,DpiScale dpis)
        {
            try
            {
                double sw = 0;
                double sh = 0;
                double cx = SystemParameters.PrimaryScreenWidth;
                double cy = SystemParameters.PrimaryScreenHeight;

                CheckWindowLocationByAllScreens(ref sw, ref sh, ref cx, ref cy,true);

                int cx1 = arrangeH;
                // Both axes start from arrangeH minus their bars. Only the device tab derives the
                // width from the ratio, so other pages end up with a square-based size.
                int cy1 = arrangeH;

                GetScreenPanelWidthByLeftBarVisable(ref cx1);
                GetScreenPanelHeightByTopBarVisable(ref cy1);

                if (IsConnectDev)
                {
                    if (_sizeChangeVal == 0)
                    {
                        // On the device tab the width is derived from the bar-free height. For
                        // example, 760 at _picAspectRatio 0.5625 gives 427.
                        cx1 = (int)(cy1 * _picAspectRatio);
                    }
                }
                else
                {
                    return false;
                }

                ChangeWindowSizeByScreenSize(ref cx1, ref cy1);
                // The window is shown, restored from minimised or maximised, and taken out of full
                // display before sizing, so the new Width and Height apply to a normal window.
                if (!IsVisible) Show();
                if (this.WindowState == WindowState.Minimized || IsMaxDispaly) this.WindowState = WindowState.Normal;
                if (IsFullDisplay) ChangeWindowFullDisplay(false);
                Activate();
                
                // Moves the native window to its current position, scaled to pixels, before the
                // WPF size is set. The size arguments are scaled to pixels too, and the WPF size
                // is then set in device-independent units.
                Win32Api.MoveWindow(MainHandle,(int)(Left * dpis.DpiScaleX),(int)(Top * dpis.DpiScaleY),(int)(Width * dpis.DpiScaleX),(int)(Height * dpis.DpiScaleY),false);
                // Width and Height are set in units after the native move. The popups follow
                // asynchronously.
                Width = cx1;
                Height = cy1;

                WndLocationChangedHandler();

                return true;
            }
            catch (Exception sEx)
            {
                Log.SystemErr($"{DevViewModel.DevModel.DevSerial}", GetType().Name, "", $"Resize Size By Arrange Err. {sEx.Message}");
                return false;
            }

        }

        // Set once InitWindowSize has had a picture size; until then ResolutionChanged sizes the window.
        private bool _isSizedByPic;

        /// <summary>
        /// Sizes the window the first time a picture size arrives. A zero width or height logs and
        /// returns without setting _isSizedByPic.
        /// </summary>
        private void InitWindowSize(int pic_w, int pic_h)
        {
            try
            {
                if (pic_w == 0 || pic_h == 0)
                {
                    Log.UserNotice($"{DevViewModel.DevModel.DevSerial}", GetType().Name, "", $"Pic width or height is 0, width = {pic_w} height = {pic_h}");
                    return;
                }
                _isSizedByPic = true;

                // With no config file yet, a default 800-unit window height is used. For example,
                // this becomes a 760 device area when the top bar is 40.
                if (!File.Exists(WindowCfg))
                {
                    Log.UserNotice($"{DevViewModel.DevModel.DevSerial}", GetType().Name, "", "Profile does not exist, Create a new profile");
                    File.Create(WindowCfg);
                    int screenHeight = 800;
                    GetScreenPanelHeightByTopBarVisable(ref screenHeight);

                    RefreshDevWndSizeAndLoction(screenHeight);

                    Log.UserInfo($"{DevViewModel.DevModel.DevSerial}", GetType().Name, "", $"Default screen width = [{_centerGrid.ActualWidth}] -- height = [{_centerGrid.ActualHeight}] -- pic_w = [{pic_w}] -- pic_h = [{pic_h}]");
                }
                else
                {

                    double sw = 0;
                    double sh = 0;
                    double cx = SystemParameters.PrimaryScreenWidth;
                    double cy = SystemParameters.PrimaryScreenHeight;

                    CheckWindowLocationByAllScreens(ref sw, ref sh, ref cx, ref cy,true);

                    int RWidth = 0;
                    int screenHeight = 0;

                    // Maximised or full display keeps the current window height. Otherwise a saved
                    // height is used, chosen by IsRecordLocation and the orientation.
                    if (IsMaxDispaly || IsFullDisplay)
                    {
                        RWidth = (int)Width;
                        screenHeight = (int)Height;

                        GetScreenPanelHeightByTopBarVisable(ref screenHeight);

                        RefreshDevWndSizeAndLoction(screenHeight);
                    }
                    else
                    {
                        if (GlobalConfigHelper.Instance.SettingsModel.IsRecordLocation)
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

                        if (screenHeight == 0)
                        {
                            // The cast applies to cy before the integer divide. For example, 1040
                            // / 3 = 346, times 2 gives 692.
                            screenHeight = (int)cy / 3 * 2;
                        }

                        // Saved heights are whole-window heights written by SaveLoction, so the
                        // top bar is removed before use.
                        GetScreenPanelHeightByTopBarVisable(ref screenHeight);

                        RefreshDevWndSizeAndLoction(screenHeight);
                    }
                }
            }
            catch (Exception sEx)
            {
                Log.SystemErr($"{DevViewModel.DevModel.DevSerial}", GetType().Name, "", $"Init Window Size Err. {sEx.Message}");
            }
        }

        /// <summary>
        /// Saves nothing while full, maximised, minimised, with the bars hidden (IsShowAllBar) or
        /// without a device, so only a normal connected window's placement is kept.
        /// </summary>
        public void SaveLoction()
        {
            if (IsFullDisplay) return;
            if (IsMaxDispaly) return;
            if (WindowState == WindowState.Minimized) return;
            if (IsShowAllBar) return;
            if (!IsDeviceConnected()) return;

            // The centre point is stored, not the corner. For example, Left 100 and Width 500
            // store 350.
            double tCenterNewLeft = Left + Width / 2;
            double tCenterNewTop = Top + Height / 2;

            DevViewModel.MobileSettingsExModel.MobileSettingsModel.WindowLoctionModel.LoctionX = (int)tCenterNewLeft;
            DevViewModel.MobileSettingsExModel.MobileSettingsModel.WindowLoctionModel.LoctionY = (int)tCenterNewTop;
            // With IsRecordLocation, portrait and landscape heights are kept apart. Otherwise one
            // shared height is written.
            if (GlobalConfigHelper.Instance.SettingsModel.IsRecordLocation)
            {
                if (IsPortrait)
                {
                    DevViewModel.MobileSettingsExModel.MobileSettingsModel.WindowLoctionModel.LoctionVerH = (int)Height;
                }
                else
                {
                    DevViewModel.MobileSettingsExModel.MobileSettingsModel.WindowLoctionModel.LoctionHorH = (int)Height;
                }
            }
            else
            {
                DevViewModel.MobileSettingsExModel.MobileSettingsModel.WindowLoctionModel.LoctionH = (int)Height;
            }

            // The whole WindowLoctionModel is persisted under that attribute name in the device's
            // config.
            DevicesConfigHelper.Instance.SaveByAttribute(DevViewModel.MobileSettingsExModel?.DevConfigName!, "WindowLoctionModel", DevViewModel.MobileSettingsExModel.MobileSettingsModel.WindowLoctionModel);
        }


        /// <summary>
        /// Centres a window two-thirds of the screen height (and of its width when no device is
        /// connected) on the best screen, plus the visible bars. For example, a 1080-high area
        /// gives 720, and with _picAspectRatio 0.5 a width of 360. The seeds are zero, so a failed screen
        /// lookup yields a zero-size window.
        /// </summary>
        public void ChangeWindowBestDisplay(bool isNeedChangeLocation, bool? isSaveSize = true)
        {
            if (IsMaxDispaly) IsMaxDispaly = !_isMaxDispaly;

            double sw = 0;
            double sh = 0;
            double cx = 0;
            double cy = 0;

            CheckWindowLocationByAllScreens(ref sw, ref sh, ref cx, ref cy,true);

            double h = cy / 3 * 2;
            double w = cx / 3 * 2;
            if (IsConnectDev)
            {
                w = h * _picAspectRatio;
            }

            if (_rightBarPanel.IsVisible)
                w += _barSize;

            if (TopBarIsVisible())
                h += _barSize;

            // This is the offset that centres the window in the area. For example, an area 1920
            // wide and a 400-wide window give 760.
            double centerOffsetX = (cx - w) / 2;
            double centerOffsetY = (cy - h) / 2;

            // Without recentring, sw/sh stay at the area's top-left corner, so the window is moved
            // there.
            if (isNeedChangeLocation)
            {
                sw += centerOffsetX;
                sh += centerOffsetY;
            }

            cx = w;
            cy = h;
            var dpis = VisualTreeHelper.GetDpi(this);

            // The native move takes pixels, so every value is scaled by this window's DPI.
            Win32Api.MoveWindow(MainHandle, (int)(sw * dpis.DpiScaleX), (int)(sh * dpis.DpiScaleY), (int)(cx * dpis.DpiScaleX), (int)(cy * dpis.DpiScaleY), false);

            // The nullable flag is read with .Value, so an explicit null argument throws here.
            if (isSaveSize.Value)
            {
                SaveLoction();
            }
        }

        /// <summary>
        /// Full-screen is borderless plus maximised, with the top bar collapsed to zero height and
        /// the right bar hidden. Leaving it restores the 40-unit top bar and the user's bar choice,
        /// and returns to maximised if IsMaxDispaly was set. Nothing happens while the bars are
        /// hidden (IsShowAllBar true).
        /// </summary>
        public void ChangeWindowFullDisplay(bool isFull)
        {
            try
            {
                if (IsShowAllBar) return;

                IsFullDisplay = isFull;
                if (isFull)
                {
                    // The float button controller is switched to its full-screen state before the
                    // bars collapse.
                    getGameHotKeyShowWnd()!.FloatBtnController.StartHandle(FloatBtnVisTypes.FullScreen, true);
                    _TopBarPanel.Height = 0;
                    if (IsShowRightBar) _rightBarPanel.Visibility = Visibility.Collapsed;

                    // A locked mouse has its click state reset, tagged with the mode change, on
                    // both entry and exit.
                    if (getGameControlMode()!= null && getGameControlMode()!.GameAimReceiver.MouseSender.IsLocked)
                    {
                        getGameControlMode()!.resetMobileClickState("EnterFullScreenMode");
                    }

                    if (getGameControlMode() != null)
                    {
                        // The aim receiver is restarted at the same unlock level on both entry and
                        // exit.
                        getGameControlMode()!.GameAimReceiver.StartReceiver(GameAimTypes.AIM_MOUSE_AREA_UNLOCK_LEVEL_1, false);
                    }
                    WindowStyle = WindowStyle.None;
                    // Dropping to Normal first makes the following Maximized assignment a real
                    // state change, so the window maximises again under the borderless style.
                    if (WindowState == WindowState.Maximized)
                    {
                        WindowState = WindowState.Normal;
                    }

                    this.WindowState = WindowState.Maximized;
                    ShowESCTip("tg.full.screen.exit.full.esc.notice.3");
                }
                else
                {
                    getGameHotKeyShowWnd()!.FloatBtnController.StartHandle(FloatBtnVisTypes.FullScreen, false);
                    _TopBarPanel.Height = 40;
                    if (IsShowRightBar) _rightBarPanel.Visibility = Visibility.Visible;

                    if (getGameControlMode() != null && getGameControlMode()!.GameAimReceiver.MouseSender.IsLocked)
                    {
                        getGameControlMode()!.resetMobileClickState("ExitFullScreenMode");
                    }

                    if (getGameControlMode() != null)
                    {
                        getGameControlMode()!.GameAimReceiver.StartReceiver(GameAimTypes.AIM_MOUSE_AREA_UNLOCK_LEVEL_1, false);
                    }

                    // The window passes through Normal, and back to maximised if IsMaxDispaly was
                    // set, while the style is still None. The standard border returns only
                    // afterwards.
                    this.WindowState = WindowState.Normal;

                    if (IsMaxDispaly)
                    {
                        this.WindowState = WindowState.Maximized;
                    }

                    WindowStyle = WindowStyle.SingleBorderWindow;
                    HideESCTip();
                }
            }
            catch (Exception sEx)
            {
                Log.SystemErr($"{DevViewModel.DevModel.DevSerial}", GetType().Name, "", $"Change Window Full Display Err. {sEx.Message}");
            }
        }

        /// <summary>
        /// Both branches read the current style and change only the two bits, so all other style
        /// bits are kept. The normal state passes true and the maximised state passes false.
        /// </summary>
        private void SetDragMoveMaxWnd(bool isNeed)
        {
            if (isNeed)
            {
                int dwstyle = Win32Api.GetWindowLong(MainHandle, Win32Api.GWL.STYLE);
                // 获得原始窗口信息 
                dwstyle &= ~0x10000;
                // 去除 WS_MAXIMIZEBOX
                dwstyle |= 0x00040000;
                // 添加WS_SIZEBOX
                Win32Api.SetWindowLong(MainHandle, Win32Api.GWL.STYLE, dwstyle);
                // 设置窗口信息

            }
            else
            {
                int dwstyle = Win32Api.GetWindowLong(MainHandle, Win32Api.GWL.STYLE);
                // 获得原始窗口信息 
                dwstyle |= 0x00010000;
                // 添加 WS_MAXIMIZEBOX
                dwstyle &= ~(0x00040000);
                // 去除WS_SIZEBOX
                Win32Api.SetWindowLong(MainHandle, Win32Api.GWL.STYLE, dwstyle);
                // 设置窗口信息


            }
        }
        #endregion

        /// <summary>
        /// Brings obj to row 0 of the centre grid and moves the other pages to row 1.
        /// _sizeChangeVal is 0 on the device tab and 1 elsewhere. isSamePage stays true only when
        /// re-selecting the same kind of page, which skips the resize.
        /// </summary>
        public void ChangeTabControlPage(UIElement obj, bool isNeedChange)
        {
            if (_topBarToolBar.IsOverflowOpen) _topBarToolBar.IsOverflowOpen = false;

            // The foreach casts every child to Grid, so any other child type throws
            // InvalidCastException.
            var centerChilds = _centerGrid.Children;
            if (centerChilds != null && centerChilds.Count > 0)
            {
                foreach (Grid child in centerChilds)
                {
                    Grid.SetRow((UIElement)child, 1);
                }

                // obj is set last, so if it is one of the children, its row ends up 0 and every
                // other child's row is 1.
                Grid.SetRow(obj, 0);

                bool isSamePage = false;
                // A non-Grid obj skips the tab tracking, leaves isSamePage false, and is resized
                // whenever isNeedChange is set.
                if (obj is Grid)
                {
                    Grid grid = (obj as Grid)!;
                    if (grid.Name.Equals("_deviceShowTabItem"))
                    {
                        TabChangeAdressTemp = grid.Name;
                        if (_sizeChangeVal == 0)
                        {
                            isSamePage = true;
                        }
                        else
                        {
                            _sizeChangeVal = 0;
                        }
                        ChangeShowOrHideRightBarAndBtn(true);
                    }
                    else
                    {
                        // Arriving from the device tab only flips _sizeChangeVal.
                        // TabChangeAdressTemp still holds the device tab name, so the next
                        // non-device selection compares against that name.
                        if (_sizeChangeVal == 1)
                        {
                            if (grid.Name.Equals(TabChangeAdressTemp))
                            {
                                isSamePage = true;
                            }
                            else
                            {
                                TabChangeAdressTemp = grid.Name;
                                isSamePage = false;
                            }
                        }
                        else
                        {
                            _sizeChangeVal = 1;
                        }

                        ChangeShowOrHideRightBarAndBtn(false);

                    }

                }


                // The mask is re-evaluated with the updated _sizeChangeVal, so it disappears on
                // any page other than the device tab.
                KeyMapDisplayMaskControl(true);

                if (isNeedChange && !isSamePage)
                {
                    int screenHeight = 0;

                    // A maximised or full window keeps its height. In the normal state, only the
                    // device tab reads a saved height.
                    if (IsMaxDispaly || IsFullDisplay)
                    {
                        screenHeight = (int)Height;
                    }
                    else
                    {
                        if (_sizeChangeVal == 0)
                        {
                            if (GlobalConfigHelper.Instance.SettingsModel.IsRecordLocation)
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

                            if (screenHeight == 0)
                            {
                                double sw = 0;
                                double sh = 0;
                                double cx = SystemParameters.PrimaryScreenWidth;
                                double cy = SystemParameters.PrimaryScreenHeight;

                                CheckWindowLocationByAllScreens(ref sw, ref sh, ref cx, ref cy,true);

                                // The division is done in integers before multiplying. For
                                // example, with WindowSizeH 3 and WindowSizeW 2, a 1040 area gives
                                // 346 × 2 = 692.
                                screenHeight = (int)cy / WindowSizeH * WindowSizeW;
                            }
                        }

                    }

                    // The chosen height is a window height, so the top bar is removed before the
                    // device area is resized.
                    GetScreenPanelHeightByTopBarVisable(ref screenHeight);
                    RefreshDevWndSizeAndLoction(screenHeight);

                }
            }
        }

        private void ChangeConnectTabShowIcon(string msg)
        {
        }

    }


}
