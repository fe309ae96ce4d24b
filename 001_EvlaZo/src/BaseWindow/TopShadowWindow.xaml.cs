/*
 * Code-behind for a window owned by the main device window. It wires its three top-edge thumbs
 * (ResizeTopLeft, ResizeTop and ResizeTopRight) so that dragging them resizes the owner. Each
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
    /// TopShadowWindow.xaml 的交互逻辑
    /// </summary>
    public partial class TopShadowWindow : Window
    {

        public TopShadowWindow(DevicesMainWindow baseWindow, Dictionary<ResizeDirectionEnum, Cursor> cursors)
        {
            InitializeComponent();
            this.Owner = baseWindow;
            // The unused locals are enough, because the thumb events keep each control alive.
            ShadowWindowsControl topLeftControl = new ShadowWindowsControl(baseWindow, this, ResizeTopLeft, cursors);
            ShadowWindowsControl topControl = new ShadowWindowsControl(baseWindow, this, ResizeTop, cursors);
            ShadowWindowsControl topRightControl = new ShadowWindowsControl(baseWindow, this, ResizeTopRight, cursors);
        }
    }
}
