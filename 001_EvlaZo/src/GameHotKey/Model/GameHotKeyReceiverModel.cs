/*
 * The constructor only forwards to Update, so a new task and a refilled one get their key code and
 * action the same way.
 */
using EvlaZo.DataStructure.Queue;
using EvlaZo.GameHotKey.Enum;

namespace EvlaZo.GameHotKey.Model
{
    /// <summary>
    /// 键盘按键任务: the key code and whether it was pressed or released.
    /// </summary>
    public class GameHotKeyReceiverModel : IInsertAutoExecutionItem
    {
        public string KeyCode { get; set; }

        public GameHotKeyReceiverTypes HotKeyHandleType { get; set; }

        public GameHotKeyReceiverModel(string keyCode, GameHotKeyReceiverTypes handleType)
        {
            Update(keyCode, handleType);
        }

        /// <summary>
        /// parameters[0] may be null, since a null string cast passes, but a null or wrong
        /// parameters[1] throws when unboxed to the enum.
        /// </summary>
        public void Update(params object[] parameters)
        {
            KeyCode = (string)parameters[0];
            HotKeyHandleType = (GameHotKeyReceiverTypes)parameters[1];
        }
    }
}
