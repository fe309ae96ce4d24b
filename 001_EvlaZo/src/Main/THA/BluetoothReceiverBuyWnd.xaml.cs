/*
 * Pop-up offering purchase links, placed beside the main window's sound-setting side-bar button
 * and hidden automatically. ShowWnd positions and shows it, then starts a one-shot timer. If the
 * mouse has not entered the pop-up within two seconds, the timer hides it on the UI thread.
 * Leaving the pop-up after entering hides it at once, and each link button opens its address with
 * the shell and hides it. CloseWnd only hides the window, so the same instance can be shown again.
 */
using System;
using System.Security.Policy;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using EvlaZo.BaseWindow;
using EvlaZo.Common;
using EvlaZo.ViewModel;

namespace EvlaZo.Main.THA {
    /// <summary>
    /// BluetoothReceiverBuyWnd.xaml 的交互逻辑
    /// </summary>
    public partial class BluetoothReceiverBuyWnd : SimpleBaseWindow {
        //淘宝链接
        private static string PC_TAOBAO_URL = "https://shop.store.example/";
        //笔记本链接
        private static string NOTEBOOK_URL = "http://www.vendor.example/article/";

        private DevicesMainWindow mainForm = null;

        /// <summary>
        /// Set by MouseEnter and read on the UI thread by both the timer callback and MouseLeave.
        /// </summary>
        private bool isMouseIn = false;

        Timer hideTimer = null;

        int timeNum = 2000;

        public BluetoothReceiverBuyWnd(DevicesMainWindow mainForm) : base(mainForm) {

            this.mainForm = mainForm;

            InitializeComponent();

            this.ShowInTaskbar = false;

            if (mainForm.getGameHotKeyShowWnd() != null) {
                Owner = mainForm;
            } else {
                Owner = mainForm;
            }
        }

        public void ShowWnd() {
            moveDialog();
            this.Show();
            InitTimer();
            mainForm.Focus();
        }

        public void CloseWnd() {
            this.Hide();
        }

        public void moveDialog() {
            if (mainForm != null && mainForm != null) {
                // If the button is missing or not visible, the window keeps its previous position.
                UserControl btn = (mainForm.DataContext as DevicesMainWindowViewModel).GetRightBarButtonNormolByName("SOUND_SETTING");
                if (btn != null && btn.IsVisible) {
                    System.Windows.Point pos = btn.PointToScreen(new Point(0, 0));
                    // Screen coordinates are divided by getDpiValue(). The window's right edge
                    // then meets the button's left edge, and the window is centred vertically on
                    // the button. For example, a value of 1.5 with the button at screen X 1500
                    // gives a 200-wide window Left 1000 − 200 = 800.
                    this.Left = pos.X / GetOSystem.getDpiValue() - this.Width;
                    this.Top = pos.Y / GetOSystem.getDpiValue() - (this.Height - btn.Height) / 2;
                }
            }
        }

        private void InitTimer() {
            isMouseIn = false;
            // Any earlier timer is disposed first, so showing the pop-up again restarts the
            // two-second wait instead of leaving two timers running.
            CloseTimer();

            // Due time timeNum is in milliseconds, and period 0 makes the callback fire only once.
            hideTimer = new Timer(new TimerCallback(doHideTimerRun), "doHideTimer", timeNum, 0);
        }

        /// <summary>
        /// 关闭计时器
        /// </summary>
        private void CloseTimer() {
            if (hideTimer != null) {
                hideTimer.Dispose();
                hideTimer = null;
            }

        }

        private void doHideTimerRun(object state) {
            // The callback runs on a thread-pool thread, so the flag check and the window calls
            // are marshalled to the UI thread.
            this.Dispatcher.Invoke(new Action(() => {
                if (!isMouseIn) {
                    CloseWnd();
                    CloseTimer();
                    IsNeedShow = false;
                }
            }));
        }

        /// <summary>
        /// 电脑直接购买按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PC_GoBuyBtn_Click(object sender,RoutedEventArgs e) {
            try {
                System.Diagnostics.Process.Start(PC_TAOBAO_URL);
                CloseWnd();
            }
            catch (Exception) {

            }
        }

        /// <summary>
        /// 笔记本直接购买按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Notebook_LearnMoreBtn_Click(object sender, RoutedEventArgs e) {
            try {
                System.Diagnostics.Process.Start(NOTEBOOK_URL);
                CloseWnd();
            }
            catch (Exception) {

            }
        }

        private void THABuyWnd_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e) {
            isMouseIn = true;
        }

        private void THABuyWnd_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e) {
            // Only a leave that follows an enter hides the window.
            if (isMouseIn) {
                isMouseIn = false;
                CloseWnd();
                CloseTimer();
            }
        }
    }
}
