using System.Timers;

namespace EvlaZo.GameHotKey.Control
{
    /// <summary>
    /// 滚轮处理计时器: a timer that keeps the wheel state it was started with.
    /// </summary>
    public class SmartWheelHandleTimer : Timer
    {
        public int Status { get; set; }

        public SmartWheelHandleTimer(double interval) : base(interval)
        {
        }
    }
}
