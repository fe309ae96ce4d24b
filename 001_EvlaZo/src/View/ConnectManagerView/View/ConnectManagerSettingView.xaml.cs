/*
 * Code-behind for the connection-manager settings view. Its constructor only loads the
 * XAML-defined content, and the class holds no other logic.
 */
using EvlaZo.Common;
using EvlaZo.Pages.ConncetPages;
using EvlaZo.Windows;
using System.Windows;
using EvlaZo.Helper;
using System.Windows.Input;
using System.Windows.Controls;
using EvlaZo.ViewModel;
using Cursors = System.Windows.Input.Cursors;
using Constants = EvlaZo.Common.Constants;
using HandyControl.Controls;
using EvlaZo.AppCenter;
using EvlaZo.View.SettingView;
using Newtonsoft.Json;

namespace EvlaZo.View.ConnectManagerView.View
{
    /// <summary>
    /// ConnectManagerSettingView.xaml 的交互逻辑
    /// </summary>
    public partial class ConnectManagerSettingView : UserControl
    {
        public ConnectManagerSettingView()
        {
            // Must run before any named XAML element of this view is used.
            InitializeComponent();

        }
    }
}
