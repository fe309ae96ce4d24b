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
using EvlaZo.Pages.MacroHotkeysPages;
using EvlaZo.Resources;
using EvlaZo.View;
using EvlaZo.View.ConnectManagerView;
using EvlaZo.View.PopupView;
using EvlaZo.View.SettingView;
using EvlaZo.Windows;
using OpenCvSharp;

namespace EvlaZo.Windows
{
    /// <summary>
    /// Close comes first, so it is the default value.
    /// </summary>
    public enum CloseType
    {
        Close,
        Hide
    }
}
