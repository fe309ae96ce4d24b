using System.Drawing;

namespace EvlaZo.GameHotKey.SmartCastings
{
    /// <summary>
    /// 智能施法按键: one smart casting key as parsed from the key settings: the skill key's point
    /// on the phone, the ratio of finger drag to mouse distance, and its cast rules.
    /// </summary>
    public class SmartCastingElement
    {
        public Point KeyCodePoint { get; private set; }

        public float RangeRadiusPix { get; private set; }

        public bool AutoPressToReleaseFlag { get; private set; }

        public bool CastControlDirectionFlag { get; private set; }

        public bool AttackControlDirectionFlag { get; private set; }

        public bool ReverseCastFlag { get; private set; }

        public bool CastStopRightMouseClickMoveFlag { get; private set; }

        public int MovementRangeVal { get; private set; }

        public bool NormalClickFlag { get; private set; }

        public int MouseCorrectionVal { get; private set; }

        /// <summary>
        /// The slide speed (the setting times ten).
        /// </summary>
        public int CastSpeedVal { get; private set; }

        public bool PointAttackCalibrationFlag { get; private set; }

        public bool ClickPressFlag { get; private set; }

        /// <summary>
        /// The shortest drag from the center, so a press on the center is not read as a tap.
        /// </summary>
        public int ControlMinRangeVal { get; set; }

        public string SmartMode { get; set; }

        public int CenterAttackR { get; set; }

        public bool PointSlideFlag { get; set; }

        public bool IsFastMode { get; set; }

        public SmartCastingElement(Point keyCodePoint, float rangeRadiusPix, bool autoPressToRelease, bool castControlDirection,
            bool attackControlDirection, bool reverseCast, bool castStopMove, int movementRangeVal, bool normalClick,
            int mouseCorrectionVal, int castSpeedVal, bool pointAttackCalibration, bool clickPress)
        {
            KeyCodePoint = keyCodePoint;
            RangeRadiusPix = rangeRadiusPix;
            AutoPressToReleaseFlag = autoPressToRelease;
            CastControlDirectionFlag = castControlDirection;
            AttackControlDirectionFlag = attackControlDirection;
            ReverseCastFlag = reverseCast;
            CastStopRightMouseClickMoveFlag = castStopMove;
            MovementRangeVal = movementRangeVal;
            NormalClickFlag = normalClick;
            MouseCorrectionVal = mouseCorrectionVal;
            CastSpeedVal = castSpeedVal;
            PointAttackCalibrationFlag = pointAttackCalibration;
            ClickPressFlag = clickPress;
        }
    }
}
