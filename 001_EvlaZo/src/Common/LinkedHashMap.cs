/*
 * Pairs a Dictionary for lookups with a List of keys for order, and every write goes through both,
 * so the list holds each key once. Enumeration, Keys and Values walk the list and read each value
 * from the dictionary.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace EvlaZo.Common
{
    /// <summary>
    /// A dictionary that keeps its entries in the order they were first added, so pages and
    /// request fields come out as they were put in.
    /// </summary>
    public class LinkedHashMap<TKey, TValue> : IDictionary<TKey, TValue>
    {
        private readonly Dictionary<TKey, TValue> _map = new Dictionary<TKey, TValue>();
        private readonly List<TKey> _keys = new List<TKey>();

        public TValue this[TKey key]
        {
            get { return _map[key]; }
            set
            {
                // Setting an existing key changes its value but keeps its place; only a new key
                // joins the end.
                if (!_map.ContainsKey(key))
                {
                    _keys.Add(key);
                }
                _map[key] = value;
            }
        }

        /// <summary>
        /// A new list each call, so changing it does not touch the map.
        /// </summary>
        public ICollection<TKey> Keys => _keys.ToList();

        public ICollection<TValue> Values => _keys.Select(k => _map[k]).ToList();

        public int Count => _keys.Count;

        public bool IsReadOnly => false;

        public void Add(TKey key, TValue value)
        {
            // Dictionary.Add throws on a duplicate before the list is touched, so the order never
            // holds a key twice.
            _map.Add(key, value);
            _keys.Add(key);
        }

        public void Add(KeyValuePair<TKey, TValue> item) => Add(item.Key, item.Value);

        public void Clear()
        {
            _map.Clear();
            _keys.Clear();
        }

        public bool Contains(KeyValuePair<TKey, TValue> item) => ((ICollection<KeyValuePair<TKey, TValue>>)_map).Contains(item);

        public bool ContainsKey(TKey key) => _map.ContainsKey(key);

        public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex) => this.ToList().CopyTo(array, arrayIndex);

        /// <summary>
        /// The list is searched, a linear scan, only when the dictionary had the key.
        /// </summary>
        public bool Remove(TKey key) => _map.Remove(key) && _keys.Remove(key);

        public bool Remove(KeyValuePair<TKey, TValue> item) => Contains(item) && Remove(item.Key);

        public bool TryGetValue(TKey key, out TValue value) => _map.TryGetValue(key, out value);

        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
        {
            // Adding or removing keys while enumerating changes _keys, whose enumerator then
            // throws.
            foreach (TKey key in _keys)
            {
                yield return new KeyValuePair<TKey, TValue>(key, _map[key]);
            }
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
