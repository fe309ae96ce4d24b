using System.Timers;
using EvlaZo.DataStructure.Queue;
using EvlaZo.GameHotKey.Control;
using EvlaZo.GameHotKey.Enum;
using EvlaZo.GameHotKey.Model;
using EvlaZo.GameHotKey.Sender;

namespace EvlaZo.GameHotKey.Receiver
{
    /// <summary>
    /// 瞄准接收器: queues the aim steps for the aim sender. While the aim is locked, the relax
    /// listener queues AIM_RELAX on each tick, so a touch whose mouse stands still is lifted.
    /// </summary>
    public class GameAimReceiver : InsertAutoExecutionQueue<GameAimModel>
    {
        private const int AIM_RELAX_INTERVAL = 500;

        private Timer _relaxTimer;

        public override bool IsPause => false;

        public GameControlMode ControlMode { get; private set; }

        public GameAimSender MouseSender { get; private set; }

        public GameAimReceiver(GameControlMode controlMode)
        {
            ControlMode = controlMode;
            MouseSender = new GameAimSender(this);
            _relaxTimer = new Timer(AIM_RELAX_INTERVAL);
            _relaxTimer.Elapsed += (s, e) => StartReceiver(GameAimTypes.AIM_RELAX, false);
            Register();
        }

        public void StartReceiver(GameAimTypes type, bool isCheck)
        {
            StartReceiver(type, 0, 0, GameAimSendTypes.NONE, isCheck);
        }

        public void StartReceiver(GameAimTypes type, int x, int y, bool isCheck)
        {
            StartReceiver(type, x, y, GameAimSendTypes.NONE, isCheck);
        }

        public void StartReceiver(GameAimTypes type, int x, int y, GameAimSendTypes sendTypes, bool isCheck = false)
        {
            BaseEnQueue(type, x, y, isCheck, sendTypes);
        }

        public void AimRelaxListenStart()
        {
            _relaxTimer?.Start();
        }

        public void AimRelaxListenStop()
        {
            _relaxTimer?.Stop();
        }

        public override void HandleQueues(GameAimModel t)
        {
            MouseSender.StartSend(t);
        }

        public new void Dispose()
        {
            _relaxTimer?.Dispose();
            _relaxTimer = null;
            MouseSender?.Dispose();
            base.Dispose();
        }
    }
}
