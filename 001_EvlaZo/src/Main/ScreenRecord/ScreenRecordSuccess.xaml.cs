/*
 * A small notice window that the main device window shows after a screen recording succeeds. The
 * constructor attaches the notice to the main window and centres it on the screen or on its owner.
 * ShowWnd moves it over the hot-key window when one exists, shows it, gives focus back to the main
 * window and starts a five-second timer. When the timer fires, its handler closes the notice on
 * the UI thread. A hyperlink opens the configured screenshot save folder and logs any failure.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Timers;
using EvlaZo.BaseWindow;
using EvlaZo.Helper;

namespace EvlaZo.Main.ScreenRecord
{
    public partial class ScreenRecordSuccess : SimpleBaseWindow
    {
        DevicesMainWindow mainForm = null;
        Timer hideTimer = null;
        /// <summary>
        /// Auto-close delay in milliseconds, used as the timer interval.
        /// </summary>
        private int timeNum = 5000;
        public ScreenRecordSuccess(DevicesMainWindow mainForm) : base(mainForm)
        {
            this.mainForm = mainForm;
            this.InitializeComponent();

            ShowInTaskbar = false;
            if (mainForm.getGameHotKeyShowWnd() != null && mainForm.getGameHotKeyShowWnd().IsVisible)
            {
                this.Owner = mainForm;
            }
            else
            {
                this.Owner = mainForm;
            }
            // A hidden owner or a minimized main window gives no useful position, so the notice is
            // centred on the screen instead.
            if (!this.Owner.IsVisible || mainForm.WindowState == WindowState.Minimized)
            {
                this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }
            else
            {
                this.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
        }

        public void ShowWnd()
        {
            moveDialog();
            Show();
            initTimer();
            // Focus goes back to the main window so the notice does not take keyboard input away
            // from it.
            this.mainForm.Focus();
        }
        public void CloseWnd()
        {
            Close();
        }

        public void moveDialog()
        {
            if (this.mainForm != null && this.mainForm.getGameHotKeyShowWnd() != null)
            {
                // Centres the notice over the hot-key window. With Left 100, Width 800 and a
                // notice 300 wide, Left becomes 100 + (800 - 300) / 2 = 350.
                this.Left = this.mainForm.getGameHotKeyShowWnd().Left + (this.mainForm.getGameHotKeyShowWnd().Width - this.Width) / 2;
                this.Top = this.mainForm.getGameHotKeyShowWnd().Top + (this.mainForm.getGameHotKeyShowWnd().Height - this.Height) / 2;
            }
        }

        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                System.Diagnostics.Process.Start(GlobalConfigHelper.Instance.SettingsModel.ScreenShotSavePath);
            }
            catch (Exception ex)
            {
                Log.SystemErr(this.mainForm?.DevViewModel?.DevModel?.DevSerial, this.GetType().Name, "", "Screenshot: open File {" + GlobalConfigHelper.Instance.SettingsModel.ScreenShotSavePath + "} fail. " + ex.ToString());
            }
        }
        private void initTimer()
        {
            // Closing any earlier timer first keeps repeated ShowWnd calls from leaving an older
            // countdown running.
            if (hideTimer != null)
            {
                hideTimer.Close();
                hideTimer = null;
            }
            hideTimer = new Timer();
            hideTimer.Enabled = true;
            hideTimer.Interval = timeNum;
            hideTimer.Elapsed += doHideTimerRun;
            hideTimer.Start();
        }
        private void doHideTimerRun(object source, ElapsedEventArgs e)
        {
            // System.Timers.Timer raises Elapsed on a thread-pool thread, so closing the window
            // and clearing IsNeedShow have to go through the Dispatcher.
            this.Dispatcher.Invoke(delegate ()
            {
                CloseWnd();
                IsNeedShow = false;
            });
            hideTimer.Close();
        }
    }
}
