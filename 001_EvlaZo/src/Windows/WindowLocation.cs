using System.Collections.Concurrent;
using System.Net.Sockets;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using HandyControl.Data;
using HandyControl.Tools;
using EvlaZo;
using EvlaZo.Connect;
using EvlaZo.Connect.ConnectManager;
using EvlaZo.DataModels;
using EvlaZo.GameHotKey;
using EvlaZo.GameHotKey.Smartkeys;
using EvlaZo.Helper;
using EvlaZo.Pages;
using EvlaZo.Pages.ConncetPages;
using EvlaZo.Resources;
using EvlaZo.View;
using EvlaZo.View.PopupView;
using EvlaZo.View.SettingView;
using EvlaZo.Windows;

namespace EvlaZo.Windows
{
    /// <summary>
    /// Values are single bits so they can be combined with bitwise OR, e.g. ShowOk | ShowCancel =
    /// 0x03.
    /// </summary>
    public enum PopupButtonShowType
    {
        ShowNone = 0x00,
        ShowOk = 0x01,
        ShowCancel = 0x02,
        ShowNeverPopup = 0x04,
        ShowClose = 0x08,
    }
    /// <summary>
    /// Center is first and therefore the default placement.
    /// </summary>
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
