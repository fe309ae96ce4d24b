/*
 * Code-behind for a wake-up button; when clicked while the main window reports a connected device,
 * it sends a key event through the main window's connection manager.
 */
using System.Windows;
using System.Windows.Controls;

namespace EvlaZo.View.PopupView.View
{
    /// <summary>
    /// WakeUpBtnView.xaml 的交互逻辑
    /// </summary>
    public partial class WakeUpBtnView : UserControl
    {
        private DevicesMainWindow _devicesMain = null;

        /// <summary>
        /// 构造函数
        /// </summary>
        public WakeUpBtnView(DevicesMainWindow devicesMain)
        {
            InitializeComponent();

            _devicesMain = devicesMain;
        }

        /// <summary>
        /// 唤醒动作
        /// </summary>
        void WakeUp_Click(object sender, RoutedEventArgs e)
        {
            // Nothing is sent when no device is connected.
            if (_devicesMain.IsDeviceConnected())
            {
                _devicesMain.ConnectControlManager.SendKeyEvents(65443, 3);
            }
        }
    }
}
