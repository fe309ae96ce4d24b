/*
 * Dialog offering to close or soft-restart the running device windows. It is owned by the device
 * window and placed like the other settings dialogs: topmost only when the hot-key window is
 * hidden and a device is connected, and centred on the screen or over the owner. Soft restart
 * walks a snapshot of the device cache and closes each device window on the UI thread, marking one
 * of them to restart. Close and OK put the device window into its loading state, flag it as
 * closing, and close it.
 */
using System;
using System.Collections;
using System.Windows;
using System.Windows.Input;
using EvlaZo.BaseWindow;

namespace EvlaZo.Main
{
    /// <summary>
    /// SoftwareCloseCurrentWnd.xaml 的交互逻辑
    /// </summary>
    public partial class SoftwareCloseCurrentWnd : SimpleBaseWindow
    {
        DevicesMainWindow mainForm = null;
        public SoftwareCloseCurrentWnd(DevicesMainWindow mainForm)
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
        /// Closes rather than hides, so a closed instance can't be shown again.
        /// </summary>
        public void CloseWnd() { Close(); }

        public void MoveLocation()
        {
            // Example: owner Left 100, Width 800, dialog Width 400 gives Left = 100 + (800 - 400)
            // / 2 = 300.
            Left = Owner.Left + (Owner.Width - Width) / 2;
            Top = Owner.Top + (Owner.Height - Height) / 2;
        }

        #region 关闭窗口点击事件
        /// <summary>
        /// 关闭窗口点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HideWnd_Click(object sender, RoutedEventArgs e)
        {
            CloseWnd();
        }

        /// <summary>
        /// 软重启当前多个客户端（不是重启框架）
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SoftRestartBtn_Click(object sender, RoutedEventArgs e)
        {
            if (mainForm.ConnectMain != null && mainForm.ConnectMain.devicesManager.DeviceCache != null)
            {
                if (mainForm.ConnectMain.devicesManager.DeviceCache.Count > 0)
                {
                    // Only keys that are DevicesMainWindow instances are acted on; other key types
                    // are skipped.
                    ArrayList arrayList = new ArrayList(mainForm.ConnectMain.devicesManager.DeviceCache.Keys);//克隆一份数据，避免直接操作DeviceCache在Dispatcher循环过程中修改数值
                    for (int i = 0; i < arrayList.Count; i++)
                    {
                        object device = arrayList[i];
                        // Invoke runs synchronously, so the lambda sees the loop's current i
                        // before it advances.
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            if (device is DevicesMainWindow ws)
                            {
                                ws.HideAllPopWnds();
                                ws.Hide();

                                // Only the window whose index equals the cache's count minus one
                                // at that moment is flagged to restart. Example: with three
                                // entries still cached, index 2 gets IsRestart.
                                if (i == mainForm.ConnectMain.devicesManager.DeviceCache.Count - 1)
                                {
                                    ws.IsRestart = true;
                                }
                                ws.DevViewModel.Loading();
                                // The closing flag is set before Close, so it is already in place
                                // when the window's closing logic runs.
                                ws.IsCloseWnd = true; 
                                ws.Close();
                            }
                        }));
                    }
                }
            }
        }

        private void SoftCloseBtn_Click(object sender, RoutedEventArgs e)
        {
            mainForm.DevViewModel.Loading();
            mainForm.IsCloseWnd = true;
            mainForm.Close();
        }
        /// <summary>
        /// 确认按钮点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OkBtn_Click(object sender, RoutedEventArgs e)
        {
            // Closes this dialog first, then the device window, in the same order as soft close.
            CloseWnd();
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
