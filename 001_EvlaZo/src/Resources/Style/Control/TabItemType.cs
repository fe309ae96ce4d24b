/*
 * Lists two tab item looks: a line style, and a line-and-icon style.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using Color = System.Drawing.Color;

namespace EvlaZo.Resources.Style.Control
{
    public enum TabItemType
    {
        lineStyle,
        lineAndIconStyle
    }
}
