namespace EvlaZo.GameHotKey.Macro.CommandElement
{
    public enum CommandForIfVarMode
    {
        AssGlobal, AssVarOrSysCmd
    }
}
