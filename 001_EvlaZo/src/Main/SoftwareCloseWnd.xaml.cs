/*
 * Confirmation window for quitting or restarting from the main devices window. The constructor
 * chooses the owner and the start position. One button only closes this window. Restart and
 * confirm start the main window's loading state, set IsCloseWnd and close the main window.
 */
using System.Windows;
using System.Windows.Input;
using EvlaZo.BaseWindow;
using EvlaZo.Common;
using EvlaZo.ViewModel;

namespace EvlaZo.Main {
    /// <summary>
    /// SoftwareCloseWnd.xaml 的交互逻辑
    /// </summary>
    public partial class SoftwareCloseWnd : SimpleBaseWindow {

        private DevicesMainWindow mainForm = null;

        public SoftwareCloseWnd(DevicesMainWindow mainForm) : base(mainForm) {

            InitializeComponent();

            this.ShowInTaskbar = false;
            this.mainForm = mainForm;

            // Topmost is set only when no hot-key window is visible and a device is connected.
            if (mainForm.getGameHotKeyShowWnd() != null && mainForm.getGameHotKeyShowWnd().IsVisible) {
                 this.Owner = mainForm;
            } else {
                if (mainForm.IsDeviceConnected()) {
                    this.Topmost = true;
                }
                this.Owner = mainForm;
            }

            // A hidden or minimized owner has no area to centre on, so the dialog centres on the
            // screen instead.
            if (!this.Owner.IsVisible || mainForm.WindowState == WindowState.Minimized) {
                this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }
            else {
                this.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }

        }

        /// <summary>
        /// 显示窗口
        /// </summary>
        public void ShowWnd() {
            this.Show();
        }


        /// <summary>
        /// 关闭窗口
        /// </summary>
        public void CloseWnd() {
            this.Close();
        }

        /// <summary>
        /// Centres the dialog on its owner. For example, an owner at Left 0 and Width 800 with a
        /// 400-wide dialog gives Left 200; Top works the same way with heights.
        /// </summary>
        public void MoveLocation() {
            this.Left = this.Owner.Left + (this.Owner.Width - this.Width) / 2;
            this.Top = this.Owner.Top + (this.Owner.Height - this.Height) / 2;
        }

        private void HideWnd_Click(object sender, RoutedEventArgs e)
        {
            CloseWnd();
        }

        /// <summary>
        /// 重启
        /// </summary>
        private void RestartBtn_Click(object sender, RoutedEventArgs e)
        {
            // Restart differs from confirm only by setting IsRestart, and it does not close this
            // dialog first.
            mainForm.IsRestart = true;
            mainForm.DevViewModel.Loading();

            mainForm.IsCloseWnd = true;
            mainForm.Close();
        }

        /// <summary>
        /// 确认退出
        /// </summary>
        private void OkBtn_Click(object sender, RoutedEventArgs e)
        {
            CloseWnd();
            mainForm.DevViewModel.Loading();

            mainForm.IsCloseWnd = true;
            mainForm.Close();
        }
        
        private void Grid_MouseDown(object sender, MouseButtonEventArgs e){
            this.DragMove();
        }
    }
}
