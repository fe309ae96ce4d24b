namespace EvlaZo.Connect.Enum
{
    /// <summary>
    /// Messages the screen client (screen_client32.dll) sends to its callback. MV_INIT_SOCKET (7)
    /// and MV_SCREEN_CONNECT_STATUS (16) are the numbers the screen controller names.
    /// </summary>
    public enum VMController_MSG_EVENT_SEND_MSG
    {
        MV_INIT_SOCKET = 7,
        MV_CONNECT_SUCCESS = 8,
        MV_CONNECT_FAILED = 9,
        MV_SCREEN_DECODER_INIT = 10,
        MV_SCREEN_DECODER_FAILED = 11,
        MV_SCREEN_DECODER_RESTART = 12,
        MV_SCREEN_GET_FILE_PROFILE = 13,
        MV_SCREEN_RECV_DATA_ERR = 14,
        MV_SCREEN_RENDER_MODE_CHANGED = 15,
        MV_SCREEN_CONNECT_STATUS = 16,
        MV_SCREEN_RESOLUTION_CHANGED = 17,
        MV_SCREEN_ANGLE_CHANGED = 18,
        MV_SCREEN_AUDIO_START = 19,
        MV_SCREEN_AUDIO_OVER = 20
    }
}
