/*
 * Shows a per-device tip about high refresh rate unless the user turned it off for that serial.
 * The constructor picks an owner and a startup position based on which main-window dialogs are
 * visible. ShowWnd checks the stored flag, shows the tip and hands focus back to the main window.
 * The never-notify check box writes the flag for the same serial. Both buttons only hide the
 * window, so the instance can be shown again.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using EvlaZo.Common;

namespace EvlaZo.Main.Tips
{
    /// <summary>
    /// HighRefreshRateTip.xaml 的交互逻辑
    /// </summary>
    public partial class HighRefreshRateTip : BaseWindow.SimpleBaseWindow
    {
        /// <summary>
        /// Device serial. It is the key for reading and saving the never-notify flag.
        /// </summary>
        string serial;
        private DevicesMainWindow mainForm = null;
        public HighRefreshRateTip(DevicesMainWindow mainForm, string serial)
            : base(mainForm)
        {
            this.mainForm = mainForm;
            this.serial = serial;

            this.ShowInTaskbar = false;

            InitializeComponent();

            // When the drag dialog is visible, it becomes the owner instead of the main window.
            if (mainForm.getGameHotKeyDragDlg() != null && mainForm.getGameHotKeyDragDlg().IsVisible)
            {
                this.Owner = mainForm.getGameHotKeyDragDlg();
            }
            else if (mainForm.getGameHotKeyShowWnd() != null && mainForm.getGameHotKeyShowWnd().IsVisible)
            {
                this.Owner = mainForm;
            }
            else
            {
                // Topmost is set only on this fallback branch, and only while a device is
                // connected.
                if (mainForm.IsDeviceConnected())
                {
                    this.Topmost = true;
                }
                this.Owner = mainForm;
            }

            // A hidden owner or a minimized main window gives a screen-centered start. Otherwise
            // the tip starts centered over its owner.
            if (!Owner.IsVisible || mainForm.WindowState == WindowState.Minimized)
            {
                this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }
            else
            {
                this.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
        }

        public bool ShowWnd()
        {
            // A true flag means the user chose never to be notified for this serial. The return
            // value tells the caller whether the tip was shown.
            if (!GlobalSettingValue.getInstance().getHighRefreshRateTip(serial))
            {
                this.Show();

                // Focus goes back to the main window after showing, so the tip does not keep it.
                mainForm.Focus();

                return true;
            }
            return false;
        }

        public void CloseWnd()
        {
            // Hides rather than closes, so ShowWnd can be called again on this instance.
            this.Hide();
        }

        public void MoveLocation()
        {
            // Centers over the hotkey show window. For example, Left 100, Width 800 and a tip
            // width of 400 give Left 300.
            Left = mainForm.getGameHotKeyShowWnd().Left + (mainForm.getGameHotKeyShowWnd().Width - this.Width) / 2;
            Top = mainForm.getGameHotKeyShowWnd().Top + (mainForm.getGameHotKeyShowWnd().Height - this.Height) / 2;
        }

        private void NeverNotify_Checked(object sender, RoutedEventArgs e)
        {
            doNeverNotify(true);
        }

        private void NeverNotify_Unchecked(object sender, RoutedEventArgs e)
        {
            doNeverNotify(false);
        }

        /// <summary>
        /// Unchecking stores false, so the tip appears again on the next ShowWnd.
        /// </summary>
        private void doNeverNotify(bool flag)
        {
            GlobalSettingValue.getInstance().saveHighRefreshRateTip(serial, flag);
        }

        private void OkBtn_Click(object sender, RoutedEventArgs e)
        {
            CloseWnd();
        }

        private void HideWnd_Click(object sender, RoutedEventArgs e)
        {
            CloseWnd();
        }

        private void Wnd_MouseDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }
    }
}
