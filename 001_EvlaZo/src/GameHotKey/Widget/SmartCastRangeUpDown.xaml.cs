/*
 * Identifies which smart-cast setting a range control edits, from the slider to the restricted
 * area.
 */
using System.Windows.Controls;

namespace EvlaZo.GameHotKey.Widget
{
    public enum SmartCastWeightType
    {
        HotKeyRangeSlider,
        MouseSkillCenterUD,
        MouseSkillCenterLR,
        MouseSkillRangeUp,
        MouseSkillRangeLeftRight,
        MouseSkillRangeDown,
        MouseSkillRestrictedArea
    }

}
