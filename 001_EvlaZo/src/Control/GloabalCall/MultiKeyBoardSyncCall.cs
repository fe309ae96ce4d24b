/*
 * Hands keyboard sync tasks from any caller to a single background worker thread. The worker
 * passes them one at a time, in queue order, to ConnectManagerWindow.KeyboardSync. Callers push
 * with EnqueueTask, and the worker drains the shared queue under locker. When the queue is empty,
 * the worker sleeps on an auto-reset event. StartEvt must run before anything is processed, and it
 * replaces any live worker. StoptEvt sets canStop and hands the waiting to an asynchronous
 * delegate, so it returns without blocking. A queued null tells the worker to exit, and the static
 * lock objects are shared by every instance of this class.
 */
using System;
using System.Threading;
using EvlaZo.Model.DataSync;
using System.Collections.Generic;

namespace EvlaZo.Control.GloabalCall
{
    public class MultiKeyboardSyncCall
    {
        /// <summary>
        /// Static, so starts and stops of all instances run one at a time; Stophread's background
        /// delegate also takes it to check whether the worker it is stopping is still the current
        /// one.
        /// </summary>
        public static object threadLocker = new object();
        /// <summary>
        /// Static like threadLocker, but only StoptEvt takes it; StartEvt does not wait on it.
        /// </summary>
        public static object mouseEventLocker = new object();

        #region sync thread

        private Thread workerThread = null;
        public ConnectManagerWindow ManagerWindow { get; set; }
        
        /// <summary>
        /// FIFO of pending tasks, touched only under locker; a null entry makes the worker return
        /// when it reaches it.
        /// </summary>
        Queue<KeyboardSyncModel> tasks = new Queue<KeyboardSyncModel>();
        readonly object locker = new object();
        /// <summary>
        /// Auto-reset: a Set with no thread waiting stays signalled, so the worker's next WaitOne
        /// returns at once instead of missing the wake-up.
        /// </summary>
        EventWaitHandle waitHandle = new AutoResetEvent(false);
        /// <summary>
        /// Volatile so the worker sees a stop request from another thread at its next loop check;
        /// it is cleared by the new worker thread itself when it starts.
        /// </summary>
        private volatile bool canStop = false;
        
        public MultiKeyboardSyncCall(ConnectManagerWindow window)
        {
            ManagerWindow = window;
        }

        /// <summary>
        /// A live worker is stopped and waited for (at most 2 seconds) before a new thread
        /// replaces it.
        /// </summary>
        public void StartEvt()
        {
            lock (threadLocker)
            {
                if (workerThread != null && workerThread.IsAlive)
                {
                    canStop = true;
                    EnqueueTask(null);
                    workerThread.Join(2000);
                }
                // Leftovers from the old worker, including its null exit signal if the join timed
                // out, are dropped here so the new worker does not dequeue that null and exit at
                // once.
                lock (locker)
                {
                    tasks.Clear();
                }

                // The new thread clears canStop itself before draining, after the old worker has
                // been told to stop.
                workerThread = new Thread((param) =>
                {
                    canStop = false;
                    WorkPointSender();
                });
                workerThread.IsBackground = true;
                workerThread.Start();
                Log.SystemInfo("", this.GetType().Name, "", "#Start the keyboardsync thread.");
            }
        }

        /// <summary>
        /// Returns as soon as the stop is scheduled, so the worker may still be running a task when
        /// the stop line is logged.
        /// </summary>
        public void StoptEvt()
        {
            lock (mouseEventLocker)
            {
                try
                {
                    Stophread();
                    Log.SystemInfo("", this.GetType().Name, "",
                        "###Stop keyboardsync the thread.");
                }
                catch (Exception ex)
                {
                    Log.UserErr("", this.GetType().Name, "",
                        "Stop keyboardsync exception. " + ex.ToString());
                }
            }
        }

        /// <summary>
        /// Sets canStop under threadLocker, then signals and waits on an asynchronous delegate, so
        /// the caller is not held for up to 2 seconds. The identity checks against workerThread let
        /// a StartEvt that runs meanwhile keep its new worker and queue.
        /// </summary>
        private void Stophread()
        {
            try
            {
                lock (threadLocker)
                {
                    Log.SystemInfo("", this.GetType().Name, "",
                        "###Stop keyboardsync thread - start.");
                    canStop = true;

                    // A local snapshot, so the delegate keeps working on this worker even after
                    // workerThread is replaced or cleared.
                    Thread stopping = workerThread;
                    new Action(() =>
                    {
                        // With no worker, or one already Stopped, the loop is skipped and only the
                        // end line is logged.
                        while (stopping != null && stopping.ThreadState != ThreadState.Stopped)
                        {
                            // A null task is the exit signal. It wakes a worker blocked in WaitOne
                            // and makes it return when it dequeues the null. A worker that
                            // StartEvt has replaced meanwhile is left alone.
                            lock (threadLocker)
                            {
                                if (workerThread == stopping)
                                    EnqueueTask(null);
                            }
                            // The wait is capped at 2 seconds. stopping is cleared after it
                            // either way, so the loop body runs at most once.
                            stopping.Join(2000);
                            lock (threadLocker)
                            {
                                if (workerThread == stopping)
                                {
                                    workerThread = null;
                                    tasks.Clear();
                                }
                            }
                            stopping = null;
                            Log.SystemInfo("", this.GetType().Name, "",
                                "###Stop keyboardsync thread - success.");
                        }
                        
                        Log.SystemInfo("", this.GetType().Name, "",
                                "###Stop keyboardsync thread - end.");
                    }).BeginInvoke(null, null);
                }
            }
            catch (Exception ex)
            {
                Log.UserErr("", this.GetType().Name, "",
                    "Stop keyboardsync exception.  " + ex.ToString());
                // Fallback when scheduling the stop throws: the worker is signalled, aborted and
                // forgotten at once, with no wait, and its pending tasks are dropped.
                try {
                    canStop = true;
                    if(workerThread != null) {
                        EnqueueTask(null);
                        workerThread.Abort();
                        workerThread = null;
                        tasks.Clear();
                        Log.SystemInfo("", this.GetType().Name, "",
                        "Stop keyboardsync abort successfully.");
                    }
                } catch (Exception e) {
                    Log.UserErr("", this.GetType().Name, "",
                        "Stop keyboardsync abort exception.  " + e.ToString());
                }
            }
        }

        /// <summary>
        /// Runs on the worker thread until canStop is seen or a null task is dequeued. Example:
        /// with queue [A, B, null], A and B go to KeyboardSync in order and then the method
        /// returns. Exceptions from KeyboardSync are swallowed, so one failing task does not end
        /// the worker.
        /// </summary>
        void WorkPointSender()
        {
            while (!canStop)
            {
                KeyboardSyncModel task = null;
                // Only the dequeue holds locker; the task runs outside it, so EnqueueTask callers
                // are not blocked while KeyboardSync works.
                lock (locker)
                {
                    if (tasks.Count > 0)
                    {
                        task = tasks.Dequeue();
                        if (task == null)
                            return;
                    }
                }

                if (task != null)
                {
                    try
                    {                   
                        DistributeTasks(task);

                        task = null;
                    }
                    catch (Exception)
                    {
                    }
                }
                else
                {
                    // Reached only on an empty queue. It wakes on the next EnqueueTask, or returns
                    // at once if a Set is already pending, then re-checks canStop and the queue.
                    waitHandle.WaitOne();
                }
            }
        }

        /// <summary>
        /// Null is accepted and acts as the stop signal for the worker. Every task sets the wait
        /// handle, so one queued while the worker goes from an empty queue to its wait is not left
        /// waiting for the next.
        /// </summary>
        public void EnqueueTask(KeyboardSyncModel task)
        {
            lock (locker)
            {
                tasks.Enqueue(task);
            }
            waitHandle.Set();
        }

        private void DistributeTasks(KeyboardSyncModel task)
        {
            ManagerWindow.KeyboardSync(task);
        }
        #endregion
    }
}
