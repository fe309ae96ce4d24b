using System.Drawing;
using System.Windows;
using System.Windows.Media;
using Screen = System.Windows.Forms.Screen;

namespace EvlaZo.Windows
{
    /// <summary>
    /// Screen areas for placing windows when more than one monitor is attached.
    /// </summary>
    public static class WindowUtils
    {
        /// <summary>
        /// Sets rect to the screen the window stands on (the screen of rect itself when there is no
        /// window), its working area when isWorkingArea is set, in the window's units (pixels
        /// divided by dpi), so Left/Top/Width/Height can be placed inside it.
        /// </summary>
        public static void CheckWindowLocationByAllScreens(Window wnd, ref Rectangle rect, bool isWorkingArea, DpiScale dpi)
        {
            Screen screen;
            if (wnd != null)
            {
                var centerX = (wnd.Left + wnd.ActualWidth / 2) * dpi.DpiScaleX;
                var centerY = (wnd.Top + wnd.ActualHeight / 2) * dpi.DpiScaleY;
                screen = Screen.FromPoint(new System.Drawing.Point((int)centerX, (int)centerY));
            }
            else
            {
                screen = Screen.FromRectangle(rect);
            }
            rect = ToUnits(isWorkingArea ? screen.WorkingArea : screen.Bounds, dpi);
        }

        /// <summary>
        /// Sets rect to the area that all screens together cover (the virtual screen), in pixels.
        /// </summary>
        public static void GetAllScreensRect(ref Rectangle rect)
        {
            var all = Rectangle.Empty;
            foreach (var screen in Screen.AllScreens)
            {
                all = all.IsEmpty ? screen.Bounds : Rectangle.Union(all, screen.Bounds);
            }
            if (!all.IsEmpty)
                rect = all;
        }

        /// <summary>
        /// Pixels to device-independent units: a 1920x1080 area at 150% gives 1280x720.
        /// </summary>
        private static Rectangle ToUnits(Rectangle pixels, DpiScale dpi)
        {
            var sx = dpi.DpiScaleX > 0 ? dpi.DpiScaleX : 1;
            var sy = dpi.DpiScaleY > 0 ? dpi.DpiScaleY : 1;
            return new Rectangle((int)(pixels.X / sx), (int)(pixels.Y / sy), (int)(pixels.Width / sx), (int)(pixels.Height / sy));
        }
    }
}
