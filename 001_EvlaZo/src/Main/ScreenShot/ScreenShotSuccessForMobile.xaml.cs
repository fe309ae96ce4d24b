/*
 * Notice shown after a screenshot is taken in phone mode. The constructor makes the hot-key drag
 * dialog the owner when that dialog is visible and the main window otherwise, then centres the
 * notice on the screen or on its owner. ShowWnd moves it over the hot-key window if one exists,
 * shows it and gives focus back to the main window. It also starts a timer that closes the notice
 * after five seconds through the UI dispatcher.
 */
using System.Windows;
using System.Timers;
using EvlaZo.BaseWindow;

namespace EvlaZo.Main.ScreenShot
{
    public partial class ScreenShotSuccessForMobile : SimpleBaseWindow
    {
        DevicesMainWindow mainForm = null;
        Timer hideTimer = null;
        private int timeNum = 5000;
        public ScreenShotSuccessForMobile(DevicesMainWindow mainForm) : base(mainForm)
        {
            this.mainForm = mainForm;
            this.InitializeComponent();

            ShowInTaskbar = false;
            if (mainForm.getGameHotKeyDragDlg() != null && mainForm.getGameHotKeyDragDlg().IsVisible)
            {
                this.Owner = mainForm.getGameHotKeyDragDlg();
            }
            else if (mainForm.getGameHotKeyShowWnd() != null && mainForm.getGameHotKeyShowWnd().IsVisible)
            {
                this.Owner = mainForm;
            }
            else
            {
                this.Owner = mainForm;
            }
            // An owner that is hidden, or a minimized main window, leaves nothing visible to
            // centre on, so the screen is used instead.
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
                // Lines up the notice's centre with the hot-key window's centre by moving its
                // corner by half of each size difference. For example, Top 50, Height 600 and a
                // notice 200 high give 50 + (600 - 200) / 2 = 250.
                this.Left = this.mainForm.getGameHotKeyShowWnd().Left + (this.mainForm.getGameHotKeyShowWnd().Width - this.Width) / 2;
                this.Top = this.mainForm.getGameHotKeyShowWnd().Top + (this.mainForm.getGameHotKeyShowWnd().Height - this.Height) / 2;
            }
        }
        private void initTimer()
        {
            // Disposes any earlier timer, so showing the notice twice restarts the five-second
            // countdown instead of adding a second one.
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
            // Elapsed runs off the UI thread, so the close goes through Dispatcher.Invoke, which
            // waits for it to finish before the timer is closed.
            this.Dispatcher.Invoke(delegate ()
            {
                CloseWnd();
                IsNeedShow = false;
            });
            hideTimer.Close();
        }
    }
}
