/*
 * Pools reusable hotkey grid widgets in stacks keyed by a type string, with one lock around every
 * operation. GetFromCachePool pops a pooled object, or creates one with the drag dialog as its
 * constructor argument. ReturnToCachePool clears a widget and pushes it back for reuse.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Windows.Controls;
using EvlaZo.GameHotKey.Model;
using EvlaZo.GameHotKey.Tools;
using EvlaZo.GameHotKey.Widget;

namespace EvlaZo.GameHotKey.Manager
{
    public class GameHotKeyCachePoolManager
    {
        private GameHotKeyDragDlg _hotKeySetWnd;
        private ConcurrentDictionary<string, Stack<object>> _cachePool;
        private Object _lock = new Object();

        public GameHotKeyCachePoolManager(GameHotKeyDragDlg hotKeySetWnd)
        {
            _hotKeySetWnd = hotKeySetWnd;
            _cachePool = new ConcurrentDictionary<string, Stack<object>>();
        }

        //从缓存池获取缓存对象
        public T GetFromCachePool<T>(string types)
        {
            // The dictionary is concurrent, but the Stack inside it is not, so the whole
            // pop-or-create step runs under _lock.
            lock(_lock)
            {
                if (_cachePool.ContainsKey(types))
                {
                    var stack = _cachePool[types];
                    if (stack.Count > 0)
                    {
                        var value = stack.Pop();
                        // If the popped object is not a T, it is dropped from the pool and a fresh
                        // instance is created below. For example, a type key that holds a widget
                        // of another class loses that widget.
                        if (value is T) return ((T)value);
                    }
                }
                else
                {
                    _cachePool.TryAdd(types, new Stack<object>());
                }

                // Requires T to have a constructor that takes the drag dialog.
                return ((T)Activator.CreateInstance(typeof(T), _hotKeySetWnd));
            }
        }

        //返回缓存池
        public void ReturnToCachePool(string types, GameHotKeyGridWidget target)
        {
            lock (_lock)
            {
                // Clearing happens before the push, so a widget taken from the pool starts empty.
                target.Clear();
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
