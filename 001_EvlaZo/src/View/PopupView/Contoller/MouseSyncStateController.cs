/*
 * Keeps a small badge window pinned to the top-right corner of the host window. The constructor
 * puts the badge view inside a FloatBtnWndViewModel, exposes the view's MouseSyncStateViewModel
 * and hands it the main window. StartHandle shows or hides the badge, and RefreshLocation moves it
 * to match the host's current screen rectangle. Clicking the badge brings the main window back to
 * the foreground.
 */
using EvlaZo.Common;
using EvlaZo.Helper;
using EvlaZo.View.PopupView.View;
using EvlaZo.View.SettingView;
using EvlaZo.Windows;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;

namespace EvlaZo.View.PopupView.Contoller
{
    /// <summary>
    /// 操作台提示
    /// </summary>
    public class MouseSyncStateController
    {
        /// <summary>
        /// Host whose window rectangle drives the badge position and whose getMainForm() is the
        /// owner and focus target.
        /// </summary>
        private ControlAndKeyShowWindow _showWnd;

        private FloatBtnWndViewModel _floatBtnWndViewModel;
        private MouseSyncStateView _mouseSyncStateView;

        /// <summary>
        /// Created already owned by the main window; StartHandle sets the owner again if it has
        /// been cleared.
        /// </summary>
        public NoFocusWnd FloatBtnWnd { get; set; }
        public MouseSyncStateViewModel MouseSyncStateViewModel { get; private set; }
        private DevicesMainWindow DevMainWnd => _showWnd.getMainForm();

        public MouseSyncStateController(ControlAndKeyShowWindow showWnd)
        {
            _showWnd = showWnd;
            FloatBtnWnd = new NoFocusWnd(DevMainWnd);
            FloatBtnWnd.AllowsTransparency = true;

            _mouseSyncStateView = new MouseSyncStateView();

            _floatBtnWndViewModel = new FloatBtnWndViewModel();
            _floatBtnWndViewModel.ShowContent = _mouseSyncStateView;
            // Read from the view's DataContext, so the view must have set that context by the time
            // it is constructed.
            this.MouseSyncStateViewModel = _mouseSyncStateView.DataContext as MouseSyncStateViewModel;
            FloatBtnWnd.DataContext = _floatBtnWndViewModel;
            MouseSyncStateViewModel.DevMainWnd = DevMainWnd;
            _mouseSyncStateView.PreviewMouseDown += _mouseSyncStateView_PreviewMouseDown;
        }

        /// <summary>
        /// The badge never keeps the focus: a click on it activates the main window if it is not
        /// already active.
        /// </summary>
        private void _mouseSyncStateView_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (!DevMainWnd.IsActive)
                Win32Api.SetForegroundWindow(DevMainWnd.MainHandle);
        }

        /// <summary>
        /// With isShow true the owner is attached even when the main form is minimized, but the
        /// badge is shown and placed only when it is not minimized. With isShow false the badge is
        /// hidden and keeps its owner.
        /// </summary>
        public void StartHandle(bool isShow)
        {
            if (isShow)
            {
                if (FloatBtnWnd.Owner == null)
                {
                    FloatBtnWnd.Owner = _showWnd.getMainForm();
                }
                if (_showWnd.getMainForm().WindowState != System.Windows.WindowState.Minimized)
                {
                    FloatBtnWnd.Show();
                    RefreshLocation();
                }
            }
            else
            {
                FloatBtnWnd.Hide();
            }

        }

        /// <summary>
        /// 窗口穿透
        /// </summary>
        /// <param name="isEnable">true:不可点击穿透  false：可点击</param>
        public void IsHitVis(bool isEnable)
        {
            if (FloatBtnWnd != null)
            {
                FloatBtnWnd.IsHitVis = isEnable;
            }
        }

        /// <summary>
        /// Places the badge at the host's top edge, flush with its right edge less a 1 px margin.
        /// Example: host left 100 and width 1000 with a badge 120 wide give x = 100 + 1000 - 120 - 1 = 979.
        /// </summary>
        public void RefreshLocation(bool isRefresh = false)
        {
            // A hidden badge is moved only when isRefresh is true, for example to place it before
            // it is first shown.
            if (FloatBtnWnd.IsVisible || isRefresh)
            {
                Win32Api.GetWindowRect(_showWnd.Handle, out Win32Api.RECT showWndRect);
                Win32Api.GetWindowRect(FloatBtnWnd.Handle, out Win32Api.RECT badgeRect);
                var showWndHeight = showWndRect.bottom - showWndRect.top;
                var showWndWidth = showWndRect.right - showWndRect.left;

                var badgeHeight = badgeRect.bottom - badgeRect.top;
                var badgeWidth = badgeRect.right - badgeRect.left;

                System.Drawing.Rectangle workingArea = System.Windows.Forms.Screen.PrimaryScreen.Bounds;

                WindowUtils.GetAllScreensRect(ref workingArea);
                var margin = 1;
                // The badge's own size read from its window rect is kept, so only its position
                // changes.
                var x = showWndRect.left + showWndWidth - badgeWidth - margin;
                var y = showWndRect.top;
                Win32Api.MoveWindow(FloatBtnWnd.Handle, x, y, badgeWidth, badgeHeight, false);
                // The flags keep the position and size just set; this call only raises the badge
                // to the top of the z-order and makes it visible.
                Win32Api.SetWindowPos(FloatBtnWnd.Handle, Win32Api.HWND_TOP, 0, 0, 0, 0,
                         (uint)Win32Api.SetWindowPosFlags.SWP_SHOWWINDOW |
                         (uint)Win32Api.SetWindowPosFlags.SWP_NOMOVE |
                         (uint)Win32Api.SetWindowPosFlags.SWP_NOSIZE
                     );
            }
        }
    }
}
