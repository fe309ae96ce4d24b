/*
 * A tip window whose close and OK buttons both close it for good. Ownership goes to mainForm when
 * its hot-key show window is visible, otherwise to the drag dialog if that one is visible. If
 * neither is visible, mainForm becomes the owner, and the window stays on top while a device is
 * connected. The window centers on the screen when its owner is hidden or the main window is
 * minimized, and on the owner otherwise.
 */
using System.Windows;
using System.Windows.Input;
using EvlaZo.BaseWindow;

namespace EvlaZo.Main.Tips
{
    /// <summary>
    /// AdbTcpIpTip.xaml 的交互逻辑
    /// </summary>
    public partial class AdbTcpIpTip : SimpleBaseWindow
    {
        private DevicesMainWindow mainForm;
        public AdbTcpIpTip(DevicesMainWindow mainForm) : base(mainForm)
        {
            this.mainForm = mainForm;

            this.ShowInTaskbar = false;
            InitializeComponent();

            // This checks the show window before the drag dialog, unlike FileToDeviceWnd. So when
            // both are visible, mainForm becomes the owner.
            if (mainForm.getGameHotKeyShowWnd() != null && mainForm.getGameHotKeyShowWnd().IsVisible)
            {
                this.Owner = mainForm;
            }
            else if (mainForm.getGameHotKeyDragDlg() != null && mainForm.getGameHotKeyDragDlg().IsVisible)
            {
                this.Owner = mainForm.getGameHotKeyDragDlg();
            }
            else
            {
                if (mainForm.IsDeviceConnected())
                    this.Topmost = true;
                this.Owner = mainForm;
            }

            if (!Owner.IsVisible || mainForm.WindowState == System.Windows.WindowState.Minimized)
                this.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            else
                this.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
        }

        public void ShowWnd()
        {
            Show();
        }

        public void CloseWnd()
        {
            // Closes instead of hiding. A closed WPF window cannot be shown again, so each ShowWnd
            // needs a new instance.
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

        #region 窗体拖动

        private void Wnd_MouseDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }


        #endregion
    }
}
