/*
 * Drives a camera drag from held keys. The first bound key pressed puts a virtual touch down at
 * the pad centre, scaled to the phone. A 5 ms timer then keeps moving that touch by an offset
 * looked up from the string of keys currently held. Press and Release add or remove the key in
 * _slide3DCache and use the joined string as the key into Slide3DCacheData; when that combination
 * has no entry, the timer stays stopped. sendX, sendY and _offSetPot are shared between the key
 * handlers and the timer thread, and they are written only under _lock.
 */
using System;
using System.Collections.Concurrent;
using System.Drawing;
using System.Text;
using System.Timers;
using EvlaZo.Common;
using EvlaZo.GameHotKey.Control;
using EvlaZo.GameHotKey.Enum;

namespace EvlaZo.GameHotKey.Controller
{
    /// <summary>
    /// 3D漂移视角
    /// </summary>
    public class Game3DSlideController : IDisposable
    {
        /// <summary>
        /// 控制器
        /// </summary>
        private GameControlMode _controlMode;

        /// <summary>
        /// 定时器
        /// </summary>
        private System.Timers.Timer _controlTimer;
        
        /// <summary>
        /// 按键缓存
        /// </summary>
        private StringBuilder _slide3DCache;

        /// <summary>
        /// 线程锁
        /// </summary>
        private readonly object _lock = new object();

        /// <summary>
        /// 偏移位置
        /// </summary>
        private Point _offSetPot;

        /// <summary>
        /// 是否停止
        /// </summary>
        private bool IsStop = false;

        /// <summary>
        /// 发送X
        /// </summary>
        private int sendX = 0;

        /// <summary>
        /// 发送Y
        /// </summary>
        private int sendY = 0;

        public Game3DSlideController(GameControlMode controlMode)
        {
            _controlMode = controlMode;
            // AutoReset keeps the timer firing every 5 ms until Stop. With an offset of (3, -2),
            // the touch nominally drifts 600 px right and 400 px up per second.
            _controlTimer = new System.Timers.Timer(5);
            _controlTimer.Elapsed += ControlTimerElapsed;
            _controlTimer.AutoReset = true;
            // Holds the codes of the held slide keys joined in press order; its text is the lookup
            // key for Slide3DCacheData.
            _slide3DCache = new System.Text.StringBuilder(30);
        }

        private void ControlTimerElapsed(object sender, ElapsedEventArgs e)
        {
            lock (_lock)
            {
                // Offsets add up on every tick, so the touch keeps travelling while the keys are
                // held instead of jumping once; nothing here clamps it to the screen.
                sendX += _offSetPot.X;
                sendY += _offSetPot.Y;
                _controlMode.GamePointReceiver.StartReceiver(GameHotkeyConstant.VIRTUAL_CODE_SLIDE_PERSPECTIVEL, sendX, sendY, PointStateTypes.Move);
            }
        }

        public bool Press(string keyCode)
        {
            // A key already present in getOperInput() is ignored, so a repeated press of a held
            // key does nothing and returns false.
            if (!Constants.ContainKeyInTag(_controlMode.getOperInput(), keyCode))
            {
                if (_controlMode.HotKeyInputCache.ContainsKey(keyCode))
                {
                    ConcurrentDictionary<string, object> dic = _controlMode.HotKeyInputCache[keyCode];
                    // Only keys whose hotkey entry carries SLIDE_PERSPECTIVEL are handled here;
                    // any other key returns false.
                    if (dic.ContainsKey("SLIDE_PERSPECTIVEL"))
                    {
                        //先停定时器
                        _controlTimer?.Stop();
                        lock (_lock)
                        {
                            string cachePressKey = _slide3DCache.ToString();
                            // A code already in the cached string is not appended again.
                            if (!cachePressKey.Contains(keyCode))
                            {
                                _controlMode.setOperInput(keyCode);
                                // An empty cache means no slide key was held, so the drag starts
                                // here: the touch goes down at the pad centre, and sendX/sendY
                                // restart from that point.
                                if (_slide3DCache.Length == 0)
                                {
                                    // The pad's centre is saved at the saved resolution: on this phone it is scaled.
                                    sendX = _controlMode.switchMobilePointX(_controlMode.getGameHotkeyValue().getSlidePerspectivePoint().X);
                                    sendY = _controlMode.switchMobilePointY(_controlMode.getGameHotkeyValue().getSlidePerspectivePoint().Y);
                                    _controlMode.GamePointReceiver.StartReceiver(GameHotkeyConstant.VIRTUAL_CODE_SLIDE_PERSPECTIVEL, sendX, sendY, PointStateTypes.Down);
                                }
                                _slide3DCache.Append(keyCode);
                                cachePressKey = _slide3DCache.ToString();
                                // The lookup uses the whole string in press order: after K1 then
                                // K2 the key is K1 followed by K2, which differs from K2 then K1.
                                // With no entry, the method returns false with the touch still
                                // down and the timer stopped.
                                if (_controlMode.Slide3DCacheData.ContainsKey(cachePressKey))
                                {
                                    _offSetPot = _controlMode.Slide3DCacheData[cachePressKey];
                                    _controlTimer?.Start();
                                    return true;
                                }

                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Mirrors Press: the key must already be recorded in getOperInput() and cached here. The
        /// timer restarts only if the remaining keys still form a known combination.
        /// </summary>
        public bool Release(string keyCode)
        {
            if (Constants.ContainKeyInTag(_controlMode.getOperInput(), keyCode))
            {
                if (_controlMode.HotKeyInputCache.ContainsKey(keyCode))
                {
                    ConcurrentDictionary<string, object> dic = _controlMode.HotKeyInputCache[keyCode];
                    if (dic.ContainsKey("SLIDE_PERSPECTIVEL"))
                    {
                        //先停定时器
                        _controlTimer?.Stop();
                        lock (_lock)
                        {
                            string cachePressKey = _slide3DCache.ToString();
                            if (cachePressKey.Contains(keyCode))
                            {
                                // Replace removes every occurrence of the code from the cached
                                // string, and the remaining keys keep their order.
                                _slide3DCache.Replace(keyCode, "");
                                Constants.RemoveKeyFromBag(_controlMode.getOperInput(), keyCode);
                                // Other slide keys are still held, so the touch stays down. The
                                // drag continues from the current sendX/sendY, not from the
                                // centre, with the offset of the remaining combination.
                                if (_slide3DCache.Length != 0)
                                {
                                    cachePressKey = _slide3DCache.ToString();
                                    if (_controlMode.Slide3DCacheData.ContainsKey(cachePressKey))
                                    {
                                        _offSetPot = _controlMode.Slide3DCacheData[cachePressKey];
                                        _controlTimer?.Start();
                                        return true;
                                    }
                                }
                                else
                                {
                                    // Last key up: the touch is lifted. The timer was already
                                    // stopped above, so no further Move follows.
                                    _controlMode.GamePointReceiver.StartReceiver(GameHotkeyConstant.VIRTUAL_CODE_SLIDE_PERSPECTIVEL, PointStateTypes.Release);
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
            return false;
        }


        /// <summary>
        /// Empties the cache and stops the timer, then lifts the touch, so the next Press starts
        /// again from the pad centre. getOperInput() is left unchanged.
        /// </summary>
        public void Clear()
        {
            _slide3DCache.Clear();
            _controlTimer?.Stop();
            lock (_lock)
            {
                _controlMode.GamePointReceiver.StartReceiver(GameHotkeyConstant.VIRTUAL_CODE_SLIDE_PERSPECTIVEL, PointStateTypes.Release);
            }
        }

        /// <summary>
        /// Unhooks, disposes and nulls the timer, which is why the other methods call it through
        /// ?.; no Release is sent here.
        /// </summary>
        public void Dispose()
        {
            if (_controlTimer != null)
            {
                _controlTimer.Stop();
                _controlTimer.Elapsed -= ControlTimerElapsed;
                _controlTimer.Dispose();
                _controlTimer = null;
            }
        }
    }
}
