/*
 * Lists reminder topics, from app locking and battery settings to mode warnings and
 * device-specific hints, with NONE as 0.
 */
using System;

namespace EvlaZo.View.PopupView.Enum
{
    public enum RemindTypes
    {
        NONE = 0,
        LOCK_APP_INFO = 1,
        BATTERY_SET_INFO = 2,
        ADB_MODE_WARNING = 3,
        DECODE_MODE_WARNING = 4,
        RENDER_MODE_WARNING = 5,
        SIMULATE_CLICK_WARNING = 6,
        TWO_POINT_ERROR = 7,
        HUAWEI_MOBILE_INFO = 8,
        XIAOMI_MOBILE_DEBUG_INFO = 9,
        MOBILE_FINGER_INFO = 10,
        HIGH_FPS_INFO = 11,
        WND_DEF_WARNING = 12,
        CONNECT_MODE_WARNING = 13,
        NVIDIA_PANEL_INFO = 14
    }
}
