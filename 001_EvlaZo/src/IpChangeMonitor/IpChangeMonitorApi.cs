/*
 * Declares the Cdecl imports of ipChangeMonitor.dll and the string callback type that the first
 * import hands to native code.
 */
using System;
using System.Runtime.InteropServices;

namespace EvlaZo.IpChangeMonitor
{
    class IpChangeMonitorApi
    {
        /// <summary>
        /// Keep the delegate referenced for as long as native code may call it. Only a function
        /// pointer is passed, so otherwise the garbage collector could collect the delegate.
        /// </summary>
        [DllImport("ipChangeMonitor.dll", CallingConvention = CallingConvention.Cdecl)]
        public extern static int NotifyAddrChangeOpen([MarshalAs(UnmanagedType.FunctionPtr)]  ControlCallback message);


        [DllImport("ipChangeMonitor.dll", CallingConvention = CallingConvention.Cdecl)]
        public extern static void NotifyAddrChangeClose();

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void ControlCallback(String ip);
    }
}
