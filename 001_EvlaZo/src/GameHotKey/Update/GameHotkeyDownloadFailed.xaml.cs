/*
 * Shows a small prompt saying a hotkey download failed, with a retry link and a close action. Each
 * constructor picks the owner window and chooses whether to center on the screen or on that owner.
 * Both constructors need a non-null main window, because its WindowState is read. ShowWnd places
 * the prompt over the hotkey show window when one exists, shows it, and hands focus back to the
 * main window. The retry handler hides the prompt and asks the game control mode to request the
 * hotkey again, but only while a device is connected and keys are enabled.
 */
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using EvlaZo.BaseWindow;
using EvlaZo.Common;
using EvlaZo.Helper;

namespace EvlaZo.GameHotKey.Update
{
    /// <summary>
    /// 游戏按键配置，：下载失败提示
    /// </summary>
    public partial class GameHotkeyDownloadFailed : SimpleBaseWindow
    {
        private readonly TaskScheduler _syncContextTaskScheduler =
           TaskScheduler.FromCurrentSynchronizationContext();
        private DevicesMainWindow mainForm = null;
        GameHotKeyDragDlg dragDlg = null;

        public GameHotkeyDownloadFailed(GameHotKeyDragDlg dragDlg) : base(dragDlg)
        {
            this.dragDlg = dragDlg;
            // The main window comes from the drag dialog; it is read for its WindowState and used
            // by the retry and focus calls.
            this.mainForm = dragDlg.getMainForm();
            InitializeComponent();
            this.ShowInTaskbar = false;
            Owner = dragDlg;
            // A hidden owner or a minimized main window gives no visible area to center on, so the
            // screen is used instead.
            if (!Owner.IsVisible || mainForm.WindowState == WindowState.Minimized)
            {
                WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }
            else
            {
                WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
        }


        public GameHotkeyDownloadFailed(DevicesMainWindow mainForm) : base(mainForm)
        {
            this.mainForm = mainForm;
            InitializeComponent();
            this.ShowInTaskbar = false;
            // The drag dialog becomes the owner only while it is visible; in every other case,
            // including when the hotkey show window exists, the main window owns the prompt.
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
        /// 显示下载失败提示框
        /// </summary>
        public void ShowWnd()
        {
            // The position is set before Show, so the prompt appears at its final place.
            moveDialog();
            this.Show();
            // Focus goes back to the main window after the prompt is shown.
            mainForm.Focus();
        }

        /// <summary>
        /// 退出
        /// </summary>
        public void HideWnd()
        {
            this.Hide();
        }

        /// <summary>
        /// 移动到正中间
        /// </summary>
        public void moveDialog()
        {
            // Centers on the hotkey show window, for example Left 100, Width 800 and dialog Width
            // 360 give 100 + 220 = 320. Without that window the startup location is kept.
            if (mainForm.getGameHotKeyShowWnd() == null)
            {
                return;
            }
            Left = mainForm.getGameHotKeyShowWnd().Left + (mainForm.getGameHotKeyShowWnd().Width - Width) / 2;
            Top = mainForm.getGameHotKeyShowWnd().Top + (mainForm.getGameHotKeyShowWnd().Height - Height) / 2;
        }

        /// <summary>
        /// 点击事件【重试】
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            // The prompt hides before the retry is requested, and it stays hidden even when the
            // checks below skip the request.
            HideWnd();
            // A missing game control mode or a disconnected device makes the retry link only close
            // the prompt.
            if (mainForm.getGameControlMode() != null && mainForm.IsDeviceConnected())
            {
                if (mainForm.getGameControlMode().getKeyEnabled())
                {
                    mainForm.getGameControlMode().getRequestNewVersionHotKey().requestApkHotkeyAgain(false);
                }
            }
        }

        /// <summary>
        /// 点击事件【关闭】
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HideWnd_Click(object sender, RoutedEventArgs e)
        {
            HideWnd();
        }

    }
}
