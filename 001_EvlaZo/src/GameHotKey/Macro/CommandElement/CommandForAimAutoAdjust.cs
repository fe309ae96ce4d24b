namespace EvlaZo.GameHotKey.Macro.CommandElement
{
    /// <summary>
    /// 准心自动调节: moves the aim by Speed_X / Speed_Y every Delay milliseconds.
    /// </summary>
    public class CommandForAimAutoAdjust
    {
        public int Speed_X { get; set; }
        public int Speed_Y { get; set; }
        public int Delay { get; set; }
    }
}
