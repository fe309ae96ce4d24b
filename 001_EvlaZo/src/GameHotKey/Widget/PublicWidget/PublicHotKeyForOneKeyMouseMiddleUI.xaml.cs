/*
 * An Image control whose picture comes from its XAML, for the one-key middle mouse style.
 */
using System.Windows.Controls;

namespace EvlaZo.GameHotKey.Widget.PublicWidget;

public partial class PublicHotKeyForOneKeyMouseMiddleUI : Image
{
    public PublicHotKeyForOneKeyMouseMiddleUI()
    {
        InitializeComponent();
    }
}
