/*
 * Popup that confirms locking or unlocking the mouse inside the window and closes itself after
 * five seconds. Its timer works like the hotkey lock popup's, except that it ends in CloseWnd, so
 * an instance is finished after one timed showing. When locking, the caller's text is a format
 * string filled with the configured lock-mouse key.
 */
namespace EvlaZo.GameHotKey.Update
{
    using System;
    using System.Timers;
    using System.Windows;

    using EvlaZo.Common;
    using EvlaZo.Helper;
    using EvlaZo.BaseWindow;

    /// <summary>
    /// 快捷窗口锁鼠标成功提示窗口
    /// </summary>
    public partial class GameMouseLockInWinSuccess : SimpleBaseWindow
    {

        private DevicesMainWindow mainForm = null;

        private Timer hideTimer = null;
        private int timeNum = 5000;

        public GameMouseLockInWinSuccess(DevicesMainWindow mainForm) : base(mainForm)
        {
            this.mainForm = mainForm;
            InitializeComponent();
            this.ShowInTaskbar = false;

            // The drag dialog owns the popup only while it is visible; in every other case the
            // main window owns it.
            if (mainForm.getGameHotKeyDragDlg() != null && mainForm.getGameHotKeyDragDlg().IsVisible) {
                this.Owner = mainForm.getGameHotKeyDragDlg();
            }
            else if (mainForm.getGameHotKeyShowWnd() != null) {
                this.Owner = mainForm;
            }
            else {
                this.Owner = mainForm;
            }

            WindowStartupLocation = WindowStartupLocation.CenterOwner;
        }

        public void ShowWnd(bool isLocked, string text)
        {
            if(isLocked) {

                // LockMouseKey is substituted into the caller's text, so key F8 with the text
                // "Press {0}" gives "Press F8".
                String key = GlobalConfigHelper.Instance.SettingsModel.LockMouseKey;
                String tip = String.Format(text, key);
                // A null or empty key discards the formatted text and uses the tip1 language
                // string instead.
                if (StringHelper.IsNullOrEmpty(key)) {
                     tip = CommonHelper.GetLanguageStr("tg.setting.item.shortcut.mouse.lock.in.window.success.tip1");
                }

                showLabel.Text = tip;
                showLabel.ToolTip = showLabel.Text;
            } else {
                showLabel.Text = text;
                showLabel.ToolTip = showLabel.Text;
            }

            moveDialog();
            this.Show();

            initTimer();
            if(this.mainForm != null)
                this.mainForm.Focus();
        }

        //关掉锁定鼠标成功窗口
        public void CloseWnd()
        {
            // Close ends the WPF window, and WPF does not allow Show on a closed window, so the
            // next message needs a new instance.
            this.Close();
        }

        public void moveDialog()
        {
            // Repositions the popup only when the hotkey window exists; otherwise the
            // constructor's CenterOwner placement stays in effect.
            if (mainForm.getGameHotKeyShowWnd() != null)
            {
                Left = (mainForm.getGameHotKeyShowWnd().Left) + ((mainForm.getGameHotKeyShowWnd().Width-this.Width) / 2);
                Top = (mainForm.getGameHotKeyShowWnd().Top) + ((mainForm.getGameHotKeyShowWnd().Height- Height) / 2);
            }
        }

        //自动关闭锁定键成功弹窗
        private void initTimer()
        {
            // Stopping the old timer first makes a repeated show restart the five-second
            // countdown.
            CloseTimer();
            hideTimer = new Timer();
            hideTimer.Enabled = true;
            hideTimer.Interval = timeNum;
            hideTimer.Elapsed += new ElapsedEventHandler(doHideTimerRun);
            hideTimer.Start();
        }

        /// <summary>
        /// Stops any pending auto-close and forgets the timer; it does nothing when no timer is
        /// set.
        /// </summary>
        public void CloseTimer()
        {
            if (this.hideTimer != null) {
                this.hideTimer.Close();
                this.hideTimer = null;
            }
        }

        //隐藏指定界面时自动隐藏time界面
        private void doHideTimerRun(object source, ElapsedEventArgs e)
        {
            // The close runs through the Dispatcher because Elapsed fires on a thread-pool thread.
            this.Dispatcher.Invoke(new Action(delegate () {
                this.CloseWnd();
                this.IsNeedShow = false;
            }));
            hideTimer.Close();
        }

    }
}
