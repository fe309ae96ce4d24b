/*
 * A small dialog owned by the devices main window: it opens centred over that window, stays out of
 * the taskbar, and can be dragged by pressing on its grid. Both the close and OK buttons just
 * close it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace EvlaZo.AppCenter.Download
{
    /// <summary>
    /// DownloadNoDeviceWnd.xaml 的交互逻辑
    /// </summary>
    public partial class DownloadNoDeviceWnd : BaseWindow.SimpleBaseWindow
    {
        private DevicesMainWindow mainForm;
        public DownloadNoDeviceWnd(DevicesMainWindow mainForm) : base(mainForm)
        {
            this.mainForm = mainForm;
            InitializeComponent();
            this.ShowInTaskbar = false;
            // Setting the owner is what lets CenterOwner place the dialog over the main window,
            // and it keeps the dialog above its owner.
            this.Owner = this.mainForm;
            this.WindowStartupLocation = WindowStartupLocation.CenterOwner;
        }
        public void ShowWnd()
        {
            Show();
        }

        public void CloseWnd()
        {
            this.Close();
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            CloseWnd();
        }

        private void GamehotkeyDownloadListSelectWnd_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void OkBtn_Click(object sender, RoutedEventArgs e)
        {
            CloseWnd();
        }
        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // The dialog has no title bar of its own to drag by, so a press anywhere on the grid
            // moves the whole window.
            this.DragMove();
        }
    }
}
