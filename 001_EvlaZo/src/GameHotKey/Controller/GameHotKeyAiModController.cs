/*
 * Holds no state: the constructor and Oninit are empty, so neither has any effect.
 */
using System.Collections.Concurrent;
using EvlaZo.GameHotKey.Control;

namespace EvlaZo.GameHotKey.Controller
{
    /// <summary>
    /// 游戏辅助
    /// </summary>
    public class GameHotKeyAiModController
    {
        public GameHotKeyAiModController()
        {
        }

        public void Oninit()
        {

        }

    }
}
