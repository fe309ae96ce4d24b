/*
 * Hosts a WinForms Chromium browser inside a topmost WPF notice window. The constructor picks the
 * owner and the startup position. ShowWnd then builds the browser, attaches download, menu and
 * load handlers, exposes a callback object to page script as CefSharpRequest, sets the title and
 * shows the window. CloseWnd either hides the window or closes it and disposes the browser,
 * depending on IsHideWnd.
 */
using CefSharp;
using CefSharp.WinForms;
using System;
using System.Windows;
using System.Windows.Media.Animation;
using EvlaZo.AppCenter;
using EvlaZo.BaseWindow;
using EvlaZo.Common;

namespace EvlaZo.Main.BuyVipNotice
{
    /// <summary>
    /// BuyVipNotice.xaml 的交互逻辑
    /// </summary>
    public partial class BuyVipNoticeWnd : SimpleBaseWindow
    {
        /// <summary>
        /// When true, CloseWnd only hides the window and keeps the browser alive for reuse; when
        /// false, the window is closed and the browser disposed.
        /// </summary>
        private bool IsHideWnd { get; set; } = false;
        private DevicesMainWindow MainWindow { get; set; }
        private ChromiumWebBrowser WebBrowser { get; set; }
        /// <summary>
        /// Vertical reference point for ShowAnimation: the window's bottom edge is placed at this
        /// value.
        /// </summary>
        private double TopFrom { get; set; }
        public BuyVipNoticeWnd(DevicesMainWindow win) : base(win)
        {
            this.InitializeComponent();
            this.MainWindow = win;
            this.Topmost = true;
            this.ShowInTaskbar = false;

            // If the drag dialog is visible, the window is owned by that dialog; in every other
            // case the main window is the owner.
            if (win.getGameHotKeyDragDlg() != null && win.getGameHotKeyDragDlg().IsVisible)
            {
                this.Owner = win.getGameHotKeyDragDlg();
            }
            else if (win.getGameHotKeyShowWnd() != null && win.getGameHotKeyShowWnd().IsVisible)
            {
                this.Owner = win;
            } else
            {
                this.Owner = win;
            }

            // A hidden owner or a minimized main window gives no useful area to center on, so the
            // window centers on the screen instead.
            if (!this.Owner.IsVisible || win.WindowState == WindowState.Minimized)
            {
                this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }
            else
            {
                this.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
        }

        public void ShowWnd(string url, string title)
        {
            this.WebBrowser = WebBrowserHelper.GetWebBrowser(url);
            this.WebBrowser.DownloadHandler = new DownLoadFileHandler();
            this.WebBrowser.MenuHandler = new DisableMenuHandler();
            // The load handler keeps a reference to this window so it can show it once a frame
            // finishes loading.
            this.WebBrowser.LoadHandler = new BuyVipNoticeLoadHandler(this);
            this.WebBrowser.RegisterJsObject("CefSharpRequest", new EvlaZo.Control.Main.BuyVipNotice.BuyVipNoticeCallBackHandler(this.MainWindow), true);
            this.webPage.Controls.Add(this.WebBrowser);
            this.TitleLabel.Text = title;
            this.Show();
        }

        private double GetTopFrom()
        {
            // Returns the bottom of the desktop work area, which is the screen minus the taskbar.
            double topHeight = SystemParameters.WorkArea.Bottom;
            if(topHeight <= 0)  topHeight = SystemParameters.WorkArea.Bottom - 10;
            return topHeight;
        }


        private void BuyVipNoticeWnd_Loaded(object sender, RoutedEventArgs e)
        {
            // Passing true for handledEventsToo makes HideWnd_Click run even when the hide control
            // marks MouseDown as handled, as WPF buttons do.
            this.hideWnd.AddHandler(UIElement.MouseDownEvent, new RoutedEventHandler(HideWnd_Click), true);
        }

        /// <summary>
        /// Slides the window in from the right edge of the work area to a right-aligned position
        /// over 500 ms. For example, with WorkArea.Right 1920 and ActualWidth 300, Left animates
        /// from 1920 to 1620.
        /// </summary>
        private void ShowAnimation()
        {
            // Forces a layout pass so ActualHeight and ActualWidth are measured before they are
            // used for positioning.
            this.UpdateLayout();
            this.Top = this.TopFrom - this.ActualHeight;
            // Clamps Top at 0 so a window taller than TopFrom does not start above the screen.
            this.Top = this.Top > 0 ? this.Top : 0;
            double left = SystemParameters.WorkArea.Right;
            DoubleAnimation animation = new DoubleAnimation();
            animation.Duration = new TimeSpan(0, 0, 0, 0, 500);
            animation.From = left;
            animation.To = left - this.ActualWidth;
            this.BeginAnimation(Window.LeftProperty, animation);
        }

        private void HideWnd_Click(object sender, RoutedEventArgs e)
        {
            CloseWnd(500);
        }

        public void CloseWnd(int time)
        {
            if (!IsHideWnd)
            {
                // Closes the window first, then detaches the browser from its host and disposes
                // it. Setting the field to null keeps a second call from disposing the same
                // browser again.
                this.Close();
                if (this.WebBrowser != null)
                {
                    this.webPage.Controls.Remove(WebBrowser);
                    WebBrowserHelper.DisposedBrowser(WebBrowser);
                    WebBrowser = null;
                }
            }
            else
            {
                this.Hide();
            }
        }

        private void Grid_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Lets the borderless window be dragged by its grid area.
            this.DragMove();
        }
    }
}
