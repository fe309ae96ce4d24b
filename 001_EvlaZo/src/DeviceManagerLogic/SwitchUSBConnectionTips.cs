/*
 * Asks whether to allow a connection for one device serial, exposes the answer through
 * GetAllowConnectValue, and can be silenced per serial by a saved setting. The constructor picks
 * an owner window and a centring mode from the main window's current state. ShowWnd shows the
 * window without blocking.
 */
namespace EvlaZo.DeviceManagerLogic {
    /// <summary>
    ///  SwitchUSBConnectionTips.xaml 的交互逻辑
    /// </summary>
    public partial class SwitchUSBConnectionTips : BaseWindow.SimpleBaseWindow {
        DevicesMainWindow mainForm = null;
        string serial = null;

        public SwitchUSBConnectionTips(DevicesMainWindow mainForm, string serial) : base(mainForm) {
            this.mainForm = mainForm;
            this.serial = serial;
            this.ShowInTaskbar = false;
            InitializeComponent();
            // Owner order: the hotkey drag dialog when it is visible, otherwise the main window.
            // The window is also made topmost only when a device is connected and no hotkey window
            // is visible.
            if (mainForm.getGameHotKeyDragDlg() != null && mainForm.getGameHotKeyDragDlg().IsVisible) {
                Owner = mainForm.getGameHotKeyDragDlg();
            } else if (mainForm.getGameHotKeyShowWnd() != null && mainForm.getGameHotKeyShowWnd().IsVisible) {
                Owner = mainForm;
            } else if (mainForm.IsDeviceConnected() == true) {
                this.Topmost = true;
                Owner = mainForm;
            } else {
                Owner = mainForm;
            }

            // A hidden owner or a minimized main window gives screen centring instead of owner
            // centring. The minimized test reads mainForm even when the drag dialog is the owner.
            if (!Owner.IsVisible || mainForm.WindowState == System.Windows.WindowState.Minimized) {
                this.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            } else {
                this.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
            }
        }

        /// <summary>
        /// Stays false unless OK was pressed. The close button leaves it as it was.
        /// </summary>
        bool allowValue = false;
        public bool GetAllowConnectValue() {
            return allowValue;
        }

        public void ShowWnd() {
            if (EvlaZo.Common.GlobalSettingValue.getInstance().getTHCConnectTip(serial) == false) {
                this.Show();
            }
        }

        public void CloseWnd() {
            // Uses Close rather than Hide, and a closed WPF window cannot be shown again, so each
            // display needs a new instance.
            this.Close();
        }

        private void CloseBtn_Click(object sender, System.Windows.RoutedEventArgs e) {
            CloseWnd();
        }

        private void OkBtn_Click(object sender, System.Windows.RoutedEventArgs e) {
            allowValue = true;
            CloseWnd();
        }

        private void CancelBtn_Click(object sender, System.Windows.RoutedEventArgs e) {
            allowValue = false;
            CloseWnd();
        }

        /// <summary>
        /// The setting is saved on each toggle, whichever button later ends the window.
        /// </summary>
        private void NeverNotify_Checked(object sender, System.Windows.RoutedEventArgs e) {
            doNeverNotify(true);
        }

        private void NeverNotify_Unchecked(object sender, System.Windows.RoutedEventArgs e) {
            doNeverNotify(false);
        }

        private void doNeverNotify(bool flag) {
            EvlaZo.Common.GlobalSettingValue.getInstance().saveTHCConnectTip(serial, flag);
        }

        private void Wnd_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e) {
            DragMove();
        }
    }
}
