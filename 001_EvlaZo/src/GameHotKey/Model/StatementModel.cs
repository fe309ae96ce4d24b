namespace EvlaZo.GameHotKey.Model
{
    /// <summary>
    /// One condition of a macro if: the command or variable name, its parameter and the result
    /// that makes the condition true.
    /// </summary>
    public class StatementModel
    {
        public string CommandName { get; set; }

        public string CommandParm { get; set; }

        public bool CommandResult { get; set; }
    }
}
