/*
 * Turns mouse-wheel events into touch gestures on a mirrored mobile screen, aimed at the on-screen
 * element that a background worker found on its latest pass by template matching. Initialization
 * builds a list of image elements, either from a line-based macro key file through per-package
 * preset tables or from a JSON config, and then starts the worker thread and two one-shot timers.
 * Each worker pass captures a frame, searches one element inside a grid cell of that frame, and
 * publishes a hit as _resultEle in device coordinates. doWheelUp and doWheelDown arm a short timer
 * whose handler clicks or drags from that point in small steps. A second timer lifts the touch
 * once the wheel has gone idle, and _wheelLock guards the shared touch state across the caller,
 * worker and timer threads.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Drawing;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.IO;
using System.Timers;
using OpenCvSharp;
using EvlaZo.Common;
using EvlaZo.GameHotKey.Tools;
using EvlaZo.GameHotKey.Enum;
using EvlaZo.GameHotKey.Smartkeys;
using EvlaZo.GameHotKey.Smartkeys.SmartWheel;
using EvlaZo.GameHotKey.Macro;
using EvlaZo.GameHotKey.Model;
using Point = System.Drawing.Point;

namespace EvlaZo.GameHotKey.Control
{
    /// <summary>
    /// One instance owns one worker thread and two timers. Setup, pause and teardown all go through
    /// SmartWheelInitClearStop, which does its work on a separate task, so fields can be replaced
    /// while wheel calls from other threads are arriving.
    /// </summary>
    public class GameControlSmartWheel
    {
        /// <summary>
        /// Supplies the device resolution, screen capture, image search, macro playback and touch
        /// injection; the constructor stores it and every other member reaches the device through
        /// it.
        /// </summary>
        private GameControlMode _controlMode = null;

        /// <summary>
        /// Set by SmartWheelInitClearStop with flag 0. The worker reads it at the top of each pass
        /// and, when it is true, blocks on _pauseLock until a resume or a stop signals the event.
        /// </summary>
        private bool _pauseFlag = false;
        /// <summary>
        /// AutoResetEvent created at init. Each Set releases one waiting WaitOne; if the worker is
        /// not waiting yet, the event stays signaled and its next wait passes straight through.
        /// Stop requests also Set it, so a paused worker wakes up and can see _stopFlag.
        /// </summary>
        private AutoResetEvent _pauseLock = null;

        //是否停止游戏控制线程
        private bool _stopFlag = false;


        /// <summary>
        /// Millisecond timestamp of the last click action; WheelSlide drops click ticks that arrive
        /// within 500 ms of it.
        /// </summary>
        private long _clickTime = 0L;

        //对象锁 目的控制滚轮执行
        private object _wheelLock = null;

        //滚轮触摸点
        private Point _wheelPoint = Point.Empty;

        //执行成功的元素
        private SmartWhellImageElement _resultEle = null;

        //自动滚动线程
        private Thread _smartWheelThread = null;

        //滚轮操作方向 1. 向上滚动  -1. 向下滚动 0. 终止滚动 2. 单方向滚动
        private int _wheelEventType = 2;

        /// <summary>
        /// Candidate elements for the worker to search. Order matters, because each pass tests only
        /// the first entry and a miss rotates that entry to the end. The field is null after Clear.
        /// </summary>
        private List<SmartWhellImageElement> _smartWhellImageElementList = null;

        /// <summary>
        /// One-shot timer with a 1 ms interval whose Elapsed handler is WheelSlide. Its Status
        /// carries the direction, 1 or -1, that startWheel recorded when it armed the timer.
        /// </summary>
        private SmartWheelHandleTimer _wheelHandleTimer = null;
        /// <summary>
        /// One-shot 300 ms timer started after each slide tick. If no new wheel event stops it
        /// first, WheelSlideReleaseUp lifts the touch. The field is declared as System.Timers.Timer
        /// but holds a SmartWheelHandleTimer.
        /// </summary>
        private System.Timers.Timer _wheelUpHandleTimer = null;


        /// <summary>
        /// Parsed JSON config from InitJsonForSmartWheel. InitCheck requires a non-null entry under
        /// SMART_WHEEL_CONFIG_FILE here before InitAndAssemblyEle reads that entry as a list.
        /// </summary>
        private JObject _smartWheelConfigJson = null;

        /// <summary>
        /// Drag clamp limits in device pixels. Init replaces both maxima with the device height or
        /// width minus 50, so a device 1080 pixels high caps vertical drags at Y 1030.
        /// _minWheelArea keeps drags from going below 50 on either axis.
        /// </summary>
        private int _maxWheelAreaVertical = 1030;
        private int _maxWheelAreaHorizontal = 1870;
        private int _minWheelArea = 50;

        /// <summary>
        /// Serializes Init, so two overlapping init tasks cannot interleave Clear with setup.
        /// </summary>
        private object _lockInit = new object();
        /// <summary>
        /// Result buffer reused by CalGridImageSeekRect. Rect is a struct, so callers get a copy,
        /// but the field keeps the last computed region from one call to the next.
        /// </summary>
        private OpenCvSharp.Rect _gridRect = new OpenCvSharp.Rect();

        /// <summary>
        /// The config is loaded here but nothing is started. The worker and timers only come up
        /// through SmartWheelInitClearStop(2), and the JSON path of InitCheck reloads this config.
        /// </summary>
        public GameControlSmartWheel(GameControlMode controlMode)
        {
            this._controlMode = controlMode;

            InitJsonForSmartWheel();
        }

        /// <summary>
        /// 初始化/清除/停止/暂停操作
        /// flag = 0  暂停
        /// flag = 1 清除
        /// flag = 2  初始化
        /// </summary>
        /// <param name="flag"></param>
        public void SmartWheelInitClearStop(int flag, bool pauseFlag = false)
        {
            // The chosen action runs on a new task and this method returns as soon as the task
            // starts. Callers therefore cannot rely on the pause, stop or init having finished
            // when the call returns. Exceptions are logged inside the task, and flag values other
            // than 0, 1 and 2 do nothing.
            Task run = new Task(() =>
            {
                try
                {
                    switch (flag)
                    {
                        case 0:
                            // Pause and resume only act while a worker thread exists and is alive;
                            // otherwise the request is dropped.
                            if (this._smartWheelThread != null)
                            {
                                if (this._smartWheelThread.IsAlive)
                                {
                                    // Pausing only sets the flag, and the worker blocks at the
                                    // start of its next pass. Resuming clears the flag and signals
                                    // the event, which releases a worker waiting in WaitOne.
                                    if (pauseFlag)
                                    {
                                        this._pauseFlag = true;
                                    }
                                    else
                                    {
                                        this._pauseFlag = false;
                                        this._pauseLock.Set();
                                    }
                                }
                            }
                            break;

                        case 1:
                            if (this._smartWheelThread != null)
                            {
                                if (this._smartWheelThread.IsAlive)
                                {
                                    // Asks the worker to exit, wakes it if it is paused, and then
                                    // waits until the worker clears _stopFlag to acknowledge, or
                                    // until it has exited.
                                    this._stopFlag = true;
                                    this._pauseLock.Set();
                                    while (this._stopFlag && this._smartWheelThread.IsAlive)
                                    {
                                        Constants.Sleep(10);
                                    }
                                }
                                // This step runs whether the worker acknowledged or not. Once the
                                // thread is dropped, Clear releases the list, lock, event and
                                // timers, and both flags are reset so a later Init starts from a
                                // clean state.
                                this._smartWheelThread.Abort();
                                this._smartWheelThread = null;

                                this.Clear();

                                this._pauseFlag = false;
                                this._stopFlag = false;
                                Log.SystemInfo("", this.GetType().Name, "", "Game Control Smart Wheel -- Clear and stop smart wheel...");
                            }
                            break;
                        case 2:
                            // Uses the same stop handshake as the clear case, but then rebuilds
                            // through Init, which does its own Clear. With no existing thread it
                            // goes straight to Init.
                            if (this._smartWheelThread != null)
                            {
                                if (this._smartWheelThread.IsAlive)
                                {
                                    this._stopFlag = true;
                                    this._pauseLock.Set();
                                    while (this._stopFlag && this._smartWheelThread.IsAlive)
                                    {
                                        Constants.Sleep(10);
                                    }
                                }
                                this._smartWheelThread.Abort();
                                this._smartWheelThread = null;
                                // The flags are reset before Init so the new worker does not meet
                                // a stale pause or stop request on its first pass.
                                this._pauseFlag = false;
                                this._stopFlag = false;
                                Init();
                            }
                            else
                            {
                                Init();
                            }
                            break;
                    }
                }
                catch (Exception ex)
                {
                    Log.SystemErr("", this.GetType().Name, "", " Smart Wheel Init Clear Stop Err. " + ex.Message);
                }
            });

            run.Start();
        }

        /// <summary>
        /// 向上滚动操作
        /// 向上滚动时会取消向下滚动操作
        /// </summary>
        public void doWheelUp()
        {
            // _wheelLock is null before the first init and after Clear. A wheel event at those
            // times is dropped here, because locking on null would throw.
            if (this._wheelLock != null)
            {
                startWheel(1);
            }
        }

        /// <summary>
        /// 向下滚动
        /// 向下滚动时会取消向上滚动操作
        /// </summary>
        public void doWheelDown()
        {
            if (this._wheelLock != null)
            {
                startWheel(-1);
            }
        }

        /// <summary>
        /// Arms one slide in direction status, which is 1 from doWheelUp and -1 from doWheelDown.
        /// It gives up when keys are disabled, the screen is stopped, or the worker has no current
        /// hit. Otherwise it cancels any pending release, so a burst of wheel ticks keeps the same
        /// touch held. If the slide timer is idle, it records the direction and starts the timer.
        /// Ticks that arrive while the timer is still pending are absorbed.
        /// </summary>
        private void startWheel(int status)
        {
            lock (this._wheelLock)
            {
                if (!StartWheelCheck())
                    return;
                if (this._resultEle == null)
                    return;
                //如果事件松开计时器已经启动  停止事件松开 并且 清空时间边界处理 向下滚动刷新
                if (this._wheelUpHandleTimer.Enabled)
                    this._wheelUpHandleTimer.Stop();
                /// 如果时间边界处理计时器没有开启 则开启计时
                if (!this._wheelHandleTimer.Enabled)
                {
                    this._wheelHandleTimer.Status = status;//记录初始状态
                    // Only a fresh gesture, where _wheelEventType is 2, resets the touch point to
                    // the found location. During a burst the point keeps the position reached by
                    // earlier steps, so the drag continues from where it stopped.
                    if (this._wheelEventType == 2)
                    {
                        _wheelPoint.X = _resultEle.FindPoint.X;
                        _wheelPoint.Y = _resultEle.FindPoint.Y;
                    }
                    this._wheelHandleTimer.Start();
                }
            }
        }

        /// <summary>
        /// 滑动滚轮转球操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WheelSlide(object sender, ElapsedEventArgs e)
        {
            lock (this._wheelLock)
            {
                // Runs on a timer thread. The direction is the value recorded when the timer was
                // armed, and it is read under the same lock that startWheel used to record it.
                // Unknown PerformActions values do nothing.
                int status = this._wheelHandleTimer.Status;
                if (this._resultEle != null)
                {
                    switch (this._resultEle.PerformActions)
                    {
                        case "click":
                            long currTime = Constants.getCurrentTimeMillis();
                            // Example: with _clickTime at 10000, a tick at 10300 is dropped and a
                            // tick at 10600 fires. The click path neither starts the release timer
                            // nor changes _wheelEventType, so startWheel moves _wheelPoint back to
                            // the found point on every armed tick.
                            if ((currTime - this._clickTime) > 500)
                            {
                                this._clickTime = Constants.getCurrentTimeMillis();
                                //按键按下抬起
                                _controlMode.getControlMacro().StartMacroLongPress(this._wheelPoint, 100, GameHotkeyConstant.VIRTUAL_CODE_WHEEL);
                            }
                            break;
                        case "slidehor":
                        case "slidever":
                            {
                                // When RollerDirectionFlip is set, 1 and -1 swap, so the same
                                // wheel motion drags the other way for this element.
                                status = ChangeWheelSlideOrientation(status, _resultEle.RollerDirectionFlip);
                                if (this._wheelEventType == 2)
                                {
                                    // A touch-down is sent only for a fresh gesture. Setting
                                    // _wheelEventType to 0 straight afterwards marks the touch as
                                    // held, so later ticks in the same burst send only moves.
                                    _controlMode.GamePointReceiver.StartReceiver(GameHotkeyConstant.VIRTUAL_CODE_WHEEL, this._wheelPoint.X, this._wheelPoint.Y, PointStateTypes.Down);
                                }

                                this._wheelEventType = 0;
                                //向上滚动
                                if (status == -1)
                                {
                                    // Status -1 adds WheelSpeed to the coordinate on each of five
                                    // steps, which are 5 ms apart and all taken under the lock.
                                    // For slidever with speed 15 starting at Y 500, the moves go
                                    // to 515, 530, 545, 560 and 575. The axis not being dragged
                                    // gets a CalRandom(5, -5) offset on each step.
                                    for (int i = 0; i < 5; i++)
                                    {
                                        Constants.Sleep(5);
                                        int x = 0;
                                        int y = 0;
                                        switch (_resultEle.PerformActions)
                                        {
                                            case "slidehor":
                                                {
                                                    int tempX = _wheelPoint.X;
                                                    tempX += _resultEle.WheelSpeed;
                                                    // Only X is written back to _wheelPoint, so the Y
                                                    // jitter is sent with each move but does not build
                                                    // up across steps.
                                                    int tempY = _wheelPoint.Y + _controlMode.CalRandom(5, -5);
                                                    //如果有设置范围
                                                    if (_resultEle.WheelRange != 0)
                                                    {
                                                        //超出范围
                                                        if (tempX > (_resultEle.FindPoint.X + _resultEle.WheelRange))
                                                        {
                                                            // The early return skips the release timer, because
                                                            // ReleaseHandle has already sent the touch-up and
                                                            // marked the next gesture as fresh.
                                                            ReleaseHandle();
                                                            return;
                                                        }
                                                        else
                                                        {
                                                            // Inside the range the step is still clamped to the
                                                            // horizontal maximum, which keeps the touch 50
                                                            // pixels inside the device edge.
                                                            if (tempX > this._maxWheelAreaHorizontal)
                                                            {
                                                                tempX = this._maxWheelAreaHorizontal;
                                                            }
                                                            _wheelPoint.X = tempX;
                                                            x = tempX;
                                                            y = tempY;
                                                        }

                                                    }
                                                    else
                                                    {
                                                        // A WheelRange of 0 means there is no per-element
                                                        // limit, so only the screen clamp applies.
                                                        if (tempX > this._maxWheelAreaHorizontal)
                                                        {
                                                            tempX = this._maxWheelAreaHorizontal;
                                                        }
                                                        _wheelPoint.X = tempX;
                                                        x = tempX;
                                                        y = tempY;
                                                    }
                                                }
                                                break;
                                            case "slidever":
                                                {
                                                    // Mirrors the horizontal case on Y. It checks the
                                                    // range against FindPoint.Y and clamps at
                                                    // _maxWheelAreaVertical, and it jitters X, which is
                                                    // not stored back.
                                                    int tempY = _wheelPoint.Y;
                                                    tempY += _resultEle.WheelSpeed;
                                                    int tempX = _wheelPoint.X + _controlMode.CalRandom(5, -5);

                                                    //如果有设置范围
                                                    if (_resultEle.WheelRange != 0)
                                                    {
                                                        //超出范围
                                                        if (tempY > (_resultEle.FindPoint.Y + _resultEle.WheelRange))
                                                        {
                                                            // Leaving the range releases the touch and resets
                                                            // _wheelEventType to 2, so the next wheel tick
                                                            // starts a new gesture at the found point.
                                                            ReleaseHandle();
                                                            return;
                                                        }
                                                        else
                                                        {
                                                            if (tempY > this._maxWheelAreaVertical)
                                                            {
                                                                tempY = this._maxWheelAreaVertical;
                                                            }
                                                            x = tempX;
                                                            _wheelPoint.Y = tempY;
                                                            y = tempY;
                                                        }

                                                    }
                                                    else
                                                    {
                                                        if (tempY > this._maxWheelAreaVertical)
                                                        {
                                                            tempY = this._maxWheelAreaVertical;
                                                        }
                                                        x = tempX;
                                                        _wheelPoint.Y = tempY;
                                                        y = tempY;
                                                    }
                                                }
                                                break;
                                        }
                                        // Each step injects one Move at the computed point. Only
                                        // the slide cases reach this loop, so x and y always come
                                        // from one of the two branches.
                                        this._controlMode.GamePointReceiver.StartReceiver(GameHotkeyConstant.VIRTUAL_CODE_WHEEL, x, y, PointStateTypes.Move);
                                    }
                                }
                                else if (status == 1)
                                {
                                    // Status 1 subtracts WheelSpeed instead and clamps at
                                    // _minWheelArea. Its range check measures from the found point
                                    // back toward 0. With FindPoint.Y at 500 and a range of 150, a
                                    // step that would reach Y 335 releases the touch. A status
                                    // other than ±1 runs neither loop but still starts the release
                                    // timer.
                                    for (int i = 0; i < 5; i++)
                                    {
                                        Constants.Sleep(5);
                                        int x = 0;
                                        int y = 0;
                                        switch (_resultEle.PerformActions)
                                        {
                                            case "slidehor":
                                                {
                                                    int tempX = _wheelPoint.X;
                                                    tempX -= _resultEle.WheelSpeed;
                                                    int tempY = _wheelPoint.Y + _controlMode.CalRandom(5, -5);
                                                    //如果有设置范围
                                                    if (_resultEle.WheelRange != 0)
                                                    {
                                                        //超出范围
                                                        if (tempX < (_resultEle.FindPoint.X - _resultEle.WheelRange))
                                                        {
                                                            // Going past the range on the low side ends the
                                                            // gesture in the same way as on the high side:
                                                            // touch-up, state reset to fresh, and no release
                                                            // timer.
                                                            ReleaseHandle();
                                                            return;
                                                        }
                                                        else
                                                        {
                                                            // The lower clamp is the same 50 pixels on both
                                                            // axes, whatever the device size.
                                                            if (tempX < _minWheelArea)
                                                            {
                                                                tempX = _minWheelArea;
                                                            }
                                                            _wheelPoint.X = tempX;
                                                            x = tempX;
                                                            y = tempY;
                                                        }

                                                    }
                                                    else
                                                    {
                                                        if (tempX < _minWheelArea)
                                                        {
                                                            tempX = _minWheelArea;
                                                        }
                                                        _wheelPoint.X = tempX;
                                                        x = tempX;
                                                        y = tempY;
                                                    }
                                                }
                                                break;
                                            case "slidever":
                                                {
                                                    int tempY = _wheelPoint.Y;
                                                    tempY -= _resultEle.WheelSpeed;
                                                    // Vertical counterpart of the decreasing case: Y
                                                    // moves toward 0, X is jittered, and only Y is kept
                                                    // in _wheelPoint.
                                                    int tempX = _wheelPoint.X + _controlMode.CalRandom(5, -5);

                                                    //如果有设置范围
                                                    if (_resultEle.WheelRange != 0)
                                                    {
                                                        //超出范围
                                                        if (tempY < (_resultEle.FindPoint.Y - _resultEle.WheelRange))
                                                        {
                                                            ReleaseHandle();
                                                            return;
                                                        }
                                                        else
                                                        {
                                                            if (tempY < _minWheelArea)
                                                            {
                                                                tempY = _minWheelArea;
                                                            }
                                                            x = tempX;
                                                            _wheelPoint.Y = tempY;
                                                            y = tempY;
                                                        }

                                                    }
                                                    else
                                                    {
                                                        if (tempY < _minWheelArea)
                                                        {
                                                            tempY = _minWheelArea;
                                                        }
                                                        x = tempX;
                                                        _wheelPoint.Y = tempY;
                                                        y = tempY;
                                                    }
                                                }
                                                break;
                                        }
                                        this._controlMode.GamePointReceiver.StartReceiver(GameHotkeyConstant.VIRTUAL_CODE_WHEEL, x, y, PointStateTypes.Move);
                                    }
                                }

                                //滚动结束开启事件松开计时器
                                this._wheelUpHandleTimer.Start();
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        // 滚动结束开启事件松开计时器
        private void WheelSlideReleaseUp(object sender, ElapsedEventArgs e)
        {
            // Runs on a timer thread. The lock keeps the touch-up and the state reset from
            // interleaving with a slide tick or with startWheel.
            lock (this._wheelLock)
            {
                ReleaseHandle();
            }
        }


        /// <summary>
        /// Sends a touch-up for the wheel's virtual code and marks the gesture as fresh (2). The
        /// next startWheel then moves _wheelPoint back to the found point, and WheelSlide sends a
        /// new Down. All callers hold _wheelLock.
        /// </summary>
        protected void ReleaseHandle()
        {
            this._controlMode.GamePointReceiver.StartReceiver(GameHotkeyConstant.VIRTUAL_CODE_WHEEL, PointStateTypes.Up);
            this._wheelEventType = 2;
        }

        private bool StartWheelCheck()
        {
            // Wheel input is acted on only while control keys are enabled and the main frame does
            // not report a stopped screen.
            return this._controlMode.getKeyEnabled() && !this._controlMode.getMainFrame().IsStoppedScreen();
        }

        private bool InitCheck()
        {
            // Decides which init path runs. It returns false with a warning when there is no
            // package name, when a special connection mode is active, or when the user has bound
            // wheel up or wheel down in the game mode.
            if (string.IsNullOrEmpty(this._controlMode.getPackName()))
            {
                Log.UserWarning("", this.GetType().Name, "", "Game Control Smart Wheel Init -- package name is null");
                return false;
            }
            if (this._controlMode.getMainFrame() != null && this._controlMode.getMainFrame().IsSpecialMode())
            {
                Log.UserWarning("", this.GetType().Name, "", "Game Control Smart Wheel Init -- fast wifi or usb mode connect");
                return false;
            }
            if (this._controlMode.isOnGameMode(GameHotkeyConstant.CUSTOM_MOUSE_CODE_WHEEL_UP) ||
                this._controlMode.isOnGameMode(GameHotkeyConstant.CUSTOM_MOUSE_CODE_WHEEL_DOWN))
            {
                Log.UserWarning("", this.GetType().Name, "", "Game Control Smart Wheel Init -- user customize wheel up down");
                return false;
            }

            // If a key file exists for the current package, the macro-based init runs right here
            // and false is returned. Init then skips the JSON path instead of building a second
            // set of lists, threads and timers on top.
            string keyPath = this._controlMode.GetCurApkSmartKeyLocalFilePath(SmartMatchConstant.keyFileNmae);
            if (string.IsNullOrEmpty(keyPath))
            {
                Log.SystemWarning("", this.GetType().Name, "", "Game Control Smart Wheel Init -- smart key file not find...");
            }
            else
            {
                string skey = FileOperate.ReadFile(keyPath);
                Log.UserInfo("", this.GetType().Name, "", "Game Control Smart Wheel Init -- Start skey..." + skey);
                InitOldSmartWheel(skey);
                return false;
            }
            // Reloads the JSON so that changes since the constructor are picked up. A missing path
            // or a read error leaves the previous config in place, which the checks below then
            // test.
            InitJsonForSmartWheel();
            if (null == this._smartWheelConfigJson)
            {
                Log.UserWarning("", this.GetType().Name, "", "Game Control Smart Wheel Init -- wheel config file is null...");
                return false;
            }
            if (!this._smartWheelConfigJson.ContainsKey(SmartMatchConstant.SMART_WHEEL_CONFIG_FILE))
            {
                Log.UserWarning("", this.GetType().Name, "", "Game Control Smart Wheel Init -- wheel config file not contains smartWheellList...");
                return false;
            }
            if (null == this._smartWheelConfigJson.GetValue(SmartMatchConstant.SMART_WHEEL_CONFIG_FILE))
            {
                Log.UserWarning("", this.GetType().Name, "", "Game Control Smart Wheel Init -- wheel config file smartWheellList val is null...");
                return false;
            }
            return true;
        }

        /// <summary>
        /// 初始化和装配Skeys
        /// </summary>
        /// <param name="skey">原始宏命令串</param>
        private void InitOldSmartWheel(string skey)
        {
            //已有图片列表
            this._smartWhellImageElementList = new List<SmartWhellImageElement>();
            //滚动滚轮操作线程锁
            this._wheelLock = new object();
            //滚动滚轮线程等待锁
            this._pauseLock = new AutoResetEvent(false);

            // Macro-path setup. The list, lock and event are created before the thread and timers
            // because all of them use them at once. The clamp maxima come from the device size, so
            // a device 2400 pixels wide gets a horizontal maximum of 2350.
            int mobileH = this._controlMode.MobileHeight;
            int mobileW = this._controlMode.MobileWidth;

            this._maxWheelAreaVertical = mobileH - 50;
            this._maxWheelAreaHorizontal = mobileW - 50;


            // The worker and timers start only when at least one element was assembled. Otherwise
            // Clear drops the list, lock and event just created, and wheel calls stay inert.
            if (InitAndAssemblySkeys(skey))
            {
                InitWheelThread();
                InitWheelHandleTimer();
                InitWheelUpTimer();
            }
            else
            {
                Clear();
            }
        }

        /// <summary>
        /// Full reset and rebuild under _lockInit: Clear, then InitCheck, and then, on the JSON
        /// path, a fresh list, lock and event, clamp limits, elements, worker and timers. On the
        /// macro path InitCheck has already done the rebuild and returns false, so this method
        /// stops there.
        /// </summary>
        private void Init()
        {
            lock (this._lockInit)
            {
                //clear old data
                Clear();
                //check
                if (!InitCheck())
                {
                    return;
                }
                Log.SystemInfo("", this.GetType().Name, "", "Game Control Smart Wheel -- strat init...");
                //已有图片列表
                this._smartWhellImageElementList = new List<SmartWhellImageElement>();
                //滚动滚轮操作线程锁
                this._wheelLock = new object();
                //滚动滚轮线程等待锁
                this._pauseLock = new AutoResetEvent(false);

                int mobileH = this._controlMode.MobileHeight;
                int mobileW = this._controlMode.MobileWidth;

                this._maxWheelAreaVertical = mobileH - 50;
                this._maxWheelAreaHorizontal = mobileW - 50;

                //初始化和装配Skeys
                InitAndAssemblyEle();
                InitWheelThread();
                InitWheelHandleTimer();
                InitWheelUpTimer();

                Log.SystemInfo("", this.GetType().Name, "", "Game Control Smart Wheel -- end of init...");
            }
        }

        /// <summary>
        /// 初始化和装配Skeys
        /// </summary>
        private void InitAndAssemblyEle()
        {
            // Round-trips the config entry through JSON text to get a JArray. Each entry must have
            // imageName, performActions, setUpGridSize, selectedGridLoction, sim, offsetPoint,
            // rollerDirectionFlip and wheelSpeed. wheelRange defaults to "0" and handleMode to
            // "8".
            JArray jarr = JArray.Parse(JsonConvert.SerializeObject(this._smartWheelConfigJson[SmartMatchConstant.SMART_WHEEL_CONFIG_FILE]));
            if (null == jarr)
            {
                Log.SystemErr("", this.GetType().Name, "", "Game Control Smart Wheel -- wheel list serialize err...");
            }
            foreach (var item in jarr)
            {
                JObject jo = JObject.Parse(item.ToString());
                if (null == jo)
                {
                    Log.SystemErr("", this.GetType().Name, "", "Game Control Smart Wheel -- wheel list parse err...");
                }
                // Every value is lower-cased, so the file may spell performActions in any case and
                // still match "click", "slidehor" or "slidever" in WheelSlide.
                string imageName = jo.GetValue("imageName").ToString().ToLower();// 素材名称
                string performActions = jo.GetValue("performActions").ToString().ToLower();//执行动作 1: 点击 2:水平滑动 3:垂直滑动
                string setUpGridSize = jo.GetValue("setUpGridSize").ToString().ToLower();//设置网格大小
                string selectedGridLoction = jo.GetValue("selectedGridLoction").ToString().ToLower();//选中网格位置
                string sim = jo.GetValue("sim").ToString().ToLower();//     float
                string offsetPoint = jo.GetValue("offsetPoint").ToString().ToLower();// 偏移像素位置
                string rollerDirectionFlip = jo.GetValue("rollerDirectionFlip").ToString().ToLower(); //滚轮方向翻转
                string wheelSpeed = jo.GetValue("wheelSpeed").ToString().ToLower();//滚动速度
                string wheelRange = "0";//滚轮 滚动范围(单位为像素)
                if (jo.GetValue("wheelRange") != null)
                {
                    wheelRange = jo.GetValue("wheelRange").ToString().ToLower();
                }
                string handle_mode = "8";//图片处理方式 重0开始，比如 0 1 2  
                if (jo.GetValue("handleMode") != null)
                {
                    handle_mode = jo.GetValue("handleMode").ToString().ToLower();
                }

                // An entry with any empty value is logged with all of its values and skipped. The
                // checks after this one skip silently, so only fully valid entries with a loadable
                // image reach the list.
                if (string.IsNullOrEmpty(imageName) || string.IsNullOrEmpty(performActions) ||
                    string.IsNullOrEmpty(setUpGridSize) || string.IsNullOrEmpty(selectedGridLoction) ||
                    string.IsNullOrEmpty(sim) || string.IsNullOrEmpty(offsetPoint) ||
                    string.IsNullOrEmpty(rollerDirectionFlip) || string.IsNullOrEmpty(wheelSpeed) ||
                    string.IsNullOrEmpty(wheelRange) || string.IsNullOrEmpty(handle_mode))
                {
                    Log.SystemWarning("", this.GetType().Name, "", "game control smart wheel init "
                        + "[image name: " + imageName + ",perform actions:" + performActions + ",set up grid size:" + setUpGridSize + ",selected grid loction:" + selectedGridLoction + ",sim:" + sim
                        + ",offset point:" + offsetPoint + ",roller direction flip:" + rollerDirectionFlip + ",wheel speed:" + wheelSpeed + ",wheel range:" + wheelRange + ",handle modle:" + handle_mode + "]");
                    continue;
                }

                // The grid size and selected cell need the form "a*b". "3*2" gives (3,2), while
                // "3", "1*2*3" and "0*0" give Point.Empty, and the entry is dropped.
                Point setUpGrid = GridGenerateTool(setUpGridSize);
                if (setUpGrid == Point.Empty)
                {
                    continue;
                }
                Point selPos = GridGenerateTool(selectedGridLoction);
                if (selPos == Point.Empty)
                {
                    continue;
                }

                // A similarity of 0 drops the entry. Any other value goes with the element to
                // StartImageSeek.
                float sim_res = StringHelper.ObjectToFloat(sim);
                if (sim_res == 0.0f)
                {
                    continue;
                }

                // The offset is not checked. "0*0" turns into Point.Empty, which works as a zero
                // offset, and "-10*150" gives (-10, 150), which is added to the match location in
                // captured-screen pixels.
                Point offsetPointRes = GridGenerateTool(offsetPoint);

                bool rollerDirectionFlipRes = StringHelper.ParseBool(rollerDirectionFlip, false);

                // Speed falls back to 0, and a zero speed drops the entry because every step would
                // move nothing. Range and handle mode also fall back to 0, but they do not drop
                // the entry.
                int wheelSpeedRes = StringHelper.ParseInt(wheelSpeed, 0);
                if (wheelSpeedRes == 0)
                {
                    continue;
                }
                int wheelRangeRes = StringHelper.ParseInt(wheelRange, 0);
                int handle_mode_res = StringHelper.ParseInt(handle_mode, 0);//图片处理方式 重0开始，比如 0 1 2  
                // The template is loaded by its lower-cased image name through the macro control.
                // A null Mat drops the entry.
                Mat image = this._controlMode.getControlMacro().InitMacroControlForImageSeek(imageName);
                if (image == null)
                {
                    continue;
                }
                this._smartWhellImageElementList.Add(new SmartWhellImageElement()
                {
                    ImageName = imageName,
                    PerformActions = performActions,
                    SetUpGridSize = setUpGrid,
                    SelectedGridLoction = selPos,
                    Sim = (float)sim_res,
                    OffsetPoint = offsetPointRes,
                    RollerDirectionFlip = rollerDirectionFlipRes,
                    WheelSpeed = wheelSpeedRes,
                    WheelRange = wheelRangeRes,
                    ImageMat = image,
                    HandleMode = handle_mode_res
                });
            }
        }


        /// <summary>
        /// 初始化和装配Skeys
        /// </summary>
        /// <param name="macro">原始宏命令串</param>
        protected bool InitAndAssemblySkeys(string macro)
        {
            // Turns the two-character sequence backslash-n into a real newline and then splits the
            // text into commands on MACRO_COMMAND_LINE_BREAK. The result is true only if at least
            // one element was added, so a file that holds only unknown tags returns false.
            if (StringHelper.IsNullOrEmpty(macro))
                return false;

            macro = macro.Replace("\\n", "\n");//LMC V2.4.3特性, 防止因序列化换行符号出现乱码
            string[] cmds = Regex.Split(macro, MacroConstant.MACRO_COMMAND_LINE_BREAK, RegexOptions.IgnoreCase);
            if (cmds.Length == 0)
                return false;

            //根据满足特定前缀的宏指令解析操作类型，并执行具体操作
            if (_controlMode.getPackName().Equals("com.tencent.tmgp.pubgmhd") ||
                _controlMode.getPackName().Equals("com.tencent.ig") ||
                _controlMode.getPackName().Equals("com.tencent.igce") ||
                _controlMode.getPackName().Equals("com.tencent.tmgp.pubgmhdce") ||
                _controlMode.getPackName().Equals("com.pubg.krmobile"))
            {
                // The package name alone picks the preset table. Five exact names share this
                // parser, names containing "lztg" use a second, one more exact name uses a third,
                // and any other package adds nothing.
                InitPUBGImage(cmds, macro);
            }
            else if (_controlMode.getPackName().Contains("lztg"))
            {
                InitLZTGImage(cmds);
            }
            else if (_controlMode.getPackName().Equals("com.activision.callofduty.shooter"))
            {
                InitSMZHImage(cmds);
            }
            if (this._smartWhellImageElementList.Count > 0)
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// Handles each command that checkValidCmd accepts and whose operation in group 1 is one of
        /// the two find-image keywords, compared without regard to case. Group 2 is split on
        /// MACRO_COMMAND_SEPARATOR_SPACE, and token 1 names a preset. The presets supply every
        /// element setting, so the file only chooses which presets are active.
        /// </summary>
        protected void InitPUBGImage(string[] commands, string macro)
        {
            foreach (string cmd in commands)
            {
                if (StringHelper.IsNullOrEmpty(cmd))
                    continue;
                Match match = MacroConstant.checkValidCmd(cmd);
                //无效命令语句，直接跳过
                if (null == match)
                    continue;
                string op_type = match.Groups[1].Value.Trim();
                string op_arg = null;
                if (StringHelper.EqualsIgnoreCase(op_type, "找图")
                    || StringHelper.EqualsIgnoreCase(op_type, "FindImage"))
                {
                    op_arg = match.Groups[2].Value.Trim();
                    if (null != op_arg)
                    {
                        op_arg = op_arg.Trim();
                    }
                    string[] skeys = null == op_arg ? new String[0] : Regex.Split(op_arg, MacroConstant.MACRO_COMMAND_SEPARATOR_SPACE, RegexOptions.IgnoreCase);
                    // A command with more than three tokens is logged and skipped.
                    if (skeys.Length > 3)
                    {
                        Log.UserErr("", this.GetType().Name, "", "game control smart wheel init - skey Length err. len=" + skeys.Length);
                        continue;
                    }
                    try
                    {
                        // An exception while handling one command is caught, and parsing goes on
                        // with the next command.
                        if (StringHelper.IsNullOrEmpty(skeys[1]))
                        {
                            Log.SystemWarning("", this.GetType().Name, "", "game control smart wheel init - not find image.");
                            continue;
                        }

                        string imageName = skeys[1].Trim();
                        string performActions = string.Empty;
                        string setUpGridSize = string.Empty;
                        string selectedGridLoction = string.Empty;
                        string sim = string.Empty;
                        string offsetPoint = string.Empty;
                        string rollerDirectionFlip = string.Empty;
                        string wheelSpeed = string.Empty;
                        string wheelRange = "0";
                        // Matches the exact token, with case, against this table of six tags. Each
                        // tag sets an image name, action, grid, cell, similarity, offset, flip,
                        // speed and, for some tags, a range. Tags not in the table are skipped.
                        switch (imageName)
                        {
                            case "pitch": //倍镜
                                imageName = "倍镜缩放展开";
                                performActions = "click";
                                setUpGridSize = "3*2";//中心区域 3*2
                                selectedGridLoction = "1*1";//左上角
                                sim = "0.8";
                                offsetPoint = "0*0";
                                rollerDirectionFlip = "true";
                                wheelSpeed = "25";
                                break;
                            case "nearby": //附近物品
                                imageName = "附近拾取";
                                performActions = "slidever";
                                setUpGridSize = "1*3";//底部区域 1*3
                                selectedGridLoction = "1*2";//中间
                                sim = "0.94";
                                offsetPoint = "100*0";
                                rollerDirectionFlip = "false";
                                wheelSpeed = "15";
                                // This is the only preset in this table with a range: the drag
                                // ends 150 pixels past the found point in either direction.
                                wheelRange = "150";
                                break;
                            case "box6": //取物
                                imageName = "6宫格";
                                performActions = "slidever";
                                setUpGridSize = "1*3";//底部区域 1*3
                                selectedGridLoction = "1*2";//中间
                                sim = "0.8";
                                // The offset places the touch 10 pixels left of and 150 pixels
                                // below the match, in captured-screen pixels before scaling.
                                offsetPoint = "-10*150";
                                rollerDirectionFlip = "false";
                                wheelSpeed = "15";
                                break;
                            case "box9": //取物
                                imageName = "9宫格";
                                performActions = "slidever";
                                setUpGridSize = "1*3";//底部区域 1*3
                                selectedGridLoction = "1*2";//中间
                                sim = "0.82";
                                offsetPoint = "-10*150";
                                rollerDirectionFlip = "false";
                                wheelSpeed = "15";
                                break;
                            case "zoompitch": //倍镜缩放
                                imageName = "倍镜缩放";
                                performActions = "slidever";
                                setUpGridSize = "2*1";//右侧区域 2*1
                                selectedGridLoction = "1*1";//顶部
                                sim = "0.94";
                                offsetPoint = "0*0";
                                rollerDirectionFlip = "true";
                                wheelSpeed = "20";
                                break;
                            case "zoommap": //缩放地图
                                imageName = "地图缩放";
                                performActions = "slidever";
                                setUpGridSize = "4*1";//右侧区域 4*1
                                selectedGridLoction = "4*1";//顶部
                                sim = "0.94";
                                offsetPoint = "0*0";
                                rollerDirectionFlip = "true";
                                wheelSpeed = "15";
                                break;
                            default://未知类型
                                continue;
                        }

                        // The preset strings go through the same checks as the JSON path.
                        // HandleMode is not assigned in this parser.
                        Point setUpGrid = GridGenerateTool(setUpGridSize);
                        if (setUpGrid == Point.Empty)
                        {
                            continue;
                        }
                        Point selPos = GridGenerateTool(selectedGridLoction);
                        if (selPos == Point.Empty)
                        {
                            continue;
                        }

                        float sim_res = StringHelper.ObjectToFloat(sim);
                        if (sim_res == 0.0f)
                        {
                            continue;
                        }

                        Point offsetPointRes = GridGenerateTool(offsetPoint);

                        bool rollerDirectionFlipRes = StringHelper.ParseBool(rollerDirectionFlip, false);

                        int wheelSpeedRes = StringHelper.ParseInt(wheelSpeed, 0);
                        if (wheelSpeedRes == 0)
                        {
                            continue;
                        }
                        int wheelRangeRes = StringHelper.ParseInt(wheelRange, 0);
                        Mat image = this._controlMode.getControlMacro().InitMacroControlForImageSeek(imageName);
                        if (image == null)
                        {
                            continue;
                        }
                        this._smartWhellImageElementList.Add(new SmartWhellImageElement()
                        {
                            ImageName = imageName,
                            PerformActions = performActions,
                            SetUpGridSize = setUpGrid,
                            SelectedGridLoction = selPos,
                            Sim = (float)sim_res,
                            OffsetPoint = offsetPointRes,
                            RollerDirectionFlip = rollerDirectionFlipRes,
                            WheelSpeed = wheelSpeedRes,
                            WheelRange = wheelRangeRes,
                            ImageMat = image
                        });
                    }
                    catch (Exception ex)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Same command handling as the first preset parser, with a table of three tags. Here the
        /// tag itself is the image name, so the template is looked up by tag.
        /// </summary>
        protected void InitLZTGImage(string[] commands)
        {
            foreach (string cmd in commands)
            {
                if (StringHelper.IsNullOrEmpty(cmd))
                    continue;
                Match match = MacroConstant.checkValidCmd(cmd);
                //无效命令语句，直接跳过
                if (null == match)
                    continue;
                string op_type = match.Groups[1].Value.Trim();
                string op_arg = null;
                if (StringHelper.EqualsIgnoreCase(op_type, "找图")
                    || StringHelper.EqualsIgnoreCase(op_type, "FindImage"))
                {
                    op_arg = match.Groups[2].Value.Trim();
                    if (null != op_arg)
                    {
                        op_arg = op_arg.Trim();
                    }
                    string[] skeys = null == op_arg ? new String[0] : Regex.Split(op_arg, MacroConstant.MACRO_COMMAND_SEPARATOR_SPACE, RegexOptions.IgnoreCase);
                    if (skeys.Length > 3)
                    {
                        Log.UserErr("", this.GetType().Name, "", "game control smart wheel init - skey Length err. len=" + skeys.Length);
                        continue;
                    }
                    try
                    {
                        if (StringHelper.IsNullOrEmpty(skeys[1]))
                        {
                            Log.SystemWarning("", this.GetType().Name, "", "game control smart wheel init - not find image.");
                            continue;
                        }

                        string imageName = skeys[1].Trim();
                        string performActions = string.Empty;
                        string setUpGridSize = string.Empty;
                        string selectedGridLoction = string.Empty;
                        string sim = string.Empty;
                        string offsetPoint = string.Empty;
                        string rollerDirectionFlip = string.Empty;
                        string wheelSpeed = string.Empty;
                        string wheelRange = "0";
                        switch (imageName)
                        {
                            case "nearby-lztg": //附近物品
                                performActions = "slidever";
                                setUpGridSize = "1*2";//中心区域左上方 1*1
                                selectedGridLoction = "1*1";//当前
                                sim = "0.75";
                                // Places the touch 100 pixels left of and 120 pixels below the
                                // match; the 150-pixel range limits the drag from that point.
                                offsetPoint = "-100*120";
                                rollerDirectionFlip = "false";
                                wheelSpeed = "15";
                                wheelRange = "150";
                                break;
                            case "zoompitch-lztg": //倍镜缩放
                                performActions = "slidever";
                                setUpGridSize = "4*1";//右侧顶部设置区域 4*1
                                selectedGridLoction = "4*1";//当前
                                sim = "0.8";
                                offsetPoint = "0*0";
                                rollerDirectionFlip = "true";
                                wheelSpeed = "15";
                                break;
                            case "zoommap-lztg": //缩放地图
                                performActions = "slidever";
                                setUpGridSize = "4*1";//地图 4*1
                                selectedGridLoction = "4*1";//当前
                                sim = "0.8";
                                offsetPoint = "0*0";
                                rollerDirectionFlip = "true";
                                wheelSpeed = "15";
                                break;
                            default://未知类型
                                continue;
                        }

                        // Validation and element creation match the other parsers, and HandleMode
                        // is again not assigned.
                        Point setUpGrid = GridGenerateTool(setUpGridSize);
                        if (setUpGrid == Point.Empty)
                        {
                            continue;
                        }
                        Point selPos = GridGenerateTool(selectedGridLoction);
                        if (selPos == Point.Empty)
                        {
                            continue;
                        }

                        float sim_res = StringHelper.ObjectToFloat(sim);
                        if (sim_res == 0.0f)
                        {
                            continue;
                        }

                        Point offsetPointRes = GridGenerateTool(offsetPoint);

                        bool rollerDirectionFlipRes = StringHelper.ParseBool(rollerDirectionFlip, false);

                        int wheelSpeedRes = StringHelper.ParseInt(wheelSpeed, 0);
                        if (wheelSpeedRes == 0)
                        {
                            continue;
                        }
                        int wheelRangeRes = StringHelper.ParseInt(wheelRange, 0);
                        Mat image = this._controlMode.getControlMacro().InitMacroControlForImageSeek(imageName);
                        if (image == null)
                        {
                            continue;
                        }
                        this._smartWhellImageElementList.Add(new SmartWhellImageElement()
                        {
                            ImageName = imageName,
                            PerformActions = performActions,
                            SetUpGridSize = setUpGrid,
                            SelectedGridLoction = selPos,
                            Sim = (float)sim_res,
                            OffsetPoint = offsetPointRes,
                            RollerDirectionFlip = rollerDirectionFlipRes,
                            WheelSpeed = wheelSpeedRes,
                            WheelRange = wheelRangeRes,
                            ImageMat = image
                        });
                    }
                    catch (Exception ex)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Same command handling as the other preset parsers, with a table of two tags. As in the
        /// second parser, each tag doubles as its image name.
        /// </summary>
        protected void InitSMZHImage(string[] commands)
        {
            foreach (string cmd in commands)
            {
                if (StringHelper.IsNullOrEmpty(cmd))
                    continue;
                Match match = MacroConstant.checkValidCmd(cmd);
                //无效命令语句，直接跳过
                if (null == match)
                    continue;
                string op_type = match.Groups[1].Value.Trim();
                string op_arg = null;
                if (StringHelper.EqualsIgnoreCase(op_type, "找图")
                    || StringHelper.EqualsIgnoreCase(op_type, "FindImage"))
                {
                    op_arg = match.Groups[2].Value.Trim();
                    if (null != op_arg)
                    {
                        op_arg = op_arg.Trim();
                    }
                    string[] skeys = null == op_arg ? new String[0] : Regex.Split(op_arg, MacroConstant.MACRO_COMMAND_SEPARATOR_SPACE, RegexOptions.IgnoreCase);
                    if (skeys.Length > 3)
                    {
                        Log.UserErr("", this.GetType().Name, "", "game control smart wheel init - skey Length err. len=" + skeys.Length);
                        continue;
                    }
                    try
                    {
                        if (StringHelper.IsNullOrEmpty(skeys[1]))
                        {
                            Log.SystemWarning("", this.GetType().Name, "", "game control smart wheel init - not find image.");
                            continue;
                        }

                        string imageName = skeys[1].Trim();
                        string performActions = string.Empty;
                        string setUpGridSize = string.Empty;
                        string selectedGridLoction = string.Empty;
                        string sim = string.Empty;
                        string offsetPoint = string.Empty;
                        string rollerDirectionFlip = string.Empty;
                        string wheelSpeed = string.Empty;
                        string wheelRange = "0";
                        switch (imageName)
                        {
                            case "nearby-smzh": //附近物品
                                performActions = "slidever";
                                setUpGridSize = "1*2";//中心区域左上方 1*1
                                selectedGridLoction = "1*2";//当前
                                sim = "0.75";
                                offsetPoint = "0*0";
                                rollerDirectionFlip = "false";
                                wheelSpeed = "15";
                                wheelRange = "150";
                                break;
                            case "zoommap-smzh": //缩放地图
                                performActions = "slidever";
                                setUpGridSize = "4*1";//地图 4*1
                                selectedGridLoction = "4*1";//当前
                                sim = "0.85";
                                offsetPoint = "0*0";
                                rollerDirectionFlip = "true";
                                wheelSpeed = "15";
                                break;
                            default://未知类型
                                continue;
                        }

                        // The same checks apply: an empty grid or cell, a zero similarity, a zero
                        // speed or a missing template drops the tag.
                        Point setUpGrid = GridGenerateTool(setUpGridSize);
                        if (setUpGrid == Point.Empty)
                        {
                            continue;
                        }
                        Point selPos = GridGenerateTool(selectedGridLoction);
                        if (selPos == Point.Empty)
                        {
                            continue;
                        }

                        float sim_res = StringHelper.ObjectToFloat(sim);
                        if (sim_res == 0.0f)
                        {
                            continue;
                        }

                        Point offsetPointRes = GridGenerateTool(offsetPoint);

                        bool rollerDirectionFlipRes = StringHelper.ParseBool(rollerDirectionFlip, false);

                        int wheelSpeedRes = StringHelper.ParseInt(wheelSpeed, 0);
                        if (wheelSpeedRes == 0)
                        {
                            continue;
                        }
                        int wheelRangeRes = StringHelper.ParseInt(wheelRange, 0);
                        Mat image = this._controlMode.getControlMacro().InitMacroControlForImageSeek(imageName);
                        if (image == null)
                        {
                            continue;
                        }
                        this._smartWhellImageElementList.Add(new SmartWhellImageElement()
                        {
                            ImageName = imageName,
                            PerformActions = performActions,
                            SetUpGridSize = setUpGrid,
                            SelectedGridLoction = selPos,
                            Sim = (float)sim_res,
                            OffsetPoint = offsetPointRes,
                            RollerDirectionFlip = rollerDirectionFlipRes,
                            WheelSpeed = wheelSpeedRes,
                            WheelRange = wheelRangeRes,
                            ImageMat = image
                        });
                    }
                    catch (Exception ex)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// 初始化并启动线程
        /// </summary>
        private void InitWheelThread()
        {
            if (this._smartWheelThread != null)
            {
                this._smartWheelThread = null;
            }
            // Background thread, so it does not keep the process alive. When init comes through
            // SmartWheelInitClearStop, the earlier worker was stopped before this point.
            this._smartWheelThread = new Thread(GameControlSmartWheelThread);
            this._smartWheelThread.IsBackground = true;
            this._smartWheelThread.Start();
        }

        /// <summary>
        /// 初始化滚轮边界判定计时器
        /// </summary>
        private void InitWheelHandleTimer()
        {
            // The 1 ms interval means a wheel tick is acted on almost at once. AutoReset false
            // gives one WheelSlide per Start, and Enabled doubles as the "tick pending" test in
            // startWheel.
            int interval = 1;
            this._wheelHandleTimer = new SmartWheelHandleTimer(interval);
            this._wheelHandleTimer.AutoReset = false;
            this._wheelHandleTimer.Enabled = false;
            this._wheelHandleTimer.Elapsed += WheelSlide;
        }

        /// <summary>
        /// 滚轮快速入栈时间边界处理
        /// </summary>
        private void InitWheelUpTimer()
        {
            // A 300 ms idle window: wheel ticks that come closer together than this keep one touch
            // held and continue the same drag.
            int interval = 300;
            this._wheelUpHandleTimer = new SmartWheelHandleTimer(interval);
            this._wheelUpHandleTimer.AutoReset = false;
            this._wheelUpHandleTimer.Enabled = false;
            this._wheelUpHandleTimer.Elapsed += WheelSlideReleaseUp;
        }

        /// <summary>
        /// Loads the macroSmartKeys file for the current package into _smartWheelConfigJson. With
        /// no path the field keeps its earlier value, and a read or parse error is logged without
        /// changing it.
        /// </summary>
        private void InitJsonForSmartWheel()
        {
            try
            {
                string path = _controlMode.GetCurApkSmartKeyLocalFilePath(SmartMatchConstant.macroSmartKeys);//预载入配置文件
                if (string.IsNullOrEmpty(path))
                {
                    Log.SystemWarning("", GetType().Name, "", "Game control smart wheel ---  smart key file not find...");
                    return;
                }
                this._smartWheelConfigJson = JsonConvert.DeserializeObject<JObject>(System.IO.File.ReadAllText(path));
            }
            catch (Exception ex)
            {
                Log.SystemErr("", GetType().Name, "", "Game control smart wheel --- config file loading err. " + ex.Message);
            }
        }

        /// <summary>
        /// Releases what Init built: the element list and lock are nulled, and the event and both
        /// timers are closed and nulled. The worker thread reference and _resultEle are left as
        /// they are. With _wheelLock null, doWheelUp and doWheelDown return at once.
        /// </summary>
        public void Clear()
        {
            this._smartWhellImageElementList = null;
            this._wheelLock = null;
            if (this._pauseLock != null) this._pauseLock.Close();
            this._pauseLock = null;
            if (this._wheelHandleTimer != null) this._wheelHandleTimer.Close();
            this._wheelHandleTimer = null;
            if (this._wheelUpHandleTimer != null) this._wheelUpHandleTimer.Close();
            this._wheelUpHandleTimer = null;
            Log.SystemInfo("", GetType().Name, "", "Game Control Smart Wheel -- clear end...");
        }

        /// <summary>
        /// 滚动滚轮操作线程执行函数
        /// </summary>
        public void GameControlSmartWheelThread()
        {
            // The worker loop runs until it is asked to stop, finds no resolution, or throws; an
            // exception is logged and ends the thread.
            try
            {
                while (true)
                {

                    // The pause check comes before the stop check. A stop request that signals the
                    // event therefore wakes a paused worker and ends it on the same pass.
                    if (this._pauseFlag)
                    {
                        this._pauseLock.WaitOne();
                    }
                    if (this._stopFlag)
                    {
                        // Clearing the flag is the acknowledgement that SmartWheelInitClearStop
                        // waits for before it drops the thread.
                        this._stopFlag = false;
                        return;//结束线程
                    }

                    // With no device resolution the worker logs a warning and exits. Only another
                    // init starts it again.
                    if (this._controlMode.MobileHeight <= 0 || this._controlMode.MobileWidth <= 0)
                    {
                        Log.SystemWarning("", this.GetType().Name, "", "Game Control Smart Wheel Thread Func Warning. Resolution is 0.");
                        return;
                    }

                    // Each pass waits 50 ms and then tests only the element at index 0, because
                    // both branches below break out of the loop. With elements A, B, C, a miss on
                    // A reorders them to B, C, A, and the next pass tests B. A null frame moves on
                    // to the next index in the same pass.
                    if (this._smartWhellImageElementList != null && this._smartWhellImageElementList.Count > 0)
                    {
                        Constants.Sleep(50);
                        for (int i = 0; i < this._smartWhellImageElementList.Count; i++)
                        {
                            SmartWhellImageElement ele = this._smartWhellImageElementList[i];
                            Mat mainScreenMat = this._controlMode.ScreenInfoHandleTools.ScreenDataSwitchToMat();
                            if (null == mainScreenMat)
                            {
                                continue;
                            }
                            // The search region is the selected cell of the element's grid, in
                            // captured-screen pixels.
                            OpenCvSharp.Rect roi_rect = CalGridImageSeekRect(ele.SetUpGridSize, ele.SelectedGridLoction);

                            int initScreenPro = this._controlMode.MobileWidth;
                            int initScreenHei = this._controlMode.MobileHeight;
                            int storageFileResolutionW = this._controlMode.getStorageFileResolutionW();
                            int storageFileResolutionH = this._controlMode.getStorageFileResolutionH();
                            //(oW > oH && newW < newH) 
                            if ((storageFileResolutionW < storageFileResolutionH) && (initScreenPro > initScreenHei) ||
                                (storageFileResolutionW > storageFileResolutionH) && initScreenPro < initScreenHei)
                            {
                                roi_rect = new OpenCvSharp.Rect();
                            }
                            Point findLoc = Point.Empty;
                            string skip_desc = string.Empty;
                            findLoc = this._controlMode.SmartKeyHandleTools.StartImageSeek(mainScreenMat, ele.ImageMat, roi_rect, true, ele.HandleMode,
                                    ele.Sim, SmartMatchConstant.SMART_MATCH_METHOD, false, ref skip_desc, "");
                            if (Point.Empty != findLoc)
                            {
                                // The offset is applied in captured-screen pixels before scaling.
                                // The point is then converted to device pixels, stored on the
                                // element, and the element is published under _wheelLock for
                                // startWheel and WheelSlide.
                                findLoc.Offset(ele.OffsetPoint.X, ele.OffsetPoint.Y);
                                Point taget = switchToMobileLoc(findLoc);
                                ele.FindPoint = taget;
                                lock (_wheelLock)
                                {
                                    this._resultEle = ele;
                                }
                                break;
                            }
                            else
                            {
                                // A miss clears _resultEle, so wheel events are ignored until some
                                // element matches again.
                                LRUCacheList(this._smartWhellImageElementList, this._smartWhellImageElementList[i]);
                                lock (this._wheelLock)
                                {
                                    this._resultEle = null;
                                }
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.SystemErr("", this.GetType().Name, "", "Game Control Smart Wheel Thread Func Err. " + ex.Message);
            }
        }

        private void LRUCacheList(List<SmartWhellImageElement> list, SmartWhellImageElement obj)
        {
            // Moves obj to the end of the list; Remove takes its first equal occurrence. Nothing
            // happens for a null or empty list, a null obj, or an obj that is not in the list.
            if (null != list && list.Count > 0 && null != obj)
            {
                if (list.Contains(obj))
                {
                    SmartWhellImageElement tobj = obj;
                    list.Remove(obj);
                    list.Add(tobj);
                }
            }
        }

        //坐标还原到手机端实际触摸像素触发坐标
        private Point switchToMobileLoc(Point srcPos)
        {
            // Scales a captured-screen point to device pixels with decimal arithmetic. With a
            // 720-wide capture, a 1080-wide device and X 301, the result is 1080*301/720 = 451.5,
            // and Math.Round on a decimal rounds the half to even, giving 452. A ScreenW or
            // ScreenH of 0 throws DivideByZeroException.
            int h = this._controlMode.MobileHeight;
            int w = this._controlMode.MobileWidth;
            int scrW = this._controlMode.ScreenInfoHandleTools.ScreenW;
            int scrH = this._controlMode.ScreenInfoHandleTools.ScreenH;
            int x = srcPos.X;
            int y = srcPos.Y;
            x = Convert.ToInt32(Math.Round(Convert.ToDecimal(w) * Convert.ToDecimal(srcPos.X) / Convert.ToDecimal(scrW)));
            y = Convert.ToInt32(Math.Round(Convert.ToDecimal(h) * Convert.ToDecimal(srcPos.Y) / Convert.ToDecimal(scrH)));
            Point res = new Point(x, y);
            return res;
        }

        /// <summary>
        /// 根据网格大小和选中位置，计算对应图像搜索的区域
        /// </summary>
        /// <param name="setGrid"></param>
        /// <param name="selePos"></param>
        /// <returns></returns>
        public OpenCvSharp.Rect CalGridImageSeekRect(Point setGrid, Point selePos)
        {
            // Divides the capture, less a 10-pixel margin, into setGrid.X columns by setGrid.Y
            // rows and returns the 1-based cell selePos. With a 960x540 capture, grid (3,2) and
            // cell (3,2): pw = 950/3 = 316, ph = 530/2 = 265, giving x 632, y 265 and size
            // 316x265. Cell (1,1) starts at (10,10), because a zero offset is replaced by 10.
            if (setGrid != Point.Empty && selePos != Point.Empty)
            {
                // Grid dimensions outside 1..4 fall back to 1x1, which covers the whole capture.
                if (setGrid.X > 4 || setGrid.X < 1 || setGrid.Y > 4 || setGrid.Y < 1)
                {
                    setGrid.X = 1;
                    setGrid.Y = 1;
                }
                //如果没有划格，选中位置没有意义，以整张图像匹配
                if (setGrid.X == 1 && setGrid.Y == 1)
                {
                    selePos.X = 1;
                    selePos.Y = 1;
                }
                else
                {
                    //-1纠正为坐标
                    if (selePos.X > setGrid.X)
                    {
                        // Cell indexes are clamped into the grid, so cell (5,1) in a 3x2 grid
                        // becomes (3,1). setGrid and selePos are copies, so the clamping does not
                        // affect the caller's element.
                        selePos.X = setGrid.X;
                    }
                    else if (selePos.X < 1)
                    {
                        selePos.X = 1;
                    }
                    if (selePos.Y > setGrid.Y)
                    {
                        selePos.Y = setGrid.Y;
                    }
                    else if (selePos.Y < 1)
                    {
                        selePos.Y = 1;
                    }
                }
                //计算像素每1格的高度和宽度
                int pw = (this._controlMode.ScreenInfoHandleTools.ScreenW - 10) / setGrid.X;
                int ph = (this._controlMode.ScreenInfoHandleTools.ScreenH - 10) / setGrid.Y;
                // When the capture is too small for the grid, pw or ph comes out as 0, and
                // _gridRect is returned with whatever it held from the last call.
                if (pw != 0 && ph != 0)
                {
                    int nx = pw * (selePos.X - 1);
                    if (nx == 0)
                    {
                        nx = 10;
                    }
                    int ny = ph * (selePos.Y - 1);
                    if (ny == 0)
                    {
                        ny = 10;
                    }

                    _gridRect.X = Math.Max(0, nx);
                    _gridRect.Y = Math.Max(0, ny);

                    // Width and height are trimmed so the rect does not run past the capture's
                    // right or bottom edge.
                    if (nx + pw > this._controlMode.ScreenInfoHandleTools.ScreenW)
                    {
                        pw = this._controlMode.ScreenInfoHandleTools.ScreenW - nx;
                    }
                    if (ny + ph > this._controlMode.ScreenInfoHandleTools.ScreenH)
                    {
                        ph = this._controlMode.ScreenInfoHandleTools.ScreenH - ny;
                    }
                    _gridRect.Width = pw;
                    _gridRect.Height = ph;
                }
                return _gridRect;
            }
            else
            {
                // With an empty grid or an empty position, _gridRect is emptied and returned.
                OpenCvTools.EmptyRect(ref _gridRect);
                return _gridRect;
            }
        }

        /// <summary>
        /// Parses "a*b" into Point(a, b), with ParseInt falling back to 0. Anything without exactly
        /// one '*' returns Point.Empty, and so does "0*0", because Point(0,0) equals Point.Empty.
        /// Callers reject Empty for grids and cells but accept it as a zero offset.
        /// </summary>
        private Point GridGenerateTool(string grid)
        {
            try
            {
                if (grid.Contains("*"))
                {
                    string[] strs = grid.Split('*');
                    if (strs != null && strs.Length == 2)
                    {
                        return new Point(StringHelper.ParseInt(strs[0], 0), StringHelper.ParseInt(strs[1], 0));
                    }
                }
            }
            catch (Exception)
            {
            }
            return Point.Empty;
        }

        /// <summary>
        /// When nonFlag is true, -1 and 1 swap. Any other status, or a false nonFlag, passes
        /// through unchanged.
        /// </summary>
        private int ChangeWheelSlideOrientation(int status, bool nonFlag)
        {
            if (nonFlag)
            {
                if (status == -1)
                {
                    return 1;
                }
                else if (status == 1)
                {
                    return -1;
                }
            }
            return status;
        }
    }
}
