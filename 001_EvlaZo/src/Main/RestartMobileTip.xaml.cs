/*
 * Shows a countdown prompt that offers to reboot the connected device. When the window loads, a
 * DispatcherTimer ticks once a second and counts the displayed number down from 15. If the count
 * runs out, the window closes without rebooting. Only the OK button asks for a reboot, and only
 * while the main window reports a device connected; the close and cancel buttons just close the
 * window. CloseWnd also stops the timer and drops it.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using EvlaZo.BaseWindow;
using EvlaZo.Common;
using EvlaZo.ViewModel;

namespace EvlaZo.Main {
    /// <summary>
    /// RestartMobileTip.xaml 的交互逻辑
    /// </summary>
    public partial class RestartMobileTip : SimpleBaseWindow {

        DispatcherTimer timer;

        DevicesMainWindow mainWnd = null;

        /// <summary>
        /// Seconds left on the countdown; it is shown on load and reduced by one on each tick.
        /// </summary>
        private int curCount = 15;

        public RestartMobileTip(DevicesMainWindow mainWnd) : base(mainWnd) {

            this.mainWnd = mainWnd;

            InitializeComponent();

            if (mainWnd.getGameHotKeyShowWnd() != null && mainWnd.getGameHotKeyShowWnd().IsVisible) {
                Owner = mainWnd;
            }
            else {
                Owner = mainWnd;
            }
        }

        /// <summary>
        /// 显示窗口
        /// </summary>
        public void ShowWnd() {
            // The position is set before Show, so the window appears already in place.
            moveDialog();
            Show();
            mainWnd.Focus();
        }


        /// <summary>
        /// 关闭窗口
        /// </summary>
        public void CloseWnd() {
            Close();
            StopTimer();
        }

        public void moveDialog() {
            if (mainWnd != null && mainWnd.getGameHotKeyShowWnd() != null) {
                this.Left = mainWnd.getGameHotKeyShowWnd().Left + (mainWnd.getGameHotKeyShowWnd().Width - this.Width) / 2;
                this.Top = mainWnd.getGameHotKeyShowWnd().Top + 10;
            }
        }

        private void _Close_Btn_Click(object sender, RoutedEventArgs e) {
            CloseWnd();
        }

        private void _Cancel_Btn_Click(object sender, RoutedEventArgs e){
            CloseWnd();
        }

        private void _Ok_Btn_Click(object sender, RoutedEventArgs e){
            CloseWnd();
            RestartDevice();
        }

        private void RestartDevice() {
            if (mainWnd != null && mainWnd.IsDeviceConnected()) {
                mainWnd.ConnectControlManager.RebootDev();
            }
        }

        private void Grid_MouseDown(object sender, MouseButtonEventArgs e) {
            this.DragMove();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e){
            // The text is set before the timer starts, so the full count is visible for the first
            // second.
            CountdownTime.Text = curCount + "";

            //创建Timer类的对象
            timer = new System.Windows.Threading.DispatcherTimer();
            // 设置Interval属性的值为1秒（10^7个滴答）
            timer.Interval = new TimeSpan(10000000L);
            //订阅Tick事件
            timer.Tick += new EventHandler(timer_Tick);
            //启动Timer对象
            timer.Start();
        }

        void timer_Tick(object sender, EventArgs e) {
            
            // Starting from 15, ticks 1 to 14 show 14 down to 1. On tick 15 the count is 1, so the
            // window closes instead.
            if (curCount > 1){
                CountdownTime.Text = --curCount + "";
            }
            else {
                CloseWnd();
            }
        }

        /// <summary>
        /// 关闭计时器
        /// </summary>
        private void StopTimer() {
            // Clearing the field makes any later call do nothing.
            if (timer != null) {
                timer.Stop();
                timer = null;
            }

        }
    }
}
