/*
 * Short-lived popup that reports a hotkey lock or unlock, or a warning, and hides itself after
 * five seconds. GameKeysLock creates a new instance for each message and calls one of the ShowWnd
 * overloads. Both ShowWnd(bool) and ShowWarningNoKeysWnd end in ShowWnd(string), which sets the
 * label, centres the window over the hotkey window, shows it and restarts the hide timer.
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
    /// GameKeysLockSuccess.xaml 的交互逻辑
    /// </summary>
    public partial class GameKeysLockSuccess : SimpleBaseWindow
    {

        //锁定的app名
        String appName;

        private DevicesMainWindow mainForm = null;

        private Timer hideTimer = null;
        /// <summary>
        /// Auto-hide delay in milliseconds, which is five seconds.
        /// </summary>
        private int timeNum = 5000;

        public GameKeysLockSuccess(DevicesMainWindow mainForm, string appName) : base(mainForm)
        {
            this.mainForm = mainForm;
            this.appName = appName;
            InitializeComponent();
            ShowInTaskbar = false;
            // The main window becomes the owner only when the hotkey window exists, the same
            // condition moveDialog needs before it repositions the popup.
            if (mainForm.getGameHotKeyShowWnd() != null)
            {
                Owner = mainForm;
            }

            WindowStartupLocation = WindowStartupLocation.CenterOwner;
        }

        /// <summary>
        /// Leaves appName null, so ShowWnd(bool) on this instance uses the tips that carry no app
        /// name.
        /// </summary>
        public GameKeysLockSuccess(DevicesMainWindow mainForm) : base(mainForm)
        {
            this.mainForm = mainForm;
            InitializeComponent();
            ShowInTaskbar = false;
            if (mainForm.getGameHotKeyShowWnd() != null)
            {
                Owner = mainForm;
            }

            WindowStartupLocation = WindowStartupLocation.CenterOwner;
        }

        public void ShowWnd(bool isLocked)
        {
            // Nothing is shown when the main window has no KeysLock.
            if (mainForm.KeysLock == null) {
                return;
            }

            String str = "";

            //应用中点快捷键打开时，如果手势是锁定状态则获取当前应用包名，如果解锁状态则获取锁定的app包名
            if (StringHelper.IsNullOrEmpty(appName))
            {
                // Chooses among four language keys: an empty appName picks the plain lock or
                // unlock tip, and otherwise the lock or unlock success tip is formatted with
                // appName.
                if (isLocked)
                    str = CommonHelper.GetLanguageStr("tg.setting.item.shortcut.shotkey.lock.current.success.tip");
                else
                    str = CommonHelper.GetLanguageStr("tg.setting.item.shortcut.shotkey.unlock.current.success.tip");
            }
            else   //其他地方点快捷键打开，比如设置或工具箱
            {
                if (isLocked)
                    str = String.Format(CommonHelper.GetLanguageStr("tg.setting.item.shortcut.shotkey.lock.success.tip"), appName);
                else
                    str = String.Format(CommonHelper.GetLanguageStr("tg.setting.item.shortcut.shotkey.unlock.success.tip"), appName);
            }

            ShowWnd(str);

        }

        public void ShowWarningNoKeysWnd(String msg)
        {
            if (mainForm.KeysLock == null) {
                return;
            }

            ShowWnd(msg);
        }

        public void ShowWnd(String msg)
        {
            // An empty message keeps whatever text the label already has.
            if(!StringHelper.IsNullOrEmpty(msg))
            {
                showLabel.Text = msg;
                showLabel.ToolTip = showLabel.Text;
            }

            moveDialog();
            this.Show();

            initTimer();
            mainForm.Focus();
        }

        public void HideWnd()
        {
            Hide();
        }

        public void moveDialog()
        {
            if (mainForm != null && mainForm.getGameHotKeyShowWnd() != null)
            {
                // Centres on the hotkey window: for example, its Left 100 and Width 600 with this
                // window's Width 200 give 100 + (600 - 200) / 2 = 300; Top is computed the same
                // way from the heights.
                Left = (mainForm.getGameHotKeyShowWnd().Left) + ((mainForm.getGameHotKeyShowWnd().Width - this.Width) / 2);
                Top = (mainForm.getGameHotKeyShowWnd().Top) +  ((mainForm.getGameHotKeyShowWnd().Height - Height) / 2);
            }
        }

        //自动关闭锁定键成功弹窗
        private void initTimer()
        {
            // Closing the previous timer first makes a repeated show restart the full five
            // seconds, so an older timer cannot hide the new message early.
            if(this.hideTimer != null)
            {
                this.hideTimer.Close();
                this.hideTimer = null;
            }
            hideTimer = new Timer();
            hideTimer.Enabled = true;
            hideTimer.Interval = timeNum;
            hideTimer.Elapsed += new ElapsedEventHandler(doHideTimerRun);
            hideTimer.Start();
        }

        //隐藏指定界面时自动隐藏time界面
        private void doHideTimerRun(object source, ElapsedEventArgs e)
        {
            // Elapsed fires on a thread-pool thread, so the window is hidden through its
            // Dispatcher, and Invoke waits until that UI work finishes.
            this.Dispatcher.Invoke(new Action(delegate () {
                this.HideWnd();
                this.IsNeedShow = false;
            }));
            // System.Timers.Timer repeats by default, so the timer is closed after its first tick.
            hideTimer.Close();
        }

    }
}
