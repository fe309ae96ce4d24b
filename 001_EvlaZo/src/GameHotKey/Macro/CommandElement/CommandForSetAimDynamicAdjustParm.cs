namespace EvlaZo.GameHotKey.Macro.CommandElement
{
    /// <summary>
    /// 设置准心动态参数: Mode 0 pauses or resumes (IsPause), otherwise speed, delay and cycles.
    /// </summary>
    public class CommandForSetAimDynamicAdjustParm
    {
        public int Mode { get; set; } = 1;
        public bool IsPause { get; set; }
        public int Speed_X { get; set; }
        public int Speed_Y { get; set; }
        public int Delay { get; set; }
        public int Cycles { get; set; }
    }
}
