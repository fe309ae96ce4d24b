/*
 * Shows a first-time tip after a hotkey download succeeds, with its transparency slider loaded
 * from the saved settings. The owner and startup placement are chosen as in the other download
 * prompts, but ShowWnd does not reposition the window before showing it. Both close handlers hide
 * the tip and then open the user help through the game control mode, when that mode exists.
 * Pressing on the grid drags the window.
 */
using System.Windows;
using System.Windows.Input;
using EvlaZo.BaseWindow;
using EvlaZo.Common;
using EvlaZo.Helper;

namespace EvlaZo.GameHotKey.Update
{
    /// <summary>
    /// 游戏按键配置，：下载成功提示-》第一次提示
    /// </summary>
    public partial class GameHotkeyDownloadSuccessFirstTip : SimpleBaseWindow
    {
        private DevicesMainWindow mainForm = null;

        public GameHotkeyDownloadSuccessFirstTip(DevicesMainWindow mainForm) : base(mainForm)
        {
            this.mainForm = mainForm;
            InitializeComponent();
            ShowInTaskbar = false;
            // The drag dialog owns the tip only while it is visible; otherwise the main window
            // does.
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
            // The slider is filled before Show, so the tip opens with the saved transparency.
            InitVal();
            this.Show();
            mainForm.Focus();
        }

        private void InitVal()
        {
            string alphaTxt = GameHotkeyConstant.GAME_ALPHA_DEFAULT+"";
            if (GlobalSettingValue.getInstance().isExistKey(GameHotkeyConstant.DIALOG_GAMEHOTKEY_ALPHA))
            {
                alphaTxt = GlobalSettingValue.getInstance().getSettingValue(GameHotkeyConstant.DIALOG_GAMEHOTKEY_ALPHA);
            }
            // The stored or default alpha is parsed as an int with GAME_ALPHA_DEFAULT as the
            // fallback, then turned into a double for the slider; for example, "60" gives 60.0.
            _keyTransSlider.Value = StringHelper.ParseDouble("" + StringHelper.ParseInt(alphaTxt, GameHotkeyConstant.GAME_ALPHA_DEFAULT), 0);
        }

        /// <summary>
        /// 退出
        /// </summary>
        public void HideWnd()
        {
            this.Hide();
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            // The tip hides before the help is shown, and the help is skipped when no game control
            // mode is set.
            HideWnd();
            if (mainForm.getGameControlMode() != null)
            {
                mainForm.getGameControlMode().showUserHelp();
            }
        }
        private void HideWnd_Click(object sender, RoutedEventArgs e)
        {
            HideWnd();
            if (mainForm.getGameControlMode() != null)
            {
                mainForm.getGameControlMode().showUserHelp();
            }
        }

        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove lets the user move the window by pressing on the grid.
            DragMove();
        }
    }
}
