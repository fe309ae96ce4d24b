/*
 * Repeats a short tap at one point on a timer for a single key. Start enables the timer; each tick
 * puts a touch down, waits about 10 ms and lifts it. Stop disables the timer and lifts the touch.
 * _lock keeps a tick and Stop from overlapping, and _isStop makes a tick that arrives after Stop
 * return without tapping. Ticks send nothing while the MOBA cast sender reports a press.
 */
using System;
using System.Collections.Concurrent;
using System.Drawing;
using System.Timers;
using EvlaZo.Common;
using EvlaZo.GameHotKey.Control;

namespace EvlaZo.GameHotKey.Controller
{
    public class GameHotKeyConnectorActuator : IDisposable
    {
        private GameControlMode _controlMode;

        private System.Timers.Timer _connectorTimer;

        private int _delay;

        private string _keyCode;

        private Point _point;

        private readonly object _lock = new object();

        private bool _isStop = false;

        public GameHotKeyConnectorActuator(GameControlMode controlMode, string keyCode, int x, int y, int delay)
        {
            _controlMode = controlMode;
            _keyCode = keyCode;
            // Turns the configured value into an interval in ms. Delay 5 gives 1000/(5*10) = 20
            // ms, and delay 0 or below counts as 1, giving 100 ms. Above 100, integer division
            // yields 0, which is raised to the 1 ms minimum.
            _delay = Math.Max(1, 1000 / (Math.Max(1, delay) * 10));
            _point = new Point(x, y);
            _connectorTimer = new System.Timers.Timer(_delay);
            _connectorTimer.Elapsed += OnTimerElapsed;
            _connectorTimer.AutoReset = true;
        }

        private void OnTimerElapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                lock (_lock)
                {
                    if (_isStop) return;
                    if (!_controlMode.GameMobaCastReceiver.MobaCastSender.IsPressed)
                    {
                        _controlMode.GamePointReceiver.StartReceiver(_keyCode, _point.X, _point.Y, Enum.PointStateTypes.Down);
                        // The sleep runs inside the lock, so Stop waits for a tap in progress to
                        // finish.
                        Constants.Sleep(10);
                        _controlMode.GamePointReceiver.StartReceiver(_keyCode, Enum.PointStateTypes.Release);
                    }
                }
                
            }
            catch (Exception ex)
            {
                Log.SystemErr("", this.GetType().Name, "", "Game hot hey connector actuator timer elapsed err..."+ex.Message);
            }
        }

        public void Start()
        {
            lock (_lock)
            {
                _isStop = false;
                _connectorTimer?.Start();
            }
        }

        public void Stop()
        {
            lock (_lock)
            {
                _isStop = true;
                _connectorTimer?.Stop();
                // Release is sent every time, whether or not a tap was in progress.
                _controlMode.GamePointReceiver.StartReceiver(_keyCode, Enum.PointStateTypes.Release);
            }
        }

        public void Clear()
        {
            Stop();
        }

        public void Dispose()
        {
            // Clear runs first, so the touch is released while the timer still exists; after the
            // timer is nulled, the ?. calls on it do nothing.
            Clear();
            if (_connectorTimer != null)
            {
                _connectorTimer.Elapsed -= OnTimerElapsed;
                _connectorTimer.Dispose();
                _connectorTimer = null;
            }
        }
    }
}
