#pragma warning disable

// WinUSB types that PInvoke.cs names (Windows.Win32.Devices.Usb), laid out as winusbio.h,
// winusb.h and usbspec.h define them. The policy enums hold no members: no code names one, and a
// caller passes the header's number cast to the enum.
namespace Windows.Win32.Devices.Usb
{
    /// <summary>The opaque handle WinUsb_Initialize returns for a USB interface.</summary>
    internal readonly struct WINUSB_INTERFACE_HANDLE
    {
        internal readonly global::System.IntPtr Value;

        internal WINUSB_INTERFACE_HANDLE(global::System.IntPtr value) => this.Value = value;

        public static explicit operator WINUSB_INTERFACE_HANDLE(global::System.IntPtr value) => new WINUSB_INTERFACE_HANDLE(value);

        public static explicit operator global::System.IntPtr(WINUSB_INTERFACE_HANDLE value) => value.Value;
    }

    /// <summary>The eight-byte setup packet of a control transfer.</summary>
    [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 1)]
    internal struct WINUSB_SETUP_PACKET
    {
        internal byte RequestType;
        internal byte Request;
        internal ushort Value;
        internal ushort Index;
        internal ushort Length;
    }

    /// <summary>The standard nine-byte USB interface descriptor.</summary>
    [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 1)]
    internal struct USB_INTERFACE_DESCRIPTOR
    {
        internal byte bLength;
        internal byte bDescriptorType;
        internal byte bInterfaceNumber;
        internal byte bAlternateSetting;
        internal byte bNumEndpoints;
        internal byte bInterfaceClass;
        internal byte bInterfaceSubClass;
        internal byte bInterfaceProtocol;
        internal byte iInterface;
    }

    /// <summary>What WinUsb_QueryPipe reports about one endpoint.</summary>
    internal struct WINUSB_PIPE_INFORMATION
    {
        internal USBD_PIPE_TYPE PipeType;
        internal byte PipeId;
        internal ushort MaximumPacketSize;
        internal byte Interval;
    }

    /// <summary>The transfer type of a pipe (usb.h).</summary>
    internal enum USBD_PIPE_TYPE
    {
        UsbdPipeTypeControl = 0,
        UsbdPipeTypeIsochronous = 1,
        UsbdPipeTypeBulk = 2,
        UsbdPipeTypeInterrupt = 3,
    }

    /// <summary>Pipe policy numbers for WinUsb_GetPipePolicy and WinUsb_SetPipePolicy.</summary>
    internal enum WINUSB_PIPE_POLICY : uint
    {
    }

    /// <summary>Power policy numbers for WinUsb_GetPowerPolicy and WinUsb_SetPowerPolicy.</summary>
    internal enum WINUSB_POWER_POLICY : uint
    {
    }
}
