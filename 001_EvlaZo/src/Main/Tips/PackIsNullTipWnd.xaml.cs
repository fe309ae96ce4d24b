/*
 * A tip window that either OK or the hide control closes. Its owner is the drag dialog when that
 * is visible, otherwise mainForm. It centers on the screen when the owner is hidden or the main
 * window is minimized, and on the owner otherwise. Unlike the other prompts it never sets Topmost.
 * Because it is closed rather than hidden, each showing needs a new instance.
 */
using System.Windows;
using System.Windows.Input;
using EvlaZo.BaseWindow;
using EvlaZo.Common;
using EvlaZo.Helper;

namespace EvlaZo.Main.Tips
{
    /// <summary>
    /// PackIsNullTipWnd.xaml 的交互逻辑
    /// </summary>
    public partial class PackIsNullTipWnd : SimpleBaseWindow
    {
        public PackIsNullTipWnd(DevicesMainWindow mainForm) : base(mainForm)
        {
            this.ShowInTaskbar = false;
            InitializeComponent();

            if (mainForm.getGameHotKeyDragDlg() != null && mainForm.getGameHotKeyDragDlg().IsVisible)
            {
                this.Owner = mainForm.getGameHotKeyDragDlg();
            }
            else if (mainForm.getGameHotKeyShowWnd() != null && mainForm.getGameHotKeyShowWnd().IsVisible)
            {
                this.Owner = mainForm;
            }
            else
            {
                this.Owner = mainForm;
            }

            if (!Owner.IsVisible || mainForm.WindowState == System.Windows.WindowState.Minimized)
                this.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            else
                this.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
        }

        public void ShowWnd()
        {
            Show();
        }

        public void CloseWnd()
        {
            Close();
        }

        private void OkBtn_Click(object sender, RoutedEventArgs e)
        {
            CloseWnd();
        }

        private void HideWnd_Click(object sender, RoutedEventArgs e)
        {
            CloseWnd();
        }

        #region 窗体拖动
        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }


        #endregion
    }
}
