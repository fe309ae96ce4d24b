namespace EvlaZo.GameHotKey.Macro.CommandElement
{
    /// <summary>
    /// 延时 in milliseconds.
    /// </summary>
    public class CommandForDelay
    {
        public int Delay { get; set; }

        public CommandForDelay(int delay)
        {
            Delay = delay;
        }
    }
}
