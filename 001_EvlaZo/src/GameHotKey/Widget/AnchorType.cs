/*
 * Where a widget is anchored: none, one of four edges, or middle.
 */
namespace EvlaZo.GameHotKey.Widget
{
    public enum AnchorType
    {
        NONE,
        UP,
        DOWN,
        LEFT,
        RIGHT,
        MIDDLE
    }
}
