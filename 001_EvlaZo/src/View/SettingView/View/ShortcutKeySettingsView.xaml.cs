using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using EvlaZo.View.SettingView.Model;

namespace EvlaZo.View.SettingView.View
{
    /// <summary>
    /// ShortcutKeySettingsView.xaml 的交互逻辑
    /// </summary>
    public partial class ShortcutKeySettingsView : UserControl
    {
        /// <summary>
        /// Only loads the XAML; this code-behind sets no DataContext.
        /// </summary>
        public ShortcutKeySettingsView()
        {
            InitializeComponent();

        }

        /// <summary>
        /// Hands a key pressed in an action's box, with its KeyEventArgs, to the KeyDown command
        /// the box holds in Tag. Preview, so Alt combinations and F10 (reported as Key.System)
        /// arrive too; the command marks the key handled.
        /// </summary>
        private void KeyBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            ((sender as FrameworkElement)?.Tag as ICommand)?.Execute(e);
        }
    }
}
