/*
 * Four full key records plus a group KeySync that sits beside each key's own KeySync; nothing here
 * keeps them equal.
 */
namespace EvlaZo.GameHotKey.Model.HotKeyVal
{
    /// <summary>
    /// 方向键: the four direction keys.
    /// </summary>
    public class GameHotKeyDataDriectionModel
    {
        public GameHotKeyDataBaseModel DirectionUp { get; set; }

        public GameHotKeyDataBaseModel DirectionDown { get; set; }

        public GameHotKeyDataBaseModel DirectionLeft { get; set; }

        public GameHotKeyDataBaseModel DirectionRight { get; set; }

        public bool KeySync { get; set; }
    }
}
