/*
 * Shows a notice window that closes itself after five seconds. The constructor makes the hot-key
 * drag dialog the owner while that dialog is visible, and the main form otherwise. ShowWnd shows
 * the window, moves it over the hot-key display window when one exists, starts a
 * System.Timers.Timer and returns focus to the main form. When the timer elapses, the close is
 * marshalled to the UI thread.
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

namespace EvlaZo.Main.ScreenStop
{
    /// <summary>
    /// ScreenStopTip.xaml 的交互逻辑
    /// </summary>
    public partial class ScreenStopTip : SimpleBaseWindow
    {
        private DevicesMainWindow mainForm = null;
        private System.Timers.Timer hideTimer = null;
        private int timeNum = 5000;
        public ScreenStopTip(DevicesMainWindow mainForm):base(mainForm)
        {
            this.mainForm = mainForm;
            InitializeComponent();
            this.ShowInTaskbar = false;
            
            // A visible drag dialog takes priority as owner. The remaining two branches both
            // assign the main form.
            if (mainForm.getGameHotKeyDragDlg() != null && mainForm.getGameHotKeyDragDlg().IsVisible)
            {
                Owner = mainForm.getGameHotKeyDragDlg();
            }
            else if (mainForm.getGameHotKeyShowWnd() != null)
            {
                Owner = (DevicesMainWindow)mainForm;
            }
            else
            {
                Owner = (DevicesMainWindow)mainForm;
            }
        }
        public void ShowWnd()
        {
            // The window is shown first and positioned afterwards, so it can appear briefly at its
            // default spot before MoveWnd runs.
            this.Show();
            MoveWnd();
            InitTimer();
            mainForm.Focus();
        }
        public void CloseWnd()
        {
            this.Close();
        }
        public void MoveWnd()
        {
            // No startup location is set here, so without a hot-key display window the window
            // stays wherever WPF first put it.
            if(mainForm != null && mainForm.getGameHotKeyShowWnd() != null)
            {
                this.Left = mainForm.getGameHotKeyShowWnd().Left + (mainForm.getGameHotKeyShowWnd().Width - this.Width) / 2d;

                // The cast truncates Top toward zero, while Left is not cast: for example, Top 50,
                // height 601 and own height 200 give 250.5, which becomes 250.
                this.Top = (int)(mainForm.getGameHotKeyShowWnd().Top + (mainForm.getGameHotKeyShowWnd().Height - this.Height) / 2d);
            }
        }
        private void ScreenStopTip_Loaded(object sender, RoutedEventArgs e)
        {

        }
        #region 协助方法
        /// <summary>
        /// 初始化延时器
        /// </summary>
        private void InitTimer()
        {
            // 释放原有的计时器
            if (this.hideTimer != null)
            {
                // Dropping the old timer means only the countdown from the latest ShowWnd can
                // close the window.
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
        /// AutoReset defaults to true, so the Close after the Invoke is what stops the timer
        /// ticking again.
        /// </summary>
        private void doHideTimerRun(object source, System.Timers.ElapsedEventArgs e)
        {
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
