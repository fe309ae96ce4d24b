using System.Drawing;

namespace EvlaZo.GameHotKey.Macro.CommandElement
{
    /// <summary>
    /// 长按: a point (or another step's result) held for LongPressDelay milliseconds.
    /// </summary>
    public class CommandForLongPress
    {
        public Point LongPressPoint { get; set; } = Point.Empty;
        public int LongPressDelay { get; set; }
        public string TargetCommand { get; set; } = string.Empty;
        public string TargetParm { get; set; } = string.Empty;
    }
}
