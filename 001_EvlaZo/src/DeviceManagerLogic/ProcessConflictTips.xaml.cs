/*
 * Shows a topmost, screen-centred tip for one device serial unless a saved per-serial setting says
 * not to, and lets a checkbox change that setting. Closing only hides the window, so the same
 * instance can be shown again.
 */
using System.Windows;
using EvlaZo.BaseWindow;
using EvlaZo.Common;

namespace EvlaZo.DeviceManagerLogic {
    /// <summary>
    /// ProcessConflictTips.xaml 的交互逻辑
    /// </summary>
    public partial class ProcessConflictTips : SimpleBaseWindow {
        string serial = null;

        public ProcessConflictTips(Window mainWnd, string serial) : base(mainWnd) {
            this.serial = serial;
            this.ShowInTaskbar = false;
            InitializeComponent();
            Topmost = true;
            this.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
        }

        public void ShowWnd() {
            // The setting is read on every call, so a box ticked earlier also suppresses later
            // shows of this instance.
            if (EvlaZo.Common.GlobalSettingValue.getInstance().getProcessConflictTip(serial) == false) {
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

        /// <summary>
        /// Checking and unchecking both save at once, so the choice persists however the window is
        /// dismissed.
        /// </summary>
        private void NeverNotify_Checked(object sender, System.Windows.RoutedEventArgs e) {
            doNeverNotify(true);
        }

        private void NeverNotify_Unchecked(object sender, System.Windows.RoutedEventArgs e) {
            doNeverNotify(false);
        }

        private void doNeverNotify(bool flag) {
            EvlaZo.Common.GlobalSettingValue.getInstance().saveProcessConflictTip(serial, flag);
        }

        /// <summary>
        /// Lets the window be moved by dragging its grid.
        /// </summary>
        private void Grid_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e) {
            DragMove();
        }
    }
}
