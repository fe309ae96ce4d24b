#pragma warning disable

namespace Windows.Win32
{
    /// <summary>
    /// Owns a WINUSB_INTERFACE_HANDLE and frees it with WinUsb_Free when released. Zero and -1 are
    /// both treated as no handle, so a failed WinUsb_Initialize wraps nothing that gets freed.
    /// </summary>
    internal class WinUsb_FreeSafeHandle : global::System.Runtime.InteropServices.SafeHandle
    {
        private static readonly global::System.IntPtr INVALID_HANDLE_VALUE = new global::System.IntPtr(-1L);

        internal WinUsb_FreeSafeHandle()
            : base(INVALID_HANDLE_VALUE, true)
        {
        }

        internal WinUsb_FreeSafeHandle(global::System.IntPtr preexistingHandle, bool ownsHandle = true)
            : base(INVALID_HANDLE_VALUE, ownsHandle)
        {
            this.SetHandle(preexistingHandle);
        }

        public override bool IsInvalid => this.handle == global::System.IntPtr.Zero || this.handle == INVALID_HANDLE_VALUE;

        protected override bool ReleaseHandle() => PInvoke.WinUsb_Free((global::Windows.Win32.Devices.Usb.WINUSB_INTERFACE_HANDLE)this.handle);
    }
}
