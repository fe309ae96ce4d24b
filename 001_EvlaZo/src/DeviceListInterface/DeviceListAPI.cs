/*
 * Declares static entry points into DeviceManagerDll.dll for a native container of device-manager
 * handles, reached by serial string or by index, plus a small instance wrapper around them. Each
 * import takes the container handle as its first argument. The instance methods supply that handle
 * from DeviceListHandle, which starts at 0 and changes only through DeviceListInterface, so that
 * call has to come before the others on an instance. The wrappers hand integer results back
 * unchanged, and strings cross as ANSI text.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace EvlaZo.DeviceListInterface
{
    class DeviceListAPI
    {
        /* 创建设备管理器容器 */
        [DllImport("DeviceManagerDll.dll", EntryPoint = "DeviceListCreate", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 DeviceListCreate();

        /* 关闭设备管理器 */
        [DllImport("DeviceManagerDll.dll", EntryPoint = "DeviceListClose", CallingConvention = CallingConvention.Cdecl)]
        public static extern void DeviceListClose(UInt32 handle);

        /* 查找指定设备序列号设备管理器是否存在 */
        [DllImport("DeviceManagerDll.dll", EntryPoint = "DeviceListFind", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 DeviceListFind(UInt32 handle, [MarshalAs(UnmanagedType.LPStr)]String _serial);

        /* 插入设备管理器到容器中 */
        [DllImport("DeviceManagerDll.dll", EntryPoint = "DeviceListInsert", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 DeviceListInsert(UInt32 handle, [MarshalAs(UnmanagedType.LPStr)]String _serial, UInt32 DeviceHandle);

        /* 设置设备管理器句柄到容器中的指定设备对象中 */
        [DllImport("DeviceManagerDll.dll", EntryPoint = "DeviceListSet", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 DeviceListSet(UInt32 handle, [MarshalAs(UnmanagedType.LPStr)]String _serial, UInt32 DeviceHandle);

        /* 按索引设置设备管理器句柄到容器中的指定设备对象中 */
        [DllImport("DeviceManagerDll.dll", EntryPoint = "DeviceListSetByIndex", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 DeviceListSetByIndex(UInt32 handle, Int32 index, UInt32 DeviceHandle);

        /* 获取指定设备的设备管理器句柄 */
        [DllImport("DeviceManagerDll.dll", EntryPoint = "DeviceListGet", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt64 DeviceListGet(UInt64 handle, [MarshalAs(UnmanagedType.LPStr)]String _serial);

        /* 按照索引获取指定设备的设备管理器句柄 */
        [DllImport("DeviceManagerDll.dll", EntryPoint = "DeviceListGetByIndex", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 DeviceListGetByIndex(UInt32 handle, Int32 index);

        /* 删除指定设备管理器 */
        [DllImport("DeviceManagerDll.dll", EntryPoint = "DeviceListDelete", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 DeviceListDelete(UInt32 handle, [MarshalAs(UnmanagedType.LPStr)]String _serial);

        /* 按照索引删除指定设备管理器 */
        [DllImport("DeviceManagerDll.dll", EntryPoint = "DeviceListDeleteByIndex", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 DeviceListDeleteByIndex(UInt32 handle, Int32 index);

        /* 获取当前设备管理器容器大小 */
        [DllImport("DeviceManagerDll.dll", EntryPoint = "DeviceListLength", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 DeviceListLength(UInt64 handle);

        /* 清空容器中的所有设备管理器元素 */
        [DllImport("DeviceManagerDll.dll", EntryPoint = "DeviceListClear", CallingConvention = CallingConvention.Cdecl)]
        public static extern void DeviceListClear(UInt32 handle);

        /* 获取容器中的设备管理器信息 */
        [DllImport("DeviceManagerDll.dll", EntryPoint = "DeviceListDump", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 DeviceListDump(UInt32 handle, String _text, Int32 size);

        /// <summary>
        /// Second binding to the same DeviceListDump entry point. A StringBuilder is marshalled as
        /// a writable buffer whose contents are copied back after the call, which is what lets Dump
        /// read the text the native side fills in. C# picks this overload over the public String
        /// one whenever the argument is a StringBuilder.
        /// </summary>
        [DllImport("DeviceManagerDll.dll", EntryPoint = "DeviceListDump", CallingConvention = CallingConvention.Cdecl)]
        private static extern Int32 DeviceListDump(UInt32 handle, StringBuilder _text, Int32 size);

        /* 将容器中的设备管理器信息输出到日志 */
        [DllImport("DeviceManagerDll.dll", EntryPoint = "DeviceListDumpLog", CallingConvention = CallingConvention.Cdecl)]
        public static extern void DeviceListDumpLog(UInt32 handle);

        /* 设置设备管理器容器DLL对象指针 */
        void DeviceListInterface(UInt32 handle)
        {
            // This is the only place the handle changes after construction. Every wrapper below
            // reads DeviceListHandle at call time, so a later call here redirects all of them to
            // another container.
            DeviceListHandle = handle;
        }

        /* 查找指定设备序列号设备管理器是否存在 */
        Int32 Find(string _serial)
        {
            // Passes the native Int32 through as is; the wrapper adds no lookup or caching of its
            // own.
            return DeviceListFind(DeviceListHandle, _serial);
        }

        /* 删除指定设备管理器 */
        Int32 Delete(string _serial)
        {
            return DeviceListDelete(DeviceListHandle, _serial);
        }

        /* 删除指定索引值的设备管理器 */
        Int32 Delete(int index)
        {
            // Overload chosen by argument type: Delete("abc") goes to the serial version above,
            // Delete(2) to this index version.
            return DeviceListDeleteByIndex(DeviceListHandle, index);
        }

        /* 获取容器中的设备管理器数量 */
        Int32 Length()
        {
            // The UInt32 handle widens implicitly to the UInt64 parameter this import declares, so
            // the call compiles without a cast.
            return DeviceListLength(DeviceListHandle);
        }

        /* 清空容器 */
        void Clear()
        {
            DeviceListClear(DeviceListHandle);
        }

        /* 获取容器中的设备管理器信息 */
        Int32 Dump(StringBuilder _text, Int32 size)
        {
            // The native side writes up to size characters into _text, so it is made to hold
            // that many first.
            _text.EnsureCapacity(size);
            // Returns the native status untouched; the text comes back through _text, not through
            // the return value.
            return DeviceListDump(DeviceListHandle, _text, size);
        }

        /* 将容器中的设备管理器信息输出到日志 */
        void DumpLog()
        {
            // Output goes wherever the native side writes its log; nothing comes back to the
            // caller.
            DeviceListDumpLog(DeviceListHandle);
        }

        private UInt32 DeviceListHandle = 0;
        /// <summary>
        /// The constructor calls nothing native, so a new instance holds handle 0 until
        /// DeviceListInterface is given one.
        /// </summary>
        public DeviceListAPI()
        {

        }
    }
}
