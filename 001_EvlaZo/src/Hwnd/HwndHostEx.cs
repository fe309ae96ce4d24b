/*
 * Hosts a native Win32 child window inside WPF. When WPF asks the host to build its window,
 * BuildWindowCore creates a child of the "static" window class under the parent handle WPF
 * supplies, stores the new handle in the Handle dependency property and returns it wrapped with
 * this host. DestroyWindowCore later destroys whatever handle WPF passes back. Handle stays
 * IntPtr.Zero until the window has been built.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Markup;

namespace EvlaZo.Hwnd
{
    [ContentProperty("Child")]
    public class HwndHostEx: HwndHost
    {
        /// <summary>
        /// Starts as IntPtr.Zero and is written only by BuildWindowCore, so a binding on Handle
        /// sees the native handle once it exists.
        /// </summary>
        public static readonly DependencyProperty HandleProperty = DependencyProperty.Register("Handle", typeof(IntPtr),
     typeof(HwndHostEx), new PropertyMetadata(IntPtr.Zero));

        private const int WS_CHILD = 0x40000000;
        private const int WS_VISIBLE = 0x10000000;
        private const int LBS_NOTIFY = 0x00000001;
        private const int CLIPCHILDREN = 0x02000000;
        private const int CLIPSIBLINGS = 0x04000000;

        [DllImport("user32.dll", EntryPoint = "CreateWindowEx")]
        internal static extern IntPtr CreateWindowEx(
            Int32 exStyle,
            String className,
            String windowName,
            Int32 style,
            Int32 x,
            Int32 y,
            Int32 width,
            Int32 height,
            IntPtr hwndParent,
            IntPtr hMenu,
            IntPtr hInstance,
            [MarshalAs(UnmanagedType.AsAny)] Object pvParam);

        [DllImport("user32.dll")]
        private static extern bool DestroyWindow(IntPtr hwnd);
        public IntPtr Handle
        {
            get { return (IntPtr)GetValue(HandleProperty); }
            set { SetValue(HandleProperty, value); }
        }

        protected override HandleRef BuildWindowCore(HandleRef hwndParent)
        {
            // Width and Height are cast to int, so a Width of 300.7 yields a 300-pixel-wide window
            // placed at 0,0 inside the parent.
            Handle = CreateWindowEx(0, "static", "", (int)(WS_CHILD | WS_VISIBLE | CLIPSIBLINGS | LBS_NOTIFY), 0, 0, (int)this.Width, (int)this.Height, hwndParent.Handle, IntPtr.Zero, IntPtr.Zero, 0);

            return new HandleRef(this, Handle);
        }

        protected override void DestroyWindowCore(HandleRef hwnd)
        {
            DestroyWindow(hwnd.Handle);
        }
    }
}
