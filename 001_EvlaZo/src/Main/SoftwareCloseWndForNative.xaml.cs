/*
 * Dialog offering to restart the client, either back to the mirroring client or with the native
 * game framework enabled. It is owned by the device window and placed like the other dialogs:
 * topmost only when the hot-key window is hidden and a device is connected, and centred on the
 * screen or over the owner. Both restart paths set IsRestart, show loading, mark the device window
 * as closing and close it. Closing this dialog only hides it.
 */
using System.Windows;
using System.Windows.Input;
using EvlaZo.BaseWindow;
using EvlaZo.Main.IniConfig;

namespace EvlaZo.Main
{
    /// <summary>
    /// SoftwareCloseWndForNative.xaml 的交互逻辑
    /// </summary>
    public partial class SoftwareCloseWndForNative : SimpleBaseWindow
    {
        DevicesMainWindow mainForm = null;
        public SoftwareCloseWndForNative(DevicesMainWindow mainForm)
            : base(mainForm)
        {
            InitializeComponent();
            ShowInTaskbar = false;

            this.mainForm = mainForm;


            if (mainForm.getGameHotKeyShowWnd() != null && mainForm.getGameHotKeyShowWnd().IsVisible)
            {
                this.Owner = mainForm;
            }
            else
            {
                if (mainForm.IsDeviceConnected())
                {
                    Topmost = true;
                }
                this.Owner = mainForm;
            }


            if (!this.Owner.IsVisible || mainForm.WindowState == WindowState.Minimized)
            {
                WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }
            else
            {
                WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
        }

        public void ShowWnd()
        {
            Show();
        }
        /// <summary>
        /// Hides instead of closing, so the same instance can be shown again through ShowWnd.
        /// </summary>
        public void CloseWnd() { Hide(); }

        public void MoveLocation()
        {
            // Centres on the owner using its current position and size.
            Left = Owner.Left + (Owner.Width - Width) / 2;
            Top = Owner.Top + (Owner.Height - Height) / 2;
        }

        #region 关闭窗口点击事件
        /// <summary>
        ///关闭窗口点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HideWnd_Click(object sender, RoutedEventArgs e)
        {
            CloseWnd();
        }

        /// <summary>
        /// 重启客户端（重启框架 回到手机投屏的客户端下）
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RestartBtn_Click(object sender, RoutedEventArgs e)
        {
            mainForm.IsRestart = true;
            mainForm.DevViewModel.Loading();
            mainForm.IsCloseWnd = true;
            mainForm.Close();
        }


        /// <summary>
        /// 重启客户端（内置游戏加载框架）
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OkBtn_Click(object sender, RoutedEventArgs e)
        {
            // Writes nativeEnable = 1 under CLIENT_SETTINGS in the client settings file before
            // closing, so the value is already written when the restart begins.
            IniConfig.IniConfig.WriteIni("CLIENT_SETTINGS", "nativeEnable", 1, mainForm.ClientSettingPath);
            mainForm.IsRestart = true;
            mainForm.DevViewModel.Loading();
            mainForm.IsCloseWnd = true;
            mainForm.Close();
        }
        #endregion

        /// <summary>
        /// 移动窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }
    }
}
