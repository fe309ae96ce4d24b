using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Numerics;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using EvlaZo.Common;
using EvlaZo.GameHotKey.Control;
using EvlaZo.GameHotKey.Enum;
using EvlaZo.GameHotKey.Model;
using EvlaZo.GameHotKey.Sender;
using EvlaZo.GameHotKey.Widget;
using EvlaZo.Helper;

namespace EvlaZo.GameHotKey.Controller
{
    /// <summary>
    /// 方向控制器
    /// </summary>
    public class GameDirectionController : DynamicMessageReceiveQueue<GameDirectionModel>, IDisposable
    {
        /// <summary>
        /// 是否按下
        /// </summary>
        public bool IsPressed { get; private set; } = false;

        /// <summary>
        /// 是否中断
        /// </summary>
        public bool IsInterrupted { get; private set; } = false;

        /// <summary>
        /// 是否暂停
        /// </summary>
        public bool IsPause { get; private set; } = false;

        private GameControlMode _controlMode;

        private CancellationTokenSource _tokenSource;

        private Task _sendTask;

        private AutoResetEvent _autoResetEvt;

        private Point _sendPos;

        private Point _targetPos;

        private readonly object _lock = new object();

        private readonly object _lockObj = new object();

        private Point _pressPos;

        private StringBuilder _dcnCache;

        private bool _tmpPressFlag = false;

        private int _curvature = 20;

        private double _angle = 0.3490658503988659;

        private Stopwatch _usStopWatch;

        private Vector2 _incomingDelta = Vector2.Zero; // 入射向量（当前方向）
        private Vector2 _outgoingDelta = Vector2.Zero; // 出射向量（目标方向）

        private System.Timers.Timer _autoMoveTimer;

        private int _baseResolution = 1080;

        private int _mobileResolution = 1080;

        private int _startTm = 200;

        private int _endTm = 800;

        // 默认区
        private int _defualtRadius = -1;

        // 跑动区
        private int _largeRadius = -1;

        // 行走区
        private int _smallRadius = -1;

        private int _curRadius = -1;

        private int _minRadius = -1;

        private int _minDefRadius = -1;

        private int _minLarRadius = -1;

        private int _ramdomPressVal = 15;

        private int _ramdomMoveVal = 15;

        // 可扩展的中间方向枚举类型（比如 U, UR 等）
        private DirectionCurType _curType = DirectionCurType.NONE;

        // 特殊模式
        private bool _isSPEMode = false;
        private bool _isClickMode = false;

        // 方向范围为45° => 左右偏移各±11.25°
        private double _halfRangeDegrees = 11.25;

        private Rectangle _fullScreenRange;

        private Point _emptyPos = new Point(0, 0);

        private bool _flag = true;

        public GameDirectionController(GameControlMode controlMode)
        {
            Register();
            _controlMode = controlMode;
            _dcnCache = new StringBuilder(20);
            _usStopWatch = new Stopwatch();
            _autoResetEvt = new AutoResetEvent(false);
            _tokenSource = new CancellationTokenSource();
            _autoMoveTimer = new System.Timers.Timer(RandomTool.Instance.RandomInt((int)(_controlMode.DCNDataModel.RandomJitterStart*100), (int)(_controlMode.DCNDataModel.RandomJitterEnd*100)).Value);
            _autoMoveTimer.Elapsed += OnTimerElapsed;
            _autoMoveTimer.AutoReset = true;
            _sendTask = Task.Factory.StartNew(SendTask, _tokenSource.Token);
        }

        /// <summary>
        /// 方向操作任务下发调度
        /// </summary>
        /// <param name="task"></param>
        public override void DistributeTasks(GameDirectionModel task)
        {
            switch (task.Type)
            {
                case GameDirectionTypes.DCN_PRESS: // 方向按下
                    DCNPress(task);
                    break;
                case GameDirectionTypes.DCN_RELEASE: // 方向松开
                    DCNRelease(task);
                    break;
                case GameDirectionTypes.DCN_MOVE: // 方向按下后的移动
                    DCNMove(task.MParam.ToString(), task);
                    break;
                case GameDirectionTypes.DCN_RESET: // 方向重置
                    DCNReset(task);
                    break;
                case GameDirectionTypes.DCN_PAUSE: // 方向暂停
                    DCNPause(task);
                    break;
                case GameDirectionTypes.RUN_PRESS: // 奔跑
                    RUNPress(task);
                    break;
                case GameDirectionTypes.WLK_PRESS: // 行走
                    WLKPress(task);
                    break;
                case GameDirectionTypes.RUN_RELEASE: // 奔跑松开
                case GameDirectionTypes.WLK_RELEASE: // 行走松开
                    RUNWLKRelease(task);
                    break;
                case GameDirectionTypes.REFRESH: // 刷新  
                    _startTm = (int)(_controlMode.DCNDataModel.RandomJitterStart * 100);
                    _endTm = (int)(_controlMode.DCNDataModel.RandomJitterEnd * 100);
                    _defualtRadius = _controlMode.GetSetDirectionRockModeDataAssembly.GetSetDirectionRadius;
                    _largeRadius = (int)(_defualtRadius / 100.0 * _controlMode.DCNDataModel.WalkFastMove);
                    _smallRadius = (int)(_defualtRadius / 100.0 * _controlMode.DCNDataModel.WalkQuietSteps);
                    _curRadius = _defualtRadius;
                    _minRadius = (int)Math.Sqrt(Math.Pow(_curRadius, 2) + Math.Pow(_curRadius, 2)) / 2;
                    _minDefRadius = (int)Math.Sqrt(Math.Pow(_defualtRadius, 2) + Math.Pow(_defualtRadius, 2)) / 2;
                    _minLarRadius = (int)Math.Sqrt(Math.Pow(_largeRadius, 2) + Math.Pow(_largeRadius, 2)) / 2;

                    if (_controlMode.getMobileHight() < _controlMode.getMobileWidth())
                    {
                        _mobileResolution = _controlMode.getMobileHight();
                    }
                    else
                    {
                        _mobileResolution = _controlMode.getMobileWidth();
                    }
                    double ratio = (double)_mobileResolution / (double)_baseResolution;
                    _ramdomPressVal = (int)(ratio * _controlMode.DCNDataModel.RandomPressRange);
                    _ramdomMoveVal = (int)(ratio * _controlMode.DCNDataModel.RandomPointRange);

                    _incomingDelta = Vector2.Zero;
                    _outgoingDelta = Vector2.Zero;
                    _curType = DirectionCurType.NONE;
                    _isClickMode = false;
                    _halfRangeDegrees = _controlMode.DCNDataModel.MoveOffsetRange;
                    MoveRangeInit(10);
                    if (_controlMode.getMainFrame() != null)
                    {
                        _controlMode.getMainFrame().ShowDirectionSetTipWnd();
                    }
                    break;
            }
        }

        public override bool CheckStatus()
        {
            return true;
        }

        #region 启动正启动的任务
        /// <summary>
        /// 启动发送任务
        /// </summary>
        protected void SendTask()
        {
            try
            {
                while (true)
                {
                    // 等待执行
                    _autoResetEvt.WaitOne();
                    lock (_lock)
                    {
                        // 运行到这说明已经成功配置
                        if (IsInterrupted || _tokenSource.IsCancellationRequested)
                        {
                            continue;
                        }
                        int halfCurve = _curvature / 2;
                        int randomCurve = RandomTool.Instance.RandomInt(-halfCurve, halfCurve).Value;

                        // 需求实现，关键搜索 = 1.2 增添方向模拟
                        // 需求实现，关键搜索 = 1.3 皮肤非正规方向模拟
                        if (_controlMode.DCNDataModel.IsSimulateFinger)
                        {
                            int simulateMode = RandomTool.Instance.RandomInt(0, 100).Value;
                            int useOffsetPoint = RandomTool.Instance.RandomInt(0, 100).Value;
                            if (simulateMode == 0 && useOffsetPoint == 0)
                            {
                                CalBezierLine();
                            }
                            else if (simulateMode >= 1 && simulateMode <= 2)
                            {
                                Cal2BezierCurve(randomCurve);
                            }
                            else
                            {
                                Cal3BezierCurve(randomCurve);
                            }
                        }
                        else
                        {
                            // 本色版
                            CalBisectionLine();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.SystemErr("", this.GetType().Name, "SendTask", "error..." + ex.Message);
            }
        }
        #endregion

        #region 方向功能
        protected void DCNPress(GameDirectionModel task)
        {
            if (IsPause) return;

            // 未处于按下状态时才生效
            if (!IsPressed)
            {
                // 设置中断状态
                IsInterrupted = true;
                _autoMoveTimer?.Stop();
                // 进入锁防止获得中断状态后处理
                lock (_lock)
                {
                    IsInterrupted = false;
                    // 随机微调
                    if (_controlMode.DCNDataModel.IsSimulateFinger)
                    {
                        RandomPressPoint(_controlMode.GetBoundConversion.DirectionCenterPoint, _ramdomPressVal);
                    }
                    else
                    {
                        _sendPos.X = _controlMode.GetBoundConversion.DirectionCenterPoint.X;
                        _sendPos.Y = _controlMode.GetBoundConversion.DirectionCenterPoint.Y;
                    }
                    // 添加执行延时
                    GameDirectionData controlMode = _controlMode.DCNDataModel;
                    int backDelayFactorTmp = controlMode.BackDelayTime;
                    int backDelayFactor = backDelayFactorTmp;
                    if (backDelayFactor > 0)
                    {
                        int randomSleep = RandomTool.Instance.RandomInt(backDelayFactor, backDelayFactor + 5).Value;
                        Thread.Sleep(randomSleep);
                    }
                    else
                    {
                        if (_controlMode.getPackName().Equals("com.tencent.tmgp.dnf"))
                        {
                            Thread.Sleep(25);
                        }
                    }

                    _controlMode.GamePointReceiver.StartReceiver(GameHotkeyConstant.VIRTUAL_CODE_DIRECTION, _sendPos.X, _sendPos.Y, PointStateTypes.Down);
                    _pressPos.X = _sendPos.X;
                    _pressPos.Y = _sendPos.Y;
                    _tmpPressFlag = true;
                }
                IsPressed = true;
                if (_controlMode.GameMobaCastReceiver.MobaCastSender.IsCastCtlDncMode())
                {
                    _controlMode.GameMobaCastReceiver.MoveCtlDnc();
                }
                else
                    DCNMove(task.MParam.ToString(), task);
            }
        }

        protected void DCNRelease(GameDirectionModel task)
        {
            // 处于按下状态时才生效
            if (IsPressed)
            {
                // 设置中断状态
                IsInterrupted = true;
                _autoMoveTimer?.Stop();
                // 进入锁防止获得中断状态后处理
                lock (_lock)
                {
                    IsInterrupted = false;
                    _controlMode.GamePointReceiver.StartReceiver(GameHotkeyConstant.VIRTUAL_CODE_DIRECTION, PointStateTypes.Release);
                    if (_controlMode.DCNDataModel.IsStopGameRunLock)
                    {
                        if (_controlMode.DCNDataModel.IsSimulateFinger)
                        {
                            RandomPressPoint(_controlMode.GetBoundConversion.DirectionCenterPoint, _ramdomPressVal);
                        }
                        else
                        {
                            _sendPos.X = _controlMode.GetBoundConversion.DirectionCenterPoint.X;
                            _sendPos.Y = _controlMode.GetBoundConversion.DirectionCenterPoint.Y;
                        }
                        _controlMode.GamePointReceiver.StartReceiver(GameHotkeyConstant.VIRTUAL_CODE_DIRECTION, _sendPos.X, _sendPos.Y, PointStateTypes.Down);
                        int ranDegree = RandomTool.Instance.RandomIntEX(0, 7).Value;
                        int ranTimes = RandomTool.Instance.RandomIntEX(25, 30).Value;

                        for (int i = 0; i < ranTimes; i++)
                        {
                            if (ranDegree == 0)
                            {
                                _sendPos.X += 1;
                                _sendPos.Y += RandomTool.Instance.RandomIntEX(0, 3).Value;
                            }
                            else if (ranDegree == 1)
                            {
                                _sendPos.X += 1;
                                _sendPos.Y += RandomTool.Instance.RandomIntEX(-3, 0).Value;
                            }
                            else if (ranDegree == 2)
                            {
                                _sendPos.X -=1;
                                _sendPos.Y += RandomTool.Instance.RandomIntEX(0, 3).Value;
                            }
                            else if (ranDegree == 3)
                            {
                                _sendPos.X -= 1;
                                _sendPos.Y += RandomTool.Instance.RandomIntEX(-3, 0).Value;
                            }
                            else if (ranDegree == 4)
                            {
                                _sendPos.X += RandomTool.Instance.RandomIntEX(0, 3).Value;
                                _sendPos.Y += 1;
                            }
                            else if (ranDegree == 5)
                            {
                                _sendPos.X += RandomTool.Instance.RandomIntEX(-3, 0).Value;
                                _sendPos.Y += 1;
                            }
                            else if (ranDegree == 6)
                            {
                                _sendPos.X += RandomTool.Instance.RandomIntEX(0, 3).Value;
                                _sendPos.Y -= 1;
                            }
                            else if (ranDegree == 7)
                            {
                                _sendPos.X += RandomTool.Instance.RandomIntEX(-3, 0).Value;
                                _sendPos.Y -= 1;
                            }
                            _controlMode.GamePointReceiver.StartReceiver(GameHotkeyConstant.VIRTUAL_CODE_DIRECTION, _sendPos.X, _sendPos.Y, PointStateTypes.Move);
                            Thread.Sleep(1);
                        }
                        Thread.Sleep(_controlMode.DCNDataModel.BackDelayTime);
                        _controlMode.GamePointReceiver.StartReceiver(GameHotkeyConstant.VIRTUAL_CODE_DIRECTION, PointStateTypes.Release);
                    }
                }
                _controlMode.GameMobaCastReceiver?.MoveByDnc(GameDLRTypes.NONE, _emptyPos, false);
                _incomingDelta = Vector2.Zero;
                _outgoingDelta = Vector2.Zero;
                _curType = DirectionCurType.NONE;
                IsPressed = false;
            }
        }

        protected void DCNMove(string keyCode, GameDirectionModel task)
        {
            if (IsPause) return;

            // 设置中断状态
            IsInterrupted = true;
            _autoMoveTimer?.Stop();
            // 进入锁防止获得中断状态后处理
            lock (_lock)
            {
                IsInterrupted = false;
                // 处于按下状态时才生效
                if (!IsPressed) return;
                if (!_controlMode.GetSetBearingDictionary.ContainsKey(keyCode)) return;
                // 方向状态
                string dirStatus = _controlMode.GetSetBearingDictionary[keyCode];
                if (string.IsNullOrEmpty(dirStatus)) return;
                // 进入滑动选择判断
                // 有模拟手势操作
                if (_controlMode.DCNDataModel.IsSimulateFinger)
                {
                    if(_controlMode.DCNDataModel.IsSimulateDynamic)
                    {
                        SelectMoveWay(dirStatus, task, _pressPos);
                    }
                    else
                    {
                        SelectMoveWay(dirStatus, task, _controlMode.GetBoundConversion.DirectionCenterPoint);
                    }
                }
                else
                {
                    // 本机手势操作
                    SelectMoveWay(dirStatus);
                }

                if (_controlMode.GameMobaCastReceiver != null)
                {
                    GameDLRTypes dlrTypes = _controlMode.GetWasdDirection(dirStatus);
                    _controlMode.GameMobaCastReceiver.MoveByDnc( dlrTypes, _targetPos, true);
                }

                // 传统点击移动
                if (_controlMode.IsDirectionTraditionalMode())
                {
                    _controlMode.GamePointReceiver.StartReceiver(GameHotkeyConstant.VIRTUAL_CODE_DIRECTION, _targetPos.X, _targetPos.Y, PointStateTypes.Move);
                    _sendPos = _targetPos;
                }
                else
                {
                    _autoResetEvt.Set();
                }
            }
        }

        protected void DCNReset(GameDirectionModel task)
        {
            if (IsPause) return;

            // 如果在运行中状态，则进行重置
            if (IsPressed)
            {
                string keyCode = task.MParam.ToString();

                // 设置中断状态
                IsInterrupted = true;
                _autoMoveTimer?.Stop();
                // 进入锁防止获得中断状态后处理
                lock (_lock)
                {
                    IsInterrupted = false;
                    _controlMode.GamePointReceiver.StartReceiver(GameHotkeyConstant.VIRTUAL_CODE_DIRECTION, PointStateTypes.Release);
                    _controlMode.GameMobaCastReceiver?.MoveByDnc(GameDLRTypes.NONE, _emptyPos, false);
                    // 随机微调
                    if (_controlMode.DCNDataModel.IsSimulateFinger)
                    {
                        RandomPressPoint(_controlMode.GetBoundConversion.DirectionCenterPoint, _ramdomPressVal);
                    }
                    else
                    {
                        _sendPos.X = _controlMode.GetBoundConversion.DirectionCenterPoint.X;
                        _sendPos.Y = _controlMode.GetBoundConversion.DirectionCenterPoint.Y;
                    }
                    if (task.SParam is int backDelayFactorTmp)
                    {
                        // 添加执行延时
                        int backDelayFactor = backDelayFactorTmp;
                        if (backDelayFactor != 0)
                        {
                            int randomSleep = RandomTool.Instance.RandomInt(backDelayFactor, backDelayFactor + 5).Value;
                            Thread.Sleep(randomSleep);
                        }
                    }
                    else
                    {
                        // 添加执行延时
                        GameDirectionData controlMode = _controlMode.DCNDataModel;
                        int backDelayFactorTm = controlMode.BackDelayTime;
                        int backDelayFactor = backDelayFactorTm;
                        if (backDelayFactor > 0)
                        {
                            int randomSleep = RandomTool.Instance.RandomInt(backDelayFactor, backDelayFactor + 5).Value;
                            Thread.Sleep(randomSleep);
                        }
                    }

                    _controlMode.GamePointReceiver.StartReceiver(GameHotkeyConstant.VIRTUAL_CODE_DIRECTION, _sendPos.X, _sendPos.Y, PointStateTypes.Down);
                    _pressPos.X = _sendPos.X;
                    _pressPos.Y = _sendPos.Y;
                    _tmpPressFlag = true;
                }
                DCNMove(keyCode, task);
            }
        }

        protected void DCNPause(GameDirectionModel task)
        {
            if(task.SParam == null)
            {
                IsPause = true;
                _controlMode.GamePointReceiver.StartReceiver(GameHotkeyConstant.VIRTUAL_CODE_DIRECTION, PointStateTypes.Release);
                return;
            }

            IsPause = false;
            // 如果在运行中状态，则进行重置
            if (IsPressed)
            {
                // 设置中断状态
                IsInterrupted = true;
                _autoMoveTimer?.Stop();
                // 进入锁防止获得中断状态后处理
                lock (_lock)
                {
                    IsInterrupted = false;
                    _controlMode.GamePointReceiver.StartReceiver(GameHotkeyConstant.VIRTUAL_CODE_DIRECTION, PointStateTypes.Release);
                    _controlMode.GameMobaCastReceiver?.MoveByDnc(GameDLRTypes.NONE, _emptyPos, false);
                    // 随机微调
                    if (_controlMode.DCNDataModel.IsSimulateFinger)
                    {
                        RandomPressPoint(_controlMode.GetBoundConversion.DirectionCenterPoint, _ramdomPressVal);
                    }
                    else
                    {
                        _sendPos.X = _controlMode.GetBoundConversion.DirectionCenterPoint.X;
                        _sendPos.Y = _controlMode.GetBoundConversion.DirectionCenterPoint.Y;
                    }
                    if (task.SParam is int backDelayFactorTmp)
                    {
                        // 添加执行延时
                        int backDelayFactor = backDelayFactorTmp;
                        if (backDelayFactor != 0)
                        {
                            int randomSleep = RandomTool.Instance.RandomInt(backDelayFactor, backDelayFactor + 5).Value;
                            Thread.Sleep(randomSleep);
                        }
                    }

                    _controlMode.GamePointReceiver.StartReceiver(GameHotkeyConstant.VIRTUAL_CODE_DIRECTION, _sendPos.X, _sendPos.Y, PointStateTypes.Down);
                    _pressPos.X = _sendPos.X;
                    _pressPos.Y = _sendPos.Y;
                    _tmpPressFlag = true;
                }

                if (task.MParam is string keyCode)
                {
                    DCNMove(keyCode, task);
                }
            }
        }

        protected void RUNPress(GameDirectionModel task)
        {
            if (IsPause) return;

            if(task.SParam is float newRadius)
            {
                _largeRadius = (int)((_defualtRadius / 100.0) * newRadius);
            }

            switch (_controlMode.DCNDataModel.HandleMode)
            {
                case HandleModeType.HORO:
                case HandleModeType.SLIDE:
                    {
                        _curRadius = _largeRadius;
                        _minRadius = (int)Math.Sqrt(Math.Pow(_curRadius, 2) + Math.Pow(_curRadius, 2)) / 2;
                        _controlMode.DCNDataModel.RunType = DirectionRunType.RUN;
                        break;
                    }
                case HandleModeType.CLICK:
                    {
                        _isClickMode = !_isClickMode;
                        if (_isClickMode)
                        {
                            _curRadius = _largeRadius;
                            _minRadius = (int)Math.Sqrt(Math.Pow(_curRadius, 2) + Math.Pow(_curRadius, 2)) / 2;
                            _controlMode.DCNDataModel.RunType = DirectionRunType.RUN;
                        }
                        else
                        {
                            _curRadius = _defualtRadius;
                            _minRadius = (int)Math.Sqrt(Math.Pow(_curRadius, 2) + Math.Pow(_curRadius, 2)) / 2; 
                        }
                        break;
                    }
            }
            // 跑步需要"刷新"圆，否则用来做移动的范围可能由于不适配而导致无法输出
            if (IsPressed && task.MParam is string keyCode)
            {
                DCNMove(keyCode, task);
            }
        }

        protected void WLKPress(GameDirectionModel task)
        {
            if (IsPause) return;

            if (task.SParam is float newRadius)
            {
                _smallRadius = (int)((_defualtRadius / 100.0) * newRadius);
            }

            switch (_controlMode.DCNDataModel.HandleMode)
            {
                case HandleModeType.HORO:
                case HandleModeType.SLIDE:
                    {
                        _curRadius = _smallRadius;
                        _minRadius = (int)Math.Sqrt(Math.Pow(_curRadius, 2) + Math.Pow(_curRadius, 2)) / 2;
                        _controlMode.DCNDataModel.RunType = DirectionRunType.WALK;
                        break;
                    }
                case HandleModeType.CLICK:
                    {
                        _isClickMode = !_isClickMode;
                        if (_isClickMode)
                        {
                            _curRadius = _smallRadius;
                            _minRadius = (int)Math.Sqrt(Math.Pow(_curRadius, 2) + Math.Pow(_curRadius, 2)) / 2;
                            _controlMode.DCNDataModel.RunType = DirectionRunType.WALK;
                        }
                        else
                        {
                            _curRadius = _defualtRadius;
                            _minRadius = (int)Math.Sqrt(Math.Pow(_curRadius, 2) + Math.Pow(_curRadius, 2)) / 2;
                        }
                        break;
                    }
            }
            // 行走需要"刷新"圆，否则用来做移动的范围可能由于不适配而导致无法输出
            if (IsPressed && task.MParam is string keyCode)
            {
                DCNMove(keyCode, task);
            }
        }

        protected void RUNWLKRelease(GameDirectionModel task)
        {
            switch (_controlMode.DCNDataModel.HandleMode)
            {
                case HandleModeType.HORO:
                case HandleModeType.SLIDE:
                    {
                        _curRadius = _defualtRadius;
                        _minRadius = (int)Math.Sqrt(Math.Pow(_curRadius, 2) + Math.Pow(_curRadius, 2)) / 2;
                        break;
                    }
                case HandleModeType.CLICK:
                    {
                        // 点击模式暂不刷新
                        break;
                    }
            }
            if (IsPause) return;

            // 行走需要"刷新"圆，否则用来做移动的范围可能由于不适配而导致无法输出
            if (IsPressed && task.MParam is string keyCode)
            {
                DCNMove(keyCode, task);
            }
        }
        #endregion

        #region 贝塞尔曲线
        protected void SleepUs(double microsecond)
        {
            if (_usStopWatch == null)
            {
                return;
            }
            if (microsecond > 1)
            {
                _usStopWatch.Restart();
                while (_usStopWatch.Elapsed.TotalMilliseconds < microsecond)
                {
                    if (IsInterrupted || _tokenSource.IsCancellationRequested)
                    {
                        break;
                    }
                    // 让出时间片
                    Thread.Sleep(0);
                }
                _usStopWatch.Stop();
            }
        }

        protected void CalBezierLine()
        {
            int offsetX = 0;
            int offsetY = 0;
            int finalX = _targetPos.X + offsetX;
            int finalY = _targetPos.Y + offsetY;
            int sx = _sendPos.X;
            int sy = _sendPos.Y;
            float x_ = finalX - sx;
            float y_ = finalY - sy;
            float rep = (float)Math.Sqrt(Math.Pow(x_, 2) + Math.Pow(y_, 2));
            GameDirectionData controlMode = _controlMode.DCNDataModel;
            int intervalTimesTmp = (int)controlMode.IntervalTimes;
            int intervals = intervalTimesTmp;
            if (intervals < 5) intervals = 5;
            // 点击移动用5段就行了
            if (rep <= intervals) intervals = (int)rep;
            double rangeForEachMovement = intervals * controlMode.IntervalDelay;
            double step = 1.0 / intervals;
            if (step != 1)
            {
                for (double t = 0; t < 1; t += step)
                {
                    if (IsInterrupted || _tokenSource.IsCancellationRequested)
                        return;
                    double minusTStatus = 1 - t;
                    int x = (int)(minusTStatus * sx + t * finalX);
                    int y = (int)(minusTStatus * sy + t * finalY);
                    // 根据缓动函数计算延迟
                    double sleepMs = CalculateDelay(t, step, rangeForEachMovement);
                    SleepUs(sleepMs);
                    _sendPos.X = x;
                    _sendPos.Y = y;
                    // 边缘识别错误导致的残影
                    // 添加一个错乱值方式重新识别边缘
                    int ranV = RandomTool.Instance.RandomIntEX(0, 100).Value;
                    if (ranV < 50)
                    {
                        _sendPos.X += RandomTool.Instance.RandomInt(2).Value;
                        _sendPos.Y += RandomTool.Instance.RandomInt(2).Value;
                    }
                    _controlMode.GamePointReceiver.StartReceiver(GameHotkeyConstant.VIRTUAL_CODE_DIRECTION, _sendPos.X, _sendPos.Y, PointStateTypes.Move);
                }
            }

            if (!_controlMode.DCNDataModel.IsSimulateFinger)
            {
                SleepUs(controlMode.IntervalDelay);
                _controlMode.GamePointReceiver.StartReceiver(GameHotkeyConstant.VIRTUAL_CODE_DIRECTION, _targetPos.X + offsetX, _targetPos.Y + offsetY, PointStateTypes.Move);
                _sendPos = _targetPos;
                return;
            }
            else
            {
                _autoMoveTimer?.Start();
            }
        }

        protected void Cal2BezierCurve(int len)
        {
            int offsetX = 0;
            int offsetY = 0;
            int finalX = _targetPos.X + offsetX;
            int finalY = _targetPos.Y + offsetY;
            int sx = _sendPos.X;
            int sy = _sendPos.Y;
            float x_ = finalX - sx;
            float y_ = finalY - sy;
            float rep = (float)Math.Sqrt(Math.Pow(x_, 2) + Math.Pow(y_, 2));
            GameDirectionData controlMode = _controlMode.DCNDataModel;
            int intervalsTmp = (int)controlMode.IntervalTimes;
            int intervals = intervalsTmp;
            if (intervals < 5) intervals = 5;
            // 点击移动用5段就行了
            if (rep <= intervals) intervals = (int)rep;
            double rangeForEachMovement = 30;
            // 根据缓动函数计算延迟
            if (_tmpPressFlag)
            {
                _tmpPressFlag = false;
                rangeForEachMovement = controlMode.LeftRightDelay;
            }
            else
            {
                int times = (int)(intervals * controlMode.IntervalDelay);
                int delayMax = times + (int)(controlMode.LeftRightDelay);
                rangeForEachMovement = RandomTool.Instance.RandomInt(times, delayMax).Value;
            }
            
            double targetDegree = RandomTool.Instance.RandomPN().Value ? _angle : -_angle;
            // 计算旋转角度的余弦和正弦值
            double cos = Math.Cos(targetDegree);
            double sin = Math.Sin(targetDegree);
            Point curvePosFinal = Point.Empty;
            double dx = x_ * cos;
            double dy = x_ * sin;
            double dxx = y_ * cos;
            double dyy = y_ * sin;
            var tempCurX = (dx - dyy) / _curvature * len;
            var tempCurY = (dxx + dy) / _curvature * len;
            curvePosFinal.X = finalX - (int)tempCurX;
            curvePosFinal.Y = finalY - (int)tempCurY;
            double step = 1.0 / intervals;
            bool isNeedBezier = false;
            if (step != 1)
            {
                for (double t = 0; t < 1; t += step)
                {
                    if (IsInterrupted || _tokenSource.IsCancellationRequested)
                        return;
                    double minusTStatus = 1 - t;
                    double tPowStatus = t * t;
                    double minusTPowStatus = minusTStatus * minusTStatus;
                    int x = (int)(minusTPowStatus * sx + 2 * minusTStatus * t * curvePosFinal.X + tPowStatus * finalX);
                    int y = (int)(minusTPowStatus * sy + 2 * minusTStatus * t * curvePosFinal.Y + tPowStatus * finalY);
                    int ranV = RandomTool.Instance.RandomIntEX(0, 100).Value;
                    if (ranV < 50)
                    {
                        curvePosFinal.X += RandomTool.Instance.RandomInt(3).Value;
                        curvePosFinal.Y += RandomTool.Instance.RandomInt(3).Value;
                    }
                    isNeedBezier = FixPos(x, y);
                    if (isNeedBezier)
                    {
                        break;
                    }
                    _sendPos.X = x;
                    _sendPos.Y = y;
                    // 根据缓动函数计算延迟
                    double sleepMs = CalculateDelay(t, step,rangeForEachMovement);
                    SleepUs(sleepMs);
                    _controlMode.GamePointReceiver.StartReceiver(GameHotkeyConstant.VIRTUAL_CODE_DIRECTION, _sendPos.X, _sendPos.Y, PointStateTypes.Move);
                }
            }
            if (isNeedBezier)
            {
                CalBezierLine();
            }
            else
            {
                if (!_controlMode.DCNDataModel.IsSimulateFinger)
                {
                    SleepUs(controlMode.IntervalDelay);
                    _controlMode.GamePointReceiver.StartReceiver(GameHotkeyConstant.VIRTUAL_CODE_DIRECTION, _targetPos.X + offsetX, _targetPos.Y + offsetY, PointStateTypes.Move);
                    _sendPos = _targetPos;
                    return;
                }
                else
                {
                    _autoMoveTimer?.Start();
                }
            }
        }

        protected void Cal3BezierCurve( int len)
        {
            int offsetX = 0;
            int offsetY = 0;
            int finalX = _targetPos.X + offsetX;
            int finalY = _targetPos.Y + offsetY;
            int sx = _sendPos.X;
            int sy = _sendPos.Y;
            float x_ = finalX - sx;
            float y_ = finalY - sy;
            float rep = (float)Math.Sqrt(Math.Pow(x_, 2) + Math.Pow(y_, 2));
            GameDirectionData controlMode = _controlMode.DCNDataModel;
            int intervalsTmp = (int)controlMode.IntervalTimes;
            int intervals = intervalsTmp;
            if (intervals < 5) intervals = 5;
            // 点击移动用5段就行了
            if (rep <= intervals) intervals = (int)rep;
            int rangeForEachMovement = 30;
            // 根据缓动函数计算延迟
            if (_tmpPressFlag)
            {
                _tmpPressFlag = false;
                rangeForEachMovement = (int)(controlMode.LeftRightDelay);
            }
            else
            {
                int times = (int)(intervals * controlMode.IntervalDelay);
                int delayMax = times + (int)(controlMode.LeftRightDelay);
                rangeForEachMovement = RandomTool.Instance.RandomInt(times, delayMax).Value;
            }

            if (_incomingDelta == Vector2.Zero)
            {
                _incomingDelta.X = 0;
                _incomingDelta.Y = 0;
            }
            if (rep > 1f)
            {
                _outgoingDelta.X = (float)(x_ / rep);
                _outgoingDelta.Y = (float)(y_ / rep);
            }
            else
            {
                _outgoingDelta.X = (float)(x_);
                _outgoingDelta.Y = (float)(y_);
            }
            Point curvePosFinal = Point.Empty;
            Point curvePosFinal2 = Point.Empty;
            float lenFinal = rep * 0.4f;
            float randomPoint = lenFinal * RandomTool.Instance.FastRandomFactor();
            float inX = _incomingDelta.X;
            float inY = _incomingDelta.Y;
            float localX = -inY;
            float localY = inX;
            float worldRandomStep = randomPoint * RandomTool.Instance.RandomRange(-0.6f, 0.6f);
            float dx = (inX * randomPoint)
                + (localX * worldRandomStep);
            float dy = (inY * randomPoint)
                + (localY * worldRandomStep);
            curvePosFinal.X = sx + (int)dx;
            curvePosFinal.Y = sy + (int)dy;
            float outX = _outgoingDelta.X;
            float outY = _outgoingDelta.Y;
            float localTx = -outX;
            float localTy = -outY;
            float inVec2X = -localTy;
            float inVec2Y = localTx;
            float randomPoint2 = lenFinal * RandomTool.Instance.FastRandomFactor();
            float worldRandomStep2 = randomPoint2 * RandomTool.Instance.RandomRange(-0.6f, 0.6f);
            float dx2 = (localTx * randomPoint2)
                + (inVec2X * worldRandomStep2);
            float dy2 = (localTy * randomPoint2)
                + (inVec2Y * worldRandomStep2);
            curvePosFinal2.X = finalX + (int)dx2;
            curvePosFinal2.Y = finalY + (int)dy2;
            double step = 1.0 / intervals;
            double totalUsed = 0;
            bool isNeedBezier = false;
            if (step != 1)
            {
                for (double t = 0; t < 1; t += step)
                {
                    if (IsInterrupted || _tokenSource.IsCancellationRequested)
                    {
                        _incomingDelta = _outgoingDelta;
                        return;
                    }
                    // 当前比率
                    double toFar = (double)t / 1;
                    double toFarHDA = EaseInOutQuad(t);
                    double toFarHDA2 = 1 - toFarHDA;
                    double cc3 = toFarHDA2 * toFarHDA2 * toFarHDA2;
                    double cc2_3 = 3 * toFarHDA2 * toFarHDA2 * toFarHDA;
                    double hda2 = 3 * toFarHDA2 * toFarHDA * toFarHDA;
                    double hda3 = toFarHDA * toFarHDA * toFarHDA;
                    int x = (int)(cc3 * sx + cc2_3 * curvePosFinal.X + hda2 * curvePosFinal2.X + hda3 * finalX);
                    int y = (int)(cc3 * sy + cc2_3 * curvePosFinal.Y + hda2 * curvePosFinal2.Y + hda3 * finalY);
                    int ranV = RandomTool.Instance.RandomIntEX(0, 100).Value;
                    if (ranV < 50)
                    {
                        curvePosFinal.X += RandomTool.Instance.RandomInt(1).Value;
                        curvePosFinal.Y += RandomTool.Instance.RandomInt(1).Value;
                    }
                    else
                    {
                        curvePosFinal2.X += RandomTool.Instance.RandomInt(1).Value;
                        curvePosFinal2.Y += RandomTool.Instance.RandomInt(1).Value;
                    }
                    isNeedBezier = FixPos(x, y);
                    if (isNeedBezier)
                    {
                        break;
                    }
                    _sendPos.X = x;
                    _sendPos.Y = y;
                    FixPos(ref _sendPos);
                    // 根据缓动函数计算延迟
                    double sleepMs = CalculateDelay(t, step, rangeForEachMovement);
                    totalUsed += sleepMs;
                    SleepUs(sleepMs);
                    _controlMode.GamePointReceiver.StartReceiver(GameHotkeyConstant.VIRTUAL_CODE_DIRECTION, _sendPos.X, _sendPos.Y, PointStateTypes.Move);
                }
                if (isNeedBezier)
                {
                    CalBezierLine();
                    _incomingDelta = _outgoingDelta;
                    return;
                }
            }
            if (!_controlMode.DCNDataModel.IsSimulateFinger)
            {
                SleepUs(controlMode.IntervalDelay);
                _controlMode.GamePointReceiver.StartReceiver(GameHotkeyConstant.VIRTUAL_CODE_DIRECTION, _targetPos.X + offsetX, _targetPos.Y + offsetY, PointStateTypes.Move);
                _sendPos = _targetPos;
            }
            else
            {
                _autoMoveTimer?.Start();
            }
            _incomingDelta = _outgoingDelta;
        }

        protected Point ComputeBezierPoint(double u, int x0, int y0, Point c1, Point c2, int x3, int y3)
        {
            double ib3 = 1 - u;
            double ib3_P3 = ib3 * ib3 * ib3;
            double ib3_P2 = 3 * ib3 * ib3 * u;
            double tu3_1 = 3 * ib3 * u * u;
            double tu3_2 = u * u * u;
            int x = (int)(ib3_P3 * x0 + ib3_P2 * c1.X + tu3_1 * c2.X + tu3_2 * x3);
            int y = (int)(ib3_P3 * y0 + ib3_P2 * c1.Y + tu3_1 * c2.Y + tu3_2 * y3);
            return new Point(x, y);
        }

        protected double CalculateDelay(double t, double stepLen, double totalTime)
        {
            // 计算当前区间的时间分布比例
            double easeStart = EaseInOutQuad(t);
            double easeEnd = EaseInOutQuad(Math.Min(1.0, t + stepLen));
            double relativeStep = easeEnd - easeStart;

            // 结合总动画时间计算实际延迟
            return totalTime * relativeStep;
        }

        protected double EaseIn(double t)
        {
            return 1 - (t * t);
        }

        protected double EaseOut(double t)
        {
            // 先快后慢
            return 1 - (1 - t) * (1 - t);
        }

        protected double EaseInOutQuad(double t)
        {
            // 既慢又快最后又慢
            return t < 0.5 ? 2 * t * t : 1 - (2 * (1 - t) * (1 - t));
        }

        protected double EaseInOutCubic(double t)
        {
            // 既慢又快最后更慢
            return t < 0.5 ? 4 * t * t * t : 1 - 4 * (1 - t) * (1 - t) * (1 - t);
        }

        protected void RefreshIncomingDelta(float x, float y, float z)
        {
            if (z > 1f)
            {
                _incomingDelta.X = x / z;
                _incomingDelta.Y = y / z;
            }
            else
            {
                _incomingDelta.X = x;
                _incomingDelta.Y = y;
            }
        }
        #endregion

        #region 二等分直线
        protected void CalBisectionLine()
        {

            // 计算角度
            Point sendPoint = _sendPos;
            Point targetPoint = _targetPos;
            float distance = 1.0f;
            float degree = ConnectAPI.radian_algorithm_f(sendPoint.X, sendPoint.Y, targetPoint.X, targetPoint.Y, ref distance);
            GameDirectionData controlMode = _controlMode.DCNDataModel;
            int intervalTimesTmp = (int)controlMode.IntervalTimes;
            int intervalTimes = intervalTimesTmp;
            int rmX = _controlMode.CalRandom(_ramdomMoveVal, -_ramdomMoveVal);
            int rmY = _controlMode.CalRandom(_ramdomMoveVal, -_ramdomMoveVal);
            if (distance < intervalTimes || intervalTimes < 2)
            {
                for (int i = 1; i < distance; i++)
                {
                    if (IsInterrupted || _tokenSource.IsCancellationRequested)
                        return;
                    _sendPos.X = (int)(Math.Cos(degree) * 1.0f * i) + sendPoint.X + rmX;
                    _sendPos.Y = (int)(Math.Sin(degree) * 1.0f * i) + sendPoint.Y + rmY;
                    SleepUs(controlMode.IntervalDelay);
                    FixPos(ref _sendPos);
                    _controlMode.GamePointReceiver.StartReceiver(GameHotkeyConstant.VIRTUAL_CODE_DIRECTION, _sendPos.X, _sendPos.Y, PointStateTypes.Move);
                }
            }
            else
            {
                int splitDis = (int)Math.Floor(distance / intervalTimes);
                for (int i = 1; i < intervalTimes; i++)
                {
                    if (IsInterrupted || _tokenSource.IsCancellationRequested)
                        return;
                    _sendPos.X = (int)(Math.Cos(degree) * splitDis * i) + sendPoint.X + rmX;
                    _sendPos.Y = (int)(Math.Sin(degree) * splitDis * i) + sendPoint.Y + rmY;
                    SleepUs(controlMode.IntervalDelay);
                    FixPos(ref _sendPos);
                    _controlMode.GamePointReceiver.StartReceiver(GameHotkeyConstant.VIRTUAL_CODE_DIRECTION, _sendPos.X, _sendPos.Y, PointStateTypes.Move);
                }
            }
            // 二等分后随机微调
            SleepUs(controlMode.IntervalDelay);
            int randomX = _controlMode.CalRandom(4, -4);
            int randomY = _controlMode.CalRandom(4, -4);
            _controlMode.GamePointReceiver.StartReceiver(GameHotkeyConstant.VIRTUAL_CODE_DIRECTION, targetPoint.X + randomX, targetPoint.Y + randomY, PointStateTypes.Move);
            _sendPos = targetPoint;
        }

        protected void Cal2BezierCurveSPC(int startX, int startY, int endX, int endY, int time = 10, int randomMin = 5, int randomMax = 15, int offpos = 2)
        {
            // 如果比例太大则把移动整体偏移一段像素点
            int offsetX = 0;
            int offsetY = 0;
            if (_controlMode.DCNDataModel.IsSimulateFinger)
            {
                offsetX = RandomTool.Instance.RandomInt(3).Value;
                offsetY = RandomTool.Instance.RandomInt(3).Value;
            }
            int finalX = endX + offsetX;
            int finalY = endY + offsetY;
            int sx = startX;
            int sy = startY;
            float x_ = finalX - sx;
            float y_ = finalY - sy;
            float rep = (float)Math.Sqrt(Math.Pow(x_, 2) + Math.Pow(y_, 2));
            GameDirectionData controlMode = _controlMode.DCNDataModel;
            int intervalTimesTmp = (int)controlMode.IntervalTimes;
            time = RandomTool.Instance.RandomIntEX(intervalTimesTmp, intervalTimesTmp + 10).Value;
            double targetDegree = RandomTool.Instance.RandomPN().Value ? _angle : -_angle;
            // 计算旋转角度的余弦和正弦值
            double cos = Math.Cos(targetDegree);
            double sin = Math.Sin(targetDegree);
            Point curvePosFinal = Point.Empty;
            double dx = x_ * cos;
            double dy = x_ * sin;
            double dxx = y_ * cos;
            double dyy = y_ * sin;
            var tempCurX = ((dx - dyy) / _curvature) * RandomTool.Instance.RandomIntEX(randomMin, randomMax).Value;
            var tempCurY = ((dxx + dy) / _curvature) * RandomTool.Instance.RandomIntEX(randomMin, randomMax).Value;
            curvePosFinal.X = finalX - (int)tempCurX;
            curvePosFinal.Y = finalY - (int)tempCurY;
            int tmpRts = RandomTool.Instance.RandomInt(150, 300).Value;
            if (time > rep)
            {
                time = (int)rep;
            }
            double step = 1.0 / time;
            bool isNeedBezier = false;
            if (step != 1)
            {
                for (double t = 0; t < 1; t += step)
                {
                    if (IsInterrupted || _tokenSource.IsCancellationRequested)
                        return;
                    double minusTStatus = 1 - t;
                    double tPowStatus = t * t;
                    double minusTPowStatus = minusTStatus * minusTStatus;
                    int x = (int)(minusTPowStatus * sx + 2 * minusTStatus * t * curvePosFinal.X + tPowStatus*finalX);
                    int y = (int)(minusTPowStatus * sy + 2 * minusTStatus * t * curvePosFinal.Y + tPowStatus * finalY);
                    int ranV = RandomTool.Instance.RandomIntEX(0, 100).Value;
                    if (ranV < 50)
                    {
                        curvePosFinal.X += RandomTool.Instance.RandomInt(offpos).Value;
                        curvePosFinal.Y += RandomTool.Instance.RandomInt(offpos).Value;
                    }
                    isNeedBezier = FixPos(x, y);
                    if (isNeedBezier)
                    {
                        break;
                    }
                    _sendPos.X = x;
                    _sendPos.Y = y;
                    // 根据缓动函数计算延迟
                    double sleepMs = CalculateDelay(t, step, tmpRts);
                    SleepUs(sleepMs);
                    _controlMode.GamePointReceiver.StartReceiver(GameHotkeyConstant.VIRTUAL_CODE_DIRECTION, _sendPos.X, _sendPos.Y, PointStateTypes.Move);
                }
                if (isNeedBezier)
                {
                    CalBezierLine();
                }
            }
        }

        #endregion

        #region 直线

        protected void SelectMoveWay(string dirction)
        {
            Point startPos = _controlMode.GetBoundConversion.DirectionCenterPoint;
            switch (dirction)
            {
                case "DIRECTION_ROCK_UP":
                    _targetPos = GenerateSwipeTarget(startPos, DirectionCurType.UP, _curRadius);
                    break;
                case "DIRECTION_ROCK_DOWN":
                    _targetPos = GenerateSwipeTarget(startPos, DirectionCurType.DOWN, _curRadius);
                    break;
                case "DIRECTION_ROCK_LEFT":
                    _targetPos = GenerateSwipeTarget(startPos, DirectionCurType.LEFT, _curRadius);
                    break;
                case "DIRECTION_ROCK_RIGHT":
                    _targetPos = GenerateSwipeTarget(startPos, DirectionCurType.RIGHT, _curRadius);
                    break;
                case "DIRECTION_ROCK_UP_LEFT":
                case "DIRECTION_ROCK_LEFT_UP":
                    _targetPos = GenerateSwipeTarget(startPos, DirectionCurType.UP_LEFT, _curRadius);
                    break;
                case "DIRECTION_ROCK_UP_RIGHT":
                case "DIRECTION_ROCK_RIGHT_UP":
                    _targetPos = GenerateSwipeTarget(startPos, DirectionCurType.UP_RIGHT, _curRadius);
                    break;
                case "DIRECTION_ROCK_DOWN_LEFT":
                case "DIRECTION_ROCK_LEFT_DOWN":
                    _targetPos = GenerateSwipeTarget(startPos, DirectionCurType.DOWN_LEFT, _curRadius);
                    break;
                case "DIRECTION_ROCK_DOWN_RIGHT":
                case "DIRECTION_ROCK_RIGHT_DOWN":
                    _targetPos = GenerateSwipeTarget(startPos, DirectionCurType.DOWN_RIGHT, _curRadius);
                    break;
            }
            RefreshDirectionType(dirction);
        }

        protected void SelectMoveWay(string dirction, GameDirectionModel task, Point startPos)
        {
            int defautRadius = _minRadius;
            int randomRadius = 0;
            if(_curRadius == _largeRadius || _curRadius == _defualtRadius)
            {
                defautRadius = _defualtRadius;
                randomRadius = RandomTool.Instance.RandomInt(0, _ramdomMoveVal*2).Value;
            }
            else
            {
                defautRadius = _minRadius;
                randomRadius = RandomTool.Instance.RandomInt(0, 10).Value;
            }
            int tmpRadius;
            switch (dirction)
            {
                case "DIRECTION_ROCK_UP":
                    {
                        tmpRadius = _curRadius;
                        if(!DymTmpRadius(DirectionCurType.UP, ref tmpRadius, randomRadius, task))
                            return;
                        _targetPos = GenerateSwipeTargetEX(startPos, DirectionCurType.UP, tmpRadius);
                        break;
                    }
                case "DIRECTION_ROCK_DOWN":
                    {

                        tmpRadius = defautRadius;
                        if (!DymTmpRadius(DirectionCurType.DOWN, ref tmpRadius, randomRadius, task))
                            return;
                        _targetPos = GenerateSwipeTargetEX(startPos, DirectionCurType.DOWN, tmpRadius);
                        break;
                    }
                case "DIRECTION_ROCK_LEFT":
                    {
                        tmpRadius = defautRadius;
                        if (!DymTmpRadius(DirectionCurType.LEFT, ref tmpRadius, randomRadius, task))
                            return;
                        _targetPos = GenerateSwipeTargetEX(startPos, DirectionCurType.LEFT, tmpRadius);
                        break;
                    }
                case "DIRECTION_ROCK_RIGHT":
                    {
                        tmpRadius = defautRadius;
                        if (!DymTmpRadius(DirectionCurType.RIGHT, ref tmpRadius, randomRadius, task))
                            return;
                        _targetPos = GenerateSwipeTargetEX(startPos, DirectionCurType.RIGHT, tmpRadius);
                        break;
                    }
                case "DIRECTION_ROCK_UP_LEFT":
                    {
                        tmpRadius = _curRadius;
                        if (!DymTmpRadius(DirectionCurType.UP_LEFT, ref tmpRadius, randomRadius, task))
                            return;
                        _targetPos = GenerateSwipeTargetEX(startPos, DirectionCurType.UP_LEFT, tmpRadius);
                        break;
                    }
                case "DIRECTION_ROCK_LEFT_UP":
                    {
                        tmpRadius = _curRadius;
                        if (!DymTmpRadius(DirectionCurType.LEFT_UP, ref tmpRadius, randomRadius, task))
                            return;
                        _targetPos = GenerateSwipeTargetEX(startPos, DirectionCurType.LEFT_UP, tmpRadius);
                        break;
                    }
                case "DIRECTION_ROCK_UP_RIGHT":
                    {
                        tmpRadius = _curRadius;
                        if (!DymTmpRadius(DirectionCurType.UP_RIGHT, ref tmpRadius, randomRadius, task))
                            return;
                        _targetPos = GenerateSwipeTargetEX(startPos, DirectionCurType.UP_RIGHT, tmpRadius);
                        break;
                    }
                case "DIRECTION_ROCK_RIGHT_UP":
                    {
                        tmpRadius = _curRadius;
                        if (!DymTmpRadius(DirectionCurType.RIGHT_UP, ref tmpRadius, randomRadius, task))
                            return;
                        _targetPos = GenerateSwipeTargetEX(startPos, DirectionCurType.RIGHT_UP, tmpRadius);
                        break;
                    }
                case "DIRECTION_ROCK_DOWN_LEFT":
                    {
                        tmpRadius = defautRadius;
                        if (!DymTmpRadius(DirectionCurType.LEFT_DOWN, ref tmpRadius, randomRadius, task))
                            return;
                        _targetPos = GenerateSwipeTargetEX(startPos, DirectionCurType.DOWN_LEFT, tmpRadius);
                        break;
                    }
                case "DIRECTION_ROCK_LEFT_DOWN":
                    {
                        tmpRadius = defautRadius;
                        if (!DymTmpRadius(DirectionCurType.LEFT_DOWN, ref tmpRadius, randomRadius, task))
                            return;
                        _targetPos = GenerateSwipeTargetEX(startPos, DirectionCurType.LEFT_DOWN, tmpRadius);
                        break;
                    }
                case "DIRECTION_ROCK_DOWN_RIGHT":
                    {
                        // 使用当前按压点计算会导致半径失效
                        tmpRadius = defautRadius;
                        if (!DymTmpRadius(DirectionCurType.DOWN_RIGHT, ref tmpRadius, randomRadius, task))
                            return;
                        _targetPos = GenerateSwipeTargetEX(startPos, DirectionCurType.DOWN_RIGHT, tmpRadius);
                        break;
                    }
                case "DIRECTION_ROCK_RIGHT_DOWN":
                    {
                        tmpRadius = defautRadius;
                        if (!DymTmpRadius(DirectionCurType.RIGHT_DOWN, ref tmpRadius, randomRadius, task))
                            return;
                        _targetPos = GenerateSwipeTargetEX(startPos, DirectionCurType.RIGHT_DOWN, tmpRadius);
                        break;
                    }
            }
            RefreshDirectionType(dirction);
            FixPos(ref _targetPos);
        }

        private bool DymTmpRadius(DirectionCurType type, ref int tmpRadius, int randomRadius, GameDirectionModel task, bool flag = true)
        {
            if((_controlMode.DCNDataModel.IsSimulateRandomReset && !_tmpPressFlag) & flag)
            {
                int tmpRanNum = RandomTool.Instance.RandomInt(1, 100).Value;
                if(tmpRanNum <= _controlMode.DCNDataModel.RandomResetJitter)
                {
                    task.SParam = null;
                    DCNReset(task);
                    return false;
                }
            }
            switch (type)
            {
                case DirectionCurType.UP:
                    {
                        switch(_controlMode.DCNDataModel.RunType)
                        {
                            case DirectionRunType.NONE:
                                {
                                    tmpRadius = tmpRadius + randomRadius;
                                    break;
                                }
                            case DirectionRunType.RUN:
                                {
                                    if(_curRadius == _largeRadius)
                                    {
                                        tmpRadius = tmpRadius + randomRadius;
                                    }
                                    else
                                    {
                                        tmpRadius = tmpRadius - randomRadius;
                                    }
                                    break;
                                }
                            case DirectionRunType.WALK:
                                {
                                    if(_curRadius == _smallRadius)
                                    {
                                        tmpRadius = tmpRadius - randomRadius;
                                    }
                                    else
                                    {
                                        tmpRadius = tmpRadius + randomRadius;
                                    }
                                    break;
                                }
                        }
                        break;
                    }
                case DirectionCurType.RIGHT:
                    {
                        switch (_controlMode.DCNDataModel.RunType)
                        {
                            case DirectionRunType.NONE:
                                {
                                    tmpRadius = tmpRadius + randomRadius;
                                    break;
                                }
                            case DirectionRunType.RUN:
                                {
                                    if (_curRadius == _largeRadius)
                                    {
                                        tmpRadius = tmpRadius + randomRadius;
                                    }
                                    else
                                    {
                                        tmpRadius = tmpRadius - randomRadius;
                                    }
                                    break;
                                }
                            case DirectionRunType.WALK:
                                {
                                    if (_curRadius == _smallRadius)
                                    {
                                        tmpRadius = tmpRadius - randomRadius;
                                    }
                                    else
                                    {
                                        tmpRadius = tmpRadius + randomRadius;
                                    }
                                    break;
                                }
                        }
                        if(!_tmpPressFlag & flag)
                        {
                            int tmpRanNum = RandomTool.Instance.RandomInt(1, 100).Value;
                            if (tmpRanNum <= 50)
                            {
                                task.SParam = null;
                                DCNReset(task);
                                return false;
                            }
                        }
                        break;
                    }
                case DirectionCurType.LEFT:
                    {
                        tmpRadius = tmpRadius - randomRadius;
                        if (!_tmpPressFlag & flag)
                        {
                            int tmpRanNum = RandomTool.Instance.RandomInt(1, 100).Value;
                            if (tmpRanNum <= 50)
                            {
                                task.SParam = null;
                                DCNReset(task);
                                return false;
                            }
                        }
                        break;
                    }
                case DirectionCurType.DOWN:
                case DirectionCurType.DOWN_LEFT:
                case DirectionCurType.LEFT_DOWN:
                    {
                        tmpRadius = tmpRadius - randomRadius;
                        break;
                    }
                case DirectionCurType.UP_LEFT:
                case DirectionCurType.LEFT_UP:
                    {
                        switch (_controlMode.DCNDataModel.RunType)
                        {
                            case DirectionRunType.NONE:
                                {
                                    tmpRadius = tmpRadius + _ramdomMoveVal*2 + randomRadius*3;
                                    break;
                                }
                            case DirectionRunType.RUN:
                                {
                                    if (_curRadius == _largeRadius)
                                    {
                                        tmpRadius = tmpRadius + _ramdomMoveVal*2 + randomRadius*3;
                                    }
                                    else
                                    {
                                        tmpRadius = tmpRadius - randomRadius;
                                    }
                                    break;
                                }
                            case DirectionRunType.WALK:
                                {
                                    if (_curRadius == _smallRadius)
                                    {
                                        tmpRadius = tmpRadius - randomRadius;
                                    }
                                    else
                                    {
                                        tmpRadius = tmpRadius + _ramdomMoveVal * 2 + randomRadius * 3;
                                    }
                                    break;
                                }
                        }
                        break;
                    }
                case DirectionCurType.UP_RIGHT:
                case DirectionCurType.RIGHT_UP:
                    {
                        switch (_controlMode.DCNDataModel.RunType)
                        {
                            case DirectionRunType.NONE:
                                {
                                    tmpRadius = tmpRadius + randomRadius * 2;
                                    break;
                                }
                            case DirectionRunType.RUN:
                                {
                                    if (_curRadius == _largeRadius)
                                    {
                                        tmpRadius = tmpRadius + randomRadius * 2 ;
                                    }
                                    else
                                    {
                                        tmpRadius = tmpRadius - randomRadius;
                                    }
                                    break;
                                }
                            case DirectionRunType.WALK:
                                {
                                    if (_curRadius == _smallRadius)
                                    {
                                        tmpRadius = tmpRadius - randomRadius;
                                    }
                                    else
                                    {
                                        tmpRadius = tmpRadius + randomRadius * 2;
                                    }
                                    break;
                                }
                        }
                        break;
                    }
                case DirectionCurType.DOWN_RIGHT:
                case DirectionCurType.RIGHT_DOWN:
                    {
                        switch (_controlMode.DCNDataModel.RunType)
                        {
                            case DirectionRunType.NONE:
                                {
                                    tmpRadius = tmpRadius + _ramdomMoveVal*2 + randomRadius*2;
                                    break;
                                }
                            case DirectionRunType.RUN:
                                {
                                    tmpRadius = tmpRadius + _ramdomMoveVal*2 + randomRadius*2;
                                    break;
                                }
                            case DirectionRunType.WALK:
                                {
                                    if (_curRadius == _smallRadius)
                                    {
                                        tmpRadius = tmpRadius - randomRadius;
                                    }
                                    else
                                    {
                                        tmpRadius = tmpRadius + _ramdomMoveVal * 2 + randomRadius * 2;
                                    }
                                    break;
                                }
                        }
                        break;
                    }
            }
            return true;
        }

        private Point GenerateSwipeTargetDEF(Point start, DirectionCurType direction, int radius)
        {
            // 左右识别会有三层，越靠拢中心会越靠拢正方向，越远离中心越靠近当前方向八方角度的末端
            double centerAngle = GetCenterAngleForDirectionDEF(direction).Value;
            // 随机值落在45度的两端，需要减少
            double randomAngle = centerAngle + RandomTool.Instance.RandomDouble(0.2,0.9) * (2 * _halfRangeDegrees) - _halfRangeDegrees;
            double angle = DegreesToRadians(randomAngle);
            double targetX = start.X + radius * Math.Cos(angle);
            double targetY = start.Y + radius * Math.Sin(angle);
            return new Point((int)targetX, (int)targetY);
        }

        private Point GenerateSwipeTarget(Point start, DirectionCurType direction, int radius)
        {
            double centerAngle = GetCenterAngleForDirection(direction).Value;
            double randomAngle = centerAngle;
            double angle = DegreesToRadians(randomAngle);
            double targetX = start.X + radius * Math.Cos(angle);
            double targetY = start.Y + radius * Math.Sin(angle);
            return new Point((int)targetX, (int)targetY);
        }

        private Point GenerateSwipeTargetEX(Point start, DirectionCurType direction, int radius)
        {
            // 左右识别会有三层，越靠拢中心会越靠拢正方向，越远离中心越靠近当前方向八方角度的末端
            double centerAngle = GetCenterAngleForDirectionEX(direction).Value;
            // 随机值落在45度的两端，需要减少
            double randomAngle = centerAngle + RandomTool.Instance.RandomDouble(0.2, 0.9) * (2 * _halfRangeDegrees) - _halfRangeDegrees;
            double angle = DegreesToRadians(randomAngle);
            double targetX = start.X + radius * Math.Cos(angle);
            double targetY = start.Y + radius * Math.Sin(angle);
            return new Point((int)targetX, (int)targetY);
        }

        private double DegreesToRadians(double degrees)
        {
            return degrees * Math.PI / 180.0;
        }

        private double? GetCenterAngleForDirectionDEF(DirectionCurType direction)
        {
            switch (direction)
            {
                case DirectionCurType.UP: return -90;
                case DirectionCurType.UP_RIGHT: return _isSPEMode ? -45 - _halfRangeDegrees : -45 ;
                case DirectionCurType.RIGHT_UP: return _isSPEMode ? -45 + _halfRangeDegrees : -45;
                case DirectionCurType.RIGHT: return 0;
                case DirectionCurType.DOWN_RIGHT: return _isSPEMode ? 45 + _halfRangeDegrees : 45;
                case DirectionCurType.RIGHT_DOWN: return _isSPEMode ? 45 - _halfRangeDegrees : 45;
                case DirectionCurType.DOWN: return 90;
                case DirectionCurType.DOWN_LEFT: return _isSPEMode ? 135 - _halfRangeDegrees : 135;
                case DirectionCurType.LEFT_DOWN: return _isSPEMode ? 135 + _halfRangeDegrees : 135;
                case DirectionCurType.LEFT: return 180;
                case DirectionCurType.UP_LEFT: return _isSPEMode ? -135 + _halfRangeDegrees : -135;
                case DirectionCurType.LEFT_UP: return _isSPEMode ? -135 - _halfRangeDegrees : -135;
            }
            return null;
        }

        private double? GetCenterAngleForDirection(DirectionCurType direction)
        {
            switch (direction)
            {
                case DirectionCurType.UP: return -90;
                case DirectionCurType.UP_RIGHT: return -45;
                case DirectionCurType.RIGHT: return 0;
                case DirectionCurType.DOWN_RIGHT: return 45;
                case DirectionCurType.DOWN: return 90;
                case DirectionCurType.DOWN_LEFT: return 135;
                case DirectionCurType.LEFT: return 180;
                case DirectionCurType.UP_LEFT: return -135;
            }
            return null;
        }

        private double? GetCenterAngleForDirectionEX(DirectionCurType direction)
        {
            switch (direction)
            {
                case DirectionCurType.UP: return -90;
                case DirectionCurType.UP_RIGHT:
                    {
                        int rdValue = RandomTool.Instance.RandomInt(1, 100).Value;
                        // 有50%的可能
                        if (rdValue <= 50)
                        {
                            _isSPEMode = false;
                            return -45;
                        }
                        else
                        {
                            _isSPEMode = true;
                            return -45 - _halfRangeDegrees;
                        }
                    } 
                case DirectionCurType.RIGHT_UP:
                    {
                        int rdValue = RandomTool.Instance.RandomInt(1, 100).Value;
                        // 有50%的可能
                        if (rdValue <= 50)
                        {
                            _isSPEMode = false;
                            return -45;
                        }
                        else
                        {
                            _isSPEMode = true;
                            return -45 + _halfRangeDegrees / 2.0;
                        }
                    } 
                case DirectionCurType.RIGHT: return 0;
                case DirectionCurType.DOWN_RIGHT:
                    {
                        int rdValue = RandomTool.Instance.RandomInt(1, 100).Value;
                        // 有50%的可能
                        if (rdValue <= 50)
                        {
                            _isSPEMode = false;
                            return 45;
                        }
                        else
                        {
                            _isSPEMode = true;
                            return 45 + _halfRangeDegrees;
                        }
                    } 
                case DirectionCurType.RIGHT_DOWN:
                    {
                        int rdValue = RandomTool.Instance.RandomInt(1, 100).Value;
                        // 有50%的可能
                        if (rdValue <= 50)
                        {
                            _isSPEMode = false;
                            return 45;
                        }
                        else
                        {
                            _isSPEMode = true;
                            return 45 - _halfRangeDegrees;
                        }
                    } 
                case DirectionCurType.DOWN: return 90;
                case DirectionCurType.DOWN_LEFT:
                    {
                        int rdValue = RandomTool.Instance.RandomInt(1, 100).Value;
                        // 有50%的可能
                        if (rdValue <= 50)
                        {
                            _isSPEMode = false;
                            return 135;
                        }
                        else
                        {
                            _isSPEMode = true;
                            return 135 - _halfRangeDegrees;
                        }
                    } 
                case DirectionCurType.LEFT_DOWN:
                    {
                        int rdValue = RandomTool.Instance.RandomInt(1, 100).Value;
                        // 有50%的可能
                        if (rdValue <= 50)
                        {
                            _isSPEMode = false;
                            return 135;
                        }
                        else
                        {
                            _isSPEMode = true;
                            return 135 + _halfRangeDegrees;
                        }
                    } 
                case DirectionCurType.LEFT: return 180;
                case DirectionCurType.UP_LEFT:
                    {
                        int rdValue = RandomTool.Instance.RandomInt(1, 100).Value;
                        // 有50%的可能
                        if (rdValue <= 50)
                        {
                            _isSPEMode = false;
                            return -135;
                        }
                        else
                        {
                            _isSPEMode = true;
                            return -135 + _halfRangeDegrees;
                        }
                    } 
                case DirectionCurType.LEFT_UP:
                    {
                        int rdValue = RandomTool.Instance.RandomInt(1, 100).Value;
                        // 有50%的可能
                        if (rdValue <= 50)
                        {
                            _isSPEMode = false;
                            return -135;
                        }
                        else
                        {
                            _isSPEMode = true;
                            return -135 - _halfRangeDegrees / 2.0;
                        }
                    } 
            }
            return null;
        }

        private void FixPos(ref Point point)
        {
            // 如果点在范围内直接返回
            if (_fullScreenRange.Contains(point))
            {
                return;
            }
            point.X = Clamp(point.X, _fullScreenRange.Left, _fullScreenRange.Right);
            point.Y = Clamp(point.Y, _fullScreenRange.Top, _fullScreenRange.Bottom);
        }

        private int Clamp(int value, int min, int max)
        {
            if (value < min) return min;
            if (value > max) return max;
            return value;
        }

        /// <summary>
        /// 判断点是否超出有效范围
        /// </summary>
        /// <param name="pointX"></param>
        /// <param name="pointY"></param>
        private bool FixPos(int pointX, int pointY)
        {
            if (!_fullScreenRange.Contains(pointX, pointY))
            {
                return true;
            }
            return false;
        }

        public void RandomPressPoint(Point centerPos, double radius)
        {
            if (radius < 0)
                return;
            double angle = 2 * Math.PI * RandomTool.Instance.RandomDouble();
            double distance = radius * Math.Sqrt(RandomTool.Instance.RandomDouble());
            _sendPos.X = centerPos.X + (int)(distance * Math.Cos(angle));
            _sendPos.Y = centerPos.Y + (int)(distance * Math.Sin(angle));
        }

        private void RefreshDirectionType(string type)
        {
            switch (type)
            {
                case "DIRECTION_ROCK_UP":
                    _curType = DirectionCurType.UP;
                    break;
                case "DIRECTION_ROCK_DOWN":
                    _curType = DirectionCurType.DOWN;
                    break;
                case "DIRECTION_ROCK_LEFT":
                    _curType = DirectionCurType.LEFT;
                    break;
                case "DIRECTION_ROCK_RIGHT":
                    _curType = DirectionCurType.RIGHT;
                    break;
                case "DIRECTION_ROCK_UP_LEFT":
                case "DIRECTION_ROCK_LEFT_UP":
                    _curType = DirectionCurType.UP_LEFT;
                    break;
                case "DIRECTION_ROCK_UP_RIGHT":
                case "DIRECTION_ROCK_RIGHT_UP":
                    _curType = DirectionCurType.UP_RIGHT;
                    break;
                case "DIRECTION_ROCK_DOWN_LEFT":
                case "DIRECTION_ROCK_LEFT_DOWN":
                    _curType = DirectionCurType.DOWN_LEFT;
                    break;
                case "DIRECTION_ROCK_DOWN_RIGHT":
                case "DIRECTION_ROCK_RIGHT_DOWN":
                    _curType = DirectionCurType.DOWN_RIGHT;
                    break;
                default:
                    break;
            }
        }
        #endregion

        #region 方向按键操作
        public bool Press(string keyCode)
        {
            // 没按下的时候需要按下
            if (!Constants.ContainKeyInTag(_controlMode.getOperInput(), keyCode)
                && _controlMode.HotKeyInputCache.ContainsKey(keyCode))
            {
                var inputCache = _controlMode.HotKeyInputCache[keyCode];
                if (inputCache.ContainsKey("DIRECTION"))
                {
                    lock (_lockObj)
                    {
                        string keyCodes = _dcnCache.ToString();
                        if (!keyCodes.Contains(keyCode))
                        {
                            _controlMode.setOperInput(keyCode);
                            // 当什么都没有时就不移动
                            if (_dcnCache.Length == 0)
                            {
                                // 关键搜索 = 3.2 方向游丝复位验证
                                // 释放按键时准星复位
                                if (_controlMode.IsOpenDpadAimReset())
                                {
                                    _controlMode.GameAimReceiver.StartReceiver(GameAimTypes.AIM_RESET, true);
                                }
                                _dcnCache.Append(keyCode);
                                keyCodes = _dcnCache.ToString();
                                EnqueueTask(GameDirectionTypes.DCN_PRESS, keyCodes, null);
                                return true;
                            }
                            else
                            {
                                _dcnCache.Append(keyCode);
                                // 施法控制摇杆模式进行不执行
                                if (_controlMode.GameMobaCastReceiver.MobaCastSender.IsCastCtlDncMode())
                                    return false;
                                keyCodes = _dcnCache.ToString();
                                EnqueueTask(GameDirectionTypes.DCN_MOVE, keyCodes, null);
                                return true;
                            }
                        }
                    }
                }

            }
            return false;
        }

        public bool Release(string keyCode)
        {
            // 已经按下才进行取消操作
            if (Constants.ContainKeyInTag(_controlMode.getOperInput(), keyCode)
                && _controlMode.HotKeyInputCache.ContainsKey(keyCode))
            {
                var inputCache = _controlMode.HotKeyInputCache[keyCode];
                if (inputCache.ContainsKey("DIRECTION"))
                {
                    lock (_lockObj)
                    {
                        string keyCodes = _dcnCache.ToString();
                        if (keyCodes.Contains(keyCode))
                        {
                            _dcnCache.Replace(keyCode, "");
                            // 进行key弹出
                            Constants.RemoveKeyFromBag(_controlMode.getOperInput(), keyCode);
                            // 当什么都没有时就不移动
                            if (_dcnCache.Length != 0)
                            {
                                // 施法控制摇杆模式进行不执行
                                if (_controlMode.GameMobaCastReceiver.MobaCastSender.IsCastCtlDncMode())
                                    return false;
                                keyCodes = _dcnCache.ToString();
                                EnqueueTask(GameDirectionTypes.DCN_MOVE, keyCodes, null);
                                return true;
                            }
                            else
                            {
                                EnqueueTask(GameDirectionTypes.DCN_RELEASE, null, null);
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }

        public void Move()
        {
            lock (_lockObj)
            {
                if (_controlMode.GameMobaCastReceiver.MobaCastSender.IsCastCtlDncMode())
                    return;
                EnqueueTask(GameDirectionTypes.DCN_MOVE, _dcnCache.ToString(), null);
            }
        }

        public void Reset(int times)
        {
            lock (_lockObj)
            {
                if (_controlMode.GameMobaCastReceiver.MobaCastSender.IsCastCtlDncMode())
                    return;
                EnqueueTask(GameDirectionTypes.DCN_RESET, _dcnCache.ToString(), times);
            }
        }

        public void Pause(bool isPause, int times)
        {
            lock (_lockObj)
            {
                if (_controlMode.GameMobaCastReceiver.MobaCastSender.IsCastCtlDncMode())
                    return;
                if (isPause)
                {
                    EnqueueTask(GameDirectionTypes.DCN_PAUSE, _dcnCache.ToString(), times);
                }
                else
                {
                    EnqueueTask(GameDirectionTypes.DCN_PAUSE, _dcnCache.ToString(), null);
                }
            }
        }

        public void RunHandle(bool isPress, float? val = null)
        {
            lock (_lockObj)
            {
                if (_controlMode.GameMobaCastReceiver.MobaCastSender.IsCastCtlDncMode())
                    return;
                if (isPress)
                {
                    EnqueueTask(GameDirectionTypes.RUN_PRESS, _dcnCache.ToString(), val);
                }
                else
                {
                    EnqueueTask(GameDirectionTypes.RUN_RELEASE, _dcnCache.ToString(), null);
                }
            }
        }

        public void WalkHandle(bool isPress, float? val = null)
        {
            lock (_lockObj)
            {
                if (_controlMode.GameMobaCastReceiver.MobaCastSender.IsCastCtlDncMode())
                    return;
                if (isPress)
                {
                    EnqueueTask(GameDirectionTypes.WLK_PRESS, _dcnCache.ToString(), val);
                }
                else
                {
                    EnqueueTask(GameDirectionTypes.WLK_RELEASE, _dcnCache.ToString(), null);
                }
            }
        }

        private void OnTimerElapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            if (IsPause) return;

            if (_endTm == 0)
                return;
            if (_controlMode.GameMobaCastReceiver.MobaCastSender.IsCastCtlDncMode())
                return;
            if (IsPressed)
            {
                lock (_lock)
                {
                    HandAutoMove();
                }
            }
        }

        private void HandAutoMoveOld()
        {
            double rangRadius = 15;
            bool rndv = RandomTool.Instance.RandomPN().Value;
            // 关键搜索 = 1.1 方向随机反向
            if (rndv)
            {
                rangRadius = ((float)_curRadius / (float)_defualtRadius) * _ramdomMoveVal;
            }
            else
            {
                rangRadius = (_curRadius) / (RandomTool.Instance.RandomIntEX(8, 10).Value);
            }
            double maxRan = (rangRadius / 5) * 4;
            double cmpRan = (rangRadius / 5);
            int targetX = _targetPos.X;
            int targetY = _targetPos.Y;
            _flag = !_flag;
            int sgn;
            switch (_curType)
            {
                case DirectionCurType.UP:
                    {
                        sgn = RandomTool.Instance.RandomPN().Value ? 1 : -1;
                        if (_flag)
                        {
                            int valWay1 = RandomTool.Instance.RandomIntEX((int)(maxRan), (int)(rangRadius)).Value;
                            int valWay2 = RandomTool.Instance.RandomIntEX(0, (int)(cmpRan)).Value * sgn;
                            targetX = _targetPos.X + valWay1;
                            targetY = _targetPos.Y + valWay2;
                        }
                        else
                        {
                            int valWay1 = RandomTool.Instance.RandomIntEX((int)(maxRan), (int)(rangRadius)).Value;
                            int valWay2 = RandomTool.Instance.RandomIntEX(0, (int)(cmpRan)).Value * sgn;
                            targetX = _targetPos.X - valWay1;
                            targetY = _targetPos.Y + valWay2;
                        }
                        break;
                    }
                case DirectionCurType.DOWN:
                    {
                        sgn = RandomTool.Instance.RandomPN().Value ? 1 : -1;
                        if (_flag)
                        {
                            int valWay1 = RandomTool.Instance.RandomIntEX((int)(maxRan), (int)(rangRadius)).Value;
                            int valWay2 = RandomTool.Instance.RandomIntEX(0, (int)(cmpRan)).Value * sgn;
                            targetX = _targetPos.X + valWay1;
                            targetY = _targetPos.Y + valWay2;
                        }
                        else
                        {
                            int valWay1 = RandomTool.Instance.RandomIntEX((int)(maxRan), (int)(rangRadius)).Value;
                            int valWay2 = RandomTool.Instance.RandomIntEX(0, (int)(cmpRan)).Value * sgn;
                            targetX = _targetPos.X - valWay1;
                            targetY = _targetPos.Y + valWay2;
                        }
                        break;
                    }
                case DirectionCurType.LEFT:
                    {
                        sgn = RandomTool.Instance.RandomPN().Value ? 1 : -1;
                        if (_flag)
                        {
                            int valWay1 = RandomTool.Instance.RandomIntEX((int)(maxRan), (int)(rangRadius)).Value;
                            int valWay2 = RandomTool.Instance.RandomIntEX(0, (int)(cmpRan)).Value * sgn;
                            targetX = _targetPos.X + valWay2;
                            targetY = _targetPos.Y - valWay1;
                        }
                        else
                        {
                            int valWay1 = RandomTool.Instance.RandomIntEX((int)(maxRan), (int)(rangRadius)).Value;
                            int valWay2 = RandomTool.Instance.RandomIntEX(0, (int)(cmpRan)).Value * sgn;
                            targetX = _targetPos.X + valWay2;
                            targetY = _targetPos.Y + valWay1;
                        }
                        break;
                    }
                case DirectionCurType.RIGHT:
                    {
                        sgn = RandomTool.Instance.RandomPN().Value ? 1 : -1;
                        if (_flag)
                        {
                            int valWay1 = RandomTool.Instance.RandomIntEX((int)(maxRan), (int)(rangRadius)).Value;
                            int valWay2 = RandomTool.Instance.RandomIntEX(0, (int)(cmpRan)).Value * sgn;
                            targetX = _targetPos.X + valWay2;
                            targetY = _targetPos.Y - valWay1;
                        }
                        else
                        {
                            int valWay1 = RandomTool.Instance.RandomIntEX((int)(maxRan), (int)(rangRadius)).Value;
                            int valWay2 = RandomTool.Instance.RandomIntEX(0, (int)(cmpRan)).Value * sgn;
                            targetX = _targetPos.X + valWay2;
                            targetY = _targetPos.Y + valWay1;
                        }
                        break;
                    }
                case DirectionCurType.UP_LEFT:
                    {
                        if (_flag)
                        {
                            int valWay1 = RandomTool.Instance.RandomIntEX((int)(maxRan), (int)(rangRadius)).Value;
                            int valWay2 = RandomTool.Instance.RandomIntEX((int)(maxRan), (int)(rangRadius)).Value;
                            targetX = _targetPos.X + valWay2;
                            targetY = _targetPos.Y - valWay1;
                        }
                        else
                        {
                            int valWay1 = RandomTool.Instance.RandomIntEX((int)(maxRan), (int)(rangRadius)).Value;
                            int valWay2 = RandomTool.Instance.RandomIntEX((int)(maxRan), (int)(rangRadius)).Value;
                            targetX = _targetPos.X - valWay2;
                            targetY = _targetPos.Y + valWay1;
                        }
                        break;
                    }
                case DirectionCurType.UP_RIGHT:
                    {
                        if (_flag)
                        {
                            int valWay1 = RandomTool.Instance.RandomIntEX((int)(maxRan), (int)(rangRadius)).Value;
                            int valWay2 = RandomTool.Instance.RandomIntEX((int)(maxRan), (int)(rangRadius)).Value;
                            targetX = _targetPos.X + valWay2;
                            targetY = _targetPos.Y + valWay1;
                        }
                        else
                        {
                            int valWay1 = RandomTool.Instance.RandomIntEX((int)(maxRan), (int)(rangRadius)).Value;
                            int valWay2 = RandomTool.Instance.RandomIntEX((int)(maxRan), (int)(rangRadius)).Value;
                            targetX = _targetPos.X - valWay2;
                            targetY = _targetPos.Y - valWay1;
                        }
                        break;
                    }
                case DirectionCurType.DOWN_LEFT:
                    {
                        if (_flag)
                        {
                            int valWay1 = RandomTool.Instance.RandomIntEX((int)(maxRan), (int)(rangRadius)).Value;
                            int valWay2 = RandomTool.Instance.RandomIntEX((int)(maxRan), (int)(rangRadius)).Value;
                            targetX = _targetPos.X - valWay2;
                            targetY = _targetPos.Y - valWay1;
                        }
                        else
                        {
                            int valWay1 = RandomTool.Instance.RandomIntEX((int)(maxRan), (int)(rangRadius)).Value;
                            int valWay2 = RandomTool.Instance.RandomIntEX((int)(maxRan), (int)(rangRadius)).Value;
                            targetX = _targetPos.X + valWay2;
                            targetY = _targetPos.Y + valWay1;
                        }
                        break;
                    }
                case DirectionCurType.DOWN_RIGHT:
                    {
                        if (_flag)
                        {
                            int valWay1 = RandomTool.Instance.RandomIntEX((int)(maxRan), (int)(rangRadius)).Value;
                            int valWay2 = RandomTool.Instance.RandomIntEX((int)(maxRan), (int)(rangRadius)).Value;
                            targetX = _targetPos.X - valWay2;
                            targetY = _targetPos.Y + valWay1;
                        }
                        else
                        {
                            int valWay1 = RandomTool.Instance.RandomIntEX((int)(maxRan), (int)(rangRadius)).Value;
                            int valWay2 = RandomTool.Instance.RandomIntEX((int)(maxRan), (int)(rangRadius)).Value;
                            targetX = _targetPos.X + valWay2;
                            targetY = _targetPos.Y - valWay1;
                        }
                        break;
                    }
            }

            Cal2BezierCurveSPC(_sendPos.X, _sendPos.Y, targetX, targetY);
            _autoMoveTimer.Interval = RandomTool.Instance.RandomIntEX(_startTm, _endTm).Value;
        }

        private void HandAutoMove()
        {
            int defautRadius = _minRadius;
            int randomRadius = 0;
            if(_curRadius == _largeRadius || _curRadius == _defualtRadius)
            {
                defautRadius = _defualtRadius;
                randomRadius = RandomTool.Instance.RandomInt(0, _ramdomMoveVal).Value;
            }
            else
            {
                defautRadius = _minRadius;
                randomRadius = RandomTool.Instance.RandomInt(0, 10).Value;
            }
            int targetX = 0; 
            int targetY = 0;
            Point targetPoint = Point.Empty; 
            Point pressPoint = Point.Empty;
            int tmpRadius = _curRadius;
            if (_controlMode.DCNDataModel.IsSimulateDynamic)
            {
                pressPoint = _pressPos;
            }
            else
            {
                pressPoint = _controlMode.GetBoundConversion.DirectionCenterPoint;
            }
            switch (_curType)
            {
                case DirectionCurType.UP:
                    {
                        tmpRadius = _curRadius;
                        break;
                    }
                case DirectionCurType.DOWN:
                    {
                        tmpRadius = defautRadius;
                        break;
                    }
                case DirectionCurType.LEFT:
                    {
                        tmpRadius = defautRadius;
                        break;
                    }
                case DirectionCurType.RIGHT:
                    {
                        tmpRadius = defautRadius;
                        break;
                    }
                case DirectionCurType.UP_LEFT:
                case DirectionCurType.LEFT_UP:
                    {
                        tmpRadius = _curRadius;
                        break;
                    }
                case DirectionCurType.UP_RIGHT:
                case DirectionCurType.RIGHT_UP:
                    {
                        tmpRadius = _curRadius;
                        break;
                    }
                case DirectionCurType.DOWN_LEFT:
                case DirectionCurType.LEFT_DOWN:
                    {
                        tmpRadius = defautRadius;
                        break;
                    }
                case DirectionCurType.DOWN_RIGHT:
                case DirectionCurType.RIGHT_DOWN:
                    {
                        tmpRadius = defautRadius;
                        break;
                    }
            }
            DymTmpRadius(_curType, ref tmpRadius, randomRadius, null, false);
            targetPoint = GenerateSwipeTargetDEF(pressPoint, _curType, tmpRadius);
            targetX = targetPoint.X;
            targetY = targetPoint.Y;
            Cal2BezierCurveSPC(_sendPos.X, _sendPos.Y, targetX, targetY);
            _autoMoveTimer.Interval = RandomTool.Instance.RandomIntEX(_startTm, _endTm).Value;
        }
        #endregion

        protected void MoveRangeInit(int offset = 10)
        {
            // 使用移动设备高宽即使是ios受设备影响屏幕方向影响
            int screenWidth = _controlMode.MobileWidth;
            int screenHeight = _controlMode.MobileHeight;
            if (screenWidth == 0 || screenHeight == 0)
            {
                bool isPortrait = _controlMode.getMainFrame().IsPortrait;
                screenWidth = isPortrait ? 1080 : 1920;
                screenHeight = isPortrait ? 1920 : 1080;
            }
            _fullScreenRange.X = offset;
            _fullScreenRange.Y = offset;
            _fullScreenRange.Width = screenWidth - 2 * offset;
            _fullScreenRange.Height = screenHeight - 2 * offset;
        }

        #region 终止执行 && 刷新方向数据
        /// <summary>
        /// 刷新数据
        /// </summary>
        public void Refresh()
        {
            lock (_lockObj)
            {
                EnqueueTask(GameDirectionTypes.REFRESH, null, null);
            }
        }

        /// <summary>
        /// 清除
        /// </summary>
        public void Clear()
        {
            _autoMoveTimer?.Stop();
            base.Clear();
            _dcnCache.Clear();
            IsPressed = false;
            _incomingDelta = Vector2.Zero;
            _outgoingDelta = Vector2.Zero;
            if (_controlMode.DCNDataModel.HandleMode != HandleModeType.CLICK)
            {
                _curType = DirectionCurType.NONE;
                _curRadius = _defualtRadius;
            }
        }

        /// <summary>
        /// 释放
        /// </summary>
        public async void Dispose()
        {
            Clear();
            UnRegister();
            _tokenSource.Cancel();
            _autoResetEvt.Set();
            try
            {
                await _sendTask;
            }
            catch (Exception)
            {

            }
            finally
            {
                if (_usStopWatch != null)
                    _usStopWatch = null;
                if (_sendTask != null)
                    _sendTask.Dispose();
                _sendTask = null;

                if (_tokenSource != null)
                    _tokenSource.Dispose();
                _tokenSource = null;
                if (_autoResetEvt != null)
                    _autoResetEvt.Dispose();
                _autoResetEvt = null;

                if (_dcnCache != null)
                    _dcnCache = null;
            }
        }
        #endregion
    }
}
