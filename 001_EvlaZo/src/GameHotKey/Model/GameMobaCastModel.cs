using EvlaZo.DataStructure.Queue;
using EvlaZo.GameHotKey.Enum;

namespace EvlaZo.GameHotKey.Model
{
    /// <summary>
    /// MOBA施法任务: the step and its data (cast data, key code or values, by step).
    /// </summary>
    public class GameMobaCastModel : IInsertAutoExecutionItem
    {
        public GameMobaCastTypes HandleType { get; set; }

        public object TempData { get; set; }

        public GameMobaCastModel(GameMobaCastTypes handleType, object tempData)
        {
            Update(handleType, tempData);
        }

        public void Update(params object[] parameters)
        {
            HandleType = (GameMobaCastTypes)parameters[0];
            TempData = parameters[1];
        }
    }
}
