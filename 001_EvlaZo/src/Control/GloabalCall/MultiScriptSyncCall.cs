using System;
using EvlaZo.DataStructure.Queue;
using EvlaZo.Model.DataSync;

namespace EvlaZo.Control.GloabalCall
{
    /// <summary>
    /// The script files' sync: each queued ScriptSyncModel is forwarded, one at a time on the
    /// queue's own worker, to the manager window's ScriptSync.
    /// </summary>
    public class MultiScriptSyncCall : CommonGenericQueue<ScriptSyncModel>
    {
        public ConnectManagerWindow ManagerWindow { get; set; }

        public override bool IsPause => false;

        public MultiScriptSyncCall(ConnectManagerWindow window)
        {
            ManagerWindow = window;
        }

        /// <summary>The queue's worker runs from construction; this only logs the start.</summary>
        public void StartEvt()
        {
            Log.SystemInfo("", GetType().Name, "", "#Start the scriptsync thread.");
        }

        public void StoptEvt()
        {
            Clear();
            Dispose();
            Log.SystemInfo("", GetType().Name, "", "###Stop scriptsync the thread.");
        }

        public void EnqueueTask(ScriptSyncModel task)
        {
            BaseEnQueue(task);
        }

        public override void HandleQueues(ScriptSyncModel task)
        {
            try
            {
                ManagerWindow.ScriptSync(task);
            }
            catch (Exception)
            {
            }
        }
    }
}
