using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace EvlaZo.Helper
{
    /// <summary>
    /// System-wide shortcut keys, delivered to a window as WM_HOTKEY with the id given here.
    /// </summary>
    public class HotKeysHelper
    {
        [Flags]
        public enum KeyModifiers
        {
            None = 0,
            Alt = 1,
            Control = 2,
            Shift = 4,
            Windows = 8
        }

        [DllImport("user32.dll", EntryPoint = "RegisterHotKey", SetLastError = true)]
        private static extern bool NativeRegisterHotKey(IntPtr hWnd, int id, uint fsModifiers, uint vk);

        [DllImport("user32.dll", EntryPoint = "UnregisterHotKey", SetLastError = true)]
        private static extern bool NativeUnregisterHotKey(IntPtr hWnd, int id);

        /// <summary>
        /// False when the combination is already held, by this or another program.
        /// </summary>
        public static bool RegisterHotKey(IntPtr hWnd, int id, KeyModifiers modifiers, Keys key)
        {
            return NativeRegisterHotKey(hWnd, id, (uint)modifiers, (uint)(key & Keys.KeyCode));
        }

        public static bool UnregisterHotKey(IntPtr hWnd, int id)
        {
            return NativeUnregisterHotKey(hWnd, id);
        }
    }
}
