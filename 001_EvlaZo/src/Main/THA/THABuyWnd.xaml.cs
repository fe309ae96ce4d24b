/*
 * Shows a hover panel beside the main window's SOUND_SETTING button with buy and learn-more links
 * for three product variants. ShowWnd positions the panel, shows it, starts a one-shot timer and
 * gives focus back to the main window. When the timer fires, it hides the panel unless the mouse
 * is over it. Leaving the panel after entering it hides it at once. The panel is hidden rather
 * than closed, so the same instance can be shown again.
 */
using EvlaZo.BaseWindow;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using EvlaZo.ViewModel;
using EvlaZo.Common;
using System.Diagnostics;

namespace EvlaZo.Main.THA
{
    /// <summary>
    /// THABuyWnd.xaml 的交互逻辑
    /// </summary>
    public partial class THABuyWnd : SimpleBaseWindow
    {
        private DevicesMainWindow mainForm = null;
        private bool isMouseIn = false;
        /// <summary>
        /// This is a System.Threading.Timer, so its callback runs on a thread-pool thread.
        /// CloseTimer disposes it and clears the field.
        /// </summary>
        private Timer hideTimer = null;
        private static string THA_TAOBAO_URL = "https://shop.example/";
        private static string THA_URL = "http://www.vendor.example/tha/";

        private static string THB_TAOBAO_URL = "https://shop.example/";
        private static string THB_URL = "http://www.vendor.example/thb/article/";

        private static string THC_TAOBAO_URL = "https://shop.example/";
        private static string THC_URL = "http://www.vendor.example/thc/article/";

        /// <summary>
        /// Delay in milliseconds before the auto-hide check.
        /// </summary>
        private int timeNum = 2000;


        public THABuyWnd(DevicesMainWindow mainForm) : base(mainForm)
        {
            this.mainForm = mainForm;

            InitializeComponent();

            this.ShowInTaskbar = false;

            if (mainForm.getGameHotKeyShowWnd() != null)
            {
                this.Owner = mainForm;
            }
            else
            {
                this.Owner = mainForm;
            }
        }

        public void ShowWnd()
        {
            moveDialog();
            this.Show();
            InitTimer();
            // Focus returns to the main window straight after showing, so the panel does not keep
            // keyboard focus.
            mainForm.Focus();
        }

        public void CloseWnd()
        {
            this.Hide();
        }

        public void moveDialog()
        {
            if(mainForm!=null)
            {
                if(mainForm!=null)
                {
                    // The panel moves only while the SOUND_SETTING button exists and is visible.
                    // Otherwise it keeps its last position.
                    UserControl tempUserControl = (mainForm.DataContext as DevicesMainWindowViewModel).GetRightBarButtonNormolByName("SOUND_SETTING");
                    if(tempUserControl != null && tempUserControl.IsVisible)
                    {
                        var p = tempUserControl.PointToScreen(new System.Windows.Point(0, 0));
                        // Screen pixels are divided by GetOSystem.getDpiValue(). Example: a value
                        // of 1.25, the button at (1000, 400) and 40 high, and a panel of 300 by
                        // 200 give Left = 800 − 300 = 500, so the panel's right edge meets the
                        // button. Top = 320 − 80 = 240, which centers the panel on the button.
                        Left = (p.X / GetOSystem.getDpiValue()) - this.Width;
                        Top = (p.Y / GetOSystem.getDpiValue()) - (this.Height - tempUserControl.Height) / 2;
                    }
                    
                }
            }
        }

        private void InitTimer()
        {
            // Clearing isMouseIn and disposing the old timer means a repeated ShowWnd restarts the
            // countdown instead of adding a second one.
            isMouseIn =false;
            CloseTimer();
            // The due time is timeNum and the period is 0, so the callback runs once. If the mouse
            // is inside at that moment, nothing is rescheduled, and MouseLeave becomes the only
            // way the panel hides.
            hideTimer = new Timer(doHideTimerRun, "doHideTimer", timeNum, 0);
        }

        private void CloseTimer()
        {
            if (hideTimer != null)
            {
                hideTimer.Dispose();
                hideTimer = null;
            }


        }

        private void doHideTimerRun(object state)
        {
            // Invoke moves the work to the UI thread, because the window may only be hidden from
            // its own thread.
            this.Dispatcher.Invoke(() => {

                if(!isMouseIn)
                {
                    CloseWnd();
                    CloseTimer();
                    IsNeedShow = false;
                }
                
            });

        }

        private void THA_GoBuyBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // If Process.Start throws, the exception is dropped and CloseWnd is skipped, so
                // the panel stays visible. The same holds for every link button below.
                Process.Start(THA_TAOBAO_URL);
                CloseWnd();
            }
            catch (System.Exception ee)
            {
            }
        }

        private void THA_LearnMoreBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Process.Start(THA_URL);
                CloseWnd();
            }
            catch (System.Exception ee)
            {
            }
        }

        

        private void THB_GoBuyBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Process.Start(THB_TAOBAO_URL);
                CloseWnd();
            }
            catch (System.Exception ee)
            {
            }
        }

        private void THB_LearnMoreBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Process.Start(THB_URL);
                CloseWnd();
            }
            catch (System.Exception ee)
            {
            }
        }



        private void THC_GoBuyBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Process.Start(THC_TAOBAO_URL);
                CloseWnd();
            }
            catch (System.Exception ee)
            {
            }
        }

        private void THC_LearnMoreBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Process.Start(THC_URL);
                CloseWnd();
            }
            catch (System.Exception ee)
            {
            }
        }

        private void THABuyWnd_MouseEnter(object sender, MouseEventArgs e)
        {
            isMouseIn = true;
        }

        private void THABuyWnd_MouseLeave(object sender, MouseEventArgs e)
        {
            // Only a leave that follows an enter hides the panel. Disposing the timer here also
            // cancels the pending auto-hide.
            if(isMouseIn)
            {
                isMouseIn = false;
                CloseWnd();
                CloseTimer();
            }
        }
    }
}
