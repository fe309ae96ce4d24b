namespace EvlaZo.Control.GameHotKey.Control
{
    /// <summary>
    /// 坐标信息
    /// </summary>
    public class Coordinate
    {
        /// <summary>
        /// x坐标
        /// </summary>
        public int Offset_X { get; set; }

        /// <summary>
        /// y坐标
        /// </summary>
        public int Offset_Y { get; set; }

        /// <summary>
        /// 处理方式
        /// </summary>
        public HandleMode HandleMode { get; set; } = HandleMode.None;
    }
}
