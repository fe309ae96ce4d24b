/*
 * Keeps one popup window for each kind of prompt the connection-manager UI can raise, and offers a
 * Show method for each that reuses that window. The constructor only wraps each window's
 * construction in a Lazy. The window, and the view model field of any custom view it hosts, are
 * created the first time the Lazy's Value is read. Every Show method for a lazily built window
 * does that first read inside Application.Current.Dispatcher.Invoke, so the windows are built on
 * the UI thread. Event handlers read the ConnectPagesManager stored by Register when they fire,
 * and several factories read it when the window is built, so Register must run before those popups
 * are first shown. Tip-suppression keys and per-version markers live in GlobalConfigHelper
 * settings and are saved at once; Dispose releases only the windows that were actually created.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using EvlaZo.Common;
using EvlaZo.GameHotKey.CustomCenter;
using EvlaZo.Helper;
using EvlaZo.Pages;
using EvlaZo.Pages.ConncetPages;
using EvlaZo.View.ConnectManagerView;
using EvlaZo.View.ConnectManagerView.View;
using EvlaZo.View.PopupView.View;
using EvlaZo.View.SettingView;
using EvlaZo.Windows;

namespace EvlaZo.View.PopupView
{
    /// <summary>
    /// Used as a process-wide singleton through Instance. The constructor is public as well, so a
    /// separate instance can exist, and it would build its own set of windows.
    /// </summary>
    public class PopupWndManager : IDisposable
    {

        /// <summary>
        /// Set only by Register. Handlers below read this field when they fire. The factories for
        /// the not-installed-app, hotkey-device, settings, clear-cache, USB-only and TCP/IP popups
        /// read it while building the window and pass its value or its ConnectManagerWnd on.
        /// </summary>
        private ConnectPagesManager _connectPagesManager;
        /// <summary>
        /// Each Lazy holds a factory that builds one PopupWindowBase the first time Value is read.
        /// That same instance is returned for every later show, so handlers attached in a factory
        /// are attached once, not once per show.
        /// </summary>
        private Lazy<PopupWindowBase> _buyVipWndLazy;
        private Lazy<PopupWindowBase> _connectionDiagnosticsLazy;
        private Lazy<PopupWindowBase> _connectionBlackListLazy;
        private Lazy<PopupWindowBase> _liveStremLazy;
        private Lazy<PopupWindowBase> _loginAccountLazy;
        private Lazy<PopupWindowBase> _qrCodeDownloadAppLazy;
        private Lazy<PopupWindowBase> _conManagerSettingLazy;
        private Lazy<PopupWindowBase> _connectNetErrWndLazy;
        private Lazy<PopupWindowBase> _maxConncetWndLazy;
        private Lazy<PopupWindowBase> _clearCacheWndLazy;
        private Lazy<PopupWindowBase> _onlyUsbSetWndLazy;
        private Lazy<PopupWindowBase> _tcpipTipWndLazy;
        private Lazy<PopupWindowBase> _netWorkIssueWndLazy;
        private Lazy<PopupWindowBase> _downLoadWndLazy;

        private Lazy<PopupWindowBase> _downHotKeyWndLazy;
        private Lazy<PopupWindowBase> _selectDevUseHotkeyWndLazy;
        private Lazy<PopupWindowBase> _everyVerTipUseUsbConnectWndLazy;
        private Lazy<PopupWindowBase> _usbNotInstallAppWndLazy;

        /// <summary>
        /// Each of these stays null until the matching Lazy's Value is first read, because it is
        /// assigned from the view's DataContext inside that factory. The `as` cast leaves it null
        /// if the DataContext has another type. The Show methods read Value before they touch these
        /// fields.
        /// </summary>
        private ConnectionDiagnosticsViewModel _connectionDiagnosticsViewModel;
        private ConnectionBlackListViewModel _connectionBlackListViewModel;
        private LiveStremViewModel _liveStremViewModel;
        private QRCodeDownLoadAppViewModel _qrCodeDownLoadAppViewModel;
        private ConnectManagerSettingViewModel _connectManagerSettingViewModel;
        private DownLoadFileViewModel _downLoadFileViewModel;
        private SelectDevToDownloadHotKeyViewModel _selectDevToDownloadHotKeyViewModel;

        /// <summary>
        /// Only assigns factories. No window or view is constructed here, so the order of these
        /// calls does not matter and the singleton can exist before Register has been called.
        /// </summary>
        public PopupWndManager()
        {
            InitBuyVipTip();
            InitDownHotKeyTip();
            InitConnectionDiagnostics();
            InitBlackListWnd();
            InitLiveStremWnd();
            InitLoginAccountWnd();
            InitQRCodeDownloadAppWnd();
            InitConManagerSettingWnd();
            InitConnectNetErrWnd();
            InitMaxConncetWnd();
            InitClearCacheWnd();
            InitOnlyUsbSetWnd();
            InitTcpipTipWnd();
            InitNetWorkIssueWnd();
            InitDownLoadWnd();
            InitSelectDevUseHotkeyWnd();
            InitEveryVerTipUseUsbConnect();
            InitUsbNotInstallApp();

        }

        //启动购买VIP
        private void InitBuyVipTip()
        {
            _buyVipWndLazy = new Lazy<PopupWindowBase>(() =>
            {
                PopupWindowBase popupWindow =
                    new PopupWindowBase(390, null, CommonHelper.GetLanguageStr("tg.about.new.year.error.confirm.dialog.title"), CommonHelper.GetLanguageStr("OK"), CommonHelper.GetLanguageStr("Cancel"), new List<LinkMsg>
                    {
                        new LinkMsg
                        {
                            Type = LinkMsgType.Str,
                            Message = CommonHelper.GetLanguageStr("tg.connect.popup.tip.buy.vip.to.use.function.tip")
                        }
                    }, PopupType.Normal, PopupButtonShowType.ShowBoth | PopupButtonShowType.ShowClose, CloseType.Hide);
                // OK brings the connection manager window forward. It is shown only if hidden,
                // activated in either case, and then switched to the WebPay page.
                popupWindow.OkEventHandler += (sender, e) =>
                {
                    if (!_connectPagesManager.ConnectManagerWnd.IsVisible)
                    {
                        _connectPagesManager.ConnectManagerWnd.Show();
                    }
                    _connectPagesManager.ConnectManagerWnd.Activate();
                    _connectPagesManager.ChangePage(PageTypes.WebPay);
                };
                return popupWindow;
            });
        }

        //启动未安装App跳转
        private void InitUsbNotInstallApp()
        {
            // The custom view receives the pages manager as it is at build time. ParentWnd is
            // filled in only after the popup exists, because the view has to be constructed before
            // the popup that hosts it.
            _usbNotInstallAppWndLazy = new Lazy<PopupWindowBase>(() =>
            {
                NotInstallAppView notInstallAppView = new NotInstallAppView(_connectPagesManager);
                // This is the only popup in this class created with CloseType.Close; all the
                // others pass CloseType.Hide. It also passes PopupButtonShowType.ShowNone, and no
                // OK, Cancel or Close handlers are attached to it here.
                PopupWindowBase popupWindow = new PopupWindowBase(480, null,
                    CommonHelper.GetLanguageStr("tg.connect.popup.tip.not.install.app.in.connect.lable.title"),
                    CommonHelper.GetLanguageStr("tg.setting.app.install.yes"),
                    CommonHelper.GetLanguageStr("tg.setting.app.install.no"), notInstallAppView,
                    PopupType.CustomContent, PopupButtonShowType.ShowNone, CloseType.Close);
                notInstallAppView.ParentWnd = popupWindow;
                return popupWindow;
            });
        }

        //开启Usb采用只允许USB建立链接
        private void InitEveryVerTipUseUsbConnect()
        {
            _everyVerTipUseUsbConnectWndLazy = new Lazy<PopupWindowBase>(() =>
            {
                PopupWindowBase popupWindow =
                    new PopupWindowBase(390, null, CommonHelper.GetLanguageStr("tg.about.new.year.error.confirm.dialog.title"), CommonHelper.GetLanguageStr("tg.connect.web.help"), CommonHelper.GetLanguageStr("Cancel"), new List<LinkMsg>
                    {
                        new LinkMsg
                        {
                            Type = LinkMsgType.Str,
                            Message = CommonHelper.GetLanguageStr("tg.connect.popup.tip.every.ver.use.usb.connect.tip")
                        }
                    }, PopupType.Normal, PopupButtonShowType.ShowOk | PopupButtonShowType.ShowClose, CloseType.Hide);
                // OK opens one of two help addresses through Process.Start, chosen by
                // Constants.International. Any exception from Process.Start is caught, so it does
                // not propagate out of the event handler.
                popupWindow.OkEventHandler += (sender, e) =>
                {
                    try
                    {
                        if (EvlaZo.Common.Constants.International)
                        {
                            System.Diagnostics.Process.Start("https://help.example/doc/usb-connect-intl");
                        }
                        else
                        {
                            System.Diagnostics.Process.Start("https://help.example/doc/usb-connect");
                        }
                    }
                    catch (Exception)
                    {
                    }
                };
                return popupWindow;
            });
        }

        //启动世界按键提示
        private void InitDownHotKeyTip()
        {
            _downHotKeyWndLazy = new Lazy<PopupWindowBase>(() =>
            {
                PopupWindowBase popupWindow =
                    new PopupWindowBase(390, null, CommonHelper.GetLanguageStr("tg.about.new.year.error.confirm.dialog.title"), CommonHelper.GetLanguageStr("tg.connect.manager.wnd.connect.list.jump"), CommonHelper.GetLanguageStr("Cancel"), new List<LinkMsg>
                {
                    new LinkMsg
                    {
                        Type = LinkMsgType.Str,
                        Message = CommonHelper.GetLanguageStr("tg.connect.popup.tip.hot.key.download.tip")
                    }
                }, PopupType.Normal, PopupButtonShowType.ShowBothAndNeverPop | PopupButtonShowType.ShowClose, CloseType.Hide);
                // OK follows the same pattern as the buy-VIP prompt: it shows the manager window
                // if it is hidden, activates it, and switches to the WebHotKey page.
                popupWindow.OkEventHandler += (sender, e) =>
                {
                    if (!_connectPagesManager.ConnectManagerWnd.IsVisible)
                    {
                        _connectPagesManager.ConnectManagerWnd.Show();
                    }
                    _connectPagesManager.ConnectManagerWnd.Activate();
                    _connectPagesManager.ChangePage(PageTypes.WebHotKey);
                };
                // The never-pop choice arrives as a bool in e, and any other payload is ignored.
                // True adds DOWN_HOT_KEY_TIP to TipNotPopupCache and false removes it. Config is
                // saved only when the cache actually changes, so choosing the state already stored
                // writes nothing. ShowDownHotKeyTip checks this same key before it builds or shows
                // the window.
                popupWindow.NeverPopupEventHandler += (sender, e) =>
                {
                    if (e is bool check)
                    {
                        if (check)
                        {
                            if (!GlobalConfigHelper.Instance.SettingsModel.TipNotPopupCache.Contains("DOWN_HOT_KEY_TIP"))
                            {
                                GlobalConfigHelper.Instance.SettingsModel.TipNotPopupCache.Add("DOWN_HOT_KEY_TIP");
                                GlobalConfigHelper.Instance.Save();
                            }
                        }
                        else
                        {
                            if (GlobalConfigHelper.Instance.SettingsModel.TipNotPopupCache.Contains("DOWN_HOT_KEY_TIP"))
                            {
                                GlobalConfigHelper.Instance.SettingsModel.TipNotPopupCache.Remove("DOWN_HOT_KEY_TIP");
                                GlobalConfigHelper.Instance.Save();
                            }
                        }
                    }
                };
                return popupWindow;
            });
        }

        //启动连接诊断
        private void InitConnectionDiagnostics()
        {
            _connectionDiagnosticsLazy = new Lazy<PopupWindowBase>(() =>
            {
                ConnectionDiagnosticsView connectionDiagnosticsView = new ConnectionDiagnosticsView();
                connectionDiagnosticsView.Height = 400;
                // Captured here so that ShowDiagnosticsTip can call StartScan right after showing
                // the window.
                _connectionDiagnosticsViewModel = connectionDiagnosticsView.DataContext as ConnectionDiagnosticsViewModel;
                PopupWindowBase popupWindow = new PopupWindowBase(600, null, CommonHelper.GetLanguageStr("tg.device.device.diagnosis.btn.text"), CommonHelper.GetLanguageStr("OK"), CommonHelper.GetLanguageStr("Cancel"), connectionDiagnosticsView, PopupType.CustomContent, PopupButtonShowType.ShowClose, CloseType.Hide);
                return popupWindow;
            });
        }

        //选择需要设置热键的设备
        private void InitSelectDevUseHotkeyWnd()
        {
            _selectDevUseHotkeyWndLazy = new Lazy<PopupWindowBase>(() =>
            {
                SelectDevToDownloadHotKeyView selectDevToDownloadHotKeyView = new SelectDevToDownloadHotKeyView();
                selectDevToDownloadHotKeyView.MaxHeight = 250;
                _selectDevToDownloadHotKeyViewModel = selectDevToDownloadHotKeyView.DataContext as SelectDevToDownloadHotKeyViewModel;
                // The view model gets the pages manager as it is at build time. A later Register
                // call changes the field in this class but not this copy.
                _selectDevToDownloadHotKeyViewModel.ConnectPagesManager = _connectPagesManager;
                PopupWindowBase popupWindow = new PopupWindowBase(450, null, CommonHelper.GetLanguageStr("tg.macro.recoder.tip"), CommonHelper.GetLanguageStr("OK"), CommonHelper.GetLanguageStr("Cancel"), selectDevToDownloadHotKeyView, PopupType.CustomContent, PopupButtonShowType.ShowBoth | PopupButtonShowType.ShowClose, CloseType.Hide);

                // This is an async lambda, so raising OkEventHandler returns at the first await
                // and the remaining steps continue later on the captured context. The try block
                // keeps exceptions from those later steps inside the handler.
                popupWindow.OkEventHandler += async (sender, e) =>
                {
                    try
                    {
                        // Returns null when no device radio button is selected. In that case OK
                        // does nothing more.
                        DevViewModel viewModel = _selectDevToDownloadHotKeyViewModel.GetSelectRadioButtonVM();
                        if (viewModel != null)
                        {
                            DevicesMainWindow mainWnd = viewModel.DevMainWnd;
                            // 如果上次已经跳转过一次了
                            if (mainWnd.IsShowHotkeyAutoLoadFlag)
                            {
                                return;
                            }
                            // 竖屏
                            if (mainWnd.IsPortrait)
                            {
                                // Portrait: the flag is set first. A thread-pool task then waits
                                // one second and reopens this same popup in MODE_TWO, owned by the
                                // device window. ShowSelectDevUseHotkeyWnd marshals through
                                // Dispatcher.Invoke itself, which is what allows it to be called
                                // from the pool thread. The task is not awaited.
                                mainWnd.IsShowHotkeyAutoLoadFlag = true;
                                Task.Run(async () =>
                                {
                                    await Task.Delay(1000);
                                    ShowSelectDevUseHotkeyWnd(SelectDevToDownloadHotKeyMsgType.MODE_TWO, mainWnd);
                                });
                            }
                            // 横屏
                            else
                            {
                                // Landscape: makes sure the game hotkey drag dialog exists and is
                                // visible. ControlShowGameHotKeyDragWindow is called, followed by
                                // a two-second wait, only when the dialog is missing or hidden.
                                // getGameHotKeyDragDlg is read again afterwards because that call
                                // may have just created the dialog.
                                if (mainWnd.getGameHotKeyDragDlg() == null)
                                {
                                    mainWnd.ControlShowGameHotKeyDragWindow();
                                    await Task.Delay(2000);
                                }
                                else
                                {
                                    if (!mainWnd.getGameHotKeyDragDlg().IsVisible)
                                    {
                                        mainWnd.ControlShowGameHotKeyDragWindow();
                                        await Task.Delay(2000);
                                    }
                                }
                                // Switches to all-hotkey mode, awaits RefreshHotKey, and then
                                // selects the default, so SelectDefault runs only after the
                                // refresh has completed.
                                mainWnd.getGameHotKeyDragDlg().GameHotKeySelectVM.SwitchToAllHotKeyMode();
                                await mainWnd.getGameHotKeyDragDlg().GameHotKeySelectVM.RefreshHotKey();
                                mainWnd.getGameHotKeyDragDlg().GameHotKeySelectVM.SelectDefault();
                            }
                        }
                    }
                    catch (Exception ex)
                    {

                    }
                };
                // Cancel and Close both finish the flow by calling ShowSuccessWnd, which replaces
                // any success window that is already open.
                popupWindow.CancelEventHandler += (sender, e) =>
                {
                    try
                    {
                        ShowSuccessWnd();
                    }
                    catch (Exception ex)
                    {

                    }
                };
                popupWindow.CloseEventHandler += (sender, e) =>
                {
                    try
                    {
                        ShowSuccessWnd();
                    }
                    catch (Exception ex)
                    {

                    }
                };
                return popupWindow;
            });
        }

        //设备黑名单窗口
        private void InitBlackListWnd()
        {
            _connectionBlackListLazy = new Lazy<PopupWindowBase>(() =>
            {
                ConnectionBlackListView connectionBlackListView = new ConnectionBlackListView();
                connectionBlackListView.Height = 350;
                _connectionBlackListViewModel = connectionBlackListView.DataContext as ConnectionBlackListViewModel;
                PopupWindowBase popupWindow = new PopupWindowBase(500, null, CommonHelper.GetLanguageStr("tg.setting.dialog.item.device.list"), CommonHelper.GetLanguageStr("OK"), CommonHelper.GetLanguageStr("Cancel"), connectionBlackListView, PopupType.CustomContent, PopupButtonShowType.ShowClose, CloseType.Hide);
               
                // The view model's ParentWnd is linked to this popup once, at build time, and
                // stays fixed for every later show.
                _connectionBlackListViewModel.ParentWnd = popupWindow;
                return popupWindow;
            });
        }

        //推流地址设置窗口
        private void InitLiveStremWnd()
        {
            _liveStremLazy = new Lazy<PopupWindowBase>(() =>
            {
                LiveStremView liveStremView = new LiveStremView();
                // Kept so that ShowLiveStramWnd can call InitLiveURLBySaved with the owner window
                // after showing the popup.
                _liveStremViewModel = liveStremView.DataContext as LiveStremViewModel;
                PopupWindowBase popupWindow = new PopupWindowBase(375, null, CommonHelper.GetLanguageStr("tg.setting.dialog.live.streaming.tab.text"), CommonHelper.GetLanguageStr("OK"), CommonHelper.GetLanguageStr("Cancel"), liveStremView, PopupType.CustomContent, PopupButtonShowType.ShowClose, CloseType.Hide);
                return popupWindow;
            });
        }

        //启动登录账户提示
        private void InitLoginAccountWnd()
        {
            _loginAccountLazy = new Lazy<PopupWindowBase>(() =>
            {
                PopupWindowBase popupWindow = new PopupWindowBase(390, null, CommonHelper.GetLanguageStr("tg.macro.recoder.tip"), CommonHelper.GetLanguageStr("OK"), CommonHelper.GetLanguageStr("Cancel"), new List<LinkMsg>
                {
                    new LinkMsg
                    {
                        Type = LinkMsgType.Str,
                        Message = CommonHelper.GetLanguageStr("tg.connect.popup.tip.login.account.tip")
                    }
                }, PopupType.Normal, PopupButtonShowType.ShowBoth | PopupButtonShowType.ShowClose, CloseType.Hide);
                popupWindow.OkEventHandler += (sender, e) =>
                {
                    // Passes true and the WebUser page to JumpToPageThenBack. ShowLoginAccountWnd
                    // does not raise this popup when WebUser is already the current page.
                    _connectPagesManager.JumpToPageThenBack(true, PageTypes.WebUser);
                };
                return popupWindow;
            });
        }

        //二维码下载App窗口
        private void InitQRCodeDownloadAppWnd()
        {
            _qrCodeDownloadAppLazy = new Lazy<PopupWindowBase>(() =>
            {
                QRCodeDownLoadAppView qrCodeDownLoadAppView = new QRCodeDownLoadAppView();
                _qrCodeDownLoadAppViewModel = qrCodeDownLoadAppView.DataContext as QRCodeDownLoadAppViewModel;
                PopupWindowBase popupWindow = new PopupWindowBase(450, null, CommonHelper.GetLanguageStr("tg.connect.manager.wnd.connect.list.download"), CommonHelper.GetLanguageStr("OK"), CommonHelper.GetLanguageStr("Cancel"), qrCodeDownLoadAppView, PopupType.CustomContent, PopupButtonShowType.ShowClose, CloseType.Hide);
                // Closing clears the QR image. ShowQRCodeDownloadAppWnd builds a new one with
                // ChangeQrCodeImage each time it shows the popup with an owner.
                popupWindow.CloseEventHandler += (sender, e) =>
                {
                    _qrCodeDownLoadAppViewModel.QRCodeImage = null;
                };
                return popupWindow;
            });
        }

        //投屏设置窗口
        private void InitConManagerSettingWnd()
        {
            _conManagerSettingLazy = new Lazy<PopupWindowBase>(() =>
            {
                ConnectManagerSettingView connectManagerSettingView = new ConnectManagerSettingView();
                PopupWindowBase popupWindow = new PopupWindowBase(520, null, CommonHelper.GetLanguageStr("Setting"), CommonHelper.GetLanguageStr("OK"), CommonHelper.GetLanguageStr("Cancel"), connectManagerSettingView, PopupType.CustomContent, PopupButtonShowType.ShowClose, CloseType.Hide);
                // The view model is taken after the popup exists so that ParWindow can point to
                // it. The pages manager is copied at build time, the same as for the hotkey-device
                // view model.
                _connectManagerSettingViewModel = connectManagerSettingView.DataContext as ConnectManagerSettingViewModel;
                _connectManagerSettingViewModel.ParWindow = popupWindow;
                _connectManagerSettingViewModel.ConnectPagesManager = _connectPagesManager;
                return popupWindow;
            });
        }

        //启动连接失败
        private void InitConnectNetErrWnd()
        {
            _connectNetErrWndLazy = new Lazy<PopupWindowBase>(() =>
            {
                // Uses the same title, buttons and message key as the network-issue popup, but the
                // two are separate Lazy instances, each with its own window.
                PopupWindowBase popupWindow = new PopupWindowBase(350, null, CommonHelper.GetLanguageStr("tg.macro.recoder.tip"), CommonHelper.GetLanguageStr("tg.input.dialog.konw"), CommonHelper.GetLanguageStr("Cancel"), new List<LinkMsg>
                {
                    new LinkMsg
                    {
                        Type = LinkMsgType.Str,
                        Message = CommonHelper.GetLanguageStr("tg.connect.popup.tip.connect.ip.not.connect.tip")
                    }
                }, PopupType.Normal, PopupButtonShowType.ShowOk, CloseType.Hide);
                return popupWindow;
            });
        }

        //启动最大连接数超出
        private void InitMaxConncetWnd()
        {
            _maxConncetWndLazy = new Lazy<PopupWindowBase>(() =>
            {
                PopupWindowBase popupWindow = new PopupWindowBase(350, null, CommonHelper.GetLanguageStr("tg.prompt"), CommonHelper.GetLanguageStr("OK"), CommonHelper.GetLanguageStr("Cancel"), new List<LinkMsg>
                {
                    new LinkMsg
                    {
                        Type = LinkMsgType.Str,
                        Message = CommonHelper.GetLanguageStr("tg.connect.popup.tip.wifi.isconnect.tip")
                    }
                }, PopupType.Normal, PopupButtonShowType.ShowOk, CloseType.Hide);
                return popupWindow;
            });
        }

        //清除缓存重启提示保存
        private void InitClearCacheWnd()
        {
            _clearCacheWndLazy = new Lazy<PopupWindowBase>(() =>
            {
                // The owner is the connection manager window as it was when first built, which is
                // why ShowClearCacheWnd takes no window argument and centres on this owner.
                // Register must have run before the first ShowClearCacheWnd.
                PopupWindowBase popupWindow = new PopupWindowBase(350, _connectPagesManager.ConnectManagerWnd, CommonHelper.GetLanguageStr("tg.macro.recoder.tip"), CommonHelper.GetLanguageStr("tg.input.dialog.konw"), CommonHelper.GetLanguageStr("Cancel"), new List<LinkMsg>
                {
                    new LinkMsg
                    {
                        Type = LinkMsgType.Str,
                        Message = CommonHelper.GetLanguageStr("tg.connect.popup.tip.is.delete.cache.and.restart.tip")
                    }
                }, PopupType.Normal, PopupButtonShowType.ShowBoth, CloseType.Hide);
                // OK sets IsClearBrowserCache in memory and persists it through SaveByAttribute.
                // It then sets IsRestart on the manager window before calling Close, so the flag
                // is already set when Close runs.
                popupWindow.OkEventHandler += (sender, e) =>
                {
                    GlobalConfigHelper.Instance.SettingsModel.IsClearBrowserCache = true;
                    GlobalConfigHelper.Instance.SaveByAttribute("IsClearBrowserCache", true);
                    _connectPagesManager.ConnectManagerWnd.IsRestart = true;
                    _connectPagesManager.ConnectManagerWnd.Close();
                };
                return popupWindow;
            });
        }

        //只允许USB建立的TCPIP提示
        private void InitOnlyUsbSetWnd()
        {
            _onlyUsbSetWndLazy = new Lazy<PopupWindowBase>(() =>
            {
                PopupWindowBase popupWindow = new PopupWindowBase(350, _connectPagesManager.ConnectManagerWnd, CommonHelper.GetLanguageStr("tg.macro.recoder.tip"), CommonHelper.GetLanguageStr("tg.input.dialog.konw"), CommonHelper.GetLanguageStr("Cancel"), new List<LinkMsg>
                {
                    new LinkMsg
                    {
                        Type = LinkMsgType.Str,
                        Message = CommonHelper.GetLanguageStr("tg.connect.popup.tip.tcpip.only.usb.set")
                    }
                }, PopupType.Normal, PopupButtonShowType.ShowOk, CloseType.Hide);
                return popupWindow;
            });
        }

        //投屏保存时是否启动TCPIP提示
        private void InitTcpipTipWnd()
        {
            _tcpipTipWndLazy = new Lazy<PopupWindowBase>(() =>
            {
                PopupWindowBase popupWindow = new PopupWindowBase(350, _connectPagesManager.ConnectManagerWnd, CommonHelper.GetLanguageStr("tg.macro.recoder.tip"), CommonHelper.GetLanguageStr("Yes"), CommonHelper.GetLanguageStr("No"), new List<LinkMsg>
                {
                    new LinkMsg
                    {
                        Type = LinkMsgType.Str,
                        Message = CommonHelper.GetLanguageStr("tg.connect.popup.tip.tcpip.set")
                    }
                }, PopupType.Normal, PopupButtonShowType.ShowBoth, CloseType.Hide);
                // OK applies the pending TCP/IP choice only when ParmObj is a
                // MirrorSettingsViewModel. The device API call goes through a null-conditional
                // chain, so a missing manager window, devices manager or API skips the call
                // without an exception.
                popupWindow.OkEventHandler += (sender, e) =>
                {
                    if (popupWindow.ParmObj != null)
                    {
                        if (popupWindow.ParmObj is MirrorSettingsViewModel connectSave)
                        {
                            if (_connectPagesManager != null)
                            {
                                _connectPagesManager.ConnectManagerWnd?.devicesManager?.deviceManagerAPI?.DeviceManagerSetADBTCPIPEnable(connectSave.DevViewModel.DevModel.DevSerial, connectSave.IsOpenTcpIp);
                            }
                            // This save runs even when the API call above was skipped.
                            // DevConfigName is read through ?., so a null MobileSettingsExModel
                            // passes a null name.
                            DevicesConfigHelper.Instance.SaveByAttribute(connectSave.DevViewModel.MobileSettingsExModel?.DevConfigName, "IsOpenTcpIp", connectSave.IsOpenTcpIp);
                        }
                    }
                };
                // Cancel inverts IsOpenTcpIp on the passed view model, so a value the caller
                // changed before raising this prompt returns to its previous state. ParmObj values
                // of any other type are ignored.
                popupWindow.CancelEventHandler += (sender, e) =>
                {
                    if (popupWindow.ParmObj != null)
                    {
                        if (popupWindow.ParmObj is MirrorSettingsViewModel connectSave)
                        {
                            connectSave.IsOpenTcpIp = !connectSave.IsOpenTcpIp;
                        }
                    }
                };
                return popupWindow;
            });
        }

        //网络连接错误提示
        private void InitNetWorkIssueWnd()
        {
            _netWorkIssueWndLazy = new Lazy<PopupWindowBase>(() =>
            {
                PopupWindowBase popupWindow = new PopupWindowBase(350, null, CommonHelper.GetLanguageStr("tg.macro.recoder.tip"), CommonHelper.GetLanguageStr("tg.input.dialog.konw"), CommonHelper.GetLanguageStr("Cancel"), new List<LinkMsg>
                {
                    new LinkMsg
                    {
                        Type = LinkMsgType.Str,
                        Message = CommonHelper.GetLanguageStr("tg.connect.popup.tip.connect.ip.not.connect.tip")
                    }
                }, PopupType.Normal, PopupButtonShowType.ShowOk, CloseType.Hide);
                return popupWindow;
            });
        }

        //驱动异常修复提示窗口
        private void InitDownLoadWnd()
        {
            _downLoadWndLazy = new Lazy<PopupWindowBase>(() =>
            {
                DownLoadFileView downLoadFileView = new DownLoadFileView();
                _downLoadFileViewModel = downLoadFileView.DataContext as DownLoadFileViewModel;
                // Only a cancel button is shown, and its handler tells the download view model to
                // cancel.
                PopupWindowBase popupWindow = new PopupWindowBase(325, null, CommonHelper.GetLanguageStr("tg.dev.connect.diver.fixed"), CommonHelper.GetLanguageStr("OK"), CommonHelper.GetLanguageStr("Cancel"), downLoadFileView, PopupType.CustomContent, PopupButtonShowType.ShowCancel, CloseType.Hide);
                popupWindow.CancelEventHandler += (sender, e) =>
                {
                    _downLoadFileViewModel.Cancel();
                };
                return popupWindow;
            });
        }

        /// <summary>
        /// Double-checked locking. The outer test skips the lock once the instance exists. The
        /// inner test stops two threads that both saw null from each building an instance.
        /// LockHelper and _instance are declared near the end of the class.
        /// </summary>
        public static PopupWndManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (LockHelper)
                    {
                        if (_instance == null)
                            _instance = new PopupWndManager();
                    }
                }
                return _instance;
            }
        }
        //启动购买VIP
        public void ShowBuyVipTip(Window wnd = null)
        {
            // ChangeOwner runs even when wnd is null. The window is then centred on its owner when
            // one is given, and on the screen otherwise. Several Show methods below follow this
            // same three-step pattern.
            Application.Current.Dispatcher.Invoke(() =>
            {
                _buyVipWndLazy.Value.ChangeOwner(wnd);
            });
            if (wnd != null)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    _buyVipWndLazy.Value.ShowCenterOfOwner();
                });
            }
            else
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    _buyVipWndLazy.Value.ShowCenterOfScreen();
                });
            }
        }

        //启动世界按键提示
        public void ShowDownHotKeyTip(Window wnd = null)
        {
            // Returns before touching the Lazy when the never-pop key is stored, so a suppressed
            // tip never even builds its window.
            if (GlobalConfigHelper.Instance.SettingsModel.TipNotPopupCache.Contains("DOWN_HOT_KEY_TIP")) 
            {
                return;
            }
            Application.Current.Dispatcher.Invoke(() => 
            {
                _downHotKeyWndLazy.Value.ChangeOwner(wnd);
            });
            if (wnd != null)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    _downHotKeyWndLazy.Value.ShowCenterOfOwner();
                });
            }
            else
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    _downHotKeyWndLazy.Value.ShowCenterOfScreen();
                });
            }
        }

        //启动连接诊断
        public void ShowDiagnosticsTip(Window wnd = null)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                _connectionDiagnosticsLazy.Value.ChangeOwner(wnd);
            });
            if (wnd != null)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    _connectionDiagnosticsLazy.Value.ShowCenterOfOwner();
                    // StartScan runs in the same dispatcher call, right after the show, so every
                    // show starts a new scan.
                    _connectionDiagnosticsViewModel.StartScan();
                });
            }
            else
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    _connectionDiagnosticsLazy.Value.ShowCenterOfScreen();
                    _connectionDiagnosticsViewModel.StartScan();
                });
            }
        }

        //显示需要设置热键的设备列表
        public void ShowSelectDevUseHotkeyWnd(SelectDevToDownloadHotKeyMsgType type, Window wnd = null)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                // Reading Value first ensures the factory has set
                // _selectDevToDownloadHotKeyViewModel before InitRadio uses it. InitRadio runs on
                // every show with the requested message type.
                PopupWindowBase popupWindow = _selectDevUseHotkeyWndLazy.Value;
                _selectDevToDownloadHotKeyViewModel.InitRadio(type);
                if (wnd != null)
                {
                    popupWindow.ChangeOwner(wnd);
                    popupWindow.ShowWnd(WindowStartupLocation.CenterOwner, wnd);
                }
                else
                {
                    popupWindow.ShowWnd(WindowStartupLocation.CenterScreen, wnd);
                }
            });
        }

        //显示黑名单窗口
        public void ShowBlackListWnd(Window wnd = null)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                _connectionBlackListLazy.Value.ChangeOwner(wnd);
            });
            if (wnd != null)
            {
                // InvokeAsync queues the show and Refresh and returns at once. The ChangeOwner
                // call just above uses the synchronous Invoke, so the window is already built and
                // re-owned before this queued work runs.
                Application.Current.Dispatcher.InvokeAsync(() =>
                {
                    _connectionBlackListLazy.Value.ShowCenterOfOwner();
                    _connectionBlackListViewModel.Refresh();
                });
            }
            else
            {
                Application.Current.Dispatcher.InvokeAsync(() =>
                {
                    _connectionBlackListLazy.Value.ShowCenterOfScreen();
                    _connectionBlackListViewModel.Refresh();
                });
            }
        }

        //启动推流地址设置窗口
        public void ShowLiveStramWnd(Window wnd = null)
        {
            // Does nothing without an owner window. Otherwise the popup is centred on wnd, and
            // InitLiveURLBySaved then receives that same window.
            if (wnd != null)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    _liveStremLazy.Value.ShowWnd(WindowStartupLocation.CenterOwner, wnd);
                    _liveStremViewModel.InitLiveURLBySaved(wnd);
                });
            }
        }

        //启动登录账户提示
        public void ShowLoginAccountWnd(Window wnd = null)
        {
            // Skipped entirely when WebUser is already the current page.
            if (_connectPagesManager.CurPage!= PageTypes.WebUser)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    _loginAccountLazy.Value.ChangeOwner(wnd);
                });
                if (wnd != null)
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        _loginAccountLazy.Value.ShowCenterOfOwner();
                    });
                }
            }
        }

        //启动二维码下载App
        public void ShowQRCodeDownloadAppWnd(Window wnd = null)
        {
            // The popup is shown and its QR image regenerated only when an owner is given.
            Application.Current.Dispatcher.Invoke(() =>
            {
                _qrCodeDownloadAppLazy.Value.ChangeOwner(wnd);
            });
            if (wnd != null)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    _qrCodeDownloadAppLazy.Value.ShowCenterOfOwner();
                    _qrCodeDownLoadAppViewModel.ChangeQrCodeImage();
                });
            }
        }

        //启动投屏设置窗口
        public void ShowConManagerSettingWnd(Window wnd = null)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                _conManagerSettingLazy.Value.ChangeOwner(wnd);
            });
            if (wnd != null)
            {
                // Updata runs outside the dispatcher call. It comes after the ChangeOwner call
                // above has built the window, and with it set _connectManagerSettingViewModel.
                _connectManagerSettingViewModel.Updata();
                Application.Current.Dispatcher.Invoke(() =>
                {
                    _conManagerSettingLazy.Value.ShowCenterOfOwner();
                });
            }
        }

        //启动连接失败
        public void ShowConnectNetErrWnd(Window wnd = null)
        {
            // The owner is changed only when one is given, and the popup is always centred on the
            // screen, even when it has an owner. The max-connection, USB-only, TCP/IP and
            // network-issue methods below behave the same way.
            Application.Current.Dispatcher.Invoke(() =>
            {
                if (wnd != null)
                {
                    _connectNetErrWndLazy.Value.ChangeOwner(wnd);
                }
                _connectNetErrWndLazy.Value.ShowWnd(WindowStartupLocation.CenterScreen, wnd);
            });
        }

        //启动最大连接数超出
        public void ShowMaxConncetWnd(Window wnd = null)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                if (wnd != null)
                {
                    _maxConncetWndLazy.Value.ChangeOwner(wnd);
                }
                _maxConncetWndLazy.Value.ShowWnd(WindowStartupLocation.CenterScreen, wnd);
            });
        }

        //只允许USB建立的TCPIP提示
        public void ShowOnlyUsbSetWnd(Window wnd = null)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                if (wnd != null)
                {
                    _onlyUsbSetWndLazy.Value.ChangeOwner(wnd);
                }
                _onlyUsbSetWndLazy.Value.ShowWnd(WindowStartupLocation.CenterScreen, wnd);
            });
        }

        //投屏保存时是否启动TCPIP提示
        public void ShowTcpipTipWnd(object obj, Window wnd = null)
        {
            // ParmObj is the object the OK and Cancel handlers of this popup act on. A
            // MirrorSettingsViewModel is the only type they handle.
            Application.Current.Dispatcher.Invoke(() =>
            {
                if (wnd != null)
                {
                    _tcpipTipWndLazy.Value.ChangeOwner(wnd);
                }
                // ParmObj is set on every call, so the handlers act on this call's object.
                _tcpipTipWndLazy.Value.ParmObj = obj;
                _tcpipTipWndLazy.Value.ShowWnd(WindowStartupLocation.CenterScreen, wnd);
            });
        }

        //网络连接错误提示
        public void ShowNetWorkIssueWnd(Window wnd = null)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                if (wnd != null)
                {
                    _netWorkIssueWndLazy.Value.ChangeOwner(wnd);
                }
                _netWorkIssueWndLazy.Value.ShowWnd(WindowStartupLocation.CenterScreen, wnd);
            });
        }

        //显示清除缓存重启提示
        public void ShowClearCacheWnd()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                // No owner is passed here; the popup centres on the owner it was given when it was
                // first built.
                _clearCacheWndLazy.Value.ShowCenterOfOwner();
            });
        }

        //显示驱动异常修复提示窗口
        public void ShowDownLoadWnd(Window wnd = null)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                _downLoadWndLazy.Value.ChangeOwner(wnd);
            });
            if (wnd != null)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    // Init is called on the download view model before each show with an owner.
                    _downLoadFileViewModel.Init();
                    _downLoadWndLazy.Value.ShowWnd(WindowStartupLocation.CenterOwner, wnd);
                });
            }
        }

        //驱动异常弹窗
        public void ShowDownLoadWnd(string vid = "", Window wnd = null)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                _downLoadWndLazy.Value.ChangeOwner(wnd);
            });
            if (wnd != null)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    _downLoadFileViewModel.Init();
                    _downLoadFileViewModel.StartDownload(vid);
                    _downLoadWndLazy.Value.ShowWnd(WindowStartupLocation.CenterOwner, wnd);
                });
            }
        }

        //启动每个版本只启动一次Usb采用只允许USB建立链接
        public void ShowEveryVerTipUseUsbConnectWnd(Window wnd = null)
        {
            // Shows at most once per app version. The value stored under
            // EVERY_VER_USE_USB_CONNECT_TIP is compared, ignoring case, with getTGVersion. If they
            // are equal, the method returns. Otherwise the current version is stored and saved
            // before the popup is shown. Example: stored "X" and current "Y" means the key becomes
            // "Y", config is saved and the tip shows; the next call reads "Y" and returns.
            if (GlobalConfigHelper.Instance.SettingsModel.TipPopupCache.ContainsKey("EVERY_VER_USE_USB_CONNECT_TIP"))
            {
                var val = GlobalConfigHelper.Instance.SettingsModel.TipPopupCache["EVERY_VER_USE_USB_CONNECT_TIP"].ToString();
                var nowTGVersion = AppCenterConstant.getTGVersion();
                if (val.Equals(nowTGVersion, StringComparison.OrdinalIgnoreCase))
                {
                    return;
                }
                GlobalConfigHelper.Instance.SettingsModel.TipPopupCache["EVERY_VER_USE_USB_CONNECT_TIP"] = nowTGVersion;
                GlobalConfigHelper.Instance.Save();
            }
            else 
            {
                // First call ever: the key is absent, so it is added with the current version and
                // saved, and the tip is shown.
                GlobalConfigHelper.Instance.SettingsModel.TipPopupCache.TryAdd("EVERY_VER_USE_USB_CONNECT_TIP", AppCenterConstant.getTGVersion());
                GlobalConfigHelper.Instance.Save();
            }
            Application.Current.Dispatcher.Invoke(() =>
            {
                _everyVerTipUseUsbConnectWndLazy.Value.ChangeOwner(wnd);
            });
            if (wnd != null)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    _everyVerTipUseUsbConnectWndLazy.Value.ShowCenterOfOwner();
                });
            }
            else 
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    _everyVerTipUseUsbConnectWndLazy.Value.ShowCenterOfScreen();
                });
            }
        }

        //启动每个版本只启动一次Usb没有安装投屏插件框
        public void ShowUsbNotInstallAppWnd(Window wnd = null)
        {
            // Same once-per-version rule as ShowEveryVerTipUseUsbConnectWnd, applied under the
            // USB_NOT_INSTALL_TIP key.
            if (GlobalConfigHelper.Instance.SettingsModel.TipPopupCache.ContainsKey("USB_NOT_INSTALL_TIP"))
            {
                var val = GlobalConfigHelper.Instance.SettingsModel.TipPopupCache["USB_NOT_INSTALL_TIP"].ToString();
                var nowTGVersion = AppCenterConstant.getTGVersion();
                if (val.Equals(nowTGVersion, StringComparison.OrdinalIgnoreCase))
                {
                    return;
                }
                GlobalConfigHelper.Instance.SettingsModel.TipPopupCache["USB_NOT_INSTALL_TIP"] = nowTGVersion;
                GlobalConfigHelper.Instance.Save();
            }
            else 
            {
                GlobalConfigHelper.Instance.SettingsModel.TipPopupCache.TryAdd("USB_NOT_INSTALL_TIP", AppCenterConstant.getTGVersion());
                GlobalConfigHelper.Instance.Save();
            }
           
            // Runs only when the version check let the call through. It switches the pages manager
            // to the device list page before the popup is shown.
            _connectPagesManager.ChangePage(PageTypes.DevList);
            Application.Current.Dispatcher.Invoke(() =>
            {
                _usbNotInstallAppWndLazy.Value.ChangeOwner(wnd);
            });
            if (wnd != null)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    _usbNotInstallAppWndLazy.Value.ShowCenterOfOwner(true);
                });
            }
            else
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    _usbNotInstallAppWndLazy.Value.ShowCenterOfScreen(true);
                });
            }
        }

        /// <summary>
        /// Lock object for the Instance getter. Static field initialisers run before Instance is
        /// first read, so it is already set when the getter locks on it.
        /// </summary>
        private static readonly object LockHelper = new object();
        private static PopupWndManager _instance;

        /// <summary>
        /// Must be called before the first show of any popup whose factory reads
        /// _connectPagesManager. A later call updates what handlers see when they fire, but not
        /// objects that copied the manager at build time.
        /// </summary>
        public void Register(ConnectPagesManager connectPagesManager)
        {
            _connectPagesManager = connectPagesManager;
        }


        /// <summary>
        /// Disposes only the windows whose Lazy has produced a value. Every Value read here is
        /// guarded by IsValueCreated, so Dispose never runs a factory.
        /// </summary>
        public void Dispose()
        {
            if (_buyVipWndLazy.IsValueCreated) _buyVipWndLazy.Value.Dispose();
            if (_connectionDiagnosticsLazy.IsValueCreated) _connectionDiagnosticsLazy.Value.Dispose();
            if (_connectionBlackListLazy.IsValueCreated) _connectionBlackListLazy.Value.Dispose();
            if (_liveStremLazy.IsValueCreated) _liveStremLazy.Value.Dispose();
            if (_loginAccountLazy.IsValueCreated) _loginAccountLazy.Value.Dispose();
            if (_qrCodeDownloadAppLazy.IsValueCreated) _qrCodeDownloadAppLazy.Value.Dispose();
            if (_conManagerSettingLazy.IsValueCreated) _conManagerSettingLazy.Value.Dispose();
            if (_connectNetErrWndLazy.IsValueCreated) _connectNetErrWndLazy.Value.Dispose();
            if (_maxConncetWndLazy.IsValueCreated) _maxConncetWndLazy.Value.Dispose();
            if (_clearCacheWndLazy.IsValueCreated) _clearCacheWndLazy.Value.Dispose();
            if (_onlyUsbSetWndLazy.IsValueCreated) _onlyUsbSetWndLazy.Value.Dispose();
            if (_tcpipTipWndLazy.IsValueCreated) _tcpipTipWndLazy.Value.Dispose();
            if (_netWorkIssueWndLazy.IsValueCreated) _netWorkIssueWndLazy.Value.Dispose();
            if (_downLoadWndLazy.IsValueCreated) _downLoadWndLazy.Value.Dispose();
            if (_downHotKeyWndLazy.IsValueCreated) _downHotKeyWndLazy.Value.Dispose();
            if (_selectDevUseHotkeyWndLazy.IsValueCreated) _selectDevUseHotkeyWndLazy.Value.Dispose();
            if (_everyVerTipUseUsbConnectWndLazy.IsValueCreated) _everyVerTipUseUsbConnectWndLazy.Value.Dispose();
            if (_usbNotInstallAppWndLazy.IsValueCreated) _usbNotInstallAppWndLazy.Value.Dispose();
        }

        /// <summary>
        /// The current download-success window, or null. ShowSuccessWnd and CloseSuccessWnd use
        /// this field to keep at most one open.
        /// </summary>
        DownloadKeyToLocalSuccessWnd successWnd;
        public void ShowSuccessWnd()
        {
            // Any earlier success window is closed first, so repeated cancels or closes of the
            // hotkey-device popup do not stack windows. The new window is owned by the connection
            // manager window.
            CloseSuccessWnd();
            successWnd = new DownloadKeyToLocalSuccessWnd(_connectPagesManager.ConnectManagerWnd);
            successWnd.ShowWnd();
        }
        public void CloseSuccessWnd()
        {
            if (successWnd != null)
            {
                // The reference is cleared after closing, so a second CloseSuccessWnd call does
                // nothing.
                successWnd.CloseWnd();
                successWnd = null;
            }
        }
    }
}
