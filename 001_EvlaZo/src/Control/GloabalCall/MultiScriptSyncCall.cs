using System;
using System.Threading;
using EvlaZo.Model.DataSync;
using System.Collections.Generic;

namespace EvlaZo.Control.GloabalCall
{
    /// <summary>
    /// Same queue and worker design as the mouse and keyboard sync, for script files: each queued
    /// ScriptSyncModel is forwarded to the manager window's ScriptSync.
    /// </summary>
    public class MultiScriptSyncCall
    {
        public static object threadLocker = new object();
        public static object scriptEventLocker = new object();

        #region sync thread

        private Thread workerThread = null;
        public ConnectManagerWindow ManagerWindow { get; set; }

        Queue<ScriptSyncModel> tasks = new Queue<ScriptSyncModel>();
        readonly object locker = new object();
        EventWaitHandle waitHandle = new AutoResetEvent(false);
        private bool isWorkPointOnWaiting = true;
        private volatile bool canStop = false;

        public MultiScriptSyncCall(ConnectManagerWindow window)
        {
            ManagerWindow = window;
        }

        public void StartEvt()
        {
            lock (threadLocker)
            {
                if (workerThread != null && workerThread.IsAlive)
                {
                    Stophread();
                }

                workerThread = new Thread((param) =>
                {
                    canStop = false;
                    WorkPointSender();
                });
                workerThread.IsBackground = true;
                workerThread.Start();
                Log.SystemInfo("", this.GetType().Name, "", "#Start the scriptsync thread.");
            }
        }

        public void StoptEvt()
        {
            lock (scriptEventLocker)
            {
                try
                {
                    Stophread();
                    Log.SystemInfo("", this.GetType().Name, "", "###Stop scriptsync the thread.");
                }
                catch (Exception ex)
                {
                    Log.UserErr("", this.GetType().Name, "", "Stop scriptsync exception. " + ex.ToString());
                }
            }
        }

        /// <summary>
        /// Signals the worker with a null task and waits on a pooled thread for at most 2 seconds.
        /// </summary>
        private void Stophread()
        {
            lock (threadLocker)
            {
                canStop = true;
                isWorkPointOnWaiting = true;
                Thread worker = workerThread;
                workerThread = null;
                if (worker == null)
                    return;

                new Action(() =>
                {
                    EnqueueTask(null);
                    worker.Join(2000);
                    lock (locker)
                    {
                        tasks.Clear();
                    }
                    Log.SystemInfo("", this.GetType().Name, "", "###Stop scriptsync thread - end.");
                }).BeginInvoke(null, null);
            }
        }

        /// <summary>
        /// Processes queued scripts one at a time. Dequeuing null ends the thread.
        /// </summary>
        void WorkPointSender()
        {
            while (!canStop)
            {
                ScriptSyncModel task = null;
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
                    isWorkPointOnWaiting = false;
                    try
                    {
                        ManagerWindow.ScriptSync(task);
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

        /// <summary>
        /// Passing null requests the worker to exit.
        /// </summary>
        public void EnqueueTask(ScriptSyncModel task)
        {
            lock (locker)
            {
                tasks.Enqueue(task);
            }

            if (isWorkPointOnWaiting)
            {
                waitHandle.Set();
            }
        }
        #endregion
    }
}
