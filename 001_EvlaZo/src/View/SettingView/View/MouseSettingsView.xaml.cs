/*
 * Code-behind for the mouse settings panel. The constructor only builds the XAML-defined controls
 * through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using EvlaZo.View.SettingView.Model;

namespace EvlaZo.View.SettingView.View
{
    /// <summary>
    /// MouseSettingsView.xaml 的交互逻辑
    /// </summary>
    public partial class MouseSettingsView : UserControl
    {
        public MouseSettingsView()
        {
            InitializeComponent();

        }
    }
}
