using EvlaZo.DataStructure.Queue;

namespace EvlaZo.Helper
{
    /// <summary>
    /// Message receiver on the pooled two-level queue: EnqueueTask fills a pooled T from the
    /// passed values (T's constructor and Update take them in the same order), the worker hands
    /// each item to DistributeTasks in order. While CheckStatus returns false the worker pauses
    /// and keeps the items. Register starts the worker, UnRegister stops it.
    /// </summary>
    public abstract class DynamicMessageReceiveQueue<T> : InsertAutoExecutionQueue<T> where T : IInsertAutoExecutionItem
    {
        public override bool IsPause => !CheckStatus();

        public void EnqueueTask(params object[] parameters)
        {
            BaseEnQueue(parameters);
        }

        public override void HandleQueues(T t)
        {
            DistributeTasks(t);
        }

        public abstract bool CheckStatus();

        public abstract void DistributeTasks(T task);
    }
}
