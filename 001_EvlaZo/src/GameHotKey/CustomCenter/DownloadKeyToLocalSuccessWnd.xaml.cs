/*
 * Shows a notice after a successful download and closes it by itself five seconds later. ShowWnd
 * shows the window and starts a System.Timers.Timer. The Elapsed handler runs on a thread-pool
 * thread, so it closes the window through the Dispatcher, clears IsNeedShow and then disposes the
 * timer.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using EvlaZo.BaseWindow;

namespace EvlaZo.GameHotKey.CustomCenter
{
    /// <summary>
    /// DownloadKeyToLocalSuccessWnd.xaml 的交互逻辑
    /// </summary>
    public partial class DownloadKeyToLocalSuccessWnd : SimpleBaseWindow
    {
        private System.Timers.Timer hideTimer = null;
        private int timeNum = 5 * 1000;

        public DownloadKeyToLocalSuccessWnd(ConnectManagerWindow devWnd) : base(devWnd)
        {
            InitializeComponent();
            this.ShowInTaskbar = false;
            this.Owner = devWnd;
            this.WindowStartupLocation = WindowStartupLocation.CenterOwner;
        }
        public void ShowWnd()
        {
            this.Show();
            InitTimer();
        }

        public void CloseWnd()
        {
            this.Close();
        }

        private void DownloadKeyToLocalSuccessWnd_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void InitTimer()
        {
            // Any earlier timer is closed first, so a repeated ShowWnd leaves only one countdown
            // running.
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
            // The timer would otherwise fire again every five seconds; closing it after the first
            // tick makes the auto-close happen once.
            hideTimer.Close();
        }
    }
}
