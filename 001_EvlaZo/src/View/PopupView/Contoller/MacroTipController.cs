/*
 * Shows a 350-pixel-wide tip window over the host window when a key or macro fires, then hides it
 * after a countdown. Show marshals to the UI dispatcher, so it can be called from any thread. It
 * either replaces the tip text and resets the countdown, or, while the view is expanded, appends a
 * timestamped line to the view's log and also writes the line to the macro log. A one-second
 * System.Timers.Timer counts the view model's Delay down on a pool thread, and once Delay is zero
 * and the view is collapsed it hides the window on the UI thread. IsLocked stops both dragging by
 * the top bar and automatic repositioning.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using EvlaZo.Common;
using EvlaZo.Helper;
using EvlaZo.View.PopupView.View;
using EvlaZo.View.SettingView;
using System.Timers;

namespace EvlaZo.View.PopupView.Contoller
{
    /// <summary>
    /// 操作台提示
    /// </summary>
    public class MacroTipController : IDisposable
    {
        /// <summary>
        /// Host whose screen rectangle positions the tip; its getMainForm() supplies the owner
        /// window and the focus target.
        /// </summary>
        private ControlAndKeyShowWindow _showWnd;
        public IntPtr Handle => _wnd.Handle;
        private MacroTipViewModel _macroTipVM;
        private MacroTipView _macroTipV;
        private Windows.NoFocusWnd _wnd;
        private FloatBtnWndViewModel _wndVM;
        /// <summary>
        /// When true the top bar no longer drags the window and RefreshLocation leaves it where it
        /// is.
        /// </summary>
        public bool IsLocked { get; set; } = false;
        private Timer _timer;
        /// <summary>
        /// Reused by Show to build two strings per call, so it is cleared before each one.
        /// </summary>
        private StringBuilder _logCache = new StringBuilder();

        public MacroTipController(ControlAndKeyShowWindow showWnd)
        {
            _showWnd = showWnd;
            _wnd = new Windows.NoFocusWnd(showWnd) { Width = 350 };
            _wnd.AllowsTransparency = true;
            _wndVM = new FloatBtnWndViewModel();
            _wnd.DataContext = _wndVM;
            _macroTipV = new MacroTipView() { Width = 350 };
            _wndVM.ShowContent = _macroTipV;
            _macroTipVM = _macroTipV.DataContext as MacroTipViewModel;
            _macroTipVM.MacroTipController = this;
            _macroTipV.PART_Topbar.MouseMove += _wnd_MouseMove;
            _macroTipV.PreviewMouseDown += _macroTipV_MouseDown;
            // Elapsed runs on a thread-pool thread once per second; AutoReset keeps it firing
            // until Stop is called.
            _timer = new Timer(1000);
            _timer.Elapsed += OnTimerElapsed;
            _timer.AutoReset = true;
        }


        /// <summary>
        /// Clicking the tip puts the main window back in the foreground whenever it is not already
        /// active.
        /// </summary>
        private void _macroTipV_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (!_showWnd.getMainForm().IsActive)
                Win32Api.SetForegroundWindow(_showWnd.getMainForm().MainHandle);
        }

        private void _wnd_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed && !IsLocked)
            {
                _wnd.DragMove();
            }
        }

        /// <summary>
        /// Delay counts whole ticks. Delay 3 becomes 2, 1 and 0 on the first three ticks, and the
        /// fourth tick hides the window, about four seconds after Show. While expanded the window
        /// stays up and the timer keeps ticking.
        /// </summary>
        private void OnTimerElapsed(object sender, ElapsedEventArgs e)
        {
            if (_macroTipVM.Delay > 0)
            {
                _macroTipVM.Delay--;
            }
            else
            {
                if (!_macroTipVM.IsExpanded)
                {
                    // Window members may only be touched on the UI thread, and this handler runs
                    // on a pool thread, hence the dispatcher hop.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        _timer?.Stop();
                        _wnd.Owner = null;
                        _wnd.Hide();
                        _wnd.IsNeedShow = false;
                    });
                }

            }
        }

        /// <summary>
        /// Delay is counted in timer ticks, so the default keeps a collapsed tip up for about four
        /// seconds.
        /// </summary>
        public void Show(string keyCode, string text, int delay = 3)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                // Does nothing while the main form is minimized or while IsAwaysShow is false,
                // which IsNotPopup sets.
                if (_showWnd.getMainForm().WindowState != WindowState.Minimized && _macroTipVM.IsAwaysShow)
                {
                    // Stopping here and starting again at the end restarts the one-second
                    // interval, so a new message gets its full delay.
                    _timer?.Stop();
                    if (!_macroTipVM.IsExpanded)
                    {
                        _macroTipVM.ShowTxt = text;
                        _macroTipVM.Delay = delay;
                    }
                    else
                    {
                        // Expanded mode leaves ShowTxt and Delay untouched. The view log gets the
                        // current local time plus keyCode and text, each separated by a space; the
                        // macro log gets the same line without the time.
                        _logCache?.Clear();
                        _logCache.Append(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                        _logCache.Append(" ");
                        _logCache.Append(keyCode);
                        _logCache.Append(" ");
                        _logCache.Append(text);
                        _macroTipVM.AddLog(_logCache.ToString());
                        _logCache?.Clear();
                        _logCache.Append(keyCode);
                        _logCache.Append(" ");
                        _logCache.Append(text);
                        LogMacro.SystemInfo(_logCache.ToString());
                    }

                    // Only a hidden window is re-owned, shown and centred; an already visible tip
                    // keeps its position.
                    if (!_wnd.IsVisible)
                    {
                        if (_wnd.Owner == null)
                        {
                            _wnd.Owner = _showWnd.getMainForm();
                        }
                        _wnd?.Show();
                        RefreshLocation();
                    }
                    _timer?.Start();
                }


            });
        }

        public void IsNotPopup(bool isShow)
        {
            _macroTipVM.IsAwaysShow = isShow;
        }

        /// <summary>
        /// Unlike the timer path, this leaves IsNeedShow as it is.
        /// </summary>
        public void Hide()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                _timer?.Stop();
                _wnd.Owner = null;
                _wnd.Hide();
            });
        }


        /// <summary>
        /// 窗口穿透
        /// </summary>
        /// <param name="isEnable">true:不可点击穿透  false：可点击</param>
        public void IsHitVis(bool isEnable)
        {
            if (_wnd != null)
                _wnd.IsHitVis = isEnable;
        }

        /// <summary>
        /// isRefresh places the tip even while hidden. Host at left 100, top 50, 1000×800 with a
        /// 350×200 tip gives x = 100 + 650/2 = 425 and y = 50 + 600/4 = 200, so the tip sits
        /// centred horizontally and a quarter of the spare height down.
        /// </summary>
        public void RefreshLocation(bool isRefresh = false)
        {

            if (_wnd.IsVisible || isRefresh)
            {
                if (!IsLocked)
                {
                    Win32Api.GetWindowRect(_showWnd.Handle, out Win32Api.RECT rl);
                    Win32Api.GetWindowRect(_wnd.Handle, out Win32Api.RECT tipRect);
                    var w1 = rl.right - rl.left;
                    var h1 = rl.bottom - rl.top;

                    var w2 = tipRect.right - tipRect.left;
                    var h2 = tipRect.bottom - tipRect.top;
                    var des_x = rl.left + (w1 - w2) / 2;
                    var des_y = rl.top + (h1 - h2) / 4;

                    Win32Api.MoveWindow(_wnd.Handle, des_x, des_y, w2, h2, false);
                    // With SWP_NOMOVE and SWP_NOSIZE this only raises the window to the top of the
                    // z-order and shows it, keeping the position just set.
                    Win32Api.SetWindowPos(_wnd.Handle, Win32Api.HWND_TOP, 0, 0, 0, 0,
                        (uint)Win32Api.SetWindowPosFlags.SWP_SHOWWINDOW |
                        (uint)Win32Api.SetWindowPosFlags.SWP_NOMOVE |
                        (uint)Win32Api.SetWindowPosFlags.SWP_NOSIZE
                    );
                }

            }
        }
        /// <summary>
        /// Unhooks and disposes the timer first, so no further tick can reach the window after _wnd
        /// is cleared.
        /// </summary>
        public void Dispose()
        {
            if (_timer != null)
            {
                _timer.Stop();
                _timer.Elapsed -= OnTimerElapsed;
                _timer.Dispose();
                _timer = null;
            }
            if (_wnd != null)
            {
                _wnd.MouseMove -= _wnd_MouseMove;
                _wnd = null;
            }
            _logCache?.Clear();
        }


    }
}
