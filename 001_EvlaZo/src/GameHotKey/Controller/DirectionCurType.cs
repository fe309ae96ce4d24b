/*
 * Current direction: none, four single directions, and eight ordered pairs, so UP_LEFT and LEFT_UP
 * are distinct values.
 */
using System.Runtime.CompilerServices;
using System.Windows.Controls;

namespace EvlaZo.GameHotKey.Controller
{
    public enum DirectionCurType
    {
        NONE,
        UP,
        DOWN,
        LEFT,
        RIGHT,
        UP_LEFT,
        LEFT_UP,
        UP_RIGHT,
        RIGHT_UP,
        DOWN_LEFT,
        LEFT_DOWN,
        DOWN_RIGHT,
        RIGHT_DOWN
    }
}
