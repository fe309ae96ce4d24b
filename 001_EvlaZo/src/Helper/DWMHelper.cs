/*
 * Win32 interop for window appearance: P/Invoke declarations for the Desktop Window Manager and
 * SetWindowCompositionAttribute, plus the flags, structs and attribute numbers they take, and a
 * separate result enum for ADB operations. A caller fills an AccentPolicy or Margins, or picks an
 * attribute number, and then passes the window handle and that value to one of the DWMHelper
 * methods.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using EvlaZo.AppCenter.Event;
using System.Threading;
using EvlaZo.BaseWindow.Popup;

namespace EvlaZo.Helper
{
    /// <summary>
    /// Success is zero, so a default AdbResult reads as success.
    /// </summary>
    public enum AdbResult
    {
        /// <summary>
        /// 操作成功
        /// </summary>
        Success = 0,
        /// <summary>
        /// 操作失败
        /// </summary>
        Failure = 1,
        /// <summary>
        /// 操作超时
        /// </summary>
        Timeout = 2,
    }

    /// <summary>
    /// The flags combine bitwise; AllBorder is 32 | 64 | 128 | 256 = 480.
    /// </summary>
    [Flags]
    public enum AccentFlags
    {
        None = 0,
        ExtendSize = 4,
        LeftBorder = 32,
        TopBorder = 64,
        RightBorder = 128,
        BottomBorder = 256,
        AllBorder = LeftBorder | TopBorder | RightBorder | BottomBorder,
    }

    /// <summary>
    /// The field order matters for marshalling: state, flags, gradient colour and animation id are
    /// laid out as four consecutive 32-bit values.
    /// </summary>
    public struct AccentPolicy
    {
        public AccentState AccentState;
        public AccentFlags AccentFlags;
        public int GradientColor;
        public int AnimationId;
    }

    public enum AccentState
    {
        Disabled = 0,
        EnableGradient = 1,
        EnableTransparent = 2,
        EnableBlurBehind = 3,
        EnableAcrylicBlurBehind = 4,
        EnableHostBackdrop = 5,
        InvalidState = 6,
    }

    public static class DWMHelper
    {
        [DllImport("dwmapi.dll", CharSet = CharSet.Unicode)]
        public static extern int DwmSetWindowAttribute(IntPtr hwnd, int attr, ref int attrValue, int attrSize);

        [DllImport("User32.dll")]
        public static extern bool SetWindowCompositionAttribute(IntPtr hwnd, ref WindowCompositionAttributeData data);

        [DllImport("dwmapi.dll")]
        public static extern IntPtr DwmExtendFrameIntoClientArea(IntPtr hwnd, ref Margins margins);
    }

    public enum DWMWINDOWATTRIBUTE
    {
        DWMWA_NCRENDERING_POLICY = 2,
        DWMWA_ALLOW_NCPAINT = 4,
        DWMWA_USE_IMMERSIVE_DARK_MODE = 20,
        DWMWA_WINDOW_CORNER_PREFERENCE = 33,
        DWMWA_BORDER_COLOR = 34,
        DWMWA_CAPTION_COLOR = 35,
        DWMWA_TEXT_COLOR = 36,
        DWMWA_VISIBLE_FRAME_BORDER_THICKNESS = 37,
        DWMWA_MICA_EFFECT = 1029,
    }

    public enum DWM_WINDOW_CORNER_PREFERENCE
    {
        DWMWCP_DEFAULT = 0,
        DWMWCP_DONOTROUND = 1,
        DWMWCP_ROUND = 2,
        DWMWCP_ROUNDSMALL = 3,
    }

    public enum DwmWindowAttribute
    {
        NCRENDERING_ENABLED = 0,
        NCRENDERING_POLICY = 1,
        TRANSITIONS_FORCEDISABLED = 2,
        ALLOW_NCPAINT = 3,
        CAPTION_BUTTON_BOUNDS = 4,
        NONCLIENT_RTL_LAYOUT = 5,
        FORCE_ICONIC_REPRESENTATION = 6,
        FLIP3D_POLICY = 7,
        EXTENDED_FRAME_BOUNDS = 8,
        HAS_ICONIC_BITMAP = 9,
        DISALLOW_PEEK = 10,
        EXCLUDED_FROM_PEEK = 11,
        CLOAK = 12,
        CLOAKED = 13,
        FREEZE_REPRESENTATION = 14,
        PASSIVE_UPDATE_MODE = 15,
        USE_HOSTBACKDROPBRUSH = 16,
        USE_IMMERSIVE_DARK_MODE = 20,
        WINDOW_CORNER_PREFERENCE = 33,
        BORDER_COLOR = 34,
        CAPTION_COLOR = 35,
        TEXT_COLOR = 36,
        VISIBLE_FRAME_BORDER_THICKNESS = 37,
        SYSTEMBACKDROP_TYPE = 38,
        LAST = 39,
    }

    /// <summary>
    /// The margins are given in pixels in the order left, right, top, bottom, matching the native
    /// MARGINS layout.
    /// </summary>
    public struct Margins
    {
        public int LeftWidth;
        public int RightWidth;
        public int TopHeight;
        public int BottomHeight;
    }
}
