/*
 * The constructor only forwards to Update, so new and refilled tasks set their values alike.
 */
using EvlaZo.DataStructure.Queue;
using EvlaZo.GameHotKey.Enum;

namespace EvlaZo.GameHotKey.Model
{
    /// <summary>
    /// MOBA移动任务: the step and its data.
    /// </summary>
    public class GameMobaMoveModel : IInsertAutoExecutionItem
    {
        public GameMobaMoveTypes GameMobaMoveType { get; set; }

        public object TempData { get; set; }

        public GameMobaMoveModel(GameMobaMoveTypes type, object tempData)
        {
            Update(type, tempData);
        }

        /// <summary>
        /// Only parameters[0] is cast; TempData takes any object or null as given.
        /// </summary>
        public void Update(params object[] parameters)
        {
            GameMobaMoveType = (GameMobaMoveTypes)parameters[0];
            TempData = parameters[1];
        }
    }
}
