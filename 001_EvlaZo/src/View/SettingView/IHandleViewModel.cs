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
using EvlaZo.View.ConnectManagerView;
using EvlaZo.View.PopupView;
using EvlaZo.View.SettingView;
using EvlaZo.View.SettingView.Model;
using EvlaZo.Windows;

namespace EvlaZo.View.SettingView
{
    /// <summary>
    /// Implemented by setting-page view models: InitData once with the main settings model,
    /// RefreshData whenever the mobile settings change.
    /// </summary>
    public interface IHandleViewModel
    {
        void InitData(SettingsMainViewModel settingsMainViewModel);
        /// <summary>
        /// devViewModel is optional and may be null, so implementations must handle its absence.
        /// </summary>
        void RefreshData(MobileSettingsModel mobileSettingsModel, DevViewModel devViewModel = null);
    }
}
