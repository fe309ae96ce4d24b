/*
 * Code-behind for the power-saving settings panel. The constructor only builds the XAML-defined
 * controls through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using EvlaZo.View.SettingView.Model;

namespace EvlaZo.View.SettingView.View
{
    /// <summary>
    /// SavePowerSettingsView.xaml 的交互逻辑
    /// </summary>
    public partial class SavePowerSettingsView : UserControl
    {
        public SavePowerSettingsView()
        {
            InitializeComponent();

        }
    }
}
