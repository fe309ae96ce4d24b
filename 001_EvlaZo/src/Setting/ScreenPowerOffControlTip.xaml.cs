/*
 * A tip window centred over the settings window that opens only while the "already acknowledged"
 * flag for its device serial is unset. Closing it through either button hides it and stores that
 * flag as true for the same serial, so later ShowWnd calls for that device do nothing. Pressing
 * the mouse on the grid drags the window.
 */
using System.Windows.Input;
using EvlaZo.Common;

namespace EvlaZo.Setting
{
    /// <summary>
    /// ScreenPowerOffControlTip.xaml 的交互逻辑
    /// </summary>
    public partial class ScreenPowerOffControlTip : EvlaZo.BaseWindow.SimpleBaseWindow
    {
        private string serial;

        public ScreenPowerOffControlTip(SoftwareSetting mainWnd, string serial) : base(mainWnd)
        {
            this.serial = serial;
            ShowInTaskbar = false;
            this.InitializeComponent();
            this.Owner = mainWnd;
            this.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
        }

        public void ShowWnd()
        {
            if (!EvlaZo.Common.GlobalSettingValue.getInstance().getCheckedBreathScreenPopState(serial))
            {
                Show();
            }
        }

        public void CloseWnd()
        {
            Hide();
            // Storing true is what suppresses every later ShowWnd for this serial; the window is
            // hidden rather than closed.
            GlobalSettingValue.getInstance().saveCheckedBreathScreenPopState(true, serial);
        }

        private void OkBtn_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            CloseWnd();
        }

        private void HideWnd_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            CloseWnd();
        }

        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }
    }
}
