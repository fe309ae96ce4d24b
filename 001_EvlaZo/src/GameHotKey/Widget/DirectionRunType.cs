/*
 * Movement pace of a direction control: none, run or walk.
 */
namespace EvlaZo.GameHotKey.Widget
{
    public enum DirectionRunType
    {
        NONE,
        RUN,
        WALK
    }
}
