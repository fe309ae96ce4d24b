/*
 * Queues mouse click and wheel sync tasks and replays them in order on one background worker
 * thread, which forwards each one to the ConnectManagerWindow method for its type. EnqueueTask
 * pushes under locker and wakes the worker only when isWorkPointOnWaiting says it may be idle. The
 * worker sets that flag under the same lock when it finds the queue empty, before it sleeps on the
 * auto-reset event. StartEvt starts or replaces the worker and must come before any processing.
 * StoptEvt sets canStop, queues a null exit task and lets an asynchronous delegate wait up to 2
 * seconds for the worker. The static locks are shared by all instances of this class.
 */
using System;
using System.Threading;
using EvlaZo.Model.DataSync;
using System.Collections.Generic;

namespace EvlaZo.Control.GloabalCall
{
    public class MultiMouseSyncCall
    {
        public static object threadLocker = new object();
        public static object mouseEventLocker = new object();

        #region sync thread

        private Thread workerThread = null;
        public ConnectManagerWindow ManagerWindow { get; set; }
        
        Queue<MouseSyncModel> tasks = new Queue<MouseSyncModel>();
        readonly object locker = new object();
        EventWaitHandle waitHandle = new AutoResetEvent(false);
        /// <summary>
        /// True while the worker may be blocked or about to block, which is when EnqueueTask must
        /// Set the event. A task queued while it is false is still found, because the worker sleeps
        /// only after setting it true under locker and re-checking the queue.
        /// </summary>
        private bool isWorkPointOnWaiting = true;
        private volatile bool canStop = false;

        public MultiMouseSyncCall(ConnectManagerWindow window)
        {
            ManagerWindow = window;
        }

        public void StartEvt()
        {
            lock (threadLocker)
            {
                if (workerThread != null && workerThread.IsAlive)
                {
                    // A worker that is still alive is stopped and waited for (at most 2 seconds)
                    // before it is replaced.
                    canStop = true;
                    EnqueueTask(null);
                    workerThread.Join(2000);
                }
                lock (locker)
                {
                    tasks.Clear();
                }

                workerThread = new Thread((param) =>
                {
                    canStop = false;
                    WorkPointSender();
                });
                workerThread.IsBackground = true;
                workerThread.Start();
                Log.SystemInfo("", this.GetType().Name, "", "#Start the mousesync thread.");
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
                        "###Stop mousesync the thread.");
                }
                catch (Exception ex)
                {
                    Log.UserErr("", this.GetType().Name, "",
                        "Stop mousesync exception. " + ex.ToString());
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
                        "###Stop mousesync thread - start.");
                    canStop = true;

                    // Forces the null exit task queued next to Set the event, even if the worker
                    // last marked itself busy.
                    isWorkPointOnWaiting = true;

                    // Snapshot of the worker being stopped, so the delegate is unaffected if
                    // StartEvt replaces workerThread meanwhile.
                    Thread stopping = workerThread;
                    new Action(() =>
                    {
                        while (stopping != null && stopping.ThreadState != ThreadState.Stopped)
                        {
                            // Signals only while this worker is still current, so a worker created
                            // by a later StartEvt is not told to exit.
                            lock (threadLocker)
                            {
                                if (workerThread == stopping)
                                    EnqueueTask(null);
                            }
                            // After at most 2 seconds the worker is forgotten, whether or not it
                            // has exited.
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
                                "###Stop mousesync thread - success.");
                        }

                        Log.SystemInfo("", this.GetType().Name, "",
                                "###Stop mousesync thread - end.");
                    }).BeginInvoke(null, null);
                }
            }
            catch (Exception ex)
            {
                Log.UserErr("", this.GetType().Name, "",
                    "Stop mousesync exception.  " + ex.ToString());
                // Fallback when scheduling the stop throws: the worker is signalled, aborted and
                // dropped at once, together with its pending tasks.
                try
                {
                    canStop = true;
                    if(workerThread != null) {
                        EnqueueTask(null);
                        workerThread.Abort();
                        workerThread = null;
                        tasks.Clear();
                        Log.SystemInfo("", this.GetType().Name, "",
                        "Stop mousesync abort successfully.");
                    }
                }
                catch (Exception e)
                {
                    Log.UserErr("", this.GetType().Name, "",
                        "Stop mousesync abort exception.  " + e.ToString());
                }
            }
        }

        /// <summary>
        /// Drains the queue until canStop is seen or a null task is dequeued. Exceptions from a
        /// handler are swallowed, so the worker keeps running after a failed task.
        /// </summary>
        void WorkPointSender()
        {
            while (!canStop)
            {
                MouseSyncModel task = null;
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
                        // Marked idle under locker, so any EnqueueTask from this point on sees the
                        // flag and Sets the event.
                        isWorkPointOnWaiting = true;
                    }
                }

                if (task != null)
                {
                    // Set outside the lock; EnqueueTask then skips Set, which is harmless because
                    // the worker re-checks the queue before it sleeps again.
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

        public void EnqueueTask(MouseSyncModel task)
        {
            lock (locker)
            {
                tasks.Enqueue(task);

                // A Set that lands while the worker is still running leaves the event signalled,
                // which costs one extra empty pass through the loop.
                if (isWorkPointOnWaiting)
                {
                    waitHandle.Set();
                }
            }
        }

        /// <summary>
        /// Dispatches by runtime type, checking click first; a MouseSyncModel of any other type is
        /// dropped without effect.
        /// </summary>
        private void DistributeTasks(MouseSyncModel task)
        {
            if(task is MouseSyncClickModel) {
                ManagerWindow.MouseClickSync(task as MouseSyncClickModel);
            }else if(task is MouseSyncWheelModel) {
                ManagerWindow.MouseWheelSync(task as MouseSyncWheelModel);
            }
        }
        #endregion
    }
}
