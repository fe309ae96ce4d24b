/*
 * Drives the first steps of a slide-to-look touch on the slide-perspective virtual code, using a
 * System.Timers timer that the handler closes after one run. slideSpecialHandle records the event
 * type and, for types 1 and 2, restarts a 10 ms timer. When the timer fires, type 1 lifts the
 * touch and resets the anchor to the configured slide-perspective point, while other types add the
 * stored offset to the last position and press down there. The handler runs on a thread-pool
 * thread and shares lastX, lastY and the offsets with the caller without locking.
 */
using OpenCvSharp.WpfExtensions;
using System;
using System.Threading;
using System.Timers;
using EvlaZo.Common;
using EvlaZo.GameHotKey.Enum;
using EvlaZo.GameHotKey.Model;
using EvlaZo.Helper;
using static EvlaZo.Common.GameHotkeyConstant;

namespace EvlaZo.GameHotKey.Control
{
    /// <summary>
    /// 滑动视角控制类
    /// </summary>
    class GameControlSlideView
    {
        private GameControlMode m_control = null;

        /*记录最后一次的滑动视角点的位置*/
        private int lastX = 0;
        private int lastY = 0;
        /// <summary>
        /// Offset added to lastX and lastY each time the timer fires for a type other than 1; only
        /// type 2 sets it, and type 1 zeroes it.
        /// </summary>
        private int slideX = 0;
        private int slideY = 0;
        private int slideEventType = 1;
        /*开启的监控线程,发送首次视角的点击和移动操作*/
        private System.Timers.Timer sendFirstMove;
        private System.Collections.Concurrent.ConcurrentBag<XYPoint> pointList;

        /**
         * 滑动的相关操作
         * @param control
         */
        public GameControlSlideView(GameControlMode control)
        {
            m_control = control;
        }

        /// <summary>
        /// 视角滑动首次
        /// </summary>
        /// <param name="eventType">
        /// 0 默认
        /// 1 必须执行 第一次执行视角点击
        /// 2 必须执行执行第一次视角点偏移
        /// </param>
        public void slideSpecialHandle(int eventType, System.Drawing.Point pointOffset)
        {
            //释放操作由用户触发
            this.slideEventType = eventType;
            // Event type 2 stores the offset and starts the first-move timer; type 1 only starts the
            // timer. Type 0 only records the type, which the timer reads when it fires.
            if (2 == eventType)
            {
                //开启定时器奇特监控线程
                this.slideX = pointOffset.X;//记录第二次偏移量
                this.slideY = pointOffset.Y;
                initSendFirstMoveTimer();
            }
            else if (1 == eventType)
            {
                initSendFirstMoveTimer();
            }
        }

        /// <summary>
        /// 初始化定时器,启动发送第一个视角注入首次偏移量～～～～
        /// </summary>
        private void initSendFirstMoveTimer()
        {
            // Disposing the previous timer also sends a release of the slide touch, so each
            // restart begins with the touch up.
            closeSendFirstMove();
            sendFirstMove = new System.Timers.Timer();
            sendFirstMove.Enabled = true;
            // The handler closes the timer after its first run, so it fires once about 10 ms after
            // the start.
            sendFirstMove.Interval = 10;
            sendFirstMove.Elapsed += new ElapsedEventHandler(doSendFirstMoveRun); //到达时间的时候执行事件
            sendFirstMove.Start(); //启动定时器
        }

        private void doSendFirstMoveRun(object source, System.Timers.ElapsedEventArgs e)
        {
            try
            {
                //按下初始锚点
                if (1 == slideEventType)
                {
                    m_control.GamePointReceiver.StartReceiver(GameHotkeyConstant.VIRTUAL_CODE_SLIDE_PERSPECTIVEL, PointStateTypes.Release);
                    lastX = m_control.getGameHotkeyValue().getSlidePerspectivePoint().X;
                    lastY = m_control.getGameHotkeyValue().getSlidePerspectivePoint().Y;
                    slideX = 0;
                    slideY = 0;
                    closeSendFirstMove();
                    return;
                }
                /*---执行首次滑动偏移---*/
                /*首次滑动偏移操作*/
                lastX += slideX;
                lastY += slideY;
                m_control.GamePointReceiver.StartReceiver(GameHotkeyConstant.VIRTUAL_CODE_SLIDE_PERSPECTIVEL, lastX, lastY, PointStateTypes.Down);
            }
            catch (Exception ex)
            {
                Log.UserErr("", GetType().Name, "", "sendFirstMove Exception. " + ex.ToString());
            }
            // Reached only for types other than 1; only Close is called here, so the field keeps
            // the closed timer until the next restart replaces it.
            sendFirstMove.Close();
        }

        /**
         * 清理发送第一视角注入的定时器
         */
        private void closeSendFirstMove()
        {
            if (sendFirstMove != null)
            {
                sendFirstMove.Close();
                sendFirstMove = null;
            }
            m_control.GamePointReceiver.StartReceiver(GameHotkeyConstant.VIRTUAL_CODE_SLIDE_PERSPECTIVEL, PointStateTypes.Release);
        }

        /**
         * 初始化滑动灵敏度的参数
         */
        private void initResetSlideMode()
        {
            // Same cleanup as closeSendFirstMove, plus zeroing the offsets so a later fire adds
            // nothing.
            slideX = 0;
            slideY = 0;
            if (sendFirstMove != null)
            {
                sendFirstMove.Close();
                sendFirstMove = null;
            }
            m_control.GamePointReceiver.StartReceiver(GameHotkeyConstant.VIRTUAL_CODE_SLIDE_PERSPECTIVEL, PointStateTypes.Release);
        }
    }
}
