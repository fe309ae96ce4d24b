/*
 * Lists ways a connect manager window can be closed: default handling, closing all, or hiding.
 */
using System;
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
using OpenCvSharp;

namespace EvlaZo.View.ConnectManagerView.Enum
{
    public enum CloseWndTypes
    {
        /// <summary>
        /// Explicit values 0 to 2 keep the numbers stable even if members are reordered.
        /// </summary>
        DEFAULT = 0,
        CLOSE_ALL = 1,
        HIDE_IN = 2
    }
}
