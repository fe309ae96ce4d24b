/*
 * Code-behind for a window owned by the main device window. It wires its three bottom-edge thumbs
 * (ResizeBottomLeft, ResizeBottom and ResizeBottomRight) so that dragging them resizes the owner.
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
    /// BottomShadowWindow.xaml 的交互逻辑
    /// </summary>
    public partial class BottomShadowWindow : Window
    {

        public BottomShadowWindow(DevicesMainWindow baseWindow, Dictionary<ResizeDirectionEnum, Cursor> cursors)
        {
            InitializeComponent();
            this.Owner = baseWindow;
            // The controls are not stored anywhere; each thumb's event subscriptions reference its
            // control and keep it alive.
            ShadowWindowsControl topLeftControl = new ShadowWindowsControl(baseWindow, this, ResizeBottomLeft, cursors);
            ShadowWindowsControl topControl = new ShadowWindowsControl(baseWindow, this, ResizeBottom, cursors);
            ShadowWindowsControl topRightControl = new ShadowWindowsControl(baseWindow, this, ResizeBottomRight, cursors);
        }
    }
}
