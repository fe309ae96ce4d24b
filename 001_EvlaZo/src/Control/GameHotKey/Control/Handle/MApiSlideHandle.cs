using System;
using System.Drawing;
using System.Threading.Tasks;
using EvlaZo.Common;
using EvlaZo.GameHotKey.Control;
using EvlaZo.GameHotKey.Enum;

namespace EvlaZo.Control.GameHotKey.Control.Handle
{
    /// <summary>
    /// Replays a swipe from start to end along a quadratic Bezier curve whose control point is the
    /// midpoint shifted by a random amount, so that no two swipes follow the same path.
    /// </summary>
    public class MApiSlideHandle
    {
        private GameControlMacro _controlMacro = null;
        private Point _startPos = Point.Empty;
        private Point _endPos = Point.Empty;
        private Point _lastPos = Point.Empty;
        private int _delay = 0;
        private int _numberPos = 0;
        private string _keyCode = null;
        private bool _releaseByHand = false;
        private bool _abortFlag = false;
        private object _lock = new object();

        public MApiSlideHandle(GameControlMacro controlMacro, Point startPos, Point endPos, int delay, int numberPos, string keyCode, bool releaseByHand = false)
        {
            _controlMacro = controlMacro;
            _startPos = startPos;
            _endPos = endPos;
            // A negative delay is clamped to 0, and fewer than two steps are raised to 2, so the
            // curve always gets at least a start and an end sample.
            _delay = delay < 0 ? 0 : delay;
            _numberPos = numberPos < 2 ? 2 : numberPos;
            _keyCode = keyCode;
            _releaseByHand = releaseByHand;
        }

        public void Start()
        {
            // Runs the swipe on a pool thread. The lock makes two Start calls on the same instance
            // play one after the other instead of interleaving. The abort flag is cleared here,
            // before the task, so an Abort that comes before the task takes the lock still holds.
            _abortFlag = false;
            _ = Task.Run(() =>
            {
                lock (_lock)
                {
                    // If either endpoint equals Point.Empty (0,0), no points are sent at all.
                    // Unless the release is left to the caller, only a Release goes out.
                    if (!Point.Empty.Equals(_startPos) && !Point.Empty.Equals(_endPos))
                    {
                        var interval = 1.0 / _numberPos;
                        // The random shift is up to a quarter of the straight-line distance. For
                        // example, a 400 px swipe lets the control point move up to ±100 px on
                        // each axis.
                        double offset = CalTwoPosDistance(_startPos.X, _startPos.Y, _endPos.X, _endPos.Y) / 4;

                        Point controlPos = Point.Empty;
                        controlPos.X = _startPos.X + (_endPos.X - _startPos.X) / 2 + _controlMacro.getControlMode().CalRandom((int)offset, (int)-offset);
                        controlPos.Y = _startPos.Y + (_endPos.Y - _startPos.Y) / 2 + _controlMacro.getControlMode().CalRandom((int)offset, (int)-offset);

                        double i = 0;
                        int step = 0;
                        // t runs from 0 up to 1 in steps of 1/_numberPos. t is the step count times
                        // the step, not a running sum, so float error cannot push the last step above
                        // 1 and drop the end point.
                        do
                        {
                            // An abort only cuts the curve short when the release is left to the
                            // caller; otherwise the whole curve is always played.
                            if (_abortFlag && _releaseByHand)
                                break;

                            Point pos = CalSecondOrderBezier(i, _startPos, controlPos, _endPos);
                            // Only the first sample (t == 0) is sent as Down; every later sample
                            // is sent as Move.
                            PointStateTypes down = 0 == i ? PointStateTypes.Down : PointStateTypes.Move;
                            _lastPos.X = pos.X; _lastPos.Y = pos.Y;
                            _controlMacro.getControlMode().GamePointReceiver.StartReceiver(_keyCode, pos.X, pos.Y, down);
                            Constants.Sleep(_delay);
                            i = ++step * interval;
                        } while (i <= 1);
                    }
                    // In automatic mode the touch is released here once the curve is done.
                    // Otherwise the release waits for Abort.
                    if (!_releaseByHand)
                    {
                        _controlMacro.getControlMode().GamePointReceiver.StartReceiver(_keyCode, PointStateTypes.Release);
                    }
                }
            });
        }

        public void Abort()
        {
            // The flag is set before taking the lock so the running loop sees it and stops. The
            // release is then sent only after the loop has let go of the lock.
            _abortFlag = true;
            lock (_lock)
            {
                if (_releaseByHand)
                {
                    _controlMacro.getControlMode().GamePointReceiver.StartReceiver(_keyCode, PointStateTypes.Release);
                }
            }
        }

        public void Clear()
        {
            _controlMacro.getControlMode().GamePointReceiver.StartReceiver(_keyCode, PointStateTypes.Release);
        }

        /// <summary>
        /// 计算两点之间的距离
        /// </summary>
        /// <param name="startX"></param>
        /// <param name="startY"></param>
        /// <param name="endX"></param>
        /// <param name="endY"></param>
        /// <returns></returns>
        private float CalTwoPosDistance(float startX, float startY, float endX, float endY)
        {
            float spanX = endX - startX;
            float spanY = endY - startY;
            float distance = (float)Math.Sqrt(Math.Pow(spanX, 2) + Math.Pow(spanY, 2));
            return distance;
        }

        /// <summary>
        /// 二阶贝塞尔曲线
        /// </summary>
        /// <param name="t"></param>
        /// <param name="stratPos"></param>
        /// <param name="controlPos"></param>
        /// <param name="endPos"></param>
        /// <returns></returns>
        private Point CalSecondOrderBezier(double t, Point stratPos, Point controlPos, Point endPos)
        {
            // For t above 1 this returns Point.Empty rather than a point past the end of the
            // curve.
            Point bezierPos = Point.Empty;
            if (t <= 1d)
            {
                var p = 1 - t;
                bezierPos.X = (int)(Math.Pow(p, 2) * stratPos.X + 2 * t * p * controlPos.X + Math.Pow(t, 2) * endPos.X);
                bezierPos.Y = (int)(Math.Pow(p, 2) * stratPos.Y + 2 * t * p * controlPos.Y + Math.Pow(t, 2) * endPos.Y);
            }

            return bezierPos;
        }
    }
}
