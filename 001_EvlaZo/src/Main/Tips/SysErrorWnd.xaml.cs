/*
 * Shows a caller-supplied error message in a small window owned by the devices main window, or by
 * the hotkey drag dialog when that dialog is visible. The title can be changed afterwards, and the
 * OK and close buttons both close the window.
 */
using System.Windows;
using System.Windows.Input;
using EvlaZo.BaseWindow;

namespace EvlaZo.Main.Tips
{
    /// <summary>
    /// SysErrorWnd.xaml 的交互逻辑
    /// </summary>
    public partial class SysErrorWnd : SimpleBaseWindow
    {
        /// <summary>
        /// msg is placed in ShowText before the owner is chosen. When the drag dialog is not
        /// visible, both remaining branches make mainForm the owner.
        /// </summary>
        public SysErrorWnd(DevicesMainWindow mainForm, string msg) : base(mainForm)
        {
            this.ShowInTaskbar = false;
            InitializeComponent();
            ShowText.Text = msg;

            //设置弹出窗口的父窗口
            if (mainForm.getGameHotKeyDragDlg() != null && mainForm.getGameHotKeyDragDlg().IsVisible == true)
            {
                this.Owner = mainForm.getGameHotKeyDragDlg();
            }
            else if (mainForm.getGameHotKeyShowWnd() != null && mainForm.getGameHotKeyShowWnd().IsVisible == true)
            {
                this.Owner = mainForm;
            }
            else
            {
                this.Owner = mainForm;
            }
            // Every branch above sets Owner, so this check always has an owner to test.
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
        /// Can be called after construction to replace the title text.
        /// </summary>
        public void UpdateTitle(string text)
        {
            this.titleLabel.Text = text;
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

        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }
    }
}
