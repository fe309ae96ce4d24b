/*
 * A tip window opened from the settings window: the constructor hides it from the taskbar and
 * attaches it to its owner, and both buttons go through CloseWnd, which only hides the window, so
 * the same instance can be shown again with ShowWnd.
 */
using HandyControl.Controls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;

namespace EvlaZo.Setting
{
    /// <summary>
    /// ADBSwitchTip.xaml 的交互逻辑
    /// </summary>
    public partial class ADBSwitchTip : EvlaZo.BaseWindow.SimpleBaseWindow
    {
        private string serial;
        public ADBSwitchTip(SoftwareSetting settingForm, string serial) : base(settingForm)
        {
            this.serial = serial;
            ShowInTaskbar = false;
            InitializeComponent();
            // The owner is given as a native window handle rather than a WPF Window, and it is set
            // before the window is first shown, which CenterOwner needs in order to centre the
            // window over the settings window.
            new WindowInteropHelper(this).Owner = settingForm.SettingHwnd;
            this.WindowStartupLocation = WindowStartupLocation.CenterOwner;
        }

        public void ShowWnd()
        {
            this.Show();
        }

        public void CloseWnd()
        {
            this.Hide();
        }

        private void OkBtn_Click(object sender, RoutedEventArgs e)
        {
            this.CloseWnd();
        }

        private void HideWnd_Click(object sender, RoutedEventArgs e)
        {
            this.CloseWnd();
        }

        #region 基本功能
        private void ADBSwitchTip_Loaded(object sender, RoutedEventArgs e)
        {

        }

        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }
        #endregion

    }
}
