/*
 * Declares native functions from KERNEL32, SETUPAPI and WINUSB, and adds overloads of the WinUSB
 * functions that take a SafeHandle, spans and out/ref arguments instead of raw handles and
 * pointers. Each overload pins its buffers and out/ref values with fixed and raises the
 * SafeHandle's reference count with DangerousAddRef. It then reads the raw handle, calls the
 * matching extern and drops the reference in a finally block. The two functions that produce a new
 * interface handle, WinUsb_Initialize and WinUsb_GetAssociatedInterface, hand it back as a
 * WinUsb_FreeSafeHandle. WinUSB calls need an interface handle, which WinUsb_Initialize derives
 * from a device handle such as one opened with CreateFile. The class keeps no state.
 */
#pragma warning disable

namespace Windows.Win32
{
    /// <summary>Provides Win32 methods that are not available in .NET.</summary>
    [global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.268+e1462ff63c.RR")]
    internal static class PInvoke
    {
        /// <summary>
        /// These codes are meant for the DescriptorType argument of WinUsb_GetDescriptor. They are
        /// declared as uint while that argument is a byte, so a call needs an explicit cast. For
        /// example, (byte)USB_CONFIGURATION_DESCRIPTOR_TYPE passes 2 unchanged, since all three
        /// values fit in a byte.
        /// </summary>
        internal const uint USB_CONFIGURATION_DESCRIPTOR_TYPE = 0x00000002;

        /// <summary>
        /// With this type, the Index argument of WinUsb_GetDescriptor picks among descriptors of
        /// the same kind. A device has a single device descriptor, so Index is 0 when this value is
        /// passed.
        /// </summary>
        internal const uint USB_DEVICE_DESCRIPTOR_TYPE = 0x00000001;

        /// <summary>
        /// String descriptors are the case where the LanguageID argument of WinUsb_GetDescriptor
        /// matters. Index 0 with this type returns the list of language IDs the device supports
        /// rather than a string.
        /// </summary>
        internal const uint USB_STRING_DESCRIPTOR_TYPE = 0x00000003;

        /// <summary>
        /// Closes a kernel handle such as one returned by CreateFile. The search-path attribute
        /// limits where KERNEL32.dll is loaded from to System32. SetLastError = true makes the
        /// marshaller save the thread's Win32 error right after the call, so
        /// Marshal.GetLastWin32Error reports this call's failure rather than one left by later
        /// runtime work. Like every BOOL result here, nonzero means success.
        /// </summary>
        [global::System.Runtime.InteropServices.DefaultDllImportSearchPathsAttribute(global::System.Runtime.InteropServices.DllImportSearchPath.System32)]
        [global::System.Runtime.InteropServices.DllImport("KERNEL32.dll", ExactSpelling = true, SetLastError = true)]
        internal static extern global::Windows.Win32.Foundation.BOOL CloseHandle(global::Windows.Win32.Foundation.HANDLE hObject);

        /// <summary>
        /// ExactSpelling stops the runtime from trying A- or W-suffixed names, so EntryPoint names
        /// CreateFileW, the UTF-16 variant that matches the PCWSTR path. A failed open returns
        /// INVALID_HANDLE_VALUE (-1) rather than zero. Detect failure by comparing against that
        /// value and then reading the saved last error.
        /// </summary>
        [global::System.Runtime.InteropServices.DefaultDllImportSearchPathsAttribute(global::System.Runtime.InteropServices.DllImportSearchPath.System32)]
        [global::System.Runtime.InteropServices.DllImport("KERNEL32.dll", EntryPoint = "CreateFileW", ExactSpelling = true, SetLastError = true)]
        internal static extern unsafe global::Windows.Win32.Foundation.HANDLE CreateFile(global::Windows.Win32.Foundation.PCWSTR lpFileName, uint dwDesiredAccess, global::Windows.Win32.Storage.FileSystem.FILE_SHARE_MODE dwShareMode, [global::System.Runtime.InteropServices.OptionalAttribute()]global::Windows.Win32.Security.SECURITY_ATTRIBUTES* lpSecurityAttributes, global::Windows.Win32.Storage.FileSystem.FILE_CREATION_DISPOSITION dwCreationDisposition, global::Windows.Win32.Storage.FileSystem.FILE_FLAGS_AND_ATTRIBUTES dwFlagsAndAttributes, [global::System.Runtime.InteropServices.OptionalAttribute()]global::Windows.Win32.Foundation.HANDLE hTemplateFile);

        /// <summary>
        /// Releases the device information set built by SetupDiGetClassDevs. Each set that call
        /// returns needs one matching call here once enumeration is done.
        /// </summary>
        [global::System.Runtime.InteropServices.DefaultDllImportSearchPathsAttribute(global::System.Runtime.InteropServices.DllImportSearchPath.System32)]
        [global::System.Runtime.InteropServices.DllImport("SETUPAPI.dll", ExactSpelling = true, SetLastError = true)]
        internal static extern global::Windows.Win32.Foundation.BOOL SetupDiDestroyDeviceInfoList(global::Windows.Win32.Devices.DeviceAndDriverInstallation.HDEVINFO DeviceInfoSet);

        /// <summary>
        /// Builds a device information set filtered by the optional class GUID pointer, enumerator
        /// string and Flags. The returned HDEVINFO is a raw value the caller owns and must pass to
        /// SetupDiDestroyDeviceInfoList. On failure it is INVALID_HANDLE_VALUE, and the cause is
        /// saved as the last error.
        /// </summary>
        [global::System.Runtime.InteropServices.DefaultDllImportSearchPathsAttribute(global::System.Runtime.InteropServices.DllImportSearchPath.System32)]
        [global::System.Runtime.InteropServices.DllImport("SETUPAPI.dll", EntryPoint = "SetupDiGetClassDevsW", ExactSpelling = true, SetLastError = true)]
        internal static extern unsafe global::Windows.Win32.Devices.DeviceAndDriverInstallation.HDEVINFO SetupDiGetClassDevs([global::System.Runtime.InteropServices.OptionalAttribute()]global::System.Guid* ClassGuid, [global::System.Runtime.InteropServices.OptionalAttribute()]global::Windows.Win32.Foundation.PCWSTR Enumerator, [global::System.Runtime.InteropServices.OptionalAttribute()]global::Windows.Win32.Foundation.HWND hwndParent, global::Windows.Win32.Devices.DeviceAndDriverInstallation.SETUP_DI_GET_CLASS_DEVS_FLAGS Flags);

        /// <summary>
        /// Releases an interface handle obtained from WinUsb_Initialize or
        /// WinUsb_GetAssociatedInterface. Unlike the other WinUSB imports it has no SetLastError,
        /// so the last error read after it does not describe this call. Freeing the interface
        /// handle does not close the device handle behind it; that still takes CloseHandle.
        /// </summary>
        [global::System.Runtime.InteropServices.DefaultDllImportSearchPathsAttribute(global::System.Runtime.InteropServices.DllImportSearchPath.System32)]
        [global::System.Runtime.InteropServices.DllImport("WINUSB.dll", ExactSpelling = true)]
        internal static extern global::Windows.Win32.Foundation.BOOL WinUsb_Free(global::Windows.Win32.Devices.Usb.WINUSB_INTERFACE_HANDLE InterfaceHandle);

        /// <summary>
        /// PipeID is the endpoint address reported in WINUSB_PIPE_INFORMATION, where IN pipes have
        /// bit 0x80 set. The call cancels transfers pending on that pipe. The In attribute marks
        /// the handle struct as input only for the marshaller.
        /// </summary>
        [global::System.Runtime.InteropServices.DefaultDllImportSearchPathsAttribute(global::System.Runtime.InteropServices.DllImportSearchPath.System32)]
        [global::System.Runtime.InteropServices.DllImport("WINUSB.dll", ExactSpelling = true, SetLastError = true)]
        internal static extern global::Windows.Win32.Foundation.BOOL WinUsb_AbortPipe([global::System.Runtime.InteropServices.In()]global::Windows.Win32.Devices.Usb.WINUSB_INTERFACE_HANDLE InterfaceHandle, byte PipeID);

        /// <summary>
        /// Sends a control request described by the setup packet. Buffer, LengthTransferred and
        /// Overlapped are optional pointers, and the span overloads below pass null for an empty
        /// span or for a length they do not collect. With a null Overlapped the call blocks until
        /// the transfer finishes.
        /// </summary>
        [global::System.Runtime.InteropServices.DefaultDllImportSearchPathsAttribute(global::System.Runtime.InteropServices.DllImportSearchPath.System32)]
        [global::System.Runtime.InteropServices.DllImport("WINUSB.dll", ExactSpelling = true, SetLastError = true)]
        internal static extern unsafe global::Windows.Win32.Foundation.BOOL WinUsb_ControlTransfer([global::System.Runtime.InteropServices.In()]global::Windows.Win32.Devices.Usb.WINUSB_INTERFACE_HANDLE InterfaceHandle, global::Windows.Win32.Devices.Usb.WINUSB_SETUP_PACKET SetupPacket, [global::System.Runtime.InteropServices.OptionalAttribute()]byte* Buffer, uint BufferLength, [global::System.Runtime.InteropServices.OptionalAttribute()]uint* LengthTransferred, [global::System.Runtime.InteropServices.OptionalAttribute()]global::System.Threading.NativeOverlapped* Overlapped);

        /// <summary>
        /// Discards data held for the pipe named by PipeID. Like AbortPipe it takes only the handle
        /// and pipe address, so its wrapper below follows the simplest pattern.
        /// </summary>
        [global::System.Runtime.InteropServices.DefaultDllImportSearchPathsAttribute(global::System.Runtime.InteropServices.DllImportSearchPath.System32)]
        [global::System.Runtime.InteropServices.DllImport("WINUSB.dll", ExactSpelling = true, SetLastError = true)]
        internal static extern global::Windows.Win32.Foundation.BOOL WinUsb_FlushPipe([global::System.Runtime.InteropServices.In()]global::Windows.Win32.Devices.Usb.WINUSB_INTERFACE_HANDLE InterfaceHandle, byte PipeID);

        /// <summary>
        /// Writes a handle for another interface of the same device through
        /// AssociatedInterfaceHandle. Index 0 means the first interface after the one
        /// InterfaceHandle refers to, not interface number 0. The handle produced must later be
        /// released with WinUsb_Free.
        /// </summary>
        [global::System.Runtime.InteropServices.DefaultDllImportSearchPathsAttribute(global::System.Runtime.InteropServices.DllImportSearchPath.System32)]
        [global::System.Runtime.InteropServices.DllImport("WINUSB.dll", ExactSpelling = true, SetLastError = true)]
        internal static extern unsafe global::Windows.Win32.Foundation.BOOL WinUsb_GetAssociatedInterface([global::System.Runtime.InteropServices.In()]global::Windows.Win32.Devices.Usb.WINUSB_INTERFACE_HANDLE InterfaceHandle, byte AssociatedInterfaceIndex, global::Windows.Win32.Devices.Usb.WINUSB_INTERFACE_HANDLE* AssociatedInterfaceHandle);

        /// <summary>
        /// Writes a single byte, the number of the active alternate setting, through SettingNumber.
        /// The pointer must therefore address at least one writable byte.
        /// </summary>
        [global::System.Runtime.InteropServices.DefaultDllImportSearchPathsAttribute(global::System.Runtime.InteropServices.DllImportSearchPath.System32)]
        [global::System.Runtime.InteropServices.DllImport("WINUSB.dll", ExactSpelling = true, SetLastError = true)]
        internal static extern unsafe global::Windows.Win32.Foundation.BOOL WinUsb_GetCurrentAlternateSetting([global::System.Runtime.InteropServices.In()]global::Windows.Win32.Devices.Usb.WINUSB_INTERFACE_HANDLE InterfaceHandle, byte* SettingNumber);

        /// <summary>
        /// Copies the requested descriptor into Buffer, up to BufferLength bytes, and stores the
        /// number of bytes copied through LengthTransferred. That count, not BufferLength, tells
        /// how much of Buffer is valid afterwards.
        /// </summary>
        [global::System.Runtime.InteropServices.DefaultDllImportSearchPathsAttribute(global::System.Runtime.InteropServices.DllImportSearchPath.System32)]
        [global::System.Runtime.InteropServices.DllImport("WINUSB.dll", ExactSpelling = true, SetLastError = true)]
        internal static extern unsafe global::Windows.Win32.Foundation.BOOL WinUsb_GetDescriptor([global::System.Runtime.InteropServices.In()]global::Windows.Win32.Devices.Usb.WINUSB_INTERFACE_HANDLE InterfaceHandle, byte DescriptorType, byte Index, ushort LanguageID, [global::System.Runtime.InteropServices.OptionalAttribute()]byte* Buffer, uint BufferLength, uint* LengthTransferred);

        /// <summary>
        /// ValueLength works both ways: on entry it holds the capacity of Value in bytes, and on
        /// return it holds the size of the policy value written there.
        /// </summary>
        [global::System.Runtime.InteropServices.DefaultDllImportSearchPathsAttribute(global::System.Runtime.InteropServices.DllImportSearchPath.System32)]
        [global::System.Runtime.InteropServices.DllImport("WINUSB.dll", ExactSpelling = true, SetLastError = true)]
        internal static extern unsafe global::Windows.Win32.Foundation.BOOL WinUsb_GetPipePolicy([global::System.Runtime.InteropServices.In()]global::Windows.Win32.Devices.Usb.WINUSB_INTERFACE_HANDLE InterfaceHandle, byte PipeID, global::Windows.Win32.Devices.Usb.WINUSB_PIPE_POLICY PolicyType, uint* ValueLength, void* Value);

        /// <summary>
        /// Power policies are keyed by PolicyType alone, with no pipe argument. ValueLength has the
        /// same in/out meaning as for pipe policies.
        /// </summary>
        [global::System.Runtime.InteropServices.DefaultDllImportSearchPathsAttribute(global::System.Runtime.InteropServices.DllImportSearchPath.System32)]
        [global::System.Runtime.InteropServices.DllImport("WINUSB.dll", ExactSpelling = true, SetLastError = true)]
        internal static extern unsafe global::Windows.Win32.Foundation.BOOL WinUsb_GetPowerPolicy([global::System.Runtime.InteropServices.In()]global::Windows.Win32.Devices.Usb.WINUSB_INTERFACE_HANDLE InterfaceHandle, global::Windows.Win32.Devices.Usb.WINUSB_POWER_POLICY PolicyType, uint* ValueLength, void* Value);

        /// <summary>
        /// Derives an interface handle for the device's first interface from DeviceHandle. WinUSB
        /// expects that handle to come from CreateFile opened with FILE_FLAG_OVERLAPPED. The device
        /// handle must stay open until the interface handle has been freed.
        /// </summary>
        [global::System.Runtime.InteropServices.DefaultDllImportSearchPathsAttribute(global::System.Runtime.InteropServices.DllImportSearchPath.System32)]
        [global::System.Runtime.InteropServices.DllImport("WINUSB.dll", ExactSpelling = true, SetLastError = true)]
        internal static extern unsafe global::Windows.Win32.Foundation.BOOL WinUsb_Initialize([global::System.Runtime.InteropServices.In()]global::Windows.Win32.Foundation.HANDLE DeviceHandle, global::Windows.Win32.Devices.Usb.WINUSB_INTERFACE_HANDLE* InterfaceHandle);

        /// <summary>
        /// InformationType picks the value to read. BufferLength is a capacity on entry and the
        /// number of bytes written on return, as with the policy getters.
        /// </summary>
        [global::System.Runtime.InteropServices.DefaultDllImportSearchPathsAttribute(global::System.Runtime.InteropServices.DllImportSearchPath.System32)]
        [global::System.Runtime.InteropServices.DllImport("WINUSB.dll", ExactSpelling = true, SetLastError = true)]
        internal static extern unsafe global::Windows.Win32.Foundation.BOOL WinUsb_QueryDeviceInformation([global::System.Runtime.InteropServices.In()]global::Windows.Win32.Devices.Usb.WINUSB_INTERFACE_HANDLE InterfaceHandle, uint InformationType, uint* BufferLength, void* Buffer);

        /// <summary>
        /// Fills a USB_INTERFACE_DESCRIPTOR for the given alternate setting index. It returns false
        /// once the index passes the last setting, so counting up from 0 until the first false
        /// enumerates the settings.
        /// </summary>
        [global::System.Runtime.InteropServices.DefaultDllImportSearchPathsAttribute(global::System.Runtime.InteropServices.DllImportSearchPath.System32)]
        [global::System.Runtime.InteropServices.DllImport("WINUSB.dll", ExactSpelling = true, SetLastError = true)]
        internal static extern unsafe global::Windows.Win32.Foundation.BOOL WinUsb_QueryInterfaceSettings([global::System.Runtime.InteropServices.In()]global::Windows.Win32.Devices.Usb.WINUSB_INTERFACE_HANDLE InterfaceHandle, byte AlternateInterfaceNumber, global::Windows.Win32.Devices.Usb.USB_INTERFACE_DESCRIPTOR* UsbAltInterfaceDescriptor);

        /// <summary>
        /// PipeIndex counts endpoints of the chosen alternate setting from 0 up to its endpoint
        /// count minus one. The PipeId in the filled structure is the value the pipe functions take
        /// as PipeID.
        /// </summary>
        [global::System.Runtime.InteropServices.DefaultDllImportSearchPathsAttribute(global::System.Runtime.InteropServices.DllImportSearchPath.System32)]
        [global::System.Runtime.InteropServices.DllImport("WINUSB.dll", ExactSpelling = true, SetLastError = true)]
        internal static extern unsafe global::Windows.Win32.Foundation.BOOL WinUsb_QueryPipe([global::System.Runtime.InteropServices.In()]global::Windows.Win32.Devices.Usb.WINUSB_INTERFACE_HANDLE InterfaceHandle, byte AlternateInterfaceNumber, byte PipeIndex, global::Windows.Win32.Devices.Usb.WINUSB_PIPE_INFORMATION* PipeInformation);

        /// <summary>
        /// Reads from an IN pipe into Buffer. LengthTransferred can be smaller than BufferLength
        /// when the device ends the transfer early, so only that many bytes are data.
        /// </summary>
        [global::System.Runtime.InteropServices.DefaultDllImportSearchPathsAttribute(global::System.Runtime.InteropServices.DllImportSearchPath.System32)]
        [global::System.Runtime.InteropServices.DllImport("WINUSB.dll", ExactSpelling = true, SetLastError = true)]
        internal static extern unsafe global::Windows.Win32.Foundation.BOOL WinUsb_ReadPipe([global::System.Runtime.InteropServices.In()]global::Windows.Win32.Devices.Usb.WINUSB_INTERFACE_HANDLE InterfaceHandle, byte PipeID, [global::System.Runtime.InteropServices.OptionalAttribute()]byte* Buffer, uint BufferLength, [global::System.Runtime.InteropServices.OptionalAttribute()]uint* LengthTransferred, [global::System.Runtime.InteropServices.OptionalAttribute()]global::System.Threading.NativeOverlapped* Overlapped);

        /// <summary>
        /// Resets the pipe on the device side, clearing a halt condition and its data toggle, so
        /// later transfers on that pipe can proceed.
        /// </summary>
        [global::System.Runtime.InteropServices.DefaultDllImportSearchPathsAttribute(global::System.Runtime.InteropServices.DllImportSearchPath.System32)]
        [global::System.Runtime.InteropServices.DllImport("WINUSB.dll", ExactSpelling = true, SetLastError = true)]
        internal static extern global::Windows.Win32.Foundation.BOOL WinUsb_ResetPipe([global::System.Runtime.InteropServices.In()]global::Windows.Win32.Devices.Usb.WINUSB_INTERFACE_HANDLE InterfaceHandle, byte PipeID);

        /// <summary>
        /// Selects which alternate setting of the interface is active. The pipes reported by
        /// WinUsb_QueryPipe for that setting become the ones transfers use.
        /// </summary>
        [global::System.Runtime.InteropServices.DefaultDllImportSearchPathsAttribute(global::System.Runtime.InteropServices.DllImportSearchPath.System32)]
        [global::System.Runtime.InteropServices.DllImport("WINUSB.dll", ExactSpelling = true, SetLastError = true)]
        internal static extern global::Windows.Win32.Foundation.BOOL WinUsb_SetCurrentAlternateSetting([global::System.Runtime.InteropServices.In()]global::Windows.Win32.Devices.Usb.WINUSB_INTERFACE_HANDLE InterfaceHandle, byte SettingNumber);

        /// <summary>
        /// ValueLength must equal the size the chosen policy expects. The ReadOnlySpan overload
        /// below sets it from the span length, so the span must be exactly that size.
        /// </summary>
        [global::System.Runtime.InteropServices.DefaultDllImportSearchPathsAttribute(global::System.Runtime.InteropServices.DllImportSearchPath.System32)]
        [global::System.Runtime.InteropServices.DllImport("WINUSB.dll", ExactSpelling = true, SetLastError = true)]
        internal static extern unsafe global::Windows.Win32.Foundation.BOOL WinUsb_SetPipePolicy([global::System.Runtime.InteropServices.In()]global::Windows.Win32.Devices.Usb.WINUSB_INTERFACE_HANDLE InterfaceHandle, byte PipeID, global::Windows.Win32.Devices.Usb.WINUSB_PIPE_POLICY PolicyType, uint ValueLength, void* Value);

        /// <summary>
        /// Same contract as WinUsb_SetPipePolicy, with the length taken from the caller's span in
        /// the wrapper, but applied to the whole interface rather than one pipe.
        /// </summary>
        [global::System.Runtime.InteropServices.DefaultDllImportSearchPathsAttribute(global::System.Runtime.InteropServices.DllImportSearchPath.System32)]
        [global::System.Runtime.InteropServices.DllImport("WINUSB.dll", ExactSpelling = true, SetLastError = true)]
        internal static extern unsafe global::Windows.Win32.Foundation.BOOL WinUsb_SetPowerPolicy([global::System.Runtime.InteropServices.In()]global::Windows.Win32.Devices.Usb.WINUSB_INTERFACE_HANDLE InterfaceHandle, global::Windows.Win32.Devices.Usb.WINUSB_POWER_POLICY PolicyType, uint ValueLength, void* Value);

        /// <summary>
        /// Buffer is not optional here, unlike for WinUsb_ReadPipe, since the bytes it points to
        /// are what gets sent. LengthTransferred reports how many of them the device accepted.
        /// </summary>
        [global::System.Runtime.InteropServices.DefaultDllImportSearchPathsAttribute(global::System.Runtime.InteropServices.DllImportSearchPath.System32)]
        [global::System.Runtime.InteropServices.DllImport("WINUSB.dll", ExactSpelling = true, SetLastError = true)]
        internal static extern unsafe global::Windows.Win32.Foundation.BOOL WinUsb_WritePipe([global::System.Runtime.InteropServices.In()]global::Windows.Win32.Devices.Usb.WINUSB_INTERFACE_HANDLE InterfaceHandle, byte PipeID, byte* Buffer, uint BufferLength, [global::System.Runtime.InteropServices.OptionalAttribute()]uint* LengthTransferred, [global::System.Runtime.InteropServices.OptionalAttribute()]global::System.Threading.NativeOverlapped* Overlapped);


        /// <inheritdoc cref="WinUsb_AbortPipe(WINUSB_INTERFACE_HANDLE, byte)"/>
        [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
        internal static global::Windows.Win32.Foundation.BOOL WinUsb_AbortPipe(global::System.Runtime.InteropServices.SafeHandle InterfaceHandle, byte PipeID)
        {
            // The flag starts false and becomes true only if DangerousAddRef succeeds. The finally
            // block therefore releases only a reference that was actually taken. If
            // DangerousAddRef throws because the handle is already closed, nothing is released.
            bool pInterfaceHandle_added_ref = false;
            try
            {
                global::Windows.Win32.Devices.Usb.WINUSB_INTERFACE_HANDLE __InterfaceHandel;
                // Taking the reference before reading the raw value means a Dispose on another
                // thread cannot free the native handle while the extern runs. It only marks it for
                // release later.
                if (InterfaceHandle is not null)
                    InterfaceHandle.DangerousAddRef(ref pInterfaceHandle_added_ref);
                // A null InterfaceHandle skips DangerousAddRef and throws ArgumentNullException
                // here. The finally block then sees the flag still false and never touches the
                // null reference.
                __InterfaceHandel = InterfaceHandle is null ? throw new global::System.ArgumentNullException(nameof(InterfaceHandle)) : (global::Windows.Win32.Devices.Usb.WINUSB_INTERFACE_HANDLE)InterfaceHandle.DangerousGetHandle();
                // The struct-typed argument binds this call to the extern rather than back to this
                // overload, so there is no recursion.
                return WinUsb_AbortPipe(__InterfaceHandel, PipeID);
            }
            finally
            {
                // This undoes the DangerousAddRef. If Dispose was called during the native call,
                // the native handle is actually released at this point.
                if (pInterfaceHandle_added_ref)
                    InterfaceHandle.DangerousRelease();
            }
        }

        /// <inheritdoc cref="WinUsb_ControlTransfer(WINUSB_INTERFACE_HANDLE, WINUSB_SETUP_PACKET, byte*, uint, uint*, NativeOverlapped*)"/>
        internal static unsafe global::Windows.Win32.Foundation.BOOL WinUsb_ControlTransfer(global::System.Runtime.InteropServices.SafeHandle InterfaceHandle, global::Windows.Win32.Devices.Usb.WINUSB_SETUP_PACKET SetupPacket, [global::System.Runtime.InteropServices.OptionalAttribute()] global::System.Span<byte> Buffer, out uint LengthTransferred, [global::System.Runtime.InteropServices.OptionalAttribute()] global::System.Threading.NativeOverlapped* Overlapped)
        {
            // This overload fills LengthTransferred, while the one after it leaves the byte count
            // uncollected. Both share the same handle reference pattern.
            bool pInterfaceHandle_added_ref = false;
            try
            {
                // Pinning the out parameter makes the native code write the byte count straight
                // into the caller's variable. Pinning Buffer keeps its memory from moving during
                // the call. An empty span pins to a null pointer, so a request with no data stage
                // passes a null buffer with length 0.
                fixed (uint* pLengthTransferred = &LengthTransferred)
                fixed (byte* pBuffer = Buffer)
                {
                    global::Windows.Win32.Devices.Usb.WINUSB_INTERFACE_HANDLE __InterfaceHandel;
                    if (InterfaceHandle is not null)
                        InterfaceHandle.DangerousAddRef(ref pInterfaceHandle_added_ref);
                    // Reading the raw handle happens after the reference is taken. Reversing these
                    // two steps would let the value go stale before the extern runs.
                    __InterfaceHandel = InterfaceHandle is null ? throw new global::System.ArgumentNullException(nameof(InterfaceHandle)) : (global::Windows.Win32.Devices.Usb.WINUSB_INTERFACE_HANDLE)InterfaceHandle.DangerousGetHandle();
                    // The length comes from the span, so it always matches the pinned memory. For
                    // example, a 64-byte span passes BufferLength 64. The pins end when this
                    // method returns, so with a non-null Overlapped the caller must keep Buffer's
                    // memory fixed until the transfer completes.
                    return WinUsb_ControlTransfer(__InterfaceHandel, SetupPacket, pBuffer, (uint)Buffer.Length, pLengthTransferred, Overlapped);
                }
            }
            finally
            {
                if (pInterfaceHandle_added_ref)
                    InterfaceHandle.DangerousRelease();
            }
        }

        /// <inheritdoc cref="WinUsb_ControlTransfer(WINUSB_INTERFACE_HANDLE, WINUSB_SETUP_PACKET, byte*, uint, uint*, NativeOverlapped*)"/>
        internal static unsafe global::Windows.Win32.Foundation.BOOL WinUsb_ControlTransfer(global::System.Runtime.InteropServices.SafeHandle InterfaceHandle, global::Windows.Win32.Devices.Usb.WINUSB_SETUP_PACKET SetupPacket, [global::System.Runtime.InteropServices.OptionalAttribute()] global::System.Span<byte> Buffer, [global::System.Runtime.InteropServices.OptionalAttribute()] global::System.Threading.NativeOverlapped* Overlapped)
        {
            // Without a LengthTransferred argument, only Buffer needs pinning and the extern
            // receives null for the count.
            bool pInterfaceHandle_added_ref = false;
            try
            {
                fixed (byte* pBuffer = Buffer)
                {
                    global::Windows.Win32.Devices.Usb.WINUSB_INTERFACE_HANDLE __InterfaceHandel;
                    if (InterfaceHandle is not null)
                        InterfaceHandle.DangerousAddRef(ref pInterfaceHandle_added_ref);
                    __InterfaceHandel = InterfaceHandle is null ? throw new global::System.ArgumentNullException(nameof(InterfaceHandle)) : (global::Windows.Win32.Devices.Usb.WINUSB_INTERFACE_HANDLE)InterfaceHandle.DangerousGetHandle();
                    // The null count pointer means the call reports only success or failure. When
                    // Overlapped is used, the transferred size is instead read from the overlapped
                    // result after completion.
                    return WinUsb_ControlTransfer(__InterfaceHandel, SetupPacket, pBuffer, (uint)Buffer.Length, null, Overlapped);
                }
            }
            finally
            {
                if (pInterfaceHandle_added_ref)
                    InterfaceHandle.DangerousRelease();
            }
        }

        /// <inheritdoc cref="WinUsb_FlushPipe(WINUSB_INTERFACE_HANDLE, byte)"/>
        [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
        internal static global::Windows.Win32.Foundation.BOOL WinUsb_FlushPipe(global::System.Runtime.InteropServices.SafeHandle InterfaceHandle, byte PipeID)
        {
            // Pipe-only operations like this one pin nothing. Besides the reference count, the raw
            // handle read and the pass-through of PipeID, there is no extra marshalling.
            bool pInterfaceHandle_added_ref = false;
            try
            {
                global::Windows.Win32.Devices.Usb.WINUSB_INTERFACE_HANDLE __InterfaceHandel;
                if (InterfaceHandle is not null)
                    InterfaceHandle.DangerousAddRef(ref pInterfaceHandle_added_ref);
                __InterfaceHandel = InterfaceHandle is null ? throw new global::System.ArgumentNullException(nameof(InterfaceHandle)) : (global::Windows.Win32.Devices.Usb.WINUSB_INTERFACE_HANDLE)InterfaceHandle.DangerousGetHandle();
                // The BOOL from the extern is returned unchanged, and the failure cause is
                // available from the saved last error.
                return WinUsb_FlushPipe(__InterfaceHandel, PipeID);
            }
            finally
            {
                if (pInterfaceHandle_added_ref)
                    InterfaceHandle.DangerousRelease();
            }
        }

        /// <inheritdoc cref="WinUsb_GetAssociatedInterface(WINUSB_INTERFACE_HANDLE, byte, WINUSB_INTERFACE_HANDLE*)"/>
        [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
        internal static unsafe global::Windows.Win32.Foundation.BOOL WinUsb_GetAssociatedInterface(global::System.Runtime.InteropServices.SafeHandle InterfaceHandle, byte AssociatedInterfaceIndex, out global::Windows.Win32.WinUsb_FreeSafeHandle AssociatedInterfaceHandle)
        {
            // The reference taken here is on the existing interface handle and lasts only for this
            // call. The associated handle produced below is a separate object with its own
            // lifetime.
            bool pInterfaceHandle_added_ref = false;
            try
            {
                global::Windows.Win32.Devices.Usb.WINUSB_INTERFACE_HANDLE __InterfaceHandel;
                if (InterfaceHandle is not null)
                    InterfaceHandle.DangerousAddRef(ref pInterfaceHandle_added_ref);
                __InterfaceHandel = InterfaceHandle is null ? throw new global::System.ArgumentNullException(nameof(InterfaceHandle)) : (global::Windows.Win32.Devices.Usb.WINUSB_INTERFACE_HANDLE)InterfaceHandle.DangerousGetHandle();
                // The native call writes the new handle into this local through its address, so no
                // pinning is needed for a stack variable.
                global::Windows.Win32.Devices.Usb.WINUSB_INTERFACE_HANDLE __AssociatedInterfaceHandle;
                // The result is stored first so it can be returned after the new handle has been
                // wrapped.
                var __result = WinUsb_GetAssociatedInterface(__InterfaceHandel, AssociatedInterfaceIndex, &__AssociatedInterfaceHandle);
                // The wrapper is created whether or not the call succeeded. Check the returned
                // BOOL before using AssociatedInterfaceHandle, and dispose it in both cases.
                AssociatedInterfaceHandle = new global::Windows.Win32.WinUsb_FreeSafeHandle((nint)__AssociatedInterfaceHandle, true);
                return __result;
            }
            finally
            {
                if (pInterfaceHandle_added_ref)
                    InterfaceHandle.DangerousRelease();
            }
        }

        /// <inheritdoc cref="WinUsb_GetCurrentAlternateSetting(WINUSB_INTERFACE_HANDLE, byte*)"/>
        [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
        internal static unsafe global::Windows.Win32.Foundation.BOOL WinUsb_GetCurrentAlternateSetting(global::System.Runtime.InteropServices.SafeHandle InterfaceHandle, global::System.Span<byte> SettingNumber)
        {
            bool pInterfaceHandle_added_ref = false;
            try
            {
                // Only the address of the span's first element reaches native code, which writes
                // one byte there. The span must have at least one element, since an empty span
                // pins to null.
                fixed (byte* pSettingNumber = SettingNumber)
                {
                    global::Windows.Win32.Devices.Usb.WINUSB_INTERFACE_HANDLE __InterfaceHandel;
                    if (InterfaceHandle is not null)
                        InterfaceHandle.DangerousAddRef(ref pInterfaceHandle_added_ref);
                    __InterfaceHandel = InterfaceHandle is null ? throw new global::System.ArgumentNullException(nameof(InterfaceHandle)) : (global::Windows.Win32.Devices.Usb.WINUSB_INTERFACE_HANDLE)InterfaceHandle.DangerousGetHandle();
                    // On success, SettingNumber[0] holds the active alternate setting.
                    return WinUsb_GetCurrentAlternateSetting(__InterfaceHandel, pSettingNumber);
                }
            }
            finally
            {
                if (pInterfaceHandle_added_ref)
                    InterfaceHandle.DangerousRelease();
            }
        }

        /// <inheritdoc cref="WinUsb_GetDescriptor(WINUSB_INTERFACE_HANDLE, byte, byte, ushort, byte*, uint, uint*)"/>
        internal static unsafe global::Windows.Win32.Foundation.BOOL WinUsb_GetDescriptor(global::System.Runtime.InteropServices.SafeHandle InterfaceHandle, byte DescriptorType, byte Index, ushort LanguageID, [global::System.Runtime.InteropServices.OptionalAttribute()] global::System.Span<byte> Buffer, out uint LengthTransferred)
        {
            // Both the byte count and the descriptor buffer are pinned so the native call can
            // write into them in place.
            bool pInterfaceHandle_added_ref = false;
            try
            {
                fixed (uint* pLengthTransferred = &LengthTransferred)
                fixed (byte* pBuffer = Buffer)
                {
                    global::Windows.Win32.Devices.Usb.WINUSB_INTERFACE_HANDLE __InterfaceHandel;
                    if (InterfaceHandle is not null)
                        InterfaceHandle.DangerousAddRef(ref pInterfaceHandle_added_ref);
                    __InterfaceHandel = InterfaceHandle is null ? throw new global::System.ArgumentNullException(nameof(InterfaceHandle)) : (global::Windows.Win32.Devices.Usb.WINUSB_INTERFACE_HANDLE)InterfaceHandle.DangerousGetHandle();
                    // Buffer's length becomes BufferLength. For example, a 255-byte span lets up
                    // to 255 bytes be copied, and LengthTransferred then says how many of them
                    // hold the descriptor.
                    return WinUsb_GetDescriptor(__InterfaceHandel, DescriptorType, Index, LanguageID, pBuffer, (uint)Buffer.Length, pLengthTransferred);
                }
            }
            finally
            {
                if (pInterfaceHandle_added_ref)
                    InterfaceHandle.DangerousRelease();
            }
        }

        /// <inheritdoc cref="WinUsb_GetPipePolicy(WINUSB_INTERFACE_HANDLE, byte, WINUSB_PIPE_POLICY, uint*, void*)"/>
        [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
        internal static unsafe global::Windows.Win32.Foundation.BOOL WinUsb_GetPipePolicy(global::System.Runtime.InteropServices.SafeHandle InterfaceHandle, byte PipeID, global::Windows.Win32.Devices.Usb.WINUSB_PIPE_POLICY PolicyType, ref uint ValueLength, global::System.Span<byte> Value)
        {
            // Value's own length is never passed to the extern; the caller's ValueLength is. Keep
            // ValueLength no larger than Value.Length, or the native call may write past the span.
            bool pInterfaceHandle_added_ref = false;
            try
            {
                // Both the value buffer and the length are pinned, since the native call writes to
                // both. For example, a 4-byte span with ValueLength 4 goes in, and after success
                // ValueLength holds the size actually written.
                fixed (byte* pValue = Value)
                fixed (uint* pValueLength = &ValueLength)
                {
                    global::Windows.Win32.Devices.Usb.WINUSB_INTERFACE_HANDLE __InterfaceHandel;
                    if (InterfaceHandle is not null)
                        InterfaceHandle.DangerousAddRef(ref pInterfaceHandle_added_ref);
                    __InterfaceHandel = InterfaceHandle is null ? throw new global::System.ArgumentNullException(nameof(InterfaceHandle)) : (global::Windows.Win32.Devices.Usb.WINUSB_INTERFACE_HANDLE)InterfaceHandle.DangerousGetHandle();
                    // The extern takes the length pointer before the value pointer, matching the
                    // order WinUSB declares.
                    return WinUsb_GetPipePolicy(__InterfaceHandel, PipeID, PolicyType, pValueLength, pValue);
                }
            }
            finally
            {
                if (pInterfaceHandle_added_ref)
                    InterfaceHandle.DangerousRelease();
            }
        }

        /// <inheritdoc cref="WinUsb_GetPowerPolicy(WINUSB_INTERFACE_HANDLE, WINUSB_POWER_POLICY, uint*, void*)"/>
        [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
        internal static unsafe global::Windows.Win32.Foundation.BOOL WinUsb_GetPowerPolicy(global::System.Runtime.InteropServices.SafeHandle InterfaceHandle, global::Windows.Win32.Devices.Usb.WINUSB_POWER_POLICY PolicyType, ref uint ValueLength, global::System.Span<byte> Value)
        {
            // Same in/out length rule as WinUsb_GetPipePolicy: ValueLength must not exceed
            // Value.Length on entry.
            bool pInterfaceHandle_added_ref = false;
            try
            {
                fixed (byte* pValue = Value)
                fixed (uint* pValueLength = &ValueLength)
                {
                    global::Windows.Win32.Devices.Usb.WINUSB_INTERFACE_HANDLE __InterfaceHandel;
                    if (InterfaceHandle is not null)
                        InterfaceHandle.DangerousAddRef(ref pInterfaceHandle_added_ref);
                    __InterfaceHandel = InterfaceHandle is null ? throw new global::System.ArgumentNullException(nameof(InterfaceHandle)) : (global::Windows.Win32.Devices.Usb.WINUSB_INTERFACE_HANDLE)InterfaceHandle.DangerousGetHandle();
                    // On success, the first ValueLength bytes of Value hold the policy value.
                    return WinUsb_GetPowerPolicy(__InterfaceHandel, PolicyType, pValueLength, pValue);
                }
            }
            finally
            {
                if (pInterfaceHandle_added_ref)
                    InterfaceHandle.DangerousRelease();
            }
        }

        /// <inheritdoc cref="WinUsb_Initialize(HANDLE, WINUSB_INTERFACE_HANDLE*)"/>
        [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
        internal static unsafe global::Windows.Win32.Foundation.BOOL WinUsb_Initialize(global::System.Runtime.InteropServices.SafeHandle DeviceHandle, out global::Windows.Win32.WinUsb_FreeSafeHandle InterfaceHandle)
        {
            // Here the reference is on the device handle, not on an interface handle. It is held
            // only for the duration of the call, but WinUSB needs the device handle to stay open
            // for as long as the resulting interface handle is used.
            bool pDeviceHandle_added_ref = false;
            try
            {
                global::Windows.Win32.Foundation.HANDLE __DeviceHandle;
                if (DeviceHandle is not null)
                    DeviceHandle.DangerousAddRef(ref pDeviceHandle_added_ref);
                // A null DeviceHandle throws before any native call, and the finally block then
                // releases nothing.
                __DeviceHandle = DeviceHandle is null ? throw new global::System.ArgumentNullException(nameof(DeviceHandle)) : (global::Windows.Win32.Foundation.HANDLE)DeviceHandle.DangerousGetHandle();
                global::Windows.Win32.Devices.Usb.WINUSB_INTERFACE_HANDLE __InterfaceHandle;
                // The interface handle comes back through the address of a local, in the same way
                // WinUsb_GetAssociatedInterface returns its handle.
                var __result = WinUsb_Initialize(__DeviceHandle, &__InterfaceHandle);
                // The out wrapper is created even on failure, so callers check the result before
                // using InterfaceHandle.
                InterfaceHandle = new global::Windows.Win32.WinUsb_FreeSafeHandle((nint)__InterfaceHandle, true);
                return __result;
            }
            finally
            {
                if (pDeviceHandle_added_ref)
                    DeviceHandle.DangerousRelease();
            }
        }

        /// <inheritdoc cref="WinUsb_QueryDeviceInformation(WINUSB_INTERFACE_HANDLE, uint, uint*, void*)"/>
        [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
        internal static unsafe global::Windows.Win32.Foundation.BOOL WinUsb_QueryDeviceInformation(global::System.Runtime.InteropServices.SafeHandle InterfaceHandle, uint InformationType, ref uint BufferLength, global::System.Span<byte> Buffer)
        {
            // BufferLength follows the same in/out rule as the policy getters: it must not exceed
            // Buffer.Length on entry.
            bool pInterfaceHandle_added_ref = false;
            try
            {
                fixed (byte* pBuffer = Buffer)
                fixed (uint* pBufferLength = &BufferLength)
                {
                    global::Windows.Win32.Devices.Usb.WINUSB_INTERFACE_HANDLE __InterfaceHandel;
                    if (InterfaceHandle is not null)
                        InterfaceHandle.DangerousAddRef(ref pInterfaceHandle_added_ref);
                    __InterfaceHandel = InterfaceHandle is null ? throw new global::System.ArgumentNullException(nameof(InterfaceHandle)) : (global::Windows.Win32.Devices.Usb.WINUSB_INTERFACE_HANDLE)InterfaceHandle.DangerousGetHandle();
                    // The raw handle, InformationType and both pinned pointers go straight to the
                    // extern, and its BOOL is returned unchanged.
                    return WinUsb_QueryDeviceInformation(__InterfaceHandel, InformationType, pBufferLength, pBuffer);
                }
            }
            finally
            {
                if (pInterfaceHandle_added_ref)
                    InterfaceHandle.DangerousRelease();
            }
        }

        /// <inheritdoc cref="WinUsb_QueryInterfaceSettings(WINUSB_INTERFACE_HANDLE, byte, USB_INTERFACE_DESCRIPTOR*)"/>
        [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
        internal static unsafe global::Windows.Win32.Foundation.BOOL WinUsb_QueryInterfaceSettings(global::System.Runtime.InteropServices.SafeHandle InterfaceHandle, byte AlternateInterfaceNumber, out global::Windows.Win32.Devices.Usb.USB_INTERFACE_DESCRIPTOR UsbAltInterfaceDescriptor)
        {
            // The out structure is filled directly in the caller's storage, so no copy back is
            // needed after the call.
            bool pInterfaceHandle_added_ref = false;
            try
            {
                // Pinning the out parameter's address gives the native call a stable pointer to
                // the caller's USB_INTERFACE_DESCRIPTOR. Its contents are meaningful only when the
                // result is true.
                fixed (global::Windows.Win32.Devices.Usb.USB_INTERFACE_DESCRIPTOR* pUsbAltInterfaceDescriptor = &UsbAltInterfaceDescriptor)
                {
                    global::Windows.Win32.Devices.Usb.WINUSB_INTERFACE_HANDLE __InterfaceHandel;
                    if (InterfaceHandle is not null)
                        InterfaceHandle.DangerousAddRef(ref pInterfaceHandle_added_ref);
                    __InterfaceHandel = InterfaceHandle is null ? throw new global::System.ArgumentNullException(nameof(InterfaceHandle)) : (global::Windows.Win32.Devices.Usb.WINUSB_INTERFACE_HANDLE)InterfaceHandle.DangerousGetHandle();
                    // A false result with the index just past the last setting is how enumeration
                    // of alternate settings ends.
                    return WinUsb_QueryInterfaceSettings(__InterfaceHandel, AlternateInterfaceNumber, pUsbAltInterfaceDescriptor);
                }
            }
            finally
            {
                if (pInterfaceHandle_added_ref)
                    InterfaceHandle.DangerousRelease();
            }
        }

        /// <inheritdoc cref="WinUsb_QueryPipe(WINUSB_INTERFACE_HANDLE, byte, byte, WINUSB_PIPE_INFORMATION*)"/>
        [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
        internal static unsafe global::Windows.Win32.Foundation.BOOL WinUsb_QueryPipe(global::System.Runtime.InteropServices.SafeHandle InterfaceHandle, byte AlternateInterfaceNumber, byte PipeIndex, out global::Windows.Win32.Devices.Usb.WINUSB_PIPE_INFORMATION PipeInformation)
        {
            // As with the interface settings query, the out structure is written in place, and its
            // fields are valid only when the result is true.
            bool pInterfaceHandle_added_ref = false;
            try
            {
                fixed (global::Windows.Win32.Devices.Usb.WINUSB_PIPE_INFORMATION* pPipeInformation = &PipeInformation)
                {
                    global::Windows.Win32.Devices.Usb.WINUSB_INTERFACE_HANDLE __InterfaceHandel;
                    if (InterfaceHandle is not null)
                        InterfaceHandle.DangerousAddRef(ref pInterfaceHandle_added_ref);
                    __InterfaceHandel = InterfaceHandle is null ? throw new global::System.ArgumentNullException(nameof(InterfaceHandle)) : (global::Windows.Win32.Devices.Usb.WINUSB_INTERFACE_HANDLE)InterfaceHandle.DangerousGetHandle();
                    // AlternateInterfaceNumber and PipeIndex pass through unchanged. The PipeId in
                    // the filled structure is what the pipe overloads below take as PipeID.
                    return WinUsb_QueryPipe(__InterfaceHandel, AlternateInterfaceNumber, PipeIndex, pPipeInformation);
                }
            }
            finally
            {
                if (pInterfaceHandle_added_ref)
                    InterfaceHandle.DangerousRelease();
            }
        }

        /// <inheritdoc cref="WinUsb_ReadPipe(WINUSB_INTERFACE_HANDLE, byte, byte*, uint, uint*, NativeOverlapped*)"/>
        internal static unsafe global::Windows.Win32.Foundation.BOOL WinUsb_ReadPipe(global::System.Runtime.InteropServices.SafeHandle InterfaceHandle, byte PipeID, [global::System.Runtime.InteropServices.OptionalAttribute()] global::System.Span<byte> Buffer, out uint LengthTransferred, [global::System.Runtime.InteropServices.OptionalAttribute()] global::System.Threading.NativeOverlapped* Overlapped)
        {
            // This overload collects the byte count. With a synchronous read, only the first
            // LengthTransferred bytes of Buffer are data.
            bool pInterfaceHandle_added_ref = false;
            try
            {
                // The out count and the destination span are pinned together for the duration of
                // the call.
                fixed (uint* pLengthTransferred = &LengthTransferred)
                fixed (byte* pBuffer = Buffer)
                {
                    global::Windows.Win32.Devices.Usb.WINUSB_INTERFACE_HANDLE __InterfaceHandel;
                    if (InterfaceHandle is not null)
                        InterfaceHandle.DangerousAddRef(ref pInterfaceHandle_added_ref);
                    __InterfaceHandel = InterfaceHandle is null ? throw new global::System.ArgumentNullException(nameof(InterfaceHandle)) : (global::Windows.Win32.Devices.Usb.WINUSB_INTERFACE_HANDLE)InterfaceHandle.DangerousGetHandle();
                    // For example, a 512-byte span passes BufferLength 512. If the device sends
                    // 100 bytes, LengthTransferred becomes 100. With an Overlapped, Buffer must
                    // stay fixed after this method returns, until the read completes.
                    return WinUsb_ReadPipe(__InterfaceHandel, PipeID, pBuffer, (uint)Buffer.Length, pLengthTransferred, Overlapped);
                }
            }
            finally
            {
                if (pInterfaceHandle_added_ref)
                    InterfaceHandle.DangerousRelease();
            }
        }

        /// <inheritdoc cref="WinUsb_ReadPipe(WINUSB_INTERFACE_HANDLE, byte, byte*, uint, uint*, NativeOverlapped*)"/>
        internal static unsafe global::Windows.Win32.Foundation.BOOL WinUsb_ReadPipe(global::System.Runtime.InteropServices.SafeHandle InterfaceHandle, byte PipeID, [global::System.Runtime.InteropServices.OptionalAttribute()] global::System.Span<byte> Buffer, [global::System.Runtime.InteropServices.OptionalAttribute()] global::System.Threading.NativeOverlapped* Overlapped)
        {
            // Without a count argument, the extern receives null for LengthTransferred, which
            // suits overlapped reads whose size is read on completion.
            bool pInterfaceHandle_added_ref = false;
            try
            {
                fixed (byte* pBuffer = Buffer)
                {
                    global::Windows.Win32.Devices.Usb.WINUSB_INTERFACE_HANDLE __InterfaceHandel;
                    if (InterfaceHandle is not null)
                        InterfaceHandle.DangerousAddRef(ref pInterfaceHandle_added_ref);
                    __InterfaceHandel = InterfaceHandle is null ? throw new global::System.ArgumentNullException(nameof(InterfaceHandle)) : (global::Windows.Win32.Devices.Usb.WINUSB_INTERFACE_HANDLE)InterfaceHandle.DangerousGetHandle();
                    // The span length is passed as the read capacity; the byte count is not
                    // collected here.
                    return WinUsb_ReadPipe(__InterfaceHandel, PipeID, pBuffer, (uint)Buffer.Length, null, Overlapped);
                }
            }
            finally
            {
                if (pInterfaceHandle_added_ref)
                    InterfaceHandle.DangerousRelease();
            }
        }

        /// <inheritdoc cref="WinUsb_ResetPipe(WINUSB_INTERFACE_HANDLE, byte)"/>
        [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
        internal static global::Windows.Win32.Foundation.BOOL WinUsb_ResetPipe(global::System.Runtime.InteropServices.SafeHandle InterfaceHandle, byte PipeID)
        {
            // Same shape as the abort and flush overloads, with only PipeID passed through besides
            // the handle.
            bool pInterfaceHandle_added_ref = false;
            try
            {
                global::Windows.Win32.Devices.Usb.WINUSB_INTERFACE_HANDLE __InterfaceHandel;
                if (InterfaceHandle is not null)
                    InterfaceHandle.DangerousAddRef(ref pInterfaceHandle_added_ref);
                __InterfaceHandel = InterfaceHandle is null ? throw new global::System.ArgumentNullException(nameof(InterfaceHandle)) : (global::Windows.Win32.Devices.Usb.WINUSB_INTERFACE_HANDLE)InterfaceHandle.DangerousGetHandle();
                // Returns false if the reset fails, with the error saved by SetLastError on the
                // extern.
                return WinUsb_ResetPipe(__InterfaceHandel, PipeID);
            }
            finally
            {
                if (pInterfaceHandle_added_ref)
                    InterfaceHandle.DangerousRelease();
            }
        }

        /// <inheritdoc cref="WinUsb_SetCurrentAlternateSetting(WINUSB_INTERFACE_HANDLE, byte)"/>
        [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
        internal static global::Windows.Win32.Foundation.BOOL WinUsb_SetCurrentAlternateSetting(global::System.Runtime.InteropServices.SafeHandle InterfaceHandle, byte SettingNumber)
        {
            // SettingNumber is passed by value, so apart from the handle reference nothing is
            // pinned.
            bool pInterfaceHandle_added_ref = false;
            try
            {
                global::Windows.Win32.Devices.Usb.WINUSB_INTERFACE_HANDLE __InterfaceHandel;
                if (InterfaceHandle is not null)
                    InterfaceHandle.DangerousAddRef(ref pInterfaceHandle_added_ref);
                __InterfaceHandel = InterfaceHandle is null ? throw new global::System.ArgumentNullException(nameof(InterfaceHandle)) : (global::Windows.Win32.Devices.Usb.WINUSB_INTERFACE_HANDLE)InterfaceHandle.DangerousGetHandle();
                // After success, WinUsb_QueryPipe on this setting describes the pipes in use.
                return WinUsb_SetCurrentAlternateSetting(__InterfaceHandel, SettingNumber);
            }
            finally
            {
                if (pInterfaceHandle_added_ref)
                    InterfaceHandle.DangerousRelease();
            }
        }

        /// <inheritdoc cref="WinUsb_SetPipePolicy(WINUSB_INTERFACE_HANDLE, byte, WINUSB_PIPE_POLICY, uint, void*)"/>
        internal static unsafe global::Windows.Win32.Foundation.BOOL WinUsb_SetPipePolicy(global::System.Runtime.InteropServices.SafeHandle InterfaceHandle, byte PipeID, global::Windows.Win32.Devices.Usb.WINUSB_PIPE_POLICY PolicyType, global::System.ReadOnlySpan<byte> Value)
        {
            // The policy length is taken from Value.Length rather than from a separate argument,
            // so the span must be exactly the size the policy needs.
            bool pInterfaceHandle_added_ref = false;
            try
            {
                // A ReadOnlySpan is pinned because the native call only reads the value bytes.
                fixed (byte* pValue = Value)
                {
                    global::Windows.Win32.Devices.Usb.WINUSB_INTERFACE_HANDLE __InterfaceHandel;
                    if (InterfaceHandle is not null)
                        InterfaceHandle.DangerousAddRef(ref pInterfaceHandle_added_ref);
                    __InterfaceHandel = InterfaceHandle is null ? throw new global::System.ArgumentNullException(nameof(InterfaceHandle)) : (global::Windows.Win32.Devices.Usb.WINUSB_INTERFACE_HANDLE)InterfaceHandle.DangerousGetHandle();
                    // For example, a 1-byte span sends ValueLength 1, and a 4-byte span sends 4.
                    return WinUsb_SetPipePolicy(__InterfaceHandel, PipeID, PolicyType, (uint)Value.Length, pValue);
                }
            }
            finally
            {
                if (pInterfaceHandle_added_ref)
                    InterfaceHandle.DangerousRelease();
            }
        }

        /// <inheritdoc cref="WinUsb_SetPowerPolicy(WINUSB_INTERFACE_HANDLE, WINUSB_POWER_POLICY, uint, void*)"/>
        internal static unsafe global::Windows.Win32.Foundation.BOOL WinUsb_SetPowerPolicy(global::System.Runtime.InteropServices.SafeHandle InterfaceHandle, global::Windows.Win32.Devices.Usb.WINUSB_POWER_POLICY PolicyType, global::System.ReadOnlySpan<byte> Value)
        {
            // Same length rule as WinUsb_SetPipePolicy: Value.Length becomes ValueLength, so the
            // span must be exactly the policy's size.
            bool pInterfaceHandle_added_ref = false;
            try
            {
                fixed (byte* pValue = Value)
                {
                    global::Windows.Win32.Devices.Usb.WINUSB_INTERFACE_HANDLE __InterfaceHandel;
                    if (InterfaceHandle is not null)
                        InterfaceHandle.DangerousAddRef(ref pInterfaceHandle_added_ref);
                    __InterfaceHandel = InterfaceHandle is null ? throw new global::System.ArgumentNullException(nameof(InterfaceHandle)) : (global::Windows.Win32.Devices.Usb.WINUSB_INTERFACE_HANDLE)InterfaceHandle.DangerousGetHandle();
                    // PolicyType and the span length pass through, and the native call reads the
                    // bytes from the pinned span.
                    return WinUsb_SetPowerPolicy(__InterfaceHandel, PolicyType, (uint)Value.Length, pValue);
                }
            }
            finally
            {
                if (pInterfaceHandle_added_ref)
                    InterfaceHandle.DangerousRelease();
            }
        }

        /// <inheritdoc cref="WinUsb_WritePipe(WINUSB_INTERFACE_HANDLE, byte, byte*, uint, uint*, NativeOverlapped*)"/>
        internal static unsafe global::Windows.Win32.Foundation.BOOL WinUsb_WritePipe(global::System.Runtime.InteropServices.SafeHandle InterfaceHandle, byte PipeID, global::System.ReadOnlySpan<byte> Buffer, out uint LengthTransferred, [global::System.Runtime.InteropServices.OptionalAttribute()] global::System.Threading.NativeOverlapped* Overlapped)
        {
            // The data is a ReadOnlySpan since it is only sent, while the count is written back
            // through the pinned out parameter.
            bool pInterfaceHandle_added_ref = false;
            try
            {
                fixed (uint* pLengthTransferred = &LengthTransferred)
                fixed (byte* pBuffer = Buffer)
                {
                    global::Windows.Win32.Devices.Usb.WINUSB_INTERFACE_HANDLE __InterfaceHandel;
                    if (InterfaceHandle is not null)
                        InterfaceHandle.DangerousAddRef(ref pInterfaceHandle_added_ref);
                    __InterfaceHandel = InterfaceHandle is null ? throw new global::System.ArgumentNullException(nameof(InterfaceHandle)) : (global::Windows.Win32.Devices.Usb.WINUSB_INTERFACE_HANDLE)InterfaceHandle.DangerousGetHandle();
                    // The whole span is sent. For example, a 10-byte span passes BufferLength 10,
                    // and LengthTransferred reports how many bytes were accepted. With an
                    // Overlapped, the span's memory must stay fixed until the write completes.
                    return WinUsb_WritePipe(__InterfaceHandel, PipeID, pBuffer, (uint)Buffer.Length, pLengthTransferred, Overlapped);
                }
            }
            finally
            {
                if (pInterfaceHandle_added_ref)
                    InterfaceHandle.DangerousRelease();
            }
        }

        /// <inheritdoc cref="WinUsb_WritePipe(WINUSB_INTERFACE_HANDLE, byte, byte*, uint, uint*, NativeOverlapped*)"/>
        internal static unsafe global::Windows.Win32.Foundation.BOOL WinUsb_WritePipe(global::System.Runtime.InteropServices.SafeHandle InterfaceHandle, byte PipeID, global::System.ReadOnlySpan<byte> Buffer, [global::System.Runtime.InteropServices.OptionalAttribute()] global::System.Threading.NativeOverlapped* Overlapped)
        {
            // This overload passes null for the count and otherwise matches the one above.
            bool pInterfaceHandle_added_ref = false;
            try
            {
                fixed (byte* pBuffer = Buffer)
                {
                    global::Windows.Win32.Devices.Usb.WINUSB_INTERFACE_HANDLE __InterfaceHandel;
                    if (InterfaceHandle is not null)
                        InterfaceHandle.DangerousAddRef(ref pInterfaceHandle_added_ref);
                    __InterfaceHandel = InterfaceHandle is null ? throw new global::System.ArgumentNullException(nameof(InterfaceHandle)) : (global::Windows.Win32.Devices.Usb.WINUSB_INTERFACE_HANDLE)InterfaceHandle.DangerousGetHandle();
                    // The null count pointer means success is the only result reported directly.
                    return WinUsb_WritePipe(__InterfaceHandel, PipeID, pBuffer, (uint)Buffer.Length, null, Overlapped);
                }
            }
            finally
            {
                // The reference taken at the start is released even if the native call or the
                // marshalling throws.
                if (pInterfaceHandle_added_ref)
                    InterfaceHandle.DangerousRelease();
            }
        }
    }
}
