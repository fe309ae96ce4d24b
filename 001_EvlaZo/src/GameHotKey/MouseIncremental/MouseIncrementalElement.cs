/*
 * A plain settings holder for incremental mouse control. It carries the control mode, speed,
 * look-back and vision-lock flags, a user rectangle, a centre point, a look-back point and a reset
 * mode.
 */
using System.Drawing;

namespace EvlaZo.GameHotKey.MouseIncremental
{
    public class MouseIncrementalElement
    {
        public bool MouseControlMode { get; set; }
        public int MouseSpeed { get; set; }
        public bool LookBack { get; set; }
        public bool Visionlock { get; set; }
        public Rectangle UserRectangle { get; set; }
        public Point CenterPoint { get; set; }
        /// <summary>
        /// The constructor does not set this, so it stays the default point (0,0) until it is
        /// assigned.
        /// </summary>
        public Point LookBackPoint { get; set; }
        public int ResetMode { get; set; }

        public MouseIncrementalElement(bool mouseControlMode, int mouseSpeed, bool lookBack, bool visionlock, Rectangle rectangle, Point point, int resetMode)
        {
            MouseControlMode = mouseControlMode;
            MouseSpeed = mouseSpeed;
            LookBack = lookBack;
            Visionlock = visionlock;
            UserRectangle = rectangle;
            CenterPoint = point;
            ResetMode = resetMode;
        }
    }
}
