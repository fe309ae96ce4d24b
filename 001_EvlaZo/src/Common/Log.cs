namespace EvlaZo.Common
{
    /// <summary>
    /// The log as files of EvlaZo.Common and its callers name it: every call goes on to EvlaZo.Log,
    /// which writes through the native Log.dll.
    /// </summary>
    public static class Log
    {
        public static int SetLevel(int level) => EvlaZo.Log.SetLevel(level);
        public static int UserInfo(string info) => EvlaZo.Log.UserInfo(info);
        public static int SystemInfo(string info) => EvlaZo.Log.SystemInfo(info);
        public static int UserDebug(string info) => EvlaZo.Log.UserDebug(info);
        public static int SystemDebug(string info) => EvlaZo.Log.SystemDebug(info);
        public static int UserErr(string info) => EvlaZo.Log.UserErr(info);
        public static int SystemErr(string info) => EvlaZo.Log.SystemErr(info);
        public static int UserWarning(string info) => EvlaZo.Log.UserWarning(info);
        public static int SystemWarning(string info) => EvlaZo.Log.SystemWarning(info);
        public static int UserNotice(string info) => EvlaZo.Log.UserNotice(info);
        public static int SystemNotice(string info) => EvlaZo.Log.SystemNotice(info);
        public static int UserInfo(string serialId, string modeName, string funcName, string info) => EvlaZo.Log.UserInfo(serialId, modeName, funcName, info);
        public static int SystemInfo(string serialId, string modeName, string funcName, string info) => EvlaZo.Log.SystemInfo(serialId, modeName, funcName, info);
        public static int UserDebug(string serialId, string modeName, string funcName, string info) => EvlaZo.Log.UserDebug(serialId, modeName, funcName, info);
        public static int SystemDebug(string serialId, string modeName, string funcName, string info) => EvlaZo.Log.SystemDebug(serialId, modeName, funcName, info);
        public static int UserErr(string serialId, string modeName, string funcName, string info) => EvlaZo.Log.UserErr(serialId, modeName, funcName, info);
        public static int SystemErr(string serialId, string modeName, string funcName, string info) => EvlaZo.Log.SystemErr(serialId, modeName, funcName, info);
        public static int UserWarning(string serialId, string modeName, string funcName, string info) => EvlaZo.Log.UserWarning(serialId, modeName, funcName, info);
        public static int SystemWarning(string serialId, string modeName, string funcName, string info) => EvlaZo.Log.SystemWarning(serialId, modeName, funcName, info);
        public static int UserNotice(string serialId, string modeName, string funcName, string info) => EvlaZo.Log.UserNotice(serialId, modeName, funcName, info);
        public static int SystemNotice(string serialId, string modeName, string funcName, string info) => EvlaZo.Log.SystemNotice(serialId, modeName, funcName, info);
    }
}
