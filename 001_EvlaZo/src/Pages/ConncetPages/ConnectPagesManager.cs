/*
 * Owns the pages of the connect manager window and switches its content frame between them. The
 * constructor builds each page once, initializes the device list view model, prepares a lazily
 * created connect-help popup, registers itself with four singletons and opens the web home page.
 * ChangePage records CurPage and navigates on the UI thread. The web sections all reuse the one
 * ConnectWebHomePage and, after a short delay, call into the shared AppCenterWebBrowser. Device
 * add, remove and hide requests go to the list view model, and JumpToPageThenBack with
 * BackToTempPage gives a one-shot return to the page shown before a jump.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using EvlaZo.AppCenter;
using EvlaZo.BackgroundListener;
using EvlaZo.Common;
using EvlaZo.Connect.Model;
using EvlaZo.Helper;
using EvlaZo.Main.Help;
using EvlaZo.View.PopupView;
using EvlaZo.Windows;

namespace EvlaZo.Pages.ConncetPages
{
    public class ConnectPagesManager
    {
        public ConnectManagerWindow ConnectManagerWnd { get; set; }
        //列表
        public ConnectListPage ConnectListPage { get; set; }
        public ConnectListPageViewModel ConnectListPageViewModel { get; set; }
        //首页
        public ConnectWebHomePage ConnectWebHomePage { get; set; }
        //加载中
        public ConnectWebLoadingPage ConnectWebLoadingPage { get; set; }
        //刷新
        public ConnectWebRefreshPage ConnectWebRefreshPage { get; set; }

        public EvlaZo.Pages.ConncetPages.ConncetPagesViews.WebView ConnectHelpWebView { get; set; }
        /// <summary>
        /// The popup is built on the first access to Value, so it and its close handler are created
        /// once. Hide and both open methods trigger that creation.
        /// </summary>
        private Lazy<PopupWindowBase> _connectHelpWndObj;
        /// <summary>
        /// Number of milliseconds each GoTo method waits after ChangePage navigates, before it
        /// touches the browser.
        /// </summary>
        private int _waiteTime = 200;

        //当前页
        public PageTypes CurPage { get; set; } = PageTypes.None;
        /// <summary>
        /// Set by JumpToPageThenBack and cleared by BackToTempPage, so a return happens at most
        /// once per jump.
        /// </summary>
        private bool _vipLoginCheckFlag = false;
        /// <summary>
        /// Page that BackToTempPage restores. Every JumpToPageThenBack call overwrites it, so after
        /// nested jumps only the page before the latest jump is remembered.
        /// </summary>
        private PageTypes _tempPage = PageTypes.None;
        public ConnectPagesManager(ConnectManagerWindow connectManagerWnd)
        {
            ConnectManagerWnd = connectManagerWnd;
            this.ConnectListPage = new ConnectListPage();
            // The as-cast gives null unless the page's XAML set a ConnectListPageViewModel as its
            // DataContext, and Init needs that object. Every forwarding method below also relies
            // on this view model.
            this.ConnectListPageViewModel = (this.ConnectListPage.DataContext as ConnectListPageViewModel);
            this.ConnectListPageViewModel.Init(connectManagerWnd);

            this.ConnectWebHomePage = new ConnectWebHomePage();
            this.ConnectWebLoadingPage = new ConnectWebLoadingPage();
            this.ConnectWebRefreshPage = new ConnectWebRefreshPage();

            ConnectHelpWebView = new ConncetPagesViews.WebView();
            ConnectHelpWebView.Height = 550;
            _connectHelpWndObj = new Lazy<PopupWindowBase>(() =>
            {
                PopupWindowBase _wnd = new PopupWindowBase(850, ConnectManagerWnd, CommonHelper.GetLanguageStr("tg.connect.web.help"), CommonHelper.GetLanguageStr("OK"), CommonHelper.GetLanguageStr("Cancel"),
                ConnectHelpWebView, PopupType.CustomContent, PopupButtonShowType.ShowClose, CloseType.Hide);

                // Closing the popup pauses UDP listening and both open paths unpause it. Within
                // this class, UDP listening is therefore resumed while help is shown and paused
                // when it closes.
                _wnd.CloseEventHandler += (sender, e) =>
                {
                    BackgroundRunnableListener.Instance.SetUdpPause(true);
                };

                return _wnd;
            });


            // Each singleton receives this manager here, before ChangePage, so the initial
            // navigation runs with all registrations in place.
            TGWebUserHandler.Instance.Register(this);
            AppCenterWebBrowser.Instance.Register(this);
            ConnectHelp.Instance.Register(this);
            PopupWndManager.Instance.Register(this);

            // CurPage stays None until this first call.
            ChangePage(PageTypes.WebHome);

        }

        public void ChangePage(PageTypes types)
        {
            // CurPage is updated before dispatching. Invoke runs the switch synchronously on the
            // UI thread, so ChangePage can be called from any thread and returns only after
            // navigation has been requested.
            CurPage = types;
            Application.Current.Dispatcher.Invoke(() =>
            {
                // Each web case navigates to the same ConnectWebHomePage instance and then starts
                // a GoTo method. The list, loading and refresh cases only navigate.
                switch (types)
                {
                    case PageTypes.DevList:
                        //设备列表
                        if (!ConnectManagerWnd.PART_DevList.IsChecked.Value)
                            ConnectManagerWnd.PART_DevList.IsChecked = true;
                        ConnectManagerWnd.PART_Page_Content.Navigate(this.ConnectListPage);
                        break;
                    case PageTypes.WebLoad:
                        //web加载中（新增）
                        ConnectManagerWnd.PART_Page_Content.Navigate(this.ConnectWebLoadingPage);
                        break;
                    case PageTypes.WebRefresh:
                        //web刷新
                        ConnectManagerWnd.PART_Page_Content.Navigate(this.ConnectWebRefreshPage);
                        break;
                    case PageTypes.WebPay:
                        
                        //充值
                        if (!ConnectManagerWnd.PART_Pay.IsChecked.Value)
                            ConnectManagerWnd.PART_Home.IsChecked = true;
                        ConnectManagerWnd.PART_Page_Content.Navigate(this.ConnectWebHomePage);
                        GoToBuyVipPage();
                        break;
                    case PageTypes.WebHotKey:
                        //快捷键
                        if (!ConnectManagerWnd.PART_HotKey.IsChecked.Value)
                            ConnectManagerWnd.PART_Home.IsChecked = true;
                        ConnectManagerWnd.PART_Page_Content.Navigate(this.ConnectWebHomePage);
                            
                        GoToHotKeyCenterPage();
                        break;
                    case PageTypes.WebOnlineSuprot:
                        //在线客服
                        if (!ConnectManagerWnd.PART_Support.IsChecked.Value)
                            ConnectManagerWnd.PART_Home.IsChecked = true;
                        ConnectManagerWnd.PART_Page_Content.Navigate(this.ConnectWebHomePage);

                        GoToSuprrotPage();
                        break;
                    case PageTypes.WebUser:
                        //个人账户
                        if (!ConnectManagerWnd.PART_Home.IsChecked.Value)
                            ConnectManagerWnd.PART_Home.IsChecked = true;
                        ConnectManagerWnd.PART_Page_Content.Navigate(this.ConnectWebHomePage);
                        GoToUserPage();
                        break;
                    // Covers WebHome and every value not listed above, including None.
                    default:
                        //首页
                        if (!ConnectManagerWnd.PART_Home.IsChecked.Value)
                            ConnectManagerWnd.PART_Home.IsChecked = true;
                        ConnectManagerWnd.PART_Page_Content.Navigate(this.ConnectWebHomePage);
                        GoToHomePage();
                        break;
                }
            });

        }
        /// <summary>
        /// async void means the caller cannot await this method or catch its failures. When started
        /// from ChangePage on the UI thread, the code after the delay resumes on that thread. The
        /// page reloads only if the browser has finished initializing; otherwise nothing happens.
        /// </summary>
        public async void GoToHomePage()
        {
            await System.Threading.Tasks.Task.Delay(_waiteTime);
            if (AppCenterWebBrowser.Instance.GetWebBrowser().IsBrowserInitialized == true)
            {
                AppCenterWebBrowser.Instance.ReloadPage();
            }
        }
        /// <summary>
        /// Does nothing unless the browser is both initialized and connected to the web.
        /// </summary>
        public async void GoToSuprrotPage()
        {
            await System.Threading.Tasks.Task.Delay(_waiteTime);
            if (AppCenterWebBrowser.Instance.GetWebBrowser().IsBrowserInitialized == true)
            {
                if (AppCenterWebBrowser.Instance.IsWebConnected())
                {
                    if (StringHelper.IsNullOrEmpty(TGWebUserHandler.Instance.getAccount()))
                    {
                        AppCenterWebBrowser.Instance.CallJsShowSuprotStatu();
                        return;
                    }
                    AppCenterWebBrowser.Instance.CallJsShowSuprotStatu();
                }
            }
        }
        /// <summary>
        /// Unlike the home, support and user methods, this does not check IsBrowserInitialized; it
        /// needs only a connection and passes status 2.
        /// </summary>
        public async void GoToBuyVipPage()
        {
            await System.Threading.Tasks.Task.Delay(_waiteTime);
            if (AppCenterWebBrowser.Instance.IsWebConnected())
            {
                AppCenterWebBrowser.Instance.CallJsByUserStatus(2);
            }
        }
        /// <summary>
        /// Needs only a connected browser before it calls CallJsByKeyDownload.
        /// </summary>
        public async void GoToHotKeyCenterPage()
        {
            await System.Threading.Tasks.Task.Delay(_waiteTime);
            if (AppCenterWebBrowser.Instance.IsWebConnected())
            {
                AppCenterWebBrowser.Instance.CallJsByKeyDownload();
            }
        }
        /// <summary>
        /// After the delay, requires an initialized and connected browser. It passes status 0 when
        /// getAccount returns null or empty and 1 otherwise.
        /// </summary>
        public async void GoToUserPage()
        {

            await System.Threading.Tasks.Task.Delay(_waiteTime);
            if (AppCenterWebBrowser.Instance.GetWebBrowser().IsBrowserInitialized == true)
            {
                if (AppCenterWebBrowser.Instance.IsWebConnected())
                {
                    if (StringHelper.IsNullOrEmpty(TGWebUserHandler.Instance.getAccount()))
                    {
                        AppCenterWebBrowser.Instance.CallJsByUserStatus(0);
                        return;
                    }

                    AppCenterWebBrowser.Instance.CallJsByUserStatus(1);
                }
            }


        }
        /// <summary>
        /// The window argument is passed through as given, not replaced by the stored
        /// ConnectManagerWnd.
        /// </summary>
        public void AddNewDevView(string serialId, DevicesModel devicesModel, ConnectManagerWindow connectManagerWindow)
        {
            this.ConnectListPageViewModel.AddNewDev(serialId, devicesModel, connectManagerWindow);
        }
        /// <summary>
        /// Both remove and hide close the device's window via RemoveWnd; they differ only in the
        /// view model call.
        /// </summary>
        public void RemoveDevView(string serialId)
        {
            this.ConnectListPageViewModel.RemoveDev(serialId);
            this.ConnectManagerWnd.RemoveWnd(serialId);
        }
        public void HideDevView(string serialId)
        {
            this.ConnectListPageViewModel.HideDev(serialId);
            this.ConnectManagerWnd.RemoveWnd(serialId);
        }
        public DevViewModel GetDevVM(string serialId)
        {
            return this.ConnectListPageViewModel.GetDevVM(serialId);
        }
        /// <summary>
        /// BeginInvoke queues the work on the UI thread and returns at once. The code and vid
        /// always go to ConnectHelp, but the popup is shown, and UDP unpaused, only when isShow is
        /// true.
        /// </summary>
        public void OpenConnectHelpWnd(int code, string vid, bool isShow = false)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                ConnectHelp.Instance.SetCode(code, vid);
                if (isShow)
                {
                    _connectHelpWndObj.Value.Activate();
                    _connectHelpWndObj.Value.ShowCenterOfOwner();
                    BackgroundRunnableListener.Instance.SetUdpPause(false);
                }
            }));
        }
        /// <summary>
        /// Works like OpenConnectHelpWnd with isShow true, but resets the help content through
        /// DefShow instead of setting a code.
        /// </summary>
        public void OpenDefConnectHelpWnd()
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                ConnectHelp.Instance.DefShow();
                _connectHelpWndObj.Value.Activate();
                _connectHelpWndObj.Value.ShowCenterOfOwner();
                BackgroundRunnableListener.Instance.SetUdpPause(false);
            }));
        }

        /// <summary>
        /// Example: on WebHome, JumpToPageThenBack(true, WebPay) saves WebHome and shows WebPay,
        /// and a later BackToTempPage returns to WebHome. With isBack false, BackToTempPage does
        /// nothing.
        /// </summary>
        public void JumpToPageThenBack(bool isBack, PageTypes page)
        {
            _tempPage = CurPage;
            _vipLoginCheckFlag = isBack;
            this.ChangePage(page);
        }
        public void BackToTempPage()
        {
            // The flag is cleared before navigating, so repeated calls after one jump navigate at
            // most once.
            if (_vipLoginCheckFlag)
            {
                _vipLoginCheckFlag = false;
                ChangePage(_tempPage);
            }
        }

        public void Hide()
        {
            // Reading Value here creates the popup if it was never opened, then hides it.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                _connectHelpWndObj.Value.Hide();
            }));
        }

    }
}
