/*
 * Holds popup settings: a set of buttons to show, where a window appears, and whether a popup is
 * plain, takes input or hosts custom content.
 */
using System.Collections.Concurrent;
using System.Net.Sockets;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace EvlaZo.Windows
{
    public enum PopupButtonShowType
    {
        /// <summary>
        /// Single-button values are distinct bits, so sets combine with bitwise OR; for example
        /// ShowOk | ShowCancel is 0x03.
        /// </summary>
        ShowNone = 0x00,
        ShowOk = 0x01,
        ShowCancel = 0x02,
        ShowNeverPopup = 0x04,
        ShowClose = 0x08,
        // The callers name the same sets under several names.
        ShowBoth = ShowOk | ShowCancel,
        Both = ShowBoth,
        OkAndCancel = ShowBoth,
        ShowOkAndCancel = ShowBoth,
        OK_CANCEL = ShowBoth,
        BtnConfirm_BtnCancel = ShowBoth,
        ShowBothAndNeverPop = ShowBoth | ShowNeverPopup,
        OnlyBtnConfirm = ShowOk,
        OnlyOk_2 = ShowOk,
    }
    public enum WindowLocation
    {
        Center,
        RightBottom
    }
    public enum PopupType
    {
        Normal,
        Input,
        CustomContent
    }
}
