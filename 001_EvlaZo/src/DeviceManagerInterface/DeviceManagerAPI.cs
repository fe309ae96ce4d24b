/*
 * Binds the exported functions of DeviceManagerDll.dll and wraps them in an instance class that
 * carries one native device-manager handle. The constructor gets that handle from
 * DeviceManagerCreate, and the setters push paths, directories, command lines, ports and switches
 * to the native side. Start hands over a Cdecl callback through which native code can call back
 * with a message handle and three integers, and Stop ends management and zeroes the handle. After
 * Stop every wrapper passes 0 until Create stores a new handle. Status codes come back unchanged
 * except from Create and Stop.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace EvlaZo.DeviceManagerInterface
{
    /// <summary>
    /// Public, and every import in it is public static, so callers can also reach the native
    /// functions directly by passing a handle of their own.
    /// </summary>
    public class DeviceManagerAPI
    {
        /// <summary>
        /// Returns the handle that the constructor and Create store; 0 is the value Create treats
        /// as failure.
        /// </summary>
        [DllImport("DeviceManagerDll.dll", EntryPoint = "DeviceManagerCreate", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 DeviceManagerCreate(); //创建设备管理器

        [DllImport("DeviceManagerDll.dll", EntryPoint = "DeviceManagerClose", CallingConvention = CallingConvention.Cdecl)]
        public static extern void DeviceManagerClose(UInt32 DeviceManagerHandle); //关闭设备管理器

        /// <summary>
        /// The callback is marshalled as a raw function pointer, and that pointer does not keep the
        /// delegate alive. Whoever calls Start must hold a reference to the delegate for as long as
        /// native code may invoke it, or the garbage collector can reclaim it. The two IntPtr
        /// arguments are passed through as plain values.
        /// </summary>
        [DllImport("DeviceManagerDll.dll", EntryPoint = "DeviceManagerStart", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 DeviceManagerStart(UInt32 DeviceManagerHandle, [MarshalAs(UnmanagedType.FunctionPtr)] DeviceManagerCallback callback, IntPtr callback_DeviceManagerHandle, IntPtr hwnd); //开始管理设备

        /// <summary>
        /// Stop calls this but drops its Int32 result.
        /// </summary>
        [DllImport("DeviceManagerDll.dll", EntryPoint = "DeviceManagerStop", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 DeviceManagerStop(UInt32 DeviceManagerHandle);//结束管理设备  

        /// <summary>
        /// Scan returns this Int32 to its caller unchanged.
        /// </summary>
        [DllImport("DeviceManagerDll.dll", EntryPoint = "DeviceManagerScan", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 DeviceManagerScan(UInt32 DeviceManagerHandle); //设备扫描

        /// <summary>
        /// Reached through ServiceRestart; the serial is sent as a null-terminated ANSI string.
        /// </summary>
        [DllImport("DeviceManagerDll.dll", EntryPoint = "DeviceManagerServiceRestart", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 DeviceManagerServiceRestart(UInt32 handle, [MarshalAs(UnmanagedType.LPStr)]string _adb_serial);

        /* 按进程名查进程号（无此进程时返回0） */
        [DllImport("DeviceManagerDll.dll", EntryPoint = "SystemGetProcessIdByName", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 SystemGetProcessIdByName([MarshalAs(UnmanagedType.LPStr)] String _process_name);

        /* 查占用本机端口的进程路径，写入_path（最多_size个字符） */
        [DllImport("DeviceManagerDll.dll", EntryPoint = "SystemGetProcessPathByPort", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 SystemGetProcessPathByPort(Int32 _port, [MarshalAs(UnmanagedType.LPStr)] StringBuilder _path, Int32 _size);

        /* 设置USB设备白名单路径 */
        [DllImport("DeviceManagerDll.dll", EntryPoint = "DeviceManagerSetUSBWhiteListPath", CallingConvention = CallingConvention.Cdecl)]
        public static extern void DeviceManagerSetUSBWhiteListPath(UInt32 DeviceManagerHandle, [MarshalAs(UnmanagedType.LPStr)] String _path);

        /* 设置USB设备黑名单路径 */
        [DllImport("DeviceManagerDll.dll", EntryPoint = "DeviceManagerSetUSBBlackListPath", CallingConvention = CallingConvention.Cdecl)]
        public static extern void DeviceManagerSetUSBBlackListPath(UInt32 DeviceManagerHandle, [MarshalAs(UnmanagedType.LPStr)] String _path);

        /* 设置USB设备忽略名单路径 */
        [DllImport("DeviceManagerDll.dll", EntryPoint = "DeviceManagerSetIgnoreListPath", CallingConvention = CallingConvention.Cdecl)]
        public static extern void DeviceManagerSetIgnoreListPath(UInt32 DeviceManagerHandle, [MarshalAs(UnmanagedType.LPStr)] String _path);

        /* 设置ADB路径（platform-tool路径) */
        [DllImport("DeviceManagerDll.dll", EntryPoint = "DeviceManagerSetADBPath", CallingConvention = CallingConvention.Cdecl)]
        public static extern void DeviceManagerSetADBPath(UInt32 DeviceManagerHandle, [MarshalAs(UnmanagedType.LPStr)] String _path);

        /* 设置ADB(platform-tool路径)命令响应超时时间 */
        [DllImport("DeviceManagerDll.dll", EntryPoint = "DeviceManagerSetADBTimeout", CallingConvention = CallingConvention.Cdecl)]
        public static extern void DeviceManagerSetADBTimeout(UInt32 DeviceManagerHandle, UInt64 timeout);

        /* 设置service在设备上的安装环境工作 (该工作会将服务可执行文件执行文件 或 安装包安装到设备上)   */
        [DllImport("DeviceManagerDll.dll", EntryPoint = "DeviceManagerSetServiceInstallEnable", CallingConvention = CallingConvention.Cdecl)]
        public static extern void DeviceManagerSetServiceInstallEnable(UInt32 DeviceManagerHandle, Boolean enable);

        /* 设置service在设备上的启动服务状态检测与启动工作(该工作完成服务安装完成的检测 与 设备上服务启动检测 并启动服务(如未启动)) */
        [DllImport("DeviceManagerDll.dll", EntryPoint = "DeviceManagerSetServiceStartEnable", CallingConvention = CallingConvention.Cdecl)]
        public static extern void DeviceManagerSetServiceStartEnable(UInt32 DeviceManagerHandle, Boolean enable);

        /* 设置deamon在设备上的安装环境工作 (该工作会将守护进程执行文件 或 安装包安装到设备上，优先运行于安卓系统时区) */
        [DllImport("DeviceManagerDll.dll", EntryPoint = "DeviceManagerSetDaemonInstallEnable", CallingConvention = CallingConvention.Cdecl)]
        public static extern void DeviceManagerSetDaemonInstallEnable(UInt32 DeviceManagerHandle, Boolean enable);

        /* 设置deamon在设备上的启动守护进程状态检测与启动工作(该工作完成守护进程安装完成的检测 与 设备上守护进程启动检测 并启动守护进程(如未启动)) */
        [DllImport("DeviceManagerDll.dll", EntryPoint = "DeviceManagerSetDaemonStartEnable", CallingConvention = CallingConvention.Cdecl)]
        public static extern void DeviceManagerSetDaemonStartEnable(UInt32 DeviceManagerHandle, Boolean enable);

        /* 设置安卓数据根目录  */
        [DllImport("DeviceManagerDll.dll", EntryPoint = "DeviceManagerSetAndroidDataDir", CallingConvention = CallingConvention.Cdecl)]
        public static extern void DeviceManagerSetAndroidDataDir(UInt32 DeviceManagerHandle, [MarshalAs(UnmanagedType.LPStr)] String _dir);

        /* 设置安卓临时目录  */
        [DllImport("DeviceManagerDll.dll", EntryPoint = "DeviceManagerSetAndroidTempDir", CallingConvention = CallingConvention.Cdecl)]
        public static extern void DeviceManagerSetAndroidTempDir(UInt32 DeviceManagerHandle, [MarshalAs(UnmanagedType.LPStr)] String _dir);

        /* 设置安卓SD卡目录 */
        [DllImport("DeviceManagerDll.dll", EntryPoint = "DeviceManagerSetAndroidSDCardDir", CallingConvention = CallingConvention.Cdecl)]
        public static extern void DeviceManagerSetAndroidSDCardDir(UInt32 DeviceManagerHandle, [MarshalAs(UnmanagedType.LPStr)] String _dir);

        /* 设置版本检验本地路径 (用于检测守护进程和服务进程是否要更新) */
        [DllImport("DeviceManagerDll.dll", EntryPoint = "DeviceManagerSetVersionLocalPath", CallingConvention = CallingConvention.Cdecl)]
        public static extern void DeviceManagerSetVersionLocalPath(UInt32 DeviceManagerHandle, [MarshalAs(UnmanagedType.LPStr)] String _path);

        /* 设置版本检验远程路径 (用于检测守护进程和服务进程是否要更新) */
        [DllImport("DeviceManagerDll.dll", EntryPoint = "DeviceManagerSetVersionRemotePath", CallingConvention = CallingConvention.Cdecl)]
        public static extern void DeviceManagerSetVersionRemotePath(UInt32 DeviceManagerHandle, [MarshalAs(UnmanagedType.LPStr)] String _path);

        /* 设置守护进程文件名 */
        [DllImport("DeviceManagerDll.dll", EntryPoint = "DeviceManagerSetDaemonFileName", CallingConvention = CallingConvention.Cdecl)]
        public static extern void DeviceManagerSetDaemonFileName(UInt32 DeviceManagerHandle, [MarshalAs(UnmanagedType.LPStr)] String _name);

        /* 设置守护进程本地文件目录 */
        [DllImport("DeviceManagerDll.dll", EntryPoint = "DeviceManagerSetDaemonLocalDir", CallingConvention = CallingConvention.Cdecl)]
        public static extern void DeviceManagerSetDaemonLocalDir(UInt32 DeviceManagerHandle, [MarshalAs(UnmanagedType.LPStr)] String _dir);

        /* 设置服务进程本地文件目录  */
        [DllImport("DeviceManagerDll.dll", EntryPoint = "DeviceManagerSetServiceLocalDir", CallingConvention = CallingConvention.Cdecl)]
        public static extern void DeviceManagerSetServiceLocalDir(UInt32 DeviceManagerHandle, [MarshalAs(UnmanagedType.LPStr)] String _dir);

        /* 设置守护进程启动命令行 */
        [DllImport("DeviceManagerDll.dll", EntryPoint = "DeviceManagerSetDaemonStartCmdline", CallingConvention = CallingConvention.Cdecl)]
        public static extern void DeviceManagerSetDaemonStartCmdline(UInt32 DeviceManagerHandle, [MarshalAs(UnmanagedType.LPStr)] String _cmdline);

        /* 设置安装包名称 */
        [DllImport("DeviceManagerDll.dll", EntryPoint = "DeviceManagerSetPackageName", CallingConvention = CallingConvention.Cdecl)]
        public static extern void DeviceManagerSetPackageName(UInt32 DeviceManagerHandle, [MarshalAs(UnmanagedType.LPStr)] String _name);

        /* 设置安装包文件名 */
        [DllImport("DeviceManagerDll.dll", EntryPoint = "DeviceManagerSetPackageFileName", CallingConvention = CallingConvention.Cdecl)]
        public static extern void DeviceManagerSetPackageFileName(UInt32 DeviceManagerHandle, [MarshalAs(UnmanagedType.LPStr)] String _name);

        /* 设置安装包本地目录 */
        [DllImport("DeviceManagerDll.dll", EntryPoint = "DeviceManagerSetPackageLocalDir", CallingConvention = CallingConvention.Cdecl)]
        public static extern void DeviceManagerSetPackageLocalDir(UInt32 DeviceManagerHandle, [MarshalAs(UnmanagedType.LPStr)] String _dir);

        /* 设置服务进程启动命令行 */
        [DllImport("DeviceManagerDll.dll", EntryPoint = "DeviceManagerSetServiceStartCmdline", CallingConvention = CallingConvention.Cdecl)]
        public static extern void DeviceManagerSetServiceStartCmdline(UInt32 DeviceManagerHandle, [MarshalAs(UnmanagedType.LPStr)] String _cmdline);

        /* 设置服务进程关闭命令行  */
        [DllImport("DeviceManagerDll.dll", EntryPoint = "DeviceManagerSetServiceStopCmdline", CallingConvention = CallingConvention.Cdecl)]
        public static extern void DeviceManagerSetServiceStopCmdline(UInt32 DeviceManagerHandle, [MarshalAs(UnmanagedType.LPStr)] String _cmdline);

        /* 设置PC端 与 设备端的端口映射关系 (设置映射的起始端口) */
        [DllImport("DeviceManagerDll.dll", EntryPoint = "DeviceManagerSetForwardFromPortBegin", CallingConvention = CallingConvention.Cdecl)]
        public static extern void DeviceManagerSetForwardFromPortBegin(UInt32 DeviceManagerHandle, UInt16 port);

        /* 设置PC端 与 设备端的端口映射关系 (设置映射的结束端口)  */
        [DllImport("DeviceManagerDll.dll", EntryPoint = "DeviceManagerSetForwardFromPortEnd", CallingConvention = CallingConvention.Cdecl)]
        public static extern void DeviceManagerSetForwardFromPortEnd(UInt32 DeviceManagerHandle, UInt16 port);

        /* 设置设备端口列表  */
        [DllImport("DeviceManagerDll.dll", EntryPoint = "DeviceManagerSetForwardToPorts", CallingConvention = CallingConvention.Cdecl)]
        public static extern void DeviceManagerSetForwardToPorts(UInt32 DeviceManagerHandle, UInt16[] _ports);

        /* 设置日志等级 */
        [DllImport("DeviceManagerDll.dll", EntryPoint = "DeviceManagerSetLogLevel", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 DeviceManagerSetLogLevel(Int32 level);

        /* 设置日志文件输出路径 */
        [DllImport("DeviceManagerDll.dll", EntryPoint = "DeviceManagerSetLogFilePath", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 DeviceManagerSetLogFilePath([MarshalAs(UnmanagedType.LPStr)] String path);

        /* 设置日志文件输出句柄 */
        [DllImport("DeviceManagerDll.dll", EntryPoint = "DeviceManagerSetLogFileHandle", CallingConvention = CallingConvention.Cdecl)]
        public static extern void DeviceManagerSetLogFileHandle(EvlaZo.Common.FileOperate _fp);

        /* 清空或关闭日志输出流  */
        [DllImport("DeviceManagerDll.dll", EntryPoint = "DeviceManagerCleanLog", CallingConvention = CallingConvention.Cdecl)]
        public static extern void DeviceManagerCleanLog();

        /// <summary>
        /// Reached through StartActive, which forwards its serial and the result unchanged.
        /// </summary>
        [DllImport("DeviceManagerDll.dll", EntryPoint = "DeviceManagerServiceActive", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 DeviceManagerServiceActive(UInt32 DeviceManagerHandle, [MarshalAs(UnmanagedType.LPStr)] String _adb_serial);

        /// <summary>
        /// Returns a pointer to native text rather than a string, so the marshaller copies nothing.
        /// The conversion happens in GetADBPath, which treats IntPtr.Zero as an empty path.
        /// </summary>
        [DllImport("DeviceManagerDll.dll", EntryPoint = "DeviceManagerGetADBPath", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr DeviceManagerGetADBPath(UInt32 DeviceManagerHandle);

        /* GetProcessIdByPort       */
        [DllImport("DeviceManagerDll.dll", EntryPoint = "GetProcessIdByPort", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 GetProcessIdByPort(UInt16 port);

        /* GetProcessPathByPort     */
        [DllImport("DeviceManagerDll.dll", EntryPoint = "GetProcessPathByPort", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 GetProcessPathByPort(UInt16 port, [Out]StringBuilder _path, Int32 size);

        /* GetProcessIdByName       */
        [DllImport("DeviceManagerDll.dll", EntryPoint = "GetProcessIdByName", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 GetProcessIdByName(String name);

        /// <summary>
        /// A C# bool parameter with no MarshalAs is passed as a 4-byte Win32 BOOL, nonzero for
        /// true, the same as the Boolean parameters above.
        /// </summary>
        [DllImport("DeviceManagerDll.dll", EntryPoint = "DeviceManagerSetADBTCPIPEnable", CallingConvention = CallingConvention.Cdecl)]
        public static extern void DeviceManagerSetADBTCPIPEnable(UInt32 DeviceManagerHandle, [MarshalAs(UnmanagedType.LPStr)] String _adb_serial, bool enable);

        /// <summary>
        /// Called by the DeviceManagerADBConnect wrapper, which passes its single string argument
        /// straight into _adb_ip_port.
        /// </summary>
        [DllImport("DeviceManagerDll.dll", EntryPoint = "DeviceManagerADBConnect", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 DeviceManagerADBConnect(UInt32 DeviceManagerHandle, [MarshalAs(UnmanagedType.LPStr)] String _adb_ip_port);

        /// <summary>
        /// This import has no MarshalAs on serial; with DllImport's default ANSI character set the
        /// string is still sent as ANSI, matching the LPStr parameters.
        /// </summary>
        [DllImport("DeviceManagerDll.dll", EntryPoint = "DeviceManagerADBDisconnect", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 DeviceManagerADBDisconnect(UInt32 DeviceManagerHandle, string serial);


        [DllImport("DeviceManagerDll.dll", EntryPoint = "DeviceManagerADBWaitDevice", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 DeviceManagerADBWaitDevice(UInt32 DeviceManagerHandle, [MarshalAs(UnmanagedType.LPStr)] String _adb_serial);



        /// <summary>
        /// The port travels as a 32-bit signed integer, unlike the UInt16 forward ports.
        /// </summary>
        [DllImport("DeviceManagerDll.dll", EntryPoint = "DeviceManagerADBSetDaemonPort", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 DeviceManagerADBSetDaemonPort(UInt32 DeviceManagerHandle, [MarshalAs(UnmanagedType.LPStr)] String _adb_serial, Int32 port);

        /// <summary>
        /// Same switch pattern as the install and start enables: a Boolean crossing as a 4-byte
        /// BOOL, with no status returned.
        /// </summary>
        [DllImport("DeviceManagerDll.dll", EntryPoint = "DeviceManagerSetFastConnectionEnable", CallingConvention = CallingConvention.Cdecl)]
        public static extern void DeviceManagerSetFastConnectionEnable(UInt32 DeviceManagerHandle, Boolean enable);



        /// <summary>
        /// Turns a native char pointer into a managed string. It reads a null-terminated ANSI
        /// string first, and when that yields null it copies a fixed block of bytes and decodes
        /// them as UTF-8.
        /// </summary>
        private string GetStringFromIntPtr(IntPtr str)
        {
            // Size of the fallback copy. The fallback always reads 16 bytes whatever the text
            // length, and any zero bytes after the text decode as '\0' characters that stay in the
            // result.
            int maxLength = 16;
            // PtrToStringAnsi stops at the first zero byte, so the bytes 'a','d','b',0 give the
            // three-character string "adb".
            string str1 = Marshal.PtrToStringAnsi(str);
            if (str1 == null)
            {
                byte[] strChar;
                strChar = new byte[maxLength];

                Marshal.Copy(str, strChar, 0, maxLength);
                return Encoding.UTF8.GetString(strChar);
            }
            else
                return str1;

        }

        //DeviceManager回调函数声明
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate Int32 DeviceManagerCallback(IntPtr message_DeviceManagerHandle, UInt32 msg, UInt32 wparam, UInt32 lparam);

        /// <summary>
        /// The single native handle shared by every wrapper: set by the constructor and by Create,
        /// and cleared to 0 by Stop.
        /// </summary>
        private UInt32 DeviceManagerHandle = 0;

        public DeviceManagerAPI()
        {
            // Creates the native manager immediately, so a freshly built instance already holds a
            // handle. A zero result is stored as is; only Create reports it.
            DeviceManagerHandle = DeviceManagerCreate();
            // Logs after the create call, whatever handle it returned.
            Log.UserInfo("", this.GetType().Name, "", "New Device Manager API OBJ");
        }

        /// <summary>
        /// Replaces the stored handle with a new one from DeviceManagerCreate and maps the result
        /// to a status: a 0 handle gives -1, any other gives 0. After Stop the field is 0, and this
        /// is the only member that fills it again.
        /// </summary>
        public Int32 Create()
        {
            DeviceManagerHandle = DeviceManagerCreate();
            if (DeviceManagerHandle == 0)
            {
                return -1;
            }
            else
                return 0;
        }

        /// <summary>
        /// Returns the native ADB path, or an empty string when the native side returns a null
        /// pointer.
        /// </summary>
        public string GetADBPath()
        {
            string path = "";
            IntPtr _path = DeviceManagerGetADBPath(DeviceManagerHandle);
            // Guarding IntPtr.Zero here means GetStringFromIntPtr only ever gets a nonzero pointer
            // from this caller.
            if (_path != IntPtr.Zero)
            {
                path = GetStringFromIntPtr(_path);
            }
            return path;
        }

        /// <summary>
        /// The finalizer body is empty, so collecting an instance makes no native call with the
        /// handle.
        /// </summary>
        ~DeviceManagerAPI()
        {

        }



        /// <summary>
        /// Forwards the ADB serial and this instance's handle to DeviceManagerServiceActive and
        /// returns its status untouched.
        /// </summary>
        public Int32 StartActive(string _adb_serial)
        {
            return DeviceManagerServiceActive(DeviceManagerHandle, _adb_serial);
        }

        /// <summary>
        /// Begins native management with the stored handle; see the import above for why the
        /// delegate must outlive this call.
        /// </summary>
        public Int32 Start(DeviceManagerCallback callback, IntPtr callback_DeviceManagerHandle, IntPtr hwnd)
        {
            return DeviceManagerStart(DeviceManagerHandle, callback, callback_DeviceManagerHandle, hwnd);
        }

        /* 停止设备扫描和管理 */
        public Int32 Stop()
        {
            // The native stop runs first, while the handle is still set; its result is ignored.
            DeviceManagerStop(DeviceManagerHandle);
            // From here on every wrapper passes 0 as the handle until Create runs again.
            DeviceManagerHandle = 0;
            // Reports 0 regardless of what the native stop returned.
            return 0;
        }

        /* 强制执行设备扫描一次 */
        public Int32 Scan()
        {
            // The status of the forced scan comes straight from native code; the wrapper neither
            // retries nor waits.
            return DeviceManagerScan(DeviceManagerHandle);
        }

        /* 设置USB设备忽略名单路径(该忽略名单中的设备将会被设备服务直接忽略 不执行任何动作) */
        public void SetIgnoreListPath(string _path)
        {
            // List-path setters like this one and the two below pass one ANSI path with the stored
            // handle and return nothing, so an unusable path produces no status here.
            DeviceManagerSetIgnoreListPath(DeviceManagerHandle, _path);
        }

        /* 设置USB设备白名单路径(该白名单中的设备将会被设备服务专门管理并强制进入呈现状态) */
        public void SetUSBWhiteListPath(string _path)
        {
            DeviceManagerSetUSBWhiteListPath(DeviceManagerHandle, _path);
        }

        /* 设置USB设备黑名单路径(该黑名单中的设备将会被设备服务忽略并强制进入非呈现状态) */
        public void SetUSBBlackListPath(string _path)
        {
            DeviceManagerSetUSBBlackListPath(DeviceManagerHandle, _path);
        }

        /* 设置ADB路径（platform-tool路径) */
        public void SetADBPath(string _path)
        {
            // Only the path string crosses; nothing on the managed side checks that it exists.
            DeviceManagerSetADBPath(DeviceManagerHandle, _path);
        }

        /* 设置ADB(platform-tool路径)命令响应超时时间 */
        public void SetADBTimeout(ulong timeout)
        {
            // The ulong is passed as a 64-bit value with no conversion, so its unit is whatever
            // the native side expects.
            DeviceManagerSetADBTimeout(DeviceManagerHandle, timeout);
        }

        /* 设置service在设备上的安装环境工作 (该工作会将服务可执行文件执行文件 或 安装包安装到设备上)   */
        public void SetServiceInstallEnable(bool enable)
        {
            // The four enable switches here and below each cross as a 4-byte BOOL with the stored
            // handle and report nothing back, so their effect shows only in native behaviour.
            DeviceManagerSetServiceInstallEnable(DeviceManagerHandle, enable);
        }

        /* 设置service在设备上的启动服务状态检测与启动工作(该工作完成服务安装完成的检测 与 设备上服务启动检测 并启动服务(如未启动)) */
        public void SetServiceStartEnable(bool enable)
        {
            DeviceManagerSetServiceStartEnable(DeviceManagerHandle, enable);
        }

        /* 设置deamon在设备上的安装环境工作 (该工作会将守护进程执行文件 或 安装包安装到设备上，优先运行于安卓系统时区) */
        public void SetDaemonInstallEnable(bool enable)
        {
            // Separate from SetServiceInstallEnable: daemon and service switches go to different
            // native entry points and can be set independently.
            DeviceManagerSetDaemonInstallEnable(DeviceManagerHandle, enable);
        }

        /* 设置deamon在设备上的启动守护进程状态检测与启动工作(该工作完成守护进程安装完成的检测 与 设备上守护进程启动检测 并启动守护进程(如未启动)) */
        public void SetDaemonStartEnable(bool enable)
        {
            DeviceManagerSetDaemonStartEnable(DeviceManagerHandle, enable);
        }

        /* 设置安卓数据根目录  */
        public void SetAndroidDataDir(string _dir)
        {
            // The three Android directory setters pass their text unchanged; no separator is added
            // or checked here.
            DeviceManagerSetAndroidDataDir(DeviceManagerHandle, _dir);
        }

        /* 设置安卓临时目录  */
        public void SetAndroidTempDir(string _dir)
        {
            DeviceManagerSetAndroidTempDir(DeviceManagerHandle, _dir);
        }

        /* 设置安卓SD卡目录 */
        public void SetAndroidSDCardDir(string _dir)
        {
            DeviceManagerSetAndroidSDCardDir(DeviceManagerHandle, _dir);
        }

        /* 设置版本检验本地路径 (用于检测守护进程和服务进程是否要更新) */
        public void SetVersionLocalPath(string _path)
        {
            // Local and remote version paths go to separate entry points, so each must be set on
            // its own.
            DeviceManagerSetVersionLocalPath(DeviceManagerHandle, _path);
        }

        /* 设置版本检验远程路径 (用于检测守护进程和服务进程是否要更新) */
        public void SetVersionRemotePath(string _path)
        {
            DeviceManagerSetVersionRemotePath(DeviceManagerHandle, _path);
        }

        /* 设置安装包名称 */
        public void SetPackageName(string _name)
        {
            // Package name and package file name are two strings sent to separate native entry
            // points; setting one does not fill the other.
            DeviceManagerSetPackageName(DeviceManagerHandle, _name);
        }

        /* 设置安装包文件名 */
        public void SetPackageFileName(string _name)
        {
            DeviceManagerSetPackageFileName(DeviceManagerHandle, _name);
        }

        /* 设置安装包本地目录 */
        public void SetPackageLocalDir(string _dir)
        {
            DeviceManagerSetPackageLocalDir(DeviceManagerHandle, _dir);
        }

        /* 设置服务进程启动命令行 */
        public void SetServiceStartCmdline(string _cmdline)
        {
            // Start and stop command lines are each one ANSI string; any quoting or argument
            // splitting is left to the native side.
            DeviceManagerSetServiceStartCmdline(DeviceManagerHandle, _cmdline);
        }

        /* 设置服务进程关闭命令行  */
        public void SetServiceStopCmdline(string _cmdline)
        {
            DeviceManagerSetServiceStopCmdline(DeviceManagerHandle, _cmdline);
        }

        /* 设置守护进程文件名 */
        public void SetDaemonFileName(string _name)
        {
            // Daemon file name, local directory and start command line are three independent
            // setters; nothing here ties them together or checks the order they are called in.
            DeviceManagerSetDaemonFileName(DeviceManagerHandle, _name);
        }

        /* 设置守护进程本地文件目录 */
        public void SetDaemonLocalDir(string _dir)
        {
            DeviceManagerSetDaemonLocalDir(DeviceManagerHandle, _dir);
        }

        /* 设置服务进程本地文件目录  */
        public void SetServiceLocalDir(string _dir)
        {
            DeviceManagerSetServiceLocalDir(DeviceManagerHandle, _dir);
        }

        /* 设置守护进程启动命令行 */
        public void SetDaemonStartCmdline(string _cmdline)
        {
            DeviceManagerSetDaemonStartCmdline(DeviceManagerHandle, _cmdline);
        }

        /* 设置PC端 与 设备端的端口映射关系 (设置映射的起始端口) */
        public void SetForwardFromPortBegin(UInt16 port)
        {
            // Begin and end ports are sent in two calls as UInt16, so each is limited to 0 to
            // 65535; the managed side does not check that begin is below end.
            DeviceManagerSetForwardFromPortBegin(DeviceManagerHandle, port);
        }

        /* 设置PC端 与 设备端的端口映射关系 (设置映射的结束端口)  */
        public void SetForwardFromPortEnd(UInt16 port)
        {
            DeviceManagerSetForwardFromPortEnd(DeviceManagerHandle, port);
        }

        /* 设置设备端口列表  */
        public void SetForwardToPorts(UInt16[] _ports)
        {
            // The array crosses as a pointer to its first element with no length argument, and a
            // null array is passed as a null pointer.
            DeviceManagerSetForwardToPorts(DeviceManagerHandle, _ports);
        }

        /* 重启服务  */
        public Int32 ServiceRestart(string adb_serial)
        {
            // Returns the native restart status for that serial as is.
            return DeviceManagerServiceRestart(DeviceManagerHandle, adb_serial);
        }


        /// <summary>
        /// Instance overload that shares the import's name. The call inside has three arguments, so
        /// it binds to the static import rather than back to this method.
        /// </summary>
        public void DeviceManagerSetADBTCPIPEnable(string _adb_serial, bool enable)
        {
            DeviceManagerSetADBTCPIPEnable(DeviceManagerHandle, _adb_serial, enable);
        }

        /// <summary>
        /// Same name-sharing pattern: the two-argument call inside resolves to the static import,
        /// not to this one-argument method.
        /// </summary>
        public Int32 DeviceManagerADBDisconnect(string _adb_serial)
        {
            return DeviceManagerADBDisconnect(DeviceManagerHandle, _adb_serial);
        }

        /// <summary>
        /// The argument is named as a serial but lands unchanged in the import's _adb_ip_port
        /// parameter.
        /// </summary>
        public Int32 DeviceManagerADBConnect(String _adb_serial)
        {
            return DeviceManagerADBConnect(DeviceManagerHandle, _adb_serial);
        }

        /// <summary>
        /// Forwards the serial and port with the stored handle; the port is not range-checked here.
        /// </summary>
        public Int32 DeviceManagerADBSetDaemonPort(String _adb_serial, Int32 port)
        {
            return DeviceManagerADBSetDaemonPort(DeviceManagerHandle, _adb_serial, port);
        }

        /// <summary>
        /// One-argument instance form of the fast-connection switch; the inner call, which adds the
        /// handle, resolves to the static import.
        /// </summary>
        public void DeviceManagerSetFastConnectionEnable(bool enable)
        {
            DeviceManagerSetFastConnectionEnable(DeviceManagerHandle, enable);
        }

    }

}
