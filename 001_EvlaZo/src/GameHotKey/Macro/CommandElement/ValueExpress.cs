/*
 * Macro variable modes, plus three direction handling choices: none, re-press mode and switch
 * mode.
 */
namespace EvlaZo.GameHotKey.Macro.CommandElement
{
    /// <summary>
    /// ""$a$b"" 或 "$a$b" 表示在Expression中以$开头的字母及其后的内容
    /// </summary>
    public enum VarModeEnum
    {
        Defualt,
        Find,
        GloBal,
        AssVar,
        AssGloVar

    }

    public enum DirectionType
    {
        None,
        RePressMode,
        SwitchMode
    }
}
