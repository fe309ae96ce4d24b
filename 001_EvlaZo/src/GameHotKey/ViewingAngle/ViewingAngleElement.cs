/*
 * A plain holder for viewing-angle settings. It carries a speed, a centre position, an aim
 * recovery speed, a custom-aim flag and a custom aim mode value, and all of them are set by the
 * constructor.
 */
using System.Drawing;

namespace EvlaZo.GameHotKey.ViewingAngle
{
    public class ViewingAngleElement
    {
        public int SpeedVal { get; set; }
        public Point CenterPos { get; set; }
        public int AimRecoverySpeed { get; set; }
        public bool IsCustomAimMode { get; set; }
        public int CustomAimMode { get; set; }

        public ViewingAngleElement(int speedVal, Point pos, int recoverySpeed, bool isCustomAimMode, int customAimMode)
        {
            SpeedVal = speedVal;
            CenterPos = pos;
            AimRecoverySpeed = recoverySpeed;
            IsCustomAimMode = isCustomAimMode;
            CustomAimMode = customAimMode;
        }
    }
}
