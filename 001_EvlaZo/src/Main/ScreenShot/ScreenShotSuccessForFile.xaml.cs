/*
 * Shows a self-closing notice window whose hyperlink opens the configured screenshot save folder.
 * The constructor fixes the owner and startup placement. ShowWnd centres the window over the
 * hot-key display window if it exists, shows it, arms a five-second System.Timers.Timer and
 * returns focus to the main form. When the timer elapses, doHideTimerRun runs the close on the UI
 * thread and then shuts the timer down.
 */
using System;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using EvlaZo.BaseWindow;
using EvlaZo.Common;
using EvlaZo.Helper;
using MessageBox = System.Windows.MessageBox;
using Timer = System.Timers.Timer;

namespace EvlaZo.Main.ScreenShot
{
    /// <summary>
    /// ScreenShotSuccessForFile.xaml 的交互逻辑
    /// </summary>
    public partial class ScreenShotSuccessForFile : SimpleBaseWindow
    {
        private DevicesMainWindow mainForm = null;
        private System.Timers.Timer hideTimer = null;

        //保留5秒
        private int timeNum = 5000;

        public ScreenShotSuccessForFile( DevicesMainWindow mainForm):base(mainForm)
        {
            this.mainForm = mainForm;
            InitializeComponent();
            this.ShowInTaskbar = false;

            if (mainForm.getGameHotKeyShowWnd() != null)
            {
                Owner = (DevicesMainWindow)mainForm;
            }
            else
            {
                Owner = (DevicesMainWindow)mainForm;
            }

            // If the owner is hidden or minimized, centring on it would hide the notice, so the
            // screen centre is chosen.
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

            // Focus goes back to the main form so the notice does not hold keyboard input.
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
                if (mainForm.getGameHotKeyShowWnd() != null)
                {
                    //移动至中心点
                    this.Left = mainForm.getGameHotKeyShowWnd().Left + (mainForm.getGameHotKeyShowWnd().Width - this.Width) / 2d;
                    this.Top = mainForm.getGameHotKeyShowWnd().Top + (mainForm.getGameHotKeyShowWnd().Height - this.Height) / 2d;
                }
            }
        }
        #region 事件处理
        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Passing a folder path to Process.Start lets the Windows shell open it in its
                // default handler. The path is read fresh from the global settings on each click.
                System.Diagnostics.Process.Start(GlobalConfigHelper.Instance.SettingsModel.ScreenShotSavePath);
            }
            catch (System.Exception ex)
            {
                // The null-conditional chain gives a null serial instead of throwing when the main
                // form or its view model is missing. The failure is only logged, and the notice
                // stays open.
                Log.SystemErr(mainForm?.DevViewModel?.DevModel?.DevSerial, this.GetType().Name, "", "Screenshot: open File {" + GlobalConfigHelper.Instance.SettingsModel.ScreenShotSavePath + "} fail. " + ex.ToString());
            }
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
                // A repeated ShowWnd discards the pending timer so that only the newest
                // five-second countdown can close the window.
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
        /// Elapsed runs on a thread-pool thread, while Close must run on the UI thread, so it goes
        /// through Dispatcher.Invoke.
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
