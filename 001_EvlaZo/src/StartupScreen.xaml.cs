/*
 * Window whose XAML-defined content is built by InitializeComponent and which the user can move by
 * dragging with the left mouse button.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace EvlaZo
{
    /// <summary>
    /// StartupScreen.xaml 的交互逻辑
    /// </summary>
    public partial class StartupScreen : Window
    {
        public StartupScreen()
        {
            InitializeComponent();
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove needs the left button held down, as it is during a left-button-down event.
            DragMove();
        }
    }
}
