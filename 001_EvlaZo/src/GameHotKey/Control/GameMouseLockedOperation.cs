/*
 * Runs aim mode's mouse handling: it turns incoming mouse deltas into an accumulated target point
 * and sends that point through GameControlMode. startWindowMouseListener computes the valid area
 * and edge rectangles, calls ListenMosueEvent(true), and passes a rectangle inside the hotkey
 * window to GlobalMouseLlistener.startMouseMoveRange. It then starts a background sender thread;
 * stopWindowMouseListener undoes these steps. Deltas arrive through EnqueueTask as two numbers
 * joined by SEPARATOR_CHAR, and WorkPointSender takes them one at a time. doMouseMoveAction scales
 * each delta, adds it to sendPoint, and either sends the move or resets aim when the point leaves
 * its range. GameMouseLockedStaticCheck works with this class through the static-back flag and
 * setNeedSendMousePoint.
 */
using System;
using EvlaZo.Helper;
using System.Threading;
using System.Collections.Generic;
using System.Drawing;
using System.Windows;
using EvlaZo.Common;

namespace EvlaZo.GameHotKey.Control
{
    public class GameMouseLockedOperation
    {
        /// <summary>
        /// Static, so every instance shares it; it serializes creating and stopping the sender
        /// thread.
        /// </summary>
        public static object threadLocker = new object();

        /// <summary>
        /// Static lock that keeps starting and stopping the listener mutually exclusive across all
        /// instances.
        /// </summary>
        public static object mouseEventLocker = new object();

        private GameControlMode controlMode;
        /// <summary>
        /// True between a start and a stop; only start and stop write it, and both hold
        /// mouseEventLocker when they do.
        /// </summary>
        private volatile bool isStartMouseEvent;
        /// <summary>
        /// doMouseMoveAction checks this gate. It is cleared on stop, and the static check clears
        /// it briefly while it recentres; deltas processed meanwhile are not applied.
        /// </summary>
        private volatile bool isNeedSendMousePoint = true;
        /// <summary>
        /// Accumulated target point: initPoints sets it, each processed delta is added to it, and
        /// it is the point that gets range-checked and sent.
        /// </summary>
        private System.Drawing.Point sendPoint;

        private Thread workerThread;
        /// <summary>
        /// Checked at the top of each sender loop; start clears it only after dealing with any old
        /// thread.
        /// </summary>
        private volatile bool canStop;
        private Rectangle lockRectangle;

        /// <summary>
        /// Both start as empty rectangles, whose Contains is false for every point, until
        /// startWindowMouseListener fills them in.
        /// </summary>
        public Rectangle validAreaRange = new Rectangle(0, 0, 0, 0);
        public Rectangle validEdgeRange = new Rectangle(0, 0, 0, 0);

        /// <summary>
        /// Inset in pixels applied to every side of the window when locking.
        /// </summary>
        private int lockedAreaMargin = 20; //20
        /// <summary>
        /// Numerator of the scale factor in doHandleCoordinate.
        /// </summary>
        private float coefficient = 1.5f;
        /// <summary>
        /// Offset added to speed in CalMouseMoveOffsetVal.
        /// </summary>
        private const int _reduceNum = 50;


        /// <summary>
        /// Pending deltas for the sender thread, guarded by locker; a null entry tells the thread
        /// to exit.
        /// </summary>
        private Queue<string> tasks = new Queue<string>();
        private readonly object locker = new object();
        /// <summary>
        /// AutoResetEvent: a Set with no waiter stays signalled until the next WaitOne consumes it.
        /// </summary>
        private EventWaitHandle waitHandle = new AutoResetEvent(false);
        /// <summary>
        /// True while the sender is blocked on waitHandle or about to block; EnqueueTask signals
        /// only when this is set.
        /// </summary>
        private bool isWorkPointOnWaiting = true;
        public GameMouseLockedOperation(GameControlMode controlMode)
        {
            this.controlMode = controlMode;
            this.isStartMouseEvent = false;
        }
        /// <summary>
        /// If the listener is already started, this only logs. Otherwise the steps run in order:
        /// ranges, static check, ListenMosueEvent, cursor lock, and then a fresh sender thread.
        /// </summary>
        public void startWindowMouseListener()
        {
            lock (mouseEventLocker)
            {
                Log.UserInfo("#start mouse listener. {" + isStartMouseEvent.ToString() + "}");

                if (!isStartMouseEvent)
                {
                    isWorkPointOnWaiting = true;
                    this.isStartMouseEvent = true;
                    this.setNeedSendMousePoint(true);

                    int padding = GameHotkeyConstant.MOUSE_LIMIT_MOVE_PADDING;
                    // VIP users with a configured aim area use that area as it is. Everyone else
                    // gets a square whose side is 3/8 of the screen width, centred on sendPoint
                    // and shifted to stay on screen.
                    if (controlMode.getMainFrame().getWebUserHandler().isVipOne() && controlMode.getAimAreaRangeRectangle() != Rectangle.Empty)
                    {
                        validAreaRange = controlMode.getAimAreaRangeRectangle();
                    }
                    else
                    {
                        int validW = controlMode.getScreenResolutionW() * 3 / 8;
                        int validH = validW; ;
                        // Example: on a 1920x1080 screen with sendPoint (960, 540), the side is
                        // 720 and the square starts at (600, 180), which fits. With (100, 100),
                        // both corners would be -260 and are clamped to 0. With (1800, 1000), x
                        // becomes 1200 and y becomes 360, so the square ends at the screen edge.
                        int validX = getSendPoint().X - validW / 2;
                        int validY = getSendPoint().Y - validH / 2;
                        if (validX < 0)
                        {
                            validX = 0;
                        }
                        else if (validX + validW > controlMode.getScreenResolutionW())
                        {
                            validX = controlMode.getScreenResolutionW() - validW;
                        }

                        if (validY < 0)
                        {
                            validY = 0;
                        }
                        else if (validY + validH > controlMode.getScreenResolutionH())
                        {
                            validY = controlMode.getScreenResolutionH() - validH;
                        }
                        validAreaRange = new Rectangle(validX, validY, validW, validH);
                    }


                    // The static check timer runs only when aim static reset is wanted; otherwise
                    // any timer already running is stopped.
                    if (controlMode.IsNeedAimStaticReset())
                    {
                        controlMode.geteLockedStaticCheck().startCheck();
                    }
                    else
                    {
                        controlMode.geteLockedStaticCheck().stopCheck();
                    }
                    Log.UserInfo("#The Aim Static is ResetAim = [ " + controlMode.geteLockedStaticCheck().IsStaticBack() + " ]");

                    // The edge range is the whole screen minus MOUSE_LIMIT_MOVE_PADDING on each
                    // side; for example, padding 10 on 1920x1080 gives (10, 10, 1900, 1060).
                    int x = padding;
                    int y = padding;
                    int w = controlMode.getScreenResolutionW() - 2 * padding;
                    int h = controlMode.getScreenResolutionH() - 2 * padding;
                    validEdgeRange = new Rectangle(x, y, w, h);
                    Log.UserInfo("#The validAreaRange is " + validAreaRange.ToString());
                    Log.UserInfo("#The validEdgeRange is " + validEdgeRange.ToString());

                    try
                    {
                        Log.UserInfo("#Start the mouse event for Aim mode listener.");
                        controlMode.getMainFrame().ListenMosueEvent(true);
                        // Re-checked after ListenMosueEvent. If the flag has been cleared by then,
                        // start returns before locking the cursor or starting a sender.
                        if (!isStartMouseEvent)
                        {
                            Log.SystemWarning("#Start - 1. MouseListener Illegal operation. " + isStartMouseEvent);
                            return;
                        }
                        // Exceptions from listening or locking are only logged, and start still
                        // goes on to create the sender thread.
                        this.mouseLock(lockedAreaMargin);
                    }
                    catch (Exception ex)
                    {
                        Log.UserErr("#Init the mouseManage event exception. " + ex.ToString());
                    }

                    lock (threadLocker)
                    {
                        // Same guard again before the thread work, so a cleared flag stops the
                        // sender from being created.
                        if (!isStartMouseEvent)
                        {
                            Log.SystemWarning("#Start - 2. MouseListener Illegal operation. " + isStartMouseEvent);
                            return;
                        }

                        // Any old sender is asked to stop before a new one is created, and is
                        // given time to finish before the stop flag is cleared for the new one.
                        // The queue is emptied first, so a stop's null task cannot end the new one.
                        if (workerThread != null && workerThread.IsAlive)
                        {
                            // The old thread is joined for up to 2 s; if it hasn't exited by then,
                            // start carries on regardless.
                            Thread oldThread = workerThread;
                            this.stopSendThread();
                            oldThread.Join(2000);
                            Log.UserInfo("#Stop the alive thread.");
                        }
                        lock (locker)
                        {
                            tasks.Clear();
                        }
                        canStop = false;
                        workerThread = new Thread(delegate(object param)
                        {
                            this.WorkPointSender();
                        });
                        // Background thread, so it doesn't keep the process alive on exit.
                        workerThread.IsBackground = true;
                        workerThread.Start();
                        Log.UserInfo("#Start the thread.");
                    }
                }

                Log.UserInfo("#####start end#####");
            }

        }
        /// <summary>
        /// Only the started case turns off listening and releases the cursor. The sender thread and
        /// static check are stopped either way, except when the early return below skips them.
        /// </summary>
        public void stopWindowMouseListener()
        {
            lock (mouseEventLocker)
            {
                try
                {
                    if (isStartMouseEvent)
                    {
                        Log.UserInfo("###Stop mouse listener. {" + isStartMouseEvent.ToString() + "}");
                        this.setNeedSendMousePoint(false);
                        // Sending is disabled before listening is turned off, so doMouseMoveAction
                        // ignores any deltas still processed in between.
                        this.isStartMouseEvent = false;
                        try
                        {
                            Log.UserInfo("###Stop the mouse event for Aim mode listener.");
                            controlMode.getMainFrame().ListenMosueEvent(false);
                            if (isStartMouseEvent)
                            {
                                Log.SystemWarning("#Stop - 1. MouseListener Illegal operation. " + isStartMouseEvent);
                                return;
                            }

                            // When the mouse lock was turned on manually, the window-handler lock
                            // is re-applied instead of leaving the cursor free.
                            if (controlMode.IsManualOpenMouseLock())
                            {
                                controlMode.mouseUnLockInWinHandler();
                                controlMode.mouseLockInWinHandler();
                            }
                            else
                            {
                                this.mouseUnLock();
                            }

                        }
                        catch (Exception ex)
                        {
                            Log.UserErr("###stopWindowMouseListener - Turn off the underlying mouse listening exception. " + ex.ToString());
                        }
                    }
                    this.stopSendThread();
                    Log.UserInfo("###Stop the thread.");

                    controlMode.geteLockedStaticCheck().stopCheck();
                    Log.UserInfo("####Stop end####");
                }
                catch (Exception ex)
                {
                    Log.UserErr("stopWindowMouseListener exception. " + ex.ToString());
                }
            }

        }
        /// <summary>
        /// Takes one task at a time under locker, processes it outside the lock, and blocks on
        /// waitHandle while the queue is empty. It ends when it sees canStop at the top of the loop
        /// or dequeues a null. Example: "12" and "-4" joined by the separator become
        /// doMouseMoveAction(12, -4); a string that doesn't split into exactly two parts is
        /// skipped, and each part goes through StringHelper.ParseInt with 0 as its second argument.
        /// </summary>
        public void WorkPointSender()
        {
            while (!canStop)
            {
                string point = null;
                lock (locker)
                {
                    if (tasks.Count > 0)
                    {
                        point = tasks.Dequeue();
                        if (point == null)
                        {
                            break;
                        }
                    }
                }

                if (point != null)
                {
                    // Cleared while working so that EnqueueTask doesn't signal; it is set again
                    // just before waiting.
                    isWorkPointOnWaiting = false;
                    try
                    {
                        string[] points = point.Split(GameHotkeyConstant.SEPARATOR_CHAR);
                        if (points != null && points.Length == 2)
                        {
                            this.doMouseMoveAction(StringHelper.ParseInt(points[0], 0), StringHelper.ParseInt(points[1], 0));
                        }
                        points = null;
                    }
                    catch (Exception)
                    {

                    }
                }
                else
                {
                    isWorkPointOnWaiting = true;
                    waitHandle.WaitOne();
                }
            }
        }

        /// <summary>
        /// Adds the task under locker, then wakes the sender only if it is marked as waiting.
        /// EnqueueTask(null) is the stop request.
        /// </summary>
        public void EnqueueTask(string task)
        {
            lock (locker)
            {
                tasks.Enqueue(task);
            }

            if (isWorkPointOnWaiting)
            {
                waitHandle.Set();
            }
        }

        /// <summary>
        /// Sets canStop, and forces the waiting flag on so that the null task enqueued next also
        /// signals waitHandle and wakes a blocked sender. The wait runs through a delegate's
        /// BeginInvoke, so the caller doesn't block on it; if that path throws, the catch falls
        /// back to enqueuing null and calling Thread.Abort.
        /// </summary>
        public void stopSendThread()
        {
            try
            {
                lock (threadLocker)
                {
                    Log.UserInfo("###Stop send thread - start.");
                    canStop = true;
                    isWorkPointOnWaiting = true;
                    Thread stoppingThread = workerThread;
                    new Action(() =>
                    {
                        // The loop body runs at most once, because stoppingThread is set to null
                        // inside it.
                        while (stoppingThread != null && stoppingThread.ThreadState != ThreadState.Stopped)
                        {
                            this.EnqueueTask(null);
                            stoppingThread.Join(2000);
                            // Clears workerThread only if it still refers to the thread being
                            // stopped, so a thread that startWindowMouseListener has created
                            // meanwhile keeps its reference.
                            Interlocked.CompareExchange(ref workerThread, null, stoppingThread);
                            stoppingThread = null;
                            lock (locker)
                            {
                                tasks.Clear();
                            }
                            Log.UserInfo("###Stop send thread - success.");
                        }
                        Log.UserInfo("###Stop send thread - end.");
                    }).BeginInvoke(null, null);
                }
            }
            catch (Exception ex)
            {
                Log.UserErr("stopSendThread join exception.  " + ex.ToString());
                try
                {
                    canStop = true;
                    if (workerThread != null)
                    {
                        this.EnqueueTask(null);
                        workerThread.Abort();
                        workerThread = null;
                        tasks.Clear();
                        Log.UserInfo("stopSendThread abort successfully.");
                    }
                }
                catch (Exception ex2)
                {
                    Log.UserErr("stopSendThread abort exception.  " + ex2.ToString());
                }
            }
        }

        /// <summary>
        /// Builds the lock rectangle on the WPF dispatcher from the hotkey window's position and
        /// size, shrunk by lockedVal on every side, and passes it to startMouseMoveRange. A
        /// separate background thread makes the Invoke call so the caller isn't blocked. Outside
        /// full display, a window whose bottom passes the primary screen height (when topmost) or
        /// the work-area height (otherwise) has its height cut at that line. Example: a topmost
        /// window at (100, 500), 800x700, on a 1080-high screen with margin 20 has its bottom at
        /// 1200, which is over 1080, so the result is (120, 520, 760, 540) instead of (120, 520,
        /// 760, 660).
        /// </summary>
        public void mouseLock(int lockedVal)
        {
            Thread thread = new Thread(delegate()
            {
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    bool isInScreen = false;
                    System.Windows.Point point = new System.Windows.Point(controlMode.getMainFrame().getGameHotKeyShowWnd().Left, controlMode.getMainFrame().getGameHotKeyShowWnd().
                        Top);
                    System.Drawing.Size currentSize = new System.Drawing.Size((int)controlMode.getMainFrame().getGameHotKeyShowWnd().Width, (int)controlMode.getMainFrame().getGameHotKeyShowWnd().Height);
                    if (!controlMode.getMainFrame().IsFullDisplay)
                    {
                        if (controlMode.getMainFrame().Topmost)
                        {
                            if (point.Y + currentSize.Height > SystemParameters.PrimaryScreenHeight)
                            {
                                lockRectangle = new Rectangle((int)(point.X + lockedVal),
                              (int)(point.Y + lockedVal), currentSize.Width - lockedVal * 2, (int)(SystemParameters.PrimaryScreenHeight - point.Y - lockedVal * 2));
                                isInScreen = true;
                            }
                        }
                        else
                        {
                            if (point.Y + currentSize.Height > SystemParameters.WorkArea.Height)
                            {
                                lockRectangle = new Rectangle((int)(point.X + lockedVal),
                          (int)(point.Y + lockedVal), currentSize.Width - lockedVal * 2, (int)(SystemParameters.WorkArea.Height - point.Y - lockedVal * 2));
                                isInScreen = true;
                            }
                        }


                    }
                    if (!isInScreen)
                    {
                        lockRectangle = new Rectangle((int)(point.X + lockedVal),
                    (int)(point.Y + lockedVal), currentSize.Width - lockedVal * 2, currentSize.Height - lockedVal * 2);
                    }

                    GlobalMouseLlistener.startMouseMoveRange(lockRectangle);
                }));

                Log.UserInfo("#Lock the area.");
            });
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// Releases the range the same way: on the dispatcher, from a background thread.
        /// </summary>
        public void mouseUnLock()
        {
            Thread thread = new Thread(delegate()
            {
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    GlobalMouseLlistener.stopMouseMoveRange();
                }));
                Log.UserInfo("#unLock the area.");
            });
            thread.IsBackground = true;
            thread.Start();
        }


        /// <summary>
        /// First, if the static check has recentred the cursor, this consumes that flag. It presses
        /// the aim point with false, re-enables sending unless observe or macro-eye mode is on, and
        /// re-checks the listener. Then, when sending is on, a non-zero delta is scaled, added to
        /// sendPoint and range-checked; a zero delta does nothing more.
        /// </summary>
        public void doMouseMoveAction(int chx, int chy)
        {
            if (null != controlMode.geteLockedStaticCheck() && controlMode.geteLockedStaticCheck().IsStaticBack())
            {
                controlMode.pressAimPoint(false);
                controlMode.geteLockedStaticCheck().setStaticBack(false);
                if (!controlMode.getSpecialHandleForGame().IsOpenObserveModel() && !controlMode.IsMacroEyeMode())
                {
                    this.setNeedSendMousePoint(true);
                }
                this.checkWindowMouseListener();
            }
            if (IsNeedSendMousePoint())
            {
                if (chx != 0 || chy != 0)
                {
                    // While the viewing-angle key is held, both axes use its single speed;
                    // otherwise X and Y use their separate aim speeds.
                    if (controlMode.getViewingAngle() != null && controlMode.getViewingAngle().IsPressed)
                    {
                        handlerViewAngleMouseIncrement(chx, chy, controlMode.getViewingAngle().SpeedVal);
                    }
                    else
                    {
                        handlerMouseIncrement(chx, chy);
                    }

                    // Boundary pointer back checks against validAreaRange. Otherwise, mouse aim
                    // mode 99 sends with no check, and other modes check against validEdgeRange. A
                    // point outside its range resets aim and is not sent.
                    if (controlMode.getBoundaryPointerBack())
                    {
                        doBoundaryAreaBack();
                    }
                    else
                    {
                        if (99 == controlMode.getMouseAimMode())
                        {
                            doUnlimitedTurned();
                        }
                        else
                        {
                            doBoundaryEdgeBack();
                        }
                    }
                }
            }
        }

        private void handlerViewAngleMouseIncrement(int chx, int chy, int speed)
        {
            chx = this.doHandleCoordinate(chx, speed);
            chy = this.doHandleCoordinate(chy, speed);
            doHandlePoint(chx, chy);
        }

        private void handlerMouseIncrement(int chx, int chy)
        {
            int xspeed = controlMode.getAimX();
            int yspeed = controlMode.getAimY();
            chx = this.doHandleCoordinate(chx, xspeed);
            chy = this.doHandleCoordinate(chy, yspeed);
            this.doHandlePoint(chx, chy);

        }

        /// <summary>
        /// Alternative scaling through CalMouseMoveOffsetVal, using the same per-axis aim speeds.
        /// </summary>
        private void HandlerMouseMoveSpeed(int offsetX, int offsetY)
        {
            int xspeed = controlMode.getAimX();
            int yspeed = controlMode.getAimY();
            offsetX = this.CalMouseMoveOffsetVal(offsetX, xspeed);
            offsetY = this.CalMouseMoveOffsetVal(offsetY, yspeed);
            this.doHandlePoint(offsetX, offsetY);
        }


        /// <summary>
        /// Offsets larger than 1 are divided by (speed + 50) / 10 and rounded, keeping at least 1
        /// in the offset's direction; the divisor is computed as an integer before it becomes a
        /// float. Offsets of ±1 and 0 pass through unchanged. Example: speed 25 gives 75 / 10 = 7,
        /// so offset 20 becomes round(2.857) = 3, while offset 3 becomes round(0.43) = 0, which is
        /// raised to 1.
        /// </summary>
        private int CalMouseMoveOffsetVal(int offset, int speed)
        {

            if (Math.Abs(offset) > 1)
            {
                float tempSpeed = (speed + _reduceNum) / 10;

                int temp = (int)Math.Round(offset / tempSpeed);
                if (Math.Abs(temp) < 1)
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
                    offset = temp;
            }
            return offset;

        }

        /// <summary>
        /// Moves the target by the scaled delta; only initPoints puts sendPoint back to a given
        /// position.
        /// </summary>
        private void doHandlePoint(int chx, int chy)
        {
            sendPoint.X += chx;
            sendPoint.Y += chy;
        }

        /// <summary>
        /// Needs keys enabled and aim both open and operating. If the listener already runs, it
        /// only re-enables sending; otherwise it performs the full start.
        /// </summary>
        public void checkWindowMouseListener()
        {
            if (controlMode.getKeyEnabled() && controlMode.IsOpenAim() && controlMode.IsOperAim())
            {
                if (isStartMouseEvent)
                {
                    if (!IsNeedSendMousePoint())
                    {
                        setNeedSendMousePoint(true);
                    }
                }
                else
                {
                    this.startWindowMouseListener();
                }
            }
        }

        /// <summary>
        /// Outside validAreaRange, aim is reset and the move dropped; inside it, the accumulated
        /// point is sent.
        /// </summary>
        private void doBoundaryAreaBack()
        {
            if (!validAreaRange.Contains(getSendPoint()))
            {
                controlMode.resetAimMode(false);
                return;
            }
            controlMode.mouseEventForMove(getSendPoint());
        }

        /// <summary>
        /// Same as doBoundaryAreaBack, but checked against the screen-edge range.
        /// </summary>
        private void doBoundaryEdgeBack()
        {
            if (!validEdgeRange.Contains(getSendPoint()))
            {
                controlMode.resetAimMode(false);
                return;
            }
            controlMode.mouseEventForMove(getSendPoint());
        }

        public void doUnlimitedTurned()
        {
            controlMode.mouseEventForMove(getSendPoint());
        }

        /// <summary>
        /// Offsets larger than 1 are scaled by coefficient / speed and rounded, but a non-zero move
        /// never becomes zero. Mode 4 and offsets of ±1 or 0 pass through unchanged. Example: speed
        /// 4 turns offset 10 into round(3.75) = 4. Speed 6 turns offset 2 into round(0.5) = 0 under
        /// Math.Round's round-half-to-even default, which is raised to 1.
        /// </summary>
        private int doHandleCoordinate(int offset, float speed)
        {
                        
            // The mouse speed mode is kept in the settings model (4 = original, as in GameMouseMoveSpeedHelper).
            if (Math.Abs(offset) > 1 && GlobalConfigHelper.Instance.SettingsModel.SelectMouseSpeedMode != 4)
            {
                var tempSpeed = coefficient / speed;

                int temp = (int)Math.Round(offset * tempSpeed);
                if (Math.Abs(temp) < 1)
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
                    offset = temp;
            }
            return offset;

        }

        /// <summary>
        /// Returns a copy, since Point is a struct; changing the copy doesn't move the target.
        /// </summary>
        public System.Drawing.Point getSendPoint()
        {
            return sendPoint;
        }

        /// <summary>
        /// Sets where accumulation starts. startWindowMouseListener centres the default valid area
        /// on whatever point is set when it runs.
        /// </summary>
        public void initPoints(int x, int y)
        {
            sendPoint.X = x; sendPoint.Y = y;
        }

        public bool IsStartMouseEvent()
        {
            return isStartMouseEvent;
        }

        public bool IsNeedSendMousePoint()
        {
            return isNeedSendMousePoint;
        }

        public void setNeedSendMousePoint(bool isNeedSendMousePoint)
        {
            this.isNeedSendMousePoint = isNeedSendMousePoint;
        }

    }
}
