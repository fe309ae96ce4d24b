/*
 * Lists display states for a floating button: none, hiding the right bar, hiding all bars, or full
 * screen.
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
using EvlaZo.View.SettingView;
using EvlaZo.Windows;

namespace EvlaZo.View.PopupView.Enum
{
    public enum FloatBtnVisTypes
    {
        /// <summary>
        /// None is 0, so an unset field of this type reads as None.
        /// </summary>
        None = 0,
        HideRightBar = 1,
        HideAllBar = 2,
        FullScreen = 3
    }
}
