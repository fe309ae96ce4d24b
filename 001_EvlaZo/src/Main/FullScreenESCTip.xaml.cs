/*
 * Shows a small owned popup telling the user how to leave full screen, centred over the game
 * hot-key window and hidden again after three seconds. The constructor picks the owner and binds
 * the message resource. ShowWnd fills in the exit shortcut, shows and positions the window, then
 * starts a System.Timers.Timer whose callback hides it through the dispatcher. Each ShowWnd
 * replaces any earlier timer, so the countdown restarts.
 */
using HandyControl.Controls;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using EvlaZo.BaseWindow;
using EvlaZo.Common;
using EvlaZo.Helper;
using EvlaZo.Main;
using EvlaZo.Setting;

namespace EvlaZo.Main
{
    /// <summary>
    /// FullScreenESCTip.xaml 的交互逻辑
    /// </summary>
    public partial class FullScreenESCTip : SimpleBaseWindow
    {
        private DevicesMainWindow mainForm = null;
        private System.Timers.Timer hideTimer = null;
        /// <summary>
        /// Auto-hide delay in milliseconds, used as the timer interval.
        /// </summary>
        private int timeNum = 3000;
        public FullScreenESCTip(DevicesMainWindow mainForm, string msg) : base(mainForm)
        {
            this.mainForm = mainForm;
            InitializeComponent();
            this.ShowInTaskbar = false;
            // The drag dialog becomes owner only while it exists and is visible; in every other
            // case the main window owns the popup.
            if (mainForm.getGameHotKeyDragDlg() != null && mainForm.getGameHotKeyDragDlg().IsVisible)
            {
                this.Owner = mainForm.getGameHotKeyDragDlg();
            }
            else if (mainForm.getGameHotKeyShowWnd() != null)
            {
                this.Owner = mainForm;
            }
            else
            {
                this.Owner = mainForm;
            }
            // msg is a resource key rather than display text; the run follows that resource, so
            // its text changes when the resource does.
            _showText3.SetResourceReference(Run.TextProperty, msg);
        }
        public void ShowWnd()
        {
            // When shortcuts are banned or no exit key is configured, the default exit key
            // constant is shown instead.
            var banShortCut = GlobalConfigHelper.Instance.SettingsModel.IsBanShortCut;
            var shortCut = GlobalConfigHelper.Instance.SettingsModel.ScreenExitFullKey;
            //快捷键是否屏蔽
            if (banShortCut == false && !string.IsNullOrEmpty(shortCut))
            {
                if (!StringHelper.IsNullOrEmpty(shortCut))
                {
                    this._showText2.Text = shortCut;
                }
            }
            else
            {
                this._showText2.Text = SettingConstant.ITEM_SHORTCUT_SCREEN_FULL_EXIT_VALUE;
            }
            // Positioning and the timer follow Show, so every call re-centres the popup and
            // restarts the three-second countdown.
            this.Show();
            this.moveDialog();
            this.initTimer();
        }
        public void HideWnd()
        {
            this.Hide();
        }
        public void moveDialog()
        {
            if (this.mainForm != null)
            {
                if (this.mainForm.getGameHotKeyShowWnd() != null)
                {
                    // Centres on the hot-key window: Left 100, Width 800 and a popup Width of 300
                    // give 100 + (800 - 300) / 2 = 350. Without that window the position is left
                    // as it is.
                    this.Left = this.mainForm.getGameHotKeyShowWnd().Left + (this.mainForm.getGameHotKeyShowWnd().Width - this.Width) / 2;
                    this.Top = this.mainForm.getGameHotKeyShowWnd().Top + (this.mainForm.getGameHotKeyShowWnd().Height - this.Height) / 2;
                }
                
            }
        }
        private void initTimer()
        {
            // An older timer is closed first, so a repeated ShowWnd cannot leave two callbacks
            // hiding the popup.
            if(this.hideTimer!= null)
            {
                this.hideTimer.Close();
                this.hideTimer = null;
            }
            this.hideTimer = new System.Timers.Timer();
            this.hideTimer.Enabled = true;
            this.hideTimer.Interval = this.timeNum;
            this.hideTimer.Elapsed += new ElapsedEventHandler(doHideTimerRun);
            this.hideTimer.Start();
        }
        private void doHideTimerRun(object source, ElapsedEventArgs e)
        {
            // Elapsed runs on a thread-pool thread, so the UI changes go through the dispatcher.
            this.Dispatcher.Invoke(() => {
                this.HideWnd();
                this.IsNeedShow = false;
            });
            // Closing stops the timer, which by default would otherwise fire again every interval.
            this.hideTimer.Close();
        }
        private void Close_Click(object sender, MouseButtonEventArgs e)
        {
            // Hides only; the pending timer still fires later and hides the already hidden window.
            this.HideWnd();
        }
    }
}
