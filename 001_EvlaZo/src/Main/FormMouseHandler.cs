/*
 * Turns local mouse input from the main window into either game hotkey actions or touch events
 * sent to a connected mobile device. The down and up handlers record the position and pass the
 * event to handleLocalMouseEvent. When key mapping is enabled, that method first offers left,
 * middle and right buttons to the aim, fire and hotkey logic, and side buttons to
 * handlerForSideKey. A touch is forwarded only for the left button, and only when no mapped action
 * claimed the event. Moves become drag touches only while a forwarded left press is still held,
 * and window coordinates are scaled to device pixels using the hotkey window size. A wheel notch
 * either presses a wheel hotkey and releases it 200 ms later on a one-shot timer, or falls back to
 * smart-wheel or plain wheel handling.
 */
using System;
using System.Timers;
using System.Windows;
using System.Windows.Input;

using Timer = System.Timers.Timer;
using ElapsedEventArgs = System.Timers.ElapsedEventArgs;
using MouseButtonEventArgs = System.Windows.Input.MouseButtonEventArgs;
using UIElement = System.Windows.UIElement;
using MessageBox = System.Windows.MessageBox;
using EvlaZo.Common;
using EvlaZo.Model;

namespace EvlaZo.Main
{
    public class FormMouseHandler
    {
        /// <summary>
        /// Window that supplies the connection, the game control mode, the hotkey window and the
        /// user handler through its getters. Nearly every method here reads through it, so it must
        /// be set by the constructor before any handler runs.
        /// </summary>
        DevicesMainWindow mainForm;

        /// <summary>
        /// Set by doMouseDownHandler and cleared by doMouseUpHandler for any button, not only the
        /// left one; only doMouseMoveHandler reads it.
        /// </summary>
        private bool down = false;
        /// <summary>
        /// True only after a left press has been sent to the device as a touch-down (eventType 2),
        /// and cleared when a release (eventType 1) is sent. Moves are forwarded only while it is
        /// set, so a left press that a hotkey consumed never turns into drag events.
        /// </summary>
        private bool leftButtonRealDown = false;
        /// <summary>
        /// Backing field for LeftMouseContrlFlag. handleLocalMouseEvent clears it itself when the
        /// user is found not to be VIP, so a value set from outside can be switched off again by
        /// the next left click.
        /// </summary>
        private bool _leftMouseContrlFlag = false;
        /// <summary>
        /// Cached result of isVipOne. It is refreshed only when a mapped left click arrives while
        /// LeftMouseContrlFlag is set; between refreshes doMouseMoveHandler uses the last cached
        /// value.
        /// </summary>
        private bool _isVipFlag = false;
        /// <summary>
        /// Static, so the last press position is shared by every instance. In this class it is
        /// written only by doMouseDownHandler.
        /// </summary>
        public static int _Mouse_X;
        public static int _Mouse_Y;
        /// <summary>
        /// Records whether the left hotkey is currently held on the hotkey handler. When the flag
        /// is switched off or VIP is lost, this lets exactly one release be sent and the pressure
        /// gun be stopped, instead of leaving the key stuck down.
        /// </summary>
        public bool isMouseLeftPressed = false;
        /// <summary>
        /// When true, and the user is VIP, a mapped left button drives the left hotkey instead of
        /// touch forwarding, and mouse moves are not forwarded either.
        /// </summary>
        public bool LeftMouseContrlFlag
        {
            get { return _leftMouseContrlFlag; }
            set { _leftMouseContrlFlag = value; }
        }
        /**
        * 构造方法
        * 传进来一个界面的句柄
        **/
        public FormMouseHandler(DevicesMainWindow mainForm)
        {
            // Only stores the window; no handler state is reset here, so all flags start false.
            this.mainForm = mainForm;
        }

        /// <summary>
        /// WinForms overload that looks at e.Button. It is true for left, middle and right and
        /// false for any side button, which is the split handleLocalMouseEvent uses between common
        /// keys and side keys.
        /// </summary>
        private bool checkCommonKey(System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Left || e.Button == System.Windows.Forms.MouseButtons.Middle || e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The position and the down flag are recorded before routing, so the move handler can see
        /// down as true as soon as this press has been handled. forceSigmaInput on the window is
        /// called after routing, whatever the routing decided.
        /// </summary>
        public void doMouseDownHandler(MouseButtonEventArgs e, int X, int Y)
        {
            _Mouse_X = X;
            _Mouse_Y = Y;
            down = true;
            handleLocalMouseEvent(e, true, X, Y);
            mainForm.forceSigmaInput();
        }
        /// <summary>
        /// down is cleared before routing, so any move arriving after this release is no longer
        /// forwarded as a drag.
        /// </summary>
        public void doMouseUpHandler(MouseButtonEventArgs e, int X, int Y)
        {
            down = false;
            handleLocalMouseEvent(e, false, X, Y);
        }
        /**
         * gameShowWnd鼠标移动函数
         * */
        public void doMouseMoveHandler(System.Windows.Input.MouseEventArgs e, int X, int Y)
        {
            // A move is forwarded as a drag only if all of these hold: a press was seen, that
            // press was forwarded as a real touch-down, the physical left button is still pressed,
            // and a connection object exists. If any one fails, the move is ignored.
            if (down && leftButtonRealDown && e.LeftButton == MouseButtonState.Pressed && this.mainForm.getConnectionLogic() != null)
            {
                // In VIP left-hotkey mode the left button is acting as a hotkey, so moving the
                // mouse must not also drag a touch on the device.
                if (this.mainForm.getGameControlMode().isOnGameMode(GameHotkeyConstant.CUSTOM_MOUSE_CODE_LEFT) && _isVipFlag && LeftMouseContrlFlag)
                {
                    return;
                }

                // Multiplication comes before the integer division, so precision is kept until the
                // last step. Example: X=400, DevWidth=1920, window width 960 gives 400*1920/960 =
                // 800. The window width is cast to int first, so a fractional width is truncated.
                // This version has no try/catch around it, unlike switchToMobilePointX.
                int deviceX = X * this.mainForm.getConnectionLogic().deviceInfo.DevWidth / (int)this.mainForm.getGameHotKeyShowWnd().Width;
                // Same scaling for the vertical axis. Example: Y=300, DevHeight=1080, window
                // height 540 gives 300*1080/540 = 600.
                int deviceY = Y * this.mainForm.getConnectionLogic().deviceInfo.DevHeight / (int)this.mainForm.getGameHotKeyShowWnd().Height;

                // eventType 0 is sent for moves. handleLocalMouseEvent sends 2 for a press and 1
                // for a release, so the device receives a 2, 0…0, 1 sequence for a drag.
                this.sendMouseEventToMobile(deviceX, deviceY, 0);
            }
        }
        /**
         * 鼠标左键事件开始
         * **/
        public void handleLocalMouseEvent(MouseButtonEventArgs e, bool isPressed, int X, int Y)
        {

            // When key mapping is disabled, this whole block is skipped and the event goes
            // straight to the left-button touch forwarding below.
            if (this.mainForm.getGameControlMode().getKeyEnabled())
            {
                // Set by any branch that consumes the event. It does not stop the checks that
                // follow inside this block; it only decides at the end whether touch forwarding is
                // skipped.
                bool end = false;

                // Uses ChangedButton, the button that triggered this event, rather than every
                // button currently held.
                if (this.checkCommonKey(e))
                {
                    // Aim handling takes place only while aim is open. The left, middle and right
                    // checks further down still run afterwards, even if something here set end.
                    if (this.mainForm.getGameControlMode().IsOpenAim())
                    {
                        // While aiming, the left button fires. The isOperFire guards pair each
                        // press with a release. Example: a press when not firing calls
                        // mousePressedEventForFire and sets end. A second press while already
                        // firing matches neither branch, so it falls through to the checks below.
                        if (e.ChangedButton == MouseButton.Left && this.mainForm.getGameControlMode().IsOperAim())
                        {
                            if (isPressed && !this.mainForm.getGameControlMode().isOperFire())
                            {
                                this.mainForm.getGameControlMode().mousePressedEventForFire();
                                end = true;
                            }
                            else if (!isPressed && this.mainForm.getGameControlMode().isOperFire())
                            {
                                // A release is consumed only if firing is active. A release
                                // arriving without an earlier fire press is left to the later
                                // checks and may reach touch forwarding.
                                this.mainForm.getGameControlMode().mouseReleasedEventForFire();
                                end = true;
                            }
                        }
                        // The middle button acts as an aim toggle. Only its release toggles aim,
                        // but both press and release set end. The middle-button hotkey check
                        // further down can still act on the same event.
                        if (e.ChangedButton == MouseButton.Middle && this.mainForm.getGameControlMode().isOnGameAimModeHotkey(GameHotkeyConstant.CUSTOM_MOUSE_CODE_MIDDLE))
                        {
                            if (!isPressed)
                            {
                                // Toggling on release means one full click toggles aim exactly
                                // once, not twice.
                                this.mainForm.getGameControlMode().mouseEventForAim();
                            }
                            end = true;
                        }
                        // Same toggle-on-release rule for the right button when it is the aim
                        // hotkey.
                        if (e.ChangedButton == MouseButton.Right && this.mainForm.getGameControlMode().isOnGameAimModeHotkey(GameHotkeyConstant.CUSTOM_MOUSE_CODE_RIGHT))
                        {
                            if (!isPressed)
                            {
                                this.mainForm.getGameControlMode().mouseEventForAim();
                            }
                            end = true;
                        }
                    }
                    // The left button is mapped to a hotkey in game mode. Whether it drives the
                    // hotkey depends on LeftMouseContrlFlag and on VIP status.
                    if (e.ChangedButton == MouseButton.Left && this.mainForm.getGameControlMode().isOnGameMode(GameHotkeyConstant.CUSTOM_MOUSE_CODE_LEFT))
                    {
                        if (LeftMouseContrlFlag)
                        {
                            // If the window or its user handler is missing, _isVipFlag keeps its
                            // previous value rather than being reset.
                            if (mainForm != null && mainForm.getWebUserHandler() != null)
                            {
                                _isVipFlag = mainForm.getWebUserHandler().isVipOne();
                            }
                            // A non-VIP user loses the left-hotkey mode on this click. The flag is
                            // cleared and any held left hotkey is released once. end stays false,
                            // so this click continues on to touch forwarding.
                            if (!_isVipFlag)
                            {
                                LeftMouseContrlFlag = false;
                                if (isMouseLeftPressed)
                                {
                                    mainForm.getGameControlMode().getGameHotKeyHandler().handlerMouseHotKey(false, GameHotkeyConstant.CUSTOM_MOUSE_CODE_LEFT);
                                    isMouseLeftPressed = false;
                                    // Stopping the pressure gun together with the release makes
                                    // sure nothing started by the held hotkey keeps running after
                                    // the key is let go.
                                    mainForm.getGameControlMode().getControlMacro().StopPressureGun();
                                }
                            }
                            else
                            {
                                // isMouseLeftPressed follows the press/release state, so a later
                                // flag change knows whether a release still has to be sent.
                                isMouseLeftPressed = isPressed;
                                this.mainForm.getGameControlMode().getGameHotKeyHandler().handlerMouseHotKey(isPressed, GameHotkeyConstant.CUSTOM_MOUSE_CODE_LEFT);
                                end = true;
                            }
                        }
                        else
                        {
                            // With the flag off, a hotkey left held from an earlier VIP session is
                            // released on the next left event. That event is not consumed, so it
                            // is still forwarded as a touch.
                            if (isMouseLeftPressed)
                            {
                                this.mainForm.getGameControlMode().getGameHotKeyHandler().handlerMouseHotKey(false, GameHotkeyConstant.CUSTOM_MOUSE_CODE_LEFT);
                                isMouseLeftPressed = false;
                                mainForm.getGameControlMode().getControlMacro().StopPressureGun();
                            }

                        }
                    }
                    // The middle button is handled whether or not aim is open. With aim open and
                    // the middle button set as the aim hotkey, both the aim toggle above and this
                    // hotkey call can act on the same event.
                    if (e.ChangedButton == MouseButton.Middle)
                    {
                        if (this.mainForm.getGameControlMode().isOnGameMode(GameHotkeyConstant.CUSTOM_MOUSE_CODE_MIDDLE))
                        {
                            this.mainForm.getGameControlMode().getGameHotKeyHandler().handlerMouseHotKey(isPressed, GameHotkeyConstant.CUSTOM_MOUSE_CODE_MIDDLE);
                            end = true;
                        }
                        // For middle and right, end only causes the early return below, because
                        // touch forwarding acts on the left button alone.
                        if (this.mainForm.getGameControlMode().IsOperAim())
                        {
                            end = true;
                        }
                    }
                    // Same rules as the middle button, plus the right-mouse-walk case below.
                    if (e.ChangedButton == MouseButton.Right)
                    {
                        if (this.mainForm.getGameControlMode().isOnGameMode(GameHotkeyConstant.CUSTOM_MOUSE_CODE_RIGHT))
                        {
                            this.mainForm.getGameControlMode().getGameHotKeyHandler().handlerMouseHotKey(isPressed, GameHotkeyConstant.CUSTOM_MOUSE_CODE_RIGHT);
                            end = true;
                        }
                        if (this.mainForm.getGameControlMode().IsOperAim())
                        {
                            end = true;
                        }
                        //如果配置了右键盘瞄准
                        if (mainForm.getGameControlMode().getRightMouseWalk().RightMouseKeyCodeList() != null
                            && mainForm.getGameControlMode().getRightMouseWalk().RightMouseKeyCodeList().Count > 0)
                        {
                            mainForm.getGameControlMode().getGameHotKeyHandler().handlerMouseHotKey(isPressed, GameHotkeyConstant.CUSTOM_MOUSE_CODE_RIGHT);
                        }
                    }
                }
                else
                {
                    // Side buttons do not touch end. After handlerForSideKey returns, the code
                    // below ignores them because it acts only on the left button.
                    this.handlerForSideKey(e, isPressed);
                }
                if (end)
                {
                    return;
                }
            }            
            // Touch forwarding for the left button. It is reached when key mapping is off, or when
            // no branch above consumed the event.
            if (e.ChangedButton == MouseButton.Left)
            {
                // While mouse-incremental is pressed, no new touch-down is sent. The next left
                // event of either kind only ends a touch that is already down. Example: touch
                // down, then incremental turns on, and the next press or release sends one
                // eventType 1 and clears leftButtonRealDown.
                if (mainForm.getGameControlMode().getMouseIncremental() != null && mainForm.getGameControlMode().getMouseIncremental().Pressed)
                {
                    if (leftButtonRealDown)
                    {
                        leftButtonRealDown = false;
                        // Clearing the flag first means a second event in this state sends
                        // nothing.
                        this.sendMouseEventToMobile(switchToMobilePointX(X), switchToMobilePointY(Y), 1);
                    }
                }
                else
                {
                    if (isPressed)
                    {
                        // Setting the flag here is what allows doMouseMoveHandler to forward drags
                        // afterwards.
                        leftButtonRealDown = true;
                        this.sendMouseEventToMobile(switchToMobilePointX(X), switchToMobilePointY(Y), 2);
                    }
                    else
                    {
                        // Sent on every release even if no touch-down went out, because this
                        // branch does not check leftButtonRealDown.
                        leftButtonRealDown = false;
                        this.sendMouseEventToMobile(switchToMobilePointX(X), switchToMobilePointY(Y), 1);
                    }
                }
            }
        }

        /// <summary>
        /// Width is a double, so this division is done in floating point and then truncated.
        /// Example: X=400, DevWidth=1080, width 960.0 gives 450.0 and then 450. Any exception, such
        /// as a missing connection object, yields 0 instead of propagating.
        /// </summary>
        private int switchToMobilePointX(int X)
        {
            try
            {
                return (int)(X * this.mainForm.getConnectionLogic().deviceInfo.DevWidth / this.mainForm.getGameHotKeyShowWnd().Width);
            }
            catch (Exception)
            {
                return 0;
            }
        }
        /// <summary>
        /// Vertical counterpart. Example: Y=270, DevHeight=2340, height 540.0 gives 1170.
        /// </summary>
        private int switchToMobilePointY(int Y)
        {
            try
            {
                return (int)(Y * this.mainForm.getConnectionLogic().deviceInfo.DevHeight / this.mainForm.getGameHotKeyShowWnd().Height);
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// WPF overload that uses ChangedButton. It is true for left, middle and right, so every
        /// XButton and extended button goes to handlerForSideKey instead.
        /// </summary>
        private bool checkCommonKey(MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left || e.ChangedButton == MouseButton.Middle || e.ChangedButton == MouseButton.Right)
            {
                return true;
            }
            return false;
        }


        /**
         * 发送鼠标事件指令给手机端
         * @param x 鼠标点击点的X坐标
         * */
        public void sendMouseEventToMobile(int x, int y, int eventType)
        {
            // With no connection object, or a disconnected one, the event is dropped silently and
            // nothing is queued.
            if (this.mainForm.getConnectionLogic() != null && this.mainForm.getConnectionLogic().IsConnected())
            {
                // With key mapping on, the game control mode sends the touch itself. Otherwise the
                // coordinates are passed through doHandlerNegativeCoordinates against the screen
                // resolution and sent directly on the connection.
                if (mainForm.getGameControlMode().getKeyEnabled())
                {
                    mainForm.getGameControlMode().sendMouseLeftClick(x, y, eventType);
                }
                else
                {
                    x = Constants.doHandlerNegativeCoordinates(x, mainForm.getGameControlMode().getScreenResolutionW());
                    y = Constants.doHandlerNegativeCoordinates(y, mainForm.getGameControlMode().getScreenResolutionH());
                    this.mainForm.getConnectionLogic().SendMouseEvents(x, y, eventType);
                    // In developer mode, the same "x y eventType" string is stored in
                    // DebugStaticList and logged, using the coordinates after negative-coordinate
                    // handling.
                    if (mainForm.DeveloperModeFlag)
                    {
                        string sendDeveloperMsg = x + " " + y + " " + eventType;
                        DebugStaticList.SinglePoint = sendDeveloperMsg;
                        Log.SystemWarning("sendSingleTouchEvent######Game send points ----> [" + sendDeveloperMsg + "]");
                    }
                }
            }
        }

        /// <summary>
        /// Same table for each side button. If that button is the aim hotkey, a press toggles aim.
        /// Otherwise, if it is mapped in game mode, both its press and its release go to the hotkey
        /// handler. A non-VIP user gets neither action. Every matched action returns, so at most
        /// one action happens per event. Releasing an aim-hotkey button reaches the hotkey branch
        /// only if the button is also mapped in game mode.
        /// </summary>
        private void handlerForSideKey(MouseButtonEventArgs e, bool isPressed)
        {
            // A matched button whose conditions both fail falls through to the next checks. Those
            // compare other values, so nothing else happens.
            if (e.ChangedButton == MouseButton.XButton1)
            {
                if (mainForm.getGameControlMode().isOnGameAimModeHotkey(GameHotkeyConstant.CUSTOM_MOUSE_SIDE_CODE_4) && isPressed)
                {
                    if (!AppCenterConstant.checkIsVip(mainForm))
                    {
                        return;
                    }
                    this.mainForm.getGameControlMode().mouseEventForAim();
                    return;
                }
                else if (mainForm.getGameControlMode().isOnGameMode(GameHotkeyConstant.CUSTOM_MOUSE_SIDE_CODE_4))
                {
                    if (!AppCenterConstant.checkIsVip(mainForm))
                    {
                        return;
                    }
                    this.mainForm.getGameControlMode().getGameHotKeyHandler().handlerMouseHotKey(isPressed, GameHotkeyConstant.CUSTOM_MOUSE_SIDE_CODE_4);
                    return;
                }
            }
            if (e.ChangedButton == MouseButton.XButton2)
            {
                if (mainForm.getGameControlMode().isOnGameAimModeHotkey(GameHotkeyConstant.CUSTOM_MOUSE_SIDE_CODE_5) && isPressed)
                {
                    if (!AppCenterConstant.checkIsVip(mainForm))
                    {
                        return;
                    }
                    this.mainForm.getGameControlMode().mouseEventForAim();
                    return;
                }
                else if (mainForm.getGameControlMode().isOnGameMode(GameHotkeyConstant.CUSTOM_MOUSE_SIDE_CODE_5))
                {
                    if (!AppCenterConstant.checkIsVip(mainForm))
                    {
                        return;
                    }
                    this.mainForm.getGameControlMode().getGameHotKeyHandler().handlerMouseHotKey(isPressed, GameHotkeyConstant.CUSTOM_MOUSE_SIDE_CODE_5);
                    return;
                }
            }
            //侧键6
            if ((int)e.ChangedButton == GameHotkeyConstant.XButton3)
            {
                if (mainForm.getGameControlMode().isOnGameAimModeHotkey(GameHotkeyConstant.CUSTOM_MOUSE_SIDE_CODE_6) && isPressed)
                {
                    if (!AppCenterConstant.checkIsVip(mainForm))
                    {
                        return;
                    }
                    this.mainForm.getGameControlMode().mouseEventForAim();
                    return;
                }
                else if (mainForm.getGameControlMode().isOnGameMode(GameHotkeyConstant.CUSTOM_MOUSE_SIDE_CODE_6))
                {
                    if (!AppCenterConstant.checkIsVip(mainForm))
                    {
                        return;
                    }
                    this.mainForm.getGameControlMode().getGameHotKeyHandler().handlerMouseHotKey(isPressed, GameHotkeyConstant.CUSTOM_MOUSE_SIDE_CODE_6);
                    return;
                }
            }
            //侧键7
            if ((int)e.ChangedButton == GameHotkeyConstant.XButton4)
            {
                if (mainForm.getGameControlMode().isOnGameAimModeHotkey(GameHotkeyConstant.CUSTOM_MOUSE_SIDE_CODE_7) && isPressed)
                {
                    if (!AppCenterConstant.checkIsVip(mainForm))
                    {
                        return;
                    }
                    this.mainForm.getGameControlMode().mouseEventForAim();
                    return;
                }
                else if (mainForm.getGameControlMode().isOnGameMode(GameHotkeyConstant.CUSTOM_MOUSE_SIDE_CODE_7))
                {
                    if (!AppCenterConstant.checkIsVip(mainForm))
                    {
                        return;
                    }
                    this.mainForm.getGameControlMode().getGameHotKeyHandler().handlerMouseHotKey(isPressed, GameHotkeyConstant.CUSTOM_MOUSE_SIDE_CODE_7);
                    return;
                }
            }
            //侧键8
            if ((int)e.ChangedButton == GameHotkeyConstant.XButton5)
            {
                if (mainForm.getGameControlMode().isOnGameAimModeHotkey(GameHotkeyConstant.CUSTOM_MOUSE_SIDE_CODE_8) && isPressed)
                {
                    if (!AppCenterConstant.checkIsVip(mainForm))
                    {
                        return;
                    }
                    this.mainForm.getGameControlMode().mouseEventForAim();
                    return;
                }
                else if (mainForm.getGameControlMode().isOnGameMode(GameHotkeyConstant.CUSTOM_MOUSE_SIDE_CODE_8))
                {
                    if (!AppCenterConstant.checkIsVip(mainForm))
                    {
                        return;
                    }
                    this.mainForm.getGameControlMode().getGameHotKeyHandler().handlerMouseHotKey(isPressed, GameHotkeyConstant.CUSTOM_MOUSE_SIDE_CODE_8);
                    return;
                }
            }
            //侧键9
            if ((int)e.ChangedButton == GameHotkeyConstant.XButton6)
            {
                if (mainForm.getGameControlMode().isOnGameAimModeHotkey(GameHotkeyConstant.CUSTOM_MOUSE_SIDE_CODE_9) && isPressed)
                {
                    if (!AppCenterConstant.checkIsVip(mainForm))
                    {
                        return;
                    }
                    this.mainForm.getGameControlMode().mouseEventForAim();
                    return;
                }
                else if (mainForm.getGameControlMode().isOnGameMode(GameHotkeyConstant.CUSTOM_MOUSE_SIDE_CODE_9))
                {
                    if (!AppCenterConstant.checkIsVip(mainForm))
                    {
                        return;
                    }
                    this.mainForm.getGameControlMode().getGameHotKeyHandler().handlerMouseHotKey(isPressed, GameHotkeyConstant.CUSTOM_MOUSE_SIDE_CODE_9);
                    return;
                }
            }
            //侧键10
            if ((int)e.ChangedButton == GameHotkeyConstant.XButton7)
            {
                if (mainForm.getGameControlMode().isOnGameAimModeHotkey(GameHotkeyConstant.CUSTOM_MOUSE_SIDE_CODE_10) && isPressed)
                {
                    if (!AppCenterConstant.checkIsVip(mainForm))
                    {
                        return;
                    }
                    this.mainForm.getGameControlMode().mouseEventForAim();
                    return;
                }
                else if (mainForm.getGameControlMode().isOnGameMode(GameHotkeyConstant.CUSTOM_MOUSE_SIDE_CODE_10))
                {
                    if (!AppCenterConstant.checkIsVip(mainForm))
                    {
                        return;
                    }
                    this.mainForm.getGameControlMode().getGameHotKeyHandler().handlerMouseHotKey(isPressed, GameHotkeyConstant.CUSTOM_MOUSE_SIDE_CODE_10);
                    return;
                }
            }
            //侧键11
            if ((int)e.ChangedButton == GameHotkeyConstant.XButton8)
            {
                if (mainForm.getGameControlMode().isOnGameAimModeHotkey(GameHotkeyConstant.CUSTOM_MOUSE_SIDE_CODE_11) && isPressed)
                {
                    if (!AppCenterConstant.checkIsVip(mainForm))
                    {
                        return;
                    }
                    this.mainForm.getGameControlMode().mouseEventForAim();
                    return;
                }
                else if (mainForm.getGameControlMode().isOnGameMode(GameHotkeyConstant.CUSTOM_MOUSE_SIDE_CODE_11))
                {
                    if (!AppCenterConstant.checkIsVip(mainForm))
                    {
                        return;
                    }
                    this.mainForm.getGameControlMode().getGameHotKeyHandler().handlerMouseHotKey(isPressed, GameHotkeyConstant.CUSTOM_MOUSE_SIDE_CODE_11);
                    return;
                }
            }
            //侧键12
            if ((int)e.ChangedButton == GameHotkeyConstant.XButton9)
            {
                if (mainForm.getGameControlMode().isOnGameAimModeHotkey(GameHotkeyConstant.CUSTOM_MOUSE_SIDE_CODE_12) && isPressed)
                {
                    if (!AppCenterConstant.checkIsVip(mainForm))
                    {
                        return;
                    }
                    this.mainForm.getGameControlMode().mouseEventForAim();
                    return;
                }
                else if (mainForm.getGameControlMode().isOnGameMode(GameHotkeyConstant.CUSTOM_MOUSE_SIDE_CODE_12))
                {
                    if (!AppCenterConstant.checkIsVip(mainForm))
                    {
                        return;
                    }
                    this.mainForm.getGameControlMode().getGameHotKeyHandler().handlerMouseHotKey(isPressed, GameHotkeyConstant.CUSTOM_MOUSE_SIDE_CODE_12);
                    return;
                }
            }
            //侧键13
            if ((int)e.ChangedButton == GameHotkeyConstant.XButton10)
            {
                if (mainForm.getGameControlMode().isOnGameAimModeHotkey(GameHotkeyConstant.CUSTOM_MOUSE_SIDE_CODE_13) && isPressed)
                {
                    if (!AppCenterConstant.checkIsVip(mainForm))
                    {
                        return;
                    }
                    this.mainForm.getGameControlMode().mouseEventForAim();
                    return;
                }
                else if (mainForm.getGameControlMode().isOnGameMode(GameHotkeyConstant.CUSTOM_MOUSE_SIDE_CODE_13))
                {
                    if (!AppCenterConstant.checkIsVip(mainForm))
                    {
                        return;
                    }
                    this.mainForm.getGameControlMode().getGameHotKeyHandler().handlerMouseHotKey(isPressed, GameHotkeyConstant.CUSTOM_MOUSE_SIDE_CODE_13);
                    return;
                }
            }
            //侧键14
            if ((int)e.ChangedButton == GameHotkeyConstant.XButton11)
            {
                if (mainForm.getGameControlMode().isOnGameAimModeHotkey(GameHotkeyConstant.CUSTOM_MOUSE_SIDE_CODE_14) && isPressed)
                {
                    if (!AppCenterConstant.checkIsVip(mainForm))
                    {
                        return;
                    }
                    this.mainForm.getGameControlMode().mouseEventForAim();
                    return;
                }
                else if (mainForm.getGameControlMode().isOnGameMode(GameHotkeyConstant.CUSTOM_MOUSE_SIDE_CODE_14))
                {
                    if (!AppCenterConstant.checkIsVip(mainForm))
                    {
                        return;
                    }
                    this.mainForm.getGameControlMode().getGameHotKeyHandler().handlerMouseHotKey(isPressed, GameHotkeyConstant.CUSTOM_MOUSE_SIDE_CODE_14);
                    return;
                }
            }
            //侧键15
            if ((int)e.ChangedButton == GameHotkeyConstant.XButton12)
            {
                if (mainForm.getGameControlMode().isOnGameAimModeHotkey(GameHotkeyConstant.CUSTOM_MOUSE_SIDE_CODE_15) && isPressed)
                {
                    if (!AppCenterConstant.checkIsVip(mainForm))
                    {
                        return;
                    }
                    this.mainForm.getGameControlMode().mouseEventForAim();
                    return;
                }
                else if (mainForm.getGameControlMode().isOnGameMode(GameHotkeyConstant.CUSTOM_MOUSE_SIDE_CODE_15))
                {
                    if (!AppCenterConstant.checkIsVip(mainForm))
                    {
                        return;
                    }
                    this.mainForm.getGameControlMode().getGameHotKeyHandler().handlerMouseHotKey(isPressed, GameHotkeyConstant.CUSTOM_MOUSE_SIDE_CODE_15);
                    return;
                }
            }
        }
        /// <summary>
        /// WinForms counterpart keyed on e.Button. The extended buttons compare the numeric value
        /// of the MouseButtons flag with the same GameHotkeyConstant numbers used by the WPF
        /// overload.
        /// </summary>
        private void handlerForSideKey(System.Windows.Forms.MouseEventArgs e, bool isPressed)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.XButton1)
            {
                if (mainForm.getGameControlMode().isOnGameAimModeHotkey(GameHotkeyConstant.CUSTOM_MOUSE_SIDE_CODE_4) && isPressed)
                {
                    if (!AppCenterConstant.checkIsVip(mainForm))
                    {
                        return;
                    }
                    this.mainForm.getGameControlMode().mouseEventForAim();
                    return;
                }
                else if (mainForm.getGameControlMode().isOnGameMode(GameHotkeyConstant.CUSTOM_MOUSE_SIDE_CODE_4))
                {
                    if (!AppCenterConstant.checkIsVip(mainForm))
                    {
                        return;
                    }
                    this.mainForm.getGameControlMode().getGameHotKeyHandler().handlerMouseHotKey(isPressed, GameHotkeyConstant.CUSTOM_MOUSE_SIDE_CODE_4);
                    return;
                }
            }
            // Same structure for the second standard side button: aim toggle on press, otherwise
            // press and release go to the hotkey, both behind the VIP check.
            if (e.Button == System.Windows.Forms.MouseButtons.XButton2)
            {
                if (mainForm.getGameControlMode().isOnGameAimModeHotkey(GameHotkeyConstant.CUSTOM_MOUSE_SIDE_CODE_5) && isPressed)
                {
                    if (!AppCenterConstant.checkIsVip(mainForm))
                    {
                        return;
                    }
                    this.mainForm.getGameControlMode().mouseEventForAim();
                    return;
                }
                else if (mainForm.getGameControlMode().isOnGameMode(GameHotkeyConstant.CUSTOM_MOUSE_SIDE_CODE_5))
                {
                    if (!AppCenterConstant.checkIsVip(mainForm))
                    {
                        return;
                    }
                    this.mainForm.getGameControlMode().getGameHotKeyHandler().handlerMouseHotKey(isPressed, GameHotkeyConstant.CUSTOM_MOUSE_SIDE_CODE_5);
                    return;
                }
            }
            //侧键6
            if ((int)e.Button == GameHotkeyConstant.XButton3)
            {
                if (mainForm.getGameControlMode().isOnGameAimModeHotkey(GameHotkeyConstant.CUSTOM_MOUSE_SIDE_CODE_6) && isPressed)
                {
                    if (!AppCenterConstant.checkIsVip(mainForm))
                    {
                        return;
                    }
                    this.mainForm.getGameControlMode().mouseEventForAim();
                    return;
                }
                else if (mainForm.getGameControlMode().isOnGameMode(GameHotkeyConstant.CUSTOM_MOUSE_SIDE_CODE_6))
                {
                    if (!AppCenterConstant.checkIsVip(mainForm))
                    {
                        return;
                    }
                    this.mainForm.getGameControlMode().getGameHotKeyHandler().handlerMouseHotKey(isPressed, GameHotkeyConstant.CUSTOM_MOUSE_SIDE_CODE_6);
                    return;
                }
            }
            //侧键7
            if ((int)e.Button == GameHotkeyConstant.XButton4)
            {
                if (mainForm.getGameControlMode().isOnGameAimModeHotkey(GameHotkeyConstant.CUSTOM_MOUSE_SIDE_CODE_7) && isPressed)
                {
                    if (!AppCenterConstant.checkIsVip(mainForm))
                    {
                        return;
                    }
                    this.mainForm.getGameControlMode().mouseEventForAim();
                    return;
                }
                else if (mainForm.getGameControlMode().isOnGameMode(GameHotkeyConstant.CUSTOM_MOUSE_SIDE_CODE_7))
                {
                    if (!AppCenterConstant.checkIsVip(mainForm))
                    {
                        return;
                    }
                    this.mainForm.getGameControlMode().getGameHotKeyHandler().handlerMouseHotKey(isPressed, GameHotkeyConstant.CUSTOM_MOUSE_SIDE_CODE_7);
                    return;
                }
            }
            //侧键8
            if ((int)e.Button == GameHotkeyConstant.XButton5)
            {
                if (mainForm.getGameControlMode().isOnGameAimModeHotkey(GameHotkeyConstant.CUSTOM_MOUSE_SIDE_CODE_8) && isPressed)
                {
                    if (!AppCenterConstant.checkIsVip(mainForm))
                    {
                        return;
                    }
                    this.mainForm.getGameControlMode().mouseEventForAim();
                    return;
                }
                else if (mainForm.getGameControlMode().isOnGameMode(GameHotkeyConstant.CUSTOM_MOUSE_SIDE_CODE_8))
                {
                    if (!AppCenterConstant.checkIsVip(mainForm))
                    {
                        return;
                    }
                    this.mainForm.getGameControlMode().getGameHotKeyHandler().handlerMouseHotKey(isPressed, GameHotkeyConstant.CUSTOM_MOUSE_SIDE_CODE_8);
                    return;
                }
            }
            //侧键9
            if ((int)e.Button == GameHotkeyConstant.XButton6)
            {
                if (mainForm.getGameControlMode().isOnGameAimModeHotkey(GameHotkeyConstant.CUSTOM_MOUSE_SIDE_CODE_9) && isPressed)
                {
                    if (!AppCenterConstant.checkIsVip(mainForm))
                    {
                        return;
                    }
                    this.mainForm.getGameControlMode().mouseEventForAim();
                    return;
                }
                else if (mainForm.getGameControlMode().isOnGameMode(GameHotkeyConstant.CUSTOM_MOUSE_SIDE_CODE_9))
                {
                    if (!AppCenterConstant.checkIsVip(mainForm))
                    {
                        return;
                    }
                    this.mainForm.getGameControlMode().getGameHotKeyHandler().handlerMouseHotKey(isPressed, GameHotkeyConstant.CUSTOM_MOUSE_SIDE_CODE_9);
                    return;
                }
            }
            //侧键10
            if ((int)e.Button == GameHotkeyConstant.XButton7)
            {
                if (mainForm.getGameControlMode().isOnGameAimModeHotkey(GameHotkeyConstant.CUSTOM_MOUSE_SIDE_CODE_10) && isPressed)
                {
                    if (!AppCenterConstant.checkIsVip(mainForm))
                    {
                        return;
                    }
                    this.mainForm.getGameControlMode().mouseEventForAim();
                    return;
                }
                else if (mainForm.getGameControlMode().isOnGameMode(GameHotkeyConstant.CUSTOM_MOUSE_SIDE_CODE_10))
                {
                    if (!AppCenterConstant.checkIsVip(mainForm))
                    {
                        return;
                    }
                    this.mainForm.getGameControlMode().getGameHotKeyHandler().handlerMouseHotKey(isPressed, GameHotkeyConstant.CUSTOM_MOUSE_SIDE_CODE_10);
                    return;
                }
            }
            //侧键11
            if ((int)e.Button == GameHotkeyConstant.XButton8)
            {
                if (mainForm.getGameControlMode().isOnGameAimModeHotkey(GameHotkeyConstant.CUSTOM_MOUSE_SIDE_CODE_11) && isPressed)
                {
                    if (!AppCenterConstant.checkIsVip(mainForm))
                    {
                        return;
                    }
                    this.mainForm.getGameControlMode().mouseEventForAim();
                    return;
                }
                else if (mainForm.getGameControlMode().isOnGameMode(GameHotkeyConstant.CUSTOM_MOUSE_SIDE_CODE_11))
                {
                    if (!AppCenterConstant.checkIsVip(mainForm))
                    {
                        return;
                    }
                    this.mainForm.getGameControlMode().getGameHotKeyHandler().handlerMouseHotKey(isPressed, GameHotkeyConstant.CUSTOM_MOUSE_SIDE_CODE_11);
                    return;
                }
            }
            //侧键12
            if ((int)e.Button == GameHotkeyConstant.XButton9)
            {
                if (mainForm.getGameControlMode().isOnGameAimModeHotkey(GameHotkeyConstant.CUSTOM_MOUSE_SIDE_CODE_12) && isPressed)
                {
                    if (!AppCenterConstant.checkIsVip(mainForm))
                    {
                        return;
                    }
                    this.mainForm.getGameControlMode().mouseEventForAim();
                    return;
                }
                else if (mainForm.getGameControlMode().isOnGameMode(GameHotkeyConstant.CUSTOM_MOUSE_SIDE_CODE_12))
                {
                    if (!AppCenterConstant.checkIsVip(mainForm))
                    {
                        return;
                    }
                    this.mainForm.getGameControlMode().getGameHotKeyHandler().handlerMouseHotKey(isPressed, GameHotkeyConstant.CUSTOM_MOUSE_SIDE_CODE_12);
                    return;
                }
            }
            //侧键13
            if ((int)e.Button == GameHotkeyConstant.XButton10)
            {
                if (mainForm.getGameControlMode().isOnGameAimModeHotkey(GameHotkeyConstant.CUSTOM_MOUSE_SIDE_CODE_13) && isPressed)
                {
                    if (!AppCenterConstant.checkIsVip(mainForm))
                    {
                        return;
                    }
                    this.mainForm.getGameControlMode().mouseEventForAim();
                    return;
                }
                else if (mainForm.getGameControlMode().isOnGameMode(GameHotkeyConstant.CUSTOM_MOUSE_SIDE_CODE_13))
                {
                    if (!AppCenterConstant.checkIsVip(mainForm))
                    {
                        return;
                    }
                    this.mainForm.getGameControlMode().getGameHotKeyHandler().handlerMouseHotKey(isPressed, GameHotkeyConstant.CUSTOM_MOUSE_SIDE_CODE_13);
                    return;
                }
            }
            //侧键14
            if ((int)e.Button == GameHotkeyConstant.XButton11)
            {
                if (mainForm.getGameControlMode().isOnGameAimModeHotkey(GameHotkeyConstant.CUSTOM_MOUSE_SIDE_CODE_14) && isPressed)
                {
                    if (!AppCenterConstant.checkIsVip(mainForm))
                    {
                        return;
                    }
                    this.mainForm.getGameControlMode().mouseEventForAim();
                    return;
                }
                else if (mainForm.getGameControlMode().isOnGameMode(GameHotkeyConstant.CUSTOM_MOUSE_SIDE_CODE_14))
                {
                    if (!AppCenterConstant.checkIsVip(mainForm))
                    {
                        return;
                    }
                    this.mainForm.getGameControlMode().getGameHotKeyHandler().handlerMouseHotKey(isPressed, GameHotkeyConstant.CUSTOM_MOUSE_SIDE_CODE_14);
                    return;
                }
            }
            //侧键15
            if ((int)e.Button == GameHotkeyConstant.XButton12)
            {
                if (mainForm.getGameControlMode().isOnGameAimModeHotkey(GameHotkeyConstant.CUSTOM_MOUSE_SIDE_CODE_15) && isPressed)
                {
                    if (!AppCenterConstant.checkIsVip(mainForm))
                    {
                        return;
                    }
                    this.mainForm.getGameControlMode().mouseEventForAim();
                    return;
                }
                else if (mainForm.getGameControlMode().isOnGameMode(GameHotkeyConstant.CUSTOM_MOUSE_SIDE_CODE_15))
                {
                    if (!AppCenterConstant.checkIsVip(mainForm))
                    {
                        return;
                    }
                    this.mainForm.getGameControlMode().getGameHotKeyHandler().handlerMouseHotKey(isPressed, GameHotkeyConstant.CUSTOM_MOUSE_SIDE_CODE_15);
                    return;
                }
            }
        }
        /**
        * 处理鼠标滚轮事件处理
        * @param e 当前鼠标的事件对象
        * */
        public void handleMouseEventWheel(System.Windows.Input.MouseWheelEventArgs e, UIElement relativeTo)
        {
            // Delta above zero is an upward notch, below zero a downward one, and exactly zero
            // does nothing. Each direction tries three options in order: a mapped wheel hotkey,
            // then the smart wheel, then plain wheel handling when aim is not open. Each option is
            // tried only if the one before it did not apply.
            if (this.mainForm.getGameControlMode() != null)
            {
                bool end = false;
                int temp = e.Delta;
                if (temp > 0)
                {
                    //上滑滚轮
                    if (this.mainForm.getGameControlMode().isOnGameMode(GameHotkeyConstant.CUSTOM_MOUSE_CODE_WHEEL_UP) && this.mainForm.getGameControlMode().getKeyEnabled())
                    {
                        // A non-VIP user with a mapped wheel hotkey gets nothing at all; the
                        // method returns without trying the other two options.
                        if (!AppCenterConstant.checkIsVip(mainForm))
                        {
                            return;
                        }
                        this.mainForm.getGameControlMode().getGameHotKeyHandler().handlerMouseWheel(true, GameHotkeyConstant.CUSTOM_MOUSE_CODE_WHEEL_UP);
                        // The press is sent now and the release is scheduled on a timer, because a
                        // wheel notch has no matching release event of its own.
                        WheelReleaseTimerUp(GameHotkeyConstant.CUSTOM_MOUSE_CODE_WHEEL_UP);
                        end = true;
                    }
                    else if (!this.mainForm.getGameControlMode().isOnGameMode(GameHotkeyConstant.CUSTOM_MOUSE_CODE_WHEEL_DOWN) && this.mainForm.getGameControlMode().IsOpenSmartFunc() && this.mainForm.getGameControlMode().getKeyEnabled())
                    {
                        if (!AppCenterConstant.checkIsVip(mainForm))
                        {
                            return;
                        }
                        this.mainForm.getGameControlMode().GSGameControlSmartWheel.doWheelDown();
                    }
                    else if (!this.mainForm.getGameControlMode().IsOpenAim())
                    {
                        this.mainForm.getGameControlMode().WheelDown(e, relativeTo);
                    }
                }
                if (temp < 0)
                {
                    //下滑滚轮
                    if (this.mainForm.getGameControlMode().isOnGameMode(GameHotkeyConstant.CUSTOM_MOUSE_CODE_WHEEL_DOWN) && this.mainForm.getGameControlMode().getKeyEnabled())
                    {
                        if (!AppCenterConstant.checkIsVip(mainForm))
                        {
                            return;
                        }
                        this.mainForm.getGameControlMode().getGameHotKeyHandler().handlerMouseWheel(true, GameHotkeyConstant.CUSTOM_MOUSE_CODE_WHEEL_DOWN);
                        WheelReleaseTimerDown(GameHotkeyConstant.CUSTOM_MOUSE_CODE_WHEEL_DOWN);
                        end = true;
                    }
                    else if (!this.mainForm.getGameControlMode().isOnGameMode(GameHotkeyConstant.CUSTOM_MOUSE_CODE_WHEEL_UP) && this.mainForm.getGameControlMode().IsOpenSmartFunc() && this.mainForm.getGameControlMode().getKeyEnabled())
                    {
                        if (!AppCenterConstant.checkIsVip(mainForm))
                        {
                            return;
                        }
                        this.mainForm.getGameControlMode().GSGameControlSmartWheel.doWheelUp();
                    }
                    else if (!this.mainForm.getGameControlMode().IsOpenAim())
                    {
                        this.mainForm.getGameControlMode().WheelUp(e, relativeTo);
                    }
                }
            }
        }

        /// <summary>
        /// Each upward notch replaces any pending timer, so the release follows 200 ms after the
        /// latest notch. Every notch still sends its own press. Example: notches at 0 and 150 ms
        /// send two presses and one release at about 350 ms.
        /// </summary>
        private void WheelReleaseTimerUp(int key)
        {
            if (wheelReleaseTimerUp != null)
            {
                wheelReleaseTimerUp.Stop();
                wheelReleaseTimerUp = null;
            }
            // AutoReset false makes the timer fire once. Setting Enabled to true already starts
            // it, so the later Start call changes nothing. The key is captured by the lambda, so
            // the release targets the code that was pressed.
            this.wheelReleaseTimerUp = new Timer(200);
            this.wheelReleaseTimerUp.AutoReset = false;
            this.wheelReleaseTimerUp.Enabled = true;
            this.wheelReleaseTimerUp.Elapsed += (s, ev) => this.doReleaseWheelKeyRun(key);
            this.wheelReleaseTimerUp.Start();
        }

        /// <summary>
        /// Same one-shot replacement logic as the upward timer, on a separate field, so up and down
        /// releases do not cancel each other.
        /// </summary>
        private void WheelReleaseTimerDown(int key)
        {
            if (wheelReleaseTimerDown != null)
            {
                wheelReleaseTimerDown.Stop();
                wheelReleaseTimerDown = null;
            }
            this.wheelReleaseTimerDown = new Timer(200);
            this.wheelReleaseTimerDown.AutoReset = false;
            this.wheelReleaseTimerDown.Enabled = true;
            this.wheelReleaseTimerDown.Elapsed += (s, ev) => this.doReleaseWheelKeyRun(key);
            this.wheelReleaseTimerDown.Start();
        }
        /// <summary>
        /// Each field holds only the most recent pending release for its direction and is replaced
        /// on every hotkey notch.
        /// </summary>
        private Timer wheelReleaseTimerUp;
        private Timer wheelReleaseTimerDown;
        /// <summary>
        /// Sends the release half of the wheel hotkey pressed in handleMouseEventWheel; each timer
        /// releases the key it was started for.
        /// </summary>
        private void doReleaseWheelKeyRun(int key)
        {
            // Called from the timer's Elapsed event, so it runs on a thread-pool thread rather
            // than the UI thread.
            this.mainForm.getGameControlMode().getGameHotKeyHandler().handlerMouseWheel(false, key);
        }
    }
}
