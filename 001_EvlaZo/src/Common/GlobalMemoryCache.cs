using System.Collections.Concurrent;

namespace EvlaZo.Common
{
    /// <summary>
    /// Objects kept by name for the life of the program, shared by all threads (the parsed-key
    /// caches of the converters).
    /// </summary>
    public static class GlobalMemoryCache
    {
        private static readonly ConcurrentDictionary<string, object> _cache = new ConcurrentDictionary<string, object>();

        public static bool Exists(string key)
        {
            return _cache.ContainsKey(key);
        }

        /// <summary>
        /// The object stored under key, or null.
        /// </summary>
        public static object Get(string key)
        {
            _cache.TryGetValue(key, out object value);
            return value;
        }

        /// <summary>
        /// Stores value under key, replacing what was there.
        /// </summary>
        public static void Add(string key, object value)
        {
            _cache[key] = value;
        }
    }
}
