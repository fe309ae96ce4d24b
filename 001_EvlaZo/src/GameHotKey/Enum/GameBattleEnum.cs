/*
 * Command and state enumerations for on-screen game controls: the direction pad, MOBA casting and
 * movement, roulette selection, hot key messages, receiver press states and touch point states.
 */
namespace EvlaZo.GameHotKey.Enum
{

    public enum GameDirectionTypes
    {
        DCN_PRESS,
        DCN_RELEASE,
        DCN_MOVE,
        DCN_RESET,
        DCN_PAUSE,
        RUN_PRESS,
        RUN_RELEASE,
        WLK_PRESS,
        WLK_RELEASE,
        REFRESH
    }

    /// <summary>
    /// Whether a hot key receiver saw a press, a release, or nothing.
    /// </summary>
    public enum GameHotKeyReceiverTypes
    {
        None,
        Pressed,
        Released
    }

    /// <summary>
    /// None of these enums sets explicit values, so each member's number is its position, starting
    /// at zero.
    /// </summary>
    public enum GameMobaCastTypes
    {
        NONE,
        MOBA_CAST_INIT,
        MOBA_CAST_CLEAR,
        MOBA_CANCEL_CAST_INIT,
        MOBA_CANCEL_CAST_CLEAR,
        MOBA_CANCEL_CAST,
        MOBA_CAST_RESET,
        MOBA_CAST_PRESS,
        MOBA_CAST_RELEASE,
        MOBA_CAST_MOVE,
        MOBA_CAST_MOVE_BY_DIRECTION,
        MOBA_CAST_MOVE_CTL_DIRECTION
    }

    public enum GameMobaMoveTypes
    {
        NONE,
        MOBA_MOVE_INIT,
        MOBA_MOVE_CLEAR,
        MOBA_MOVE_RESET,
        MOBA_MOVE_PRESS,
        MOBA_MOVE_RELEASE,
        MOBA_MOVE_MOVE,
        MOBA_MOVE_LOCK,
        MOBA_MOVE_PAUSE,
        MOBA_MOVE_STOP
    }

    public enum GameRouletteSelectionTypes
    {
        NONE,
        ROUL_SELE_INIT,
        ROUL_SELE_CLEAR,
        ROUL_SELE_RESET,
        ROUL_SELE_PRESS,
        ROUL_SELE_RELEASE,
        ROUL_SELE_MOVE
    }

    public enum HotKeyMsgTypes
    {
        NONE,
        LOADING,
        SUCCESS,
        FAIL,
        ERROR,
        WARNING,
        NO_DATA
    }

    /// <summary>
    /// Beyond Down, Move and Up, the point states include a separate Release value and ClearAll.
    /// </summary>
    public enum PointStateTypes
    {
        None,
        Down,
        Move,
        Up,
        Release,
        ClearAll
    }
}
