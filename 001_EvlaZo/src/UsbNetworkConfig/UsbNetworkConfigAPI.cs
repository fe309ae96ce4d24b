/*
 * Declares the two cdecl entry points of the native UsbNetworkConfig.dll: one starts network
 * configuration from a path and returns an int, and the other stops it.
 */
using System.Runtime.InteropServices;

namespace EvlaZo.UsbNetworkConfig
{
    class UsbNetworkConfigAPI
    {
        [DllImport("UsbNetworkConfig.dll", CallingConvention = CallingConvention.Cdecl)]
        public extern static int StartNetWorkConfigDll(string _path);

        [DllImport("UsbNetworkConfig.dll", CallingConvention = CallingConvention.Cdecl)]
        public extern static void StopNetWorkConfigDll();
    }
}
