namespace EvlaZo.GameHotKey.Macro.CommandElement
{
    /// <summary>
    /// 准心重置; ResetType -1 when the line gives none.
    /// </summary>
    public class CommandForAimReset
    {
        public int ResetType { get; set; }

        public CommandForAimReset(int resetType)
        {
            ResetType = resetType;
        }
    }
}
