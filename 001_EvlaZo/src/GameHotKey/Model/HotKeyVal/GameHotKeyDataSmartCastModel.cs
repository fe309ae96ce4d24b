/*
 * Adds a smart-cast key's options to the base key: integer sizes, speeds and counts, and boolean
 * switches. Several flags sit beside the value they name, such as CastFixMouseOffsetFlag with
 * CastFixMouseOffset and CastRrohibitRangeFlag with CastRrohibitRangeSize.
 */
namespace EvlaZo.GameHotKey.Model.HotKeyVal
{
    /// <summary>
    /// 智能施法: the cast key with its range and cast rules.
    /// </summary>
    public class GameHotKeyDataSmartCastModel : GameHotKeyDataBaseModel
    {
        public int CastRangeOfPanel { get; set; }

        public bool CastFastMode { get; set; }

        public int CastRangeScale { get; set; }

        public bool CastStopMove { get; set; }

        public bool CastReverse { get; set; }

        public bool CastMoveControlDirection { get; set; }

        public bool CastAttackControlDirection { get; set; }

        public int CastSpeed { get; set; }

        public int CastFixMouseOffset { get; set; }

        public bool CastPressDownMode { get; set; }

        public bool CastFixMouseOffsetFlag { get; set; }

        public int CastRrohibitRangeSize { get; set; }

        public bool CastRrohibitRangeFlag { get; set; }

        public bool CastSmartKeyFlag { get; set; }

        /// <summary>
        /// Plain text, so this class accepts any mode value.
        /// </summary>
        public string CastMode { get; set; }

        public int CastCenterRangeSize { get; set; }

        public bool CastToMousePosFlag { get; set; }

        public bool CastToMouseFastFlag { get; set; }

        public int CastSlidePosNum { get; set; }

        public bool CastByDirectionFlag { get; set; }

        /// <summary>
        /// WasdLoffX/Y and WasdRoffX/Y are two x,y integer pairs stored as four separate values
        /// rather than Points.
        /// </summary>
        public int WasdLoffX { get; set; }

        public int WasdLoffY { get; set; }

        public int WasdRoffX { get; set; }

        public int WasdRoffY { get; set; }

        public bool CastMaxRangeFlag { get; set; }
    }
}
