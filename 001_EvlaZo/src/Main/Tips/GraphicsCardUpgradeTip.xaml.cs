/*
 * Shows a small notice window that belongs to the devices main window. The constructor picks its
 * owner from whichever hotkey window is on screen and chooses where the window opens, and the OK
 * and close buttons both just close it.
 */
using System.Windows;
using System.Windows.Input;
using EvlaZo.BaseWindow;

namespace EvlaZo.Main.Tips
{
    /// <summary>
    /// GraphicsCardUpgradeTip.xaml 的交互逻辑
    /// </summary>
    public partial class GraphicsCardUpgradeTip : SimpleBaseWindow
    {
        /// <summary>
        /// Read only by the constructor, for its owner and placement checks.
        /// </summary>
        private DevicesMainWindow mainForm;
        /// <summary>
        /// Unlike the other tip windows here, this one tests the hotkey show window before the drag
        /// dialog, and a visible show window still makes mainForm the owner. Every branch assigns
        /// Owner, so the placement check below always has one.
        /// </summary>
        public GraphicsCardUpgradeTip(DevicesMainWindow mainForm):base(mainForm)
        {
            this.mainForm = mainForm;
            this.ShowInTaskbar = false;
            InitializeComponent();

            //先设置父窗口，修复脚本模式点击编辑界面'X'叉叉再按shift+~最小化不了
            if (mainForm.getGameHotKeyShowWnd() != null && mainForm.getGameHotKeyShowWnd().IsVisible == true)
            {
                this.Owner = mainForm;
            }
            else if (mainForm.getGameHotKeyDragDlg() != null && mainForm.getGameHotKeyDragDlg().IsVisible == true)
            {
                this.Owner = mainForm.getGameHotKeyDragDlg();
            }
            else
            {
                if (mainForm.IsDeviceConnected())
                {
                    this.Topmost = true; //临时解决最小化到系统托盘的时候界面窗口会弹出来问题
                }
                this.Owner = mainForm;
            }

            //设置弹出窗口的位置
            if (!this.Owner.IsVisible || this.mainForm.WindowState == WindowState.Minimized)
            {
                // When the owner is hidden or the main window is minimized, there is no visible
                // owner to center on, so the screen is used instead.
                this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }
            else
            {
                this.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
        }

        public void ShowWnd()
        {
            Show();
        }

        public void CloseWnd()
        {
            Close();
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            CloseWnd();
        }

        private void OkBtn_Click(object sender, RoutedEventArgs e)
        {
            CloseWnd();
        }
        private void Wnd_MouseDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }
    }
}
