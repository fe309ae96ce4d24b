/*
 * Code-behind for the device list mode view; it only loads the XAML, leaving all behaviour to
 * markup and bindings.
 */
using System.Windows;
using System.Windows.Controls;
using EvlaZo.Helper;

namespace EvlaZo.View.PopupView.View
{
    /// <summary>
    /// DeviceListModeView.xaml 的交互逻辑
    /// </summary>
    public partial class DeviceListModeView : UserControl
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public DeviceListModeView()
        {
            InitializeComponent();
        }

    }
}
