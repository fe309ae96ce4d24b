/*
 * Turns keys into a single virtual touch contact that either presses a centre attack point or
 * slides from that centre toward one of four edge points. GameSlideAttackController.Init parses a
 * JSON list of SlideAttackDataModel entries and registers one GameSlideAttackActuator under each
 * entry's centre, top, bottom, left and right keys. Press and Release track held keys both in the
 * control mode's active-input collection and in an ordered list, and forward to the actuator. The
 * actuator's Handle methods only enqueue GameSlideAttackModel tasks, and DistributeTasks carries
 * them out by sending Down, Move and Release through GamePointReceiver. _isPressed tracks whether
 * the contact is down, and a one-shot timer can lift it after a delay.
 */
using HandyControl.Controls;
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Timers;
using EvlaZo.Common;
using EvlaZo.GameHotKey.Control;
using EvlaZo.GameHotKey.Enum;
using EvlaZo.GameHotKey.Model;
using EvlaZo.GameHotKey.Widget;
using EvlaZo.Helper;

namespace EvlaZo.GameHotKey.Controller
{
    /// <summary>
    /// 一键滑键攻击快击操作类对象
    /// </summary>
    public class GameSlideAttackController : IDisposable
    {
        /// <summary>
        /// 定义控制
        /// </summary>
        private GameControlMode _controlMode;

        /// <summary>
        /// 数据缓存
        /// </summary>
        private ConcurrentDictionary<string, GameSlideAttackActuator> _dataCache = new ConcurrentDictionary<string, GameSlideAttackActuator>();

        /// <summary>
        /// 存储处理的按下的按键缓存
        /// </summary>
        private List<string> _keyTempCache = new List<string>();

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="controlMode"></param>
        public GameSlideAttackController(GameControlMode controlMode)
        {
            // The control mode is shared with every actuator built in Init.
            _controlMode = controlMode;
        }

        public void Dispose()
        {
            Clear();
        }
        /// <summary>
        /// 清除资源
        /// </summary>
        public void Clear()
        {
            _dataCache?.Clear();
            _keyTempCache?.Clear();
        }

        /// <summary>
        /// 重置
        /// </summary>
        public void Reset()
        {
            if (_dataCache != null && _dataCache.Count > 0)
            {
                // Distinct is needed because one actuator is stored under up to five keys.
                List<GameSlideAttackActuator> actuators = _dataCache?.Values?.Distinct()?.ToList();

                if (actuators != null && actuators.Count > 0)
                {
                    foreach (var actuator in actuators)
                    {
                        actuator.Reset();
                    }
                }
            }
        }

        public void Init(string data)
        {
            // Deserialization happens before Clear, so malformed JSON throws and leaves the
            // previous mapping; a JSON null leaves the map empty.
            List<SlideAttackDataModel> slideAttackDataModels = JsonConvert.DeserializeObject<List<SlideAttackDataModel>>(data);
            _dataCache?.Clear();
            if (slideAttackDataModels != null && slideAttackDataModels.Count > 0)
            {
                foreach (var slideAttackDataModel in slideAttackDataModels)
                {
                    GameSlideAttackActuator actuator = new GameSlideAttackActuator(_controlMode, slideAttackDataModel);
                    // All five direction keys map to the same actuator. TryAdd keeps the first
                    // mapping, so a key reused for a second direction, or by a later entry, stays
                    // bound to the first.
                    _dataCache.TryAdd(slideAttackDataModel.CenterKey + GameHotkeyConstant.SEPARATOR, actuator);
                    _dataCache.TryAdd(slideAttackDataModel.TopKey + GameHotkeyConstant.SEPARATOR, actuator);
                    _dataCache.TryAdd(slideAttackDataModel.BottomKey + GameHotkeyConstant.SEPARATOR, actuator);
                    _dataCache.TryAdd(slideAttackDataModel.LeftKey + GameHotkeyConstant.SEPARATOR, actuator);
                    _dataCache.TryAdd(slideAttackDataModel.RightKey + GameHotkeyConstant.SEPARATOR, actuator);
                }
            }
        }

        /// <summary>
        /// 是否为滑动攻击按键
        /// </summary>
        public bool HasKey(string keyCode)
        {
            // Expects the SEPARATOR-suffixed key stored by Init.
            return _dataCache != null && _dataCache.ContainsKey(keyCode);
        }

        /// <summary>
        /// 按下
        /// </summary>
        /// <param name="keyCode"></param>
        public bool Press(string keyCode)
        {
            // A key already marked active is ignored until its Release.
            if (!Constants.ContainKeyInTag(_controlMode.getOperInput(), keyCode))
            {
                if (_dataCache != null && _dataCache.ContainsKey(keyCode))
                {
                    // The key is marked active before the held-list check, so a key already in the
                    // held list is still recorded here even though the method then returns false.
                    _controlMode.setOperInput(keyCode);
                        if (!_keyTempCache.Contains(keyCode))
                        {
                            // Appending keeps the list in press order; Release relies on this
                            // order to resume the most recent key still held.
                            _keyTempCache.Add(keyCode);
                            var actuator = _dataCache[keyCode];
                            actuator.HandleTaskPress(keyCode);
                            return true;
                        }
                }
            }
            return false;
        }

        /// <summary>
        /// 释放
        /// </summary>
        /// <param name="keyCode"></param>
        public bool Release(string keyCode)
        {
            if (Constants.ContainKeyInTag(_controlMode.getOperInput(), keyCode))
            {
                if (_dataCache != null && _dataCache.ContainsKey(keyCode))
                {
                        // Removing the released key first means the count below reflects only the
                        // keys still held.
                        if (_keyTempCache.Contains(keyCode))
                        {
                            _keyTempCache.Remove(keyCode);
                        }
                        // With no other key held, the released key's actuator gets its release
                        // task; what that task does depends on whether the key is the centre key.
                        if (_keyTempCache.Count == 0)
                        {
                        var actuator = _dataCache[keyCode];
                        actuator.HandleTaskRelease(keyCode);
                    }
                        else
                        {
                            //滑动改为后面才释放按键的滑动键，并发送该滑动键
                            string key = _keyTempCache.Last();
                            // Example: press Top, then Right, giving the list [Top, Right];
                            // releasing Right leaves [Top], and Top is pressed again, sliding from
                            // the centre toward the top edge. The actuator of the released key
                            // gets no release task in this branch.
                            if (!string.IsNullOrEmpty(key))
                            {
                                var _value = _dataCache[key];
                                if (_value != null)
                                {
                                    _value.HandleTaskPress(key);
                                }
                            }
                        }
                    // The key leaves the active collection in both branches, so it can be pressed
                    // again.
                    Constants.RemoveKeyFromBag(_controlMode.getOperInput(), keyCode);
                    return true;
                }
            }
            return false;
        }

    }


    /// <summary>
    /// Executes the gestures of one SlideAttackDataModel on the VIRTUAL_CODE_SLIDE_ATTACK contact;
    /// Handle calls enqueue tasks, and DistributeTasks performs them.
    /// </summary>
    public class GameSlideAttackActuator : DynamicMessageReceiveQueue<GameSlideAttackModel>, IDisposable
    {
        /// <summary>
        /// 定义控制
        /// </summary>
        private GameControlMode _controlMode;

        /// <summary>
        /// 数据模型
        /// </summary>
        private SlideAttackDataModel _dataModel;

        /// <summary>
        /// 攻击模型数据
        /// </summary>
        private ConcurrentDictionary<string, GameSlideAttackModel> _dataCache = new ConcurrentDictionary<string, GameSlideAttackModel>();

        /// <summary>
        /// 攻击键
        /// </summary>
        string _attactKey = string.Empty;

        /// <summary>
        /// 定时器锁
        /// </summary>
        private Object _lockTimer = new Object();

        /// <summary>
        /// 延迟抬起定时器对象
        /// </summary>
        private System.Timers.Timer _releaseTimer = null;

        /// <summary>
        /// 微秒级定时器
        /// </summary>
        private System.Diagnostics.Stopwatch _usStopWatch = new System.Diagnostics.Stopwatch();

        /// <summary>
        /// 抬起任务模型
        /// </summary>
        private GameSlideAttackModel _releaseModel = new GameSlideAttackModel();

        /// <summary>
        /// True while the contact is down. Attack and slide set it; releases, the timer and Reset
        /// clear it.
        /// </summary>
        private bool _isPressed = false;
        /// <summary>
        /// True only while ActuatorSlide runs inside DistributeTasks; HandleTaskPress reads it to
        /// drop slide presses that arrive during a slide.
        /// </summary>
        private bool _isSlide = false;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="controlMode"></param>
        /// <param name="dataModel"></param>
        public GameSlideAttackActuator(GameControlMode controlMode, SlideAttackDataModel dataModel)
        {
            //开启消息接收队列
            Register();
            _controlMode = controlMode;
            _dataModel = dataModel;
            // The suffixed centre key, which HandleTaskRelease compares against to choose between
            // a centre release and a direction release.
            _attactKey = dataModel.CenterKey + GameHotkeyConstant.SEPARATOR;
            Init(dataModel);
            // System.Timers.Timer takes its interval in milliseconds and throws if it is zero or
            // negative, so DelayTime must be positive.
            _releaseTimer = new System.Timers.Timer(_dataModel.DelayTime);
            // With AutoReset off, each Start produces at most one delayed lift.
            _releaseTimer.AutoReset = false;
            _releaseTimer.Elapsed += ReleaseTimerElapsed;
        }

        /// <summary>
        /// 定时触发事件
        /// </summary>
        /// <param name="source"></param>
        /// <param name="e"></param>
        private void ReleaseTimerElapsed(Object source, ElapsedEventArgs e)
        {
            // Elapsed runs on a thread-pool thread; this shares a lock with the Stop calls in
            // ActuatorAttack and ActuatorSlide, so a stop and a delayed lift do not interleave.
            lock (_lockTimer)
            {
                _controlMode.GamePointReceiver.StartReceiver(GameHotkeyConstant.VIRTUAL_CODE_SLIDE_ATTACK, PointStateTypes.Release);
                _isPressed = false;
            }
        }


        /// <summary>
        /// 参数数据模型初始化
        /// </summary>
        /// <param name="dataModel"></param>
        public void Init(SlideAttackDataModel dataModel)
        {
            // ViewRect holds fractions of the screen. Example: MobileWidth 1000, MobileHeight 2000
            // and ViewRect (0.1, 0.2, 0.3, 0.1) give viewW 100, viewH 400, viewWidth 300 and
            // viewHeight 200.
            double viewW = _controlMode.MobileWidth * dataModel.ViewRect.X;
            double viewH = _controlMode.MobileHeight * dataModel.ViewRect.Y;
            double viewWidth = _controlMode.MobileWidth * dataModel.ViewRect.Width;
            double viewHeight = _controlMode.MobileHeight * dataModel.ViewRect.Height;

            //中心攻击按钮(x,y)
            double centerX = viewW + viewWidth / 2;
            // The centre of the rect; in the example it is (250, 500).
            double centerY = viewH + viewHeight / 2;
            // An attack is a press at the centre, so its start and end are the same point.
            _dataCache.TryAdd(dataModel.CenterKey + GameHotkeyConstant.SEPARATOR,
                new GameSlideAttackModel()
                {
                    Type = GameSlideAttackTypes.ATTACK,
                    StartPos = new System.Drawing.Point((int)centerX, (int)centerY),
                    EndPos = new System.Drawing.Point((int)centerX, (int)centerY),
                });
            //顶部
            double topX = viewW + (viewWidth / 2);
            // The top end point is inset 24.5 px from the top edge; in the example it is (250,
            // 424), with 424.5 truncated by the int cast.
            double topY = viewH + 24.5;
            _dataCache.TryAdd(dataModel.TopKey + GameHotkeyConstant.SEPARATOR,
                new GameSlideAttackModel()
                {
                    Type = GameSlideAttackTypes.SLIDE,
                    StartPos = new System.Drawing.Point((int)centerX, (int)centerY),
                    EndPos = new System.Drawing.Point((int)topX, (int)topY),
                });
            //底部
            double bottomX = viewW + (viewWidth / 2);
            // In the example the bottom end is 400 + 200 − 24.5 = 575.5, truncated to (250, 575).
            double bottomY = viewH + viewHeight - 24.5;
            _dataCache.TryAdd(dataModel.BottomKey + GameHotkeyConstant.SEPARATOR,
                new GameSlideAttackModel()
                {
                    Type = GameSlideAttackTypes.SLIDE,
                    StartPos = new System.Drawing.Point((int)centerX, (int)centerY),
                    EndPos = new System.Drawing.Point((int)bottomX, (int)bottomY),
                });
            //左侧
            double leftX = viewW + 24.5;
            // In the example the left end is 124.5, truncated to (124, 500).
            double leftY = viewH + (viewHeight / 2);
            _dataCache.TryAdd(dataModel.LeftKey + GameHotkeyConstant.SEPARATOR,
                new GameSlideAttackModel()
                {
                    Type = GameSlideAttackTypes.SLIDE,
                    StartPos = new System.Drawing.Point((int)centerX, (int)centerY),
                    EndPos = new System.Drawing.Point((int)leftX, (int)leftY),
                });
            //右侧
            double rightX = viewW + viewWidth - 24.5;
            // In the example the right end is 100 + 300 − 24.5 = 375.5, truncated to (375, 500).
            double rightY = viewH + (viewHeight / 2);
            _dataCache.TryAdd(dataModel.RightKey + GameHotkeyConstant.SEPARATOR,
                new GameSlideAttackModel()
                {
                    Type = GameSlideAttackTypes.SLIDE,
                    StartPos = new System.Drawing.Point((int)centerX, (int)centerY),
                    EndPos = new System.Drawing.Point((int)rightX, (int)rightY),
                });
        }

        /// <summary>
        /// 任务处理按下
        /// </summary>
        /// <param name="keyCode"></param>
        public void HandleTaskPress(string keyCode)
        {
            // Keys this actuator does not own are ignored.
            if (_dataCache != null && _dataCache.ContainsKey(keyCode))
            {
                GameSlideAttackModel taskModel = _dataCache[keyCode];
                if (taskModel.Type == GameSlideAttackTypes.SLIDE)
                {
                    // A slide press is dropped while another slide is running; attack presses are
                    // always queued.
                    if (_isSlide)
                    {
                        //不重复发送
                        return;
                    }
                }
                EnqueueTask(taskModel);
            }
        }

        /// <summary>
        /// 任务处理抬起
        /// </summary>
        /// <param name="keyCode"></param>
        public void HandleTaskRelease(string keyCode)
        {
            if (_dataCache != null && _dataCache.ContainsKey(keyCode))
            {
                // Releasing the centre key puts the centre point in StartPos, while releasing a
                // direction key leaves StartPos as Point.Empty. ActuatorRelease uses this
                // difference when SelectMode is neither 0 nor 1.
                if (keyCode.Equals(_attactKey))
                {
                    var taskModel = _dataCache[keyCode];
                    // The same _releaseModel instance is filled in and enqueued for every release.
                    _releaseModel.Type = GameSlideAttackTypes.RELEASE;
                    _releaseModel.StartPos = taskModel.StartPos;
                    _releaseModel.EndPos = System.Drawing.Point.Empty;
                    EnqueueTask(_releaseModel);
                }
                else
                {
                    _releaseModel.Type = GameSlideAttackTypes.RELEASE;
                    _releaseModel.StartPos = System.Drawing.Point.Empty;
                    _releaseModel.EndPos = System.Drawing.Point.Empty;
                    EnqueueTask(_releaseModel);
                }
            }
        }


        public override bool CheckStatus()
        {
            return true;
        }

        /// <summary>
        /// Performs one queued task according to its Type.
        /// </summary>
        public override void DistributeTasks(GameSlideAttackModel task)
        {
            switch (task.Type)
            {
                case GameSlideAttackTypes.ATTACK:
                    ActuatorAttack(task);
                    break;
                case GameSlideAttackTypes.SLIDE:
                    // The flag spans the whole slide, including its sleeps, so HandleTaskPress
                    // drops slide presses during that time.
                    _isSlide = true;
                    ActuatorSlide(task);
                    _isSlide = false;
                    break;
                case GameSlideAttackTypes.RELEASE:
                    ActuatorRelease(task);
                    break;
                case GameSlideAttackTypes.RESET:
                    Reset();
                    break;
                default:
                    break;
            }
        }

        public void Dispose()
        {
            // Lifting a held contact before UnRegister means disposal does not leave the contact
            // down.
            Reset();
            UnRegister();
        }

        public void Reset()
        {
            // A Release is sent only when a Down is outstanding.
            if (_isPressed) _controlMode.GamePointReceiver.StartReceiver(GameHotkeyConstant.VIRTUAL_CODE_SLIDE_ATTACK, PointStateTypes.Release);
            _isPressed = false; /// 不管是什么状态下的抬起都设为释放
        }

        private void ActuatorAttack(GameSlideAttackModel task)
        {
            lock (_lockTimer)
            {
                // Cancels any pending delayed lift so it cannot lift the press that follows.
                if (_releaseTimer.Enabled) _releaseTimer?.Stop();
            }
            // A contact that is already down is lifted first, so every attack is a fresh Down at
            // the centre.
            if (_isPressed) _controlMode.GamePointReceiver.StartReceiver(GameHotkeyConstant.VIRTUAL_CODE_SLIDE_ATTACK, PointStateTypes.Release);
            _controlMode.GamePointReceiver.StartReceiver(GameHotkeyConstant.VIRTUAL_CODE_SLIDE_ATTACK, task.StartPos.X, task.StartPos.Y, PointStateTypes.Down);
            _isPressed = true;
        }

        private void ActuatorSlide(GameSlideAttackModel task)
        {
            lock (_lockTimer)
            {
                if (_releaseTimer.Enabled) _releaseTimer?.Stop();
            }
            // If the contact is already down, for example while the centre key is held, the slide
            // continues with Moves only; otherwise a Down at the centre starts it.
            if (_isPressed)
            {
                CalBezierLine(task.StartPos, task.EndPos);
            }
            else
            {
                _controlMode.GamePointReceiver.StartReceiver(GameHotkeyConstant.VIRTUAL_CODE_SLIDE_ATTACK, task.StartPos.X, task.StartPos.Y, PointStateTypes.Down);
                CalBezierLine(task.StartPos, task.EndPos);
                _isPressed = true;
            }
            // In mode 1 the contact is lifted as soon as each slide finishes.
            if (_dataModel.SelectMode == 1) /// 选项以释放模式 1-单击抬起
            {
                _controlMode.GamePointReceiver.StartReceiver(GameHotkeyConstant.VIRTUAL_CODE_SLIDE_ATTACK, PointStateTypes.Release);
                _isPressed = false;
            }
        }

        private void ActuatorRelease(GameSlideAttackModel task)
        {
            // Mode 0 lifts the contact when the release task runs, if it is down.
            if (_dataModel.SelectMode == 0) /// 选项以释放模式 0-单击延时
            {
                if (_isPressed) _controlMode.GamePointReceiver.StartReceiver(GameHotkeyConstant.VIRTUAL_CODE_SLIDE_ATTACK, PointStateTypes.Release);
                _isPressed = false; /// 不管是什么状态下的抬起都设为释放
            }
            else if (_dataModel.SelectMode == 1) /// 选项以释放模式 1-单击抬起
            {
                _controlMode.GamePointReceiver.StartReceiver(GameHotkeyConstant.VIRTUAL_CODE_SLIDE_ATTACK, PointStateTypes.Release);
                _isPressed = false; /// 不管是什么状态下的抬起都设为释放
            }
            else
            {
                // In any other mode, releasing a direction key (StartPos Empty) starts the timer,
                // so the lift happens DelayTime ms later unless an attack or slide stops it first;
                // releasing the centre key lifts at once.
                if (task.StartPos == System.Drawing.Point.Empty)
                {
                    _releaseTimer.Start();
                }
                else
                {
                    _controlMode.GamePointReceiver.StartReceiver(GameHotkeyConstant.VIRTUAL_CODE_SLIDE_ATTACK, PointStateTypes.Release);
                    _isPressed = false; /// 不管是什么状态下的抬起都设为释放
                }
            }
            // The wait runs inside task handling, so the next queued task starts only after
            // BackDelay.
            if (_dataModel.BackDelay > 0)
            {
                SleepUs(_dataModel.BackDelay);
            }
        }

        /// <summary>
        /// 计算贝塞尔滑线
        /// </summary>
        /// <param name="start"></param>
        /// <param name="end"></param>
        protected void CalBezierLine(System.Drawing.Point start, System.Drawing.Point end)
        {
            float distanceX = end.X - start.X;
            float distanceY = end.Y - start.Y;
            float distance = (float)Math.Sqrt(Math.Pow(distanceX, 2) + Math.Pow(distanceY, 2));
            int times = _dataModel.IntervalTimes;
            int sleepMs = _dataModel.IntervalDelay;
            // The path is interpolated only when the distance is at least IntervalTimes pixels and
            // IntervalTimes is 2 or more; otherwise only the final Move below is sent.
            if (distance >= times && times >= 2)
            {
                int differdeltaX = 0;
                int differdeltaY = 0;

                double deltaStep = 1.0 / times;
                if (deltaStep != 1)
                {
                    // Example: a slide from (250, 500) to (250, 424) with IntervalTimes 4 uses t =
                    // 0, 0.25, 0.5 and 0.75 and sends Moves at y 500, 481, 452 and 431, and the
                    // final Move goes to 424.
                    for (double t = 0; t < 1; t += deltaStep)
                    {
                        double temp_t = 1 - t;
                        int x = (int)((temp_t) * start.X + t * end.X + differdeltaX);
                        int y = (int)((temp_t) * start.Y + t * end.Y + differdeltaY);
                        SleepUs(sleepMs);
                        _controlMode.GamePointReceiver.StartReceiver(GameHotkeyConstant.VIRTUAL_CODE_SLIDE_ATTACK, x, y, PointStateTypes.Move);
                        // start is a local copy of the Point struct, so this does not affect the
                        // caller. Each step interpolates from the previous point rather than from
                        // the original start, which makes the steps shrink as t grows.
                        start.X = x;
                        start.Y = y;
                    }
                }
            }
            // The final Move always lands exactly on the end point, whether or not interpolation
            // ran.
            SleepUs(sleepMs);
            _controlMode.GamePointReceiver.StartReceiver(GameHotkeyConstant.VIRTUAL_CODE_SLIDE_ATTACK, end.X, end.Y, PointStateTypes.Move);
        }

        /// <summary>
        /// 微米级延时等待
        /// </summary>
        /// <param name="microsecond"></param>
        protected void SleepUs(double microsecond)
        {
            // Arguments of 1.0 or less return at once. The loop compares the stopwatch's elapsed
            // milliseconds with the argument, so the wait lasts that many milliseconds,
            // busy-waiting with Sleep(0) to yield the thread.
            if (_usStopWatch != null && microsecond > 1.0)
            {
                _usStopWatch.Restart();

                while ((double)_usStopWatch.Elapsed.TotalMilliseconds < microsecond)

                    Thread.Sleep(0);

                _usStopWatch.Stop();
            }
        }

    }
}
