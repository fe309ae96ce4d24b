using System.Collections;
using System.Collections.Generic;

namespace EvlaZo.Concurrent
{
    /// <summary>
    /// A list shared by the key and input threads: every call takes one lock, and enumeration walks
    /// a copy taken under that lock, so a foreach never fails while another thread adds or removes.
    /// </summary>
    public class ConcurrentList<T> : IEnumerable<T>
    {
        private readonly List<T> _list = new List<T>();
        private readonly object _locker = new object();

        public int Count
        {
            get
            {
                lock (_locker)
                {
                    return _list.Count;
                }
            }
        }

        public void Add(T item)
        {
            lock (_locker)
            {
                _list.Add(item);
            }
        }

        public bool Remove(T item)
        {
            lock (_locker)
            {
                return _list.Remove(item);
            }
        }

        public bool Contains(T item)
        {
            lock (_locker)
            {
                return _list.Contains(item);
            }
        }

        public void Clear()
        {
            lock (_locker)
            {
                _list.Clear();
            }
        }

        public IEnumerator<T> GetEnumerator()
        {
            List<T> copy;
            lock (_locker)
            {
                copy = new List<T>(_list);
            }
            return copy.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
