/*
 * Numbers the pages a connection view can show: a device list and several web pages, with None as
 * -1 for no page.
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
using EvlaZo.Pages.ConncetPages;
using EvlaZo.Resources;
using EvlaZo.View;
using EvlaZo.View.ConnectManagerView;
using EvlaZo.View.PopupView;
using EvlaZo.View.SettingView;
using EvlaZo.Windows;

namespace EvlaZo.Pages.ConncetPages
{
    public enum PageTypes
    {
        None = -1,
        /// <summary>
        /// Real pages are numbered 1 to 8, so default(PageTypes), which is 0, matches no member.
        /// </summary>
        DevList = 1,
        WebHome = 2,
        WebLoad = 3,
        WebRefresh = 4,
        WebPay = 5,
        WebHotKey = 6,
        WebOnlineSuprot = 7,
        WebUser = 8,
    }
}
