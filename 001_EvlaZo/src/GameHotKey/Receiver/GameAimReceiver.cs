/*
 * Queues aim requests and, as the queue handles them, passes each GameAimModel to the
 * GameAimSender built with this receiver. Every StartReceiver overload ends in BaseEnQueue:
 * missing coordinates become 0 and a missing send type becomes NONE. A System.Timers.Timer,
 * started and stopped by the relax-listen calls, queues AIM_RELAX on a pool thread. It uses the
 * same queue as mouse steps, so the two stay in order. The mouse-lock tip is posted to the key
 * window's dispatcher, and a shared tag lets the hide call remove the same tip.
 */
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
        /// <summary>
        /// Relax period in ms; the timer auto-resets by default, so while listening an AIM_RELAX
        /// step is queued twice a second.
        /// </summary>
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
            // The step is queued rather than sent directly, so it lands behind any aim steps
            // already waiting.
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

        /// <summary>
        /// Tag that pairs the tip shown by ShowGameMouseLockTip with the one HideGameMouseLockTip
        /// removes.
        /// </summary>
        private const string GAME_MOUSE_LOCK_TIP = "SMART_TIP_FOR_GAME_MOUSE_LOCK";

        /// <summary>The key window tells that the mouse is kept inside the window.</summary>
        public void ShowGameMouseLockTip()
        {
            var wnd = ControlMode?.getMainFrame()?.getGameHotKeyShowWnd();
            // BeginInvoke runs the tip on the window's own thread, whatever thread calls this, and
            // returns without waiting.
            wnd?.Dispatcher.BeginInvoke(new System.Action(() =>
                wnd.ShowSmartTip("tg.setting.item.shortcut.mouse.lock.in.window.success.tip1", false, GAME_MOUSE_LOCK_TIP)));
        }

        /// <summary>The mouse is free again: the lock tip goes.</summary>
        public void ShowGameMouseUnLockTip()
        {
            HideGameMouseLockTip();
        }

        public void HideGameMouseLockTip()
        {
            var wnd = ControlMode?.getMainFrame()?.getGameHotKeyShowWnd();
            wnd?.Dispatcher.BeginInvoke(new System.Action(() => wnd.RemoveSmartTip(GAME_MOUSE_LOCK_TIP)));
        }

        public override void HandleQueues(GameAimModel t)
        {
            MouseSender.StartSend(t);
        }

        public new void Dispose()
        {
            // The timer is stopped first so no AIM_RELAX is queued during teardown; the null turns
            // later listen start and stop calls into no-ops.
            _relaxTimer?.Dispose();
            _relaxTimer = null;
            MouseSender?.Dispose();
            base.Dispose();
        }
    }
}
