/*
 * Builds and drives a small owned, transparent button window (NoFocusWnd) that sits at the
 * bottom-right corner of a ControlAndKeyShowWindow. The constructor sets the window's DataContext
 * to a FloatBtnWndViewModel whose content is a FloatBtnView, and passes the main form to that
 * view's own view model. StartHandle refreshes the view for a FloatBtnVisTypes value and shows or
 * hides the window. RefreshLocation snaps it to the corner with Win32 calls, and a preview mouse
 * press on the button brings the main form forward. The main form is always fetched through the
 * source window, so it follows whatever getMainForm returns at that moment.
 */
using EvlaZo.Common;
using EvlaZo.Helper;
using EvlaZo.View.PopupView.View;
using EvlaZo.View.PopupView.Enum;
using EvlaZo.View.SettingView;
using EvlaZo.Windows;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace EvlaZo.View.PopupView.Contoller
{
    public class FloatBtnController
    {
        /// <summary>
        /// The window the button is attached to; RefreshLocation snaps to the rectangle of its
        /// Handle.
        /// </summary>
        private ControlAndKeyShowWindow _showWnd;
        private FloatBtnWndViewModel _floatBtnWndViewModel;
        public EvlaZo.Windows.NoFocusWnd FloatBtnWnd { get; set; }
        private FloatBtnView _floatBtnView;
        private FloatBtnViewModel _floatBtnViewModel;
        /// <summary>
        /// Re-read on every access, so _showWnd must be assigned before this property is used.
        /// </summary>
        private DevicesMainWindow DevMainWnd
        {
            get
            {
                return _showWnd.getMainForm();
            }
        }


        /// <summary>
        /// 构造函数
        /// </summary>
        public FloatBtnController(ControlAndKeyShowWindow showWnd)
        {
            this._showWnd = showWnd;

            // Needs _showWnd set above, because DevMainWnd reads the main form through it.
            FloatBtnWnd = new EvlaZo.Windows.NoFocusWnd(DevMainWnd);
            FloatBtnWnd.Width = 45;
            FloatBtnWnd.AllowsTransparency = true;
            _floatBtnView = new FloatBtnView();
            _floatBtnWndViewModel = new FloatBtnWndViewModel();
            _floatBtnWndViewModel.ShowContent = _floatBtnView;
            // Relies on FloatBtnView supplying a FloatBtnViewModel as its own DataContext; with
            // any other type this is null and the next line throws.
            _floatBtnViewModel = _floatBtnView.DataContext as FloatBtnViewModel;
            _floatBtnViewModel.DevMainWnd = DevMainWnd;
            FloatBtnWnd.DataContext = _floatBtnWndViewModel;
            // PreviewMouseDown is a tunnelling event, so it runs before the button's child
            // controls handle the press.
            _floatBtnView.PreviewMouseDown += _floatBtnView_MouseDown;
        }

        void _floatBtnView_MouseDown(object sender, MouseButtonEventArgs e)
        {
            //把手柄窗口拉到主窗口顶部展示
            if (!DevMainWnd.IsActive) Win32Api.SetForegroundWindow(DevMainWnd.MainHandle);
        }

        #region 功能实现

        /// <summary>
        /// 显示手柄窗口
        /// </summary>
        /// <param name="isShow">是否显示</param>
        public void StartHandle(FloatBtnVisTypes types, bool isShow)
        {
            _floatBtnViewModel.RefreshUI(types);

            bool IsFullDisplay = GlobalConfigHelper.Instance.SettingsModel.IsBanShortCut;
            string fullScreenKeys = GlobalConfigHelper.Instance.SettingsModel.ScreenExitFullKey;

            // Hides the button whenever the main form is in full display, IsBanShortCut is false
            // and an exit-full-screen key is configured, whatever isShow says.
            if (_showWnd.getMainForm().IsFullDisplay && !IsFullDisplay && !string.IsNullOrEmpty(fullScreenKeys))
            {
                FloatBtnWnd.Hide();
                DevMainWnd.WindowHostControl.IsDragMove = false;
            }
            else if (isShow)
            {
                // Owner is set once, on first show, so the button window stays in front of the
                // main form.
                if (FloatBtnWnd.Owner == null)
                {
                    FloatBtnWnd.Owner = _showWnd.getMainForm();
                }

                // A minimised main form leaves the button hidden even when isShow is true.
                if (_showWnd.getMainForm().WindowState != WindowState.Minimized)
                {
                    FloatBtnWnd.Show();
                }
            }
            else
            {
                FloatBtnWnd.Hide();
                DevMainWnd.WindowHostControl.IsDragMove = false;
            }
        }



        /// <summary>
        /// 设置是否穿透
        /// </summary>
        public void IsHitVis(bool isEnable)
        {
            if (FloatBtnWnd != null)
            {
                FloatBtnWnd.IsHitVis = isEnable;
            }
        }


        /// <summary>
        /// 刷新手柄位置
        /// </summary>
        public void RefreshLocation(bool isRefresh = false)
        {
            // Non-short-circuit OR: runs when the button is visible or when the caller forces a
            // refresh, for example before it is first shown.
            if (FloatBtnWnd.IsVisible | isRefresh)
            {
                //获取窗口的边框
                var rect = new Win32Api.RECT();
                Win32Api.GetWindowRect(_showWnd.Handle, out rect);

                var rect2 = new Win32Api.RECT();
                Win32Api.GetWindowRect(FloatBtnWnd.Handle, out rect2);


                //计算窗口的宽高
                var h = rect.bottom - rect.top;
                var w = rect.right - rect.left;

                var h2 = rect2.bottom - rect2.top;
                var w2 = rect2.right - rect2.left;

                //屏幕宽度显示有效区域(包含虚拟屏内容)
                var screenBounds = System.Windows.Forms.Screen.PrimaryScreen.Bounds;
                WindowUtils.GetAllScreensRect(ref screenBounds);

                var margin = 1;

                //贴靠位置右下角
                var x = rect.left + w - w2 - margin;
                var y = rect.top + h - h2 - margin;
                // The final false skips repainting during the move.
                Win32Api.MoveWindow(FloatBtnWnd.Handle, x, y, w2, h2, false);

                // The flags are SWP_NOSIZE, SWP_NOMOVE and SWP_SHOWWINDOW, so the zero coordinates
                // are ignored and the call only raises the button to the top of the Z order and
                // shows it.
                Win32Api.SetWindowPos(FloatBtnWnd.Handle, Win32Api.HWND_TOP, 0, 0, 0, 0, 0x0001 | 0x0002 | 0x0040);
            }
        }
        #endregion
    }
}
