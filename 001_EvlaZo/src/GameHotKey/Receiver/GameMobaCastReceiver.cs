/*
 * Queues MOBA cast steps and lets the queue hand each one to the GameMobaCastSender built for this
 * receiver. Each helper only picks a cast type and packs its data: a point for a move, an object
 * array for a direction move, and nothing for the direction control step.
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
    /// MOBA施法接收器: queues the cast steps for the cast sender.
    /// </summary>
    public class GameMobaCastReceiver : InsertAutoExecutionQueue<GameMobaCastModel>
    {
        public override bool IsPause => false;

        public GameControlMode ControlMode { get; private set; }

        public GameMobaCastSender MobaCastSender { get; private set; }

        public GameMobaCastReceiver(GameControlMode controlMode)
        {
            ControlMode = controlMode;
            MobaCastSender = new GameMobaCastSender(this);
            Register();
        }

        public void StartReceiver(GameMobaCastTypes type, object data = null)
        {
            BaseEnQueue(type, data);
        }

        /// <summary>
        /// The sender reads the mouse point from the window itself.
        /// </summary>
        public void Move(Point point)
        {
            StartReceiver(GameMobaCastTypes.MOBA_CAST_MOVE, point);
        }

        public void MoveByDnc(GameDLRTypes dlrTypes, Point point, bool isDown)
        {
            // The sender reads this array by position, so the order isDown, direction, point must
            // match on both sides.
            StartReceiver(GameMobaCastTypes.MOBA_CAST_MOVE_BY_DIRECTION, new object[] { isDown, dlrTypes, point });
        }

        public void MoveCtlDnc()
        {
            StartReceiver(GameMobaCastTypes.MOBA_CAST_MOVE_CTL_DIRECTION);
        }

        public override void HandleQueues(GameMobaCastModel t)
        {
            MobaCastSender.StartHandleQueues(t);
        }

        public new void Dispose()
        {
            // The sender is freed before the queue that feeds it.
            MobaCastSender?.Dispose();
            base.Dispose();
        }
    }
}
