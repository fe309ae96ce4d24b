/*
 * Keeps a locked stack of spare work items so queues can reuse them instead of allocating new
 * ones. A request pops the most recently returned item, or creates one from the same parameters
 * when the stack is empty. In both cases Update is called with those parameters so the item's
 * state matches the request.
 */
using System;
using System.Collections.Generic;
using EvlaZo.Interface;

namespace EvlaZo.DataStructure.Queue
{
    public class InsertAutoExecutionQueuePools<T> : IDisposableEx where T : IInsertAutoExecutionItem
    {
        private readonly object _locker;
        private readonly Stack<T> _pools;

        public InsertAutoExecutionQueuePools()
        {
            _locker = new object();
            _pools = new Stack<T>();
        }

        public T GetTargetByPools(params object[] parameters)
        {
            lock (_locker)
            {
                T t = default(T);
                if (_pools.Count > 0)
                {
                    t = _pools.Pop();
                }
                // A null pushed back into the pool is replaced here by a new instance.
                if (t == null)
                {
                    // The parameters are passed to T's constructor by position, so T needs a
                    // public constructor with matching argument types or Activator throws.
                    t = (T)Activator.CreateInstance(typeof(T), parameters);
                    t.Update(parameters);
                }
                else
                {
                    t.Update(parameters);
                }
                return t;
            }
        }

        public void ReturnTargetInPool(T target)
        {
            lock (_locker)
            {
                _pools.Push(target);
            }
        }

        public void Reset()
        {
            // Clearing only drops the stored references; items already handed out can still be
            // returned afterwards.
            _pools?.Clear();
        }

        public void Clear()
        {
            Reset();
        }

        public void Dispose()
        {
            Clear();
        }
    }
}
