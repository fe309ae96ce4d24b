/*
 * Two aim enumerations: how aim input is sent, and which aim command is being issued.
 */
namespace EvlaZo.GameHotKey.Enum
{
    public enum GameAimSendTypes
    {
        /// <summary>
        /// NONE is -1, so DEFAULT takes zero and the later values run from 1 through 7, each
        /// AIM_MODE_n being n + 2.
        /// </summary>
        NONE = -1,
        DEFAULT = 0,
        SIMULATOR = 1,
        ORIGINAL = 2,
        AIM_MODE_1 = 3,
        AIM_MODE_2 = 4,
        AIM_MODE_3 = 5,
        AIM_MODE_4 = 6,
        AIM_MODE_5 = 7
    }


    public enum GameAimTypes
    {
        AIM_LOCK_SWITCH,
        AIM_LOCK,
        AIM_UNLOCK,
        AIM_MOVE,
        AIM_RESET,
        AIM_2EYE,
        AIM_2EYE_BACK,
        AIM_2FIRE,
        AIM_2FIRE_BACK,
        AIM_RELAX,
        AIM_PAUSE,
        AIM_MOUSE_AREA_LOCK_LEVEL_1,
        AIM_MOUSE_AREA_UNLOCK_LEVEL_1,
        AIM_MOUSE_AREA_LOCK_LEVEL_2,
        AIM_MOUSE_AREA_UNLOCK_LEVEL_2,
        AIM_MOUSE_AREA_LOCK_SWITCH_LEVEL_1,
        AIM_MOUSE_AREA_LOCK_SWITCH_LEVEL_2,
        AIM_CLEAR_ALL,
        AIM_INIT
    }
}
