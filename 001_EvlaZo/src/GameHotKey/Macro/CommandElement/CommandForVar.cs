namespace EvlaZo.GameHotKey.Macro.CommandElement
{
    /// <summary>
    /// 变量 / 全局变量: sets Variable from a find step (FindVal), a global (GlobalVal), another
    /// variable (AssVarVal), another global (AssGloVarVal) or a plain value (DefualtVal).
    /// </summary>
    public class CommandForVar
    {
        public VarModeEnum VarMode { get; set; }
        public bool IsGolbalVar { get; set; }
        public string Variable { get; set; }
        public object FindVal { get; set; }
        public string GlobalVal { get; set; }
        public string AssVarVal { get; set; }
        public string AssGloVarVal { get; set; }
        public object DefualtVal { get; set; }

        public CommandForVar(VarModeEnum varMode, bool isGlobal)
        {
            VarMode = varMode;
            IsGolbalVar = isGlobal;
        }
    }
}
