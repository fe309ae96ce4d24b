using System;
using System.Windows;
using System.Windows.Interop;
using EvlaZo.Common;

namespace EvlaZo.BaseWindow.BehaviorControl
{
    /// <summary>
    /// Takes the system menu (the Alt+Space / title-bar icon menu) off a window.
    /// </summary>
    public static class SystemMenuManager
    {
        private const int WS_SYSMENU = 0x00080000;

        /// <summary>
        /// Clears WS_SYSMENU from the window's style as soon as its handle exists.
        /// </summary>
        public static void RemoveWindowSystemMenu(Window window)
        {
            if (window == null)
                return;
            window.SourceInitialized += (s, e) =>
            {
                IntPtr handle = new WindowInteropHelper(window).Handle;
                int style = Win32Api.GetWindowLong(handle, Win32Api.GWL.STYLE);
                Win32Api.SetWindowLong(handle, Win32Api.GWL.STYLE, style & ~WS_SYSMENU);
            };
        }
    }
}
