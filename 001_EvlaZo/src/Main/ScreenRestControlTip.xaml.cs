/*
 * Shows a screen notice for the device identified by a serial. ShowWnd first asks the global
 * settings whether the pop-up state is already saved for that serial, and shows nothing if it is.
 * Otherwise it shows the window, positions it over the hot-key window and refocuses the main
 * window. Closing through CloseWnd saves the state for that serial, so the notice does not show
 * for it again.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using EvlaZo.BaseWindow;
using EvlaZo.Common;
using EvlaZo.ViewModel;

namespace EvlaZo.Main {
    /// <summary>
    /// ScreenRestControlTip.xaml 的交互逻辑
    /// </summary>
    public partial class ScreenRestControlTip : SimpleBaseWindow {
        
        /// <summary>
        /// The key under which the pop-up state is read and saved.
        /// </summary>
        private string serial;
        DevicesMainWindow mainWnd = null;

        public ScreenRestControlTip(DevicesMainWindow mainWnd,string serial) : base(mainWnd) {

            this.mainWnd = mainWnd;
            this.serial = serial;

            InitializeComponent();

            if (mainWnd.getGameHotKeyShowWnd() != null && mainWnd.getGameHotKeyShowWnd().IsVisible) {
                Owner = mainWnd;
            }
            else {
                Owner = mainWnd;
            }
        }

        /// <summary>
        /// 显示窗口
        /// </summary>
        public void ShowWnd() {
            if (GlobalSettingValue.getInstance().getCheckedBreathScreenPopState(this.serial))
            {

            }
            else {
                Show();
                moveDialog();
                mainWnd.Focus();
            }
        }


        /// <summary>
        /// 关闭窗口
        /// </summary>
        public void CloseWnd() {
            // Every close through CloseWnd saves true, so pressing the close button alone is
            // enough to stop the notice for this serial from then on.
            Close();
            //选中不在提醒
            GlobalSettingValue.getInstance().saveCheckedBreathScreenPopState(true, this.serial);
        }

        public void moveDialog() {
            if (mainWnd != null && mainWnd.getGameHotKeyShowWnd() != null) {
                this.Left = mainWnd.getGameHotKeyShowWnd().Left + (mainWnd.getGameHotKeyShowWnd().Width - this.Width) / 2;
                this.Top = mainWnd.getGameHotKeyShowWnd().Top + 10;
            }
        }

        private void _Close_Btn_Click(object sender, RoutedEventArgs e)
        {
            CloseWnd();
        }

        private void Grid_MouseDown(object sender, MouseButtonEventArgs e){
            this.DragMove();
        }
    }
}
