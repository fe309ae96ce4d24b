/*
 * Code-behind for a window owned by the main device window. It wires its three left-edge thumbs
 * (ResizeTopLeft, ResizeLeft and ResizeBottomLeft) so that dragging them resizes the owner. Each
 * thumb gets its own ShadowWindowsControl, which handles that thumb's drag events.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using EvlaZo.BaseWindow.ShadowDragControl;

namespace EvlaZo.BaseWindow
{
    /// <summary>
    /// LeftShadowWindow.xaml 的交互逻辑
    /// </summary>
    public partial class LeftShadowWindow : Window
    {
        public LeftShadowWindow(DevicesMainWindow baseWindow, Dictionary<ResizeDirectionEnum, Cursor> cursors)
        {
            InitializeComponent();
            // Setting Owner keeps this window above the main window and minimizes it together with
            // the main window.
            this.Owner = baseWindow;
            ShadowWindowsControl topLeftControl = new ShadowWindowsControl(baseWindow, this, ResizeTopLeft, cursors);
            ShadowWindowsControl topControl = new ShadowWindowsControl(baseWindow, this, ResizeLeft, cursors);
            ShadowWindowsControl topRightControl = new ShadowWindowsControl(baseWindow, this, ResizeBottomLeft, cursors);
        }
    }
}
