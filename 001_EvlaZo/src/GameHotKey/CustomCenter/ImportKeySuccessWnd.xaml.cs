/*
 * Shows an import success notice centered on whatever window is passed as owner, and closes it by
 * itself five seconds after ShowWnd. The timer's Elapsed event arrives on a thread-pool thread, so
 * the handler closes the window through the Dispatcher, clears IsNeedShow and then disposes the
 * timer so the close happens once.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using EvlaZo.BaseWindow;

namespace EvlaZo.GameHotKey.CustomCenter
{
    /// <summary>
    /// ImportKeySuccessWnd.xaml 的交互逻辑
    /// </summary>
    public partial class ImportKeySuccessWnd : SimpleBaseWindow
    {
        private System.Timers.Timer hideTimer = null;
        private int timeNum = 5 * 1000;

        public ImportKeySuccessWnd(Window parentWnd) : base(parentWnd)
        {
            InitializeComponent();
            this.ShowInTaskbar = false;
            this.Owner = parentWnd;
            this.WindowStartupLocation = WindowStartupLocation.CenterOwner;
        }
        public void ShowWnd()
        {
            this.Show();
            InitTimer();
        }
        /// <summary>
        /// 关闭方法
        /// </summary>
        public void CloseWnd()
        {
            this.Close();
        }

        private void InitTimer()
        {
            // Closing any earlier timer keeps repeated ShowWnd calls from stacking countdowns.
            if (hideTimer != null)
            {
                hideTimer.Close();
                hideTimer = null;
            }
            hideTimer = new System.Timers.Timer();
            hideTimer.Enabled = true;
            hideTimer.Interval = timeNum;
            hideTimer.Elapsed += new System.Timers.ElapsedEventHandler(doHideTimerRun);
            hideTimer.Start();
        }

        private void doHideTimerRun(object source, System.Timers.ElapsedEventArgs e)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                CloseWnd();
                this.IsNeedShow = false;
            }));
            hideTimer.Close();
        }

    }
}
