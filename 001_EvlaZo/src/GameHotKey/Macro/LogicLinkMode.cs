namespace EvlaZo.GameHotKey.Macro
{
    /// <summary>
    /// One if / else-if / else block of a macro: its kind, the last brace seen for it, whether its
    /// condition held and whether any branch of its chain has run, and the enclosing block.
    /// </summary>
    public class LogicLinkMode
    {
        public MacroConstant.LogicType LogicType { get; set; } = MacroConstant.LogicType.None;

        public MacroConstant.LogicType CurlyBraceType { get; set; } = MacroConstant.LogicType.None;

        public bool? CurResult { get; set; } = null;

        public bool? PassResult { get; set; } = null;

        public LogicLinkMode Parent { get; set; } = null;
    }
}
