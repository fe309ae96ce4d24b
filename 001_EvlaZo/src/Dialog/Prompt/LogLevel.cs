namespace EvlaZo.Dialog.Prompt
{
    /// <summary>
    /// Log levels the device manager and the local log take (6: normal, 7: debug output).
    /// </summary>
    public enum LogLevel
    {
        Trace = 6,
        Debug = 7
    }
}
