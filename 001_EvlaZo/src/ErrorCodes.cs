namespace EvlaZo
{
    /// <summary>
    /// Results the ConnectAPI wrappers return in place of a native call: 0 is success, as with the
    /// native functions, and each failure is negative so callers can test for res &lt; 0.
    /// </summary>
    public enum ErrorCodes
    {
        NONE_ERROR = 0,
        CREAT_ERROR = -1,
        CONNECT_ERROR = -2,
        DESTROY_ERROR = -3
    }
}
