/*
 * Declares an internal class with only an empty constructor, so it holds no state and does
 * nothing.
 */
using EvlaZo.GameHotKey.Control;

namespace EvlaZo.GameHotKey.Controller
{
    /// <summary>
    /// 宏控制器
    /// </summary>
    class GameMacroController
    {
        public GameMacroController()
        {
        }
    }
}
