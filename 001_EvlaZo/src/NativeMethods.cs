using System.Runtime.InteropServices;

namespace EvlaZo
{
    /// <summary>
    /// user32 calls the device window makes while it starts.
    /// </summary>
    internal static class NativeMethods
    {
        [DllImport("user32.dll")]
        internal static extern bool SetProcessDPIAware();
    }
}
