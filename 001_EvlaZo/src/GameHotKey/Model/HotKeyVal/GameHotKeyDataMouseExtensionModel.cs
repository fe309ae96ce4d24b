/*
 * Keeps the area as four separate integers rather than a Rectangle, and the reset choice as an
 * integer mode beside the boolean reset flag.
 */
namespace EvlaZo.GameHotKey.Model.HotKeyVal
{
    /// <summary>
    /// 鼠标扩展: the mouse area and its reset rules.
    /// </summary>
    public class GameHotKeyDataMouseExtensionModel : GameHotKeyDataBaseModel
    {
        public int MouseExRectX { get; set; }

        public int MouseExRectY { get; set; }

        public int MouseExRectW { get; set; }

        public int MouseExRectH { get; set; }

        public bool MouseExAreaMode { get; set; }

        public int MouseExMoveSpeed { get; set; }

        public bool MouseExLookBackFlag { get; set; }

        public bool MouseExResetFlag { get; set; }

        public int MouseExResetMode { get; set; }
    }
}
