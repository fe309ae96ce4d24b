/*
 * Shows a notice about missing system permission, with no never-notify option. The constructor
 * makes the main window the owner, may set Topmost when a device is connected and chooses the
 * startup location. ShowWnd always centers the window on its owner and shows it. Both buttons
 * close the instance.
 */
using System.Windows;
using System.Windows.Input;

namespace EvlaZo.Main.Tips
{
    /// <summary>
    /// NoSystemPermissionWnd.xaml 的交互逻辑
    /// </summary>
    public partial class NoSystemPermissionWnd : BaseWindow.SimpleBaseWindow
    {
        private DevicesMainWindow mainForm = null;

        public NoSystemPermissionWnd(DevicesMainWindow mainForm)
            : base(mainForm)
        {
            InitializeComponent();
            ShowInTaskbar = false;

            this.mainForm = mainForm;
            // The owner is the main window on both branches. Topmost is added only when no hotkey
            // show window is visible and a device is connected.
            if (mainForm.getGameHotKeyShowWnd() != null && mainForm.getGameHotKeyShowWnd().IsVisible)
            {
                Owner = mainForm;
            }
            else
            {
                if (mainForm.IsDeviceConnected())
                {
                    this.Topmost = true;
                }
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

        public void ShowWnd()
        {
            // No stored flag is checked, so every call shows the notice.
            MoveLocation();

            this.Show();
        }

        public void CloseWnd()
        {
            // A closed window cannot be reshown, so each display needs a new instance.
            this.Close();

        }

        public void MoveLocation()
        {
            // For example, owner Top 100, Height 500 and a window height of 300 give Top 200.
            Left = Owner.Left + (Owner.Width - this.Width) / 2;
            Top = Owner.Top + (Owner.Height - this.Height) / 2;
        }

        private void HideWnd_Click(object sender, RoutedEventArgs e)
        {
            CloseWnd();
        }

        private void OkBtn_Click(object sender, RoutedEventArgs e)
        {
            CloseWnd();
        }

        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }
    }
}
