namespace EvlaZo.GameHotKey.Macro.CommandElement
{
    /// <summary>
    /// Moves the direction stick to RunFastVal (percent of its radius).
    /// </summary>
    public class CommandForDirectionRunFast
    {
        public float RunFastVal { get; set; }

        public CommandForDirectionRunFast(float val)
        {
            RunFastVal = val;
        }
    }
}
