/*
 * Queues MOBA move steps for the GameMobaMoveSender built for this receiver, which takes them one
 * at a time from the queue. IsHoldPressed changes when a step is queued, not when it is sent. It
 * therefore shows the latest press or release even while earlier steps are still waiting.
 */
using System.Drawing;
using EvlaZo.DataStructure.Queue;
using EvlaZo.GameHotKey.Control;
using EvlaZo.GameHotKey.Enum;
using EvlaZo.GameHotKey.Model;
using EvlaZo.GameHotKey.Sender;

namespace EvlaZo.GameHotKey.Receiver
{
    /// <summary>
    /// MOBA移动接收器: queues the move steps for the move sender and knows whether the move key
    /// is held.
    /// </summary>
    public class GameMobaMoveReceiver : InsertAutoExecutionQueue<GameMobaMoveModel>
    {
        public override bool IsPause => false;

        public GameControlMode ControlMode { get; private set; }

        public GameMobaMoveSender MobaMoveSender { get; private set; }

        public bool IsHoldPressed { get; private set; }

        public GameMobaMoveReceiver(GameControlMode controlMode)
        {
            ControlMode = controlMode;
            MobaMoveSender = new GameMobaMoveSender(this);
            Register();
        }

        public void StartReceiver(GameMobaMoveTypes type, object data = null)
        {
            // Only press, release and reset change the hold state; move and pause steps leave it
            // as it was.
            if (type == GameMobaMoveTypes.MOBA_MOVE_PRESS)
            {
                IsHoldPressed = true;
            }
            else if (type == GameMobaMoveTypes.MOBA_MOVE_RELEASE || type == GameMobaMoveTypes.MOBA_MOVE_RESET)
            {
                IsHoldPressed = false;
            }
            BaseEnQueue(type, data);
        }

        /// <summary>
        /// The sender reads the mouse point from the window itself.
        /// </summary>
        public void Move(Point point)
        {
            StartReceiver(GameMobaMoveTypes.MOBA_MOVE_MOVE, point);
        }

        public void Pause(bool isPause)
        {
            // The pause flag travels as the step's data.
            StartReceiver(GameMobaMoveTypes.MOBA_MOVE_PAUSE, isPause);
        }

        public override void HandleQueues(GameMobaMoveModel t)
        {
            MobaMoveSender.StartHandleQueues(t);
        }

        public new void Dispose()
        {
            // The sender is freed before the queue that feeds it.
            MobaMoveSender?.Dispose();
            base.Dispose();
        }
    }
}
