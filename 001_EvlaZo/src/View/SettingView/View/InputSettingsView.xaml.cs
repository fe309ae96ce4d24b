/*
 * Code-behind for the input settings panel. The constructor only builds the XAML-defined controls
 * through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using EvlaZo.View.SettingView.Model;

namespace EvlaZo.View.SettingView.View
{
    /// <summary>
    /// InputSettingsView.xaml 的交互逻辑
    /// </summary>
    public partial class InputSettingsView : UserControl
    {
        public InputSettingsView()
        {
            InitializeComponent();

        }
    }
}
