using System.Windows;
using System.Windows.Media;

namespace EvlaZo
{
    /// <summary>
    /// A borderless, see-through window owned by a device window; the device window creates one
    /// while it starts, before it shows the key overlay.
    /// </summary>
    public class FullScreenDialog : Window
    {
        public FullScreenDialog(Window owner)
        {
            Owner = owner;
            WindowStyle = WindowStyle.None;
            AllowsTransparency = true;
            Background = Brushes.Transparent;
            ShowInTaskbar = false;
            WindowState = WindowState.Maximized;
        }
    }
}
