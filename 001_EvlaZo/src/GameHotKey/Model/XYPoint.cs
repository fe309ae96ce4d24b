using System;

namespace EvlaZo.GameHotKey.Model
{
    /// <summary>
    /// One touch step sent to the phone: the event (2 down, 0 move, 1 up), the point and the delay
    /// in ms before the next step.
    /// </summary>
    [Serializable]
    public class XYPoint
    {
        public int EventType { get; set; }

        public int X { get; set; }

        public int Y { get; set; }

        public int Delay { get; set; }

        public XYPoint(int eventType, int x, int y, int delay)
        {
            EventType = eventType;
            X = x;
            Y = y;
            Delay = delay;
        }
    }
}
