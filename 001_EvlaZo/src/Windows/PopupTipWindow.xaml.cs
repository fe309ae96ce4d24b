/*
 * Shows a popup that holds a given UI element and positions it once it appears, either centered or
 * in the bottom-right corner. Placement is relative to the owner window when one was passed in,
 * otherwise to the primary screen's bounds. Show hides the base method so that placement runs
 * after showing, but a call made through a PopupWindow reference skips the placement.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using EvlaZo.BaseWindow.Popup;
using EvlaZo.Helper;
using Application = System.Windows.Application;

namespace EvlaZo.Windows
{
    /// <summary>
    /// PopupTipWindow.xaml 的交互逻辑
    /// </summary>
    public partial class PopupTipWindow : PopupWindow
    {
        /// <summary>
        /// Null when the content-only constructor is used, so ShowLocation falls back to the
        /// primary screen.
        /// </summary>
        private readonly Window _window;
        /// <summary>
        /// 显示位置
        /// </summary>
        public WindowLocation Location { get; set; } = WindowLocation.Center;

        public PopupTipWindow(UIElement content)
        {
            InitializeComponent();
            this.Content = content;
        }

        public PopupTipWindow(Window window,UIElement content)
        {
            InitializeComponent();
            _window = window;
            Owner = window;
            this.Content = content;
        }

        public new void Show()
        {
            base.Show();
            // Runs after base.Show. Example: an owner 800 wide at Left 100 with a popup 200 wide
            // gives Left 100 + (800 - 200) / 2 = 400.
            ShowLocation();
        }

        private void ShowLocation()
        {
            // DPI comes from the owner if there is one, otherwise from the popup itself. It is
            // used only by the screen check.
            var dpi = VisualTreeHelper.GetDpi(_window ?? (Visual)this);
            switch (Location)
            {
                case WindowLocation.Center:
                    {
                        if (_window != null)
                        {
                            var left = (_window.ActualWidth - Width) / 2;
                            var top = (_window.ActualHeight - Height) / 2;
                            Left = left + _window.Left;
                            Top = top + _window.Top;
                        }
                        else
                        {
                            var screen = System.Windows.Forms.Screen.PrimaryScreen.Bounds;
                            // Here _window is null, so the check gets null plus the screen bounds,
                            // which it can change through ref.
                            WindowUtils.CheckWindowLocationByAllScreens(_window, ref screen, true, dpi);
                            var left = (screen.Width - Width) / 2;
                            var top = (screen.Height - Height) / 2;
                            Left = left;
                            Top = top;
                        }

                    }
                    break;
                case WindowLocation.RightBottom:
                    {
                        if (_window != null)
                        {
                            // Aligns the popup's right and bottom edges with the owner's actual
                            // size, shifted by the owner's position.
                            var left = _window.ActualWidth - Width;
                            var top = _window.ActualHeight - Height;
                            Left = left + _window.Left;
                            Top = top + _window.Top;
                        }
                        else
                        {
                            var screen = System.Windows.Forms.Screen.PrimaryScreen.Bounds;
                            WindowUtils.CheckWindowLocationByAllScreens(_window, ref screen, true, dpi);
                            var left = screen.Width - Width;
                            var top = screen.Height - Height;
                            Left = left;
                            Top = top;
                        }
                    }
                    break;
            }


        }
    }
}
