/*
 * Code-behind for a window owned by the main device window. It wires its three right-edge thumbs
 * (ResizeTopRight, ResizeRight and ResizeBottomRight) so that dragging them resizes the owner.
 * Each thumb gets its own ShadowWindowsControl, which handles that thumb's drag events.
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
    /// RightShadowWindow.xaml 的交互逻辑
    /// </summary>
    public partial class RightShadowWindow : Window
    {
        public RightShadowWindow(DevicesMainWindow baseWindow, Dictionary<ResizeDirectionEnum, Cursor> cursors)
        {
            InitializeComponent();
            this.Owner = baseWindow;
            // Each thumb's name decides the resize direction its control applies, so these names
            // must stay in step with ResizeDirectionEnum.
            ShadowWindowsControl topLeftControl = new ShadowWindowsControl(baseWindow, this, ResizeTopRight, cursors);
            ShadowWindowsControl topControl = new ShadowWindowsControl(baseWindow,this, ResizeRight, cursors);
            ShadowWindowsControl topRightControl = new ShadowWindowsControl(baseWindow, this, ResizeBottomRight, cursors);
        }
    }
}
