/*
 * A small draggable window that keeps the main devices window below it: whenever it moves, the
 * main window is centered horizontally under it with a 10-unit gap.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Button = System.Windows.Controls.Button;

namespace EvlaZo
{
    /// <summary>
    /// HideTopRightBarControlWindow.xaml 的交互逻辑
    /// </summary>
    public partial class HideTopRightBarControlWindow : Window
    {
        private DevicesMainWindow _mainWindow = null;
        /// <summary>
        /// While false, moving this window does not reposition the main window.
        /// </summary>
        private bool _changeLocationFlag = true;

        public HideTopRightBarControlWindow(DevicesMainWindow window)
        {
            InitializeComponent();
            _mainWindow = window;
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Dragging moves the window, which raises LocationChanged and repositions the main
            // window.
            DragMove();
        }

        private void Window_LocationChanged(object sender, EventArgs e)
        {
            if (_mainWindow != null && _changeLocationFlag)
            {
                // Example: Left 100, Width 200, Top 50, Height 40 gives center 200 and top 100, so
                // a 400-wide main window lands at Left 0, Top 100.
                double left = Left + Width / 2;
                double top = Top + Height + 10;
                _mainWindow.Left = left - _mainWindow.Width / 2;
                _mainWindow.Top = top;
            }
        }

        public void MainWindowChangeLocation()
        {
            if (_mainWindow != null)
            {
                _changeLocationFlag = false;
                _changeLocationFlag = true;
            }
        }
    }
}
