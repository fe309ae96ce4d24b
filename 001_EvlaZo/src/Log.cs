/*
 * Exposes a native logging library to managed code through P/Invoke declarations, along with
 * constants for severity levels and categories. Each native writer takes one preformatted message.
 * The four-argument overloads build a "[serialId] funcName >>> info" line and pass it to the
 * matching native export, so callers can tag messages with an ID and the calling function. SetPath
 * and SetLevel forward configuration to the native side and return its int result.
 */
using System.Runtime.InteropServices;

namespace EvlaZo
{
    public sealed class Log
    {
        /// <summary>
        /// Levels 0 through 7 run from most to least severe and fit in the three low bits. That is
        /// why LOG_PRIMASK equals 7: value &amp; LOG_PRIMASK yields the level part of any combined
        /// value.
        /// </summary>
        public const int LOG_EMERG     =              0;
        public const int LOG_ALERT     =              1;
        public const int LOG_CRIT      =              2;
        public const int LOG_ERR       =              3;
        public const int LOG_WARNING   =              4;
        public const int LOG_NOTICE    =              5;
        public const int LOG_INFO      =              6;
        public const int LOG_DEBUG     =              7;
        public const int LOG_PRIMASK   =              7;
        /// <summary>
        /// Categories are multiples of 0x10, so they sit above the level bits. For example,
        /// LOG_USERX | LOG_WARNING is 0x24, and 0x24 &amp; LOG_PRIMASK gives back 4.
        /// </summary>
        public const int LOG_SYSTEM    =          0x0010;
        public const int LOG_USERX     =          0x0020;
        public const int LOG_DEVICE    =          0x0030;
        /// <summary>
        /// Uses bit 8, which is clear of both the level bits and the category values up to 0x30.
        /// </summary>
        public const int LOG_IMPORTANT =          0x0100;
        //公共成员
        [DllImport("Log.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int SetPath(string path);
        [DllImport("Log.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int SetLevel(int level);
        /// <summary>
        /// Cdecl on every import must match the calling convention of the native exports, or the
        /// stack is left unbalanced after each call.
        /// </summary>
        [DllImport("Log.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void CleanLog();
        [DllImport("Log.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void LogDisposable();

        //用户层
        [DllImport("Log.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int UserInfo(string info);
        /// <summary>
        /// CharSet.Ansi marshals each string as a narrow C string in the system code page, so
        /// characters that code page cannot represent may not reach the log as written.
        /// </summary>
        [DllImport("Log.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int SystemInfo(string info);
        [DllImport("Log.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int UserDebug(string info);
        [DllImport("Log.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int SystemDebug(string info);
        [DllImport("Log.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int UserErr(string info);
        [DllImport("Log.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int SystemErr(string info);
        [DllImport("Log.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int UserWarning(string info);
        [DllImport("Log.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int SystemWarning(string info);
        [DllImport("Log.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int UserNotice(string info);
        [DllImport("Log.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int SystemNotice(string info);

        /// <summary>
        /// The instance has no fields and every member of the class is static, so GetInstance only
        /// hands out one shared object.
        /// </summary>
        static Log m_pInstance = null;        // Singleton implementation.
        public static Log GetInstance()
        {
            // The object is created on the first call, and later calls return the same one.
            if (m_pInstance == null)
            {
                m_pInstance = new Log();
            }
            return m_pInstance;
        }

        public static int UserInfo(string serialId, string modeName, string funcName, string info)
        {
            // Example: serialId "A1", funcName "Open" and info "done" produce "[A1] Open >>>
            // done". The int returned is whatever the native export returns.
            return UserInfo("[" + serialId + "] " + funcName + " >>> " + info);
        }
        public static int SystemInfo(string serialId, string modeName, string funcName, string info)
        {
            return SystemInfo("[" + serialId + "] " + funcName + " >>> " + info);
        }
        public static int UserDebug(string serialId, string modeName, string funcName, string info)
        {
            return UserDebug("[" + serialId + "] " + funcName + " >>> " + info);
        }
        public static int SystemDebug(string serialId, string modeName, string funcName, string info)
        {
            return SystemDebug("[" + serialId + "] " + funcName + " >>> " + info);
        }
        public static int UserErr(string serialId, string modeName, string funcName, string info)
        {
            return UserErr("[" + serialId + "] " + funcName + " >>> " + info);
        }
        public static int SystemErr(string serialId, string modeName, string funcName, string info)
        {
            return SystemErr("[" + serialId + "] " + funcName + " >>> " + info);
        }
        public static int UserWarning(string serialId, string modeName, string funcName, string info)
        {
            return UserWarning("[" + serialId + "] " + funcName + " >>> " + info);
        }
        public static int SystemWarning(string serialId, string modeName, string funcName, string info)
        {
            return SystemWarning("[" + serialId + "] " + funcName + " >>> " + info);
        }
        public static int UserNotice(string serialId, string modeName, string funcName, string info)
        {
            return UserNotice("[" + serialId + "] " + funcName + " >>> " + info);
        }
        public static int SystemNotice(string serialId, string modeName, string funcName, string info)
        {
            // Only one argument is passed here, so overload resolution picks the one-string extern
            // and this call does not recurse into itself.
            return SystemNotice("[" + serialId + "] " + funcName + " >>> " + info);
        }
    }
}
