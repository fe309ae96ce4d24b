using System.Drawing;

namespace EvlaZo.GameHotKey.Macro.CommandElement
{
    /// <summary>
    /// 进入射击模式, with an optional aim point and clothes-rack type (-1: none).
    /// </summary>
    public class CommandForEnterShotMode
    {
        public string CommandName { get; set; }
        public Point AimPoint { get; set; }
        public int ClothesRackType { get; set; }

        public CommandForEnterShotMode(string commandName, Point aimPoint, int clothesRackType)
        {
            CommandName = commandName;
            AimPoint = aimPoint;
            ClothesRackType = clothesRackType;
        }
    }
}
