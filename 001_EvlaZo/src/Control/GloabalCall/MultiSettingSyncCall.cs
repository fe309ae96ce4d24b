/*
 * Queues setting sync tasks from any caller and drains them in order on one background worker
 * thread, passing each task to DistributeTasks. Producers and the worker share the queue under
 * locker. The isWorkPointOnWaiting flag decides whether EnqueueTask must Set the auto-reset event
 * the worker sleeps on when the queue is empty. StartEvt starts the worker, after first stopping
 * one still alive and waiting up to 2 seconds for it. StoptEvt sets canStop and leaves the
 * signalling and waiting to an asynchronous delegate, so it returns at once. A null task is the
 * exit signal, and the static locks make starts and stops of all instances run one at a time.
 */
using System;
using System.Threading;
using EvlaZo.Model.DataSync;
using System.Collections.Generic;

namespace EvlaZo.Control.GloabalCall
{
    public class MultiSettingSyncCall
    {
        public static object threadLocker = new object();
        public static object mouseEventLocker = new object();

        #region sync thread

        private Thread workerThread = null;
        public ConnectManagerWindow ManagerWindow { get; set; }
        
        Queue<SettingSyncModel> tasks = new Queue<SettingSyncModel>();
        readonly object locker = new object();
        EventWaitHandle waitHandle = new AutoResetEvent(false);
        /// <summary>
        /// Tells EnqueueTask whether the worker may be asleep; the worker sets it under locker
        /// before it waits, so a task queued after that always triggers a Set.
        /// </summary>
        private bool isWorkPointOnWaiting = true;
        private volatile bool canStop = false;

        public MultiSettingSyncCall(ConnectManagerWindow window)
        {
            ManagerWindow = window;
        }

        public void StartEvt()
        {
            lock (threadLocker)
            {
                if (workerThread != null && workerThread.IsAlive)
                {
                    // Any existing live worker is stopped and waited for (at most 2 seconds)
                    // before the new thread is created.
                    canStop = true;
                    EnqueueTask(null);
                    workerThread.Join(2000);
                }
                // Tasks left by the old worker are discarded, including a null exit signal that
                // would otherwise end the new worker immediately.
                lock (locker)
                {
                    tasks.Clear();
                }

                workerThread = new Thread((param) =>
                {
                    // Cleared inside the new thread, after any old worker has been signalled to
                    // stop.
                    canStop = false;
                    WorkPointSender();
                });
                workerThread.IsBackground = true;
                workerThread.Start();
                Log.SystemInfo("", this.GetType().Name, "", "#Start the settingsync thread.");
            }
        }

        public void StoptEvt()
        {
            lock (mouseEventLocker)
            {
                try
                {
                    Stophread();
                    Log.SystemInfo("", this.GetType().Name, "",
                        "###Stop settingsync the thread.");
                }
                catch (Exception ex)
                {
                    Log.UserErr("", this.GetType().Name, "",
                        "Stop settingsync exception. " + ex.ToString());
                }
            }
        }

        private void Stophread()
        {
            try
            {
                lock (threadLocker)
                {
                    Log.SystemInfo("", this.GetType().Name, "",
                        "###Stop settingsync thread - start.");
                    canStop = true;

                    // Makes sure the null exit task queued next Sets the event, waking a worker
                    // blocked in WaitOne.
                    isWorkPointOnWaiting = true;

                    // Local copy of the worker to stop, used for the identity checks in the
                    // delegate.
                    Thread stoppingThread = workerThread;
                    new Action(() =>
                    {
                        while (stoppingThread != null && stoppingThread.ThreadState != ThreadState.Stopped)
                        {
                            lock (threadLocker)
                            {
                                if (workerThread == stoppingThread)
                                    EnqueueTask(null);
                            }
                            stoppingThread.Join(2000);
                            lock (threadLocker)
                            {
                                // Only the worker this stop targeted is cleared; if StartEvt
                                // replaced it meanwhile, the new worker and its queue are kept.
                                if (workerThread == stoppingThread)
                                {
                                    workerThread = null;
                                    tasks.Clear();
                                }
                            }
                            stoppingThread = null;
                            Log.SystemInfo("", this.GetType().Name, "",
                                "###Stop settingsync thread - success.");
                        }

                        Log.SystemInfo("", this.GetType().Name, "",
                                "###Stop settingsync thread - end.");
                    }).BeginInvoke(null, null);
                }
            }
            catch (Exception ex)
            {
                Log.UserErr("", this.GetType().Name, "",
                    "Stop settingsync exception.  " + ex.ToString());
                // Fallback when scheduling the stop throws: signal, abort and forget the worker
                // immediately, and drop its queued tasks.
                try
                {
                    canStop = true;
                    if(workerThread != null) {
                        EnqueueTask(null);
                        workerThread.Abort();
                        workerThread = null;
                        tasks.Clear();
                        Log.SystemInfo("", this.GetType().Name, "",
                        "Stop settingsync abort successfully.");
                    }
                }
                catch (Exception e)
                {
                    Log.UserErr("", this.GetType().Name, "",
                        "Stop settingsync abort exception.  " + e.ToString());
                }
            }
        }

        void WorkPointSender()
        {
            while (!canStop)
            {
                SettingSyncModel task = null;
                lock (locker)
                {
                    if (tasks.Count > 0)
                    {
                        task = tasks.Dequeue();
                        if (task == null)
                            return;
                    }
                    else
                    {
                        // Set under locker, so no EnqueueTask can slip in between the empty check
                        // and this flag without seeing it.
                        isWorkPointOnWaiting = true;
                    }
                }

                if (task != null)
                {
                    // A task queued while this is false gets no Set, but the worker checks the
                    // queue again before it next waits.
                    isWorkPointOnWaiting = false;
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
                    isWorkPointOnWaiting = true;
                    waitHandle.WaitOne();
                }
            }
        }

        public void EnqueueTask(SettingSyncModel task)
        {
            // The enqueue and the flag read share locker with the worker's empty check, so the
            // worker cannot go idle between them unnoticed.
            lock (locker)
            {
                tasks.Enqueue(task);

                if (isWorkPointOnWaiting)
                {
                    waitHandle.Set();
                }
            }
        }

        private void DistributeTasks(SettingSyncModel task)
        {
        }
        #endregion
    }
}
