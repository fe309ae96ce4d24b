/*
 * Lists button display styles by content: plain, icon, text, icon with text, image, or icon
 * background.
 */
using System.Windows;
using System.Windows.Controls;

namespace EvlaZo.PublicComponents
{
    public enum ButtonType
    {
        Normal = 0,
        Icon = 1,
        Text = 2,
        IconText = 3,
        ImageRe = 4,
        IconBackground = 5
    }
}
