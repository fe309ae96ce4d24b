/*
 * Keeps the last point of each key whose touch is down and turns each state change into one touch
 * step on that key's finger number. All steps pass through one lock. Under it, each step updates
 * the down points, puts a one-step bag into the control mode's send table under the key's finger
 * number, and sends it. A release goes out at the stored point and is followed by removal of the
 * key's finger mapping. An up or release for a key that is not down sends nothing.
 */
using System.Collections.Concurrent;
using System.Drawing;
using EvlaZo.GameHotKey.Control;
using EvlaZo.GameHotKey.Enum;
using EvlaZo.GameHotKey.Model;

namespace EvlaZo.GameHotKey.Receiver
{
    /// <summary>
    /// 触点接收器: turns a virtual key's down, move and release into touch steps (0 down, 1 move,
    /// 2 up) on the finger the control mode gives that key, and sends them to the phone. A
    /// release uses the key's last point; a move of a key that is not down presses it first.
    /// </summary>
    public class GamePointReceiver
    {
        private readonly object _locker = new object();
        /// <summary>
        /// Maps a key code to its latest point; a key counts as down exactly while it is in this
        /// map.
        /// </summary>
        private readonly ConcurrentDictionary<string, Point> _downPoints = new ConcurrentDictionary<string, Point>();

        public GameControlMode ControlMode { get; private set; }

        public GamePointReceiver(GameControlMode controlMode)
        {
            ControlMode = controlMode;
        }

        public void StartReceiver(string keyCode, int x, int y)
        {
            StartReceiver(keyCode, x, y, PointStateTypes.Move);
        }

        public void StartReceiver(string keyCode, PointStateTypes state)
        {
            // ClearAll releases each key found in the map, each one at its last point.
            if (state == PointStateTypes.ClearAll)
            {
                foreach (var code in _downPoints.Keys)
                {
                    StartReceiver(code, PointStateTypes.Release);
                }
                return;
            }
            if (_downPoints.TryGetValue(keyCode, out Point last))
            {
                StartReceiver(keyCode, last.X, last.Y, state);
            }
        }

        public void StartReceiver(string keyCode, int x, int y, PointStateTypes state)
        {
            lock (_locker)
            {
                int eventType;
                switch (state)
                {
                    case PointStateTypes.Down:
                        eventType = 2;
                        break;
                    case PointStateTypes.Move:
                        // A move of a key that is not down starts a touch. For example, a first
                        // move of key K to (100,200) sends 2, a second move to (110,205) sends 0,
                        // and a release then sends 1 at (110,205).
                        eventType = _downPoints.ContainsKey(keyCode) ? 0 : 2;
                        break;
                    case PointStateTypes.Up:
                    case PointStateTypes.Release:
                        if (!_downPoints.TryRemove(keyCode, out _))
                        {
                            return;
                        }
                        eventType = 1;
                        break;
                    default:
                        return;
                }
                if (eventType != 1)
                {
                    _downPoints[keyCode] = new Point(x, y);
                }
                var bag = new ConcurrentBag<XYPoint> { new XYPoint(eventType, x, y, 0) };
                ControlMode.getSendPoints()[ControlMode.getNewKeyNumber(keyCode)] = bag;
                ControlMode.doSendCoordinates();
                if (eventType == 1)
                {
                    // This runs only after the up step is sent, so that send still uses the finger
                    // mapped to this key.
                    ControlMode.removeKeyNumMapsByCode(keyCode);
                }
            }
        }
    }
}
