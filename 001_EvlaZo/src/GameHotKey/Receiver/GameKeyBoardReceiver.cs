using EvlaZo.Common;
using EvlaZo.DataStructure.Queue;
using EvlaZo.GameHotKey.Control;
using EvlaZo.GameHotKey.Enum;
using EvlaZo.GameHotKey.Handler;
using EvlaZo.GameHotKey.Model;
using EvlaZo.GameHotKey.Sender;

namespace EvlaZo.GameHotKey.Receiver
{
    /// <summary>
    /// 键盘按键接收器: queues each key press or release of the PC as "code&amp;" and hands it, in
    /// order, to the keyboard sender.
    /// </summary>
    public class GameKeyBoardReceiver : InsertAutoExecutionQueue<GameHotKeyReceiverModel>
    {
        private GameKeyBoardHandler _handler;
        private GameKeyBoardSender _sender;

        public override bool IsPause => false;

        public GameControlMode GameControl => _handler?.DevMainWnd?.getGameControlMode();

        public GameKeyBoardReceiver(GameKeyBoardHandler handler)
        {
            _handler = handler;
            _sender = new GameKeyBoardSender(this);
            Register();
        }

        public void StartReceiver(GameHotKeyReceiverTypes type, int keyCode)
        {
            BaseEnQueue(keyCode + GameHotkeyConstant.SEPARATOR, type);
        }

        public override void HandleQueues(GameHotKeyReceiverModel t)
        {
            // Keys that come before the key mapping runs are dropped.
            if (GameControl != null)
            {
                _sender.StartSend(t);
            }
        }
    }
}
