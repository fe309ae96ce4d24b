/*
 * Binds the device functions of DeviceManagerDll.dll through P/Invoke with the Cdecl convention,
 * and wraps one device handle in an instance. Most members are static externs that take a handle.
 * They return plain values, raw pointers or status codes, or they fill a buffer the caller sizes.
 * DeviceGetADBPath is the one getter that turns its pointer into a managed string. An instance
 * first calls Create, which stores the handle from DeviceCreate. Its two guarded wrappers then
 * pass that handle on, and they do nothing or return -1 while it is still 0.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using EvlaZo.DeviceManagerInterface;

namespace EvlaZo.DeviceInterface
{
    public class DeviceAPI
    {
        /// <summary>
        /// The delegate is marshalled as a native function pointer that the library can call later
        /// along with callback_DeviceManagerHandle. The runtime does not keep the delegate alive
        /// for the native side, so the caller must hold a reference to it for as long as callbacks
        /// may arrive.
        /// </summary>
        [DllImport("DeviceManagerDll.dll", EntryPoint = "DeviceCreate", CallingConvention = CallingConvention.Cdecl)]
        public static extern uint DeviceCreate([MarshalAs(UnmanagedType.FunctionPtr)] DeviceManagerAPI.DeviceManagerCallback callback, IntPtr callback_DeviceManagerHandle);

        [DllImport("DeviceManagerDll.dll", EntryPoint = "DeviceClose", CallingConvention = CallingConvention.Cdecl)]
        public static extern void DeviceClose(uint DeviceHandle);

        /// <summary>
        /// No CharSet is given, so string arguments here and in the other externs are marshalled as
        /// null-terminated ANSI strings. The pointers to them are valid only for the duration of
        /// the call.
        /// </summary>
        [DllImport("DeviceManagerDll.dll", EntryPoint = "DevicePackageInstall", CallingConvention = CallingConvention.Cdecl)]
        public static extern int DevicePackageInstall(uint DeviceHandle, string _path, string _opt);


        /// <summary>
        /// The native side writes the value into _value, which must hold size characters; size is
        /// the buffer length the library is told.
        /// </summary>
        [DllImport("DeviceManagerDll.dll", EntryPoint = "DeviceGetProperty", CallingConvention = CallingConvention.Cdecl)]
        public static extern int DeviceGetProperty(uint DeviceHandle, string _name, StringBuilder _value, int size);


        [DllImport("DeviceManagerDll.dll", EntryPoint = "DeviceGetError", CallingConvention = CallingConvention.Cdecl)]
        public static extern int DeviceGetError(ulong DeviceHandle);

        /// <summary>
        /// StringBuilder is marshalled as a writable character buffer, so it needs a Capacity of at
        /// least size before the call. After the call, the managed text is rebuilt from that buffer
        /// up to its first null character.
        /// </summary>
        [DllImport("DeviceManagerDll.dll", EntryPoint = "DeviceDump", CallingConvention = CallingConvention.Cdecl)]
        public static extern void DeviceDump(uint DeviceHandle, StringBuilder _text, int size);


        [DllImport("DeviceManagerDll.dll", EntryPoint = "DeviceSetADBPath", CallingConvention = CallingConvention.Cdecl)]
        public static extern void DeviceSetADBPath(uint DeviceHandle, string _path);

        /// <summary>
        /// The timeout goes across as an unsigned 64-bit value. DeviceGetADBTimeout returns the
        /// same type, so a value read back can be passed in again without conversion.
        /// </summary>
        [DllImport("DeviceManagerDll.dll", EntryPoint = "DeviceSetADBTimeout", CallingConvention = CallingConvention.Cdecl)]
        public static extern void DeviceSetADBTimeout(uint DeviceHandle, ulong timeout);

        /// <summary>
        /// Returns a pointer to memory on the native side; the public wrapper below copies from it
        /// and never frees it.
        /// </summary>
        [DllImport("DeviceManagerDll.dll", EntryPoint = "DeviceGetADBPath", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr DeviceGetADBPathNative(uint DeviceHandle);

        /// <summary>
        /// Copies the ANSI characters up to the first null into a new managed string. A zero
        /// pointer gives null rather than an exception, so callers must allow for a null path.
        /// </summary>
        public static string DeviceGetADBPath(uint DeviceHandle)
        {
            return Marshal.PtrToStringAnsi(DeviceGetADBPathNative(DeviceHandle));
        }

        [DllImport("DeviceManagerDll.dll", EntryPoint = "DeviceGetADBTimeout", CallingConvention = CallingConvention.Cdecl)]
        public static extern ulong DeviceGetADBTimeout(uint DeviceHandle);

        [DllImport("DeviceManagerDll.dll", EntryPoint = "DeviceGetConnectionType", CallingConvention = CallingConvention.Cdecl)]
        public static extern uint DeviceGetConnectionType(uint DeviceHandle);

        [DllImport("DeviceManagerDll.dll", EntryPoint = "DeviceGetFlags", CallingConvention = CallingConvention.Cdecl)]
        public static extern uint DeviceGetFlags(ulong DeviceHandle);

        [DllImport("DeviceManagerDll.dll", EntryPoint = "DeviceGetVid", CallingConvention = CallingConvention.Cdecl)]
        public static extern uint DeviceGetVid(ulong DeviceHandle);

        [DllImport("DeviceManagerDll.dll", EntryPoint = "DeviceGetPid", CallingConvention = CallingConvention.Cdecl)]
        public static extern uint DeviceGetPid(ulong DeviceHandle);

        [DllImport("DeviceManagerDll.dll", EntryPoint = "DeviceGetADBStatus", CallingConvention = CallingConvention.Cdecl)]
        public static extern uint DeviceGetADBStatus(ulong DeviceHandle);

        [DllImport("DeviceManagerDll.dll", EntryPoint = "DeviceGetIPAddress", CallingConvention = CallingConvention.Cdecl)]
        public static extern uint DeviceGetIPAddress(ulong DeviceHandle);

        [DllImport("DeviceManagerDll.dll", EntryPoint = "DeviceGetForwardFromIPAddress", CallingConvention = CallingConvention.Cdecl)]
        public static extern uint DeviceGetForwardFromIPAddress(ulong DeviceHandle);

        /// <summary>
        /// Returns a raw pointer whose layout this declaration does not describe. Callers have to
        /// read it themselves with Marshal methods, as DeviceGetADBPath does for its string.
        /// </summary>
        [DllImport("DeviceManagerDll.dll", EntryPoint = "DeviceGetForwardFromPorts", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr DeviceGetForwardFromPorts(ulong DeviceHandle);

        /// <summary>
        /// A bool return with no MarshalAs attribute is read as a 4-byte Win32 BOOL, so any
        /// non-zero value becomes true. The same holds for every bool-returning extern in this
        /// class.
        /// </summary>
        [DllImport("DeviceManagerDll.dll", EntryPoint = "DeviceIsADBTCPIPSetup", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool DeviceIsADBTCPIPSetup(ulong handle);

        [DllImport("DeviceManagerDll.dll", EntryPoint = "DeviceIsADBTCPIP", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool DeviceIsADBTCPIP(ulong handle);

        /// <summary>
        /// This getter and the IntPtr getters that follow hand back unmanaged pointers, not
        /// strings. Converting them is left to the caller, and nothing here frees the memory they
        /// point to.
        /// </summary>
        [DllImport("DeviceManagerDll.dll", EntryPoint = "DeviceGetMacAddress", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr DeviceGetMacAddress(ulong DeviceHandle);

        [DllImport("DeviceManagerDll.dll", EntryPoint = "DeviceGetADBSerial", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr DeviceGetADBSerial(ulong DeviceHandle);

        [DllImport("DeviceManagerDll.dll", EntryPoint = "DeviceGetETHSerial", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr DeviceGetETHSerial(ulong DeviceHandle);

        [DllImport("DeviceManagerDll.dll", EntryPoint = "DeviceGetProductName", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr DeviceGetProductName(ulong DeviceHandle);

        [DllImport("DeviceManagerDll.dll", EntryPoint = "DeviceGetProductModel", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr DeviceGetProductModel(ulong DeviceHandle);

        [DllImport("DeviceManagerDll.dll", EntryPoint = "DeviceGetProperties", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr DeviceGetProperties(ulong DeviceHandle);

        [DllImport("DeviceManagerDll.dll", EntryPoint = "DeviceGetAliasName", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr DeviceGetAliasName(ulong DeviceHandle);

        [DllImport("DeviceManagerDll.dll", EntryPoint = "DeviceGetHostName", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr DeviceGetHostName(ulong DeviceHandle);

        [DllImport("DeviceManagerDll.dll", EntryPoint = "DeviceGetOSName", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr DeviceGetOSName(ulong DeviceHandle);

        [DllImport("DeviceManagerDll.dll", EntryPoint = "DeviceGetOSVersion", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr DeviceGetOSVersion(ulong DeviceHandle);

        [DllImport("DeviceManagerDll.dll", EntryPoint = "DeviceGetSDKVersion", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr DeviceGetSDKVersion(ulong DeviceHandle);

        [DllImport("DeviceManagerDll.dll", EntryPoint = "DeviceGetDaemonVersion", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr DeviceGetDaemonVersion(ulong DeviceHandle);

        [DllImport("DeviceManagerDll.dll", EntryPoint = "DeviceGetServiceVersion", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr DeviceGetServiceVersion(ulong DeviceHandle);

        [DllImport("DeviceManagerDll.dll", EntryPoint = "DeviceGetUSBSerial", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr DeviceGetUSBSerial(ulong DeviceHandle);


        [DllImport("DeviceManagerDll.dll", EntryPoint = "DeviceGetUSBSerial2", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr DeviceGetUSBSerial2(uint DeviceHandle);

        [DllImport("DeviceManagerDll.dll", EntryPoint = "DeviceGetUSBVendor", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr DeviceGetUSBVendor(ulong DeviceHandle);

        [DllImport("DeviceManagerDll.dll", EntryPoint = "DeviceGetUSBProduct", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr DeviceGetUSBProduct(ulong DeviceHandle);

        [DllImport("DeviceManagerDll.dll", EntryPoint = "DeviceGetUSBRoot", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr DeviceGetUSBRoot(ulong DeviceHandle);

        [DllImport("DeviceManagerDll.dll", EntryPoint = "DeviceGetUSBGuid", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr DeviceGetUSBGuid(ulong DeviceHandle);

        [DllImport("DeviceManagerDll.dll", EntryPoint = "DeviceGetConnectionTypeString", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr DeviceGetConnectionTypeString(ulong DeviceHandle);

        [DllImport("DeviceManagerDll.dll", EntryPoint = "DeviceGetADBStatusString", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr DeviceGetADBStatusString(ulong DeviceHandle);

        [DllImport("DeviceManagerDll.dll", EntryPoint = "DeviceIsInterfaceEnabled", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool DeviceIsInterfaceEnabled(ulong DeviceHandle);

        [DllImport("DeviceManagerDll.dll", EntryPoint = "DeviceIsDriverInstalled", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool DeviceIsDriverInstalled(ulong DeviceHandle);

        [DllImport("DeviceManagerDll.dll", EntryPoint = "DeviceIsDriverStarted", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool DeviceIsDriverStarted(ulong DeviceHandle);

        [DllImport("DeviceManagerDll.dll", EntryPoint = "DeviceIsADBDevices", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool DeviceIsADBDevices(ulong DeviceHandle);

        [DllImport("DeviceManagerDll.dll", EntryPoint = "DeviceIsForwarded", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool DeviceIsForwarded(ulong DeviceHandle);

        [DllImport("DeviceManagerDll.dll", EntryPoint = "DeviceIsServiceStarted", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool DeviceIsServiceStarted(ulong DeviceHandle);

        [DllImport("DeviceManagerDll.dll", EntryPoint = "DeviceIsDaemonStarted", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool DeviceIsDaemonStarted(ulong DeviceHandle);

        [DllImport("DeviceManagerDll.dll", EntryPoint = "DeviceIsReady", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool DeviceIsReady(ulong DeviceHandle);

        [DllImport("DeviceManagerDll.dll", EntryPoint = "DeviceGetProductManufacturer", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr DeviceGetProductManufacturer(ulong DeviceHandle);

        [DllImport("DeviceManagerDll.dll", EntryPoint = "DeviceGetProductBrand", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr DeviceGetProductBrand(ulong DeviceHandle);


        [DllImport("DeviceManagerDll.dll", EntryPoint = "DeviceGetADB", CallingConvention = CallingConvention.Cdecl)]
        public static extern uint DeviceGetADB(uint DeviceHandle);


        /// <summary>
        /// The options default applies only to managed callers; every argument is still passed
        /// to native code. When output is null the library gets a null pointer, with output_size
        /// 0. The exit codes come back through _exitcode and _subexitcode, as SyncCall's does.
        /// </summary>
        [DllImport("DeviceManagerDll.dll", EntryPoint = "ADBShell", CallingConvention = CallingConvention.Cdecl)]
        public static extern int ADBShell(uint handle, string _serial, string _cmdline, string _input, StringBuilder _output, int output_size, out ulong _exitcode, out ulong _subexitcode, uint options = 15);
        /// <summary>
        /// ref string makes the marshaller pass the address of an ANSI string pointer, so the
        /// library can replace that pointer. After the call, result becomes a new managed string
        /// read from whatever pointer is left there.
        /// </summary>
        [DllImport("DeviceManagerDll.dll", EntryPoint = "ADBShellSscanf", CallingConvention = CallingConvention.Cdecl)]
        public static extern int ADBShellSscanf(uint handle, string serial, string cmdline, string format, ref string result);


        /// <summary>
        /// The service calls return the library's int status unchanged. The instance method
        /// DeviceServiceUninstall below adds -1 for the case where no handle exists.
        /// </summary>
        [DllImport("DeviceManagerDll.dll", EntryPoint = "DeviceServiceInstall", CallingConvention = CallingConvention.Cdecl)]
        public static extern int DeviceServiceInstall(uint handle);

        [DllImport("DeviceManagerDll.dll", EntryPoint = "DeviceServiceUninstall", CallingConvention = CallingConvention.Cdecl)]
        public static extern int DeviceServiceUninstall(uint handle);

        [DllImport("DeviceManagerDll.dll", EntryPoint = "DeviceServiceInstallCheck", CallingConvention = CallingConvention.Cdecl)]
        public static extern int DeviceServiceInstallCheck(uint handle);

        [DllImport("DeviceManagerDll.dll", EntryPoint = "DeviceServiceInstallApk", CallingConvention = CallingConvention.Cdecl)]
        public static extern int DeviceServiceInstallApk(uint handle, string file_name, string package_name);

        [DllImport("DeviceManagerDll.dll", EntryPoint = "DeviceServiceUninstallApk", CallingConvention = CallingConvention.Cdecl)]
        public static extern int DeviceServiceUninstallApk(uint handle, string package_name);


        /// <summary>
        /// SyncCall takes no device handle. output is a raw pointer, so the caller allocates an
        /// unmanaged buffer that output_size describes, reads the result back from it and frees it
        /// afterwards. The library writes p_exitcode as an out value.
        /// </summary>
        [DllImport("DeviceManagerDll.dll", EntryPoint = "SyncCall", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SyncCall(string cmdline, IntPtr output, int output_size, out uint p_exitcode, uint timeout_ms);


        /// <summary>
        /// Handle from the last Create call. 0 means none has been created, and the guarded
        /// wrappers check for that value to skip the native call.
        /// </summary>
        private uint DeviceHandle = 0;

        /// <summary>
        /// Leaves DeviceHandle at 0, so the wrappers do nothing until Create runs.
        /// </summary>
        public DeviceAPI()
        {

        }

        /// <summary>
        /// Stores whatever DeviceCreate returns, including 0, and returns 0 in every case. Success
        /// therefore shows only as a non-zero DeviceHandle, and a second call overwrites the
        /// earlier handle.
        /// </summary>
        public int Create([MarshalAs(UnmanagedType.FunctionPtr)] DeviceManagerAPI.DeviceManagerCallback callback, IntPtr callback_DeviceManagerHandle)
        {
            DeviceHandle = DeviceAPI.DeviceCreate(callback, callback_DeviceManagerHandle);
            return 0;
        }
        /// <summary>
        /// Does nothing while DeviceHandle is 0.
        /// </summary>
        public void DeviceSetADBPath(string path)
        {
            if (DeviceHandle != 0)
            {
                // The two-argument call resolves to the static extern of the same name, not back
                // to this one-argument method, so there is no recursion.
                DeviceAPI.DeviceSetADBPath(DeviceHandle, path);
            }
        }
        /// <summary>
        /// Returns -1 while no handle exists; otherwise it returns the status from the library as
        /// is.
        /// </summary>
        public int DeviceServiceUninstall()
        {
            if (DeviceHandle != 0)
                return DeviceAPI.DeviceServiceUninstall(DeviceHandle);
            return -1;
        }
    }
}
