// Stand-in for CefSharp's global entry points (Cef, CefSettings, CefSharpSettings): the embedded
// Chromium engine is not rebuilt, so initialising it only records the settings.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CefSharp
{
    public enum LogSeverity
    {
        Default = 0,
        Verbose = 1,
        Info = 2,
        Warning = 3,
        Error = 4,
        Fatal = 5,
        Disable = 99
    }

    public class CefSettings
    {
        public IDictionary<string, string> CefCommandLineArgs { get; } = new Dictionary<string, string>();
        public string CachePath { get; set; }
        public bool PersistSessionCookies { get; set; }
        public LogSeverity LogSeverity { get; set; }
    }

    public static class CefSharpSettings
    {
        public static TimeSpan WcfTimeout { get; set; } = TimeSpan.FromSeconds(2);
    }

    public static class Cef
    {
        public static bool IsInitialized { get; private set; }
        public static CefSettings Settings { get; private set; }

        /// <summary>Tasks that the real engine would run on its UI thread run on the thread pool here.</summary>
        public static TaskFactory UIThreadTaskFactory { get; } = new TaskFactory();

        public static bool Initialize(CefSettings settings, bool performDependencyCheck, bool shutdownOnProcessExit)
        {
            if (IsInitialized)
            {
                return false;
            }
            Settings = settings ?? new CefSettings();
            IsInitialized = true;
            return true;
        }

        public static void EnableHighDPISupport()
        {
        }

        public static void Shutdown()
        {
            IsInitialized = false;
        }
    }
}
