using System.Drawing;

namespace EvlaZo.GameHotKey.Macro.CommandElement
{
    /// <summary>
    /// 点击: a fixed point, or the result of another step named by TargetCommand / TargetParm.
    /// </summary>
    public class CommandForClick
    {
        public Point ClickPoint { get; set; } = Point.Empty;
        public string TargetCommand { get; set; } = string.Empty;
        public string TargetParm { get; set; } = string.Empty;

        public CommandForClick()
        {
        }

        public CommandForClick(Point clickPoint)
        {
            ClickPoint = clickPoint;
        }
    }
}
