namespace EvlaZo.GameHotKey.Macro.CommandElement
{
    /// <summary>
    /// What the statements of an if / else-if name (CommandForIf.CmdVariable): results of other
    /// steps ("cmd=parm=true"), local variables or system commands, or globals.
    /// </summary>
    public enum CommandForIfVarMode
    {
        Command = 0,
        AssVarOrSysCmd = 1,
        AssGlobal = 2
    }
}
