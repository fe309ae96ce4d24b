/*
 * Turns right-button mouse movement into a virtual joystick drag on a mobile screen. The pointer's
 * angle and distance from the character center are mapped onto a circle around a configured key
 * center, and each resulting event is written into the control mode's send-point table and flushed
 * with doSendCoordinates. parseMouseClickMoveObj loads the settings and starts a background
 * worker; pressing builds a list of slide points and signals that worker, which replays them under
 * _threadLock, while drag and stop/keep-walk handlers send events under the same lock.
 * _breakSlideFlag is set before the lock is taken so a running replay ends early and yields. After
 * the button is released, a one-shot timer whose delay grows with drag distance sends the final
 * event.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Timers;
using EvlaZo.Common;
using EvlaZo.GameHotKey.Model;

namespace EvlaZo.GameHotKey.Control
{
  public class GameControlMouseRightMove
  {
    /// <summary>
    /// Joystick center on the mobile screen, read from config fields 2 and 3. While it is
    /// Point.Empty, a first press and rePressPoint send no drag sequence, and the circle
    /// conversions only log.
    /// </summary>
    private Point _keyCodeCenterPoint = Point.Empty;
    /// <summary>
    /// Origin for every pointer angle and distance. resetStatus sets it to the screen center
    /// shifted down by the vertical offset, and DynamicallyRefreshPos can replace it.
    /// </summary>
    private Point _characterCenterPoint = Point.Empty;
    private GameControlMode _controlMode;
    /// <summary>
    /// Created on first use by the accessor methods below. Each entry is a key code followed by
    /// GameHotkeyConstant.SEPARATOR.
    /// </summary>
    private ConcurrentBag<string> _rightMouseKeyCodeList = (ConcurrentBag<string>) null;
    private ConcurrentBag<string> _stopMovingKeyCodeList = (ConcurrentBag<string>) null;
    private ConcurrentBag<string> _keepMovingKeyCodeList = (ConcurrentBag<string>) null;
    /// <summary>
    /// Latest pointer position, set from outside through MousePanelPoint. Press and re-press use it
    /// as the drag target.
    /// </summary>
    private Point _mousePanelPoint = Point.Empty;
    /// <summary>
    /// Position of the last event sent. Every event type 1 reuses it, so it must stay current after
    /// each send.
    /// </summary>
    private Point _mouseRightMoveLastestPos = Point.Empty;
    /// <summary>
    /// Joystick radius in mobile pixels, from half of config field 7 after conversion by the
    /// control mode.
    /// </summary>
    private int _mouseMoveRadius = 150;
    /// <summary>
    /// Outer clamp for pointer distance. resetStatus replaces it with half the shorter screen side,
    /// e.g. 540 for 1920x1080.
    /// </summary>
    private int _mobileResolutionRadius = GameHotkeyConstant.SMART_CASTING_RANGE_VAL_MAX;
    private int _mobileResolution_W;
    private int _mobileResolution_H;
    /// <summary>
    /// Milliseconds used as a sleep and as a point delay. Set to 100 minus config field 9 when the
    /// result is within 0..100.
    /// </summary>
    private int _operationResponseSpeed = 100;
    /// <summary>
    /// Maximum angular correction in degrees used by CalSpecicalCircle; zero disables the
    /// correction.
    /// </summary>
    private int _mouseCorrectionVal = 17;
    /// <summary>
    /// Scales pointer distance to joystick distance: _mouseMoveRadius / _mobileResolutionRadius,
    /// e.g. 150 / 540 ≈ 0.278.
    /// </summary>
    private float _radiusRatio = 0.5f;
    /// <summary>
    /// Milliseconds of release delay per pixel of pointer distance. Config field 8 divided by 10,
    /// e.g. 42 gives 4.2.
    /// </summary>
    private float _moveInertiaSpeed = 4.2f;
    /// <summary>
    /// Written as a side effect of every calTwoPointsRad call, so it reflects the last angle
    /// computed.
    /// </summary>
    private long _moveReleaseDelayTime;
    /// <summary>
    /// True from the first press sequence until an event type 1 ends it and its key entries are
    /// removed.
    /// </summary>
    private bool _mouseRightDwonOrUpFlag;
    private bool _mouseRightPressFlag;
    /// <summary>
    /// Press handlers act only when this is true and release handlers only when it is false, so
    /// callers set it to match the event they route.
    /// </summary>
    private bool _isHoldOnPressFlag;
    /// <summary>
    /// Polled by the worker between slide points; any sender sets it before waiting on _threadLock
    /// so the replay stops and frees the lock.
    /// </summary>
    private bool _breakSlideFlag;
    private Thread _sendSlidePosThread;
    private AutoResetEvent _sendSlidePosThreadWait;
    private bool _stopSendSlidePosThreadFlag;
    /// <summary>
    /// Shared between CalMouseRightMoverSlideSpeed and the worker, and only touched while
    /// _threadLock is held.
    /// </summary>
    private List<XYPoint> _slidePosList;
    /// <summary>
    /// Template that is deep-copied for each slide entry, so every entry in the list is a separate
    /// object.
    /// </summary>
    private XYPoint _slidePosElement;
    /// <summary>
    /// While true, pressMouseClickMove and dragMouseMove send nothing.
    /// </summary>
    private bool _stopMovingFlag;
    /// <summary>
    /// Toggled by the keep-walk key. When false, releasing the right button schedules no release
    /// timer, and a pending timer does nothing.
    /// </summary>
    private bool _keepMovingFlag = true;
    /// <summary>
    /// When set from outside, the stop-walk handlers only update flags and input tags and send no
    /// events.
    /// </summary>
    private bool _smartCastingStopMovePressOrReleaseFlag;
    private System.Timers.Timer _moveReleaseTimer;
    /// <summary>
    /// Serializes slide replay with the handlers that send events, so two event sequences do not
    /// interleave.
    /// </summary>
    private object _threadLock;
    /// <summary>
    /// Config field 11; when false, rePressPoint does nothing.
    /// </summary>
    private bool _resumeMovement = true;
    /// <summary>
    /// Config field 12. Enables a minimum joystick radius of 40 and a start point 10 pixels from
    /// the key center.
    /// </summary>
    private bool _compatibilityModeFlag;

    /// <summary>
    /// Creates the lock, a non-signalled wait handle and an empty slide list; the worker thread
    /// starts only in Init_SendSlidePos.
    /// </summary>
    public GameControlMouseRightMove(GameControlMode controlMode)
    {
        this._controlMode = controlMode;
        this._threadLock = new object();
        this._sendSlidePosThreadWait = new AutoResetEvent(false);
        this._slidePosList = new List<XYPoint>();
        this._slidePosElement = new XYPoint(0, 0, 0, 0);
    }

    /// <summary>
    /// Resets all movement flags to their defaults. The worker is created only once; later calls
    /// find the thread reference set and only reset the flags. It is a background thread, so it
    /// does not keep the process alive.
    /// </summary>
    private void Init_SendSlidePosThread()
    {
        this._breakSlideFlag = false;
        this._stopSendSlidePosThreadFlag = false;
        this._stopMovingFlag = false;
        this._isHoldOnPressFlag = false;
        this._mouseRightDwonOrUpFlag = false;
        this._mouseRightPressFlag = false;
        this._keepMovingFlag = true;
        this._smartCastingStopMovePressOrReleaseFlag = false;
        if (this._sendSlidePosThread != null)
            return;
        this._sendSlidePosThread = new Thread(new ThreadStart(this.Start_SendSlidePos));
        this._sendSlidePosThread.IsBackground = true;
        this._sendSlidePosThread.Start();
    }

    /// <summary>
    /// Ends any slide and pending release timer while keeping the worker alive. If a sequence is
    /// active, it sends event type 1 at the last position and removes the move key's entries from
    /// the send table and key-number map, then restores the same flag defaults as
    /// Init_SendSlidePos.
    /// </summary>
    public void StopForPause_SendSlidePosThread()
    {
        if (this._sendSlidePosThread == null)
            return;
        this._breakSlideFlag = true;
        this.stopMouseMoveReleaseTimer();
        if (this._mouseRightDwonOrUpFlag)
        {
            this.sendMouseEventToMobile(new XYPoint(1, this._mouseRightMoveLastestPos.X, this._mouseRightMoveLastestPos.Y, 0));
            Constants.RemoveKeyFromConcurrentDictionary(this._controlMode.getSendPoints(), this._controlMode.getExistingKeyNumber(GameHotkeyConstant.VIRTUAL_CODE_MOUSE_CLICK_MOVE));
            this._controlMode.removeKeyNumMapsByCode(GameHotkeyConstant.VIRTUAL_CODE_MOUSE_CLICK_MOVE);
            this._mouseRightDwonOrUpFlag = false;
        }
        this._breakSlideFlag = false;
        this._stopSendSlidePosThreadFlag = false;
        this._stopMovingFlag = false;
        this._isHoldOnPressFlag = false;
        this._mouseRightPressFlag = false;
        this._keepMovingFlag = true;
        this._smartCastingStopMovePressOrReleaseFlag = false;
    }

    /// <summary>
    /// Locks on this, as parseMouseClickMoveObj does, so teardown and configuration cannot
    /// interleave. The key lists are cleared even when no worker exists.
    /// </summary>
    public void StopAndClear()
    {
        lock (this)
        {
            if (this._sendSlidePosThread != null)
            {
                this._breakSlideFlag = true;
                try
                {
                    lock (this._threadLock)
                    {
                        // The stop flag is set before the signal, so the worker sees it as soon as
                        // it wakes and leaves its loop instead of replaying.
                        this._stopSendSlidePosThreadFlag = true;
                        this._sendSlidePosThreadWait.Set();
                    }
                    // Join runs after _threadLock is released, so a worker waiting on that lock can
                    // finish and then see the stop flag; the break flag set above makes any slide
                    // in progress end quickly.
                    if (this._sendSlidePosThread.IsAlive)
                        this._sendSlidePosThread.Join();
                    // Clearing the reference lets the next Init_SendSlidePos start a fresh worker.
                    lock (this._threadLock)
                    {
                        this._sendSlidePosThread = (Thread) null;
                        this._slidePosList.Clear();
                    }
                }
                catch (Exception ex)
                {
                    Log.UserErr("Stop And Clear Send Slide Pos Thread Err. " + ex.ToString());
                }
            }
            Constants.ClearBag(this.StopMovingKeyCodeList());
            Constants.ClearBag(this.RightMouseKeyCodeList());
            Constants.ClearBag(this.KeepMovingKeyCodeList());
        }
    }

    private void Start_SendSlidePos()
    {
        // Each signal triggers one replay pass: every stored point is sent as event type 0 at its
        // coordinates, then the worker sleeps that point's delay. With 10 points at 100 ms, the
        // lock is held for about one second unless the break flag cuts the pass short. Any
        // exception ends the worker; the thread field keeps its reference, so Init_SendSlidePos
        // will not start another one until StopAndClear clears it.
        try
        {
            while (true)
            {
                this._sendSlidePosThreadWait.WaitOne();
                // Clears a break request left over from before the signal, so it cannot cancel the
                // new pass.
                if (this._breakSlideFlag)
                    this._breakSlideFlag = false;
                if (!this._stopSendSlidePosThreadFlag)
                {
                    lock (this._threadLock)
                    {
                        if (this._slidePosList != null)
                        {
                            if (this._slidePosList.Count > 0)
                            {
                                for (int index = 0; index < this._slidePosList.Count; ++index)
                                {
                                    if (!this._breakSlideFlag)
                                    {
                                        // The latest position is updated before sending, so a
                                        // later event type 1 ends the drag where the replay
                                        // stopped.
                                        this._mouseRightMoveLastestPos.X = this._slidePosList[index].X;
                                        this._mouseRightMoveLastestPos.Y = this._slidePosList[index].Y;
                                        this.sendMouseEventToMobile(new XYPoint(0, this._mouseRightMoveLastestPos.X, this._mouseRightMoveLastestPos.Y, 0));
                                        Thread.Sleep(this._slidePosList[index].Delay);
                                    }
                                    else
                                        break;
                                }
                            }
                        }
                    }
                }
                else
                    break;
            }
        }
        catch (Exception ex)
        {
            Log.SystemErr("Mouse Right Move Start Send Slide Pos Err. " + ex.Message);
        }
    }

    /// <summary>
    /// With 1920x1080 and an offset of 0, the character center is (960,540) and the clamp radius is
    /// 540. _radiusRatio is not recomputed here; parseMouseClickMoveObj calls this first so that
    /// the ratio it computes uses the current radius.
    /// </summary>
    public void resetStatus()
    {
      this._mobileResolution_W = this._controlMode.getScreenResolutionW();
      this._mobileResolution_H = this._controlMode.getScreenResolutionH();
      int centerX = this._mobileResolution_W / 2;
      int centerY = this._mobileResolution_H / 2 + this._controlMode.MobaControlCenterVerticalPointOffset;
      this._characterCenterPoint.X = centerX;
      this._characterCenterPoint.Y = centerY;
      this._mobileResolutionRadius = this._mobileResolution_W <= this._mobileResolution_H ? this._mobileResolution_W / 2 : this._mobileResolution_H / 2;
      this._mouseCorrectionVal = this._controlMode.MobaControlMouseCorrectParOffset;
    }

    /// <summary>
    /// Only the origin moves; the clamp radius and ratio stay as resetStatus and parsing left them.
    /// </summary>
    public void DynamicallyRefreshPos(Point pos) => this._characterCenterPoint = pos;

    /// <summary>
    /// Handles a right-button press event. It acts only when HoldOnPressFlag is true, the key is
    /// not already in the operation input, a pointer position is known, keys are enabled and the
    /// key is a registered right-button code. It returns true only when it sent a drag sequence or
    /// a direct move.
    /// </summary>
    public bool pressMouseClickMove(string keyCode)
    {
        if (this.HoldOnPressFlag && !Constants.ContainKeyInTag(this._controlMode.getOperInput(), keyCode) && !(Point.Empty == this.MousePanelPoint) && this._controlMode.getKeyEnabled() && Constants.ContainKeyInTag(this.RightMouseKeyCodeList(), keyCode))
        {
            // If the VIP check fails, the method returns before any state changes.
            if (!this._controlMode.getMainFrame().getWebUserHandler().isVipOne())
                return false;
            this._controlMode.setOperInput(keyCode);
            this._mouseRightPressFlag = true;
            this.stopMouseMoveReleaseTimer();
            // Set before waiting for the lock so that a replay in progress stops and releases it.
            this._breakSlideFlag = true;
            lock (this._threadLock)
            {
                if (this._stopMovingFlag)
                    return false;
                // Starting a new sequence: event type 1 at the last position, a response-speed
                // pause, event type 2 at the key center (or the compatibility start point), then a
                // slide list from there toward the mapped pointer point, which the worker replays.
                // If the key center is empty, only the first event is sent and false is returned.
                if (!this._mouseRightDwonOrUpFlag)
                {
                    this.sendMouseEventToMobile(new XYPoint(1, this._mouseRightMoveLastestPos.X, this._mouseRightMoveLastestPos.Y, 0));
                    this._breakSlideFlag = false;
                    this._keepMovingFlag = true;
                    if (Point.Empty != this._keyCodeCenterPoint)
                    {
                        this._mouseRightMoveLastestPos = this._keyCodeCenterPoint;
                        Thread.Sleep(this._operationResponseSpeed);
                        this.CheckCompatibilityModeByFlag();
                        // This point carries Delay = _operationResponseSpeed, so
                        // sendMouseEventToMobile sleeps that long again after sending, still
                        // holding the lock.
                        this.sendMouseEventToMobile(new XYPoint(2, this._mouseRightMoveLastestPos.X, this._mouseRightMoveLastestPos.Y, this._operationResponseSpeed));
                        Point positionByFlag = this.calCircleConversion(this.MousePanelPoint);
                        this.CalMouseRightMoverSlideSpeed(positionByFlag, this._mouseRightMoveLastestPos, this._operationResponseSpeed);
                        this._sendSlidePosThreadWait.Set();
                        this._mouseRightDwonOrUpFlag = true;
                        return true;
                    }
                }
                else
                {
                    // A sequence is still active (for example, a release timer was stopped above),
                    // so the joystick jumps straight to the mapped pointer point.
                    Point positionByFlag = this.calCircleConversion(this.MousePanelPoint);
                    this._mouseRightMoveLastestPos = positionByFlag;
                    this.sendMouseEventToMobile(new XYPoint(0, this._mouseRightMoveLastestPos.X, this._mouseRightMoveLastestPos.Y, 0));
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// The break flag is set even when the guard returns, so any replay is cut off. Then the latest
    /// mapped pointer point is sent as event type 0, but only during an active, unstopped sequence
    /// with the right button held.
    /// </summary>
    public void dragMouseMove(Point mouseOnPanelPos)
    {
      this._breakSlideFlag = true;
      lock (this._threadLock)
      {
        if (!this._mouseRightPressFlag || !(Point.Empty != mouseOnPanelPos) || this._stopMovingFlag || !this._mouseRightDwonOrUpFlag)
          return;
        Point positionByFlag = this.calCircleConversion(mouseOnPanelPos);
        this._mouseRightMoveLastestPos = positionByFlag;
        this.sendMouseEventToMobile(new XYPoint(0, this._mouseRightMoveLastestPos.X, this._mouseRightMoveLastestPos.Y, 0));
      }
    }

    /// <summary>
    /// Handles a right-button release event routed while HoldOnPressFlag is false. It removes the
    /// key from the operation input so it can be pressed again. The sequence stays active: it ends
    /// later through the timer if keep-walking is on, or otherwise by releasePoint.
    /// </summary>
    public bool releaseMouseClickMove(string keyCode)
    {
        if (this.HoldOnPressFlag || !Constants.ContainKeyInTag(this._controlMode.getOperInput(), keyCode) || !Constants.ContainKeyInTag(this.RightMouseKeyCodeList(), keyCode))
            return false;
        if (!this._controlMode.getMainFrame().getWebUserHandler().isVipOne())
            return false;
        Constants.RemoveKeyFromBag(this._controlMode.getOperInput(), keyCode);
        this._mouseRightPressFlag = false;
        if (this._keepMovingFlag)
            this.sendMouseMoveReleaseTimer();
        return true;
    }

    /// <summary>
    /// Stop-walk press: sets _stopMovingFlag so drags and presses are ignored. With the right
    /// button held, it sends event type 1 but keeps the sequence flag set so the release can resume
    /// it; otherwise releasePoint ends the sequence.
    /// </summary>
    public bool pressMouseClickMoveStopWalk(string keyCode)
    {
        if (!this.HoldOnPressFlag || Constants.ContainKeyInTag(this._controlMode.getOperInput(), keyCode) || !Constants.ContainKeyInTag(this.StopMovingKeyCodeList(), keyCode))
            return false;
        if (!this._controlMode.getMainFrame().getWebUserHandler().isVipOne())
            return false;
        this._controlMode.setOperInput(keyCode);
        this._stopMovingFlag = true;
        if (!this.SmartCastingStopMovePressOrReleaseFlag)
        {
            if (this._mouseRightPressFlag)
            {
                this._breakSlideFlag = true;
                lock (this._threadLock)
                    this.sendMouseEventToMobile(new XYPoint(1, this._mouseRightMoveLastestPos.X, this._mouseRightMoveLastestPos.Y, 0));
            }
            else
                this.releasePoint();
        }
        return true;
    }

    /// <summary>
    /// Stop-walk release: if the right button is still held, rePressPoint restarts the drag toward
    /// the current pointer; otherwise the sequence flag is just cleared, since the press already
    /// ended it.
    /// </summary>
    public bool releaseMouseClickMoveStopWalk(string keyCode)
    {
        if (this.HoldOnPressFlag || !Constants.ContainKeyInTag(this._controlMode.getOperInput(), keyCode) || !Constants.ContainKeyInTag(this.StopMovingKeyCodeList(), keyCode))
            return false;
        if (!this._controlMode.getMainFrame().getWebUserHandler().isVipOne())
            return false;
        Constants.RemoveKeyFromBag(this._controlMode.getOperInput(), keyCode);
        if (!this.SmartCastingStopMovePressOrReleaseFlag)
        {
            if (this._mouseRightPressFlag)
                this.rePressPoint();
            else
                this._mouseRightDwonOrUpFlag = false;
        }
        this._stopMovingFlag = false;
        return true;
    }

    /// <summary>
    /// Each press flips keep-walking. Example: off, then the right button is released, so no timer
    /// runs and the sequence stays active; the next press turns it on and, with the button up,
    /// releasePoint ends the sequence.
    /// </summary>
    public bool PressMouseRightMoveKeepWalk(string keyCode)
    {
        if (!this.HoldOnPressFlag || Constants.ContainKeyInTag(this._controlMode.getOperInput(), keyCode) || !Constants.ContainKeyInTag(this.KeepMovingKeyCodeList(), keyCode))
            return false;
        if (!this._controlMode.getMainFrame().getWebUserHandler().isVipOne())
            return false;
        this._controlMode.setOperInput(keyCode);
        this._keepMovingFlag = !this._keepMovingFlag;
        if (this._keepMovingFlag && !this._mouseRightPressFlag)
            this.releasePoint();
        return true;
    }

    /// <summary>
    /// Only clears the key from the operation input, which the press handler needs before it can
    /// fire again.
    /// </summary>
    public bool ReleaseMouseRightMoveKeepWalk(string keyCode)
    {
        if (this.HoldOnPressFlag || !Constants.ContainKeyInTag(this._controlMode.getOperInput(), keyCode) || !Constants.ContainKeyInTag(this.KeepMovingKeyCodeList(), keyCode))
            return false;
        if (!this._controlMode.getMainFrame().getWebUserHandler().isVipOne())
            return false;
        Constants.RemoveKeyFromBag(this._controlMode.getOperInput(), keyCode);
        return true;
    }

    /// <summary>
    /// Ends the sequence immediately: sends event type 1 at the last position, drops the move key's
    /// send entries and key-number mapping, and resets keep-walking to on.
    /// </summary>
    public void releasePoint()
    {
        this._breakSlideFlag = true;
        this._keepMovingFlag = true;
        lock (this._threadLock)
        {
            this.sendMouseEventToMobile(new XYPoint(1, this._mouseRightMoveLastestPos.X, this._mouseRightMoveLastestPos.Y, 0));
            Constants.RemoveKeyFromConcurrentDictionary(this._controlMode.getSendPoints(), this._controlMode.getExistingKeyNumber(GameHotkeyConstant.VIRTUAL_CODE_MOUSE_CLICK_MOVE));
            this._controlMode.removeKeyNumMapsByCode(GameHotkeyConstant.VIRTUAL_CODE_MOUSE_CLICK_MOVE);
            this._mouseRightDwonOrUpFlag = false;
        }
    }

    /// <summary>
    /// Replays the first-press sequence from the key center toward the current pointer. The break
    /// flag is cleared once the lock is held, because the old replay has finished by then, so the
    /// new list can play.
    /// </summary>
    public void rePressPoint()
    {
      if (!this._resumeMovement)
        return;
      this._breakSlideFlag = true;
      lock (this._threadLock)
      {
        this._breakSlideFlag = false;
        if (Point.Empty == this._keyCodeCenterPoint)
          return;
        this.sendMouseEventToMobile(new XYPoint(1, this._mouseRightMoveLastestPos.X, this._mouseRightMoveLastestPos.Y, 0));
        this._mouseRightMoveLastestPos = this._keyCodeCenterPoint;
        Thread.Sleep(this._operationResponseSpeed);
        this.CheckCompatibilityModeByFlag();
        this.sendMouseEventToMobile(new XYPoint(2, this._mouseRightMoveLastestPos.X, this._mouseRightMoveLastestPos.Y, this._operationResponseSpeed));
        Point positionByFlag = this.calCircleConversion(this.MousePanelPoint);
        this.CalMouseRightMoverSlideSpeed(positionByFlag, this._mouseRightMoveLastestPos, this._operationResponseSpeed);
        this._sendSlidePosThreadWait.Set();
        this._mouseRightDwonOrUpFlag = true;
      }
    }

    /// <summary>
    /// Acts only during an active sequence and replaces any earlier timer. The timer fires once
    /// because AutoReset is false. The interval is the delay calTwoPointsRad last computed, e.g.
    /// 100 px × 4.2 = 420 ms.
    /// </summary>
    private void sendMouseMoveReleaseTimer()
    {
        if (!this._mouseRightDwonOrUpFlag)
            return;
        this.stopMouseMoveReleaseTimer();
        this._moveReleaseTimer = new System.Timers.Timer();
        this._moveReleaseTimer.AutoReset = false;
        this._moveReleaseTimer.Enabled = true;
        this._moveReleaseTimer.Interval = (double) this._moveReleaseDelayTime;
        this._moveReleaseTimer.Elapsed += new ElapsedEventHandler(this.doSendMouseMoveRelease);
        this._moveReleaseTimer.Start();
    }

    /// <summary>
    /// Timer callback that ends the sequence like releasePoint does, except that keep-walking is
    /// left unchanged.
    /// </summary>
    private void doSendMouseMoveRelease(object source, ElapsedEventArgs e)
    {
        // The elapsed handler runs on a thread-pool thread and takes _threadLock. If keep-walking
        // was turned off meanwhile, the touch is left down.
        if (!this._keepMovingFlag)
            return;
        this._breakSlideFlag = true;
        lock (this._threadLock)
        {
            this.sendMouseEventToMobile(new XYPoint(1, this._mouseRightMoveLastestPos.X, this._mouseRightMoveLastestPos.Y, 0));
            Constants.RemoveKeyFromConcurrentDictionary(this._controlMode.getSendPoints(), this._controlMode.getExistingKeyNumber(GameHotkeyConstant.VIRTUAL_CODE_MOUSE_CLICK_MOVE));
            this._controlMode.removeKeyNumMapsByCode(GameHotkeyConstant.VIRTUAL_CODE_MOUSE_CLICK_MOVE);
            this._mouseRightDwonOrUpFlag = false;
        }
    }

    /// <summary>
    /// Close stops and disposes the timer; setting it to null lets the next schedule create a new
    /// one.
    /// </summary>
    private void stopMouseMoveReleaseTimer()
    {
        if (this._moveReleaseTimer == null)
            return;
        this._moveReleaseTimer.Close();
        this._moveReleaseTimer = (System.Timers.Timer) null;
    }

    /// <summary>
    /// In compatibility mode, the start point moves from the key center to a point 10 pixels away
    /// in the pointer's corrected direction. It is skipped when that conversion returns
    /// Point.Empty.
    /// </summary>
    private void CheckCompatibilityModeByFlag()
    {
        if (!this._compatibilityModeFlag)
            return;
        Point converByCompatibility = this.CheckCircleConversionByFirstDown(this.MousePanelPoint, 10);
        if (!(Point.Empty != converByCompatibility))
            return;
        this._mouseRightMoveLastestPos = converByCompatibility;
    }

        /// <summary>
        /// Fills the slide list with 9 evenly spaced points from scrPos toward targetPos, followed
        /// by the target itself, all with delay speed. Example: (200,800) to (300,800): distance
        /// 100, angle 0, step 10, points x = 210..290, then (300,800). Because the step is floored,
        /// a distance of 105 gives a last intermediate point at 90 pixels.
        /// </summary>
        private void CalMouseRightMoverSlideSpeed(Point targetPos, Point scrPos, int speed)
        {
            try
            {
                float dx = (float)(targetPos.X - scrPos.X);
                float dy = (float)(targetPos.Y - scrPos.Y);
                float distance = (float)Math.Sqrt(Math.Pow(dx, 2.0) + Math.Pow(dy, 2.0));
                // A target equal to the source makes distance zero, and Acos then returns NaN. Only
                // the final entry is added in that case, because distance is below 10.
                float angle = (float)Math.Acos((double)dx / distance);
                // Screen y grows downward, so a target above the source needs a negative angle for
                // Sin to move upward.
                if (scrPos.Y > targetPos.Y)
                    angle = -angle;
                // Cleared here under the caller's _threadLock, so the worker never reads a
                // half-built list.
                this._slidePosList.Clear();
                XYPoint deepCopy;
                if (distance >= 10.0)
                {
                    int step = (int)Math.Floor(distance / 10.0);
                    for (int index = 1; index < 10; ++index)
                    {
                        double offsetX = Math.Cos((double)angle) * (double)step * (double)index;
                        double offsetY = Math.Sin((double)angle) * (double)step * (double)index;
                        deepCopy = GameHotkeyConstant.DeepCopyByBinary<XYPoint>(this._slidePosElement);
                        deepCopy.EventType = 0;
                        deepCopy.X = (int)((double)scrPos.X + offsetX);
                        deepCopy.Y = (int)((double)scrPos.Y + offsetY);
                        deepCopy.Delay = speed;
                        this._slidePosList.Add(deepCopy);
                    }
                }
                deepCopy = GameHotkeyConstant.DeepCopyByBinary<XYPoint>(this._slidePosElement);
                deepCopy.EventType = 1;
                deepCopy.X = targetPos.X;
                deepCopy.Y = targetPos.Y;
                deepCopy.Delay = speed;
                this._slidePosList.Add(deepCopy);
            }
            catch (Exception ex)
            {
                Log.SystemErr("Cal Mouse Right Mover Slide Speed Pos Err:" + ex.ToString());
            }
        }

    /// <summary>
    /// Keeps the pointer between 30 pixels and the clamp radius from the character center and
    /// applies the angular correction. It returns a point at a fixed distance
    /// (centerPosOffsetRadius) from the key center, so only the direction is carried over. If a
    /// center or the ratio is unset, it logs and returns the clamped pointer point unchanged.
    /// </summary>
    public Point CheckCircleConversionByFirstDown(Point mouseMovePoint, int centerPosOffsetRadius)
    {
        Point point = Point.Empty;
        Point points = this.CheckMousePointDownMaxAndMinCircle(mouseMovePoint);
        if (Point.Empty != points)
            point = points;
        else
            point = mouseMovePoint;
        float specicalCircle = this.CalSpecicalCircle(point, this._mouseCorrectionVal);
        if (Point.Empty != this._characterCenterPoint && (double) this._radiusRatio != 0.0 && Point.Empty != this._keyCodeCenterPoint)
        {
            double rad = this.calTwoPointsRad((float) this._characterCenterPoint.X, (float) this._characterCenterPoint.Y, (float) point.X, (float) point.Y);
            if ((double) specicalCircle != 0.0)
            {
                // Converts the correction from degrees to radians (π/180).
                double offsetRad = 0.017453292519943295 * (double) specicalCircle;
                rad += offsetRad;
            }
            point = this.calPointOnCircle((float) this._keyCodeCenterPoint.X, (float) this._keyCodeCenterPoint.Y, (float) centerPosOffsetRadius, rad);
        }
        else
            Log.SystemErr("calCircleConversion err.{mobileResolutionCenterPoint = " + (object) this._characterCenterPoint + "}.{radiusPix = " + (object) this._radiusRatio + "}.{_keyCodeCenterPoint = " + (object) this._keyCodeCenterPoint + "}.");
        return point;
    }

    /// <summary>
    /// Maps the pointer to joystick coordinates. Example: center (960,540), pointer (1160,540),
    /// ratio 0.278 gives distance 200 and R ≈ 55.6 at angle 0, so the key center (300,800) maps to
    /// (355,800). A pointer exactly on the character center returns the last sent position.
    /// </summary>
    public Point calCircleConversion(Point mouseMovePoint)
    {
        Point point = Point.Empty;
        Point points = this.calMouseMoveIsOutOfCircle(mouseMovePoint);
        if (Point.Empty != points)
            point = points;
        else
            point = mouseMovePoint;
        float specicalCircle = this.CalSpecicalCircle(point, this._mouseCorrectionVal);
        if (Point.Empty != this._characterCenterPoint && (double) this._radiusRatio != 0.0 && Point.Empty != this._keyCodeCenterPoint)
        {
            float distance = this.calTwoPointsDistance((float) this._characterCenterPoint.X, (float) this._characterCenterPoint.Y, (float) point.X, (float) point.Y);
            if ((double) distance == 0.0)
                return this._mouseRightMoveLastestPos;
            double rad = this.calTwoPointsRad((float) this._characterCenterPoint.X, (float) this._characterCenterPoint.Y, (float) point.X, (float) point.Y);
            float R = distance * this._radiusRatio;
            if ((double) specicalCircle != 0.0)
            {
                double offsetRad = 0.017453292519943295 * (double) specicalCircle;
                rad += offsetRad;
            }
            // Compatibility mode keeps the joystick at least 40 pixels from its center, so small
            // pointer offsets still register as movement.
            if (this._compatibilityModeFlag && (double) R <= 40.0)
                R = 40f;
            point = this.calPointOnCircle((float) this._keyCodeCenterPoint.X, (float) this._keyCodeCenterPoint.Y, R, rad);
        }
        else
            Log.SystemErr("calCircleConversion err.{mobileResolutionCenterPoint = " + (object) this._characterCenterPoint + "}.{radiusPix = " + (object) this._radiusRatio + "}.{_keyCodeCenterPoint = " + (object) this._keyCodeCenterPoint + "}.");
        return point;
    }

    /// <summary>
    /// Returns a signed angle correction in degrees: min(|r·cos a|, |r·sin a|). It is zero on the
    /// axes and largest on the diagonals, e.g. 17 × 0.707 ≈ 12 degrees at 45°. It is negative when
    /// the pointer is upper-right or lower-left of the character center, and 0 when the center is
    /// empty or the radius is 0.
    /// </summary>
    private float CalSpecicalCircle(Point mouseMovePoint, int radius)
    {
        float offset = 0.0f;
        if (Point.Empty != this._characterCenterPoint && radius != 0)
        {
            float dx = (float) (mouseMovePoint.X - this._characterCenterPoint.X);
            float dy = (float) (mouseMovePoint.Y - this._characterCenterPoint.Y);
            float distance = (float) Math.Sqrt(Math.Pow((double) dx, 2.0) + Math.Pow((double) dy, 2.0));
            // A mouse point on the character center gives distance = 0 and a NaN angle. That NaN
            // then carries through the offset.
            float angle = (float) Math.Acos((double) dx / (double) distance);
            // The angle's sign is irrelevant here, because only absolute values of its cosine and
            // sine are used.
            if ((double) this._characterCenterPoint.Y < (double) mouseMovePoint.Y)
                angle = -angle;
            float cosOffset = (float) Math.Abs((double) radius * Math.Cos((double) angle));
            float sinOffset = (float) Math.Abs((double) radius * Math.Sin((double) angle));
            offset = cosOffset;
            if ((double) cosOffset > (double) sinOffset)
                offset = sinOffset;
            if (this._characterCenterPoint.Y > mouseMovePoint.Y && this._characterCenterPoint.X < mouseMovePoint.X || this._characterCenterPoint.Y < mouseMovePoint.Y && this._characterCenterPoint.X > mouseMovePoint.X)
                offset = -offset;
        }
        return offset;
    }

    /// <summary>
    /// Returns Point.Empty when the pointer is inside the clamp circle, telling callers to use the
    /// raw pointer. Example: radius 540, center (960,540), pointer (1700,540) gives distance 740
    /// and returns (1500,540).
    /// </summary>
    public Point calMouseMoveIsOutOfCircle(Point mouseMovePoint)
    {
        if (Point.Empty != this._characterCenterPoint && Math.Sqrt(Math.Pow((double) (this._characterCenterPoint.X - mouseMovePoint.X), 2.0) + Math.Pow((double) (this._characterCenterPoint.Y - mouseMovePoint.Y), 2.0)) > (double) this._mobileResolutionRadius)
        {
            double rad = this.calTwoPointsRad((float) this._characterCenterPoint.X, (float) this._characterCenterPoint.Y, (float) mouseMovePoint.X, (float) mouseMovePoint.Y);
            return this.calPointOnCircle((float) this._characterCenterPoint.X, (float) this._characterCenterPoint.Y, (float) this._mobileResolutionRadius, rad);
        }
        return Point.Empty;
    }

    /// <summary>
    /// Like calMouseMoveIsOutOfCircle, but it also pushes points closer than 30 pixels out to 30,
    /// so a first press near the character center still has a usable direction.
    /// </summary>
    public Point CheckMousePointDownMaxAndMinCircle(Point mouseMovePoint)
    {
      if (!(Point.Empty != this._characterCenterPoint))
        return Point.Empty;
      if (Math.Sqrt(Math.Pow((double) (this._characterCenterPoint.X - mouseMovePoint.X), 2.0) + Math.Pow((double) (this._characterCenterPoint.Y - mouseMovePoint.Y), 2.0)) > (double) this._mobileResolutionRadius)
      {
        double rad = this.calTwoPointsRad((float) this._characterCenterPoint.X, (float) this._characterCenterPoint.Y, (float) mouseMovePoint.X, (float) mouseMovePoint.Y);
        return this.calPointOnCircle((float) this._characterCenterPoint.X, (float) this._characterCenterPoint.Y, (float) this._mobileResolutionRadius, rad);
      }
      if (Math.Sqrt(Math.Pow((double) (this._characterCenterPoint.X - mouseMovePoint.X), 2.0) + Math.Pow((double) (this._characterCenterPoint.Y - mouseMovePoint.Y), 2.0)) >= 30.0)
        return Point.Empty;
      double rad1 = this.calTwoPointsRad((float) this._characterCenterPoint.X, (float) this._characterCenterPoint.Y, (float) mouseMovePoint.X, (float) mouseMovePoint.Y);
      return this.calPointOnCircle((float) this._characterCenterPoint.X, (float) this._characterCenterPoint.Y, 30f, rad1);
    }

    public float calTwoPointsDistance(float px1, float py1, float px2, float py2)
    {
      float dx = px2 - px1;
      // The reversed sign of dy does not affect the distance.
      float dy = py1 - py2;
      return (float) Math.Sqrt(Math.Pow((double) dx, 2.0) + Math.Pow((double) dy, 2.0));
    }

    /// <summary>
    /// Returns the angle from (px1,py1) to (px2,py2) in screen terms: Acos gives 0..π, and it is
    /// negated when the target lies above, so Cos and Sin of the result reproduce the direction
    /// with y pointing down.
    /// </summary>
    public double calTwoPointsRad(float px1, float py1, float px2, float py2)
    {
      float dx = px2 - px1;
      float dy = py1 - py2;
      float d = (float) Math.Sqrt(Math.Pow((double) dx, 2.0) + Math.Pow((double) dy, 2.0));
      // Side effect: every angle computed also resets the release delay, e.g. distance 200 × 4.2 =
      // 840 ms. The delay therefore follows the most recent point converted.
      this._moveReleaseDelayTime = (long) ((double) this._moveInertiaSpeed * (double) d);
      double rad = (double) (float) Math.Acos((double) dx / (double) d);
      if ((double) py2 < (double) py1)
        rad = -rad;
      return rad;
    }

    public Point calPointOnCircle(float centerX, float centerY, float R, double rad)
    {
      // Results are cast to int, which truncates toward zero; e.g. 55.6 + 300 gives x = 355.
      float x = (float) ((double) R * Math.Cos(rad)) + centerX;
      float y = (float) ((double) R * Math.Sin(rad)) + centerY;
      return new Point((int) x, (int) y);
    }

    /// <summary>
    /// Stores a single-point bag under the move key number, replacing any previous bag so only the
    /// latest event is pending. It then flushes the table and sleeps the point's delay, which
    /// blocks the caller, and whatever lock it holds, for that long.
    /// </summary>
    private void sendMouseEventToMobile(XYPoint point)
    {
      ConcurrentBag<XYPoint> concurrentBag = new ConcurrentBag<XYPoint>();
      concurrentBag.Add(point);
      if (this._controlMode.getSendPoints().ContainsKey(this._controlMode.getNewKeyNumber(GameHotkeyConstant.VIRTUAL_CODE_MOUSE_CLICK_MOVE)))
        this._controlMode.getSendPoints()[this._controlMode.getNewKeyNumber(GameHotkeyConstant.VIRTUAL_CODE_MOUSE_CLICK_MOVE)] = concurrentBag;
      else
        Constants.addDataToTable(this._controlMode.getSendPoints(), this._controlMode.getNewKeyNumber(GameHotkeyConstant.VIRTUAL_CODE_MOUSE_CLICK_MOVE), concurrentBag);
      this._controlMode.doSendCoordinates();
      Thread.Sleep(point.Delay);
    }

    /// <summary>
    /// Config is a set of ';'-separated records of ','-separated fields; records with fewer than 8
    /// fields are skipped. Fields used: 0 stop key, 2/3 key center, 7 joystick diameter, then
    /// optional 8 inertia, 9 response, 10 keep-walk key, 11 resume, 12 compatibility. An empty
    /// required field logs and returns, abandoning later records. A parse exception skips only that
    /// record. Later records overwrite the scalar settings.
    /// </summary>
    public void parseMouseClickMoveObj(object obj)
    {
        lock (this)
        {
            // Runs first so _mobileResolutionRadius is current before _radiusRatio is derived from
            // it.
            this.resetStatus();
            this.Init_SendSlidePosThread();
            Constants.ClearBag(this.StopMovingKeyCodeList());
            Constants.ClearBag(this.KeepMovingKeyCodeList());
            Constants.ClearBag(this.RightMouseKeyCodeList());
            if (obj != null && !(obj.ToString().Trim() == string.Empty))
            {
                string[] strArray1 = obj.ToString().Split(new char[1] { ';' });
                foreach (string str in strArray1)
                {
                    string[] strArray2 = str.Split(new char[1] { ',' });
                    if (strArray2.Length > 7)
                    {
                        try
                        {
                            if (!string.IsNullOrEmpty(strArray2[0]))
                            {
                                // int.Parse throws on non-numeric text, which the catch turns into
                                // a skipped record.
                                string stopMovingKeyCode = int.Parse(strArray2[0]).ToString() + GameHotkeyConstant.SEPARATOR;
                                this.StopMovingKeyCodeList().Add(stopMovingKeyCode);
                            }
                            else
                            {
                                Log.UserWarning("Game control mouse right move parse warning. the cmds[0]:( " + strArray2[0] + " )");
                                return;
                            }
                            if (!string.IsNullOrEmpty(strArray2[2]) && !string.IsNullOrEmpty(strArray2[3]))
                            {
                                this._keyCodeCenterPoint.X = StringHelper.ParseInt(strArray2[2], 0);
                                this._keyCodeCenterPoint.Y = StringHelper.ParseInt(strArray2[3], 0);
                            }
                            else
                            {
                                Log.UserWarning("Game control mouse right move parse warning. the cmds[2]:( " + strArray2[2] + " ), cmds[3]:( " + strArray2[3] + " )");
                                return;
                            }
                            if (!string.IsNullOrEmpty(strArray2[7]))
                            {
                                this._mouseMoveRadius = this._controlMode.switchCircleToMobileCircle(StringHelper.ParseInt(strArray2[7], 0) / 2);
                                this._radiusRatio = (float)(this._mouseMoveRadius * 1.0 / ((double)this._mobileResolutionRadius * 1.0));
                            }
                            else
                            {
                                Log.UserWarning("Game control mouse right move parse warning. the cmds[7]:( " + strArray2[7] + " )");
                                return;
                            }
                            if (strArray2.Length >= 9)
                            {
                                if (string.IsNullOrEmpty(strArray2[8]))
                                {
                                    Log.UserWarning("Game control mouse right move parse warning. the cmds[8]:( " + strArray2[8] + " )");
                                    return;
                                }
                                int inertia = StringHelper.ParseInt(strArray2[8], 0);
                                // Values outside 1..100 fall back to the default, so the delay
                                // factor ranges from 0.1 to 10 ms per pixel.
                                if (inertia > 100 || inertia < 1)
                                    inertia = GameHotkeyConstant.MOUSER_RIGHT_MOVE_INERTIA_DEFAULT;
                                this._moveInertiaSpeed = (float)inertia / 10f;
                                if (strArray2.Length >= 10)
                                {
                                    if (string.IsNullOrEmpty(strArray2[9]))
                                    {
                                        Log.UserWarning("Game control mouse right move parse warning. the cmds[9]:( " + strArray2[9] + " )");
                                        return;
                                    }
                                    // Example: 30 gives 70 ms. A value of 150 gives -50, which is
                                    // rejected, so the previous speed stays.
                                    int responseSpeed = 100 - StringHelper.ParseInt(strArray2[9], 0);
                                    if (responseSpeed <= 100 && responseSpeed >= 0)
                                        this._operationResponseSpeed = responseSpeed;
                                }
                                if (strArray2.Length >= 11)
                                {
                                    if (string.IsNullOrEmpty(strArray2[10]))
                                    {
                                        Log.UserWarning("Game control mouse right move parse warning. the cmds[10]:( " + strArray2[10] + " )");
                                        return;
                                    }
                                    string keepMovingKeyCode = StringHelper.ParseInt(strArray2[10], 0).ToString() + GameHotkeyConstant.SEPARATOR;
                                    this.KeepMovingKeyCodeList().Add(keepMovingKeyCode);
                                }
                                if (strArray2.Length >= 12)
                                {
                                    if (string.IsNullOrEmpty(strArray2[11]))
                                    {
                                        Log.UserWarning("Game control mouse right move parse warning. the cmds[11]:( " + strArray2[11] + " )");
                                        return;
                                    }
                                    this._resumeMovement = StringHelper.ParseBool(strArray2[11], false);
                                }
                                if (strArray2.Length >= 13)
                                {
                                    if (string.IsNullOrEmpty(strArray2[12]))
                                    {
                                        Log.UserWarning("Game control mouse right move parse warning. the cmds[12]:( " + strArray2[12] + " )");
                                        return;
                                    }
                                    this._compatibilityModeFlag = StringHelper.ParseBool(strArray2[12], false);
                                }
                            }
                            // The right-button code is added once for every record that gets this
                            // far, so a bag can hold duplicates.
                            string rightMouseKeyCode = GameHotkeyConstant.CUSTOM_MOUSE_CODE_RIGHT + GameHotkeyConstant.SEPARATOR;
                            this.RightMouseKeyCodeList().Add(rightMouseKeyCode);
                        }
                        catch (Exception ex)
                        {
                            Log.SystemErr("parseMouseClickMoveObj - parse occur exception.  " + ex.Message);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// The three accessors create their bag on first use, so callers never receive null.
    /// </summary>
    public ConcurrentBag<string> RightMouseKeyCodeList()
    {
      if (this._rightMouseKeyCodeList == null)
        this._rightMouseKeyCodeList = new ConcurrentBag<string>();
      return this._rightMouseKeyCodeList;
    }

    public ConcurrentBag<string> StopMovingKeyCodeList()
    {
      if (this._stopMovingKeyCodeList == null)
        this._stopMovingKeyCodeList = new ConcurrentBag<string>();
      return this._stopMovingKeyCodeList;
    }

    public ConcurrentBag<string> KeepMovingKeyCodeList()
    {
      if (this._keepMovingKeyCodeList == null)
        this._keepMovingKeyCodeList = new ConcurrentBag<string>();
      return this._keepMovingKeyCodeList;
    }

    public Point MousePanelPoint
    {
      set => this._mousePanelPoint = value;
      get => this._mousePanelPoint;
    }

    /// <summary>
    /// The press handlers require true and the release handlers require false.
    /// </summary>
    public bool HoldOnPressFlag
    {
      set => this._isHoldOnPressFlag = value;
      get => this._isHoldOnPressFlag;
    }

    public bool MouseRightPressFlag
    {
      set => this._mouseRightPressFlag = value;
      get => this._mouseRightPressFlag;
    }

    public bool StopMovingFlag
    {
      set => this._stopMovingFlag = value;
      get => this._stopMovingFlag;
    }

    public bool KeepMovingFlag
    {
      set => this._keepMovingFlag = value;
      get => this._keepMovingFlag;
    }

    public bool SmartCastingStopMovePressOrReleaseFlag
    {
      set => this._smartCastingStopMovePressOrReleaseFlag = value;
      get => this._smartCastingStopMovePressOrReleaseFlag;
    }
  }
}
