/*
 * Hot key page, command, source and screen-direction enums, split across the
 * EvlaZo.GameHotKey.Enum and EvlaZo.GameHotKey namespaces.
 */
using System;
using System.CodeDom;

namespace EvlaZo.GameHotKey.Enum
{
    public enum HotKeyPageTypes
    {
        Loading,
        Failed,
        Succesed,
        Error,
        Warning
    }
}

namespace EvlaZo.GameHotKey
{
    /// <summary>
    /// Commands that can be clicked for a hot key entry; NONE is zero, so an unset field reads as
    /// no command.
    /// </summary>
    public enum HotKeyCmdClickTypes
    {
        NONE,
        REFRESH,
        DELETE,
        UPLOAD,
        SHARE,
        COPY,
        PASTE,
        IMPORT,
        EXPORT,
        RENAME,
        VIEW,
        OPENFILE,
        DELETEALL,
        ZIPALL,
        SETTING,
        ADDNEW
    }

    public enum HotKeyTypes
    {
        Official,
        Local,
        Cloud,
        Download
    }
}

namespace EvlaZo.GameHotKey.Enum
{
    public enum ScreenDirectionTypes
    {
        NONE,
        HORIZONTAL_SCREEN,
        VERTICAL_SCREEN
    }
}
