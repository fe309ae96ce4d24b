/*
 * Shows a small tip window while a transfer runs, and closes it by itself five seconds after
 * ShowWnd. The constructor makes the main window its owner and picks the startup position. ShowWnd
 * recentres the tip over the game hot-key window when one exists, shows it, starts the timer and
 * gives focus back to the main window. The timer fires on a pool thread, so the close is run
 * through the window's dispatcher.
 */
using System;
using System.Timers;
using System.Windows;
using EvlaZo.BaseWindow;

namespace EvlaZo.Main.FileTransfer
{
    public partial class FileTransferLoadingTip : SimpleBaseWindow
    {
        private DevicesMainWindow mainForm = null;
        private Timer hideTimer = null;
        /// <summary>
        /// Timer interval in milliseconds; 5000 gives five seconds.
        /// </summary>
        private int timeNum = 5000;

        public FileTransferLoadingTip(DevicesMainWindow mainForm) : base(mainForm)
        {
            this.mainForm = mainForm;

            InitializeComponent();

            this.ShowInTaskbar = false;

            if (mainForm.getGameHotKeyShowWnd() != null)
            {
                Owner = mainForm;
            }
            else
            {
                this.Owner = mainForm;
            }
            // A hidden or minimized owner gives no visible area to centre on, so the tip is
            // centred on the screen.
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
            this.moveDialog();

            this.Show();

            this.initTimer();

            mainForm.Focus();
        }

        public void CloseWnd()
        {
            this.Close();
        }

        public void moveDialog()
        {
            if (mainForm != null && mainForm.getGameHotKeyShowWnd() != null)
            {
                // Example: a host window with Left 100 and Width 800 and a tip with Width 300 give
                // Left = 100 + (800 − 300) / 2 = 350. Top is worked out the same way from the
                // heights.
                this.Left = mainForm.getGameHotKeyShowWnd().Left + (mainForm.getGameHotKeyShowWnd().Width - this.Width) / 2;
                this.Top = mainForm.getGameHotKeyShowWnd().Top + (mainForm.getGameHotKeyShowWnd().Height - this.Height) / 2;
            }
        }

        private void initTimer()
        {
            // Closing the previous timer stops an earlier countdown from closing the window again
            // after a repeated ShowWnd.
            if (hideTimer != null)
            {
                hideTimer.Close();
                hideTimer = null;
            }
            hideTimer = new Timer();
            hideTimer.Enabled = true;
            hideTimer.Interval = timeNum;
            hideTimer.Elapsed += new ElapsedEventHandler(doHideTimerRun);
            hideTimer.Start();
        }

        private void doHideTimerRun(object source, ElapsedEventArgs e)
        {
            this.Dispatcher.Invoke(new Action(() => {
                CloseWnd();
                IsNeedShow = false;
            }));
            // System.Timers.Timer repeats by default, so it is closed after its first tick.
            hideTimer.Close();
        }
    }
}
