// Stand-in for CefSharp's enumerations (key types, event flags, menu commands, network errors).
using System;

namespace CefSharp
{
    public enum KeyType
    {
        RawKeyDown = 0,
        KeyDown = 1,
        KeyUp = 2,
        Char = 3
    }

    [Flags]
    public enum CefEventFlags : uint
    {
        None = 0,
        CapsLockOn = 1 << 0,
        ShiftDown = 1 << 1,
        ControlDown = 1 << 2,
        AltDown = 1 << 3,
        LeftMouseButton = 1 << 4,
        MiddleMouseButton = 1 << 5,
        RightMouseButton = 1 << 6
    }

    /// <summary>Menu command ids; the program defines its own values by casting.</summary>
    public enum CefMenuCommand
    {
        NotFound = -1
    }

    /// <summary>Network error codes (negative, as Chromium numbers them).</summary>
    public enum CefErrorCode
    {
        None = 0,
        Aborted = -3,
        ConnectionAborted = -103,
        ConnectionRefused = -102,
        ConnectionFailed = -104,
        NameNotResolved = -105,
        InternetDisconnected = -106,
        AddressInvalid = -108,
        AddressUnreachable = -109
    }
}
