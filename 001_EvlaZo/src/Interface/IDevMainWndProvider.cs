/*
 * Declares what a main device window exposes to collaborators: its device view model, its settings
 * manager and its connection control manager. It also offers calls that change its
 * mouse-on-mobile, FPS and breath-screen UI, plus MacroWaitHandle, which takes a screenshot
 * message.
 */
using System.Collections.Concurrent;
using System.Net.Sockets;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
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

namespace EvlaZo.Interface
{
    public interface IDevMainWndProvider
    {
        DevViewModel DevViewModel { get; }

        SettingsManager SettingsManager { get; }

        ConnectControlManager ConnectControlManager { get; }

        void AsynchronousControlMouseShowOnMobile(bool isShow);

        void ChangeShowFpsUI();

        void ChangeMobileBreathScreenControlUI(bool isShow);

        void MacroWaitHandle(ScreenShotHandleMsg state);
    }
}
