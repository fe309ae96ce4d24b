/*
 * Turns WPF mouse events on the display into device input. Most buttons, and wheel steps bound to
 * a hotkey, become press or release events on the keyboard handler's hotkey receiver. The left
 * button becomes either the left-mouse hotkey code or a touch point, depending on the lock and
 * control flags. Touch coordinates are scaled from the show window's size to the device's mobile
 * resolution. State shared across calls includes the left-button flag, a temporary-press flag, and
 * per-direction wheel timestamps.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using EvlaZo.Common;
using EvlaZo.GameHotKey.Enum;
using EvlaZo.GameHotKey.Model;
using EvlaZo.GameHotKey.Receiver;

namespace EvlaZo.GameHotKey.Manager
{
    /// <summary>
    /// 鼠标键盘管理器
    /// </summary>
    public class GameMouseKeyManager
    {
        /// <summary>
        /// Wheel timestamps are kept separately for each direction and compared against
        /// _tiggerTime, which is 250 ms. A step at 1000 fires, one at 1200 is ignored, and one at
        /// 1250 fires.
        /// </summary>
        private long _wheelTopTime = 0;
        private long _wheelBottomTime = 0;
        /// <summary>
        /// 鼠标酷跑要求设置更大的时间检测间隔
        /// </summary>
        private long _tiggerTime = 250;

        /// <summary>
        /// 鼠标左键是否按下状态（不适用于控件按下）
        /// </summary>
        public bool IsMouseLeftDown { get; private set; } = false;

        /// <summary>
        /// 强制设定鼠标左键执行Down
        /// </summary>
        public bool MouseLeftCtlFlag { set; get; } = false;

        /// <summary>
        /// 是否临时按下
        /// </summary>
        private bool _tempPressFlag = false;

        /// <summary>
        /// Every handler method dereferences this. The first constructor leaves it null when it is
        /// given a null window.
        /// </summary>
        private DevicesMainWindow DevMainWnd { set; get; }

        /// <summary>
        /// 鼠标移动时候距离播放界面的坐标
        /// </summary>
        public Point PressPoint { set; get; } = new Point();

        public GameMouseKeyManager(ControlAndKeyShowWindow devMainCtlWnd)
        {
            DevMainWnd = devMainCtlWnd?.getMainForm();
        }

        //新增拖动按键盘功能
        public GameMouseKeyManager(DevicesMainWindow devicesMain)
        {
            DevMainWnd = devicesMain;
        }

        /// <summary>
        /// 鼠标按下和释放事件处理
        /// </summary>
        public void HandleMouseDownUp(MouseButtonEventArgs e, Point pos, GameMouseStates state)
        {
            // Records the raw, unscaled position on every press or release.
            this.PressPoint = pos;
            bool isMouseDown = state == GameMouseStates.DOWN;
            GameHotKeyReceiverTypes pressType = state == GameMouseStates.DOWN ? GameHotKeyReceiverTypes.Pressed : GameHotKeyReceiverTypes.Released;
            switch (e.ChangedButton)
            {
                case MouseButton.Left:
                    IsMouseLeftDown = isMouseDown;
                    // When forced by MouseLeftCtlFlag or while the aim mouse is locked, the left
                    // button acts as a hotkey. _tempPressFlag remembers whether that press is
                    // still down.
                    if (MouseLeftCtlFlag || DevMainWnd.getGameControlMode().GameAimReceiver.MouseSender.IsLocked)
                    {
                        _tempPressFlag = isMouseDown;
                        DevMainWnd.GameKeyBoardHandler.GameHotKeyReceiver.StartReceiver(pressType, GameHotkeyConstant.CUSTOM_MOUSE_CODE_LEFT);
                    }
                    else
                    {
                        //切换瞄准和压枪
                        var mouseIncremental = DevMainWnd.getGameControlMode().getMouseIncremental();
                        // While incremental aiming is pressed, a left click releases the
                        // left-mouse hotkey and stops the pressure-gun macro. The break then skips
                        // the temporary-press check below.
                        if (mouseIncremental != null && mouseIncremental.Pressed)
                        {
                            DevMainWnd.GameKeyBoardHandler.GameHotKeyReceiver.StartReceiver(GameHotKeyReceiverTypes.Released, GameHotkeyConstant.CUSTOM_MOUSE_CODE_LEFT);
                            DevMainWnd.getGameControlMode().getControlMacro().StopPressureGun();
                            break;
                        }
                        else
                        {
                            // In plain mode, the left button drives touch point
                            // VIRTUAL_CODE_DEFAULT at the scaled position. The release is sent
                            // without coordinates.
                            int X = SwitchToMobilePointX((int)pos.X);
                            int Y = SwitchToMobilePointY((int)pos.Y);
                            if (isMouseDown)
                            {
                                DevMainWnd.getGameControlMode().GamePointReceiver.StartReceiver(GameHotkeyConstant.VIRTUAL_CODE_DEFAULT, X, Y, PointStateTypes.Down);
                            }
                            else
                            {
                                DevMainWnd.getGameControlMode().GamePointReceiver.StartReceiver(GameHotkeyConstant.VIRTUAL_CODE_DEFAULT, PointStateTypes.Release);
                            }
                        }
                    }

                    // Trace: a press sent while locked sets _tempPressFlag. A release that arrives
                    // after the lock ends goes through the touch branch. This check then also
                    // sends the hotkey release and stops the macro.
                    if (_tempPressFlag && !IsMouseLeftDown)//针对瞄准触发测试而做，比较特殊.
                    {
                        DevMainWnd.GameKeyBoardHandler.GameHotKeyReceiver.StartReceiver(GameHotKeyReceiverTypes.Released, GameHotkeyConstant.CUSTOM_MOUSE_CODE_LEFT);
                        DevMainWnd.getGameControlMode().getControlMacro().StopPressureGun();
                    }
                    break;

                case MouseButton.Middle:
                    DevMainWnd.GameKeyBoardHandler.GameHotKeyReceiver.StartReceiver(pressType, GameHotkeyConstant.CUSTOM_MOUSE_CODE_MIDDLE);
                    break;

                case MouseButton.Right:
                    DevMainWnd.GameKeyBoardHandler.GameHotKeyReceiver.StartReceiver(pressType, GameHotkeyConstant.CUSTOM_MOUSE_CODE_RIGHT);
                    break;

                case MouseButton.XButton1: // 鼠标侧键4
                    DevMainWnd.GameKeyBoardHandler.GameHotKeyReceiver.StartReceiver(pressType, GameHotkeyConstant.CUSTOM_MOUSE_SIDE_CODE_4);
                    break;

                case MouseButton.XButton2: // 鼠标侧键5
                    DevMainWnd.GameKeyBoardHandler.GameHotKeyReceiver.StartReceiver(pressType, GameHotkeyConstant.CUSTOM_MOUSE_SIDE_CODE_5);
                    break;
            }
        }

        /// <summary>
        /// 鼠标移动发送指令
        /// </summary>
        public void HandleMouseMove(MouseEventArgs e, Point pos)
        {
            // Moves are forwarded as touch moves only while the left button is down, whichever
            // branch handled the press.
            if(IsMouseLeftDown)
            {
                int X = SwitchToMobilePointX((int)pos.X);
                int Y = SwitchToMobilePointY((int)pos.Y);
                DevMainWnd.getGameControlMode().GamePointReceiver.StartReceiver(GameHotkeyConstant.VIRTUAL_CODE_DEFAULT, X, Y, PointStateTypes.Move);
            }
        }

        /// <summary>
        /// 鼠标滚轮事件处理
        /// </summary>
        public void HandleMouseWheel(MouseWheelEventArgs e, UIElement ui)
        {
            // Nothing happens when no game control mode is available.
            if(DevMainWnd.getGameControlMode() != null)
            {
                var isHasEvent = false;
                var delta = e.Delta;
                if (delta > 0)
                {
                    //往下 
                    if(DevMainWnd.getGameControlMode().isOnGameMode(GameHotkeyConstant.CUSTOM_MOUSE_CODE_WHEEL_UP)  && DevMainWnd.getGameControlMode().getKeyEnabled())
                    {
                        long curTime = Constants.getCurrentTimeMillis();
                        // The throttle blocks only bound wheel steps. The timestamp is stored
                        // before the VIP check, so a step rejected for VIP status still starts a
                        // new 250 ms window.
                        if (curTime - _wheelTopTime < _tiggerTime) {
                            return;
                        }
                        _wheelTopTime = curTime;

                        if(!AppCenterConstant.checkIsVip(DevMainWnd))
                        {
                            return;
                        }

                        // A wheel step has no hold, so press and release are sent back to back.
                        DevMainWnd.GameKeyBoardHandler.GameHotKeyReceiver.StartReceiver(GameHotKeyReceiverTypes.Pressed, GameHotkeyConstant.CUSTOM_MOUSE_CODE_WHEEL_UP);
                        DevMainWnd.GameKeyBoardHandler.GameHotKeyReceiver.StartReceiver(GameHotKeyReceiverTypes.Released, GameHotkeyConstant.CUSTOM_MOUSE_CODE_WHEEL_UP);

                        isHasEvent = true;
                    }
                    else if(!DevMainWnd.getGameControlMode().GameAimReceiver.MouseSender.IsLocked)
                    {
                        // A positive delta with no active WHEEL_UP binding is passed to WheelDown,
                        // unless the aim mouse is locked.
                        DevMainWnd.getGameControlMode().WheelDown(e, ui);
                    }
                }
                
                if (delta < 0)
                {
                    //往上
                    if(DevMainWnd.getGameControlMode().isOnGameMode(GameHotkeyConstant.CUSTOM_MOUSE_CODE_WHEEL_DOWN)  && DevMainWnd.getGameControlMode().getKeyEnabled())
                    {
                        long curTime = Constants.getCurrentTimeMillis();
                        if (curTime - _wheelBottomTime < _tiggerTime) {
                            return;
                        }
                        _wheelBottomTime = curTime;

                        if(!AppCenterConstant.checkIsVip(DevMainWnd))
                        {
                            return;
                        }

                        DevMainWnd.GameKeyBoardHandler.GameHotKeyReceiver.StartReceiver(GameHotKeyReceiverTypes.Pressed, GameHotkeyConstant.CUSTOM_MOUSE_CODE_WHEEL_DOWN);
                        DevMainWnd.GameKeyBoardHandler.GameHotKeyReceiver.StartReceiver(GameHotKeyReceiverTypes.Released, GameHotkeyConstant.CUSTOM_MOUSE_CODE_WHEEL_DOWN);
                        isHasEvent = true;
                    }
                    else if(!DevMainWnd.getGameControlMode().GameAimReceiver.MouseSender.IsLocked)
                    {
                        // A negative delta with no active WHEEL_DOWN binding is passed to WheelUp,
                        // unless the aim mouse is locked.
                        DevMainWnd.getGameControlMode().WheelUp(e, ui);
                    }
                }

                if (isHasEvent) return;
            }
        }

        /// <summary>
        /// 虚拟点x直接缩放
        /// </summary>
        public int SwitchToMobilePointX(int X)
        {
            try
            {
                // Linear scaling: X=480 with MobileWidth=1080 and a show window 960 wide gives
                // 540. Any exception returns 0.
                return (int)(X * DevMainWnd.getGameControlMode().MobileWidth / DevMainWnd.getGameHotKeyShowWnd().Width);
            }
            catch(Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// 虚拟点y直接缩放
        /// </summary>
        public int SwitchToMobilePointY(int Y)
        {
            try
            {
                // Same scaling on the vertical axis. Y=270 with MobileHeight=1920 and a window 540
                // high gives 960.
                return (int)(Y * DevMainWnd.getGameControlMode().MobileHeight / DevMainWnd.getGameHotKeyShowWnd().Height);
            }
            catch (Exception)
            {
                return 0;
            }
        }

        protected void OnMouseEx()
        {
        }
    }

}
