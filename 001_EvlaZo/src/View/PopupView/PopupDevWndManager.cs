/*
 * Creates, shows and disposes the popup dialogs of one devices window, each held in a Lazy so its
 * PopupWindowBase is built only on first use. The constructor registers a factory for every
 * fixed-text popup, while the reconnect and acknowledge-message popups get a new factory on each
 * show, after the earlier window is disposed. Public Show methods run synchronously on the WPF
 * dispatcher, set the popup's owner and display it. OK or Cancel handlers pass the user's choice
 * on to the devices window, its message handler or the ConnectMsgQueue singleton. Some view and
 * view-model fields are assigned only inside a factory, so they stay null until that popup's Value
 * is first read, and Dispose releases only windows that were actually created.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using EvlaZo.Connect;
using EvlaZo.Connect.Enum;
using EvlaZo.GameHotKey;
using EvlaZo.Helper;
using EvlaZo.View.PopupView.View;
using EvlaZo.Windows;
using static EvlaZo.Bean.ConstantBean;

namespace EvlaZo.View.PopupView
{
    /// <summary>
    /// Holds one lazily created popup per situation for a single DevicesMainWindow. Popups built
    /// with CloseType.Hide are reused across shows; the two rebuilt per message use CloseType.Close
    /// instead.
    /// </summary>
    public class PopupDevWndManager : IDisposable
    {
        /// <summary>
        /// Set once by the constructor; most factories pass it as the initial owner, and the OK
        /// handlers act on it (queuing a disconnect, raising ConnectMain, opening the hotkey drag
        /// dialog).
        /// </summary>
        private DevicesMainWindow _devicesMainWindow;
        private Lazy<PopupWindowBase> _reBootSysWndLazy;
        private Lazy<PopupWindowBase> _nativeNotSuppostWndLazy;
        private Lazy<PopupWindowBase> _versionCheckWndLazy;
        /// <summary>
        /// Not set by the constructor: it stays null until ShowReconnectWnd first runs, which is
        /// why Dispose checks it for null before IsValueCreated.
        /// </summary>
        private Lazy<PopupWindowBase> _reConnectWndLazy;
        private Lazy<PopupWindowBase> _heartBeatWndLazy;

        private Lazy<PopupWindowBase> _horNotMatchWndLazy;

        private Lazy<PopupWindowBase> _verNotMatchWndLazy;

        private Lazy<PopupWindowBase> _resolutionNotMatchWndLazy;
        private Lazy<PopupWindowBase> _hotKeyConflictWndLazy;
        private Lazy<PopupWindowBase> _hotKeyNotSetWndLazy;
        private Lazy<PopupWindowBase> _hotKeyIllegalWndLazy;
        /// <summary>
        /// Like the reconnect lazy, it is null until ShowKonwConfirmMsgWnd first runs, and it is
        /// replaced on every call.
        /// </summary>
        private Lazy<PopupWindowBase> _konwConfirmMsgWndLazy;
        private Lazy<PopupWindowBase> _socketConnectErrWndLazy;

        private Lazy<PopupWindowBase> _aiModWndLazy;
        /// <summary>
        /// Assigned from the AIModSetView's DataContext inside the AI popup factory, so it is null
        /// until _aiModWndLazy.Value is first read.
        /// </summary>
        private AIModSetViewModel _aiModSetViewModel;


        private Lazy<PopupWindowBase> _tipDirectionSetWndLazy;
        /// <summary>
        /// Created by the direction-set factory and kept so ShowDirectionSetWnd can call Init on it
        /// before every show.
        /// </summary>
        private DirctionSetTipView _dirctionSetTipView;
        private Lazy<PopupWindowBase> _tipDirectionSetRetWndLazy;

        private Lazy<PopupWindowBase> _smartCastSetChangeTipWndLazy;
        private Lazy<PopupWindowBase> _needInsAppWndLazy;
        /// <summary>
        /// Set in the need-install-app factory; ShowNeedInsAppWnd refreshes its QR code image on
        /// each show and the close handler clears it.
        /// </summary>
        private QRCodeDownLoadAppViewModel _qrCodeDownLoadAppViewModel;

        /// <summary>
        /// Only registers factories, so no window is built here. The reconnect and
        /// acknowledge-message factories are left out because their text is only known when they
        /// are shown.
        /// </summary>
        public PopupDevWndManager(DevicesMainWindow devicesMainWindow)
        {
            _devicesMainWindow = devicesMainWindow;
            InitReBootSysWnd();
            InitNativeNotSuppostWnd();
            InitVersionCheckWnd();
            InitHeartBeatWnd();
            InitHorNotMatchWnd();
            InitVerNotMatchWnd();
            InitResolutionNotMatchLazyWnd();
            InitHotKeyConflictLazyWnd();
            InitHotKeyNotSetLazyWnd();
            InitHotKeyIllegalLazyWnd();
            InitSocketConnectErrWnd();
            InitAiModWnd();
            InitDirectionSetTip();
            InitDirectionSetRetTip();
            InitSmartCastSetChangeTip();
            InitNeedInsAppTip();
        }

        /// <summary>
        /// Builds the smart-cast change tip with no initial owner. OK leads the user to the game
        /// hotkey drag dialog; Cancel and Close have no handlers here.
        /// </summary>
        private void InitSmartCastSetChangeTip()
        {
           _smartCastSetChangeTipWndLazy = new Lazy<PopupWindowBase>(() =>
           {
               var wnd=new PopupWindowBase(390, null, CommonHelper.GetLanguageStr("tg.about.new.year.error.confirm.dialog.title"),
                   CommonHelper.GetLanguageStr("tg.connect.manager.wnd.connect.list.jump"),
                   CommonHelper.GetLanguageStr("Cancel"), new List<LinkMsg>()
                   {
                       new LinkMsg()
                       {
                           Type = LinkMsgType.Str, Message =
                               CommonHelper.GetLanguageStr("tg.connect.popup.tip.hot.key.smart.cast.set.tip")
                       }
                   }, PopupType.Normal, PopupButtonShowType.ShowOk | PopupButtonShowType.ShowCancel | PopupButtonShowType.ShowClose, CloseType.Hide);
               // The dialog is fetched again after the show attempt, so the reset tip is requested
               // only if the dialog really ended up visible.
               wnd.OkEventHandler += (sender, e) =>
               {
                   // 显示“游戏配置键调整”并跳转至相应输入框
                   if (_devicesMainWindow.getGameHotKeyDragDlg() == null|| !_devicesMainWindow.getGameHotKeyDragDlg().IsVisible)
                       _devicesMainWindow.ControlShowGameHotKeyDragWindow();
                   if ( _devicesMainWindow.getGameHotKeyDragDlg().IsVisible)
                   {
                       _devicesMainWindow.getGameHotKeyDragDlg().ShowSmartCastResetTip();
                   }
               };
               return wnd; 
           });
        }

        /// <summary>
        /// Replaces the factory on each call so the closure captures the new message text; the
        /// caller disposes the previous window first. Only OK is shown and CloseType.Close is used,
        /// so each built window serves a single message.
        /// </summary>
        private void InitKonwConfirmMsgWnd(string msg)
        {
            _konwConfirmMsgWndLazy = new Lazy<PopupWindowBase>(() =>
            {
                var wnd = new PopupWindowBase(350, _devicesMainWindow,
                    CommonHelper.GetLanguageStr("tg.macro.recoder.tip"),
                    CommonHelper.GetLanguageStr("tg.input.dialog.konw"), CommonHelper.GetLanguageStr("Cancel"),
                    new List<LinkMsg>() { new LinkMsg() { Type = LinkMsgType.Str, Message = msg } }, PopupType.Normal,
                    PopupButtonShowType.ShowOk, CloseType.Close);
                return wnd;
            });
        }

        /// <summary>
        /// The reboot prompt shows only an OK button; pressing it queues a Wi-Fi disconnect
        /// command.
        /// </summary>
        private void InitReBootSysWnd()
        {
            _reBootSysWndLazy = new Lazy<PopupWindowBase>(() =>
            {
                var wnd = new PopupWindowBase(350, _devicesMainWindow, CommonHelper.GetLanguageStr("tg.macro.recoder.tip"),
                    CommonHelper.GetLanguageStr("OK"), CommonHelper.GetLanguageStr("Cancel"),
                    new List<LinkMsg>() { new LinkMsg() { Type = LinkMsgType.Str, Message = CommonHelper.GetLanguageStr("tg.connect.popup.tip.connect.mobile.can.not.tip") } }, PopupType.Normal,
                    PopupButtonShowType.ShowOk, CloseType.Hide);
                wnd.OkEventHandler += (sender, e) =>
                {
                    // The task is an object array of message type, Wi-Fi sub-command and a null
                    // third item. The null check skips queuing when no devices window was
                    // supplied.
                    if (_devicesMainWindow != null)
                        _devicesMainWindow.MessageHandler.EnqueueTask(new object[] { (int)MessageType.WifiConnect, (int)WifiConnectMessageType.BC_WIFI_COMMAND_DISCONNECT, null });
                };
                return wnd;
            });
        }

        /// <summary>
        /// OK does no work itself; it queues the unhandled native-check case on the connection
        /// queue, passing the devices window along with it.
        /// </summary>
        private void InitNativeNotSuppostWnd()
        {
            _nativeNotSuppostWndLazy = new Lazy<PopupWindowBase>(() =>
            {
                var wnd = new PopupWindowBase(350, _devicesMainWindow,
                    CommonHelper.GetLanguageStr("tg.macro.recoder.tip"),
                    CommonHelper.GetLanguageStr("OK"), CommonHelper.GetLanguageStr("Cancel"),
                    new List<LinkMsg>()
                    {
                        new LinkMsg()
                        {
                            Type = LinkMsgType.Str,
                            Message = CommonHelper.GetLanguageStr("tg.connect.popup.tip.check.native.not.suppost.tip")
                        }
                    }, PopupType.Normal,
                    PopupButtonShowType.ShowOk, CloseType.Hide);
                wnd.OkEventHandler += (sender, e) =>
                {
                    ConnectMsgQueue.Instance.EnqueueTask(new object[] { ConnectMsgQueueTypes.WHEN_CONNECTING,(int)WHEN_CONNECTION_TYPE.UNHANDEL_NATIVE_CHECK, _devicesMainWindow });
                };
                return wnd;
            });
        }

        /// <summary>
        /// Offers OK and Cancel, but only OK has a handler.
        /// </summary>
        private void InitVersionCheckWnd()
        {
            _versionCheckWndLazy = new Lazy<PopupWindowBase>(() =>
            {
                var wnd = new PopupWindowBase(350, _devicesMainWindow,
                    CommonHelper.GetLanguageStr("tg.macro.recoder.tip"),
                    CommonHelper.GetLanguageStr("OK"), CommonHelper.GetLanguageStr("Cancel"),
                    new List<LinkMsg>()
                    {
                        new LinkMsg() { Type = LinkMsgType.Str, Message = CommonHelper.GetLanguageStr("tg.connect.popup.tip.check.wifi.app.ver.not.match.tip") }
                    },
                    PopupType.Normal,
                    PopupButtonShowType.ShowOk | PopupButtonShowType.ShowCancel, CloseType.Hide);
                // Brings ConnectMain forward in three steps (show if hidden, restore if minimized,
                // activate) before opening the QR-code download popup with ConnectMain as owner,
                // so that popup sits over a visible, restored window.
                wnd.OkEventHandler += (sender, e) =>
                {
                    if (_devicesMainWindow != null)
                    {
                        if (!_devicesMainWindow.ConnectMain.IsVisible)
                            _devicesMainWindow.ConnectMain.Show();
                        if (_devicesMainWindow.ConnectMain.WindowState == WindowState.Minimized)
                            _devicesMainWindow.ConnectMain.WindowState = WindowState.Normal;
                        _devicesMainWindow.ConnectMain.Activate();
                        PopupWndManager.Instance.ShowQRCodeDownloadAppWnd(_devicesMainWindow.ConnectMain);
                    }
                };
                return wnd;
            });
        }

        /// <summary>
        /// Rebuilt per message like the acknowledge popup. OK and Cancel both enqueue a
        /// WHEN_CONNECTING task and differ only in the connection type, so the queue learns which
        /// of the two the user chose.
        /// </summary>
        private void InitReConnectWnd(string msg)
        {
            _reConnectWndLazy = new Lazy<PopupWindowBase>(() =>
            {
                var wnd = new PopupWindowBase(350, _devicesMainWindow,
                    CommonHelper.GetLanguageStr("tg.macro.recoder.tip"),
                    CommonHelper.GetLanguageStr("OK"), CommonHelper.GetLanguageStr("Cancel"),
                    new List<LinkMsg>() { new LinkMsg() { Type = LinkMsgType.Str, Message = msg } }, PopupType.Normal,
                    PopupButtonShowType.ShowOk | PopupButtonShowType.ShowCancel, CloseType.Close);
                wnd.OkEventHandler += (sender, e) =>
                {
                    ConnectMsgQueue.Instance.EnqueueTask(new object[] { ConnectMsgQueueTypes.WHEN_CONNECTING,(int)WHEN_CONNECTION_TYPE.WHEN_CONNECED_RE,_devicesMainWindow });
                };
                wnd.CancelEventHandler+= (sender, e) =>
                {
                    ConnectMsgQueue.Instance.EnqueueTask(new object[] { ConnectMsgQueueTypes.WHEN_CONNECTING,(int)WHEN_CONNECTION_TYPE.WHEN_CONNECED_CANCEL,_devicesMainWindow });
                };
                return wnd;
            });
        }

        /// <summary>
        /// Same disconnect action as the reboot prompt, shown behind a single acknowledge-style OK
        /// button.
        /// </summary>
        private void InitHeartBeatWnd()
        {
            _heartBeatWndLazy = new Lazy<PopupWindowBase>(() =>
            {
                var wnd = new PopupWindowBase(350, _devicesMainWindow,
                    CommonHelper.GetLanguageStr("tg.macro.recoder.tip"),
                    CommonHelper.GetLanguageStr("tg.input.dialog.konw"), CommonHelper.GetLanguageStr("Cancel"),
                    new List<LinkMsg>()
                        { new LinkMsg() { Type = LinkMsgType.Str, Message = CommonHelper.GetLanguageStr("tg.connect.popup.tip.connect.heartbeat.disconnect.tip") } },
                    PopupType.Normal, PopupButtonShowType.ShowOk, CloseType.Hide);
                wnd.OkEventHandler += (sender, e) =>
                {
                    if (_devicesMainWindow != null)
                        _devicesMainWindow.MessageHandler.EnqueueTask(new object[] { (int)MessageType.WifiConnect, (int)WifiConnectMessageType.BC_WIFI_COMMAND_DISCONNECT, null });
                };
                return wnd;
            });
        }

        /// <summary>
        /// Plain notice: one OK button and no handler. The two factories after it follow the same
        /// pattern with different text keys.
        /// </summary>
        private void InitHorNotMatchWnd()
        {
            _horNotMatchWndLazy = new Lazy<PopupWindowBase>(() =>
            {
                var popWindow = new PopupWindowBase(350, _devicesMainWindow
            ,
                    CommonHelper.GetLanguageStr("tg.macro.recoder.tip"),
                    CommonHelper.GetLanguageStr("tg.input.dialog.konw"), CommonHelper.GetLanguageStr("Cancel"),
                    new List<LinkMsg>() { new LinkMsg() { Type = LinkMsgType.Str, Message = CommonHelper.GetLanguageStr("tg.game.hot.key.setting.user.save.hor.tip") } },
                    PopupType.Normal, PopupButtonShowType.ShowOk, CloseType.Hide);
                return popWindow;
            });
        }

        private void InitVerNotMatchWnd()
        {
            _verNotMatchWndLazy = new Lazy<PopupWindowBase>(() =>
            {
                var popWindow = new PopupWindowBase(350, _devicesMainWindow,
                    CommonHelper.GetLanguageStr("tg.macro.recoder.tip"),
                    CommonHelper.GetLanguageStr("tg.input.dialog.konw"), CommonHelper.GetLanguageStr("Cancel"),
                    new List<LinkMsg>() { new LinkMsg() { Type = LinkMsgType.Str, Message = CommonHelper.GetLanguageStr("tg.game.hot.key.setting.user.save.ver.tip") } },
                    PopupType.Normal, PopupButtonShowType.ShowOk, CloseType.Hide);
                return popWindow;
            });
        }

        private void InitResolutionNotMatchLazyWnd()
        {
            _resolutionNotMatchWndLazy = new Lazy<PopupWindowBase>(() =>
            {
                var popWindow = new PopupWindowBase(350, _devicesMainWindow,
                    CommonHelper.GetLanguageStr("tg.macro.recoder.tip"),
                    CommonHelper.GetLanguageStr("tg.input.dialog.konw"), CommonHelper.GetLanguageStr("Cancel"),
                    new List<LinkMsg>() { new LinkMsg() { Type = LinkMsgType.Str, Message = CommonHelper.GetLanguageStr("tg.game.hot.key.setting.user.save.not.same.resolution.tip") } },
                    PopupType.Normal, PopupButtonShowType.ShowOk, CloseType.Hide);

                return popWindow;
            });
        }


        /// <summary>
        /// The conflict, not-set and illegal-data hotkey notices each get their own popup, so each
        /// can be reused and shown on its own owner.
        /// </summary>
        private void InitHotKeyConflictLazyWnd()
        {
            _hotKeyConflictWndLazy = new Lazy<PopupWindowBase>(() =>
            {
                var wnd = new PopupWindowBase(350, _devicesMainWindow,
                    CommonHelper.GetLanguageStr("tg.macro.recoder.tip"),
                    CommonHelper.GetLanguageStr("tg.input.dialog.konw"), CommonHelper.GetLanguageStr("Cancel"),
                    new List<LinkMsg>() { new LinkMsg() { Type = LinkMsgType.Str, Message = CommonHelper.GetLanguageStr("tg.hotkey.warn.conflict") } },
                    PopupType.Normal, PopupButtonShowType.ShowOk, CloseType.Hide);
                return wnd;
            });
        }

        private void InitHotKeyNotSetLazyWnd()
        {
            _hotKeyNotSetWndLazy = new Lazy<PopupWindowBase>(() =>
            {
                var wnd = new PopupWindowBase(350, _devicesMainWindow, CommonHelper.GetLanguageStr("tg.macro.recoder.tip"),
                    CommonHelper.GetLanguageStr("tg.input.dialog.konw"),
                    CommonHelper.GetLanguageStr("Cancel"),
                    new List<LinkMsg>()
                    {
                        new LinkMsg()
                            {Type = LinkMsgType.Str, Message = CommonHelper.GetLanguageStr("tg.hotkey.warn.set.hotkey")}
                    },
                    PopupType.Normal, PopupButtonShowType.ShowOk, CloseType.Hide);
                return wnd;
            });
        }

        private void InitHotKeyIllegalLazyWnd()
        {
            _hotKeyIllegalWndLazy = new Lazy<PopupWindowBase>(() =>
            {
                var wnd = new PopupWindowBase(350, _devicesMainWindow,
                    CommonHelper.GetLanguageStr("tg.macro.recoder.tip"),
                    CommonHelper.GetLanguageStr("tg.input.dialog.konw"), CommonHelper.GetLanguageStr("Cancel"),
                    new List<LinkMsg>()
                    {
                        new LinkMsg()
                        {
                            Type = LinkMsgType.Str,
                            Message = CommonHelper.GetLanguageStr("tg.hotkey.warn.set.hotkey.illegaldata")
                        }
                    },
                    PopupType.Normal, PopupButtonShowType.ShowOk, CloseType.Hide);
                return wnd;
            });
        }


        /// <summary>
        /// Notice for a failed socket connection; like the other fixed notices it has no handler
        /// and is hidden on close.
        /// </summary>
        private void InitSocketConnectErrWnd()
        {
            _socketConnectErrWndLazy = new Lazy<PopupWindowBase>(() =>
            {
                var wnd = new PopupWindowBase(350, _devicesMainWindow,
                    CommonHelper.GetLanguageStr("tg.macro.recoder.tip"),
                    CommonHelper.GetLanguageStr("tg.input.dialog.konw"), CommonHelper.GetLanguageStr("Cancel"),
                    new List<LinkMsg>() { new LinkMsg() { Type = LinkMsgType.Str, Message = CommonHelper.GetLanguageStr("tg.connect.popup.tip.socket.connect.fail") } },
                    PopupType.Normal, PopupButtonShowType.ShowOk, CloseType.Hide);
                return wnd;
            });
        }

        /// <summary>
        /// Hosts an AIModSetView as custom content. Only the close button is shown, so the OK and
        /// Cancel labels passed here are never displayed.
        /// </summary>
        private void InitAiModWnd()
        {
            _aiModWndLazy = new Lazy<PopupWindowBase>(() =>
            {
                var contentView = new AIModSetView();
                // The view model is linked to the devices window first and to the popup only after
                // it is constructed, because ParentWnd needs the finished wnd.
                _aiModSetViewModel = contentView.DataContext as AIModSetViewModel;
                _aiModSetViewModel.DevMainWnd = _devicesMainWindow;
                var wnd = new PopupWindowBase(555, null,
                    CommonHelper.GetLanguageStr("Setting"),
                    CommonHelper.GetLanguageStr("OK"), CommonHelper.GetLanguageStr("Cancel"),
                    contentView,
                    PopupType.CustomContent, PopupButtonShowType.ShowClose, CloseType.Hide);
                _aiModSetViewModel.ParentWnd = wnd;
                return wnd;
            });
        }


        /// <summary>
        /// Direction-setting tip with custom content. OK opens a guide page; Cancel starts the
        /// automatic direction change on a background task.
        /// </summary>
        private void InitDirectionSetTip()
        {
            _tipDirectionSetWndLazy = new Lazy<PopupWindowBase>(() =>
            {
                _dirctionSetTipView = new DirctionSetTipView(_devicesMainWindow);
                var wnd = new PopupWindowBase(550, null,
                    CommonHelper.GetLanguageStr("tg.prompt.titlewarn"),
                    CommonHelper.GetLanguageStr("tg.game.hot.key.setting.direction.go.to.set"),
                    CommonHelper.GetLanguageStr("tg.game.hot.key.setting.direction.auto.set"), _dirctionSetTipView,
                    PopupType.CustomContent
                    , PopupButtonShowType.ShowOk | PopupButtonShowType.ShowCancel | PopupButtonShowType.ShowClose, CloseType.Hide);
                wnd.OkEventHandler += (sender, e) =>
                {
                    try
                    {
                        // The guide address depends on Common.Constants.International. Exceptions
                        // from Process.Start are caught here and go no further.
                        if (Common.Constants.International)
                        {
                            System.Diagnostics.Process.Start("https://docs.example/doc/direction-setting-guide-intl");
                        }
                        else
                        {
                            System.Diagnostics.Process.Start("https://docs.example/doc/direction-setting-guide");
                        }
                    }
                    catch (Exception exception)
                    {

                    }
                };
                wnd.CancelEventHandler += (sender, e) =>
                {
                    // The change runs on a thread-pool task; every UI step afterwards is sent back
                    // through Dispatcher.Invoke.
                    System.Threading.Tasks.Task.Run(() =>
                    {

                        GameHotkeyValue gameHotkeyValue = _devicesMainWindow.getGameControlMode().getGameHotkeyValue();
                        // With no current hotkey value nothing is changed and no result popup
                        // appears.
                        if (gameHotkeyValue != null)
                        {
                            _devicesMainWindow.getGameControlMode().ChangeGameDirectionAndRandomVal();
                            // The game control mode has already changed its values before this
                            // call, whatever this result turns out to be.
                            var retState = gameHotkeyValue.ChangeDirectionAndRandomParms();
                            if (retState)
                            {
                                // On success oneKeyRecovery runs first, then the result popup
                                // opens with success text and the devices window as owner.
                                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                                {
                                    _devicesMainWindow.getGameControlMode().oneKeyRecovery();
                                    ShowDirectionSetRetWnd(true, _devicesMainWindow);
                                });
                            } else
                            {
                                // On failure only the result popup is shown, with failure text.
                                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                                {
                                    ShowDirectionSetRetWnd(false, _devicesMainWindow);
                                });
                            }
                            
                        }
                    });
                   
                };
                return wnd;
            });
        }

        /// <summary>
        /// Result popup for the automatic direction change. OK opens the same guide page as the
        /// direction-set popup; the success or failure text is set by ShowDirectionSetRetWnd just
        /// before each show.
        /// </summary>
        private void InitDirectionSetRetTip()
        {
            _tipDirectionSetRetWndLazy = new Lazy<PopupWindowBase>(() =>
            {
                var contentView = new DirectionSetRetTipView(_devicesMainWindow);
                var wnd = new PopupWindowBase(350, null,
                    CommonHelper.GetLanguageStr("tg.about.new.year.error.confirm.dialog.title"),
                    CommonHelper.GetLanguageStr("tg.game.setting.smartkey.use.tutorial"),
                    CommonHelper.GetLanguageStr("Cancel"), contentView,
                    PopupType.CustomContent
                    , PopupButtonShowType.ShowOk | PopupButtonShowType.ShowCancel | PopupButtonShowType.ShowClose, CloseType.Hide);
                wnd.OkEventHandler += (sender, e) =>
                {
                    try
                    {
                        if (Common.Constants.International)
                        {
                            System.Diagnostics.Process.Start("https://docs.example/doc/direction-setting-guide-intl");
                        }
                        else
                        {
                            System.Diagnostics.Process.Start("https://docs.example/doc/direction-setting-guide");
                        }
                    }
                    catch (Exception exception)
                    {

                    }
                };
                return wnd;
            });
        }


        /// <summary>
        /// Only the close button is shown, so CloseEventHandler is the one hook used here.
        /// </summary>
        private void InitNeedInsAppTip()
        {
            _needInsAppWndLazy = new Lazy<PopupWindowBase>(() =>
            {
                var contentView = new QRCodeDownLoadAppView();
                _qrCodeDownLoadAppViewModel = contentView.DataContext as QRCodeDownLoadAppViewModel;
                var wnd = new PopupWindowBase(450, null,
                    CommonHelper.GetLanguageStr("tg.connect.manager.wnd.connect.list.download"),
                    CommonHelper.GetLanguageStr("tg.game.hot.key.setting.direction.go.to.set"),
                    CommonHelper.GetLanguageStr("tg.game.hot.key.setting.direction.auto.set"), contentView,
                    PopupType.CustomContent
                    , PopupButtonShowType.ShowClose, CloseType.Hide);
                wnd.CloseEventHandler += (sender, e) =>
                {
                    // Clearing the image on close means the hidden popup holds no QR code;
                    // ShowNeedInsAppWnd calls ChangeQrCodeImage on the next show.
                    _qrCodeDownLoadAppViewModel.QRCodeImage = null;
                };
                return wnd;
            });
        }

        /// <summary>
        /// Disposes any window built for an earlier message on the calling thread, then builds,
        /// owns and shows a new one on the dispatcher. A null wnd is passed to ChangeOwner as is.
        /// </summary>
        public void ShowKonwConfirmMsgWnd(string showMsg, Window wnd = null)
        {
            if (_konwConfirmMsgWndLazy != null && _konwConfirmMsgWndLazy.IsValueCreated)
                _konwConfirmMsgWndLazy.Value.Dispose();

            Application.Current.Dispatcher.Invoke(() =>
            {
                // Because the factory is replaced inside the dispatcher call, the new window is
                // created on the UI thread when Value is read just after.
                InitKonwConfirmMsgWnd(showMsg);
                _konwConfirmMsgWndLazy.Value.ChangeOwner(wnd);
                _konwConfirmMsgWndLazy.Value.ShowCenterOfOwner(false);
            });
        }


        /// <summary>
        /// Does nothing at all when wnd is null. Otherwise it first disposes the devices window's
        /// ConnectControlManager, if present, then shows the prompt centred on wnd and makes it
        /// topmost.
        /// </summary>
        public void ShowReBootSysWnd(Window wnd = null)
        {
            if (wnd != null)
            {
                _devicesMainWindow.ConnectControlManager?.Dispose();
                Application.Current.Dispatcher.Invoke(() =>
                {
                    _reBootSysWndLazy.Value.ChangeOwner(wnd);
                    _reBootSysWndLazy.Value.ShowCenterOfOwner(true);
                    
                    _reBootSysWndLazy.Value.Topmost = true;
                });
            }
        }

        public void ShowNativeNotSuppostWnd(Window wnd = null)
        {
            // ChangeOwner runs even for a null wnd, which also forces the window to be created; it
            // is only shown when an owner is given.
            Application.Current.Dispatcher.Invoke(() => { _nativeNotSuppostWndLazy.Value.ChangeOwner(wnd); });
            if (wnd != null)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    _nativeNotSuppostWndLazy.Value.ShowCenterOfOwner(true);
                    _nativeNotSuppostWndLazy.Value.Topmost = true;
                });
            }
        }

        public void ShowVersionCheckWnd(Window wnd = null)
        {
            // Same owner rule as the native prompt, but this popup is placed at the screen centre
            // through ShowWnd.
            Application.Current.Dispatcher.Invoke(() => { _versionCheckWndLazy.Value.ChangeOwner(wnd); });
            if (wnd != null)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    _versionCheckWndLazy.Value.ShowWnd(WindowStartupLocation.CenterScreen, wnd);
                });
            }
        }

        /// <summary>
        /// Each call disposes the earlier reconnect window, if one was built, and creates a new one
        /// with showMsg before showing it at the screen centre.
        /// </summary>
        public void ShowReconnectWnd(string showMsg, Window wnd = null)
        {
            if (_reConnectWndLazy != null && _reConnectWndLazy.IsValueCreated)
                _reConnectWndLazy.Value.Dispose();

            Application.Current.Dispatcher.Invoke(() =>
            {
                InitReConnectWnd(showMsg);
                _reConnectWndLazy.Value.ChangeOwner(wnd);
                _reConnectWndLazy.Value.ShowWnd(WindowStartupLocation.CenterScreen, wnd);
            });
        }

        /// <summary>
        /// 展示手机端心跳停止断开socket提示框,点击ok后关闭窗口
        /// </summary>
        /// <param name="wnd"></param>
        public void ShowHeartBeatWnd(Window wnd = null)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                if (wnd != null)
                {
                    _heartBeatWndLazy.Value.ChangeOwner(wnd);
                }

                // ShowWnd always receives _devicesMainWindow rather than wnd, and the owner
                // changes only when wnd is given, so a null wnd keeps the previous owner.
                _heartBeatWndLazy.Value.ShowWnd(WindowStartupLocation.CenterScreen, _devicesMainWindow);
            });
        }


        /// <summary>
        /// Owner is updated only for a non-null wnd; the notice is shown in either case, centred on
        /// whatever owner it already has.
        /// </summary>
        public void ShowHorNotMatchWnd(Window wnd = null)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                if (wnd != null)
                {
                    _horNotMatchWndLazy.Value.ChangeOwner(wnd);
                }

                _horNotMatchWndLazy.Value.ShowCenterOfOwner(true);
            });
        }

        public void ShowVerNotMatchWnd(Window wnd = null)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                if (wnd != null)
                {
                    _verNotMatchWndLazy.Value.ChangeOwner(wnd);
                }

                _verNotMatchWndLazy.Value.ShowCenterOfOwner(true);
            });
        }

        /// <summary>
        /// Same owner-then-show sequence as the other notices above, passing true to
        /// ShowCenterOfOwner.
        /// </summary>
        public void ShowResolutionNotMatchWnd(Window wnd = null)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                if (wnd != null)
                {
                    _resolutionNotMatchWndLazy.Value.ChangeOwner(wnd);
                }

                _resolutionNotMatchWndLazy.Value.ShowCenterOfOwner(true);
            });
        }


        /// <summary>
        /// The three hotkey notices and the socket error notice pass false to ShowCenterOfOwner,
        /// while the save-mismatch notices pass true.
        /// </summary>
        public void ShowHotKeyConflictWnd(Window wnd = null)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                if (wnd != null)
                {
                    _hotKeyConflictWndLazy.Value.ChangeOwner(wnd);
                }

                _hotKeyConflictWndLazy.Value.ShowCenterOfOwner(false);
            });
        }

        public void ShowHotKeyNotSetWnd(Window wnd = null)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                if (wnd != null)
                {
                    _hotKeyNotSetWndLazy.Value.ChangeOwner(wnd);
                }

                _hotKeyNotSetWndLazy.Value.ShowCenterOfOwner(false);
            });
        }

        public void ShowHotKeyIllegalWnd(Window wnd = null)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                if (wnd != null)
                {
                    _hotKeyIllegalWndLazy.Value.ChangeOwner(wnd);
                }

                _hotKeyIllegalWndLazy.Value.ShowCenterOfOwner(false);
            });
        }

        public void ShowSocketConnectErrWnd(Window wnd = null)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                if (wnd != null)
                {
                    _socketConnectErrWndLazy.Value.ChangeOwner(wnd);
                }

                _socketConnectErrWndLazy.Value.ShowCenterOfOwner(false);
            });
        }

        /// <summary>
        /// The first Invoke reads Value, which runs the factory and sets _aiModSetViewModel; OnInit
        /// in the second block relies on that order.
        /// </summary>
        public void ShowAiModeWnd(Window wnd = null)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                _aiModWndLazy.Value.ChangeOwner(wnd);
            });
            if (wnd != null)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    _aiModSetViewModel.OnInit();
                    _aiModWndLazy.Value.ShowWnd(WindowStartupLocation.CenterOwner, wnd);
                });
            }
        }

        /// <summary>
        /// As with the AI popup, the first Invoke creates the window and _dirctionSetTipView, which
        /// Init uses before the show.
        /// </summary>
        public void ShowDirectionSetWnd(Window wnd = null)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                _tipDirectionSetWndLazy.Value.ChangeOwner(wnd);
            });
            if (wnd != null)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    _dirctionSetTipView.Init();
                    _tipDirectionSetWndLazy.Value.ShowWnd(WindowStartupLocation.CenterOwner, wnd);
                });
            }
        }


        /// <summary>
        /// Value is read on the calling thread before any dispatcher call; the direction-set Cancel
        /// handler calls this from inside a Dispatcher.Invoke block.
        /// </summary>
        public void ShowDirectionSetRetWnd(bool isSuccess, Window wnd = null)
        {
            var popupWnd = _tipDirectionSetRetWndLazy.Value;
            Application.Current.Dispatcher.Invoke(() =>
            {
                popupWnd.ChangeOwner(wnd);
            });
            if (wnd != null)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    // One popup serves both outcomes: the text is switched through the
                    // CustomUserControl type check before each show.
                    if (popupWnd.CustomUserControl is DirectionSetRetTipView dirTip)
                    {
                        dirTip.SetRetShowText(isSuccess);
                    }
                    popupWnd.ShowWnd(WindowStartupLocation.CenterOwner, wnd);
                });
            }
        }

        /// <summary>
        /// The only show method with a fallback: with no owner it centres the tip on the screen
        /// instead of skipping the show.
        /// </summary>
        public void ShowSmartCastSetChangeTip(Window wnd = null)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                _smartCastSetChangeTipWndLazy.Value.ChangeOwner(wnd);
            });
            if (wnd != null)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    _smartCastSetChangeTipWndLazy.Value.ShowCenterOfOwner(false);
                });
            } else
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    _smartCastSetChangeTipWndLazy.Value.ShowCenterOfScreen(false);
                });
            }
        }

        /// <summary>
        /// Same owner rule as the other custom popups; the window and view model are created by the
        /// first Invoke.
        /// </summary>
        public void ShowNeedInsAppWnd(Window wnd = null)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                _needInsAppWndLazy.Value.ChangeOwner(wnd);
            });
            if (wnd != null)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    _needInsAppWndLazy.Value.ShowWnd(WindowStartupLocation.CenterOwner, wnd);
                    // Runs after the show and fills the image that the close handler clears.
                    _qrCodeDownLoadAppViewModel.ChangeQrCodeImage();
                });
            }
        }


        /// <summary>
        /// Disposes only windows whose factories have run, so unused popups are never built just to
        /// be released. The reconnect and acknowledge lazies need null checks because they exist
        /// only after their Show methods run; the others are set by the constructor. Unlike the
        /// Show methods, this does not go through the dispatcher.
        /// </summary>
        public void Dispose()
        {
            if (_reBootSysWndLazy.IsValueCreated)
                _reBootSysWndLazy.Value.Dispose();

            if (_nativeNotSuppostWndLazy.IsValueCreated)
                _nativeNotSuppostWndLazy.Value.Dispose();

            if (_versionCheckWndLazy.IsValueCreated)
                _versionCheckWndLazy.Value.Dispose();

            if (_reConnectWndLazy != null && _reConnectWndLazy.IsValueCreated)
                _reConnectWndLazy.Value.Dispose();

            if (_konwConfirmMsgWndLazy != null && _konwConfirmMsgWndLazy.IsValueCreated)
                _konwConfirmMsgWndLazy.Value.Dispose();

            if (_heartBeatWndLazy.IsValueCreated)
                _heartBeatWndLazy.Value.Dispose();

            if (_horNotMatchWndLazy.IsValueCreated)
                _horNotMatchWndLazy.Value.Dispose();

            if (_verNotMatchWndLazy.IsValueCreated)
                _verNotMatchWndLazy.Value.Dispose();
            if (_resolutionNotMatchWndLazy.IsValueCreated)
                _resolutionNotMatchWndLazy.Value.Dispose();
            if (_hotKeyConflictWndLazy.IsValueCreated)
                _hotKeyConflictWndLazy.Value.Dispose();
            if (_hotKeyNotSetWndLazy.IsValueCreated)
                _hotKeyNotSetWndLazy.Value.Dispose();
            if (_hotKeyIllegalWndLazy.IsValueCreated)
                _hotKeyIllegalWndLazy.Value.Dispose();
            if (_socketConnectErrWndLazy.IsValueCreated)
                _socketConnectErrWndLazy.Value.Dispose();
            if (_aiModWndLazy.IsValueCreated)
                _aiModWndLazy.Value.Dispose();
            if (_tipDirectionSetWndLazy.IsValueCreated)
                _tipDirectionSetWndLazy.Value.Dispose();
            if (_tipDirectionSetRetWndLazy.IsValueCreated)
                _tipDirectionSetRetWndLazy.Value.Dispose();
            if (_smartCastSetChangeTipWndLazy.IsValueCreated)
                _smartCastSetChangeTipWndLazy.Value.Dispose();
            if (_needInsAppWndLazy.IsValueCreated)
                _needInsAppWndLazy.Value.Dispose();
        }
    }
}
