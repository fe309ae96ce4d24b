using System;
using System.IO;

namespace EvlaZo.Tests.Connect
{
    /// <summary>
    /// Points the Log.dll stand-in (stubs/Log, built next to the tests) at a file of its own, so a
    /// test can read what the code logged.
    /// </summary>
    internal static class LogStandIn
    {
        private static readonly object Lock = new object();

        public static string Use()
        {
            lock (Lock)
            {
                string path = Path.Combine(Path.GetTempPath(), "evlazo-log-" + Guid.NewGuid().ToString("N") + ".log");
                Log.SetPath(path);
                Log.SetLevel(Log.LOG_DEBUG);
                return path;
            }
        }

        public static string Read(string path) => File.Exists(path) ? File.ReadAllText(path) : string.Empty;
    }
}
