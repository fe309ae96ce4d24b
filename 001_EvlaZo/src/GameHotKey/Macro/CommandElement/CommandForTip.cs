namespace EvlaZo.GameHotKey.Macro.CommandElement
{
    /// <summary>
    /// 提示: text shown over the mirrored screen for Countdown seconds.
    /// </summary>
    public class CommandForTip
    {
        public string ShowText { get; set; }
        public int Countdown { get; set; }
    }
}
