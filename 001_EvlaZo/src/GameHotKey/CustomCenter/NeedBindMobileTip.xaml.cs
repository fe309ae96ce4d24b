/*
 * Small owned tip window telling the user that a mobile binding is needed, with a button that
 * closes the hot-key drag dialog and opens the game center at its mobile-binding page. It keeps
 * the GameHotKeyDragDlg it was given, either directly or through a ShareKeyWnd, because the bind
 * action reaches the main form through that dialog.
 */
using HandyControl.Controls;
using System.Windows;
using System.Windows.Input;
using EvlaZo.AppCenter;
using EvlaZo.BaseWindow;
using EvlaZo.GameHotKey;
using EvlaZo.Helper;
using EvlaZo.ViewModel.Public;

namespace EvlaZo.GameHotKey.CustomCenter
{
    /// <summary>
    /// NeedBindMobileTip.xaml 的交互逻辑
    /// </summary>
    public partial class NeedBindMobileTip : SimpleBaseWindow
    {
        private GameHotKeyDragDlg dragDlg = null;
        public NeedBindMobileTip(GameHotKeyDragDlg parentWnd) : base(parentWnd)
        {
            InitializeComponent();

            this.dragDlg = parentWnd;
            this.ShowInTaskbar = false;
            this.Owner = parentWnd;
            this.WindowStartupLocation = WindowStartupLocation.CenterOwner;
        }

        public NeedBindMobileTip(ShareKeyWnd parentWnd) : base(parentWnd)
        {
            InitializeComponent();

            // The tip is owned by and centred on the ShareKeyWnd, but the bind action still goes
            // through that window's drag dialog.
            this.dragDlg = parentWnd.DragDlg;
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

        private void NeedBindMobileTip_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void BindBtn_Click(object sender, RoutedEventArgs e)
        {
            // The steps run in this order: the tip closes, NeedForceClose is set before
            // toolForClose runs, and the game center is opened before the web browser receives the
            // mobile-binding JavaScript call.
            this.CloseWnd();
            this.dragDlg.NeedForceClose = true;
            this.dragDlg.getMainForm().getGameHotKeyDragDlg().toolForClose();
            this.dragDlg.getMainForm().openGameCenter(false);
            AppCenterWebBrowser.Instance.CallJsByMobileBind();
        }

        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }
    }
}
