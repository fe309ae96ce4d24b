/*
 * Holds the control mode for view-sliding work and plugs into the insert-and-auto-execute queue
 * base, whose GameViewSlidingModel items are handed to HandleQueues. The constructor passes this
 * controller to a GameViewSlidingHandler. IsPause is always false. Dispose runs Clear and then the
 * base Dispose.
 */
using EvlaZo.DataStructure.Queue;
using EvlaZo.GameHotKey.Control;
using EvlaZo.GameHotKey.Enum;
using EvlaZo.GameHotKey.Handler;
using EvlaZo.GameHotKey.Model;
using EvlaZo.Helper;
using EvlaZo.Interface;

namespace EvlaZo.GameHotKey.Controller
{
    /// <summary>
    /// 视觉滑动控制器
    /// </summary>
    public class GameViewSlidingController : InsertAutoExecutionQueue<GameViewSlidingModel>, IClearAndDisposable
    {
        private GameControlMode _controlMode;
        private GameViewSlidingHandler _azimuthSlidingHandler;

        public override bool IsPause => false;

        public GameViewSlidingController(GameControlMode controlMode)
        {
            _controlMode = controlMode;
            _azimuthSlidingHandler = new GameViewSlidingHandler(this);
        }

        public void Init()
        {
        }

        public void StartReceiver()
        {
        }

        public override void HandleQueues(GameViewSlidingModel t)
        {
        }

        public void Clear()
        {
        }

        public void Dispose()
        {
            Clear();
            base.Dispose();
        }
    }
}
