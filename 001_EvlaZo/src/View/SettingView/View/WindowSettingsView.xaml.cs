using System.Windows;
using System.Windows.Controls;
using EvlaZo.View.SettingView.Model;

namespace EvlaZo.View.SettingView.View
{
    /// <summary>
    /// WindowSettingsView.xaml 的交互逻辑
    /// </summary>
    public partial class WindowSettingsView : UserControl
    {
        /// <summary>
        /// Only loads the XAML; no DataContext is set here.
        /// </summary>
        public WindowSettingsView()
        {
            InitializeComponent();

        }

        /// <summary>
        /// A ComboBox has no command of its own: a chosen direction (already written to
        /// DirectionCombboxItem by the binding) is saved as the arrange dock through the view model.
        /// </summary>
        private void Direction_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
            {
                (DataContext as WindowSettingsViewModel)?.DirectionModeCommand.Execute(null);
            }
        }
    }
}
