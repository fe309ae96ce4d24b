/*
 * Pools display controls in stacks keyed by a type string, with all access under one lock.
 * GetFromCachePool pops a pooled object or creates one with its parameterless constructor.
 * ReturnToCachePool pushes a control back without resetting it.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Windows.Controls;

namespace EvlaZo.GameHotKey.Manager
{
    public class GameHotKeyShowCachePoolManager
    {
        private ConcurrentDictionary<string, Stack<object>> _cachePool;
        private Object _lock = new Object();

        public GameHotKeyShowCachePoolManager()
        {
            _cachePool = new ConcurrentDictionary<string, Stack<object>>();
        }

        //从缓存池获取缓存对象
        public T GetFromCachePool<T>(string types)
        {
            // The dictionary is concurrent, but each Stack is not, so popping and creating run
            // under _lock.
            lock(_lock)
            {
                if (_cachePool.ContainsKey(types))
                {
                    var stack = _cachePool[types];
                    if (stack.Count > 0)
                    {
                        var value = stack.Pop();
                        // A popped object of the wrong type is dropped from the pool, and a new
                        // instance is built in its place.
                        if (value is T) return ((T)value);
                    }
                }
                else
                {
                    _cachePool.TryAdd(types,new Stack<object>());
                }

                // Requires T to have a public parameterless constructor.
                return ((T)Activator.CreateInstance(typeof(T)));
            }
        }

        //返回缓存池
        public void ReturnToCachePool(string types, UserControl target)
        {
            // Unlike the grid widget pool, the control is not cleared here, so a pooled control
            // keeps its previous state until the caller resets it.
            lock (_lock)
            {
                if (_cachePool.ContainsKey(types))
                {
                    _cachePool[types].Push(target);
                }
                else
                {
                    _cachePool.TryAdd(types, new Stack<object>());
                    _cachePool[types].Push(target);
                }
            }
        }

    }

}
