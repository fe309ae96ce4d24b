/*
 * Shows a success notice centered over the hot-key show window, hands focus back to the main
 * window, and closes itself after five seconds. ShowWnd positions the notice, shows it, starts the
 * timer and refocuses the main window. The timer's Elapsed handler closes the window on the UI
 * thread.
 */
using EvlaZo.BaseWindow;
using System.Windows;
using System.Windows.Controls;
using EvlaZo.ViewModel.Public;
using System.Timers;

namespace EvlaZo.Main.THA
{
    /// <summary>
    /// THAConnectSuccess.xaml 的交互逻辑
    /// </summary>
    public partial class THAConnectSuccess : SimpleBaseWindow
    {
        private DevicesMainWindow mainForm = null;
        private Timer hideTimer = null;
        /// <summary>
        /// Auto-close delay in milliseconds.
        /// </summary>
        private int timeNum = 5000;


        public THAConnectSuccess(DevicesMainWindow mainForm) : base(mainForm)
        {
            this.mainForm = mainForm;

            InitializeComponent();

            this.ShowInTaskbar = false;

            if (mainForm.getGameHotKeyDragDlg() != null && mainForm.getGameHotKeyDragDlg().IsVisible)
            {
                base.Owner = mainForm.getGameHotKeyDragDlg();
            }
            else if (mainForm.getGameHotKeyShowWnd() != null && mainForm.getGameHotKeyShowWnd().IsVisible)
            {
                base.Owner = mainForm;
            }
            else
            {
                base.Owner = mainForm;
            }

            if (!base.Owner.IsVisible || mainForm.WindowState == WindowState.Minimized)
            {
                WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }
            else
            {
                WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
        }

        public void ShowWnd()
        {
            moveDialog();
            this.Show();
            initTimer();
            mainForm.Focus();
        }

        public void CloseWnd()
        {
            this.Close();
        }

        public void moveDialog()
        {
            // When the hot-key show window exists, visible or not, Left and Top are set to center
            // this window over it. Example: a show window at Left 100 and 600 wide, with this
            // window 200 wide, gives Left = 100 + 400 / 2 = 300.
            if(mainForm != null && mainForm.getGameHotKeyShowWnd() != null)
            {
                this.Left = mainForm.getGameHotKeyShowWnd().Left + (mainForm.getGameHotKeyShowWnd().Width - this.Width) / 2;
                this.Top = mainForm.getGameHotKeyShowWnd().Top+ (mainForm.getGameHotKeyShowWnd().Height - this.Height) / 2;
            }
        }



        private void initTimer()
        {
            // Closing any earlier timer first keeps just one pending auto-close for each show.
            if(hideTimer != null)
            {
                hideTimer.Close();
                hideTimer = null;
            }
            hideTimer = new System.Timers.Timer();
            hideTimer.Enabled = true;
            hideTimer.Interval = timeNum;
            hideTimer.Elapsed += new ElapsedEventHandler(doHideTimerRun);
            hideTimer.Start();
        }

        private void doHideTimerRun(object source, ElapsedEventArgs e)
        {

            // Elapsed is raised on a thread-pool thread, so closing goes through
            // Dispatcher.Invoke. The timer is closed afterwards because a System.Timers.Timer
            // repeats by default.
            this.Dispatcher.Invoke(() => {
                CloseWnd();
                IsNeedShow = false;
            });
            
            hideTimer.Close();
            
        }
    }
}
