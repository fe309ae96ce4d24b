/*
 * Short-lived result window for sharing or downloading keys. It picks a localized message and a
 * success or failure icon, shows itself, then closes after five seconds. Each Show method sets the
 * text before calling Show, so the Loaded handler copies that text into the tooltip. A
 * System.Timers timer drives the auto-close, and its Elapsed handler passes the close to the UI
 * thread through the Dispatcher.
 */
using System;
using System.Timers;
using System.Windows;
using EvlaZo.BaseWindow;
using EvlaZo.Common;
using EvlaZo.GameHotKey;
using EvlaZo.Helper;

namespace EvlaZo.GameHotKey.CustomCenter
{
    /// <summary>
    /// ShareKeySuccessWnd.xaml 的交互逻辑
    /// </summary>
    public partial class ShareKeySuccessWnd : SimpleBaseWindow
    {
        private Timer hideTimer = null;
        /// <summary>
        /// Milliseconds until the window closes itself; it is used as the timer interval.
        /// </summary>
        private int timeNum = 5000;  // 5秒
        /// <summary>
        /// Only the three-argument constructor sets this, and it decides which success text
        /// ShowSuccessWnd shows.
        /// </summary>
        private bool isPending = false;

        public ShareKeySuccessWnd(Window parentWnd) : base(parentWnd)
        {
            InitializeComponent();

            this.ShowInTaskbar = false;
            this.Owner = parentWnd;
            this.WindowStartupLocation = WindowStartupLocation.CenterOwner;
        }
        public ShareKeySuccessWnd(DevicesMainWindow mainForm) : base(mainForm)
        {
            InitializeComponent();

            this.ShowInTaskbar = false;
            this.Owner = mainForm;
            this.WindowStartupLocation = WindowStartupLocation.CenterOwner;
        }

        public ShareKeySuccessWnd(Window parentWnd, bool isPending) : base(parentWnd)
        {
            this.isPending = isPending;
            InitializeComponent();

            this.ShowInTaskbar = false;
            this.Owner = parentWnd;
            this.WindowStartupLocation = WindowStartupLocation.CenterOwner;
        }

        public void ShowSuccessWnd()
        {
            if (this.isPending)
            {
                this.showLabel.Text =CommonHelper.GetLanguageStr("tg.hotkey.setting.share.local.key.success.pending.review.tip"); ;
            } else
            {
                this.showLabel.Text = CommonHelper.GetLanguageStr("tg.hotkey.setting.share.local.key.success.tip"); ;
            }
            
            this.failedImg.Visibility = Visibility.Collapsed;
            this.successImg.Visibility = Visibility.Visible;
            this.Show();
            this.InitTimer();
        }

        public void ShowFailedWnd(String errMsg)
        {
            if (!StringHelper.IsNullOrEmpty(errMsg))
            {
                // The error message is added straight after the localized prefix, with no
                // separator. A null or empty errMsg leaves the prefix on its own.
                this.showLabel.Text = CommonHelper.GetLanguageStr("tg.hotkey.setting.share.local.key.failed.tip") + errMsg; ;
            }
            else
            {
                this.showLabel.Text = CommonHelper.GetLanguageStr("tg.hotkey.setting.share.local.key.failed.tip"); ;
            }
            this.successImg.Visibility = Visibility.Collapsed;
            this.failedImg.Visibility = Visibility.Visible;
            this.Show();
            this.InitTimer();
        }

        public void ShowSessionFailedWnd()
        {
            this.showLabel.Text = CommonHelper.GetLanguageStr("tg.hotkey.setting.share.local.key.failed.session.tip"); ;
            this.successImg.Visibility = Visibility.Collapsed;
            this.failedImg.Visibility = Visibility.Visible;
            this.Show();
            this.InitTimer();
        }

        public void ShowKeyDownloadFailedWnd()
        {
            this.showLabel.Text = CommonHelper.GetLanguageStr("tg.hotkey.setting.download.share.key.failed.tip");
            this.successImg.Visibility = Visibility.Collapsed;
            this.failedImg.Visibility = Visibility.Visible;
            this.Show();
            this.InitTimer();
        }

        public void CloseWnd()
        {
            this.Close();
        }

        private void ShareKeySuccessWnd_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded fires on the first Show, so the tooltip holds the text set by whichever Show
            // method opened the window. Changes to the text after that do not reach the tooltip.
            this.showLabel.ToolTip = this.showLabel.Text;
        }

        /// <summary>
        /// Closes any earlier timer before making a new one, so calling a Show method again
        /// restarts the five-second countdown instead of running two. Setting Enabled already
        /// starts the timer, and Start starts it again.
        /// </summary>
        private void InitTimer()
        {
            if (this.hideTimer != null)
            {
                this.hideTimer.Close();
                this.hideTimer = null;
            }

            this.hideTimer = new Timer();
            this.hideTimer.Enabled = true;
            this.hideTimer.Interval = timeNum;
            this.hideTimer.Elapsed += new ElapsedEventHandler(doHideTimerRun);
            this.hideTimer.Start();
        }

        private void doHideTimerRun(object source, ElapsedEventArgs e)
        {
            // Elapsed fires on a thread-pool thread, so closing the window and setting IsNeedShow
            // run on the UI thread through Invoke, which waits until they are done.
            this.Dispatcher.Invoke(() =>
            {
                this.CloseWnd();
                IsNeedShow = false;
            });
            // The timer repeats by default, so it is closed after the first tick to stop further
            // Elapsed calls.
            this.hideTimer.Close();
        }
    }
}
