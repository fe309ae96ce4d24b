/*
 * Identifies no side, left or right, with NONE as the zero default.
 */
using System.Windows;

namespace EvlaZo.GameHotKey.Sender
{
    public enum GameDLRTypes
    {
        NONE,
        LEFT,
        RIGHT
    }
}
