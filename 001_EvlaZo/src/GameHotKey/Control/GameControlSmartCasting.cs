/*
 * Turns key presses and mouse positions into simulated touch sequences on skill wheels.
 * parseSmartCasting reads a config string into SmartCastingElement entries keyed by key code.
 * pressSmartCasting copies an entry's settings into fields, sends a touch at the key's point and
 * slides toward a point mapped from the mouse. moveSmartCasting keeps that point up to date while
 * the key is held, and releaseSmartCasting or release end the touch and clear the slot. Each touch
 * event replaces this instance's slot in the shared send-points dictionary. Press, move and
 * release serialize on _lock, and cancel handling shares m_objLock.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using EvlaZo.Common;
using EvlaZo.GameHotKey.Macro;
using EvlaZo.GameHotKey.Model;
using EvlaZo.GameHotKey.SmartCastings;
using EvlaZo.GameHotKey.Smartkeys;

namespace EvlaZo.GameHotKey.Control
{
    /// <summary>
    /// Mapping from mouse to touch works around two centers: the mouse offset from
    /// mobileResolutionCenterPoint is scaled by radiusPix and then applied to keyCodeCenterPoint,
    /// the skill's own point on the device screen.
    /// </summary>
    public class GameControlSmartCasting
    {
        // Construction function.
        public GameControlSmartCasting(GameControlMode controlMode)
        {
            // _lock serializes pressSmartCasting, releaseSmartCasting and moveSmartCasting.
            // m_objLock is taken by the cancel-key methods and, nested inside _lock, by
            // releaseSmartCasting, so a cancel and a key-up cannot interleave their bag edits.
            m_objLock = new object();
            _lock = new object();
            this.controlMode = controlMode;
        }

        /// <summary>
        /// Re-reads the resolution and direction-wheel geometry and rebuilds the mapping center. If
        /// a cast is still held it sends a touch-up at the last position and drops the slot, so a
        /// config reload never leaves a finger down. Example: 1920x1080 with a vertical offset of 0
        /// gives center (960,540) and lengthRatio 540/960 = 0.5625.
        /// </summary>
        public void resetStatus()
        {
            // Reset resolution.
            ResolutionW = ControlMode.getScreenResolutionW();
            ResolutionH = ControlMode.getScreenResolutionH();

            // When controlMode or its direction assembly is null, _directionRadius and
            // _diectionCenterPoint keep their previous values.
            if (controlMode != null && (controlMode.GetSetDirectionRockModeDataAssembly != null))
            {
                _directionRadius = controlMode.GetSetDirectionRockModeDataAssembly.GetSetDirectionRadius;
                _diectionCenterPoint = controlMode.GetSetDirectionRockModeDataAssembly.GetSetCenterPoint;
            }

            int centerX = this.ResolutionW / 2;
            // The configured vertical offset moves the mouse reference point off the true screen
            // middle, which shifts every later angle and distance.
            int centerY = this.ResolutionH / 2 + ControlMode.MobaControlCenterVerticalPointOffset;
            mobileResolutionCenterPoint = new Point(centerX, centerY);
            // This is only a starting value, because inOvalRad overwrites lengthRatio on every
            // call.
            lengthRatio = (float)(this.ResolutionH / 2.0 / (this.ResolutionW / 2.0));
            // Check when the button is pressed ?
            if (this.isPress)
            {
                // Send mouse event to mobile.
                sendMouseEventToMobile(new XYPoint(1,
                    this._castingLatestPos.X, this._castingLatestPos.Y, 0));
                // Clear send points.
                Constants.RemoveKeyFromConcurrentDictionary(ControlMode.getSendPoints(), ControlMode.getExistingKeyNumber(GameHotkeyConstant.VIRTUAL_CODE_SMART_CASTING));
                // The send point is removed first and the key-number mapping second, so the sender
                // finds no stale entry for the released touch.
                ControlMode.removeKeyNumMapsByCode(GameHotkeyConstant.VIRTUAL_CODE_SMART_CASTING);
                this.isPress = false;
                // The cancel state is cleared too, so a cancel engaged before the reset does not
                // carry over to the next press.
                m_canKeyPressed = false;
            }
        }

        /// <summary>
        /// Replaces the reference point that all mouse offsets are measured from. resetStatus
        /// recomputes it from the resolution and overwrites this value.
        /// </summary>
        public void DynamicallyRefreshPos(Point pos)
        {
            mobileResolutionCenterPoint = pos;
        }

        // Key Press Event (Smart Casting).
        public bool pressSmartCasting(string keyCode)
        {
            // Everything below runs under _lock, including the Thread.Sleep calls. A concurrent
            // move or release therefore waits until the whole slide has been sent.
            lock (_lock)
            {
                // A mouse position still at Point.Empty, which is (0,0), counts as unknown. A
                // press is then refused, as it is when keys are disabled.
                if (Point.Empty == MouseMovePoint || !ControlMode.getKeyEnabled())
                {
                    return false;
                }

                // Check whether keycode contains in the keyCodeAndPointList, the keycode not in the keycode pressed list.
                if (getKeyCodeAndPointList().ContainsKey(keyCode) &&
                    !Constants.ContainKeyInTag(ControlMode.getOperInput(), keyCode))
                {
                    // Non-VIP users get false here before any state changes, so the key falls
                    // through to whatever the caller does next.
                    if (!controlMode.getMainFrame().getWebUserHandler().isVipOne())
                    {
                        return false;
                    }

                    // Click Press Mode Process
                    if (!Constants.ContainKeyInTag(ControlMode.getOperInput(), _clickPressKeyCode) &&
                        _clickPressKeyCode.Equals(keyCode) &&
                        _clickPressFlag)
                    {
                        // A click-press cast is latched and its key is not currently held, so this
                        // second press of the same key ends the cast rather than starting a new
                        // one. Adding the key to the held set lets its key-up pass the checks in
                        // releaseSmartCasting.
                        release();
                        _clickPressFlag = false;
                        ControlMode.setOperInput(keyCode);
                        return true;
                    }

                    // The previous smart-cast key is still down. Its cast is released and the
                    // method waits 50 ms so the device sees a separate touch-up before the new
                    // touch-down.
                    if (Constants.ContainKeyInTag(ControlMode.getOperInput(), _tempKeyCode))
                    {
                        // release and sleep 50ms.
                        release();
                        _clickPressFlag = false;
                        Thread.Sleep(50);
                    }
                    else if (_clickPressFlag)
                    {
                        // A latched click-press cast from another key is ended before the new one
                        // starts.
                        release();
                        _clickPressFlag = false;
                    }

                    // Reallocate a keyNumber,make sure it can send the latest point.
                    _keyCodeNum = controlMode.getNewKeyNumber(GameHotkeyConstant.VIRTUAL_CODE_SMART_CASTING);
                    // The fresh key number fetched just above is the slot key that
                    // sendMouseEventToMobile writes to, so the new touch never overwrites the slot
                    // of a touch being released.
                    ControlMode.setOperInput(keyCode);
                    // _tempKeyCode lets the next press detect that this key is still held.
                    _tempKeyCode = keyCode;
                    SmartCastingElement keyCodePoint = getKeyCodeAndPointList()[keyCode];
                    if (keyCodePoint != null)
                    {
                        // The element's settings are copied into fields so moveSmartCasting,
                        // release and the geometry helpers can read them without another lookup.
                        isPress = true;
                        radiusPix = keyCodePoint.RangeRadiusPix;
                        _castStopMoveFlag = keyCodePoint.CastStopRightMouseClickMoveFlag;
                        _mouseCorrectionVal = keyCodePoint.MouseCorrectionVal;
                        _controlMinRangeVal = keyCodePoint.ControlMinRangeVal;
                        _pointAttackCalibrationFlag = keyCodePoint.PointAttackCalibrationFlag;
                        _smartControlMode = keyCodePoint.SmartMode;
                        _mobileResolutionRadius = keyCodePoint.CenterAttackR;
                        IsPointSlide = keyCodePoint.PointSlideFlag;
                        IsFastMode = keyCodePoint.IsFastMode;

                        // Normol Click
                        if (_smartControlMode.Equals("SMART_CASTING_NORMOL_CLICK_MODE"))
                        {
                            // Right-mouse walking is paused while the cast is held. releasePoint
                            // is called only if walking is not already stopped, and
                            // releaseSmartCasting undoes both steps.
                            if (_castStopMoveFlag && !_isAttackControlDirection)
                            {
                                // Stop right mouse walk
                                ControlMode.getRightMouseWalk().SmartCastingStopMovePressOrReleaseFlag = true;
                                if (!ControlMode.getRightMouseWalk().StopMovingFlag)
                                {
                                    // Change _logicSmartCastingPointFlag's status.
                                    ControlMode.getRightMouseWalk().releasePoint();
                                }
                            }

                            // Normal click mode sends a single touch-down at the key point with no
                            // slide. release later sends the matching touch-up at that same point.
                            keyCodeCenterPoint = keyCodePoint.KeyCodePoint;
                            _castingLatestPos = keyCodeCenterPoint;
                            // Send mouse event to mobile.
                            sendMouseEventToMobile(new XYPoint(2,
                                _castingLatestPos.X, _castingLatestPos.Y, 0));
                            // This early return skips setting m_pressTimes. release uses its own
                            // path for this mode and does not apply the 50 ms minimum hold.
                            return true;
                        }

                        // The direction and reverse flags are read only for modes other than
                        // normal click, so they keep their previous values in that mode.
                        _isCastControlDirection = keyCodePoint.CastControlDirectionFlag;
                        _isAttackControlDirection = keyCodePoint.AttackControlDirectionFlag;
                        _isReverseCast = keyCodePoint.ReverseCastFlag;
                        keyCodeCenterPoint = keyCodePoint.KeyCodePoint;

                        // When cast or attack direction control is on, IsControlDirection makes
                        // release hand the direction wheel back. Otherwise, with aim open and in
                        // use, aiming is driven from a background thread.
                        if (_isCastControlDirection || _isAttackControlDirection)
                        {
                            IsControlDirection = true;
                        }
                        else if (ControlMode.IsOpenAim() && ControlMode.IsOperAim())
                        {
                            // Handle mouse event to press Aim.
                            // When the latest point pressed is Aiming area.(Sychronous)
                            Thread aimPressThread = new Thread(() =>
                            {
                                ControlMode.mouseEventForAim();
                            })
                            { IsBackground = true };

                            // The thread is a background thread, so it does not keep the process
                            // alive and the press path does not wait for it.
                            aimPressThread.Start();
                        }

                        if (_castStopMoveFlag && !_isAttackControlDirection)
                        {
                            // Stop right mouse walk
                            ControlMode.getRightMouseWalk().SmartCastingStopMovePressOrReleaseFlag = true;
                            if (!ControlMode.getRightMouseWalk().StopMovingFlag)
                            {
                                // Change _logicSmartCastingPointFlag's status.
                                ControlMode.getRightMouseWalk().releasePoint();
                            }
                        }

                        // Send the home position first.
                        _castingLatestPos = keyCodeCenterPoint;
                        // Send mouse event to mobile.
                        sendMouseEventToMobile(new XYPoint(2, _castingLatestPos.X, _castingLatestPos.Y, 0));
                        // Check mouse point.
                        Point latestPoint = Point.Empty;
                        // The touch starts at the key point and then moves toward the target. With
                        // point slide the raw mouse position is used. Otherwise the position is
                        // clamped and mapped around the key point, with _controlMinRangeVal as the
                        // smallest radius.
                        if (this.IsPointSlide)
                        {
                            latestPoint = MouseMovePoint;
                        }
                        else
                        {
                            // Example: center (960,540), mouse (1060,540), radiusPix 0.5 and key
                            // point (1500,800). The mouse is 100 px right on the axis, so no angle
                            // correction or vertical scaling applies, and the target becomes
                            // (1550,800).
                            latestPoint = CheckCircleConversionByFirstDown(MouseMovePoint, _controlMinRangeVal);
                        }

                        // Cal casting slide seppd.
                        CalCastingSlideSpeed(latestPoint, _castingLatestPos, keyCodePoint.CastSpeedVal);
                        // Reassign value.
                        _castingLatestPos = latestPoint;

                        // Anothor point calibration.
                        if (_pointAttackCalibrationFlag)
                        {
                            // calCircleConversion clamps only at the outer radius and skips the
                            // minimum radius while calibration is on. When its result differs, a
                            // second slide with no delay moves the touch there.
                            Point scendPoint = calCircleConversion(MouseMovePoint);
                            if (!latestPoint.Equals(scendPoint))
                            {
                                // Cal casting slide seppd.
                                CalCastingSlideSpeed(scendPoint, _castingLatestPos, 0);
                                // Reassign value.
                                _castingLatestPos = scendPoint;
                            }
                        }

                        // Auto mode or click press mode
                        if (_smartControlMode.Equals("SMART_CASTING_ATUO_MODE") &&
                           !_isAttackControlDirection)
                        {

                            // isPress is cleared before the touch-up so moveSmartCasting ignores
                            // any mouse motion during the 50 ms pause. Auto mode lifts the finger
                            // on key-down, leaving nothing for key-up to send.
                            isPress = false;
                            Thread.Sleep(50);
                            // Send mouse event to mobile.
                            sendMouseEventToMobile(new XYPoint(1, _castingLatestPos.X, _castingLatestPos.Y, 0));
                            // Clear send points.
                            Constants.RemoveKeyFromConcurrentDictionary(ControlMode.getSendPoints(), ControlMode.getExistingKeyNumber(GameHotkeyConstant.VIRTUAL_CODE_SMART_CASTING));
                            // The slot is found by looking up the existing key number for the
                            // smart-cast code, which is the one taken earlier in this press.
                            ControlMode.removeKeyNumMapsByCode(GameHotkeyConstant.VIRTUAL_CODE_SMART_CASTING);
                        }
                        else if (_smartControlMode.Equals("SMART_CASTING_CLICK_PRESS_MODE"))
                        {
                            // Click-press mode latches the cast. releaseSmartCasting skips release
                            // while the latch is set, and the next press of the same key ends it.
                            this._clickPressFlag = true;
                            this._clickPressKeyCode = keyCode;
                        }

                        // The press time lets release hold the touch for at least 50 ms.
                        this.m_pressTimes = Constants.getCurrentTimeMillis();
                        return true;
                    }
                }

                // False when the key has no smart-cast entry or is already in the held set, so key
                // repeat does not restart a cast.
                return false;
            }
        }

        /// <summary>
        /// Created on first use by getKeyCodeAndPointList. parseSmartCasting and
        /// StopAndClearSmartCasting empty it.
        /// </summary>
        private ConcurrentDictionary<string, SmartCastingElement> keyCodeAndPointList;
        private int ResolutionW;
        private int ResolutionH;
        /// <summary>
        /// True from the touch-down until release or the auto-mode touch-up. moveSmartCasting and
        /// the cancel methods act only while it is set.
        /// </summary>
        private bool isPress;
        /// <summary>
        /// Ratio from mouse distance (from the mouse reference center) to touch distance (from the
        /// key point). A value of 0 makes both conversions log an error and return the clamped
        /// mouse point unmapped.
        /// </summary>
        private float radiusPix;
        private bool isLongPress;
        /// <summary>
        /// Ellipse scale used by inOvalRad and specOnOvalRad. A value of 0 makes specOnOvalRad fall
        /// back to half the distance.
        /// </summary>
        private float lengthRatio;
        /// <summary>
        /// True while the cancel key has moved the touch onto the cancel point. It stops
        /// moveSmartCasting from pulling the touch away again.
        /// </summary>
        private bool m_canKeyPressed;
        private object m_objLock;
        private object _lock;
        private bool _isReverseCast;              // Reverse flag.
        private bool _isControlDirection;         // Cast control direction flag.
        private bool _isCastControlDirection;     // Cast control direction flag.
        private bool _isAttackControlDirection;   // Attack control direction flag.
        /// <summary>
        /// Slot key for this cast in the shared send-points dictionary. pressSmartCasting replaces
        /// it on each new cast.
        /// </summary>
        private int _keyCodeNum;                  // Key number.
        private bool _castStopMoveFlag;            // Cast stop right mouse walk flag.
        private int _controlMinRangeVal;          // Control min round val
        /// <summary>
        /// Outer clamp radius around the mouse reference center. Each press overwrites it with the
        /// element's CenterAttackR.
        /// </summary>
        private int _mobileResolutionRadius = GameHotkeyConstant.SMART_CASTING_RANGE_VAL_MAX;      // Customize the round val
        private bool _pointAttackCalibrationFlag; // Point attack calibration flag
        private ImageSeekForColorRGB.SmartCastingImageSeekElement _smartCastingImageSeekElement;  // Img FC Element

        public bool ClickPressFlag
        {
            // Exposes the click-press latch so callers can tell that a cast stays down after
            // key-up.
            get { return this._clickPressFlag; }
        }

        /// <summary>
        /// Per-press copies of the element's point-slide and fast-mode settings. Point slide skips
        /// the circle mapping, and fast mode replaces the four-step slide with one jump.
        /// </summary>
        private bool IsPointSlide = false;
        private bool IsFastMode = false;

        /// <summary>
        /// Handles key-up. It acts only when the key has an entry and is in the held set, so a
        /// key-up for a press that was refused returns false.
        /// </summary>
        public bool releaseSmartCasting(string keyCode)
        {
            lock (_lock)
            {
                if (getKeyCodeAndPointList().ContainsKey(keyCode) &&
                    Constants.ContainKeyInTag(ControlMode.getOperInput(), keyCode))
                {
                    if (!controlMode.getMainFrame().getWebUserHandler().isVipOne())
                    {
                        return false;
                    }

                    lock (m_objLock)
                    {
                        // If the cancel key moved the touch, the cancel key is dropped from the
                        // held set as well, so its own key-up later finds nothing to do.
                        if (m_canKeyPressed)
                        {
                            // Remove virtual code
                            Constants.RemoveKeyFromBag(ControlMode.getOperInput(), m_cancelKeyCode);
                            // Change m_canKeyPressed's status.
                            m_canKeyPressed = false;
                        }

                        // The key leaves the held set even when release is skipped below, so a
                        // later press of it can pass the held check in pressSmartCasting.
                        Constants.RemoveKeyFromBag(ControlMode.getOperInput(), keyCode);
                        if (_castStopMoveFlag && !_isAttackControlDirection)
                        {
                            // Recover walk
                            ControlMode.getRightMouseWalk().SmartCastingStopMovePressOrReleaseFlag = false;
                            // Walking resumes only if it was not stopped and the right button is
                            // still held. Otherwise only the stop flag is cleared.
                            if (!ControlMode.getRightMouseWalk().StopMovingFlag && ControlMode.getRightMouseWalk().MouseRightPressFlag)
                            {
                                // Change _logicSmartCastingPointFlag's status.
                                ControlMode.getRightMouseWalk().rePressPoint();
                            }

                            _castStopMoveFlag = false;
                        }

                        // Pause release.
                        if (!this._clickPressFlag)
                        {
                            // A latched click-press cast keeps its touch down.
                            // ClickPressModeRelease, PauseSmartCasting or another press ends it.
                            release();
                        }
                    }
                    // Returns true whenever the key was handled, including the non-release
                    // click-press case.
                    return true;
                }

                return false;
            }
        }

        public void moveSmartCasting(Point point)
        {
            lock (_lock)
            {
                // Moves are ignored while the cancel point is engaged, when no cast is held, or in
                // normal click mode, where the touch must stay on the key point.
                if (!m_canKeyPressed && isPress && !_smartControlMode.Equals("SMART_CASTING_NORMOL_CLICK_MODE"))
                {
                    if (this.IsPointSlide)
                    {
                        _castingLatestPos = point;
                    }
                    else
                    {
                        // Each move runs the full mapping again and sends event code 0. The slot
                        // holds only the newest point, so fast mouse motion keeps just the latest
                        // position.
                        _castingLatestPos = calCircleConversion(point);
                    }

                    sendMouseEventToMobile(new XYPoint(0, _castingLatestPos.X, _castingLatestPos.Y, 0));
                }
            }
        }

        /// <summary>
        /// Drives the direction wheel alongside the cast. Both circle conversions call it with the
        /// mapped angle, so the direction touch tracks the skill aim while direction mode is
        /// running.
        /// </summary>
        public void PressedToContorlDiection(Point diectionCenterPoint, Point castMousePoint, double rad)
        {
            if (controlMode != null && controlMode.IsStartDirectionControlMode &&
                !_smartControlMode.Equals("SMART_CASTING_NORMOL_CLICK_MODE"))
            {
                if (_isCastControlDirection || _isAttackControlDirection)
                {
                    Point controlDirectionPos = CalDirectionMaxRadiusMovePos(diectionCenterPoint, castMousePoint, rad);
                    // An empty result means either center was unknown, and nothing is sent.
                    if (Point.Empty != controlDirectionPos)
                    {
                        sendMouseEventToMobileControlDirection(new XYPoint(0,
                            controlDirectionPos.X, controlDirectionPos.Y, 0));
                    }
                }
            }
        }

        public bool CancelSmartCastingPress(string keyCode)
        {
            // The cancel key is honored only while a cast is held, the cancel key itself is not
            // already held, cancel is not engaged and the user is VIP. Because m_cancelKeyCode
            // carries the SEPARATOR suffix, the comparison works only with key codes in that same
            // form.
            if (m_cancelKeyCode.Equals(keyCode) && !Constants.ContainKeyInTag(ControlMode.getOperInput(), keyCode) && this.isPress && !m_canKeyPressed &&
                controlMode.getMainFrame().getWebUserHandler().isVipOne())
            {
                lock (m_objLock)
                {
                    ControlMode.setOperInput(keyCode);

                    // For attack direction casts no touch is moved. Clearing _isAttack makes
                    // release skip the long-press macro, which cancels the attack.
                    if (_isAttackControlDirection)
                    {
                        this._isAttack = false;
                    }
                    else
                    {
                        // Otherwise the touch slides to the cancel point, and m_canKeyPressed
                        // freezes it there against mouse moves.
                        this.m_canKeyPressed = true;
                        this.CalCancelPointsLength(this.m_cancelPoint);
                    }
                }

                return true;
            }

            return false;
        }

        public bool CancelSmartCastingRelease(string keyCode)
        {
            // Acts only for the cancel key while it is held and a cast is still pressed.
            if (m_cancelKeyCode.Equals(keyCode) && Constants.ContainKeyInTag(ControlMode.getOperInput(), keyCode) && this.isPress)
            {
                if (m_canKeyPressed)
                {
                    if (controlMode.getMainFrame().getWebUserHandler().isVipOne())
                    {
                        lock (m_objLock)
                        {
                            Constants.RemoveKeyFromBag(ControlMode.getOperInput(), keyCode);
                            // 清除state
                            this._clickPressFlag = false;
                            // The touch-up is sent at _castingLatestPos, which
                            // CalCancelPointsLength set to the cancel point, so the cast ends over
                            // the cancel area. The slot is looked up by _keyCodeNum directly.
                            if (!this._isAttackControlDirection)
                            {
                                m_canKeyPressed = false;
                                isPress = false;
                                Thread.Sleep(50);
                                // Send mouse event to mobile.
                                sendMouseEventToMobile(new XYPoint(1,
                                        _castingLatestPos.X, _castingLatestPos.Y, 0));
                                // Clear send points.
                                Constants.RemoveKeyFromConcurrentDictionary(controlMode.getSendPoints(), this._keyCodeNum);
                                controlMode.removeKeyNumMapsByCode(GameHotkeyConstant.VIRTUAL_CODE_SMART_CASTING);
                                // For attack direction casts this branch is not taken and the
                                // method falls through to return false.
                                return true;
                            }
                        }
                    }
                }
                else
                {
                    // The cancel key was held but never engaged, for example in the attack
                    // direction case. It only leaves the held set and the cast stays down.
                    Constants.RemoveKeyFromBag(ControlMode.getOperInput(), keyCode);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Common touch-up path. It chooses between a plain touch-up, the attack macro and the
        /// timed touch-up by mode, then resets direction and attack flags. Exceptions are logged
        /// and not rethrown, so callers carry on with isPress already false.
        /// </summary>
        public void release()
        {
            try
            {
                isPress = false;
                // Normal click mode lifts at the key point where it pressed and skips the
                // direction and attack reset.
                if (_smartControlMode.Equals("SMART_CASTING_NORMOL_CLICK_MODE"))
                {
                    // Send mouse event to mobile.
                    sendMouseEventToMobile(new XYPoint(1,
                          _castingLatestPos.X, _castingLatestPos.Y, 0));
                    // Clear send points.
                    Constants.RemoveKeyFromConcurrentDictionary(controlMode.getSendPoints(), _keyCodeNum);
                    controlMode.removeKeyNumMapsByCode(GameHotkeyConstant.VIRTUAL_CODE_SMART_CASTING);
                }
                else
                {
                    if (_isAttackControlDirection)
                    {
                        // sendMouseEventToMobile sends nothing while attack direction is on. The
                        // attack is instead played as a long-press macro at the key point with
                        // argument 80, and only if the cancel key did not clear _isAttack.
                        if (controlMode != null && controlMode.getControlMacro() != null && _isAttack)
                        {
                            controlMode.getControlMacro().StartMacroLongPress(keyCodeCenterPoint, 80, GameHotkeyConstant.VIRTUAL_CODE_SMART_CASTING);
                        }
                    }
                    else
                    {
                        // This keeps at least about 50 ms between touch-down and touch-up.
                        // Example: pressed at t=1000 and released at t=1020 gives a difference of
                        // 20, so the thread sleeps 50 ms first.
                        if (Constants.getCurrentTimeMillis() - this.m_pressTimes < 50)
                        {
                            Thread.Sleep(50);
                        }

                        // Send mouse event to mobile.
                        sendMouseEventToMobile(new XYPoint(1,
                                _castingLatestPos.X, _castingLatestPos.Y, 0));

                        // This is the opposite test to the one at press time: aim open but not in
                        // use. It sends the aim event on release instead.
                        if (ControlMode.IsOpenAim() && !ControlMode.IsOperAim())
                        {
                            // Handle mouse event to press Aim.
                            // When the latest point pressed is Aiming area.(Sychronous)
                            Thread aimPressThread = new Thread(() =>
                            {
                                ControlMode.mouseEventForAim();
                            })
                            { IsBackground = true };

                            aimPressThread.Start();
                        }

                        // Clear send points.
                        Constants.RemoveKeyFromConcurrentDictionary(controlMode.getSendPoints(), _keyCodeNum);
                        controlMode.removeKeyNumMapsByCode(GameHotkeyConstant.VIRTUAL_CODE_SMART_CASTING);
                    }

                    // Release control.
                    if (IsControlDirection)
                    {
                        IsControlDirection = false;
                        if (_isCastControlDirection)
                        {
                            _isCastControlDirection = false;
                        }

                        if (_isAttackControlDirection)
                        {
                            _isAttackControlDirection = false;
                        }

                        // Repress direction
                        controlMode.ReleaseSmartCastingToRePressDirecion();
                    }


                    // After attack
                    if (!this._isAttack)
                    {
                        // _isAttack goes back to true after every release, so a cancel affects
                        // only the cast it was used in.
                        this._isAttack = true;
                    }

                    this._isReverseCast = false;
                }

                // Emptying the key point marks that no cast geometry is active.
                this.keyCodeCenterPoint = Point.Empty;
            }
            catch (Exception ex)
            {
                Log.SystemErr("Release Smart Casting [release] handle err. " + ex.Message);
            }
        }

        /// <summary>
        /// Ends any held cast, latched or not, and clears the latch so the next key-up does not
        /// wait on it.
        /// </summary>
        public void PauseSmartCasting()
        {
            if (this.isPress)
            {
                this.release();
                this._clickPressFlag = false;
            }
        }

        /// <summary>
        /// Ends the cast only when it is held and latched in click-press mode.
        /// </summary>
        public void ClickPressModeRelease()
        {
            if (this.isPress && this._clickPressFlag)
            {
                this.release();
                this._clickPressFlag = false;
            }
        }

        /// <summary>
        /// Clears the entries and the key point but sends no touch-up. A held cast's touch stays in
        /// the send slot until release runs.
        /// </summary>
        public void StopAndClearSmartCasting()
        {
            getKeyCodeAndPointList().Clear();
            keyCodeCenterPoint = Point.Empty;
        }

        /// <summary>
        /// Defaults that apply until the first press copies the element values. The
        /// "SMART_CASTING_HAND_MODE" string matches none of the special branches in
        /// pressSmartCasting.
        /// </summary>
        private int _mouseCorrectionVal = 17;
        private string _smartControlMode = "SMART_CASTING_HAND_MODE";
        private string _clickPressKeyCode = string.Empty;

        // Calculate final point radius by mousedown (x , y).
        public Point CheckCircleConversionByFirstDown(Point mouseMovePoint, int centerPosOffsetRadius)
        {
            Point resultPoint = Point.Empty;
            Point point = CheckMousePointDownMaxAndMinCircle(mouseMovePoint);
            if (Point.Empty != point)
            {
                resultPoint = point;
            }
            else
            {
                resultPoint = mouseMovePoint;
            }

            // Both corrections are measured on the clamped point. A result of 0 from either one
            // means the matching adjustment is skipped.
            float specialCircle = CalSpecicalCircle(resultPoint, _mouseCorrectionVal);
            float directionKeyDynamicParameter = DynamicRangeCalculation(resultPoint);
            if (this.radiusPix != 0)
            {
                float distance = CalTwoPointsDistance(this.mobileResolutionCenterPoint.X, this.mobileResolutionCenterPoint.Y,
                        resultPoint.X, resultPoint.Y);
                double radian = CalTwoPointsRad(this.mobileResolutionCenterPoint.X, this.mobileResolutionCenterPoint.Y,
                        resultPoint.X, resultPoint.Y);
                float scendMouseMoveRadiusPix = distance * this.radiusPix;
                // Example: a distance of 20 with radiusPix 0.5 gives 10. With a minimum of 16 the
                // touch lands 16 px from the key point, so a slight push still moves the skill.
                if (scendMouseMoveRadiusPix <= centerPosOffsetRadius)
                {
                    scendMouseMoveRadiusPix = centerPosOffsetRadius;
                }
                int x;
                int y;

                if (0 != specialCircle)
                {
                    // The correction value is scaled by the constant and added to the angle,
                    // rotating the target about the key point.
                    double moveAngle = 0.017453292519943295 * specialCircle;
                    radian += moveAngle;
                }

                if (0 != directionKeyDynamicParameter)
                {
                    scendMouseMoveRadiusPix *= directionKeyDynamicParameter;
                }

                x = (int)(scendMouseMoveRadiusPix * Math.Cos(radian));
                y = (int)(scendMouseMoveRadiusPix * Math.Sin(radian));
                // Reverse cast mirrors the offset through the key point, so moving the mouse right
                // aims left.
                if (this._isReverseCast)
                {
                    x = -x;
                    y = -y;
                }

                // Automatic control direction (Sychronous)
                PressedToContorlDiection(_diectionCenterPoint, resultPoint, radian);
                resultPoint.X = this.keyCodeCenterPoint.X + x;
                resultPoint.Y = this.keyCodeCenterPoint.Y + y;
            }
            else
            {
                // With radiusPix at 0 no mapping is possible. The clamped mouse point is returned
                // as-is after the error is logged.
                Log.SystemErr("calCircleConversion err.{mobileResolutionCenterPoint = "
                        + this.mobileResolutionCenterPoint + "radiusPix = " + this.radiusPix + " keyCodeCenterPoint = " + this.keyCodeCenterPoint);
            }

            return resultPoint;
        }

        // Check mouse point int Max and min circle.
        public Point CheckMousePointDownMaxAndMinCircle(Point mouseMovePoint)
        {
            Point resultPoint = Point.Empty;
            if (Point.Empty != mobileResolutionCenterPoint)
            {
                double distance = Math.Sqrt(Math.Pow(mobileResolutionCenterPoint.X - mouseMovePoint.X, 2)
                        + Math.Pow(mobileResolutionCenterPoint.Y - mouseMovePoint.Y, 2));
                if (distance > _mobileResolutionRadius)
                {
                    double rad = CalTwoPointsRad(mobileResolutionCenterPoint.X, mobileResolutionCenterPoint.Y, mouseMovePoint.X, mouseMovePoint.Y);
                    resultPoint = calPointOnCircle(mobileResolutionCenterPoint.X, mobileResolutionCenterPoint.Y, _mobileResolutionRadius, rad);
                }
                else if (distance < 30)
                {
                    double rad = CalTwoPointsRad(mobileResolutionCenterPoint.X, mobileResolutionCenterPoint.Y, mouseMovePoint.X, mouseMovePoint.Y);
                    resultPoint = calPointOnCircle(mobileResolutionCenterPoint.X, mobileResolutionCenterPoint.Y, 30, rad);
                }
            }

            return resultPoint;
        }

        /// <summary>
        /// Slide to the cancel point in steps.
        /// </summary>
        private void CalCancelPointsLength(Point cancelPos)
        {
            try
            {
                float width = cancelPos.X - _castingLatestPos.X;
                float height = cancelPos.Y - _castingLatestPos.Y;
                float distance = (float)Math.Sqrt(Math.Pow(width, 2) + Math.Pow(height, 2));
                // Angle
                float angle = (float)Math.Acos(width / distance);
                if (_castingLatestPos.Y > cancelPos.Y)
                {
                    angle = -angle;
                }

                if (distance >= 15f)
                {
                    int spaceRows = (int)Math.Floor(distance / 15);
                    for (int i = 1; i <= spaceRows; i++)
                    {
                        double x = Math.Cos(angle) * 15 * i;
                        double y = Math.Sin(angle) * 15 * i;
                        this.sendMouseEventToMobile(new XYPoint(0, (int)(_castingLatestPos.X + x), (int)(_castingLatestPos.Y + y), 0));
                    }
                }
                else
                {
                    this.sendMouseEventToMobile(new XYPoint(0, cancelPos.X, cancelPos.Y, 0));
                }

                // The later touch-up in CancelSmartCastingRelease uses this position.
                this._castingLatestPos = cancelPos;
            }
            catch (Exception ex)
            {
                Log.SystemErr("Cal Cancel Smart Casting Points Err:" + ex.ToString());
            }
        }

        /// <summary>
        /// Zoom to increase the speed of the slip.
        /// </summary>
        private void CalCastingSlideSpeed(Point targetPos, Point scrPos, int speed)
        {
            try
            {
                float width = targetPos.X - scrPos.X;
                float height = targetPos.Y - scrPos.Y;
                float distance = (float)Math.Sqrt(Math.Pow(width, 2) + Math.Pow(height, 2));
                // Angle
                float angle = (float)Math.Acos(width / distance);
                if (scrPos.Y > targetPos.Y)
                {
                    angle = -angle;
                }

                // Fast mode and distances under 4 px skip the steps and send one event straight at
                // the target after the delay.
                if (distance >= 4f && !IsFastMode)
                {
                    int spaceRows = (int)Math.Floor(distance / 4);
                    for (int i = 1; i <= 4; i++)
                    {
                        double x = Math.Cos(angle) * spaceRows * i;
                        double y = Math.Sin(angle) * spaceRows * i;
                        Thread.Sleep(speed);
                        // Send mouse event to mobile.
                        sendMouseEventToMobile(new XYPoint(0, (int)(scrPos.X + x), (int)(scrPos.Y + y), 0));
                    }
                }
                else
                {
                    Thread.Sleep(speed);
                    sendMouseEventToMobile(new XYPoint(0, targetPos.X, targetPos.Y, 0));
                }

                scrPos = targetPos;
            }
            catch (Exception ex)
            {
                Log.SystemErr("Cal Casting Slide Speed Pos Err:" + ex.ToString());
            }
        }


        // Calculate final point radius.
        public Point calCircleConversion(Point mouseMovePoint)
        {
            Point resultPoint = Point.Empty;
            Point point = calMouseMoveIsOutOfCircle(mouseMovePoint);
            if (Point.Empty != point)
            {
                resultPoint = point;
            }
            else
            {
                resultPoint = mouseMovePoint;
            }

            // Calculate special circle.
            float specialCircle = CalSpecicalCircle(resultPoint, _mouseCorrectionVal);
            float directionKeyDynamicParameter = DynamicRangeCalculation(resultPoint);
            if (this.radiusPix != 0)
            {
                float distance = CalTwoPointsDistance(this.mobileResolutionCenterPoint.X, this.mobileResolutionCenterPoint.Y,
                    resultPoint.X, resultPoint.Y);
                // A point exactly on the reference center has no direction, so the last sent
                // position is returned and the touch stays where it is.
                if (distance == 0)
                {
                    return this._castingLatestPos;
                }
                double radian = CalTwoPointsRad(this.mobileResolutionCenterPoint.X, this.mobileResolutionCenterPoint.Y,
                    resultPoint.X, resultPoint.Y);
                float scendMouseMoveRadiusPix = distance * this.radiusPix;
                // With calibration on, small mouse offsets map to small touch offsets instead of
                // being pushed out to the minimum radius.
                if (!this._pointAttackCalibrationFlag && scendMouseMoveRadiusPix <= _controlMinRangeVal)
                {
                    scendMouseMoveRadiusPix = _controlMinRangeVal;
                }

                int x;
                int y;

                if (0 != specialCircle)
                {
                    double moveAngle = 0.017453292519943295 * specialCircle;
                    radian += moveAngle;
                }

                if (0 != directionKeyDynamicParameter)
                {
                    scendMouseMoveRadiusPix *= directionKeyDynamicParameter;
                }

                x = (int)(scendMouseMoveRadiusPix * Math.Cos(radian));
                y = (int)(scendMouseMoveRadiusPix * Math.Sin(radian));
                if (this._isReverseCast)
                {
                    x = -x;
                    y = -y;
                }

                // Automatic control direction (Sychronous)
                PressedToContorlDiection(_diectionCenterPoint, resultPoint, radian);
                // The key point is the origin of the result. If keyCodeCenterPoint was emptied by
                // release, offsets are applied from (0,0).
                resultPoint.X = this.keyCodeCenterPoint.X + x;
                resultPoint.Y = this.keyCodeCenterPoint.Y + y;
            }
            else
            {
                Log.SystemErr("calCircleConversion err.{mobileResolutionCenterPoint = "
                        + this.mobileResolutionCenterPoint + "radiusPix = " + this.radiusPix + " keyCodeCenterPoint = " + this.keyCodeCenterPoint);
            }

            return resultPoint;
        }

        // Calculate point on ellipse.
        private Point ChangePointsToOval(Point mousePos, Point keycodePos, double rad, int longaxi, int shortaxi)
        {
            Point result = mousePos;
            int widthMousePos = mousePos.X - keycodePos.X;
            int shortCircle = mousePos.Y - keycodePos.Y;
            // y = ( mC×mD )/( √D2m2+( mD )2 )
            if (Math.Pow(widthMousePos, 2) / Math.Pow(longaxi, 2) + Math.Pow(shortCircle, 2) / Math.Pow(shortaxi, 2) > 1)
            {
                shortCircle = (int)Math.Sqrt(Math.Pow(shortaxi, 2) * (1 - Math.Pow(widthMousePos, 2) / Math.Pow(longaxi, 2)));
                // The square root is never negative, so the sign comes from rad. A negative angle
                // puts the point above the key point.
                if (rad < 0)
                {
                    shortCircle = -shortCircle;
                }
                result.Y = keycodePos.Y + shortCircle;
            }

            return result;
        }

        // Calculate control direction center point's minimum radius.
        private Point CalDirectionMaxRadiusMovePos(Point diectionCenterPoint, Point castMousePoint, double rad)
        {
            Point directionPoint = Point.Empty;
            if (Point.Empty != castMousePoint && Point.Empty != diectionCenterPoint)
            {
                directionPoint = calPointOnCircle(diectionCenterPoint.X, diectionCenterPoint.Y,
                        _directionRadius, rad);
            }

            return directionPoint;
        }

        // Calculate mouse move's point is in the circle ? if mouse point is out of circle.Recompute a point's position.
        private Point calMouseMoveIsOutOfCircle(Point mouseMovePoint)
        {
            Point resultPoint = Point.Empty;
            if (Point.Empty != mobileResolutionCenterPoint)
            {
                double distance = Math.Sqrt(Math.Pow(mobileResolutionCenterPoint.X - mouseMovePoint.X, 2)
                        + Math.Pow(mobileResolutionCenterPoint.Y - mouseMovePoint.Y, 2));
                if (distance > _mobileResolutionRadius)
                {
                    double rad = CalTwoPointsRad(mobileResolutionCenterPoint.X, mobileResolutionCenterPoint.Y, mouseMovePoint.X, mouseMovePoint.Y);
                    resultPoint = calPointOnCircle(mobileResolutionCenterPoint.X, mobileResolutionCenterPoint.Y, _mobileResolutionRadius, rad);
                }
            }

            return resultPoint;
        }

        // Calculate mouse correction parameters circle X.
        // Add 是逆时钟
        private float CalSpecicalCircle(Point mouseMovePoint, int radius)
        {
            float specialCirclePixel = 0f;
            if (Point.Empty != mobileResolutionCenterPoint)
            {
                if (0 != radius)
                {
                    float cosTargetX = mouseMovePoint.X - mobileResolutionCenterPoint.X;
                    float cosTargetY = mouseMovePoint.Y - mobileResolutionCenterPoint.Y;
                    float cosRadius = (float)Math.Sqrt(Math.Pow(cosTargetX, 2) + Math.Pow(cosTargetY, 2));
                    float cosRadianValue = (float)Math.Acos(cosTargetX / cosRadius);
                    if (mobileResolutionCenterPoint.Y < mouseMovePoint.Y)
                    {
                        cosRadianValue = -cosRadianValue;
                    }

                    float specialCircleX = (float)Math.Abs(radius * Math.Cos(cosRadianValue));
                    float specialCircleY = (float)Math.Abs(radius * Math.Sin(cosRadianValue));
                    specialCirclePixel = specialCircleX;
                    if (specialCircleX > specialCircleY)
                    {
                        specialCirclePixel = specialCircleY;
                    }

                    // Translate x axis
                    if ((mobileResolutionCenterPoint.Y > mouseMovePoint.Y && mobileResolutionCenterPoint.X < mouseMovePoint.X)
                            || (mobileResolutionCenterPoint.Y < mouseMovePoint.Y && mobileResolutionCenterPoint.X > mouseMovePoint.X))
                    {
                        specialCirclePixel = -specialCirclePixel;
                    }
                }
            }

            return specialCirclePixel;
        }

        // Dynamic range calculation (Increase the range of dynamic ranges in vertical direction)
        private float DynamicRangeCalculation(Point mouseMovePoint)
        {
            float parameter = 0f;
            if (Point.Empty != mobileResolutionCenterPoint)
            {
                float cosTargetX = mouseMovePoint.X - mobileResolutionCenterPoint.X;
                float cosTargetY = mouseMovePoint.Y - mobileResolutionCenterPoint.Y;
                float cosRadius = (float)Math.Sqrt(Math.Pow(cosTargetX, 2) + Math.Pow(cosTargetY, 2));
                float cosRadianValue = (float)Math.Acos(cosTargetX / cosRadius);
                if (mobileResolutionCenterPoint.Y < mouseMovePoint.Y)
                {
                    cosRadianValue = -cosRadianValue;
                }

                float sin = (float)Math.Abs(Math.Sin(cosRadianValue));
                float distanceOffset = cosTargetY / _mobileResolutionRadius;
                if (distanceOffset < 0)
                {
                    parameter = 1 + Math.Abs(distanceOffset) / (1 + sin * 1);
                }
                else if (distanceOffset > 0)
                {
                    parameter = 1 - Math.Abs(distanceOffset) / (10 + sin * 10);
                }
            }

            return parameter;
        }

        // Calculate mouse points out of circle.
        private Point CalMouseMoveIsOutOfOval(Point mousePos, Point screenCenterPos, int longAxis, int shortAxis)
        {
            Point resultPoint = mousePos;
            if (Point.Empty != mobileResolutionCenterPoint && Point.Empty != mousePos)
            {
                int widthMousePos = mousePos.X - screenCenterPos.X;
                int shortCircle = mousePos.Y - screenCenterPos.Y;
                double radian = this.CalTwoPointsRad(screenCenterPos.X, screenCenterPos.Y, mousePos.X, mousePos.Y);
                // y = ( mC×mD )/( √D2m2+( mD )2 )
                if (Math.Pow(widthMousePos, 2) / Math.Pow(longAxis, 2) + Math.Pow(shortCircle, 2) / Math.Pow(shortAxis, 2) > 1)
                {
                    shortCircle = (int)Math.Sqrt(Math.Pow(shortAxis, 2) * (1 - Math.Pow(widthMousePos, 2) / Math.Pow(longAxis, 2)));
                    if (radian < 0)
                    {
                        shortCircle = -shortCircle;
                    }
                    resultPoint.Y = screenCenterPos.Y + shortCircle;
                }
            }

            return resultPoint;
        }

        // Calculate two points's distance.
        private float CalTwoPointsDistance(float px1, float py1, float px2, float py2)
        {
            // The height between two pixel
            float disH = px2 - px1;
            // _The height between two pixel
            float disW = py1 - py2;
            return (float)Math.Sqrt(Math.Pow(disH, 2) + Math.Pow(disW, 2));
        }

        // Calculate two points's radians.
        private double CalTwoPointsRad(float px1, float py1, float px2, float py2)
        {
            // The height between two pixel
            float disH = px2 - px1;
            // _The height between two pixel
            float disW = py2 - py1;
            float distance = (float)Math.Sqrt(Math.Pow(disH, 2) + Math.Pow(disW, 2));
            // Angle
            float angle = (float)Math.Acos(disH / distance);
            if (py2 < py1)
            {
                angle = -angle;
            }
            return angle;
        }

        // Mouse area in circle.
        private Point inOvalRad(Point point, Point keyPressPoint, double rad)
        {
            //Get the distance of the mouse and key point
            float disW = point.X - keyPressPoint.X;
            float disH = point.Y - keyPressPoint.Y;
            float realDistance = (float)Math.Sqrt(Math.Pow(disW, 2) + Math.Pow(disH, 2));
            float minAvailableDistance = realDistance;
            float scalRatio = realDistance / 2f;
            if (point.Y < keyPressPoint.Y)
            {
                //移动范围变大
                lengthRatio = (float)((ResolutionH + 200) / 2.0 / (this.ResolutionW / 3.0));
            }
            else
            {
                //移动范围变小
                lengthRatio = (float)((ResolutionH - 100) / 2.0 / (this.ResolutionW / 2.0));
            }

            //Do not set the lengthRatio ,equal the default data. （根据实际情况缩小，保证技能轮盘的触控范围小于实际轮盘大小）
            if (0f != lengthRatio)
            {
                scalRatio = realDistance * lengthRatio;
            }
            //Calculate the ellipse axis
            float offSetX = (float)((minAvailableDistance * scalRatio) / (Math.Sqrt(Math.Pow(scalRatio, 2)
                  + Math.Pow(minAvailableDistance, 2) * Math.Pow(Math.Tan(rad), 2))));
            float offSetY = (float)(Math.Sqrt(Math.Pow(minAvailableDistance, 2) - Math.Pow(offSetX, 2)));

            //The coordinates of the elliptical quadrant and
            //the X, Y axis correspond to the positive and negative values.  
            if (this._isReverseCast)
            {
                if (point.Y > keyPressPoint.Y)
                {
                    offSetY = -offSetY;
                }
                if (point.X > keyPressPoint.X)
                {
                    offSetX = -offSetX;
                }
            }
            else
            {
                if (point.Y < keyPressPoint.Y)
                {
                    offSetY = -offSetY;
                }
                if (point.X < keyPressPoint.X)
                {
                    offSetX = -offSetX;
                }
            }

            float offSetCurrX = keyPressPoint.X + offSetX;
            float offSetCurrY = keyPressPoint.Y + offSetY;
            return new Point((int)offSetCurrX, (int)offSetCurrY);
        }

        // Find the point on the edge of the circle
        private Point specOnOvalRad(Point point, Point keyPressPoint, double rad)
        {
            float disW = point.X - keyPressPoint.X;
            float disH = point.Y - keyPressPoint.Y;
            float realDistance = (float)Math.Sqrt(Math.Pow(disW, 2) + Math.Pow(disH, 2));
            float minAvailableDistance = realDistance;
            float scalRatio = (float)(realDistance / 2.0);
            if (0f != lengthRatio)
            {
                scalRatio = realDistance * lengthRatio;
            }

            //Calculate the ellipse axis
            float offSetX = (float)((minAvailableDistance * scalRatio) / (Math.Sqrt(Math.Pow(scalRatio, 2) + Math.Pow(minAvailableDistance, 2) * Math.Pow(Math.Tan(rad), 2))));
            float offSetY = (float)(Math.Sqrt(Math.Pow(minAvailableDistance, 2) - Math.Pow(offSetX, 2)));


            // define temp var
            float tempDisW = disW;
            float offSetCurrX = point.X;
            float offSetCurrY = point.Y;
            if (tempDisW != 0)
            {
                // Calculate the intersection of the ellipse x axis and x axis of mouse point.
                float tempY2 = (float)(scalRatio * Math.Sqrt(Math.Pow(minAvailableDistance, 2) / Math.Pow(tempDisW, 2) - 1) / minAvailableDistance);
                // Calculate the intersection of the two axis and y axis
                float tempOffSetY2 = (float)Math.Abs(Math.Abs((float)(minAvailableDistance * scalRatio * tempY2 / Math.Sqrt(Math.Pow(scalRatio, 2)
                        + Math.Pow(minAvailableDistance, 2) * Math.Pow(tempY2, 2))) - offSetY) * Math.Atan(rad));
                // Calculate the real offset X Y.
                float tempOffSetX2 = Math.Abs(offSetX - tempOffSetY2);
                float tempOffSetY3 = (float)(Math.Sqrt(Math.Pow(minAvailableDistance, 2) - Math.Pow(tempOffSetX2, 2)));
                if (point.X < keyPressPoint.X)
                {
                    tempOffSetX2 = -tempOffSetX2;
                }

                if (point.Y < keyPressPoint.Y)
                {
                    tempOffSetY3 = -tempOffSetY3;
                }

                offSetCurrX = keyPressPoint.X + tempOffSetX2;
                offSetCurrY = keyPressPoint.Y + tempOffSetY3;
            }

            return new Point((int)offSetCurrX, (int)offSetCurrY);
        }

        // Calculate the coordinate of (x,y) which is on the circle.
        public Point calPointOnCircle(float centerX, float centerY, float R, double rad)
        {
            float resultX = (float)(R * Math.Cos(rad)) + centerX;
            float resultY = (float)(R * Math.Sin(rad)) + centerY;
            return new Point((int)resultX, (int)resultY);
        }

        /// <summary>
        /// 发送鼠标事件，根据鼠标按下状态模拟点击或者重复按下.
        /// @param point 发送的数据包
        /// </summary>
        private void sendMouseEventToMobile(XYPoint point)
        {
            // 辅助施法方向
            if (!_isAttackControlDirection)
            {
                ConcurrentBag<XYPoint> xyPoints = new ConcurrentBag<XYPoint>();
                xyPoints.Add(point);
                if (ControlMode.getSendPoints().ContainsKey(_keyCodeNum))
                {
                    ControlMode.getSendPoints()[_keyCodeNum] = xyPoints;
                }
                else
                {
                    Constants.addDataToTable(ControlMode.getSendPoints(), _keyCodeNum, xyPoints);
                }
                // Trigger send points.
                ControlMode.doSendCoordinates();
            }
        }

        /// <summary>
        /// Direction touches use a new key number on every call, taken under the second direction
        /// code or, in traditional mode, the first direction code. Traditional mode sends through
        /// sendHotkey(-1) instead of the coordinate sender.
        /// </summary>
        private void sendMouseEventToMobileControlDirection(XYPoint point)
        {
            ConcurrentBag<XYPoint> xyPoints = new ConcurrentBag<XYPoint>();
            xyPoints.Add(point);
            int robotIndex = ControlMode.getNewKeyNumber(GameHotkeyConstant.VIRTUAL_CODE_DIRECTION_TWO);
            if (controlMode.IsDirectionTraditionalMode())
            {
                robotIndex = controlMode.getNewKeyNumber(GameHotkeyConstant.VIRTUAL_CODE_DIRECTION);
            }
            // Fill Data
            if (ControlMode.getSendPoints().ContainsKey(robotIndex))
            {
                ControlMode.getSendPoints()[robotIndex] = xyPoints;
            }
            else
            {
                Constants.addDataToTable(ControlMode.getSendPoints(), robotIndex, controlMode.deepCopy(xyPoints));
            }

            if (controlMode.IsDirectionTraditionalMode())
            {
                // Virtual direction wheel
                controlMode.sendHotkey(-1);
            }
            else
            {
                // Trigger send points.
                ControlMode.doSendCoordinates();
            }
        }

        /// <summary>
        /// Each ';'-separated entry is a ','-separated list. Index 0 is the key, 2 and 3 give the
        /// point, 9 is auto, 10 the range level, and 11 to 25 are optional flags and values.
        /// Entries with fewer than 9 fields are skipped, and an empty key stops the whole parse and
        /// keeps the entries already added. The existing map is emptied first, so only the latest
        /// configuration stays.
        /// </summary>
        public void parseSmartCasting(Object casting)
        {
            try
            {
                // Reset status.
                resetStatus();
                // Clear value
                getKeyCodeAndPointList().Clear();
                InitRecognitionParameters();
                if (casting != null)
                {
                    string[] listValue = casting.ToString().Split(';');
                    if (listValue.Length != 0)
                    {
                        foreach (string value in listValue)
                        {
                            string[] mid = value.Split(',');
                            // Check Smart Casting Element length .
                            if (mid.Length >= 9)
                            {
                                // Parse keycode
                                if (string.IsNullOrEmpty(mid[0]))
                                {
                                    Log.SystemErr("Parse smart casting obj err the keycode = " + mid[0]);
                                    return;
                                }

                                // Define keycode
                                string keyCode = mid[0] + GameHotkeyConstant.SEPARATOR;

                                // default data
                                Point point = Point.Empty;
                                bool isAut0PressToRelease = false;
                                bool isCastControlDirection = false;
                                bool isAttackControlDirection = false;
                                bool isReverseCast = false;
                                bool castStopMoveFlag = false;
                                float radiusPixFloat = 0.5f;
                                int movementRangeVal = 100;
                                int controlMinRangeVal = 16;
                                bool normalClickFlag = false;
                                bool mouseCorrectionFlag = true;
                                // This is the default when the entry has no mouse-correction field
                                // or turns correction on. When correction is turned off, the
                                // minimum range value takes its place.
                                int mouseCorrectionVal = ControlMode.MobaControlMouseCorrectParOffset;
                                int mouseCorrectionParameterVal = 0;
                                bool pointAttackCalibrationFlag = false;
                                bool clickPressFlag = false;
                                string smartMode = "SMART_CASTING_HAND_MODE";
                                int radiusVal = 60;
                                bool isPointSlip = false;
                                bool isFastSwitchCasting = false;
                                int smartCastAttackMaxRadius = GameHotkeyConstant.SMART_CASTING_RANGE_VAL_MAX;
                                // Center point for smart casting.
                                if (!string.IsNullOrEmpty(mid[2]) && !string.IsNullOrEmpty(mid[3]))
                                {
                                    point = new Point((StringHelper.ParseInt(mid[2], 0)), (StringHelper.ParseInt(mid[3], 0)));
                                }

                                // Auto press to release.
                                if (mid.Length >= 10 && !string.IsNullOrEmpty(mid[9]))
                                {
                                    isAut0PressToRelease = StringHelper.ParseBool(mid[9], false);
                                }

                                // Fields 11 and beyond are read only when there are at least 12
                                // fields, and each one checks the length again. The mode override
                                // below needs this length too, so shorter entries keep the hand
                                // mode even when the auto field is set.
                                if (mid.Length >= 12)
                                {
                                    // Auto control direction .
                                    if (!string.IsNullOrEmpty(mid[11]))
                                    {
                                        isCastControlDirection = StringHelper.ParseBool(mid[11], false);
                                    }

                                    // Auto attack direction.
                                    if (mid.Length >= 13 && !string.IsNullOrEmpty(mid[12]))
                                    {
                                        isAttackControlDirection = StringHelper.ParseBool(mid[12], false);
                                    }

                                    // Reverse cast.
                                    if (mid.Length >= 14 && !string.IsNullOrEmpty(mid[13]))
                                    {
                                        isReverseCast = StringHelper.ParseBool(mid[13], false);
                                    }

                                    // Cast stop move.
                                    if (mid.Length >= 15 && !string.IsNullOrEmpty(mid[14]))
                                    {
                                        castStopMoveFlag = StringHelper.ParseBool(mid[14], false);
                                    }

                                    // The parameter of movement range (Hand).
                                    if (mid.Length >= 16 && !string.IsNullOrEmpty(mid[15]))
                                    {
                                        // The stored value is 100 minus the configured number.
                                        // Example: 30 gives a movement range of 70.
                                        movementRangeVal = 100 - StringHelper.ParseInt(mid[15], 0);
                                    }

                                    // Control min range val
                                    if (mid.Length >= 17 && !string.IsNullOrEmpty(mid[16]))
                                    {
                                        controlMinRangeVal = StringHelper.ParseInt(mid[16], 0);
                                    }

                                    // Normal click flag
                                    if (mid.Length >= 18 && !string.IsNullOrEmpty(mid[17]))
                                    {
                                        normalClickFlag = StringHelper.ParseBool(mid[17], false);
                                    }

                                    // Mouse correction bool
                                    if (mid.Length >= 19 && !string.IsNullOrEmpty(mid[18]))
                                    {
                                        mouseCorrectionFlag = StringHelper.ParseBool(mid[18], false);
                                    }

                                    // Slide speed val
                                    if (mid.Length >= 20 && !string.IsNullOrEmpty(mid[19]))
                                    {
                                        mouseCorrectionParameterVal = StringHelper.ParseInt(mid[19], 0) * 10;
                                    }

                                    // pointAttackCalibrationFlag
                                    if (mid.Length >= 21 && !string.IsNullOrEmpty(mid[20]))
                                    {
                                        pointAttackCalibrationFlag = StringHelper.ParseBool(mid[20], false);
                                    }

                                    // Click press flag
                                    if (mid.Length >= 22 && !string.IsNullOrEmpty(mid[21]))
                                    {
                                        clickPressFlag = StringHelper.ParseBool(mid[21], false);
                                    }

                                    // Smart Control Mode
                                    if (mid.Length >= 23 && !string.IsNullOrEmpty(mid[22]))
                                    {
                                        smartMode = mid[22].Trim();
                                    }

                                    // Attack range val
                                    if (mid.Length >= 24 && !string.IsNullOrEmpty(mid[23]))
                                    {
                                        radiusVal = StringHelper.ParseInt(mid[23], 0);
                                    }

                                    // Point Slide Flag
                                    if (mid.Length >= 25 && !string.IsNullOrEmpty(mid[24]))
                                    {
                                        isPointSlip = StringHelper.ParseBool(mid[24], false);
                                    }

                                    // Fast Switch Casting
                                    if (mid.Length >= 26 && !string.IsNullOrEmpty(mid[25]))
                                    {
                                        isFastSwitchCasting = StringHelper.ParseBool(mid[25], false);
                                    }

                                    // Auto release wins over normal click when both are set, and
                                    // either one replaces the mode read from field 22.
                                    if (isAut0PressToRelease)
                                    {
                                        smartMode = "SMART_CASTING_ATUO_MODE";
                                    }
                                    else if (normalClickFlag)
                                    {
                                        smartMode = "SMART_CASTING_NORMOL_CLICK_MODE";
                                    }

                                    // Default mouse correct
                                    if (!mouseCorrectionFlag)
                                    {
                                        mouseCorrectionVal = controlMinRangeVal;
                                    }
                                }

                                // The outer clamp radius is half of GetSmartCastAttackRangeRadius.
                                // Example: 1920x1080 with the default 60 gives 1188 / 2 = 594.
                                smartCastAttackMaxRadius = GetSmartCastAttackRangeRadius(radiusVal) / 2;
                                if (mid.Length >= 11 && !string.IsNullOrEmpty(mid[10]))
                                {
                                    // Range level 1 gives 100, and each further level adds 50. The
                                    // halved value is converted to device scale and divided by the
                                    // clamp radius to get radiusPix. Without field 10 the ratio
                                    // stays at 0.5.
                                    int val = 100 + 50 * (StringHelper.ParseInt(mid[10], 0) - 1);
                                    val = controlMode.switchCircleToMobileCircle(val / 2);
                                    radiusPixFloat = (float)(val * 1.0 / (smartCastAttackMaxRadius * 1.0));
                                }

                                // Put data to keyCodeAndPointList
                                Constants.addDataToTable(getKeyCodeAndPointList(), keyCode, new SmartCastingElement(point, radiusPixFloat, isAut0PressToRelease, isCastControlDirection, isAttackControlDirection, isReverseCast, castStopMoveFlag, movementRangeVal, normalClickFlag, mouseCorrectionVal, mouseCorrectionParameterVal, pointAttackCalibrationFlag, clickPressFlag)
                                {
                                    SmartMode = smartMode,
                                    ControlMinRangeVal = controlMinRangeVal,
                                    CenterAttackR = smartCastAttackMaxRadius,
                                    PointSlideFlag = isPointSlip,
                                    IsFastMode = isFastSwitchCasting,
                                });
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.SystemErr("parseSmartCasting - parse occur exception.  " + ex.Message);
            }
        }

        /// <summary>
        /// Scales 1.5 times the shorter screen side by (rangeVal + 50) / 150. Example: a 1080 px
        /// shorter side with rangeVal 60 gives 1620 · 0.7333 = 1188. rangeVal 100 gives exactly
        /// 1620.
        /// </summary>
        public int GetSmartCastAttackRangeRadius(int rangeVal)
        {
            int resolutionWInt = controlMode.getScreenResolutionW();
            int resolutionHInt = controlMode.getScreenResolutionH();
            int minResolutionVal = resolutionHInt;
            if (resolutionWInt < resolutionHInt)
            {
                minResolutionVal = resolutionWInt;
            }

            //半尺寸操作统一数据
            float xzAttackRangeRadius = (float)((rangeVal + 50.0) / 150.0);
            int smartCastAttackMaxRadiusNew = (int)((minResolutionVal + minResolutionVal / 2) * xzAttackRangeRadius);
            return smartCastAttackMaxRadiusNew;
        }

        /// <summary>
        /// Reads the cancel key and point from entries with exactly 8 fields. The fields are
        /// cleared first, so null input or no matching entry leaves cancel disabled, and if several
        /// entries match the last one wins.
        /// </summary>
        public void parseCancelSmartCasting(Object casting)
        {
            // Clear value
            m_cancelKeyCode = string.Empty;
            m_cancelPoint = Point.Empty;
            if (casting == null)
            {
                Log.SystemWarning("Cancel Smart Casting Obj Is: " + casting);
                return;
            }

            if (casting.ToString() != string.Empty && casting.ToString() != "")
            {
                string[] listValue = casting.ToString().Split(';');
                foreach (string value in listValue)
                {
                    string[] mid = value.Split(',');
                    // Check Smart Casting Element length .
                    if (mid.Length == 8)
                    {
                        try
                        {
                            // Define keycode
                            m_cancelKeyCode = mid[0] + GameHotkeyConstant.SEPARATOR;
                            // Default data
                            m_cancelPoint.X = StringHelper.ConvertToInt(mid[2]);
                            m_cancelPoint.Y = StringHelper.ConvertToInt(mid[3]);
                        }
                        catch (Exception ex)
                        {
                            Log.SystemErr("parseSmartCasting - parse occur exception.  " + ex.Message);
                        }
                    }
                    else
                    {
                        Log.SystemWarning("Cancel Smart Casting Length: " + mid.Length);
                    }
                }
            }
        }

        /// <summary>
        /// Only checks and logs the recognition script for the current package. Each missing
        /// prerequisite (package name, folder, file, content) logs a warning and returns early, and
        /// any exception is logged.
        /// </summary>
        private void InitRecognitionParameters()
        {
            try
            {
                if (controlMode != null && controlMode.IsOpenSmartFunc() && controlMode.getMainFrame().getWebUserHandler().isVipOne())
                {
                    string pkgName = controlMode.GetPackageNameAndMobileResolution();
                    if (string.IsNullOrEmpty(pkgName))
                    {
                        Log.UserWarning("Smart Casting Init Image Pic Warning => PackName Is Empty <=");
                        return;
                    }

                    string tempMacroFilePath = GameHotkeyConstant.GAME_SYSTEM_IMAGES_SAVED_FOLDER + pkgName;
                    if (!Directory.Exists(tempMacroFilePath))
                    {
                        Log.UserWarning("Smart Casting Init Image Pic Warning => File Not Exists <=");
                        return;
                    }

                    string filePath = tempMacroFilePath + Path.DirectorySeparatorChar + SmartMatchConstant.keyFileNmae;
                    if (!File.Exists(filePath))
                    {
                        Log.UserWarning("Smart Casting Init Image Pic Warning => Skeys File Not Exists <=");
                        return;
                    }

                    string script = FileOperate.ReadFile(filePath);
                    if (string.IsNullOrEmpty(script))
                    {
                        Log.UserWarning("Smart Casting Init Image Pic Warning => Script Is Empty <=");
                        return;
                    }

                    Log.UserInfo("Smart Casting Init Image Pic => Script:{ " + script + " } <=");
                }
            }
            catch (Exception ex)
            {
                Log.SystemErr("Smart Casting Init Image Pic Err =>[" + ex.Message + "]<=");
            }
        }

        /// <summary>
        /// Builds the color-seek element from a macro script. Each line matching either plugin name
        /// supplies a size and a list of A,R,G,B groups, and a later matching line replaces an
        /// earlier one. Entries with other counts are skipped. Parse failures, such as a missing
        /// second parameter or a component outside 0 to 255, are logged.
        /// </summary>
        private void LoadParameters(string script)
        {
            this._smartCastingImageSeekElement = null;
            // Literal backslash-n sequences become real line breaks so an escaped one-line script
            // splits into commands.
            script = script.Replace("\\n", "\n");
            string[] cmds = Regex.Split(script, MacroConstant.MACRO_COMMAND_LINE_BREAK, RegexOptions.IgnoreCase);
            foreach (string cmd in cmds)
            {
                if (StringHelper.IsNullOrEmpty(cmd))
                {
                    continue;
                }

                Match match = MacroConstant.checkValidCmd(cmd);
                if (null != match)
                {
                    string plugin = match.Groups[1].Value.Trim();
                    if (StringHelper.EqualsIgnoreCase(plugin, "多点找色")
                        || StringHelper.EqualsIgnoreCase(plugin, "MultiplePointsFC"))
                    {
                        string parameterData = match.Groups[2].Value.Trim();
                        if (parameterData != null)
                        {
                            parameterData = parameterData.Trim();
                        }
                        string[] arrPara = parameterData == null ? new string[0] : Regex.Split(parameterData, MacroConstant.MACRO_COMMAND_SEPARATOR_SPACE, RegexOptions.IgnoreCase);
                        if (arrPara.Length != 0)
                        {
                            try
                            {
                                // 50 is used only when the first parameter is empty. A non-numeric
                                // value parses to 0.
                                int maxStackSize = 50;
                                string argbString = string.Empty;
                                if (!string.IsNullOrEmpty(arrPara[0]))
                                {
                                    maxStackSize = StringHelper.ParseInt(arrPara[0], 0);
                                }
                                if (!string.IsNullOrEmpty(arrPara[1]))
                                {
                                    argbString = arrPara[1];
                                }

                                if (string.Empty == argbString)
                                {
                                    continue;
                                }

                                var argbList = new List<string>(argbString.Split(';'));
                                if (null != argbList && argbList.Count > 0)
                                {
                                    List<ColorARGB> seekList = new List<ColorARGB>();
                                    foreach (var item in argbList)
                                    {
                                        var colorVal = item.Split(',');
                                        if (colorVal.Length == 4)
                                        {
                                            seekList.Add(new ColorARGB()
                                            {
                                                A = byte.Parse(colorVal[0]),
                                                R = byte.Parse(colorVal[1]),
                                                G = byte.Parse(colorVal[2]),
                                                B = byte.Parse(colorVal[3]),
                                            });
                                        }
                                    }

                                    if (seekList.Count > 0)
                                    {
                                        this._smartCastingImageSeekElement = new ImageSeekForColorRGB.SmartCastingImageSeekElement(maxStackSize, seekList);
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                Log.SystemErr("Wilderness Brawl Load Image To Mat Err =>[" + ex.Message + "]<=");
                            }
                        }
                        else
                        {
                            Log.SystemWarning("Wilderness Brawl Load Image To Mat Handle Image Seek Macro Length Warning =>[Len = " + arrPara.Length + "]<= ");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Disables the cancel key until parseCancelSmartCasting runs again.
        /// </summary>
        public void clearCancelSmartCasting()
        {
            m_cancelKeyCode = string.Empty;
            m_cancelPoint = Point.Empty;
        }

        /// <summary>
        /// Origin for mapped touch offsets. It is set on each press and emptied by release.
        /// </summary>
        private Point keyCodeCenterPoint = Point.Empty;
        /// <summary>
        /// Center of the direction wheel, taken from the direction assembly in resetStatus.
        /// </summary>
        private Point _diectionCenterPoint = Point.Empty;
        private int castingRadius = GameHotkeyConstant.SMART_CASTING_RANGE_VAL_DEFAULT;
        private int _directionRadius = GameHotkeyConstant.SMART_CASTING_RANGE_VAL_DEFAULT;
        private Point mobileResolutionCenterPoint = Point.Empty;
        private Point m_movePoint = Point.Empty;
        /// <summary>
        /// Stored with the SEPARATOR suffix, matching the key codes used in the smart-cast map.
        /// </summary>
        private string m_cancelKeyCode = string.Empty;
        private Point m_cancelPoint = Point.Empty;
        /// <summary>
        /// False only between a cancel of an attack direction cast and the next release.
        /// </summary>
        private bool _isAttack = true;
        /// <summary>
        /// Last position sent for the cast. The touch-up, the cancel slide and zero-distance moves
        /// start from it.
        /// </summary>
        private Point _castingLatestPos = Point.Empty;
        private object _smartCastingSlideObj = new object();

        /// <summary>
        /// Lazily creates the map on first access. Callers clear it in place instead of replacing
        /// it.
        /// </summary>
        public ConcurrentDictionary<string, SmartCastingElement> getKeyCodeAndPointList()
        {
            if (keyCodeAndPointList == null)
            {
                keyCodeAndPointList = new ConcurrentDictionary<string, SmartCastingElement>();
            }

            return keyCodeAndPointList;
        }

        public GameControlMode ControlMode
        {
            get
            {
                return controlMode;
            }
        }

        public bool IsPress
        {
            get
            {
                return isPress;
            }
            set
            {
                isPress = value;
            }
        }

        public Point KeyCodeCenterPoint
        {
            get
            {
                return keyCodeCenterPoint;
            }
            set
            {
                keyCodeCenterPoint = value;
            }
        }

        public int CastingRadius
        {
            get
            {
                return castingRadius;
            }
            set
            {
                castingRadius = value;
            }
        }

        public bool IsLongPress
        {
            get
            {
                return isLongPress;
            }
            set
            {
                isLongPress = value;
            }
        }

        public bool IsControlDirection
        {
            get
            {
                return _isControlDirection;
            }
            set
            {
                _isControlDirection = value;
            }
        }

        /// <summary>
        /// Latest mouse position supplied by the caller. pressSmartCasting reads it, and while it
        /// is still (0,0) presses are refused.
        /// </summary>
        public Point MouseMovePoint
        {
            get
            {
                return m_movePoint;
            }
            set
            {
                m_movePoint = value;
            }
        }

        private GameControlMode controlMode;

        private string _tempKeyCode;

        private bool _clickPressFlag;

        /// <summary>
        /// Press timestamp from Constants.getCurrentTimeMillis, compared in release to enforce the
        /// 50 ms minimum hold.
        /// </summary>
        private double m_pressTimes;
    }
}
