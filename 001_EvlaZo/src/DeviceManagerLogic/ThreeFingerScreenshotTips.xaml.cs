/*
 * Shows a topmost tip for one device serial, owned by the hotkey drag dialog when that is visible
 * and otherwise by the main window, and centred on that owner. The tip is skipped when a saved
 * per-serial setting says so, and a checkbox writes that setting. Closing only hides the window,
 * so the instance can be shown again.
 */
using System.Windows;
using EvlaZo.BaseWindow;
using EvlaZo.Common;

namespace EvlaZo.DeviceManagerLogic {
    /// <summary>
    /// ThreeFingerScreenshotTips.xaml 的交互逻辑
    /// </summary>
    public partial class ThreeFingerScreenshotTips : SimpleBaseWindow {
        string serial = null;

        public ThreeFingerScreenshotTips(DevicesMainWindow mainWnd, string serial) : base(mainWnd) {
            this.serial = serial;
            this.ShowInTaskbar = false;
            InitializeComponent();
            Topmost = true;
            // Both later branches set the main window as owner, so only a visible drag dialog
            // changes it.
            if (mainWnd.getGameHotKeyDragDlg() != null && mainWnd.getGameHotKeyDragDlg().IsVisible) {
                Owner = mainWnd.getGameHotKeyDragDlg();
            } else if (mainWnd.getGameHotKeyShowWnd() != null && mainWnd.getGameHotKeyShowWnd().IsVisible) {
                Owner = mainWnd;
            } else {
                Owner = mainWnd;
            }
            // Owner centring is used whatever the owner's visibility or window state.
            this.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
        }

        public void ShowWnd() {
            // The setting is read on every call, so ticking the box stops later shows of this
            // hidden instance.
            if (EvlaZo.Common.GlobalSettingValue.getInstance().getThreeFingerScreenshotTip(serial) == false) {
                this.Show();
            }
        }

        public void CloseWnd() {
            this.Hide();
        }

        private void OkBtn_Click(object sender, System.Windows.RoutedEventArgs e) {
            CloseWnd();
        }

        private void HideWnd_Click(object sender, System.Windows.RoutedEventArgs e) {
            CloseWnd();
        }

        private void NeverNotify_Checked(object sender, System.Windows.RoutedEventArgs e) {
            doNeverNotify(true);
        }

        private void NeverNotify_Unchecked(object sender, System.Windows.RoutedEventArgs e) {
            doNeverNotify(false);
        }

        private void doNeverNotify(bool flag) {
            EvlaZo.Common.GlobalSettingValue.getInstance().saveThreeFingerScreenshotTip(serial, flag);
        }

        private void Grid_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e) {
            DragMove();
        }
    }
}
