namespace EvlaZo.GameHotKey.Macro.CommandElement
{
    /// <summary>
    /// 按键刷新: moves the shown key KeyName to KeyPoint (a Point, or the name
    /// of a step whose result point is used), shifted by KeyOffsetPoint.
    /// </summary>
    public class CommandForKeyRefresh
    {
        public string KeyName { get; set; }
        public object KeyPoint { get; set; }
        public object KeyOffsetPoint { get; set; }
    }
}
