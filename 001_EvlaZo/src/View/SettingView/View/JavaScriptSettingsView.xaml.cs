/*
 * Code-behind for the JavaScript settings panel. The constructor only builds the XAML-defined
 * controls through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using EvlaZo.View.SettingView.Model;

namespace EvlaZo.View.SettingView.View
{
    /// <summary>
    /// JavaScriptSettingsView.xaml 的交互逻辑
    /// </summary>
    public partial class JavaScriptSettingsView : UserControl
    {
        public JavaScriptSettingsView()
        {
            InitializeComponent();

        }
    }
}
