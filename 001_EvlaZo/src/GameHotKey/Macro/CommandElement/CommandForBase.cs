using System.Drawing;

namespace EvlaZo.GameHotKey.Macro.CommandElement
{
    /// <summary>
    /// Base of the macro steps that find something on the frame: the step's name and the point
    /// found (Point.Empty until a search succeeds).
    /// </summary>
    public class CommandForBase
    {
        /// <summary>
        /// 指令名称
        /// </summary>
        public string CommandName { get; set; }
        /// <summary>
        /// 查找结果位置
        /// </summary>
        public Point ResultPos { get; set; } = Point.Empty;
        /// <summary>
        /// 查找是否成功
        /// </summary>
        public bool Result { get; set; }
    }
}
