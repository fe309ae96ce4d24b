namespace EvlaZo.GameHotKey.Macro.CommandElement
{
    /// <summary>
    /// Moves the direction stick to WalkQuietVal (percent of its radius).
    /// </summary>
    public class CommandForDirectionWalkSlowly
    {
        public float WalkQuietVal { get; set; }

        public CommandForDirectionWalkSlowly(float val)
        {
            WalkQuietVal = val;
        }
    }
}
