/*
 * Processes pooled work items on one background worker with two priority levels: items added by
 * InsertEnQueue are taken before those added by BaseEnQueue, and each level keeps FIFO order.
 * Callers pass arguments rather than items; the pool hands back a recycled or new T filled with
 * them, and after HandleQueues runs the item goes back to the pool. The constructor does not start
 * the worker: Register must be called, and items enqueued earlier wait until then. Dispose clears
 * both queues, cancels and awaits the worker, then empties the pool.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using EvlaZo.Interface;

namespace EvlaZo.DataStructure.Queue
{
    public abstract class InsertAutoExecutionQueue<T> : IDisposableEx where T : IInsertAutoExecutionItem
    {
        private readonly object _locker;
        private Queue<T> _insertQue;
        private Queue<T> _baseQue;
        private CancellationTokenSource _cancellationTokenSource;
        private Task _workTask;
        private EventWaitHandle _waitHandle;
        private InsertAutoExecutionQueuePools<T> _iaeQueuePools;
        /// <summary>
        /// True while the worker is idle or about to wait; the enqueue methods signal the event
        /// only then.
        /// </summary>
        private bool _waitHandleFlag = true;

        public abstract bool IsPause { get; }

        public InsertAutoExecutionQueue()
        {
            _locker = new object();
            _insertQue = new Queue<T>();
            _baseQue = new Queue<T>();
            _cancellationTokenSource = new CancellationTokenSource();
            _waitHandle = new AutoResetEvent(false);
            _iaeQueuePools = new InsertAutoExecutionQueuePools<T>();
        }

        public void Register()
        {
            // Runs at most once per instance; after UnRegister the token stays cancelled and a
            // second Register does not restart the worker.
            if (_workTask == null)
            {
                _workTask = Task.Factory.StartNew(() =>
                {
                    try
                    {
                        while (!_cancellationTokenSource.IsCancellationRequested)
                        {
                            if (IsPause)
                            {
                                _waitHandle.WaitOne(1000);
                                continue;
                            }

                            T t = default(T);
                            lock (_locker)
                            {
                                // Insert items are taken first on every pass: with insert A and
                                // base items B and C queued, the order is A, B, C, and an insert
                                // added while B runs still goes before C.
                                if (_insertQue.Count > 0)
                                {
                                    t = _insertQue.Dequeue();
                                }
                                else if (_baseQue.Count > 0)
                                {
                                    t = _baseQue.Dequeue();
                                }
                                else
                                {
                                    // Marked idle under the lock so that any enqueue after this
                                    // point signals the event the worker is about to wait on.
                                    _waitHandleFlag = true;
                                }
                            }
                            if (!EqualityComparer<T>.Default.Equals(t, default(T)))
                            {
                                _waitHandleFlag = false;
                                try
                                {
                                    HandleQueues(t);
                                }
                                catch (Exception ex) when (!(ex is OperationCanceledException))
                                {

                                }
                                // The item is returned even when HandleQueues threw, so a handler
                                // must not keep it after returning; the pool may hand it out again
                                // on the next enqueue.
                                _iaeQueuePools?.ReturnTargetInPool(t);
                            }
                            else
                            {
                                _waitHandleFlag = true;
                                // An earlier Set is kept by the AutoResetEvent, so this wait
                                // returns at once if an item arrived after the lock was released.
                                _waitHandle.WaitOne();
                            }
                        }
                    }
                    catch (OperationCanceledException)
                    {

                    }
                }, _cancellationTokenSource.Token);
            }
        }

        public async Task UnRegister()
        {
            _cancellationTokenSource?.Cancel();
            _waitHandle?.Set();
            // Register may never have been called, which leaves no task to await.
            if (_workTask != null)
            {
                try
                {
                    await _workTask;
                }
                catch (OperationCanceledException)
                {

                }
            }
        }

        public void BaseEnQueue(params object[] parameters)
        {
            lock (_locker)
            {
                // Taken from the pool inside the queue lock; when the pool is empty, the
                // parameters must suit T's constructor.
                var t = _iaeQueuePools.GetTargetByPools(parameters);
                _baseQue.Enqueue(t);
                if (_waitHandleFlag)
                {
                    _waitHandle.Set();
                }
            }
        }

        public void InsertEnQueue(params object[] parameters)
        {
            lock (_locker)
            {
                var t = _iaeQueuePools.GetTargetByPools(parameters);
                _insertQue.Enqueue(t);
                if (_waitHandleFlag)
                {
                    _waitHandle.Set();
                }
            }
        }

        /// <summary>
        /// Gives callers a pooled item without queuing it; passing it to ReturnTargetInPools
        /// afterwards lets it be reused.
        /// </summary>
        public T GetTargetByPools(params object[] parameters)
        {
            return _iaeQueuePools.GetTargetByPools(parameters);
        }

        public void ReturnTargetInPools(T t)
        {
            _iaeQueuePools.ReturnTargetInPool(t);
        }

        public void Reset()
        {
            lock (_locker)
            {
                // Items dropped here are not returned to the pool, so later enqueues may create
                // new instances.
                _insertQue?.Clear();
                _baseQue?.Clear();
            }
        }

        public abstract void HandleQueues(T t);

        public void Clear()
        {
            Reset();
        }

        public async void Dispose()
        {
            Clear();
            // Dispose returns to its caller at this await, and the pool is emptied only after the
            // worker has stopped, so the worker cannot push an item into a pool that has already
            // been cleared.
            await UnRegister();
            _iaeQueuePools?.Dispose();
        }
    }
}
