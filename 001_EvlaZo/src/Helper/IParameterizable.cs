using EvlaZo.DataStructure.Queue;

namespace EvlaZo.Helper
{
    /// <summary>
    /// Receives a variable number of untyped arguments; implementers must check the count and the
    /// types themselves. It is the item type of the pooled queues (IInsertAutoExecutionItem), so a message model
    /// can be filled by DynamicMessageReceiveQueue.EnqueueTask.
    /// </summary>
    public interface IParameterizable : IInsertAutoExecutionItem
    {
    }

}
