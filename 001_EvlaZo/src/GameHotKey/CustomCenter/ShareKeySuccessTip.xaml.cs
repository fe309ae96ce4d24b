/*
 * Owned tip confirming that a key was shared, shown only while the user has not chosen never to
 * see it again. Its checkbox saves that choice to MobileSettingValue on every change. Its view
 * button closes the hot-key drag dialog and opens the user's shares in the game center.
 */
using HandyControl.Controls;
using System.Windows;
using System.Windows.Input;
using EvlaZo.AppCenter;
using EvlaZo.BaseWindow;
using EvlaZo.GameHotKey;
using EvlaZo.ViewModel.Public;

namespace EvlaZo.GameHotKey.CustomCenter
{
    /// <summary>
    /// ShareKeySuccessTip.xaml 的交互逻辑
    /// </summary>
    public partial class ShareKeySuccessTip : SimpleBaseWindow
    {
        private GameHotKeyDragDlg dragDlg = null;
        public ShareKeySuccessTip(GameHotKeyDragDlg parentWnd) : base(parentWnd)
        {
            InitializeComponent();

            this.dragDlg = parentWnd;
            this.ShowInTaskbar = false;
            this.Owner = parentWnd;
            this.WindowStartupLocation = WindowStartupLocation.CenterOwner;
        }

        public void ShowWnd()
        {
            // A true value means the user ticked never-notify, so the window is not shown and
            // nothing else happens.
            bool flag = this.dragDlg.getMainForm().MobileSettingValue.getTipForShareKeySuccess();
            if (!flag)
            {
                this.Show();
            }
        }

        public void CloseWnd()
        {
            this.Close();
        }

        /// <summary>
        /// Checking saves true and unchecking saves false, so the last state before closing decides
        /// what later calls to ShowWnd do.
        /// </summary>
        private void NeverNotify_Checked(object sender, RoutedEventArgs e)
        {
            this.doShareKeySuccessTipMethod(true);
        }

        private void NeverNotify_Unchecked(object sender, RoutedEventArgs e)
        {
            this.doShareKeySuccessTipMethod(false);
        }

        private void doShareKeySuccessTipMethod(bool flag)
        {
            this.dragDlg.getMainForm().MobileSettingValue.saveTipForShareKeySuccess(flag);
        }

        private void HideWnd_Click(object sender, RoutedEventArgs e)
        {
            this.CloseWnd();
        }

        private void ShareKeySuccessTip_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void ViewBtn_Click(object sender, RoutedEventArgs e)
        {
            // The tip closes first. NeedForceClose is set before toolForClose runs, and
            // CallJsByMyShare comes after openGameCenter.
            this.CloseWnd();
            this.dragDlg.NeedForceClose = true;
            this.dragDlg.getMainForm().getGameHotKeyDragDlg().toolForClose();
            this.dragDlg.getMainForm().openGameCenter(false);
            AppCenterWebBrowser.Instance.CallJsByMyShare();
        }

        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }
    }
}
