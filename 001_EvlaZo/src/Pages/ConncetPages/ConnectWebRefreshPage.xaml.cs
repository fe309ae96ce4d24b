/*
 * Page shown for PageTypes.WebRefresh. A refresh button reloads the shared browser page, a
 * clear-cache button opens a popup, and a proxy tip is shown or collapsed to match the proxy
 * setting whenever visibility changes or a refresh runs.
 */
using System.Windows;
using System.Windows.Controls;
using EvlaZo.AppCenter;
using EvlaZo.Helper;
using EvlaZo.View.PopupView;

namespace EvlaZo.Pages.ConncetPages
{
    /// <summary>
    /// ConnectWebRefreshPage.xaml 的交互逻辑
    /// </summary>
    public partial class ConnectWebRefreshPage : Page
    {
        public ConnectWebRefreshPage()
        {
            InitializeComponent();

        }

        private void ConnectWebRefreshPage_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            CheckOpenProxy();
        }

        private void RefreshBtn_Click(object sender, RoutedEventArgs e)
        {
            // The proxy tip is rechecked only when the browser singleton exists; otherwise the
            // click does nothing.
            if(AppCenterWebBrowser.Instance != null)
            {
                AppCenterWebBrowser.Instance.LoadPage(true);
                CheckOpenProxy();
            }
        }
        private void ClearCache_Click(object sender, RoutedEventArgs e)
        {
            PopupWndManager.Instance.ShowClearCacheWnd();
        }

        /// <summary>
        /// The setting is read fresh on each call, so the tip follows changes made since the page
        /// was last shown.
        /// </summary>
        private void CheckOpenProxy()
        {
            bool isOepn = GlobalConfigHelper.Instance.SettingsModel.ProxySettingsIsOpen;
            PART_ProxyTip.Visibility = isOepn ? Visibility.Visible : Visibility.Collapsed;
        }
    }
}
