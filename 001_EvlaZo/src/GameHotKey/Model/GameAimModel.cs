using EvlaZo.DataStructure.Queue;
using EvlaZo.GameHotKey.Enum;

namespace EvlaZo.GameHotKey.Model
{
    /// <summary>
    /// 瞄准任务: the step, the mouse move or the point, the check flag and how the move is scaled.
    /// </summary>
    public class GameAimModel : IInsertAutoExecutionItem
    {
        public GameAimTypes GameAimTypes { get; set; }

        public int MoveX { get; set; }

        public int MoveY { get; set; }

        public bool IsAimResetCheckTime { get; set; }

        public GameAimSendTypes GameMouseTypes { get; set; }

        public GameAimModel(GameAimTypes type, int moveX, int moveY, bool isAimResetCheckTime, GameAimSendTypes mouseTypes)
        {
            Update(type, moveX, moveY, isAimResetCheckTime, mouseTypes);
        }

        public void Update(params object[] parameters)
        {
            GameAimTypes = (GameAimTypes)parameters[0];
            MoveX = (int)parameters[1];
            MoveY = (int)parameters[2];
            IsAimResetCheckTime = (bool)parameters[3];
            GameMouseTypes = (GameAimSendTypes)parameters[4];
        }
    }
}
