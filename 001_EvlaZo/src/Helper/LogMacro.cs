using System;
using System.IO;
using System.Text;
using EvlaZo.Common;

namespace EvlaZo.Helper
{
    /// <summary>
    /// The log of the macro scripts, kept apart from the program's log in
    /// Constants.TG_LOG_PATH + Constants.JS_LOG_NAME, where the settings' log buttons open it.
    /// Lines of a priority above the level set (the Log.LOG_* numbers) are left out.
    /// </summary>
    public static class LogMacro
    {
        private static readonly object _lock = new object();
        private static int _level = Log.LOG_INFO;

        public static void SetLevel(int level)
        {
            _level = level;
        }

        public static void Fatal(string info) => Write(Log.LOG_CRIT, "FATAL", info);
        public static void Error(string info) => Write(Log.LOG_ERR, "ERROR", info);
        public static void UserErr(string info) => Write(Log.LOG_ERR, "ERROR", info);
        public static void Warning(string info) => Write(Log.LOG_WARNING, "WARN", info);
        public static void Information(string info) => Write(Log.LOG_INFO, "INFO", info);
        public static void SystemInfo(string info) => Write(Log.LOG_INFO, "INFO", info);
        public static void Debug(string info) => Write(Log.LOG_DEBUG, "DEBUG", info);

        private static void Write(int priority, string name, string info)
        {
            if (priority > _level)
            {
                return;
            }
            string line = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " [" + name + "] " + info + Environment.NewLine;
            try
            {
                lock (_lock)
                {
                    Directory.CreateDirectory(Constants.TG_LOG_PATH);
                    File.AppendAllText(Constants.TG_LOG_PATH + Constants.JS_LOG_NAME, line, Encoding.UTF8);
                }
            }
            catch (Exception)
            {
                // A log line that cannot be written is dropped; the script goes on.
            }
        }
    }
}
