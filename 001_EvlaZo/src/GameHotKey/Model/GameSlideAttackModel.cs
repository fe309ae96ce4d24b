using System.Drawing;
using EvlaZo.DataStructure.Queue;

namespace EvlaZo.GameHotKey.Model
{
    /// <summary>
    /// 滑动攻击任务: the step with the point it starts at and the point it slides to. Queued as a
    /// copy of the cached model.
    /// </summary>
    public class GameSlideAttackModel : IInsertAutoExecutionItem
    {
        public GameSlideAttackTypes Type { get; set; }

        public Point StartPos { get; set; }

        public Point EndPos { get; set; }

        public GameSlideAttackModel()
        {
        }

        public GameSlideAttackModel(GameSlideAttackModel model)
        {
            Update(model);
        }

        public void Update(params object[] parameters)
        {
            var model = (GameSlideAttackModel)parameters[0];
            Type = model.Type;
            StartPos = model.StartPos;
            EndPos = model.EndPos;
        }
    }
}
