/*
 * Shows a small notice window that closes itself about five seconds after ShowWnd. The constructor
 * sets the owner and the startup placement. ShowWnd then centres the window over the main form's
 * hot-key display window when there is one, shows it, starts a System.Timers.Timer and gives focus
 * back to the main form. The timer fires on a thread-pool thread, so doHideTimerRun closes the
 * window through the Dispatcher.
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
    /// ScreenShotFailed.xaml 的交互逻辑
    /// </summary>
    public partial class ScreenShotFailed : SimpleBaseWindow
    {
        private DevicesMainWindow mainForm = null;
        private System.Timers.Timer hideTimer = null;

        //保留5秒
        private int timeNum = 5000;

        public ScreenShotFailed(DevicesMainWindow mainForm) : base(mainForm)
        {
            this.mainForm = mainForm;
            InitializeComponent();
            this.ShowInTaskbar = false;

            // Both branches assign the main form, so the owner is the main form whether or not the
            // hot-key display window exists.
            if (mainForm.getGameHotKeyShowWnd() != null)
            {
                Owner = (DevicesMainWindow)mainForm;
            }
            else
            {
                Owner = (DevicesMainWindow)mainForm;
            }

            // Centring on a hidden or minimized owner would put the notice out of sight, so the
            // screen centre is used instead.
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
            moveDialog();
            this.Show();
            initTimer();
            // Hands keyboard focus back to the main form so the notice does not keep input.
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
        private void doHideTimerRun(object source, System.Timers.ElapsedEventArgs e)
        {
            // Invoke blocks the timer thread until the close has run on the UI thread, which owns
            // the window.
            this.Dispatcher.Invoke(new Action(() =>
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
