using System;
using System.Diagnostics;

namespace EvlaZo.Common
{
    /// <summary>
    /// Process and window checks for the program's own windows.
    /// </summary>
    public static partial class WindowHook
    {
        /// <summary>
        /// Ends every process with the given name (no extension); one that cannot be ended is
        /// skipped.
        /// </summary>
        public static void KillProcess(string processName)
        {
            foreach (Process p in Process.GetProcessesByName(processName))
            {
                try
                {
                    p.Kill();
                }
                catch (Exception ex)
                {
                    Log.SystemErr("", nameof(WindowHook), "", "Kill process " + processName + " error. " + ex.Message);
                }
            }
        }
    }
}
