namespace EvlaZo.GameHotKey.Macro.CommandElement
{
    /// <summary>
    /// Macro step without parameters.
    /// </summary>
    public class CommandForMouseLeftExit
    {
    }
}
