namespace EvlaZo.GameHotKey.Macro.CommandElement
{
    /// <summary>
    /// Undo step recorded by a script; Status true means it is still to be undone on release.
    /// </summary>
    public class CommandForAimAutoAdjustRelease
    {
        public bool Status { get; set; }
    }
}
