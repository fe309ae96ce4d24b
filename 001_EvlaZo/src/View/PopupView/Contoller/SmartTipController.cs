/*
 * Hosts a SmartTipView in a transparent no-focus floating window owned by the devices main window,
 * and docks it at the top centre of the window behind _showWnd. The constructor wires the view, a
 * FloatBtnWndViewModel and the window together. StartHandle shows or hides the float window and
 * calls RefreshLocation after each show to place it. IsHitVis forwards a hit-test flag, and clicks
 * on the tip bring the main window to the foreground.
 */
using System.Windows;
using System.Windows.Forms;
using EvlaZo.Common;
using EvlaZo.Helper;
using EvlaZo.View.PopupView.View;
using EvlaZo.View.SettingView;
using EvlaZo.Windows;

namespace EvlaZo.View.PopupView.Contoller
{
    public class SmartTipController
    {
        private ControlAndKeyShowWindow _showWnd;
        private FloatBtnWndViewModel _floatBtnWndViewModel;

        /// <summary>
        /// Re-reads getMainForm on every access instead of caching the window.
        /// </summary>
        private DevicesMainWindow DevMainWnd { get => _showWnd.getMainForm(); }

        public SmartTipView SmartTipView { get; set; }
        public NoFocusWnd FloatBtnWnd { get; set; }

        public SmartTipController(ControlAndKeyShowWindow showWnd)
        {
            _showWnd = showWnd;
            FloatBtnWnd = new NoFocusWnd(DevMainWnd);
            FloatBtnWnd.AllowsTransparency = true;
            // The view receives both the main window and this controller.
            SmartTipView = new SmartTipView(DevMainWnd, this);
            _floatBtnWndViewModel = new FloatBtnWndViewModel();
            _floatBtnWndViewModel.ShowContent = SmartTipView;
            FloatBtnWnd.DataContext = _floatBtnWndViewModel;

            // PreviewMouseDown tunnels, so it fires before the tip's own controls handle the
            // click.
            SmartTipView.PreviewMouseDown += SmartTipView_PreviewMouseDown;
        }

        private void SmartTipView_PreviewMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Only calls SetForegroundWindow with the main window's handle when that window is not
            // already active.
            if (!DevMainWnd.IsActive) Win32Api.SetForegroundWindow(DevMainWnd.MainHandle);
        }

        public void StartHandle(bool isShow)
        {
            if (isShow)
            {
                // The owner is assigned on the first show only; later shows keep whatever owner is
                // already set.
                if (FloatBtnWnd.Owner == null)
                {
                    FloatBtnWnd.Owner = _showWnd.getMainForm();
                }
                // While the main form is minimized a show request does nothing, so the float
                // window keeps its current state.
                if (_showWnd.getMainForm().WindowState != System.Windows.WindowState.Minimized)
                {
                    FloatBtnWnd.Show();
                    // Runs after Show, so the IsVisible check inside RefreshLocation passes.
                    RefreshLocation();
                }
            }
            else
            {
                FloatBtnWnd.Hide();
            }
        }

        public void IsHitVis(bool isEnable)
        {
            if (FloatBtnWnd != null)
            {
                FloatBtnWnd.IsHitVis = isEnable;
            }
        }
        public void RefreshLocation(bool isRefresh = false)
        {
            // The non-short-circuit | evaluates both operands; isRefresh forces placement even
            // while the window is hidden.
            if (this.FloatBtnWnd.IsVisible | isRefresh)
            {
                Win32Api.RECT MainWindowP;
                // Measures the window behind _showWnd.Handle, not DevMainWnd, in screen
                // coordinates returned by GetWindowRect.
                Win32Api.GetWindowRect(this._showWnd.Handle, out MainWindowP);

                Win32Api.RECT floatWindowP;
                Win32Api.GetWindowRect(this.FloatBtnWnd.Handle, out floatWindowP);

                int MainWndH = (MainWindowP.bottom - MainWindowP.top);
                int MainWndW = (MainWindowP.right - MainWindowP.left);
                int floatWndH = (floatWindowP.bottom - floatWindowP.top);
                int floatWndW = floatWindowP.right - floatWindowP.left;

                var screen = System.Windows.Forms.Screen.PrimaryScreen.Bounds;
                WindowUtils.GetAllScreensRect(ref screen);
                // Centres horizontally along that window's top edge; for example left 100, width
                // 800 and float width 200 give x = 100 + (800 - 200) / 2 = 400, and integer
                // division drops any odd pixel.
                int xoffset = (int)(MainWindowP.left + ((MainWndW - floatWndW) / 2));
                int yoffset = (int)(MainWindowP.top);

                // Passes the float window's own width and height back, so it moves without
                // resizing, and repaint is false.
                Win32Api.MoveWindow(FloatBtnWnd.Handle, xoffset, yoffset, floatWndW, floatWndH, false);
                // Because SWP_NOSIZE, SWP_NOMOVE and SWP_NOACTIVATE are set, this only raises and
                // shows the window at the top of the Z order, without undoing the move or taking
                // activation.
                Win32Api.SetWindowPos(FloatBtnWnd.Handle, Win32Api.HWND_TOP, 0, 0, 0, 0, (Win32Api.SWP.SWP_SHOWWINDOW | Win32Api.SWP.SWP_NOSIZE | Win32Api.SWP.SWP_NOMOVE | Win32Api.SWP.SWP_NOACTIVATE));
            }
        }
    }
}
