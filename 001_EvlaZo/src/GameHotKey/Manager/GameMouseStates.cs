/*
 * Three mouse states a game hot key handler can report: button down, button up, and move.
 */
using System.Collections.Concurrent;
using System.IO.Compression;
using System.Windows;
using EvlaZo.AppCenter;
using EvlaZo.GameHotKey.Controller;
using EvlaZo.GameHotKey.Manager;

namespace EvlaZo.GameHotKey.Manager
{
    public enum GameMouseStates
    {
        DOWN,
        UP,
        MOVE
    }
}
