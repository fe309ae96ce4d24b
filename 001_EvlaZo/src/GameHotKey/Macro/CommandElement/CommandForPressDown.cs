using System.Drawing;

namespace EvlaZo.GameHotKey.Macro.CommandElement
{
    /// <summary>
    /// 按住: a point (or another step's result) held until the paired CommandForReleaseUp with
    /// the same number runs.
    /// </summary>
    public class CommandForPressDown
    {
        public Point PressDownPoint { get; set; } = Point.Empty;
        public int PressDownNumFlag { get; set; }
        public string TargetCommand { get; set; } = string.Empty;
        public string TargetParm { get; set; } = string.Empty;
    }
}
