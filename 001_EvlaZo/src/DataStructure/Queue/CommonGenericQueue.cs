/*
 * Runs one background worker that takes items one at a time from a locked FIFO queue and passes
 * each to the abstract HandleQueues. The worker sleeps on an AutoResetEvent while the queue is
 * empty and rechecks once a second while IsPause is true. The constructor starts the worker at
 * once, BaseEnQueue adds items and wakes it, and Clear drops pending items without stopping it.
 * Dispose cancels the token and wakes the worker so the loop ends. Items equal to default(T), such
 * as null, are dequeued but never handled.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using EvlaZo.Interface;

namespace EvlaZo.DataStructure.Queue
{
    public abstract class CommonGenericQueue<T> : IClearAndDisposable
    {
        private readonly object _locker;
        private Queue<T> _baseQue;
        private CancellationTokenSource _cancellationTokenSource;
        private Task _workTask;
        private EventWaitHandle _waitHandle;
        /// <summary>
        /// True while the worker has found nothing to do; BaseEnQueue signals the event only when
        /// this is set, so a busy worker is not signalled for every item.
        /// </summary>
        private bool _waitHandleFlag = true;

        public abstract bool IsPause { get; }

        public CommonGenericQueue()
        {
            _locker = new object();
            _baseQue = new Queue<T>();
            _cancellationTokenSource = new CancellationTokenSource();
            _waitHandle = new AutoResetEvent(false);
            // The worker starts before any derived constructor body runs, so overrides of IsPause
            // and HandleQueues may be called from then on.
            Register();
        }

        private void Register()
        {
            if (_workTask == null)
            {
                _workTask = new Task(() =>
                {
                    try
                    {
                        while (!_cancellationTokenSource.IsCancellationRequested)
                        {
                            // While paused, items stay queued; the one-second timeout rechecks
                            // IsPause even if no enqueue arrives.
                            if (IsPause)
                            {
                                _waitHandle.WaitOne(1000);
                                continue;
                            }

                            T t = default(T);
                            lock (_locker)
                            {
                                if (_baseQue.Count > 0)
                                {
                                    t = _baseQue.Dequeue();
                                }
                                // Set under the lock so that an enqueue made after this point sees
                                // the worker as idle and signals it.
                                _waitHandleFlag = EqualityComparer<T>.Default.Equals(t, default(T));
                            }

                            if (!EqualityComparer<T>.Default.Equals(t, default(T)))
                            {
                                _waitHandleFlag = false;
                                // Exceptions from one item are swallowed, except
                                // OperationCanceledException, which leaves the loop and ends the
                                // worker.
                                try
                                {
                                    HandleQueues(t);
                                }
                                catch (Exception ex) when (!(ex is OperationCanceledException))
                                {
                                    // One item's failure does not stop the worker.
                                }
                            }
                            else
                            {
                                _waitHandleFlag = true;
                                // An AutoResetEvent keeps a Set made before this wait, so an item
                                // enqueued between releasing the lock and waiting still wakes the
                                // worker.
                                _waitHandle.WaitOne();
                            }
                        }
                    }
                    catch (OperationCanceledException)
                    {

                    }
                }, _cancellationTokenSource.Token);
                _workTask.Start();
            }
        }

        private async Task UnRegister()
        {
            _cancellationTokenSource?.Cancel();
            // Wakes a worker blocked in WaitOne so it can see the cancellation; without it, the
            // await below would not finish while the queue is empty.
            _waitHandle.Set();
            try
            {
                // If the token was cancelled before the task started, the task is cancelled and
                // awaiting it throws, hence the catch.
                await _workTask;
            }
            catch (OperationCanceledException)
            {

            }
        }

        public void BaseEnQueue(T t)
        {
            lock (_locker)
            {
                _baseQue.Enqueue(t);
                if (_waitHandleFlag)
                {
                    _waitHandle.Set();
                }
            }
        }

        public abstract void HandleQueues(T t);

        public void Clear()
        {
            lock (_locker)
            {
                _baseQue.Clear();
            }
        }

        /// <summary>
        /// Because this is async void it returns at the first await, so the worker may still be
        /// finishing an item after Dispose returns; pending items are not cleared.
        /// </summary>
        public async void Dispose()
        {
            await UnRegister();
        }
    }
}
