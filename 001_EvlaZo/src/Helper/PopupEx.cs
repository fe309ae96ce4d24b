using System;
using System.Windows;
using System.Windows.Controls.Primitives;

namespace EvlaZo.Helper
{
    /// <summary>
    /// A Popup that stays on its target: while it is open it follows its window when that window
    /// moves or changes size (a plain Popup stays where it was opened).
    /// </summary>
    public class PopupEx : Popup
    {
        private Window _window;

        protected override void OnOpened(EventArgs e)
        {
            base.OnOpened(e);
            Detach();
            _window = Window.GetWindow(PlacementTarget ?? this);
            if (_window != null)
            {
                _window.LocationChanged += Window_Moved;
                _window.SizeChanged += Window_Moved;
            }
        }

        protected override void OnClosed(EventArgs e)
        {
            Detach();
            base.OnClosed(e);
        }

        private void Detach()
        {
            if (_window == null)
                return;
            _window.LocationChanged -= Window_Moved;
            _window.SizeChanged -= Window_Moved;
            _window = null;
        }

        /// <summary>
        /// A change of offset makes the popup compute its place again.
        /// </summary>
        private void Window_Moved(object sender, EventArgs e)
        {
            var offset = HorizontalOffset;
            HorizontalOffset = offset + 1;
            HorizontalOffset = offset;
        }
    }
}
