namespace EvlaZo.GameHotKey.Macro.CommandElement
{
    /// <summary>
    /// 方向键重置: RePressMode carries a delay in ParResultOne, SwitchMode an on/off flag.
    /// </summary>
    public class CommandForDirectionRePress
    {
        public DirectionType DirectionType { get; set; } = DirectionType.None;
        public object ParResultOne { get; set; }
    }
}
