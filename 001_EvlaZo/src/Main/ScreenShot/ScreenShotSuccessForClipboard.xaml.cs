/*
 * Shows a self-closing notice window, owned by the main form, for about five seconds. The
 * constructor chooses centre-owner or centre-screen placement. ShowWnd overrides that with an
 * explicit position over the hot-key display window when one exists. A System.Timers.Timer created
 * on each ShowWnd call later closes the window through the Dispatcher, because its Elapsed event
 * arrives off the UI thread.
 */
using System;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using EvlaZo.BaseWindow;
using EvlaZo.Common;
using MessageBox = System.Windows.MessageBox;
using Timer = System.Timers.Timer;

namespace EvlaZo.Main.ScreenShot
{
    /// <summary>
    /// ScreenShotSuccessForClipboard.xaml 的交互逻辑
    /// </summary>
    public partial class ScreenShotSuccessForClipboard : SimpleBaseWindow
    {
        private DevicesMainWindow mainForm = null;
        private System.Timers.Timer hideTimer = null;

        //保留5秒
        private int timeNum = 5000;

        public ScreenShotSuccessForClipboard( DevicesMainWindow mainForm): base(mainForm)
        {
            this.mainForm = mainForm;
            InitializeComponent();
            this.ShowInTaskbar = false;

            // The owner ends up as the main form in either branch, and the visibility test below
            // reads it.
            if (mainForm.getGameHotKeyShowWnd() != null)
            {
                Owner = (DevicesMainWindow)mainForm;
            }
            else
            {
                Owner = (DevicesMainWindow)mainForm;
            }

            // A minimized or invisible owner gives no useful centre, so the window falls back to
            // the screen centre.
            if (!this.Owner.IsVisible || this.mainForm.WindowState == WindowState.Minimized)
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
            // Positioning before Show lets the window appear directly at its final spot.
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
            if(mainForm != null && mainForm.getGameHotKeyShowWnd() != null)
            {
                //移动至中心点
                this.Left = mainForm.getGameHotKeyShowWnd().Left + (mainForm.getGameHotKeyShowWnd().Width - this.Width) / 2d;
                this.Top = mainForm.getGameHotKeyShowWnd().Top + (mainForm.getGameHotKeyShowWnd().Height - this.Height) / 2d;
            }
        }
        #region 事件处理
        private void ScreenShotSuccessForClipboard_Loaded(object sender, RoutedEventArgs e)
        {

        }
        #endregion
        

        #region 协助方法
        /// <summary>
        /// 初始化延时器
        /// </summary>
        private void initTimer()
        {
            // 释放原有的计时器
            if (this.hideTimer != null)
            {
                // Closing the previous timer keeps an older tick from closing a window that was
                // just shown again.
                this.hideTimer.Close();
                this.hideTimer = null;
            }
            // 创建计时器
            this.hideTimer = new Timer();
            // 使能计时器
            this.hideTimer.Enabled = true;
            // 设置间隔时间
            this.hideTimer.Interval = this.timeNum;
            // 设置执行体
            this.hideTimer.Elapsed += new System.Timers.ElapsedEventHandler(doHideTimerRun);
            // 启动任务
            this.hideTimer.Start();
        }
        /// <summary>
        /// AutoReset is left at its default of true, so the timer would tick every five seconds.
        /// The Close after the Invoke stops further ticks.
        /// </summary>
        private void doHideTimerRun(object source, System.Timers.ElapsedEventArgs e)
        {
            this.Dispatcher.Invoke(new Action(()=> 
            {
                CloseWnd();
                IsNeedShow = false;
            }));
            // 停用计时器
            this.hideTimer.Close();
        }
        #endregion
    }
}
