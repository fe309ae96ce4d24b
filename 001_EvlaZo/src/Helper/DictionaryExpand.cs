/*
 * Extends Dictionary with methods that take a per-instance lock and skip missing keys: Add
 * overwrites an existing key, the value-based methods act on the first key whose value equals the
 * given one, and lookups return default when nothing is found.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace EvlaZo.Helper
{
    public class DictionaryExpand<TKey, TValue> : Dictionary<TKey, TValue>
    {
        /// <summary>
        /// Taken only by the methods below; inherited members do not use it.
        /// </summary>
        private object _lock = new object();

        public void Add(TKey k, TValue v)
        {
            lock (_lock)
            {
                if (!this.ContainsKey(k))
                {
                    base.Add(k, v);
                }
                else
                {
                    base[k] = v;
                }
            }
        }
        /// <summary>
        /// Example: given {a:1, b:1}, Replace(1, 9) changes only whichever of a and b comes first
        /// in enumeration order. Nothing happens when 1 is absent.
        /// </summary>
        public void Replace(TValue oldv, TValue newv)
        {
            lock (_lock)
            {
                if (this.ContainsValue(oldv))
                {
                    var key = this.Where(x => x.Value.Equals(oldv)).Select(x => x.Key).FirstOrDefault();
                    this[key] = newv;
                }
            }
        }
        /// <summary>
        /// Removes only the first key holding v.
        /// </summary>
        public void Remove(TValue v)
        {
            lock (_lock)
            {
                if (this.ContainsValue(v))
                {
                    var key = this.Where(x => x.Value.Equals(v)).Select(x => x.Key).FirstOrDefault();
                    base.Remove(key);
                }
            }
        }
        public void Remove(TKey k)
        {
            lock (_lock)
            {
                if (this.ContainsKey(k))
                {
                    base.Remove(k);
                }
            }
        }
        /// <summary>
        /// Returns default(TKey) both when v is absent and when v belongs to a key equal to that
        /// default, so the two cases look alike.
        /// </summary>
        public TKey GetKeyByValue(TValue v)
        {
            lock (_lock)
            {
                if (this.Count > 0 && this.ContainsValue(v))
                {
                    return this.Where(x => x.Value.Equals(v)).Select(x => x.Key).FirstOrDefault();
                }
                return default;
            }
        }
        public TValue GetValueByKey(TKey k)
        {
            lock (_lock)
            {
                if (this.Count > 0 && this.ContainsKey(k))
                {
                    return this[k];
                }
                return default;
            }
        }
    }
}
