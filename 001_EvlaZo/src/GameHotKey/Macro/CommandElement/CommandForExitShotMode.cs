namespace EvlaZo.GameHotKey.Macro.CommandElement
{
    /// <summary>
    /// 退出射击模式.
    /// </summary>
    public class CommandForExitShotMode
    {
        public string CommandName { get; set; }
        public int ClothesRackType { get; set; }

        public CommandForExitShotMode(string commandName, int clothesRackType)
        {
            CommandName = commandName;
            ClothesRackType = clothesRackType;
        }
    }
}
