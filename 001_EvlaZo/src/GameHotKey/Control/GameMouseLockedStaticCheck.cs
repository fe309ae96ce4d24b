/*
 * Detects when the cursor has stayed still during aim operation and recentres the aim once per
 * still period. A timer first fires after 500 ms, then every 400 ms, comparing the cursor position
 * with the last sample. Recentring needs aim operating, the listener started, exactly one send
 * point, and observe and macro-eye modes not both on. When it happens, releaseAimPoint runs with
 * sending briefly disabled, and the static-back flag is set for
 * GameMouseLockedOperation.doMouseMoveAction to consume.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace EvlaZo.GameHotKey.Control
{
    public class GameMouseLockedStaticCheck
    {
        private static int period = 400;
        private static int delay = 500;

        private System.Threading.Timer timer;
        private GameControlMode controlMode;
        private Point point;
        private Point newPoint;
        private bool isStaticBack;
        //防止频繁调用回中函数
        private bool isNeedBackMouse = true;
        public GameMouseLockedStaticCheck(GameControlMode controlMode)
        {
            this.controlMode = controlMode;
        }

        /// <summary>
        /// Any existing timer is disposed before a new one is made, so timers never stack.
        /// </summary>
        public void startCheck()
        {
            this.stopCheck();
            this.getTimer();
        }
        public void stopCheck()
        {
            if (timer != null)
            {
                timer.Dispose();
                timer = null;
            }
        }

        public System.Threading.Timer getTimer()
        {
            if (timer == null)
            {
                timer = new System.Threading.Timer(doTimerRun, "StaticCheckTimer", delay, period);
            }
            return timer;
        }
        private void doTimerRun(object state)
        {
            // Point.Empty means "not yet sampled", so a cursor resting at (0, 0) is sampled again
            // on every tick.
            if (Point.Empty == point)
            {
                point = new Point(System.Windows.Forms.Control.MousePosition.X, System.Windows.Forms.Control.MousePosition.Y);
            }
            if (controlMode.IsOperAim())
            {
                if (!controlMode.getLockedOperation().IsStartMouseEvent())
                {
                    return;
                }

                if (controlMode.getSendPoints().Count != 1)
                {
                    return;
                }
                if (controlMode.getSpecialHandleForGame().IsOpenObserveModel() && controlMode.IsMacroEyeMode()) 
                {
                    return;
                }

                newPoint = new Point(System.Windows.Forms.Control.MousePosition.X, System.Windows.Forms.Control.MousePosition.Y);
                // Example: samples of (500, 300) on two ticks in a row trigger one recentre.
                // Further still ticks return early until the cursor moves, which re-arms the
                // recentre.
                if (point.Equals(newPoint))
                {
                    if (!isNeedBackMouse)
                    {
                        return;
                    }
                    controlMode.getLockedOperation().setNeedSendMousePoint(false);
                    controlMode.releaseAimPoint();
                    controlMode.getLockedOperation().setNeedSendMousePoint(true);
                    isNeedBackMouse = false;
                    isStaticBack = true;
                }
                else
                {
                    if (!isNeedBackMouse)
                    {
                        isNeedBackMouse = true;
                    }

                    point = newPoint;
                    isStaticBack = false;
                }
            }
        }

        public bool IsStaticBack()
        {
            return isStaticBack;
        }

        public void setStaticBack(bool isStaticBack)
        {
            this.isStaticBack = isStaticBack;
        }
    }
}
