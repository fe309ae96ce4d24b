/*
 * Lists device connection statuses: scanning, reading and connecting, plus the outcomes success,
 * failure and warning.
 */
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
using EvlaZo.Resources;
using EvlaZo.View;
using EvlaZo.View.ConnectManagerView;
using EvlaZo.View.PopupView;
using EvlaZo.View.SettingView;
using EvlaZo.Windows;

namespace EvlaZo.Pages.ConncetPages.ConnectPagesEnum
{
    public enum DevConnectStatus
    {
        /// <summary>
        /// Members carry implicit values from 0, so Scaning is 0 and Connecting is 5, and inserting
        /// a member shifts every later value.
        /// </summary>
        Scaning,
        Reading,
        Susscused,
        Failed,
        Warning,
        Connecting
    }
}
