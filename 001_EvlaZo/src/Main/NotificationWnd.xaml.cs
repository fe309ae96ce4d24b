/*
 * Shows a topmost notification window that stays off the taskbar, hosts a ChromiumWebBrowser for a
 * given url, and slides in from the right edge of the work area. ShowWnd has to run before the
 * window loads. It records TopFrom, which the load-time slide-in reads, and it creates the browser
 * with its download, menu and load handlers. The hide control and CloseWnd slide the window back
 * out and only hide it. The browser is removed and disposed in OnClosing.
 */
using System;
using System.Windows;
using EvlaZo.BaseWindow;
using EvlaZo.AppCenter;
using System.Threading.Tasks;
using CefSharp;
using EvlaZo.Common;
using System.ComponentModel;
using CefSharp.WinForms;

namespace EvlaZo.Main
{
    /// <summary>
    /// NotificationWnd.xaml 的交互逻辑
    /// </summary>
    public partial class NotificationWnd : SimpleBaseWindow
    {
        public ChromiumWebBrowser ChromiumWebBrowser { get; set; }

        private ConnectManagerWindow mainWnd;
        public ConnectManagerWindow MainWnd
        {
            get { return mainWnd; }
            set { mainWnd = value; }
        }

        public double TopFrom { get; set; }

        /// <summary>
        /// Passed to NotificationLoadHandler when ShowWnd builds the browser, so it must be set
        /// before ShowWnd is called.
        /// </summary>
        private int delay = 0;
        public int Delay
        {
            get { return delay; }
            set { delay = value; }
        }

        public NotificationWnd(ConnectManagerWindow win) : base(win)
        {
            MainWnd = win;
            InitializeComponent();
            ShowInTaskbar = false;//该Dialog不在任务栏显示
            Topmost = true;
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            // The browser created in ShowWnd is taken out of webPage and disposed only here.
            // Hiding the window through CloseWnd leaves the browser in place.
            webPage.Controls.Remove(ChromiumWebBrowser);
            WebBrowserHelper.DisposedBrowser(ChromiumWebBrowser);
            ChromiumWebBrowser = null;

        }

        /// <summary>
        /// 显示窗口
        /// </summary>
        public void ShowWnd(string url, string title)
        {
            TopFrom = GetTopFrom();
            //显示网页
            ChromiumWebBrowser = WebBrowserHelper.GetWebBrowser(url);
            ChromiumWebBrowser.DownloadHandler = new DownLoadFileHandler();
            ChromiumWebBrowser.MenuHandler = new DisableMenuHandler();
            ChromiumWebBrowser.LoadHandler = new NotificationLoadHandler(this, Delay, true);
            webPage.Controls.Add(ChromiumWebBrowser);

            TitleLabel.Text = title;
        }

        private double GetTopFrom()
        {
            double topFrom = SystemParameters.WorkArea.Bottom;
            if (topFrom <= 0)
                topFrom = SystemParameters.WorkArea.Bottom - 10;

            return topFrom;
        }

        private void NotificationWnd_Loaded(object sender, RoutedEventArgs e)
        {
            // Passing true registers for MouseDown even after another element has marked the event
            // handled, which a plain MouseDown subscription would miss.
            hideWnd.AddHandler(FrameworkElement.MouseDownEvent, new RoutedEventHandler(HideWnd_Click), true);

            ShowAnimation();
        }

        /// <summary>
        /// 窗口显示动画
        /// </summary>
        private void ShowAnimation()
        {
            this.UpdateLayout();
            // UpdateLayout above makes ActualHeight and ActualWidth current. The bottom edge is
            // then aligned with TopFrom, and Top is clamped at 0 when the window is taller than
            // that.
            Top = TopFrom - ActualHeight;
            Top = Top > 0 ? Top : 0;
            double v = SystemParameters.WorkArea.Right;

            System.Windows.Media.Animation.DoubleAnimation da = new System.Windows.Media.Animation.DoubleAnimation();
            da.Duration = new Duration(TimeSpan.FromMilliseconds(500));
            // Slides Left in from the work area's right edge by the window width over 500 ms. For
            // example, with a right edge of 1920 and a width of 300, Left goes from 1920 to 1620.
            da.From = v;
            da.To = v - this.ActualWidth;
            this.BeginAnimation(LeftProperty, da);
        }

        /// <summary>
        /// 定时关闭窗口
        /// </summary>
        private void TimingHide()
        {
            Task.Factory.StartNew(() =>
            {
                int delay = 5;
                System.Threading.Thread.Sleep(TimeSpan.FromSeconds(delay));
                Dispatcher.BeginInvoke(new Action(() => {

                    CloseWnd();
                }), null);
            });
        }

        private void HideWnd_Click(object sender, RoutedEventArgs e)
        {
            CloseWnd();
        }

        public void CloseWnd()
        {
            double v = SystemParameters.WorkArea.Right;
            System.Windows.Media.Animation.DoubleAnimation da = new System.Windows.Media.Animation.DoubleAnimation();
            da.Duration = new Duration(TimeSpan.FromMilliseconds(500));
            // Hide runs only after the slide-out finishes. Hide does not raise Closing, so the
            // browser stays alive after this path.
            da.Completed += (s, a) => {
                this.Hide();
            };
            // This reverses ShowAnimation, moving from fully visible at the right edge to just
            // past it.
            da.From = v - this.ActualWidth;
            da.To = v;
            this.BeginAnimation(LeftProperty, da);

        }

        private void Grid_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            DragMove();
        }
    }
}
