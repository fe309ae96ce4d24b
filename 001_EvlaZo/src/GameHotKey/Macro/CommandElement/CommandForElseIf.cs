using System.Collections.Generic;
using EvlaZo.GameHotKey.Model;

namespace EvlaZo.GameHotKey.Macro.CommandElement
{
    /// <summary>
    /// 否则如果: same form as CommandForIf.
    /// </summary>
    public class CommandForElseIf
    {
        public List<StatementModel> IfStatements { get; set; } = new List<StatementModel>();
        public int CmdVariable { get; set; } = (int)CommandForIfVarMode.Command;
    }
}
