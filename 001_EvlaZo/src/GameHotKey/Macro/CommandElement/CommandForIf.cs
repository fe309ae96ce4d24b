using System.Collections.Generic;
using EvlaZo.GameHotKey.Model;

namespace EvlaZo.GameHotKey.Macro.CommandElement
{
    /// <summary>
    /// 如果: every statement must hold; CmdVariable (a CommandForIfVarMode) says whether the
    /// statements name globals or local variables / system commands.
    /// </summary>
    public class CommandForIf
    {
        public List<StatementModel> IfStatements { get; set; } = new List<StatementModel>();
        public int CmdVariable { get; set; } = (int)CommandForIfVarMode.Command;
    }
}
