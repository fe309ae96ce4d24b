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
using static EvlaZo.GameHotKey.ControlGameHotKeys;
using OpenCvSharp;
using System.Windows.Media.Media3D;

namespace EvlaZo.Windows
{
    /// <summary>
    /// Says whether the link text is plain text (Str) or an address to open (Url).
    /// </summary>
    public enum LinkMsgType
    {
        Str,
        Url
    }
}
