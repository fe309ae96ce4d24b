/*
 * Keeps the queued values as one untyped array and interprets none of them.
 */
using EvlaZo.DataStructure.Queue;

namespace EvlaZo.GameHotKey.Model
{
    /// <summary>
    /// 视觉滑动任务: the values it was queued with.
    /// </summary>
    public class GameViewSlidingModel : IInsertAutoExecutionItem
    {
        public object[] Parameters { get; set; }

        public GameViewSlidingModel(params object[] parameters)
        {
            Update(parameters);
        }

        /// <summary>
        /// The array reference is stored as passed, so later changes to that array show through
        /// Parameters.
        /// </summary>
        public void Update(params object[] parameters)
        {
            Parameters = parameters;
        }
    }
}
