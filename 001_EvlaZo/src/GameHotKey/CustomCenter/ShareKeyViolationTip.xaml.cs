/*
 * Plain owned tip for a share-key violation. It is centred on the ShareKeyWnd that creates it,
 * kept out of the taskbar and draggable by its grid, and either its close button or its OK button
 * closes it. It keeps no state and does nothing beyond closing.
 */
using HandyControl.Controls;
using System.Windows;
using System.Windows.Input;
using EvlaZo.BaseWindow;
using EvlaZo.GameHotKey;
using EvlaZo.ViewModel.Public;

namespace EvlaZo.GameHotKey.CustomCenter
{
    /// <summary>
    /// ShareKeyViolationTip.xaml 的交互逻辑
    /// </summary>
    public partial class ShareKeyViolationTip : SimpleBaseWindow
    {
        public ShareKeyViolationTip(ShareKeyWnd parentWnd) : base(parentWnd)
        {
            InitializeComponent();

            this.ShowInTaskbar = false;
            this.Owner = parentWnd;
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

        private void HideWnd_Click(object sender, RoutedEventArgs e)
        {
            this.CloseWnd();
        }

        private void ShareKeyViolationTip_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void OkBtn_Click(object sender, RoutedEventArgs e)
        {
            this.CloseWnd();
        }

        /// <summary>
        /// DragMove moves the window while the mouse button stays pressed on the grid.
        /// </summary>
        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }
    }
}
