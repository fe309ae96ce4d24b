/*
 * Turns PC mouse-wheel notches, the Alt key and aim/fire switches into simulated touch events for
 * a fixed set of mobile game packages, sending everything through the GameControlMode passed to
 * the constructor. Wheel input becomes a vertical drag: the first notch presses at a start point,
 * later notches extend the same drag, and a 300 ms timer lifts the touch once notches stop
 * arriving. Holding Alt in supported games switches to an observe mode that lifts the aim touch
 * and re-presses it at Alt's mapped point; leaving the mode restores initAimPoint and the saved
 * aim settings. lastX and lastY are shared between wheel calls and timer callbacks that run on
 * thread-pool threads, and lastX 0 means no drag is in progress.
 */
using System;
using System.Threading;
using System.Drawing;
using EvlaZo.Common;
using EvlaZo.GameHotKey.Model;
using System.Collections.Concurrent;
using EvlaZo.Helper;

namespace EvlaZo.GameHotKey.Control
{
    public class SpecialHandleForGame
    {
        /// <summary>
        /// Android package names compared with getCurrentAppObject().getPackName() to pick per-game
        /// behaviour in resetAimToAltPoint and callOutInMouse.
        /// </summary>
        public const string pubgm = "com.tencent.tmgp.pubgm";
        public const string callofduty = "com.activision.callofduty.shooter";
        public const string pubgmhd = "com.tencent.tmgp.pubgmhd";
        public const string pubgmhdInternet = "com.tencent.ig";
        public const string pubgmhdInternetce = "com.tencent.igce";
        public const string pubgmhdce = "com.tencent.tmgp.pubgmhdce";
        public const string pubgmhdkr = "com.pubg.krmobile";
        public const string corssFire = "com.tencent.tmgp.cf";
        public const string sofunny = "com.sofunny.Sausage";
        public const string CreatDes = "com.titan.cd.gb";
        public const string hopelessland = "com.herogame.gplay.hopelessland";
        public const string projectg = "com.tencent.tmgp.projectg";
        public const string brawlstarscn = "com.youzu.bs";
        public const string brawlstarsen = "com.supercell.brawlstars";
        private GameControlMode controlMode = null;
        /// <summary>
        /// lastX and lastY hold the current wheel-drag touch position in mobile pixels; lastX 0
        /// marks "no drag active", which decides whether the next notch starts a new drag or
        /// extends the current one.
        /// </summary>
        private int lastX = 0;
        private int lastY = 0;
        /// <summary>
        /// Recreated on every wheel notch so that only the newest instance is pending; when it
        /// fires it lifts the drag.
        /// </summary>
        private System.Timers.Timer sendUptimer;
        /// <summary>
        /// One-shot timer whose callback repeats a move event at the current drag point.
        /// </summary>
        private System.Timers.Timer sendFirstMove;
        /// <summary>
        /// Aim point restored when leaving observe mode or fire mode; setInitAimPoint writes it.
        /// </summary>
        private Point initAimPoint;
        /// <summary>
        /// Whether the Alt observe mode is active; resetAimToAltPoint only acts when the requested
        /// state differs from this value.
        /// </summary>
        private bool isOpenObserveModel = false;

        /// <summary>
        /// staticX and staticY form a point two pixels inside the bottom-right corner; they stay 1
        /// until getDeviceResolution runs, which both press and release call first.
        /// </summary>
        private int staticX = 1;

        /// <summary>
        /// Example: a 1920x1080 screen gives the point (1918, 1078).
        /// </summary>
        public void getDeviceResolution()
        {
            staticX = controlMode.getScreenResolutionW() - 2;
            staticY = controlMode.getScreenResolutionH() - 2;
        }

        private int staticY = 1;

        /// <summary>
        /// Presses the corner point under the key number allocated for VIRTUAL_CODE_STUCK_POINT.
        /// Event type 2 is also used for the first event of a wheel drag, type 1 where touches end,
        /// and 0 for the moves in between.
        /// </summary>
        public void pressStaticPoint()
        {
            getDeviceResolution();
            // Waits 60 ms after reading the resolution before queueing the press.
            delayTime(60);
            int num = controlMode.getNewKeyNumber(GameHotkeyConstant.VIRTUAL_CODE_STUCK_POINT);
            XYPoint five = new XYPoint(2, staticX, staticY, GameBoundConversion.DELAY_TIME);
            ConcurrentBag<XYPoint> bags = new ConcurrentBag<XYPoint>();
            bags.Add(five);

            // The point is first stored in the send table under the key number, then sendToMobile
            // is told to send that key with the no-action code.
            Constants.addDataToTable(controlMode.getSendPoints(), num, bags);
            controlMode.sendToMobile(controlMode.getActionCodeForNoAction(), num, GameHotkeyConstant.VIRTUAL_CODE_STUCK_POINT);

            five.EventType = (0);
        }

        /// <summary>
        /// Releases the corner point the same way pressStaticPoint presses it, using event type 1
        /// and no delay; any exception is logged instead of propagated.
        /// </summary>
        public void releaseStaticPoint()
        {
            try
            {
                getDeviceResolution();
                int num = controlMode.getNewKeyNumber(GameHotkeyConstant.VIRTUAL_CODE_STUCK_POINT);
                XYPoint five = new XYPoint(1, staticX, staticY, GameBoundConversion.DELAY_TIME);
                ConcurrentBag<XYPoint> bags = new ConcurrentBag<XYPoint>();
                bags.Add(five);

                Constants.addDataToTable(controlMode.getSendPoints(), num, bags);
                controlMode.sendToMobile(controlMode.getActionCodeForNoAction(), num, GameHotkeyConstant.VIRTUAL_CODE_STUCK_POINT);
            }
            catch (Exception cx)
            {
                Log.UserErr("releaseStaticPoint exception. " + cx.ToString());
            }
        }
        /// <summary>
        /// Reads "y,x" text: the first value goes to lastY and the second to lastX, so "500,1250"
        /// yields lastY 500 and lastX 1250. Text without a comma throws on Points[1]; this is
        /// caught and logged after lastY may already have been set.
        /// </summary>
        public void getWheelXYPoint(string XYPoint)
        {
            if (XYPoint != null)
            {
                string[] Points = XYPoint.Split(',');
                if (Points != null)
                {
                    try
                    {
                        lastY = StringHelper.ParseInt(Points[0].Trim(), 0);
                        lastX = StringHelper.ParseInt(Points[1].Trim(), 0);
                    }
                    catch (Exception cx)
                    {
                        Log.UserErr("getWheelXYPoint error.    " + cx.ToString());
                    }
                }
            }
        }
        /// <summary>
        /// Read from settings once, when the object is constructed.
        /// </summary>
        private double wheelPix = SettingValue.getInstance().getMouseWheelPix();
        /// <summary>
        /// Pixels added per wheel notch, recomputed as wheelPix * 1080 / 6 whenever a drag starts;
        /// for example, wheelPix 1.0 gives 180.
        /// </summary>
        private double moseSize = 0.1;
        /// <summary>
        /// Milliseconds without a wheel notch before the drag touch is lifted.
        /// </summary>
        private int sendUpTime = 300;


        /// <summary>
        /// Scrolls by dragging downward. Example with width 1920, height 1080 and wheelPix 1: the
        /// first notch presses at (1250,500), moves to y 550 and sets lastY to 730. The second
        /// notch gives 910, within the 980 limit, and moves to 960. The third gives 1140, which
        /// exceeds 980, so the touch is lifted at (1250,980).
        /// </summary>
        public void wheelDown(string wheelDownXYPoint)
        {
            // No drag in progress, so a new press is started at a default or configured point.
            if (lastX == 0)
            {
                if (wheelDownXYPoint == null)
                {
                    // Default start points are chosen by exact screen width; widths not listed
                    // fall back to (1700,540).
                    if (controlMode.getScreenResolutionW() == 1920)
                    {
                        lastY = 500;
                        lastX = 1250;
                    }
                    else if (controlMode.getScreenResolutionW() == 1280)
                    {
                        lastY = 340;
                        lastX = 832;
                    }
                    else if (controlMode.getScreenResolutionW() == 2160 || controlMode.getScreenResolutionW() == 2220 || controlMode.getScreenResolutionW() == 2248 || controlMode.getScreenResolutionW() == 2244 || controlMode.getScreenResolutionW() == 2240 || controlMode.getScreenResolutionW() == 2280)
                    {
                        lastY = 500;
                        lastX = 1550;
                    }
                    else if (controlMode.getScreenResolutionW() == 2960)
                    {
                        lastY = 720;
                        lastX = 2180;
                    }
                    else
                    {
                        lastY = 540;
                        lastX = 1700;
                    }
                }
                else
                {
                    getWheelXYPoint(wheelDownXYPoint);
                }
                moseSize = wheelPix * 1080 / 6;
                controlMode.sendMouseEventToMobile(2, lastX, lastY, 0);
                // Five 10-pixel moves, 50 pixels in total, after the press.
                for (int i = 0; i <= 4; i++)
                {
                    lastY += 10;
                    controlMode.sendMouseEventToMobile(0, lastX, lastY, 0);
                }
                // This jump is not sent now; the next notch starts its moves from the new value.
                lastY += (int)moseSize;
            }
            else
            {
                lastY += (int)moseSize;
                // Stops the drag 100 pixels above the bottom edge and lifts the touch there.
                if (lastY > controlMode.getScreenResolutionH() - 100)
                {
                    controlMode.sendMouseEventToMobile(1, lastX, controlMode.getScreenResolutionH() - 100, 0);
                    // Clearing the position makes the next notch start a fresh press; the pending
                    // release timer is dropped because the touch is already lifted.
                    lastX = 0;
                    lastY = 0;
                    if (sendUptimer != null)
                    {
                        sendUptimer.Close();
                        sendUptimer = null;
                    }
                }
                else if (lastX > 0)
                {
                    for (int i = 0; i <= 4; i++)
                    {
                        lastY += 10;
                        controlMode.sendMouseEventToMobile(0, lastX, lastY, 0);
                    }
                }
            }
            // Every call, including one that has just lifted the touch, ends by restarting the 300
            // ms release timer.
            resetUpTimer();
        }

        


        /// <summary>
        /// Mirror of wheelDown that drags upward. Example at width 1920 with wheelPix 1: the press
        /// is at (1250,600), the moves reach 550 and lastY becomes 370. The next notch gives 190
        /// and moves to 140. The next gives -40, which is below 100, so the touch is lifted at
        /// (1250,100).
        /// </summary>
        public void wheelUp(string wheelUpXYPoint)
        {
            if (lastX == 0)
            {
                if (wheelUpXYPoint == null)
                {
                    if (controlMode.getScreenResolutionW() == 1920)
                    {
                        lastY = 600;
                        lastX = 1250;
                    }
                    else if (controlMode.getScreenResolutionW() == 1280)
                    {
                        lastY = 450;
                        lastX = 832;
                    }
                    else if (controlMode.getScreenResolutionW() == 2160 || controlMode.getScreenResolutionW() == 2220 || controlMode.getScreenResolutionW() == 2248 || controlMode.getScreenResolutionW() == 2244 || controlMode.getScreenResolutionW() == 2240 || controlMode.getScreenResolutionW() == 2280)
                    {
                        lastY = 630;
                        lastX = 1500;
                    }
                    else if (controlMode.getScreenResolutionW() == 2960)
                    {
                        lastY = 830;
                        lastX = 2180;
                    }
                    else
                    {
                        lastY = 620;
                        lastX = 1700;
                    }
                }
                else
                {
                    getWheelXYPoint(wheelUpXYPoint);
                }
                moseSize = wheelPix * 1080 / 6;
                controlMode.sendMouseEventToMobile(2, lastX, lastY, 0);
                for (int i = 0; i <= 4; i++)
                {
                    lastY -= 10;
                    controlMode.sendMouseEventToMobile(0, lastX, lastY, 0);
                }
                lastY -= (int)moseSize;
            }
            else
            {
                lastY -= (int)moseSize;
                // Keeps the drag at least 100 pixels below the top edge.
                if (lastY < 100)
                {
                    controlMode.sendMouseEventToMobile(1, lastX, 100, 0);
                    lastX = 0;
                    lastY = 0;
                    if (sendUptimer != null)
                    {
                        sendUptimer.Close();
                        sendUptimer = null;
                    }
                }
                else if (lastX > 0)
                {
                    for (int i = 0; i <= 4; i++)
                    {
                        lastY -= 10;
                        controlMode.sendMouseEventToMobile(0, lastX, lastY, 0);
                    }
                }
            }
            resetUpTimer();
        }

        /// <summary>
        /// Starts the first-move timer; its callback closes the timer so that it fires at most
        /// once.
        /// </summary>
        private void initSendFirstMoveTimer()
        {
            sendFirstMove = new System.Timers.Timer();
            sendFirstMove.Enabled = (true);
            sendFirstMove.Interval = (0);
            sendFirstMove.Elapsed += doSendFirstMoveRun;

            sendFirstMove.Start();
        }

        private void doSendFirstMoveRun(object source, System.Timers.ElapsedEventArgs e)
        {
            // Sends the move only while a drag is active.
            if (lastX > 0)
            {
                controlMode.sendMouseEventToMobile(0, lastX, lastY, 0);
            }
            sendFirstMove.Close();
        }

        private void cancelSendFirstMoveTimer()
        {
            if (sendFirstMove != null)
            {
                sendFirstMove.Close();
                sendFirstMove = null;
            }
        }

        


        /// <summary>
        /// Closes any earlier timer before creating a new one, so the release happens sendUpTime ms
        /// after the most recent notch rather than the first.
        /// </summary>
        private void resetUpTimer()
        {
            if (sendUptimer != null)
            {
                sendUptimer.Close();
                sendUptimer = null;
            }
            sendUptimer = new System.Timers.Timer();
            sendUptimer.Enabled = (true);
            sendUptimer.Interval = (sendUpTime);
            sendUptimer.Elapsed += doResetUpTimerRun;

            sendUptimer.Start();
        }

        /// <summary>
        /// Runs on a thread-pool thread and lifts the touch at the current drag position. It then
        /// clears the position so the next notch starts a new drag and closes itself, because the
        /// timer would otherwise repeat.
        /// </summary>
        private void doResetUpTimerRun(object source, System.Timers.ElapsedEventArgs e)
        {
            controlMode.sendMouseEventToMobile(1, lastX, lastY, 0);
            lastX = 0;
            lastY = 0;
            sendUptimer.Close();
        }

        public SpecialHandleForGame(GameControlMode controlMode)
        {
            this.controlMode = controlMode;
        }

        /// <summary>
        /// If the operated input holds the Alt tag, tries to enter observe mode.
        /// </summary>
        public void checkAimToAltPoint()
        {
            if (Constants.ContainKeyInTag(controlMode.getOperInput(), GAME_ALT))
            {
                resetAimToAltPoint(GAME_ALT, true);
            }
        }

        /// <summary>
        /// "18&amp;" is the key-map tag for Windows virtual-key 18, the Alt key.
        /// </summary>
        private static string GAME_ALT = 18 + "&";

        /// <summary>
        /// Returns false unless the aim operation is active and the requested state differs from
        /// the current one; only the listed packages and the Alt key are handled. The new state is
        /// stored before any touches are sent, so a repeated call with the same value returns
        /// false.
        /// </summary>
        public bool resetAimToAltPoint(string keyCode, bool isOpenObserveModel)
        {
            if (!(controlMode.IsOperAim() && this.isOpenObserveModel != isOpenObserveModel))
            {
                return false;
            }

            if (controlMode.getCurrentAppObject().getPackName().Equals(pubgm) || controlMode.getCurrentAppObject().getPackName().Equals(pubgmhd) || controlMode.getCurrentAppObject().getPackName().Equals(pubgmhdInternet) || controlMode.getCurrentAppObject().getPackName().Equals(pubgmhdInternetce) || controlMode.getCurrentAppObject().getPackName().Equals(pubgmhdce) || controlMode.getCurrentAppObject().getPackName().Equals(pubgmhdkr) || controlMode.getCurrentAppObject().getPackName().Equals(hopelessland) || controlMode.getCurrentAppObject().getPackName().Equals(CreatDes) || controlMode.getCurrentAppObject().getPackName().Equals(sofunny) || controlMode.getCurrentAppObject().getPackName().Equals(corssFire) || controlMode.getCurrentAppObject().getPackName().Equals(projectg))
            {
                if (GAME_ALT.Equals(keyCode))
                {
                    this.isOpenObserveModel = isOpenObserveModel;
                    // Entering observe mode: static reset is stopped, the Alt key is released and
                    // boundary pointer return is turned off before the aim touch is moved.
                    if (isOpenObserveModel)
                    {
                        controlMode.stopMouseStaticReset();
                        controlMode.releaseKeyCode(GAME_ALT);
                        if (controlMode.getCurrentAppObject().getPackName().Equals(pubgm) || controlMode.getCurrentAppObject().getPackName().Equals(CreatDes))
                        {
                            controlMode.setMouseAimMode(2);
                        }
                        else if (controlMode.getCurrentAppObject().getPackName().Equals(corssFire) || controlMode.getCurrentAppObject().getPackName().Equals(hopelessland) || controlMode.getCurrentAppObject().getPackName().Equals(sofunny))
                        {
                            // Mode 99 is used only for the three packages in this branch; every
                            // other handled package uses 2.
                            controlMode.setMouseAimMode(99);
                        }
                        else
                        {
                            controlMode.setMouseAimMode(2);
                        }
                        controlMode.setBoundaryPointerBack(false);

                        if (controlMode.getGlobalKeyPoints().ContainsKey(GAME_ALT))
                        {
                            // Works on the bag returned by deepCopy, not on the global map's own
                            // bag, while converting coordinates to mobile space.
                            ConcurrentBag<XYPoint> bags = controlMode.deepCopy(controlMode.getGlobalKeyPoints()[GAME_ALT]);
                            if (bags.Count > 0)
                            {
                                // Only the first point enumerated becomes the aim point;
                                // ConcurrentBag has no defined order, so with several mapped
                                // points the chosen one is not fixed.
                                foreach (XYPoint five in bags)
                                {
                                    five.X = (controlMode.switchMobilePointX(five.X));
                                    five.Y = (controlMode.switchMobilePointY(five.Y));
                                    controlMode.setAimPoint(five.X, five.Y);
                                    break;
                                }

                                // Mouse point sending is suspended while the aim touch is lifted
                                // and pressed again, with 100 ms between the two. The re-press
                                // happens only if aiming is still active after the wait, and
                                // sending is re-enabled in either case.
                                controlMode.getLockedOperation().setNeedSendMousePoint(false);
                                controlMode.releaseAimPoint();
                                delayTime(100);
                                if (controlMode.IsOperAim())
                                {
                                    pressAimPoint(bags);
                                }
                                controlMode.getLockedOperation().setNeedSendMousePoint(true);
                            }
                        }
                    }
                    else
                    {
                        // Leaving observe mode restores static reset and initAimPoint, re-presses
                        // the aim touch only if mouse events have started, and then reloads the
                        // saved aim settings.
                        controlMode.startMouseStaticReset();
                        controlMode.setAimPoint(initAimPoint.X, initAimPoint.Y);

                        controlMode.getLockedOperation().setNeedSendMousePoint(false);
                        controlMode.releaseAimPoint();
                        delayTime(100);
                        if (controlMode.IsOperAim() && controlMode.getLockedOperation().IsStartMouseEvent())
                        {
                            controlMode.pressAimPoint(false);
                        }
                        controlMode.getLockedOperation().setNeedSendMousePoint(true);
                        resetAimToDefuat();
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Reads MOUSEAIM_BACK_MODE and applies it, with text that does not parse becoming 0. It
        /// then re-applies getMouseAimMode, so the current mode is set again when no value is
        /// stored. Finally it applies BOUNDARYPOINTERBACK, where text that does not parse means
        /// false.
        /// </summary>
        public void resetAimToDefuat()
        {
            object data = controlMode.getValueFromObject(GameHotkeyConstant.ToolboxType.MOUSEAIM_BACK_MODE.ToString().ToUpper(), GameHotkeyConstant.ToolboxType.MOUSEAIM_BACK_MODE.ToString().ToUpper());
            if (data != null)
            {
                try
                {
                    controlMode.setMouseAimMode(StringHelper.ParseInt(data.ToString(), 0));
                }
                catch (Exception cx)
                {
                    Log.UserErr("Game control mode and get the MouseAimMode error.    " + cx.ToString());
                }
            }

            controlMode.setMouseAimMode(controlMode.getMouseAimMode());

            data = controlMode.getValueFromObject(GameHotkeyConstant.ToolboxType.BOUNDARYPOINTERBACK.ToString().ToUpper(), GameHotkeyConstant.ToolboxType.BOUNDARYPOINTERBACK.ToString().ToUpper());
            if (data != null)
            {
                controlMode.setBoundaryPointerBack(StringHelper.ParseBool(data.ToString(), false));
            }
        }

        /// <summary>
        /// For the PUBG-family packages and projectg, the calling thread blocks for 200 ms before
        /// mouseEventForAim is called; other games call it at once.
        /// </summary>
        public void callOutInMouse()
        {
            if (controlMode.getCurrentAppObject().getPackName().Equals(pubgm) || controlMode.getCurrentAppObject().getPackName().Equals(pubgmhd) || controlMode.getCurrentAppObject().getPackName().Equals(pubgmhdInternet) || controlMode.getCurrentAppObject().getPackName().Equals(pubgmhdkr) || controlMode.getCurrentAppObject().getPackName().Equals(pubgmhdInternetce) || controlMode.getCurrentAppObject().getPackName().Equals(pubgmhdce) || controlMode.getCurrentAppObject().getPackName().Equals(projectg))
            {
                delayTime(200);
                controlMode.mouseEventForAim();
            }
            else
            {
                controlMode.mouseEventForAim();
            }
        }

        /// <summary>
        /// Moves the aim touch to the fire point: the point is converted to mobile coordinates,
        /// made the aim point, released and pressed again there with mouse point sending suspended,
        /// and without the 100 ms pause used on the Alt path.
        /// </summary>
        public void aimModeToFireMode()
        {
            controlMode.stopMouseStaticReset();

            XYPoint point = new XYPoint(2, controlMode.getFirePoint().X, controlMode.getFirePoint().Y, 0);
            ConcurrentBag<XYPoint> list = new ConcurrentBag<XYPoint>();
            list.Add(point);

            point.X = (controlMode.switchMobilePointX(point.X));
            point.Y = (controlMode.switchMobilePointY(point.Y));
            controlMode.setAimPoint(point.X, point.Y);
            controlMode.getLockedOperation().setNeedSendMousePoint(false);
            controlMode.releaseAimPoint();

            pressAimPoint(list);
            controlMode.getLockedOperation().setNeedSendMousePoint(true);
        }

        /// <summary>
        /// Reverse of aimModeToFireMode. It follows the same steps as leaving observe mode but
        /// without the 100 ms pause, and it leaves isOpenObserveModel unchanged.
        /// </summary>
        public void fireModeToAimMode()
        {
            controlMode.startMouseStaticReset();
            controlMode.setAimPoint(initAimPoint.X, initAimPoint.Y);

            controlMode.getLockedOperation().setNeedSendMousePoint(false);
            controlMode.releaseAimPoint();
            if (controlMode.IsOperAim() && controlMode.getLockedOperation().IsStartMouseEvent())
            {
                controlMode.pressAimPoint(false);
            }
            controlMode.getLockedOperation().setNeedSendMousePoint(true);
            resetAimToDefuat();
        }

        

        /// <summary>
        /// Blocks the calling thread. A negative delay other than -1 makes Thread.Sleep throw; that
        /// is logged and the method returns at once.
        /// </summary>
        private void delayTime(int delay)
        {
            try
            {
                Thread.Sleep(delay);
            }
            catch (Exception cx)
            {
                Log.UserErr("Delay exception.    " + cx.ToString());
            }
        }

        /// <summary>
        /// Queues the points under the aim hand's key number and sends them with action code 44.
        /// </summary>
        private void pressAimPoint(ConcurrentBag<XYPoint> list)
        {
            Constants.addDataToTable(controlMode.getSendPoints(), controlMode.getAimHand(), list);
            controlMode.sendToMobile(44, controlMode.getAimHand(), null);
        }

        /// <summary>
        /// Point is a struct, so callers get a copy.
        /// </summary>
        public Point getInitAimPoint()
        {
            return initAimPoint;
        }

        /// <summary>
        /// Setting a new initial aim point also marks observe mode as off.
        /// </summary>
        public void setInitAimPoint(Point point)
        {
            initAimPoint.X = (point.X);
            initAimPoint.Y = (point.Y);
            isOpenObserveModel = (false);
        }

        public bool IsOpenObserveModel()
        {
            return isOpenObserveModel;
        }

        /// <summary>
        /// Changes only the flag; no touch events are sent.
        /// </summary>
        public void setOpenObserveModel(bool isOpenObserveModel)
        {
            this.isOpenObserveModel = isOpenObserveModel;
        }
    }
}
