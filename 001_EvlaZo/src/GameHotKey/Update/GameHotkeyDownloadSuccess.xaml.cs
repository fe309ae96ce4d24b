/*
 * Shows a prompt saying a hotkey download succeeded, with a transparency slider loaded from the
 * saved settings. The constructors choose the owner and startup placement the same way the failure
 * prompt does, and they need a non-null main window. ShowWnd loads the slider value, moves the
 * prompt over the hotkey show window when one exists, shows it, and returns focus to the main
 * window. A System.Timers timer can hide the prompt after eight seconds, running the hide back on
 * the UI thread.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using EvlaZo.BaseWindow;
using EvlaZo.Common;
using EvlaZo.Helper;

namespace EvlaZo.GameHotKey.Update
{
    /// <summary>
    /// 游戏按键配置，：下载成功提示
    /// </summary>
    public partial class GameHotkeyDownloadSuccess : SimpleBaseWindow
    {
        private readonly TaskScheduler _syncContextTaskScheduler =
           TaskScheduler.FromCurrentSynchronizationContext();
        private DevicesMainWindow mainForm = null;

        System.Timers.Timer hideTimer = null;
        /// <summary>
        /// Timer interval in milliseconds: 8 * 1000 = 8000, so eight seconds.
        /// </summary>
        int timeNum = 8 * 1000;

        public GameHotkeyDownloadSuccess(GameHotKeyDragDlg dragDlg) : base(dragDlg)
        {
            mainForm = dragDlg.getMainForm();
            InitializeComponent();
            ShowInTaskbar = false;
            Owner = dragDlg;
            if (!Owner.IsVisible || mainForm.WindowState == WindowState.Minimized)
            {
                WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }
            else
            {
                WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
        }

        public GameHotkeyDownloadSuccess(DevicesMainWindow mainForm) : base(mainForm)
        {
            this.mainForm = mainForm;
            InitializeComponent();
            ShowInTaskbar = false;
            if ((mainForm.getGameHotKeyDragDlg() != null) && mainForm.getGameHotKeyDragDlg().IsVisible)
            {
                Owner = mainForm.getGameHotKeyDragDlg();
            }
            else if (mainForm.getGameHotKeyShowWnd() != null)
            {
                Owner = mainForm;
            }
            else
            {
                Owner = mainForm;
            }
            if (!Owner.IsVisible || mainForm.WindowState == WindowState.Minimized)
            {
                WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }
            else
            {
                WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
        }

        /// <summary>
        /// 显示下载成功提示框
        /// </summary>
        public void ShowWnd()
        {
            // The slider value is loaded before positioning and showing, so the prompt opens with
            // the saved transparency.
            InitVal();
            moveDialog();
            this.Show();
            mainForm.Focus();
        }

        private void InitVal()
        {
            // Starts from the default alpha as text, and replaces it with the stored setting only
            // when that key exists.
            string alphaTxt = GameHotkeyConstant.GAME_ALPHA_DEFAULT + "";
            if (GlobalSettingValue.getInstance().isExistKey(GameHotkeyConstant.DIALOG_GAMEHOTKEY_ALPHA))
            {
                alphaTxt = GlobalSettingValue.getInstance().getSettingValue(GameHotkeyConstant.DIALOG_GAMEHOTKEY_ALPHA);
            }
            // The text goes through ParseInt with GAME_ALPHA_DEFAULT as the fallback, then back to
            // a string and through ParseDouble, so a stored "75" becomes 75, then "75", then 75.0
            // on the slider.
            _keyTransSlider.Value = StringHelper.ParseDouble("" + StringHelper.ParseInt(alphaTxt, GameHotkeyConstant.GAME_ALPHA_DEFAULT), 0);
        }

        /// <summary>
        /// 退出
        /// </summary>
        public void HideWnd()
        {
            this.Hide();
        }

        /// <summary>
        /// 移动到游戏按键的正中间
        /// </summary>
        public void moveDialog()
        {
            // Unlike in the failure prompt, a null main window also leaves the startup location
            // unchanged here.
            if(mainForm!=null && mainForm.getGameHotKeyShowWnd() != null)
            {
                Left = mainForm.getGameHotKeyShowWnd().Left + (mainForm.getGameHotKeyShowWnd().Width-this.Width)/2;
                Top = mainForm.getGameHotKeyShowWnd().Top + (mainForm.getGameHotKeyShowWnd().Height - Height) / 2;
            }
        }

        private void initTimer()
        {
            // Any earlier timer is closed first, so only one hide countdown runs at a time.
            if (hideTimer != null)
            {
                hideTimer.Close();
                hideTimer = null;
            }
            hideTimer = new System.Timers.Timer(); //一个小计时器

            hideTimer.Enabled = true;

            hideTimer.Interval = timeNum;

            hideTimer.Elapsed += new System.Timers.ElapsedEventHandler(doHideTimerRun);

            hideTimer.Start();
        }

        private void doHideTimerRun(object source, System.Timers.ElapsedEventArgs e)
        {
            // Elapsed fires on a thread-pool thread, so the hide and the IsNeedShow change run
            // through the window's Dispatcher on the UI thread.
            this.Dispatcher.Invoke(new Action(() => {
                HideWnd();
                IsNeedShow = false;
            }));
            // Closing the timer after the first Elapsed makes the hide happen once per countdown.
            hideTimer.Close();
        }

        /// <summary>
        /// 关闭可显示窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CloseWnd_Click(object sender, RoutedEventArgs e)
        {
            HideWnd();
        }


        

    }
}
