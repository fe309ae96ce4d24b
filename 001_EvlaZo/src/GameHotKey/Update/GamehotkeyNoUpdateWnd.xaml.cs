/*
 * Notice that no hotkey update is available. It is hidden rather than closed, so the same instance
 * can be shown again. The constructor makes the drag dialog the owner when it exists and is
 * visible; otherwise the main form is the owner.
 */
using System.Windows;
using System.Windows.Controls;
using EvlaZo.BaseWindow;
using EvlaZo.Common;
using EvlaZo.Helper;
using EvlaZo.ViewModel.Public;

namespace EvlaZo.GameHotKey.Update
{
    /// <summary>
    /// GamehotkeyNoUpdateWnd.xaml 的交互逻辑
    /// </summary>
    public partial class GamehotkeyNoUpdateWnd : SimpleBaseWindow
    {
        private DevicesMainWindow mainForm = null;
        public GamehotkeyNoUpdateWnd(DevicesMainWindow mainForm) : base(mainForm)
        {
            this.mainForm = mainForm;
            InitializeComponent();
            this.ShowInTaskbar = false;
            if (mainForm.getGameHotKeyDragDlg() != null && mainForm.getGameHotKeyDragDlg().IsVisible)
            {
                this.Owner = mainForm.getGameHotKeyDragDlg();
            }
            else if (mainForm.getGameHotKeyShowWnd() != null)
            {
                this.Owner = mainForm;
            }
            else
            {
                this.Owner = mainForm;
            }
            // Centering falls back to the screen when the owner is hidden or the main form is
            // minimized; the main form's state is checked even when the drag dialog is the owner.
            if (!this.Owner.IsVisible || mainForm.WindowState == WindowState.Minimized)
            {
                this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }
            else
            {
                this.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
        }

        /// <summary>
        /// 显示方法
        /// </summary>
        public void ShowWnd()
        {
            this.Show();
            // Focus goes back to the main form right after the notice appears.
            this.mainForm.Focus();
        }

        /// <summary>
        /// 隐藏方法
        /// </summary>
        public void HideWnd()
        {
            this.Hide();
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            // Both the close button and the hide button only hide the window, so the instance and
            // its state remain for the next ShowWnd.
            HideWnd();
        }

        private void HideWnd_Click(object sender, RoutedEventArgs e)
        {
            HideWnd();
        }
    }

}
