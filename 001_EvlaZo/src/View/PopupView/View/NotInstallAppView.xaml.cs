/*
 * Handles the buttons of a popup that decides the IsNeedInstallApk setting, then closes the window
 * hosting it. OK and Cancel set the in-memory setting, ask the connect manager's window to pick up
 * the new flag, persist the value, and then schedule a follow-up tip window on a background task
 * two seconds later. Jump only closes the host window. ParentWnd has to be assigned by whoever
 * shows this view, or the close calls do nothing.
 */
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using EvlaZo.Helper;
using EvlaZo.Pages.ConncetPages;
using EvlaZo.Windows;

namespace EvlaZo.View.PopupView.View
{
    public partial class NotInstallAppView : UserControl
    {
        /// <summary>
        /// Comes from the constructor; it is used later to reach the connect manager window when
        /// the flag changes and when the follow-up tip is shown.
        /// </summary>
        private ConnectPagesManager _connectManger;
        public PopupWindowBase ParentWnd { get; set; }

        public NotInstallAppView(ConnectPagesManager connectPages)
        {
            InitializeComponent();
            _connectManger = connectPages;
        }

        private void PART_OK_Click(object sender, RoutedEventArgs e)
        {
            GlobalConfigHelper.Instance.SettingsModel.IsNeedInstallApk = true;
            _connectManger?.ConnectManagerWnd?.SetApkInstallFlag();
            GlobalConfigHelper.Instance.SaveByAttribute(nameof(GlobalConfigHelper.Instance.SettingsModel.IsNeedInstallApk), true);
            // The wait runs on a thread-pool thread, so the popup closes straight away, and the
            // tip is requested from that background thread about two seconds later.
            Task.Run(() =>
            {
                Task.Delay(2000).Wait();
                PopupWndManager.Instance.ShowEveryVerTipUseUsbConnectWnd(_connectManger.ConnectManagerWnd);
            });
            ParentWnd?.Close();
        }

        private void PART_Cancel_Click(object sender, RoutedEventArgs e)
        {
            // Same sequence as the OK handler, but it stores false instead of true.
            GlobalConfigHelper.Instance.SettingsModel.IsNeedInstallApk = false;
            _connectManger?.ConnectManagerWnd?.SetApkInstallFlag();
            GlobalConfigHelper.Instance.SaveByAttribute(nameof(GlobalConfigHelper.Instance.SettingsModel.IsNeedInstallApk), false);
            Task.Run(() =>
            {
                Task.Delay(2000).Wait();
                PopupWndManager.Instance.ShowEveryVerTipUseUsbConnectWnd(_connectManger.ConnectManagerWnd);
            });
            ParentWnd?.Close();
        }

        /// <summary>
        /// Closes without changing the setting or scheduling the follow-up tip.
        /// </summary>
        private void PART_Jump_Click(object sender, RoutedEventArgs e)
        {
            ParentWnd?.Close();
        }
    }
}
