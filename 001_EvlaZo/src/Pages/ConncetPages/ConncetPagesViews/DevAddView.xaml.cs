/*
 * Code-behind for a user control in the connect manager window; one button opens the default
 * connect-help popup through the window's page manager, the other shows a diagnostics tip owned by
 * that window.
 */
using System.Windows;
using System.Windows.Controls;
using EvlaZo.View.PopupView;
using EvlaZo.Windows;

namespace EvlaZo.Pages.ConncetPages.ConncetPagesViews
{
    /// <summary>
    /// DevAddView.xaml 的交互逻辑
    /// </summary>
    public partial class DevAddView : UserControl
    {
        /// <summary>
        /// Owning window, kept so both click handlers can reach its page manager and use it as the
        /// popup owner.
        /// </summary>
        ConnectManagerWindow connectManagerWindow;
        public DevAddView(ConnectManagerWindow connectManagerWindow)
        {
            InitializeComponent();
            this.connectManagerWindow = connectManagerWindow;
        }

        private void PART_AddNewWifiDev_Click(object sender, RoutedEventArgs e)
        {
            this.connectManagerWindow.ConnectPagesManager.OpenDefConnectHelpWnd();
        }

        private void PART_ConnectHelp_Click(object sender, RoutedEventArgs e)
        {
            PopupWndManager.Instance.ShowDiagnosticsTip(connectManagerWindow);
        }
    }
}
