/*
 * The constructor only forwards to Update, so building a task and refilling an existing one later
 * through IInsertAutoExecutionItem set the same three values the same way.
 */
using EvlaZo.DataStructure.Queue;
using EvlaZo.GameHotKey.Enum;

namespace EvlaZo.GameHotKey.Model
{
    /// <summary>
    /// 方向任务: the step, the key codes (MParam) and its extra value (SParam).
    /// </summary>
    public class GameDirectionModel : IInsertAutoExecutionItem
    {
        public GameDirectionTypes Type { get; set; }

        public object MParam { get; set; }

        public object SParam { get; set; }

        public GameDirectionModel(GameDirectionTypes type, object mParam, object sParam)
        {
            Update(type, mParam, sParam);
        }

        /// <summary>
        /// Values must come in the order type, MParam, SParam; a wrong first type or fewer than
        /// three values throws.
        /// </summary>
        public void Update(params object[] parameters)
        {
            Type = (GameDirectionTypes)parameters[0];
            MParam = parameters[1];
            SParam = parameters[2];
        }
    }
}
