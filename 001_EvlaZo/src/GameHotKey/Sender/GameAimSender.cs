/*
 * Turns relative mouse motion and hotkey commands into one virtual touch point, sent through the
 * control mode's GamePointReceiver as press, move, lift and release events, so that a locked mouse
 * steers a held touch on the mobile screen. StartSend is the single entry: it first handles
 * area-lock, clear, init and pause commands, then dispatches lock, move, reset, eye, fire and
 * relax commands only after Init has created the SendDataCache. All methods share one set of
 * state: the lock, relax, eye, fire and pause flags, the start and current touch positions, the
 * fractional move accumulators, and reset-mode and back-mode caches that eye and pause override
 * and later restore from the cache defaults. Init must run before AimLock, because AimLock reads
 * those defaults and builds the rectangles that AimMove checks before each Move. When the point
 * leaves a rectangle, AimReset lifts the touch and presses it again near a start or anchor point.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using System.Windows.Threading;
using EvlaZo.AppCenter;
using EvlaZo.Common;
using EvlaZo.GameHotKey.Constant;
using EvlaZo.GameHotKey.Control;
using EvlaZo.GameHotKey.Controller.Helper;
using EvlaZo.GameHotKey.Enum;
using EvlaZo.GameHotKey.Model;
using EvlaZo.GameHotKey.Receiver;
using EvlaZo.GameHotKey.Widget;
using EvlaZo.Helper;
using EvlaZo.Interface;
using EvlaZo.ViewModel;

namespace EvlaZo.GameHotKey.Sender
{
    /// <summary>
    /// Holds the state of one aim touch across hotkey events; Dispose and Clear both end by
    /// releasing any active lock.
    /// </summary>
    public class GameAimSender : IClearAndDisposable
    {
        /// <summary>
        /// Source of ControlMode and of the relax listener start and stop calls; when it is null,
        /// ControlMode and DevMainWnd both return null.
        /// </summary>
        private GameAimReceiver _mouseReceiver;


        //--瞄准器777随机范围
        private readonly float MOUSE_SPEED_REDUCED_VALUE = 1.5f;
        /// <summary>
        /// Minimum gap in milliseconds between two timed resets; AimReset compares it with the time
        /// since _aimResetTime only when the model asks for the time check.
        /// </summary>
        private readonly int _aimResetCount = 1000;

        //--瞄准器777虚拟按键
        private string _aimVirtualCode = GameHotkeyConstant.VIRTUAL_CODE_SHOT_ONE;
        //--瞄准器777手机当前坐标
        private Point _aimMobileStartPos;
        //--瞄准器777手机移动坐标
        private Point _aimMobileMovePos;
        //--瞄准器777PC端锁定时坐标
        private Point _aimPcStartPos;
        //--瞄准器777设置松开按键的点
        private Point _aimRelaxPos;
        //--瞄准器777自动回抬动态模式
        private bool _aimBackModeCache = false;
        //--瞄准器777回抬模式
        private int _aimResetModeCache = 0;
        //--瞄准器777防卡死志
        private bool _isAimAddPointStuck = false;
        //--瞄准器777计时
        private long _aimResetTime = 0;
        /// <summary>
        /// Allowed travel area in mobile coordinates, used only while back mode is on;
        /// AimMoveMobileRectInit fills it from the configured aim area or from the padded screen.
        /// </summary>
        private Rectangle _mouseAreaRange = new Rectangle(0, 0, 0, 0);
        /// <summary>
        /// Padded whole-screen rectangle; a move position outside it always leads to a reset, in
        /// every move mode that checks bounds.
        /// </summary>
        private Rectangle _mouseFullRange = new Rectangle(0, 0, 0, 0);
        /// <summary>
        /// Cursor position saved when the level-2 lock starts and restored when it ends;
        /// Point.Empty means nothing was saved.
        /// </summary>
        private Point _mouseLockPoint = Point.Empty;
        /// <summary>
        /// Clip rectangle in screen pixels, shared by both lock levels, so the last lock to run
        /// decides the current clip.
        /// </summary>
        private Rectangle _mouseLockRange = new Rectangle(0, 0, 0, 0);

        //--瞄准器777缓存数据
        private SendDataCache _sendDataCache = null;

        //--瞄准器777发送灵敏度配置
        private GameAimSendTypes _gameAimSendTypesCache = GameAimSendTypes.DEFAULT;
        /// <summary>
        /// Simulator-mode factors from Init: an aim setting of 1 gives 1, and each step above 1
        /// lowers the factor by 1 / SIDE_PERSPECTIVE_VAL_MAX.
        /// </summary>
        private float _emuMouseSensitivityX = 0;
        private float _emuMouseSensitivityY = 0;
        /// <summary>
        /// Default-mode factors from Init, equal to MOUSE_SPEED_REDUCED_VALUE divided by the aim
        /// setting.
        /// </summary>
        private float _defMouseSensitivityX = 0;
        private float _defMouseSensitivityY = 0;
        /// <summary>
        /// Fractional movement left over from smooth-mode rounding and carried into the next move;
        /// every method that presses the touch again sets both to zero, so no old remainder drifts
        /// the new touch.
        /// </summary>
        private float _accumulatedX = 0f;
        private float _accumulatedY = 0f;
        /// <summary>
        /// Half-width of the random jitter: each fresh press lands at a random offset between minus
        /// and plus this value around its target point; Init recomputes it.
        /// </summary>
        private int _globalRandom = 20;

        //--瞄准器777设置锁定状态
        public bool IsLocked { private set; get; } = false;
        //--瞄准器777设置放松状态
        public bool IsRelaxed { private set; get; } = false;
        //--瞄准器777设置开火状态
        public bool IsFireMode { private set; get; } = false;
        //--瞄准器777设置屏气状态
        public bool IsEyeMode { private set; get; } = false;
        //--瞄准器777鼠标范围lv1
        public bool IsAreaLockedLv1 { private set; get; } = false;
        //--瞄准器777鼠标范围lv2
        public bool IsAreaLockedLv2 { private set; get; } = false;
        //--瞄准器777是否暂停
        public bool IsPaused { private set; get; } = false;

        //--瞄准器777设置动态模式
        private Point _middleAnchorPos;
        /// <summary>
        /// Anchors at the top, bottom, left and right edges of the aim area; AimReset presses at
        /// the anchor opposite the direction of travel.
        /// </summary>
        private Point _upAnchorPos;
        private Point _downAnchorPos;
        private Point _leftAnchorPos;
        private Point _rightAnchorPos;
        /// <summary>
        /// Ellipse centred on the Init model's point and sized by the aim area, used as the
        /// dynamic-mode boundary in AimMoveAreaScreen.
        /// </summary>
        private EllipseF _ellipseF;

        //--瞄准器777获取配置模式
        private GameControlMode ControlMode
        {
            // Returns null with no receiver, so callers must not reach this before a receiver is
            // set.
            get
            {
                if (_mouseReceiver == null)
                {
                    return null;
                }
                return _mouseReceiver.ControlMode;
            }
        }

        //--瞄准器777获取主窗体
        private DevicesMainWindow DevMainWnd
        {
            // Chains on ControlMode, so it is null whenever ControlMode is null.
            get
            {
                if (ControlMode == null)
                {
                    return null;
                }
                return ControlMode.getMainFrame();
            }
        }

        //--瞄准器777手机鼠标发送新坐标
        public Point AimMobileMovePos
        {
            // Exposes the last position sent, including its jitter and all offsets applied since
            // the last press.
            get { return _aimMobileMovePos; }
        }

        //--瞄准器777初始化构造体
        public GameAimSender(GameAimReceiver mouseReceiver)
        {
            // Stores only the receiver; no sending works until Init builds the send cache.
            this._mouseReceiver = mouseReceiver;
        }
        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="t"></param>
        public void Init(GameAimModel t)
        {
            //--瞄准器777先清空一次防止意外产生的问题
            Clear();
            // Builds a fresh cache after Clear, so a lock released inside Clear still used the
            // previous cache's defaults.
            _sendDataCache = null;
            _sendDataCache = new SendDataCache();

            //默认回抬方式可读校本设置
            Object mouseAimBackMode = ControlMode.getValueFromObject(GameHotkeyConstant.ToolboxType.MOUSEAIM_BACK_MODE.ToString().ToUpper(), GameHotkeyConstant.ToolboxType.MOUSEAIM_BACK_MODE.ToString().ToUpper());
            // A script value for the reset mode is parsed as an integer; a missing value gives
            // mode 0, the plain lift-and-press reset.
            if (mouseAimBackMode != null)
            {
                _sendDataCache.AimResetModeDefault = StringHelper.ParseInt(mouseAimBackMode.ToString());
                _aimResetModeCache = _sendDataCache.AimResetModeDefault;
            }
            else
            {
                _sendDataCache.AimResetModeDefault = 0;
                _aimResetModeCache = _sendDataCache.AimResetModeDefault;
            }
            //--默认射击模式（前提是未开启动态模式）
            Object boundaryPointerBack = ControlMode.getValueFromObject(GameHotkeyConstant.ToolboxType.BOUNDARYPOINTERBACK.ToString().ToUpper(), GameHotkeyConstant.ToolboxType.BOUNDARYPOINTERBACK.ToString().ToUpper());
            // A missing back-mode value turns back mode off, and AimMove then skips the area
            // checks.
            if (boundaryPointerBack != null)
            {
                _sendDataCache.AimBackModeDefault = StringHelper.ParseBool(boundaryPointerBack.ToString());
                _aimBackModeCache = _sendDataCache.AimBackModeDefault;
            }
            else
            {
                _sendDataCache.AimBackModeDefault = false;
                _aimBackModeCache = _sendDataCache.AimBackModeDefault;
            }

            // Example: with aim X of 1 the simulator factor is exactly 1, and
            // AimCalMouseSimulatorSpeed then passes offsets through unchanged.
            _emuMouseSensitivityX = 1 - (float)(ControlMode.getAimX() - 1) / GameHotkeyConstant.SIDE_PERSPECTIVE_VAL_MAX;
            _emuMouseSensitivityY = 1 - (float)(ControlMode.getAimY() - 1) / GameHotkeyConstant.SIDE_PERSPECTIVE_VAL_MAX;
            // Example: with aim X of 2 the default factor is 1.5 / 2 = 0.75, so a raw offset of 4
            // becomes Math.Round(3.0) = 3.
            _defMouseSensitivityX = MOUSE_SPEED_REDUCED_VALUE / ControlMode.getAimX();
            _defMouseSensitivityY = MOUSE_SPEED_REDUCED_VALUE / ControlMode.getAimY();


            // Takes the shorter mobile side; for a 2400 by 1080 screen the height, 1080, is
            // chosen.
            float minLength = 1080f;
            if (ControlMode.getMobileHight() < ControlMode.getMobileWidth())
            {
                minLength = ControlMode.getMobileHight();
            }
            else
            {
                minLength = ControlMode.getMobileWidth();
            }

            // In back mode the jitter scales with the shorter side: a shorter side of 720 gives a
            // rate of 720 / 1080 = 0.667, and an area random value of 30 gives a jitter of 20
            // after truncation.
            if (_aimBackModeCache)
            {
                float rate = minLength / 1080f;
                _globalRandom = (int)(rate * ControlMode.TargetDataModel.AreaModeRandomVal);
            }
            else
            {
                // Outside back mode the jitter comes straight from the control mode's offset
                // setting.
                _globalRandom = ControlMode.GetSetOffSetRandom;
            }

            //计算设置小屏窗口的最小的边特别计算存储的时候需要按照足宽和足高来计算
            int windowMinLength = 0;
            // Shorter side of the stored panel size, used to scale the fixed size below from panel
            // units to mobile pixels.
            if (ControlMode.getStorageFilePanelW() < ControlMode.getStorageFilePanelH())
            {
                windowMinLength = ControlMode.getStorageFilePanelW();
            }
            else
            {
                windowMinLength = ControlMode.getStorageFilePanelH();
            }

            //半身托小屏观察窗口的感应范围ARR
            Rectangle aimRange = ControlMode.getAimAreaRangeRectangle();

            //40是指托体的直径
            float aimDiameter = 40f / windowMinLength * minLength;
            // Example: panel sides 400 and 300 give a windowMinLength of 300, and a mobile shorter
            // side of 1080 gives a diameter of 40 / 300 * 1080 = 144 and a radius of 72.
            float modelR = aimDiameter / 2.0f;
            float widthLimit = aimRange.Width - aimDiameter;
            float heightLimit = aimRange.Height - aimDiameter;

            // One percent of the travel left after removing the diameter; an area 600 wide with
            // diameter 144 gives a limit of 456 and a step of 4.56.
            float mw = widthLimit / 100;
            float mh = heightLimit / 100;

            double cx = 0.0;
            double cy = 0.0;

            //计算中心锚点
            cx = aimRange.X + widthLimit / 2.0 + mw * ControlMode.TargetDataModel.MiddleHor + modelR;
            // With a MiddleHor of 0, cx = X + 228 + 72 = X + 300, the centre of a 600-wide area;
            // each unit of MiddleHor shifts it by mw, and MiddleVer moves cy the same way.
            cy = aimRange.Y + heightLimit / 2.0 + mh * ControlMode.TargetDataModel.MiddleVer + modelR;
            _middleAnchorPos = new Point((int)cx, (int)cy);

            //计算上方锚点
            cx = aimRange.X + widthLimit / 2.0 + mw * ControlMode.TargetDataModel.UpAnchorVal + modelR;
            // The top anchor sits one radius below the area's top edge, and its X is shifted by
            // UpAnchorVal percent of the travel.
            cy = aimRange.Y + modelR;
            _upAnchorPos = new Point((int)cx, (int)cy);

            //计算下方锚点
            cx = aimRange.X + widthLimit / 2.0 + mw * ControlMode.TargetDataModel.DownAnchorVal + modelR;
            // The bottom anchor sits one radius above the bottom edge, since heightLimit plus
            // modelR equals the height minus modelR.
            cy = aimRange.Y + heightLimit + modelR;
            _downAnchorPos = new Point((int)cx, (int)cy);

            //计算左方锚点
            cx = aimRange.X + modelR;
            // The left and right anchors sit one radius inside their side edges; LeftAnchorVal and
            // RightAnchorVal shift them vertically.
            cy = aimRange.Y + heightLimit / 2.0 + mh * ControlMode.TargetDataModel.LeftAnchorVal + modelR;
            _leftAnchorPos = new Point((int)cx, (int)cy);

            //计算右方锚点
            cx = aimRange.X + widthLimit + modelR;
            cy = aimRange.Y + heightLimit / 2.0 + mh * ControlMode.TargetDataModel.RightAnchorVal + modelR;
            _rightAnchorPos = new Point((int)cx, (int)cy);

            // Only dynamic mode with back mode starts presses at the middle anchor; otherwise the
            // model's point is the default start used by lock, pause and return.
            if (ControlMode.TargetDataModel.IsDynamicMode && _aimBackModeCache)
            {
                _sendDataCache.AimMobileStartPosDefault = _middleAnchorPos;
            }
            else
            {
                _sendDataCache.AimMobileStartPosDefault = new Point(t.MoveX, t.MoveY);
            }

            // The ellipse takes its centre from the model's point rather than from the computed
            // middle anchor.
            _ellipseF = new EllipseF(t.MoveX, t.MoveY, aimRange.Width, aimRange.Height);
        }

        /// <summary>
        /// 启动
        /// </summary>
        /// <param name="t"></param>
        public void StartSend(GameAimModel t)
        {
            // First pass: commands that work without a send cache, including AIM_INIT, which
            // creates it.
            switch (t.GameAimTypes)
            {
                //--瞄准器777开启鼠标区域限制移动
                case GameAimTypes.AIM_MOUSE_AREA_LOCK_SWITCH_LEVEL_1:
                    AimAreaMouseLockLv1(!IsAreaLockedLv1);
                    break;
                case GameAimTypes.AIM_MOUSE_AREA_LOCK_LEVEL_1:
                    AimAreaMouseLockLv1(true);
                    break;
                case GameAimTypes.AIM_MOUSE_AREA_UNLOCK_LEVEL_1:
                    AimAreaMouseLockLv1(false);
                    break;
                case GameAimTypes.AIM_MOUSE_AREA_LOCK_SWITCH_LEVEL_2:
                    AimAreaMouseLockLv2(!IsAreaLockedLv2);
                    break;
                case GameAimTypes.AIM_MOUSE_AREA_LOCK_LEVEL_2:
                    AimAreaMouseLockLv2(true);
                    break;
                case GameAimTypes.AIM_MOUSE_AREA_UNLOCK_LEVEL_2:
                    AimAreaMouseLockLv2(false);
                    break;
                //--瞄准器777启动瞄准器
                case GameAimTypes.AIM_CLEAR_ALL:
                    Clear();
                    break;
                case GameAimTypes.AIM_INIT:
                    Init(t);
                    break;
                case GameAimTypes.AIM_PAUSE:
                    AimPause(t);
                    break;
            }

            // Without Init nothing below runs, so lock, move and reset are ignored until AIM_INIT
            // arrives.
            if (_sendDataCache == null)
                return;
            // A command that carries a send type updates the cached type, which AimCal uses when
            // later moves carry NONE.
            if (t.GameMouseTypes != GameAimSendTypes.NONE)
            {
                _gameAimSendTypesCache = t.GameMouseTypes;
            }

            // Second pass: commands that need the cache and the positions set up by Init and
            // AimLock.
            switch (t.GameAimTypes)
            {
                //--瞄准器777开关设置mouseaim
                case GameAimTypes.AIM_LOCK_SWITCH:
                    AimLockSwitch();
                    break;
                case GameAimTypes.AIM_LOCK:
                    AimLock();
                    break;
                case GameAimTypes.AIM_UNLOCK:
                    AimUnLock();
                    break;
                case GameAimTypes.AIM_MOVE:
                    AimMove(t);
                    break;
                case GameAimTypes.AIM_RESET:
                    // A reset is dropped while either press controller runs, so the touch is not
                    // lifted in the middle of one.
                    if (ControlMode.getControlMacro().GunPressControl.IsRunning || ControlMode.getControlMacro().GameGunPressController.IsRunning)
                    {
                        break;
                    }
                    AimReset(t);
                    break;
                case GameAimTypes.AIM_2EYE:
                    Aim2Eye(t);
                    break;
                case GameAimTypes.AIM_2EYE_BACK:
                    Aim2EyeBack(t);
                    break;
                case GameAimTypes.AIM_2FIRE:
                    Aim2Fire(t);
                    break;
                case GameAimTypes.AIM_2FIRE_BACK:
                    Aim2FireBack();
                    break;
                case GameAimTypes.AIM_RELAX:
                    Aim2Relax();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// The model's time-check flag doubles as the pause state; the touch is changed only while
        /// locked.
        /// </summary>
        protected void AimPause(GameAimModel t)
        {
            // IsPaused is set before the lock check, so pausing an unlocked sender still blocks
            // later lock, move and reset calls.
            IsPaused = t.IsAimResetCheckTime;
            if (!IsLocked)
                return;
            // Pausing lifts the touch but keeps IsLocked, so resuming can press again at once.
            if (IsPaused)
            {
                //--瞄准器777暂停时抵消echo按键松开
                ControlMode.GamePointReceiver.StartReceiver(_aimVirtualCode, PointStateTypes.Up);
            }
            else
            {
                //--瞄准器777松开时抵消echo按键重置
                if (IsRelaxed) IsRelaxed = false;
                if (IsEyeMode) IsEyeMode = false;
                if (IsFireMode) IsFireMode = false;
                _aimBackModeCache = _sendDataCache.AimBackModeDefault;

                // Resuming clears eye, fire and relax, restores the cached back mode and reset
                // mode, and presses again with fresh jitter at the default start point.
                _aimMobileStartPos.X = _sendDataCache.AimMobileStartPosDefault.X;
                _aimMobileStartPos.Y = _sendDataCache.AimMobileStartPosDefault.Y;
                _aimMobileMovePos.X = RandomTool.Instance.RandomInt(-_globalRandom, _globalRandom).Value + _aimMobileStartPos.X;
                _aimMobileMovePos.Y = RandomTool.Instance.RandomInt(-_globalRandom, _globalRandom).Value + _aimMobileStartPos.Y;
                ControlMode.GamePointReceiver.StartReceiver(_aimVirtualCode, _aimMobileMovePos.X, _aimMobileMovePos.Y, PointStateTypes.Down);

                _accumulatedX = 0;
                _accumulatedY = 0;
                _aimResetModeCache = _sendDataCache.AimResetModeDefault;
            }
        }

        /// <summary>
        /// 开关锁定
        /// </summary>
        protected void AimLockSwitch()
        {
            // Toggles only when keys are enabled and aiming is open; otherwise the call has no
            // effect.
            if (ControlMode.getKeyEnabled())
            {
                if (ControlMode.IsOpenAim())
                {
                    // The tip is hidden through Invoke, which blocks until the UI thread has run
                    // it, before the lock state changes.
                    DevMainWnd.Dispatcher.Invoke(() =>
                    {
                        if (DevMainWnd.DataContext != null)
                        {
                            var DevContext = DevMainWnd.DataContext as DevicesMainWindowViewModel;
                            DevContext?.HideLockKeyTip();
                        }
                    });
                    // The flag picks the direction, so repeated presses alternate between locking
                    // and unlocking.
                    if (IsLocked)
                    {
                        AimUnLock();
                    }
                    else
                    {
                        AimLock();
                    }
                }
            }
        }

        /// <summary>
        /// 锁定
        /// </summary>
        protected void AimLock()
        {
            // A paused sender never locks, and a second lock call while locked does nothing.
            if (IsPaused)
                return;

            if (!IsLocked)
            {
                // Releases the default virtual code and the Alt code first, so no key held from
                // before the lock stays pressed.
                ControlMode.GamePointReceiver.StartReceiver(GameHotkeyConstant.VIRTUAL_CODE_DEFAULT, PointStateTypes.Release);
                ControlMode.GamePointReceiver.StartReceiver(GameHotKeyConstant.KEYBOARD_ALT, PointStateTypes.Release);

                // Hides the on-screen controls, cursor and input method while the mouse drives the
                // touch.
                DevMainWnd.ControlMobileVisible(false);
                ControlMode.getMainFrame().HideMouseAndIME();
                //--瞄准器777游戏FOCUS会自动释放鼠标触控
                AimHostMoseLeftControl(true);

                // The cached default start is converted through switchMobilePointX and Y before
                // the first press.
                _aimMobileStartPos.X = ControlMode.switchMobilePointX(_sendDataCache.AimMobileStartPosDefault.X);
                _aimMobileStartPos.Y = ControlMode.switchMobilePointY(_sendDataCache.AimMobileStartPosDefault.Y);
                _aimMobileMovePos.X = RandomTool.Instance.RandomInt(-_globalRandom, _globalRandom).Value + _aimMobileStartPos.X;
                _aimMobileMovePos.Y = RandomTool.Instance.RandomInt(-_globalRandom, _globalRandom).Value + _aimMobileStartPos.Y;

                //--瞄准器777获取PC界面移动组，为软件界面的时候会有偏移，以屏幕左上角为基础
                Win32Api.RECT rect;
                Win32Api.GetWindowRect(DevMainWnd.getGameHotKeyShowWnd().Handle, out rect);
                // Maps the mobile start to screen pixels; for a mobile width of 1080 and a window
                // 540 wide at left 100, a mobile X of 540 gives 540 * 540 / 1080 + 100 = 370, with
                // multiplication before integer division.
                _aimPcStartPos.X = _aimMobileStartPos.X * (rect.right - rect.left) / ControlMode.MobileWidth + rect.left;
                _aimPcStartPos.Y = _aimMobileStartPos.Y * (rect.bottom - rect.top) / ControlMode.MobileHeight + rect.top;

                // Puts the host cursor on the spot matching the touch, so on-screen and touch
                // positions agree when the lock begins.
                GlobalMouseLlistener.SetMousePoint(_aimPcStartPos.X, _aimPcStartPos.Y);
                //--瞄准器777模拟器两点模式要加防卡机制
                AimAddPointStuck();
                // AimAddPointStuck toggles, so this call presses the extra point and the call in
                // AimUnLock releases it; unpaired calls would invert the two.
                ControlMode.GamePointReceiver.StartReceiver(_aimVirtualCode, _aimMobileMovePos.X, _aimMobileMovePos.Y, PointStateTypes.Down);

                // Starts a clean remainder for the new press, then builds the move rectangles that
                // AimMove needs.
                _accumulatedX = 0;
                _accumulatedY = 0;
                //--瞄准器777设置移动区域
                AimMoveMobileRectInit();
                //--瞄准器777开启监听松手操作
                AimAreaMouseLockLv2(true);
                // Relax listening starts only now; Aim2Eye and Aim2Fire stop it and their return
                // methods start it again.
                _mouseReceiver.AimRelaxListenStart();
                Win32Api.DisableInputMethod();
                // IsLocked is set last, after every step of the lock has run.
                IsLocked = true;
            }
        }

        /// <summary>
        /// 解锁
        /// </summary>
        protected void AimUnLock()
        {
            // A paused sender stays locked; Clear resets IsPaused first so that its own unlock is
            // not skipped.
            if (IsPaused)
                return;

            if (IsLocked)
            {
                // Releases every code the aim touch may be using, whichever of the two shot codes
                // a mode-2 reset has switched to.
                ControlMode.GamePointReceiver.StartReceiver(GameHotkeyConstant.VIRTUAL_CODE_FIRE, PointStateTypes.Release);
                ControlMode.GamePointReceiver.StartReceiver(GameHotkeyConstant.CUSTOM_MOUSE_CODE_LEFT.ToString() + GameHotkeyConstant.SEPARATOR, PointStateTypes.Release);
                ControlMode.GamePointReceiver.StartReceiver(GameHotkeyConstant.VIRTUAL_CODE_SHOT_ONE, PointStateTypes.Release);
                ControlMode.GamePointReceiver.StartReceiver(GameHotkeyConstant.VIRTUAL_CODE_SHOT_TWO, PointStateTypes.Release);

                //--瞄准器777模拟器两点模式要加防卡机制
                AimAddPointStuck();

                // Ends the level-2 clip; the level-1 clip stays if it is active.
                AimAreaMouseLockLv2(false);

                Win32Api.RECT rect;
                Win32Api.GetWindowRect(DevMainWnd.getGameHotKeyShowWnd().Handle, out rect);
                // The setting picks where the cursor goes back to: the centre of the hotkey
                // window, or the screen point stored at lock time.
                if (GlobalConfigHelper.Instance.SettingsModel.IsUnLockMouseOnCenterOfScreen)
                {
                    //--瞄准器777游戏FOCUS会自动释放鼠标触控
                    int cx = (rect.right - rect.left) / 2;
                    // Example: a window 800 by 600 at left 100 and top 50 puts the cursor at 500,
                    // 350.
                    int cy = (rect.bottom - rect.top) / 2;
                    GlobalMouseLlistener.SetMousePoint(rect.left + cx, rect.top + cy);
                    bool mobileMouse = DevMainWnd.DevViewModel.MobileSettingsExModel.MobileSettingsModel.IsOpenMobileMouse;
                    if (DevMainWnd.ConnectControlManager != null && TGWebUserHandler.Instance != null && TGWebUserHandler.Instance.isVipOne() && mobileMouse)
                    {
                        // Scales the window-relative centre to mobile pixels: a cx of 400 in an
                        // 800 window with mobile width 1080 gives 540.
                        int mcx = (int)(cx * 1.0 * ControlMode.MobileWidth * 1.0 / ((rect.right - rect.left) * 1.0) * 1.0);
                        int mcy = (int)(cy * 1.0 * ControlMode.MobileHeight * 1.0 / ((rect.bottom - rect.top) * 1.0) * 1.0);
                        DevMainWnd.ConnectControlManager.SetMouseLocation(false, false, mcx, mcy);
                    }
                }
                else
                {
                    //--瞄准器777游戏FOCUS会自动释放鼠标触控
                    GlobalMouseLlistener.SetMousePoint(_aimPcStartPos.X, _aimPcStartPos.Y);
                    bool mobileMouse = DevMainWnd.DevViewModel.MobileSettingsExModel.MobileSettingsModel.IsOpenMobileMouse;
                    if (DevMainWnd.ConnectControlManager != null && TGWebUserHandler.Instance != null && TGWebUserHandler.Instance.isVipOne() && mobileMouse)
                    {
                        // In this branch the mobile mouse goes to the converted default start, the
                        // same point the lock began from.
                        int mcx = ControlMode.switchMobilePointX(_sendDataCache.AimMobileStartPosDefault.X);
                        int mcy = ControlMode.switchMobilePointY(_sendDataCache.AimMobileStartPosDefault.Y);
                        DevMainWnd.ConnectControlManager.SetMouseLocation(false, false, mcx, mcy);
                    }
                }
                // Shows the on-screen controls and cursor again, then restores the host
                // left-button flag.
                DevMainWnd.ControlMobileVisible(true);
                DevMainWnd.ShowMouseAndIME();
                //--瞄准器777游戏FOCUS会自动释放鼠标触控
                AimHostMoseLeftControl(false);
                // Stops relax listening, then clears the lock and every mode flag, so the next
                // lock starts in plain mode.
                _mouseReceiver.AimRelaxListenStop();
                IsLocked = false;

                IsRelaxed = false;
                IsFireMode = false;
                IsEyeMode = false;
            }
        }
        /// <summary>
        /// 移动
        /// </summary>
        /// <param name="t"></param>
        protected void AimMove(GameAimModel t)
        {
            // A relaxed touch is pressed again at a new jittered start before the move is applied,
            // so moving after a relax resumes aiming.
            if (IsPaused)
                return;

            // Re-pressing here also clears the remainders, because the new touch has no link to
            // the old offsets.
            if (IsRelaxed)
            {
                _aimMobileMovePos.X = RandomTool.Instance.RandomInt(-_globalRandom, _globalRandom).Value + _aimMobileStartPos.X;
                _aimMobileMovePos.Y = RandomTool.Instance.RandomInt(-_globalRandom, _globalRandom).Value + _aimMobileStartPos.Y;
                ControlMode.GamePointReceiver.StartReceiver(_aimVirtualCode, _aimMobileMovePos.X, _aimMobileMovePos.Y, PointStateTypes.Down);
                _accumulatedX = 0;
                _accumulatedY = 0;
                IsRelaxed = false;
            }

            // Unlocked moves do nothing past the relax handling.
            if (IsLocked)
            {
                int chx = t.MoveX;
                int chy = t.MoveY;

                //角度微调
                if (ControlMode.getViewingAngle() != null && ControlMode.getViewingAngle().IsPressed)
                {
                    // While the viewing-angle key is held, its speed value replaces the chosen
                    // send type; with a speed of 3 the factor is 0.5.
                    float sensitivity = MOUSE_SPEED_REDUCED_VALUE / ControlMode.getViewingAngle().SpeedVal;

                    chx = AimCalMouseDefualtSpeed(chx, sensitivity, ref _accumulatedX);
                    chy = AimCalMouseDefualtSpeed(chy, sensitivity, ref _accumulatedY);
                }
                else
                {
                    // Otherwise the model's send type picks the scaling, falling back to the
                    // cached type when the model carries NONE.
                    AimCal(t.GameMouseTypes, ref chx, ref chy);
                }

                // Back mode keeps the touch inside the aim area, except during fire or eye mode or
                // while a press controller runs, when the padded full screen is the limit.
                if (_aimBackModeCache)
                {
                    // All four conditions must hold for the area check; any one of them switches
                    // to the full-screen check.
                    if (!IsFireMode && !IsEyeMode && !ControlMode.getControlMacro().GunPressControl.IsRunning && !ControlMode.getControlMacro().GameGunPressController.IsRunning)
                    {
                        AimMoveAreaScreen(t, chx, chy);
                    }
                    else
                    {
                        AimMoveFullScreen(t, chx, chy);
                    }

                }
                else
                {
                    // Reset mode 99 sends the move with no bounds check, so the touch can leave
                    // the screen rectangles without a reset.
                    if (99 == _aimResetModeCache)
                    {
                        AimMoveStartSend(chx, chy);
                    }
                    else
                    {
                        AimMoveFullScreen(t, chx, chy);
                    }
                }
            }
        }

        /// <summary>
        /// isCheck false is used by bounds-driven resets, which skip the lock and mode checks; the
        /// anchor picks the landing point in dynamic mode.
        /// </summary>
        protected void AimReset(GameAimModel t, bool isCheck = true, AnchorType anchor = AnchorType.NONE)
        {
            //主要是为了切换官方鼠标的时候需要
            if (IsPaused)
                return;
            // A checked reset does nothing when unlocked, relaxed, or in fire or eye mode.
            if (isCheck)
            {
                if (!IsLocked)
                    return;
                if (IsRelaxed)
                    return;
                if (IsFireMode)
                    return;
                if (IsEyeMode)
                    return;
            }
            //如果按下的是枪械配置的快捷键 则中断拉枪
            if (ControlMode.getControlMacro().GunPressControl.IsInterrupt)
            {
                // An interruptible gun press is stopped by clearing its pressed flag before the
                // touch is moved.
                ControlMode.getControlMacro().GunPressControl.IsPressed = false;
            }
            //--瞄准器777设置回抬冷却
            long current = Constants.getCurrentTimeMillis();
            // With the time check, a reset within _aimResetCount of the last one is dropped: a
            // reset 600 ms after the last returns here, one 1200 ms after goes on.
            if (t.IsAimResetCheckTime)
            {
                if (current - _aimResetTime < _aimResetCount)
                {
                    return;
                }
            }
            // The timestamp is updated for unchecked resets too, so they also start a new cooldown
            // window.
            _aimResetTime = current;
            // Only dynamic back-mode aiming outside fire and eye uses the anchors; every other
            // case presses near the current start.
            if (ControlMode.TargetDataModel.IsDynamicMode && _aimBackModeCache && !IsFireMode && !IsEyeMode)
            {
                switch (anchor)
                {
                    // Each direction lands on the opposite anchor: leaving upward presses near the
                    // bottom anchor, which leaves room to keep moving up.
                    case AnchorType.UP:
                        _aimMobileMovePos.X = RandomTool.Instance.RandomInt(-_globalRandom, _globalRandom).Value + _downAnchorPos.X;
                        _aimMobileMovePos.Y = RandomTool.Instance.RandomInt(-_globalRandom, _globalRandom).Value + _downAnchorPos.Y;
                        break;
                    case AnchorType.DOWN:
                        _aimMobileMovePos.X = RandomTool.Instance.RandomInt(-_globalRandom, _globalRandom).Value + _upAnchorPos.X;
                        _aimMobileMovePos.Y = RandomTool.Instance.RandomInt(-_globalRandom, _globalRandom).Value + _upAnchorPos.Y;
                        break;
                    case AnchorType.LEFT:
                        _aimMobileMovePos.X = RandomTool.Instance.RandomInt(-_globalRandom, _globalRandom).Value + _rightAnchorPos.X;
                        _aimMobileMovePos.Y = RandomTool.Instance.RandomInt(-_globalRandom, _globalRandom).Value + _rightAnchorPos.Y;
                        break;
                    case AnchorType.RIGHT:
                        _aimMobileMovePos.X = RandomTool.Instance.RandomInt(-_globalRandom, _globalRandom).Value + _leftAnchorPos.X;
                        _aimMobileMovePos.Y = RandomTool.Instance.RandomInt(-_globalRandom, _globalRandom).Value + _leftAnchorPos.Y;
                        break;
                    case AnchorType.NONE:
                    case AnchorType.MIDDLE:
                    default:
                        _aimMobileMovePos.X = RandomTool.Instance.RandomInt(-_globalRandom, _globalRandom).Value + _middleAnchorPos.X;
                        _aimMobileMovePos.Y = RandomTool.Instance.RandomInt(-_globalRandom, _globalRandom).Value + _middleAnchorPos.Y;
                        break;
                }
            }
            else
            {
                // Jitter is added again, so two resets in a row seldom press at the same pixel.
                _aimMobileMovePos.X = RandomTool.Instance.RandomInt(-_globalRandom, _globalRandom).Value + _aimMobileStartPos.X;
                _aimMobileMovePos.Y = RandomTool.Instance.RandomInt(-_globalRandom, _globalRandom).Value + _aimMobileStartPos.Y;
            }

            // Unknown modes, including 99, take the same lift-and-press path as mode 0.
            switch (_aimResetModeCache)
            {
                //--瞄准器777普通平抬
                case 0:
                default:
                    // Mode 0 lifts and then presses the same code, so the touch has no contact for
                    // an instant.
                    ControlMode.GamePointReceiver.StartReceiver(_aimVirtualCode, PointStateTypes.Up);
                    ControlMode.GamePointReceiver.StartReceiver(_aimVirtualCode, _aimMobileMovePos.X, _aimMobileMovePos.Y, PointStateTypes.Down);
                    break;
                //--瞄准器777绝地求生吃鸡用
                case 1:
                    // Mode 1 presses the other shot code at the new spot before lifting, then
                    // moves its own code there and releases the helper, so one point stays down at
                    // all times.
                    if (_aimVirtualCode.Equals(GameHotkeyConstant.VIRTUAL_CODE_SHOT_ONE))
                    {
                        ControlMode.GamePointReceiver.StartReceiver(GameHotkeyConstant.VIRTUAL_CODE_SHOT_TWO, _aimMobileMovePos.X, _aimMobileMovePos.Y, PointStateTypes.Down);
                        ControlMode.GamePointReceiver.StartReceiver(_aimVirtualCode, PointStateTypes.Up);
                        ControlMode.GamePointReceiver.StartReceiver(_aimVirtualCode, _aimMobileMovePos.X, _aimMobileMovePos.Y, PointStateTypes.Down);
                        ControlMode.GamePointReceiver.StartReceiver(GameHotkeyConstant.VIRTUAL_CODE_SHOT_TWO, PointStateTypes.Up);
                    }
                    else
                    {
                        ControlMode.GamePointReceiver.StartReceiver(GameHotkeyConstant.VIRTUAL_CODE_SHOT_ONE, _aimMobileMovePos.X, _aimMobileMovePos.Y, PointStateTypes.Down);
                        ControlMode.GamePointReceiver.StartReceiver(_aimVirtualCode, PointStateTypes.Up);
                        ControlMode.GamePointReceiver.StartReceiver(_aimVirtualCode, _aimMobileMovePos.X, _aimMobileMovePos.Y, PointStateTypes.Down);
                        ControlMode.GamePointReceiver.StartReceiver(GameHotkeyConstant.VIRTUAL_CODE_SHOT_ONE, PointStateTypes.Up);
                    }
                    break;
                //--瞄准器777cf、地铁逃生用
                case 2:
                    // Mode 2 hands the touch over to the other code for good: the new code is
                    // pressed, the old one is lifted, and _aimVirtualCode switches, so shot one
                    // and shot two alternate on each reset.
                    if (_aimVirtualCode.Equals(GameHotkeyConstant.VIRTUAL_CODE_SHOT_ONE))
                    {
                        ControlMode.GamePointReceiver.StartReceiver(GameHotkeyConstant.VIRTUAL_CODE_SHOT_TWO, _aimMobileMovePos.X, _aimMobileMovePos.Y, PointStateTypes.Down);
                        ControlMode.GamePointReceiver.StartReceiver(_aimVirtualCode, PointStateTypes.Up);
                        _aimVirtualCode = GameHotkeyConstant.VIRTUAL_CODE_SHOT_TWO;
                    }
                    else
                    {
                        ControlMode.GamePointReceiver.StartReceiver(GameHotkeyConstant.VIRTUAL_CODE_SHOT_ONE, _aimMobileMovePos.X, _aimMobileMovePos.Y, PointStateTypes.Down);
                        ControlMode.GamePointReceiver.StartReceiver(_aimVirtualCode, PointStateTypes.Up);
                        _aimVirtualCode = GameHotkeyConstant.VIRTUAL_CODE_SHOT_ONE;
                    }
                    break;
                //--瞄准器777香肠派对
                case 3:
                    ControlMode.GamePointReceiver.StartReceiver(_aimVirtualCode, PointStateTypes.Up);
                    // Mode 3 waits 40 ms between lift and press, blocking the calling thread for
                    // that time.
                    Thread.Sleep(40);
                    ControlMode.GamePointReceiver.StartReceiver(_aimVirtualCode, _aimMobileMovePos.X, _aimMobileMovePos.Y, PointStateTypes.Down);
                    break;
            }
            // Remainders are cleared after every path, so offsets already scaled for the old touch
            // do not shift the new one.
            _accumulatedX = 0;
            _accumulatedY = 0;
        }

        /// <summary>
        /// Moves the touch to the model's point and holds it there until Aim2EyeBack; relax
        /// listening stops first so the moment of no motion is not taken as a relax.
        /// </summary>
        protected void Aim2Eye(GameAimModel t)
        {
            if (!IsLocked)
                return;
            if (IsPaused)
                return;

            //--瞄准器777监听关闭
            _mouseReceiver.AimRelaxListenStop();

            // A second eye command while in eye mode does nothing.
            if (!IsEyeMode)
            {
                //--瞄准器777默认回抬
                if (t.GameMouseTypes != GameAimSendTypes.NONE)
                {
                    // An explicit send type picks the reset mode: modes 1 to 4 map to 0 to 3, and
                    // mode 5 maps to 99.
                    switch (t.GameMouseTypes)
                    {
                        case GameAimSendTypes.AIM_MODE_1:
                            _aimResetModeCache = 0;
                            break;
                        case GameAimSendTypes.AIM_MODE_2:
                            _aimResetModeCache = 1;
                            break;
                        case GameAimSendTypes.AIM_MODE_3:
                            _aimResetModeCache = 2;
                            break;
                        case GameAimSendTypes.AIM_MODE_4:
                            _aimResetModeCache = 3;
                            break;
                        case GameAimSendTypes.AIM_MODE_5:
                            _aimResetModeCache = 99;
                            break;
                        default:
                            break;
                    }
                    // The type is cleared on the model object itself, so any later reader of the
                    // same model sees NONE.
                    t.GameMouseTypes = GameAimSendTypes.NONE;
                }
                else
                {
                    //--瞄准器777绝地吃鸡&地铁逃生
                    if (_aimResetModeCache != 2 && (CheckPacgageName("com.tencent.tmgp.pubgm")
                        || CheckPacgageName("com.titan.cd.gb")
                        || CheckPacgageName("com.tencent.tmgp.projectg")))
                    {
                        _aimResetModeCache = 2;
                    }
                    //--瞄准器777cf
                    else if (_aimResetModeCache != 99 && (CheckPacgageName("com.tencent.tmgp.cf")
                         || CheckPacgageName("com.herogame.gplay.hopelessland")
                         || CheckPacgageName("com.sofunny.Sausage")))
                    {
                        _aimResetModeCache = 99;
                    }
                    //--瞄准器777国际服吃鸡模式1
                    else if (_aimResetModeCache != 3 && (CheckPacgageName("com.tencent.tmgp.pubgmhd")
                        || CheckPacgageName("com.tencent.tmgp.pubgmhdce")
                        || CheckPacgageName("com.tencent.ig")
                        || CheckPacgageName("com.tencent.igce")
                        || CheckPacgageName("com.pubg.krmobile")))
                    {
                        _aimResetModeCache = 3;
                    }
                }

                // Eye mode turns back mode off, so moves are checked against the full screen until
                // eye mode ends.
                _aimBackModeCache = false;
                // The model's point is used as given, with no switchMobilePoint conversion, unlike
                // in Aim2Fire.
                _aimMobileStartPos.X = t.MoveX;
                _aimMobileStartPos.Y = t.MoveY;
                _aimMobileMovePos.X = RandomTool.Instance.RandomInt(-_globalRandom, _globalRandom).Value + _aimMobileStartPos.X;
                _aimMobileMovePos.Y = RandomTool.Instance.RandomInt(-_globalRandom, _globalRandom).Value + _aimMobileStartPos.Y;
                ControlMode.GamePointReceiver.StartReceiver(_aimVirtualCode, PointStateTypes.Up);
                // A fixed 50 ms pause between lift and press blocks the calling thread.
                Thread.Sleep(50);
                ControlMode.GamePointReceiver.StartReceiver(_aimVirtualCode, _aimMobileMovePos.X, _aimMobileMovePos.Y, PointStateTypes.Down);

                _accumulatedX = 0;
                _accumulatedY = 0;

                IsEyeMode = true;
            }
        }

        /// <summary>
        /// Undoes Aim2Eye: relax listening restarts, and back mode, start point and reset mode come
        /// back from the cache.
        /// </summary>
        protected void Aim2EyeBack(GameAimModel t)
        {
            if (!IsLocked)
                return;
            if (IsPaused)
                return;

            //--瞄准器777监听开启
            _mouseReceiver.AimRelaxListenStart();

            // Does nothing when eye mode is not active, apart from restarting the listener.
            if (IsEyeMode)
            {
                _aimBackModeCache = _sendDataCache.AimBackModeDefault;

                _aimMobileStartPos.X = _sendDataCache.AimMobileStartPosDefault.X;
                _aimMobileStartPos.Y = _sendDataCache.AimMobileStartPosDefault.Y;
                _aimMobileMovePos.X = RandomTool.Instance.RandomInt(-_globalRandom, _globalRandom).Value + _aimMobileStartPos.X;
                _aimMobileMovePos.Y = RandomTool.Instance.RandomInt(-_globalRandom, _globalRandom).Value + _aimMobileStartPos.Y;
                ControlMode.GamePointReceiver.StartReceiver(_aimVirtualCode, PointStateTypes.Up);
                // The model's MoveX is used here as the pause in milliseconds between lift and
                // press; a MoveX of 30 waits 30 ms.
                Thread.Sleep(t.MoveX);
                ControlMode.GamePointReceiver.StartReceiver(_aimVirtualCode, _aimMobileMovePos.X, _aimMobileMovePos.Y, PointStateTypes.Down);

                _accumulatedX = 0;
                _accumulatedY = 0;
                // The reset mode goes back to the Init default, dropping any mode Aim2Eye picked.
                _aimResetModeCache = _sendDataCache.AimResetModeDefault;
                IsEyeMode = false;
            }
        }

        /// <summary>
        /// Moves the touch to the model's converted point for firing and keeps it there until
        /// Aim2FireBack.
        /// </summary>
        protected void Aim2Fire(GameAimModel t)
        {
            if (IsPaused)
                return;

            // A second fire command while firing does nothing, so the first fire point holds.
            if (!IsFireMode)
            {
                // Relax listening stops while firing, the same as in eye mode.
                _mouseReceiver.AimRelaxListenStop();

                // The point is converted like the lock start, unlike the raw point in Aim2Eye.
                _aimMobileStartPos.X = ControlMode.switchMobilePointX(t.MoveX);
                _aimMobileStartPos.Y = ControlMode.switchMobilePointY(t.MoveY);
                _aimMobileMovePos.X = RandomTool.Instance.RandomInt(-_globalRandom, _globalRandom).Value + _aimMobileStartPos.X;
                _aimMobileMovePos.Y = RandomTool.Instance.RandomInt(-_globalRandom, _globalRandom).Value + _aimMobileStartPos.Y;
                // Lift comes before press so the touch jumps to the new spot instead of dragging
                // there.
                ControlMode.GamePointReceiver.StartReceiver(_aimVirtualCode, PointStateTypes.Up);
                ControlMode.GamePointReceiver.StartReceiver(_aimVirtualCode, _aimMobileMovePos.X, _aimMobileMovePos.Y, PointStateTypes.Down);

                _accumulatedX = 0;
                _accumulatedY = 0;

                IsFireMode = true;
            }
        }

        /// <summary>
        /// Returns from fire mode to the cached default start with fresh jitter, and restarts relax
        /// listening.
        /// </summary>
        protected void Aim2FireBack()
        {
            if (IsPaused)
                return;

            if (IsFireMode)
            {
                _mouseReceiver.AimRelaxListenStart();

                // Unlike AimLock, the cached default is used without switchMobilePoint conversion.
                _aimMobileStartPos = _sendDataCache.AimMobileStartPosDefault;
                _aimMobileMovePos.X = RandomTool.Instance.RandomInt(-_globalRandom, _globalRandom).Value + _aimMobileStartPos.X;
                _aimMobileMovePos.Y = RandomTool.Instance.RandomInt(-_globalRandom, _globalRandom).Value + _aimMobileStartPos.Y;
                ControlMode.GamePointReceiver.StartReceiver(_aimVirtualCode, PointStateTypes.Up);
                ControlMode.GamePointReceiver.StartReceiver(_aimVirtualCode, _aimMobileMovePos.X, _aimMobileMovePos.Y, PointStateTypes.Down);

                _accumulatedX = 0;
                _accumulatedY = 0;

                IsFireMode = false;
            }
        }

        /// <summary>
        /// Lifts the touch when two relax checks in a row see the same sent position, meaning the
        /// touch has not moved between them.
        /// </summary>
        protected void Aim2Relax()
        {
            if (IsPaused)
                return;

            // Checks only after a previous sample exists, while locked, and outside eye, fire and
            // relax.
            if (_aimRelaxPos != Point.Empty && IsLocked && !IsEyeMode && !IsFireMode && !IsRelaxed)
            {
                int chx = _aimMobileMovePos.X;
                int chy = _aimMobileMovePos.Y;
                // Example: if the last check saw 500, 300 and the point is still 500, 300, the
                // touch lifts; after any move since then it stays down.
                if ((_aimRelaxPos.X == chx) && (_aimRelaxPos.Y == chy))
                {
                    ControlMode.GamePointReceiver.StartReceiver(_aimVirtualCode, PointStateTypes.Up);
                    IsRelaxed = true;
                }
            }
            // The sample is stored on every call, so the next call compares against this one.
            _aimRelaxPos.X = _aimMobileMovePos.X;
            _aimRelaxPos.Y = _aimMobileMovePos.Y;
        }

        /// <summary>
        /// Level 1 is a user-toggled clip of the cursor to the hotkey window; it is ignored while
        /// the aim is locked, because level 2 then owns the clip.
        /// </summary>
        protected void AimAreaMouseLockLv1(bool isLock, int margin = 5)
        {
            if (IsLocked)
                return;

            // The clip is set only when the window rectangle is read, but the level-1 flag and tip
            // follow the request either way.
            if (isLock)
            {
                Win32Api.RECT rect;
                var result = Win32Api.GetWindowRect(DevMainWnd.getGameHotKeyShowWnd().Handle, out rect);
                if (result)
                {
                    //--瞄准器777限制鼠标左上角获取
                    _mouseLockRange.X = rect.left + margin;
                    _mouseLockRange.Y = rect.top + margin;
                    //--瞄准器777限制鼠标右下角获取
                    _mouseLockRange.Width = rect.right - rect.left - margin * 2;
                    _mouseLockRange.Height = rect.bottom - rect.top - margin * 2;
                    // With the default margin of 5, a window from 100 to 900 clips the cursor to X
                    // from 105 to 895.
                    System.Windows.Forms.Cursor.Clip = _mouseLockRange;
                }
                // The tip shows only on a change from unlocked to locked, so repeated lock
                // commands do not repeat it.
                if (!IsAreaLockedLv1)
                    _mouseReceiver?.ShowGameMouseLockTip();
                IsAreaLockedLv1 = true;
            }
            else
            {
                // Unlocking always clears the clip, even while a level-2 lock is active.
                System.Windows.Forms.Cursor.Clip = Rectangle.Empty;
                if (IsAreaLockedLv1)
                    _mouseReceiver?.ShowGameMouseUnLockTip();
                IsAreaLockedLv1 = false;
            }
        }

        /// <summary>
        /// Level 2 goes with the aim lock: it clips the cursor, saves its position and hides the
        /// controls, with no check of the current state.
        /// </summary>
        protected void AimAreaMouseLockLv2(bool isLock, int margin = 5)
        {
            // The flag is set before the window lookup, so it stays true even when reading the
            // rectangle fails.
            IsAreaLockedLv2 = isLock;
            if (isLock)
            {
                Win32Api.RECT rect;
                var result = Win32Api.GetWindowRect(DevMainWnd.getGameHotKeyShowWnd().Handle, out rect);
                if (result)
                {
                    //--瞄准器777限制鼠标左上角获取
                    _mouseLockRange.X = rect.left + margin;
                    _mouseLockRange.Y = rect.top + margin;
                    //--瞄准器777限制鼠标右下角获取
                    _mouseLockRange.Width = rect.right - rect.left - margin * 2;
                    _mouseLockRange.Height = rect.bottom - rect.top - margin * 2;
                    System.Windows.Forms.Cursor.Clip = _mouseLockRange;
                }
                // The saved cursor position is restored when level 2 ends; this runs after AimLock
                // has already moved the cursor to the start point.
                GlobalMouseLlistener.GetMousePoint(out _mouseLockPoint);
                ControlMode.getMainFrame().HideMouseAndIME();
                ControlMode.getMainFrame().ControlMobileVisible(false);
            }
            else
            {
                // The clip is kept while level 1 is active, so ending the aim lock does not free
                // the cursor if the user locked it.
                if (!IsAreaLockedLv1)
                {
                    System.Windows.Forms.Cursor.Clip = Rectangle.Empty;
                }
                ControlMode.getMainFrame().ShowMouseAndIME();
                ControlMode.getMainFrame().ControlMobileVisible(true);
                // The saved point is cleared after use, so a second unlock does not move the
                // cursor again.
                if (_mouseLockPoint != Point.Empty)
                    GlobalMouseLlistener.SetMousePoint(_mouseLockPoint.X, _mouseLockPoint.Y);
                _mouseLockPoint = Point.Empty;
            }
        }

        /// <summary>
        /// Scales a raw offset for default mode; every path returns an integer offset, and only the
        /// smooth path keeps a fraction in accumulated.
        /// </summary>
        protected int AimCalMouseDefualtSpeed(int offset, float sensitivity, ref float accumulated)
        {
            //--闪电追踪时不进行速度计算
            if (GlobalConfigHelper.Instance.SettingsModel.SelectMouseSpeedMode == 4)
            {
                // Speed mode 4 skips all scaling and returns the raw offset.
                return offset;
            }
            // Smooth mode carries fractions forward: with a factor of 0.5, two moves of 3 return 1
            // (remainder 0.5) and then 2 (1.5 + 0.5), so no motion is lost.
            if (GlobalConfigHelper.Instance.SettingsModel.IsOpenSmoothMouse)
            {
                float adjustedOffset = offset * sensitivity;
                // A change of direction drops the remainder, so a fraction left from the old
                // direction does not slow the first step back.
                if ((offset < 0 && accumulated > 0) || (offset > 0 && accumulated < 0))
                {
                    accumulated = 0;
                }
                accumulated += adjustedOffset;
                // The cast truncates toward zero, so -1.5 gives -1 and leaves -0.5 in accumulated.
                int intAdjustedOffset = (int)accumulated;
                accumulated -= intAdjustedOffset;
                return intAdjustedOffset;
            }

            // Offsets of -1, 0 and 1 pass through unchanged, so the smallest moves are never
            // scaled away.
            if (Math.Abs(offset) > 1)
            {
                //--瞄准器777移动为0则移动1像素向上延伸
                var spen = (int)Math.Round((offset * sensitivity));
                // A larger offset that rounds to zero becomes one pixel in its direction: 2 with
                // factor 0.2 gives 0.4, rounded to 0, then 1. Math.Round rounds halves to even, so
                // 5 with factor 0.5 gives 2.
                if (Math.Abs(spen) < 1)
                {
                    if (offset < 0)
                    {
                        offset = -1;
                    }
                    else
                    {
                        offset = 1;
                    }
                }
                else
                {
                    offset = spen;
                }
            }
            return offset;
        }

        /// <summary>
        /// Scales a raw offset for simulator mode; speed mode 4 and smooth mode behave as in the
        /// default method.
        /// </summary>
        protected int AimCalMouseSimulatorSpeed(int offset, float sensitivity, ref float accumulated)
        {
            if (GlobalConfigHelper.Instance.SettingsModel.SelectMouseSpeedMode == 4)
            {
                return offset;
            }
            if (GlobalConfigHelper.Instance.SettingsModel.IsOpenSmoothMouse)
            {
                float adjustedOffset = offset * sensitivity;
                if ((offset < 0 && accumulated > 0) || (offset > 0 && accumulated < 0))
                {
                    accumulated = 0;
                }
                accumulated += adjustedOffset;
                int intAdjustedOffset = (int)accumulated;
                accumulated -= intAdjustedOffset;
                return intAdjustedOffset;
            }

            // A factor of 1 or more in magnitude leaves the offset unchanged.
            if (Math.Abs(sensitivity) < 1)
            {
                // Large jumps of more than 20 get double speed when the factor is below 0.2: 25
                // with 0.15 uses 0.3, and 7.5 rounds up to 8.
                if (Math.Abs(offset) > 20)
                {
                    //如果偏移值大于20，代表瞬移距离太多，让灵敏度增加
                    if (sensitivity < 0.2)
                    {
                        sensitivity = sensitivity * 2;
                    }
                }
                //--瞄准器777保留
                var sum = Math.Round(offset * sensitivity, 4);

                // Any nonzero result under one pixel becomes one pixel in its direction, so small
                // moves are never lost.
                if (0 < sum && sum < 1)
                {
                    offset = 1;
                }
                else if (0 > sum && sum > -1)
                {
                    offset = -1;
                }
                else
                {
                    // Positive results round up and negative ones round down, away from zero: 3
                    // with factor 0.9 gives 2.7, then 3, and -2.7 gives -3; a zero offset stays 0.
                    if (sum > 0)
                    {
                        offset = (int)Math.Ceiling(sum);
                    }
                    else
                    {
                        offset = (int)Math.Floor(sum);
                    }
                }
            }
            return offset;
        }

        /// <summary>
        /// Picks the scaling for a send type and updates chx and chy in place.
        /// </summary>
        protected void AimCal(GameAimSendTypes types, ref int chx, ref int chy)
        {
            switch (types)
            {
                // Default and simulator modes share the two accumulators, so switching modes keeps
                // any remainder already built up.
                case GameAimSendTypes.DEFAULT:
                    chx = AimCalMouseDefualtSpeed(chx, _defMouseSensitivityX, ref _accumulatedX);
                    chy = AimCalMouseDefualtSpeed(chy, _defMouseSensitivityY, ref _accumulatedY);
                    break;
                case GameAimSendTypes.SIMULATOR:
                    chx = AimCalMouseSimulatorSpeed(chx, _emuMouseSensitivityX, ref _accumulatedX);
                    chy = AimCalMouseSimulatorSpeed(chy, _emuMouseSensitivityY, ref _accumulatedY);
                    break;
                //--瞄准器777原创模式
                case GameAimSendTypes.ORIGINAL:
                    // Original mode sends the raw offsets with no scaling.
                    break;
                //--瞄准器777设置更改模式
                case GameAimSendTypes.NONE:
                default:
                    // NONE and other types fall back to the cached type; the inequality check
                    // stops the recursion when the cache holds the same type.
                    if (_gameAimSendTypesCache != GameAimSendTypes.NONE && _gameAimSendTypesCache != types)
                    {
                        AimCal(_gameAimSendTypesCache, ref chx, ref chy);
                    }
                    break;
            }
        }

        /// <summary>
        /// Toggles an extra touch on devices that accept only two points; it is called once at lock
        /// and once at unlock, so each press is followed by its release.
        /// </summary>
        protected void AimAddPointStuck()
        {
            if (ControlMode.IsOnlyTwoPointDevice())
            {
                if (!_isAimAddPointStuck)
                {
                    _isAimAddPointStuck = true;
                    // The extra point is pressed 2 pixels past the bottom-right corner of the
                    // mobile screen.
                    ControlMode.GamePointReceiver.StartReceiver(GameHotkeyConstant.VIRTUAL_CODE_STUCK_POINT, ControlMode.MobileWidth + 2, ControlMode.MobileHeight + 2, PointStateTypes.Down);
                }
                else
                {
                    _isAimAddPointStuck = false;
                    ControlMode.GamePointReceiver.StartReceiver(GameHotkeyConstant.VIRTUAL_CODE_STUCK_POINT, PointStateTypes.Release);
                }
            }
        }

        /// <summary>
        /// Changes the host left-button flag only when the macro enables host left-button control;
        /// without the membership check the flag is forced off.
        /// </summary>
        protected void AimHostMoseLeftControl(bool isEnable)
        {
            if (ControlMode.getControlMacro().HostMouseLeftControl)
            {
                if (TGWebUserHandler.Instance.isVipOne())
                {
                    DevMainWnd.WindowHostControl.GameMouseKeyManager.MouseLeftCtlFlag = isEnable;
                }
                else
                {
                    DevMainWnd.WindowHostControl.GameMouseKeyManager.MouseLeftCtlFlag = false;
                }
            }
        }

        /// <summary>
        /// Builds the move rectangles in mobile pixels; AimLock calls it after back mode and the
        /// start point are set.
        /// </summary>
        protected void AimMoveMobileRectInit()
        {
            int mobileWidth = ControlMode.MobileWidth;
            int mobileHeight = ControlMode.MobileHeight;
            // A zero width or height falls back to 1080 by 1920 when portrait and 1920 by 1080
            // otherwise.
            if (mobileWidth == 0 || mobileHeight == 0)
            {
                bool isPortrait = ControlMode.getMainFrame().IsPortrait;
                mobileWidth = isPortrait ? 1080 : 1920;
                mobileHeight = isPortrait ? 1920 : 1080;
            }

            //--半身托逻辑
            if (_aimBackModeCache)
            {
                // The area range is refreshed only in back mode, and an empty configured area
                // falls back to the padded screen.
                if (ControlMode.getAimAreaRangeRectangle() != Rectangle.Empty)
                {
                    _mouseAreaRange = ControlMode.getAimAreaRangeRectangle();
                }
                else
                {
                    _mouseAreaRange.X = GameHotkeyConstant.MOUSE_LIMIT_MOVE_PADDING;
                    _mouseAreaRange.Y = GameHotkeyConstant.MOUSE_LIMIT_MOVE_PADDING;
                    _mouseAreaRange.Width = mobileWidth - 2 * GameHotkeyConstant.MOUSE_LIMIT_MOVE_PADDING;
                    _mouseAreaRange.Height = mobileHeight - 2 * GameHotkeyConstant.MOUSE_LIMIT_MOVE_PADDING;
                }
            }

            //--瞄准器777全屏范围（保底范围）
            _mouseFullRange.X = GameHotkeyConstant.MOUSE_LIMIT_MOVE_PADDING;
            // The full range is rebuilt on every lock; with a padding of P, a 1080-wide screen
            // gives a range from P to 1080 - P.
            _mouseFullRange.Y = GameHotkeyConstant.MOUSE_LIMIT_MOVE_PADDING;
            _mouseFullRange.Width = mobileWidth - 2 * GameHotkeyConstant.MOUSE_LIMIT_MOVE_PADDING;
            _mouseFullRange.Height = mobileHeight - 2 * GameHotkeyConstant.MOUSE_LIMIT_MOVE_PADDING;
        }

        /// <summary>
        /// Tests the position before applying this move, so one move may carry the point past the
        /// edge, and the next move then triggers a reset.
        /// </summary>
        private void AimMoveFullScreen(GameAimModel t, int chx, int chy)
        {
            // A reset here ignores direction and lands at the middle anchor or the start point.
            if (!_mouseFullRange.Contains(_aimMobileMovePos))
            {
                AimReset(t, false, AnchorType.NONE);
            }
            else
            {
                AimMoveStartSend(chx, chy);
            }
        }
        /// <summary>
        /// The inner area check runs first and the full-screen check second, and a failure of
        /// either hands the move direction to ResetHandle.
        /// </summary>
        private void AimMoveAreaScreen(GameAimModel t, int chx, int chy)
        {
            // Dynamic back mode tests against the ellipse; otherwise the rectangular area range is
            // used.
            if (ControlMode.TargetDataModel.IsDynamicMode && _aimBackModeCache)
            {
                if (_ellipseF.IsOutside(_aimMobileMovePos.X, _aimMobileMovePos.Y))
                {
                    ResetHandle(t, chx, chy);
                }
                else if (!_mouseFullRange.Contains(_aimMobileMovePos))
                {
                    ResetHandle(t, chx, chy);
                }
                else
                {
                    AimMoveStartSend(chx, chy);
                }
            }
            else
            {
                // Positions on the right or bottom edge count as outside, because
                // Rectangle.Contains excludes those edges.
                if (!_mouseAreaRange.Contains(_aimMobileMovePos))
                {
                    ResetHandle(t, chx, chy);
                }
                else if (!_mouseFullRange.Contains(_aimMobileMovePos))
                {
                    ResetHandle(t, chx, chy);
                }
                else
                {
                    AimMoveStartSend(chx, chy);
                }
            }
        }
        /// <summary>
        /// Turns the move direction into an anchor for AimReset, which then presses at the opposite
        /// side.
        /// </summary>
        private void ResetHandle(GameAimModel t, int chx, int chy)
        {
            //chx = x,chy = y
            int absX = Math.Abs(chx);
            int absY = Math.Abs(chy);

            AnchorType anchorType = AnchorType.MIDDLE;
            // A zero move resets to the middle anchor.
            if (absX == 0 && absY == 0)
            {
                AimReset(t, false, anchorType);
            }
            else
            {
                // The larger axis wins: a move of -8, 3 gives LEFT, so the touch is pressed again
                // near the right anchor; a tie goes to the vertical axis.
                if (absX > absY)
                {
                    anchorType = chx > 0 ? AnchorType.RIGHT : AnchorType.LEFT;
                }
                else
                {
                    anchorType = chy > 0 ? AnchorType.DOWN : AnchorType.UP;
                }
                AimReset(t, false, anchorType);
            }
        }
        /// <summary>
        /// Tests a point against an axis-aligned ellipse with centre cx, cy and half-axes a and b;
        /// non-positive half-axes count as outside.
        /// </summary>
        private bool IsPointOutsideEllipse(double x, double y, double cx, double cy, double a, double b)
        {
            // Example: centre 0, 0 with a = 2 and b = 1; the point 2, 1 gives 4 * 1 + 1 * 4 = 8
            // against 4, so it is outside.
            if (a <= 0 || b <= 0) return true;

            // 移动坐标到中心
            double dx = x - cx;
            double dy = y - cy;

            // 计算平方（避免重复计算和浮点误差）
            double dx2 = dx * dx;
            double dy2 = dy * dy;
            double a2 = a * a;
            double b2 = b * b;

            // 比较 x²/a² + y²/b² 与 1
            // 使用交叉相乘避免除法：dx²*b² + dy²*a² > a²*b²
            return dx2 * b2 + dy2 * a2 > a2 * b2;
        }
        /// <summary>
        /// Adds the scaled offset to the current touch position and sends it as a Move for the held
        /// code.
        /// </summary>
        private void AimMoveStartSend(int chx, int chy)
        {
            // Offset changes the stored position itself, so later bounds checks see the point
            // after this move.
            _aimMobileMovePos.Offset(chx, chy);
            ControlMode.GamePointReceiver.StartReceiver(_aimVirtualCode, _aimMobileMovePos.X, _aimMobileMovePos.Y, PointStateTypes.Move);
        }

        /// <summary>
        /// Compares the current app's package name by exact, case-sensitive string equality.
        /// </summary>
        private bool CheckPacgageName(string packageName)
        {
            if (ControlMode.getCurrentAppObject().getPackName().Equals(packageName))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the sender to its unlocked idle state: it hides the tip, clears every flag,
        /// releases the lock, and resets the code and positions.
        /// </summary>
        public void Clear()
        {
            _mouseReceiver?.HideGameMouseLockTip();
            // The area flags and IsPaused are cleared before AimUnLock runs, so a paused lock is
            // still released; because IsAreaLockedLv1 is already false, the level-2 unlock also
            // clears the clip.
            IsAreaLockedLv1 = false;
            IsAreaLockedLv2 = false;
            IsRelaxed = false;
            IsEyeMode = false;
            IsFireMode = false;
            IsPaused = false;
            // AimUnLock does nothing when unlocked, so Clear is safe to call on an idle sender.
            AimUnLock();

            // The shot code goes back to shot one, undoing any switch made by mode-2 resets.
            _aimVirtualCode = GameHotkeyConstant.VIRTUAL_CODE_SHOT_ONE;
            _aimMobileMovePos = Point.Empty;
            _aimMobileStartPos = Point.Empty;
            _aimRelaxPos = Point.Empty;
            _accumulatedX = 0;
            _accumulatedY = 0;
        }

        /// <summary>
        /// Dispose only runs Clear, so the object can still be given Init again afterwards.
        /// </summary>
        public void Dispose()
        {
            Clear();
        }
    }
}
