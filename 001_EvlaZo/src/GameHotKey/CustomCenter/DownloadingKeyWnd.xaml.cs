/*
 * Plain progress window, centered on its owner, that DownloadKeyToLocalWnd shows while a key
 * download runs and closes when the download ends.
 */
using System.Windows;
using System.Windows.Controls;
using EvlaZo.BaseWindow;

namespace EvlaZo.GameHotKey.CustomCenter
{
    /// <summary>
    /// DownloadingKeyWnd.xaml 的交互逻辑
    /// </summary>
    public partial class DownloadingKeyWnd : SimpleBaseWindow
    {
        public DownloadingKeyWnd(ConnectManagerWindow devWnd) : base(devWnd)
        {
            InitializeComponent();
            this.ShowInTaskbar = false;
            this.Owner = devWnd;
            this.WindowStartupLocation = WindowStartupLocation.CenterOwner;
        }
        public void ShowWnd()
        {
            this.Show();
        }

        public void CloseWnd()
        {
            this.Close();
        }
    }
}
