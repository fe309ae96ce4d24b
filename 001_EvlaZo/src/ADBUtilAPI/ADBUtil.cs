/*
 * Declares three Cdecl entry points in DeviceManagerDll.dll: ADBCreate returns a uint handle,
 * ADBClose takes that handle, and ADBFindServerProcess takes it with a caller-allocated unmanaged
 * buffer and that buffer's size.
 */
using System;
using System.Runtime.InteropServices;

namespace EvlaZo.ADBUtilAPI
{
    class ADBUtil
    {

        [DllImport("DeviceManagerDll.dll", EntryPoint = "ADBCreate", CallingConvention = CallingConvention.Cdecl)]
        public static extern uint ADBCreate();

        [DllImport("DeviceManagerDll.dll", EntryPoint = "ADBClose", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ADBClose(uint handle);

        [DllImport("DeviceManagerDll.dll", EntryPoint = "ADBFindServerProcess", CallingConvention = CallingConvention.Cdecl)]
        public static extern int ADBFindServerProcess(uint handle, IntPtr path, int size);
    }
}
