/*
 * Dispatches requests from the app center web page, each a tag and a payload joined by '#', to
 * handlers for hotkey downloads, payment links, account and VIP checks, nicknames, Google payment
 * on a phone, browser opening and support notices, and returns a status code. Google payment picks
 * a device, either directly when one is cached or through a selection popup. It then stores the
 * order in static fields, opens the phone's payment UI and starts a thread that waits 30 seconds
 * for the reply. googlePayComplete reuses that device, so the start request must come first.
 * Hotkey downloads save a script and an optional image on a worker thread while dialogs report
 * progress.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using EvlaZo.Common;
using EvlaZo.GameHotKey.CustomCenter;
using EvlaZo.Helper;
using EvlaZo.Pages;
using EvlaZo.Pages.ConncetPages;
using EvlaZo.Pages.ConncetPages.ConncetPagesViewModel;
using EvlaZo.Pages.ConncetPages.ConncetPagesViews;
using EvlaZo.Properties;
using EvlaZo.View.PopupView;
using EvlaZo.Windows;

namespace EvlaZo.AppCenter
{
    /// <summary>
    /// One instance serves one ConnectPagesManager. The fields below hold per-flow state that
    /// callBack shares with the popups and worker threads it starts.
    /// </summary>
    class AppCenterJsCallbackHandler
    {

        /// <summary>
        /// Device chosen by the last googlePaymentStart request, which googlePayComplete reads. It
        /// is cleared while the selection popup is open and set again when the user confirms a
        /// device.
        /// </summary>
        private DevicesMainWindow _devMainWnd = null;

        /// <summary>
        /// Polled by the waiting thread from CheckMobilePaymentCallback. The thread resets it to
        /// false when a wait starts, and setting it to true ends the wait as a success.
        /// </summary>
        public static bool IS_CALL_MOBILE_PAYMENT_BACK = false;

        /// <summary>
        /// Order id taken from the order_id field of the last payment start payload. It is empty if
        /// the field is missing or the payload is not a JSON object, while CURRENT_ORDER_DATA keeps
        /// the whole payload.
        /// </summary>
        public static string CURRENT_ORDER_ID = "";
        public static string CURRENT_ORDER_DATA = "";

        private ConnectPagesManager _connectPagesManager;

        private GameHotKey.CustomCenter.DownloadingKeyWnd downloadingKeyWnd;
        private GameHotKey.CustomCenter.ShareKeySuccessWnd failedWnd;

        /// <summary>
        /// Tags that callBack compares with the text before the first '#' of a request; the match
        /// is exact and case-sensitive.
        /// </summary>
        private const string REQUEST_INSTALL_APK = "returnDownloadInfo";
        private const string REQUEST_PAGEMENT = "returnOrderInfo";
        private const string REQUEST_GET_ACCOUNT = "getUpn";

        private const string REQUEST_GET_V_INFO = "getVipInfoHidden";
        private const string REQUEST_DOWNLOAD_GAMEKEY = "returnKeysInfo";
        private const string REQUEST_NICK_NAME = "getUserNickName";

        private const string GOOGLE_PAYMENT_START = "googlePaymentStart";
        private const string GOOGLE_PAY_COMPLETE = "googlePayComplete";

        private const string OPEN_DEFAULT_BROWSER = "openDefBrowser";

        private const string SUPORT_MSG_NOTICE = "suportMsgNotice";

        /// <summary>
        /// Upper bound in milliseconds for the random delay that getRandomTime adds before the
        /// downloading window closes.
        /// </summary>
        private int loadingTipInterval = 2000;
        private Random _random;

        /// <summary>
        /// At most one waiting thread is kept. forceExit asks the running one to stop before a new
        /// one replaces it, and waitingInterval is its timeout of 30,000 ms.
        /// </summary>
        private Thread waitMobilePayCall;
        private int waitingInterval = 30 * 1000;
        private bool forceExit = false;

        public AppCenterJsCallbackHandler(ConnectPagesManager connectPagesManager)
        {
            _connectPagesManager = connectPagesManager;
            _random = new Random();
        }
        private PaymentConfireTip confireTip;
        private OpenBrowserWeb browserWeb;


        /// <summary>
        /// Splits the request at the first '#', so for "getUpn#abc" the tag is getUpn and the
        /// payload is abc; the payload may itself contain '#'. Returns "1" when a known tag was
        /// handled, "2" for an unknown tag, "-1" when no '#' is present, "-2" for an empty request
        /// and "-3" when a handler throws on this thread. Work done on threads or popups started
        /// here can still fail after "1" has been returned.
        /// </summary>
        public string callBack(string request)
        {
            string result;

            try
            {
                Log.UserDebug("", GetType().Name, null, "AppCenterJsCallbackHandler - request." + request);


                if (!StringHelper.IsNullOrEmpty(request))
                {
                    int index = request.IndexOf("#");
                    if (index < 0)
                    {
                        Log.UserErr("", GetType().Name, null, "Wrong data format!");
                        result = "-1";
                        return result;
                    }

                    string tag = request.Substring(0, index);
                    // Everything after the first '#'. It is empty for a request such as "getUpn#".
                    string resultStr = request.Substring(index + 1, request.Length - index - 1);


                    switch (tag)
                    {
                        // The tag is accepted and answered with "1", but no action is taken.
                        case REQUEST_INSTALL_APK:
                            break;

                        case REQUEST_DOWNLOAD_GAMEKEY:
                            {
                                keyDownload(resultStr);
                            }
                            break;

                        case REQUEST_PAGEMENT:
                            {
                                goPayPage(resultStr);
                            }
                            break;

                        case REQUEST_GET_ACCOUNT:
                            {
                                // The raw payload is passed on together with the VIP request type.
                                TGWebUserHandler.Instance.checkUserAccount(resultStr, AppCenterConstant.REQUEST_USER_VIP);
                            }
                            break;

                        case REQUEST_GET_V_INFO:
                            {
                                // The same payload is used both to check the user status and to
                                // update the last check time.
                                TGWebUserHandler.Instance.checkUserStatus(resultStr, AppCenterConstant.REQUEST_USER_VIP);
                                TGWebUserHandler.Instance.updateCheckTime(resultStr);
                            }
                            break;
                        case REQUEST_NICK_NAME:
                            {
                                doUpdateNickName(resultStr);
                            }
                            break;

                        case GOOGLE_PAYMENT_START:
                            {
                                // The null-conditional chain yields null if the manager, its
                                // window or the devices manager is missing. That case is treated
                                // like having no devices and shows the payment error tip.
                                EvlaZo.Helper.DictionaryExpand<DevicesMainWindow, string> DeviceCache = _connectPagesManager?.ConnectManagerWnd?.devicesManager?.DeviceCache;
                                if (DeviceCache == null)
                                {
                                    //弹出提示信息
                                    ShowPaymentErrorTip();
                                }
                                else
                                {
                                    // With exactly one cached device no choice is asked; the loop
                                    // runs once and selects it.
                                    if (DeviceCache.Count == 1)
                                    {

                                        foreach (var item in DeviceCache.Keys)
                                        {
                                            _devMainWnd = item;
                                            CURRENT_ORDER_ID = getOrderIdByResult(resultStr);
                                            CURRENT_ORDER_DATA = resultStr;


                                            // The order is recorded and the pay step is reported
                                            // to the server even when the device is not connected.
                                            // Only the phone's payment UI and the reply wait
                                            // depend on the connection.
                                            if (item.IsDeviceConnected())
                                            {
                                                // The page is told first that payment is waiting.
                                                // Then the phone's payment UI is opened and the
                                                // reply wait starts; CheckMobilePaymentCallback
                                                // returns at once because the wait runs on its own
                                                // thread.
                                                GooglePayPageLoading();

                                                int code = item.ConnectControlManager.SetupApkUI();
                                                CheckMobilePaymentCallback(item);

                                                Log.UserInfo(item?.DevViewModel?.DevModel?.DevSerial, GetType().Name, null, "google pay susscus...");
                                            }

                                            EvlaZo.Common.AppCenterConstant.startPayStepToServer(item);
                                        }

                                    }
                                    else
                                    {

                                        // With more than one cached device, the selection popup is
                                        // shown only when the device list holds more than two
                                        // entries.
                                        ObservableCollection<UserControl> result2 = _connectPagesManager?.ConnectListPageViewModel?.DevListBoxData;
                                        if (result2.Count > 2)
                                        {
                                            // Popup work runs on the UI thread. Dispatcher.Invoke
                                            // makes callBack wait until this delegate finishes.
                                            Application.Current.Dispatcher.Invoke(() =>
                                            {
                                                // Cleared so that no earlier device stays selected
                                                // while the user chooses.
                                                _devMainWnd = null;

                                                DevSelectView devSelectView = new DevSelectView();
                                                DevSelectViewModel payPanelDC = (devSelectView.DataContext as DevSelectViewModel);
                                                payPanelDC.ConnectPagesManager = _connectPagesManager;
                                                payPanelDC.InitRadio();


                                                PopupWindowBase popupWnd = new PopupWindowBase(350, _connectPagesManager.ConnectManagerWnd, CommonHelper.GetLanguageStr("tg.prompt"), CommonHelper.GetLanguageStr("OK"),
                                                    CommonHelper.GetLanguageStr("Cancel"), devSelectView, PopupType.CustomContent, PopupButtonShowType.BtnConfirm_BtnCancel, CloseType.Close);
                                                // On OK, the checked radio button's DevViewModel
                                                // supplies the device. With no selection or no view
                                                // model the handler returns silently, and a view
                                                // model without a window shows the connect tip;
                                                // otherwise the same steps as the single-device path
                                                // run.
                                                popupWnd.OkEventHandler += (sender, e) =>
                                                {
                                                    if (payPanelDC != null)
                                                    {
                                                        var radioButton = payPanelDC.GetSelectRadioButton();
                                                        if (radioButton == null) return;
                                                        var devView = radioButton.DataContext as DevViewModel;
                                                        if (devView == null) return;
                                                        _devMainWnd = devView.DevMainWnd;
                                                        if (_devMainWnd == null)
                                                        {
                                                            //弹出提示信息
                                                            ShowPaymentConnectTip();
                                                        }
                                                        else
                                                        {

                                                            Log.UserInfo(_devMainWnd?.DevViewModel?.DevModel?.DevSerial, GetType().Name, null, "init google pay...");

                                                            CURRENT_ORDER_ID = getOrderIdByResult(resultStr);
                                                            CURRENT_ORDER_DATA = resultStr;

                                                            if (_devMainWnd.IsDeviceConnected())
                                                            {
                                                                GooglePayPageLoading();

                                                                int code = _devMainWnd.ConnectControlManager.SetupApkUI();
                                                                CheckMobilePaymentCallback(_devMainWnd);

                                                                Log.UserInfo(_devMainWnd?.DevViewModel?.DevModel?.DevSerial, GetType().Name, null, "google pay susscus...");
                                                            }

                                                            EvlaZo.Common.AppCenterConstant.startPayStepToServer(_devMainWnd);
                                                        }
                                                    }
                                                };
                                                bool ddf = popupWnd.ShowCenterOfOwner();
                                            });
                                        }
                                    }
                                }
                                break;
                            }
                        // Uses the device chosen by the matching googlePaymentStart. The purchase
                        // data is forwarded to the phone only while it is connected, and the
                        // finish step is reported to the server either way.
                        case GOOGLE_PAY_COMPLETE:
                            {
                                if (_devMainWnd.IsDeviceConnected())
                                {
                                    int code = _devMainWnd.ConnectControlManager.GooglePurchaseFinishedRequest(resultStr);
                                    Log.UserInfo("", GetType().Name, null, "Pay finished request. " + code);

                                }
                                EvlaZo.Common.AppCenterConstant.finishedPayStepToServer(_devMainWnd);
                            }
                            break;


                        case OPEN_DEFAULT_BROWSER:
                            {
                                CommonHelper.OpenDefaultBrowser(resultStr);
                            }
                            break;

                        case SUPORT_MSG_NOTICE:
                            {
                                // The payload is an unread message count. "3" switches to the
                                // online support page, while an empty payload, "0" or text that
                                // ParseInt cannot read (default 0) leaves the page as it is.
                                int msgCount = string.IsNullOrEmpty(resultStr) ? 0 : StringHelper.ParseInt(resultStr, 0);
                                if (msgCount > 0)
                                {
                                    _connectPagesManager.ChangePage(PageTypes.WebOnlineSuprot);
                                }
                            }
                            break;
                        default:
                            // An unknown tag is logged and answered with "2", which skips the "1"
                            // below.
                            Log.UserInfo("", GetType().Name, null, "No corresponding tag was found!");
                            result = "2";
                            return result;
                    }


                    result = "1";
                    return result;
                }


                Log.UserErr("", GetType().Name, null, "The result received is null!");
                result = "-2";

            }
            catch (Exception e)
            {
                // Any exception thrown while dispatching on this thread ends as "-3". Exceptions
                // inside started threads or popup handlers do not reach this point.
                Log.UserErr("", GetType().Name, null, "Processing data exception occurred!   " + e.ToString());
                result = "-3";
            }

            return result;
        }

        private void ShowPaymentErrorTip()
        {
            // Shown when the device cache cannot be reached. Both tips are single-button popups
            // that differ only in their localized message key.
            var _popupView = new EvlaZo.Windows.PopupWindowBase(350, _connectPagesManager.ConnectManagerWnd, CommonHelper.GetLanguageStr("tg.prompt"), CommonHelper.GetLanguageStr("OK"), CommonHelper.GetLanguageStr("Cancel"), new List<LinkMsg>() { new LinkMsg() { Type = LinkMsgType.Str, Message = CommonHelper.GetLanguageStr("tg.connect.popup.tip.googole.pay.err") } }, PopupType.Normal, PopupButtonShowType.OnlyBtnConfirm, CloseType.Close);
            _popupView.ShowCenterOfOwner();
        }
        private void ShowPaymentConnectTip()
        {
            // Shown when the confirmed device entry has no device window.
            var _popupView = new EvlaZo.Windows.PopupWindowBase(350, _connectPagesManager.ConnectManagerWnd, CommonHelper.GetLanguageStr("tg.prompt"), CommonHelper.GetLanguageStr("OK"), CommonHelper.GetLanguageStr("Cancel"), new List<LinkMsg>() { new LinkMsg() { Type = LinkMsgType.Str, Message = CommonHelper.GetLanguageStr("tg.connect.popup.tip.googole.pay.need.connect") } }, PopupType.Normal, PopupButtonShowType.OnlyBtnConfirm, CloseType.Close);
            _popupView.ShowCenterOfOwner();
        }


        /// <summary>
        /// For {"order_id":"A12","x":1} this returns A12. It returns an empty string when the key
        /// is missing or the text is not a JSON object, and parse failures are logged instead of
        /// thrown.
        /// </summary>
        private string getOrderIdByResult(string result)
        {
            string order_id = "";
            try
            {
                JObject resultJ = JObject.Parse(result);
                if (resultJ.ContainsKey("order_id"))
                {
                    order_id = resultJ["order_id"].ToString();
                }
            }
            catch (Exception e)
            {
                Log.SystemErr("", GetType().Name, null, "getOrderIdByResult error. " + e.ToString());
            }

            return order_id;
        }

        //手机 支付链接，页面加载 返回 等待手机回传
        private void GooglePayPageLoading()
        {
            // Tells the web page that payment is now waiting for the phone's reply.
            AppCenterWebBrowser.Instance.CallJsByGooglePayPageLoading();
        }


        //检查超时无响应
        private void CheckMobilePaymentCallback(DevicesMainWindow devWnd)
        {
            try
            {
                // Any earlier wait is asked to stop through forceExit and given up to 3 seconds to
                // end before a new thread replaces it. Without this, an old wait could report its
                // timeout against a newer payment.
                if (waitMobilePayCall != null)
                {
                    forceExit = true;
                    waitMobilePayCall.Join(3000);//结束上次线程
                    waitMobilePayCall = null;
                    forceExit = false;
                }

                waitMobilePayCall = new Thread(() =>
                {
                    // Reset at the start of the wait so that a reply from an earlier payment does
                    // not count for this one.
                    IS_CALL_MOBILE_PAYMENT_BACK = false;

                    long startTimeMs = EvlaZo.Common.Constants.getCurrentTimeMillis();
                    // Polls every 100 ms until it is asked to stop, the reply flag is set, or
                    // 30,000 ms have passed since the start.
                    while (!forceExit && !IS_CALL_MOBILE_PAYMENT_BACK && EvlaZo.Common.Constants.getCurrentTimeMillis() - startTimeMs < waitingInterval)
                    {
                        Thread.Sleep(100);
                    }

                    // A forced exit reports nothing. A timeout sends {"replay":1} to the page for
                    // this device, logs the missing reply on the server and closes the device's
                    // pay socket.
                    if (!forceExit)//非强算
                    {
                        if (!IS_CALL_MOBILE_PAYMENT_BACK)//超时
                        {
                            Log.SystemInfo("", GetType().Name, null, "Waiting for phone reply timeout.");
                            JObject json = new JObject();
                            json.Add("replay", 1);
                            AppCenterWebBrowser.Instance.CallJsByGooglePayMobileCallBack(devWnd, json.ToString());

                            //记录没收到手机消息错误日志 
                            EvlaZo.Common.AppCenterConstant.onPayStepToServer(devWnd, "No mobile message received: custom data { " + json.ToString() + " }");
                            EvlaZo.Common.AppCenterConstant.DisconnectPaySocket(devWnd);
                        }
                        else
                        {
                            Log.SystemInfo("", GetType().Name, null, "MobileCallback - Waiting for phone reply successfully.");
                        }
                    }
                    else
                    {
                        Log.SystemInfo("", GetType().Name, null, "MobileCallback - The current thread is forced to exit.");
                    }

                });

                // Runs as a background thread, so a pending wait does not keep the process alive
                // at exit.
                waitMobilePayCall.IsBackground = true;
                waitMobilePayCall.Start();
            }
            catch (Exception e)
            {
                Log.SystemErr("", GetType().Name, null, "MobilePaymentCallback error. " + e.ToString());
            }
        }

        /// <summary>
        /// Expects {"status":"0","result":{"nick_name":"x"}} and stores x; status may be the number
        /// 0 or the string "0". Any other shape, the literal text null, an empty payload, a JSON
        /// array (through the failed cast) or a parse error sets the nickname to an empty string.
        /// </summary>
        private void doUpdateNickName(string resultStr)
        {
            try
            {
                if (!StringHelper.IsNullOrEmpty(resultStr) && ("null".Equals(resultStr) == false))
                {
                    JObject result = (JObject)JsonConvert.DeserializeObject(resultStr);
                    if (!StringHelper.IsNullOrEmpty(result))
                    {
                        Log.UserDebug("", GetType().Name, null, "Get nickname. " + resultStr);
                        if (result.ContainsKey("status"))
                        {
                            if (result.GetValue("status").ToString().Equals("0"))
                            {
                                if (result.ContainsKey("result"))
                                {
                                    JObject nickResult = JObject.FromObject(result["result"]);
                                    if (!StringHelper.IsNullOrEmpty(nickResult))
                                    {
                                        if (nickResult.ContainsKey("nick_name"))
                                        {
                                            TGWebUserHandler.Instance.setNickName(nickResult["nick_name"].ToString());
                                            // Returns early so the fallback below does not
                                            // overwrite the nickname that was just set.
                                            return;
                                        }
                                    }
                                }
                            }



                        }
                    }
                }
            }
            catch (Exception e)
            {
                Log.SystemErr("", GetType().Name, null, "Web return nickname error. " + e.ToString());
            }

            TGWebUserHandler.Instance.setNickName("");
            return;
        }

        /// <summary>
        /// Opens the url field of a payload such as {"url":"..."} in the default browser. The
        /// literal text null, a missing key or a url equal to the text null is skipped, and parse
        /// errors are logged.
        /// </summary>
        private void goPayPage(string resultStr)
        {
            try
            {
                Log.UserDebug("", GetType().Name, null, "JWebBrowser: the received pay url is  " + resultStr);
                if ("null".Equals(resultStr) == false && resultStr != null)
                {
                    JObject result = JObject.Parse(resultStr);
                    if (result != null && result.ContainsKey("url"))
                    {
                        string url = result.GetValue("url").ToString();
                        if ("null".Equals(url) == false && url != null)
                        {
                            CommonHelper.OpenDefaultBrowser(url);
                            
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Log.UserErr("", GetType().Name, null, "JWebBrowser: the get pay url exception.  " + e.ToString());
            }
        }

        /// <summary>
        /// An empty payload shows the failure window at once. Otherwise the success and failure
        /// windows are closed and the downloading window is shown on the UI thread. A background
        /// thread then parses the payload, saves the files and chooses the final window, and this
        /// method returns before that work ends.
        /// </summary>
        private void keyDownload(string result)
        {
            if (!string.IsNullOrEmpty(result))
            {
                try
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        EvlaZo.View.PopupView.PopupWndManager.Instance.CloseSuccessWnd();
                        CloseFailedWnd();
                        ShowKeyDownloadingWnd();
                    });


                    Thread t = new Thread(() =>
                    {
                        // The literal text null skips parsing; then only the downloading window is
                        // closed, and no failure window is shown.
                        if (!StringHelper.IsNullOrEmpty(result) && ("null".Equals(result) == false))
                        {
                            try
                            {
                                JObject resultJ = (JObject)JsonConvert.DeserializeObject(result);
                                if (resultJ != null)
                                {

                                    // Both imageurl and script must be present. Otherwise the
                                    // thread falls through to the failure window.
                                    if (resultJ.ContainsKey("imageurl") && resultJ.ContainsKey("script"))
                                    {
                                        if (!System.IO.Directory.Exists(GameHotkeyConstant.GAME_DOWNLOAD_HOTKEY_SAVED_FOLDER))
                                        {
                                            System.IO.Directory.CreateDirectory(GameHotkeyConstant.GAME_DOWNLOAD_HOTKEY_SAVED_FOLDER); //创建当前目录
                                        }
                                        string script = resultJ.GetValue("script").ToString();
                                        // Default image name, used when the payload has no
                                        // imagename: the Base64 of a prefix plus the current
                                        // milliseconds, so that successive downloads get different
                                        // names.
                                        string imageName = Base64Helper.Base64Encode("TG_KEY_IMAGE_" + EvlaZo.Common.Constants.getCurrentTimeMillis().ToString());//确保每个名称不重复
                                        if (resultJ.ContainsKey("imagename"))
                                        {
                                            imageName = resultJ.GetValue("imagename").ToString();
                                        }
                                        string imageUrl = resultJ.GetValue("imageurl").ToString();

                                        // The script file name is the local time in
                                        // yyyyMMddHHmmssffff form, 18 digits, followed by the
                                        // hotkey suffix. GetNewPathForDupes is applied to the path
                                        // before writing.
                                        string scriptContentStr = DateTime.Now.ToString("yyyyMMddHHmmssffff");

                                        string scriptPath = GameHotkeyConstant.GAME_DOWNLOAD_HOTKEY_SAVED_FOLDER + System.IO.Path.DirectorySeparatorChar + scriptContentStr + GameHotkeyConstant.HOTKEY_FILE_SUFFIX;
                                        string imagePath = GameHotkeyConstant.GAME_DOWNLOAD_HOTKEY_SAVED_FOLDER + System.IO.Path.DirectorySeparatorChar + imageName;
                                        // Image handling runs only when both the name and the url
                                        // are non-empty. A name that resolves outside the hotkey
                                        // folder, for example through .. segments, throws and so
                                        // leads to the failure window.
                                        if (StringHelper.IsNullOrEmpty(imageName) == false && StringHelper.IsNullOrEmpty(imageUrl) == false)//保存图片
                                        {
                                            if (!IsPathInsideFolder(GameHotkeyConstant.GAME_DOWNLOAD_HOTKEY_SAVED_FOLDER, imagePath))
                                            {
                                                throw new InvalidDataException("Image name does not resolve to a file in the hotkey folder: " + imageName);
                                            }

                                            string fieldStr = "SCRIPT_IMAGE=";
                                            if (script.Contains(fieldStr))
                                            {
                                                // Replaces the text between SCRIPT_IMAGE= and the
                                                // next newline, on every matching line. For example,
                                                // "SCRIPT_IMAGE=old.png\n" becomes
                                                // "SCRIPT_IMAGE=new.png\n". A field on a last line
                                                // with no trailing newline matches up to the end.
                                                Regex r = new Regex("(?<=" + fieldStr + ").*?(?=\n|$)", RegexOptions.IgnoreCase);
                                                script = r.Replace(script, imageName);
                                            }
                                            else
                                            {
                                                // Without the field, it is appended on its own line.
                                                // "a=1" becomes "a=1", a newline, then
                                                // "SCRIPT_IMAGE=name" and a newline, and an empty
                                                // script becomes just the field line.
                                                script = script + (script.Length > 0 && !script.EndsWith("\n") ? "\n" : "") + fieldStr + imageName + "\n";
                                            }

                                            Log.UserDebug("", GetType().Name, null, "DownKey - imagename=" + imageName);
                                            Log.UserDebug("", GetType().Name, null, "imageurl - imageurl=" + imageUrl);
                                            ImageHelper.SavePhotoFromUrl(imagePath, imageUrl);
                                        }

                                        // Collapses each sequence of backslash, backslash, n into
                                        // backslash, n. No real newline is produced.
                                        script = script.Replace("\\\\n", "\\n");
                                        FileOperate.WriteFile(CustomCenterUtil.GetNewPathForDupes(scriptPath), script);

                                        // A random delay of 0 to 1999 ms keeps the downloading
                                        // window visible for a moment before it closes.
                                        System.Threading.Thread.Sleep(getRandomTime());//添加加载延迟时间
                                        Application.Current.Dispatcher.Invoke(() =>
                                        {
                                            CloseKeyDownloadingWnd();
                                        });

                                        // With any device in the cache, the user is offered to
                                        // apply the hotkey to a device instead of seeing the plain
                                        // success window.
                                        if (_connectPagesManager != null && _connectPagesManager.ConnectManagerWnd.devicesManager.DeviceCache != null)
                                        {
                                            EvlaZo.Helper.DictionaryExpand<DevicesMainWindow, string> devDict = _connectPagesManager.ConnectManagerWnd.devicesManager.DeviceCache;
                                            if (devDict.Count > 0)
                                            {
                                                EvlaZo.View.PopupView.PopupWndManager.Instance.ShowSelectDevUseHotkeyWnd(SelectDevToDownloadHotKeyMsgType.MODE_ONE, _connectPagesManager.ConnectManagerWnd);
                                                return;
                                            }
                                        }

                                        Application.Current.Dispatcher.Invoke(() =>
                                        {
                                            EvlaZo.View.PopupView.PopupWndManager.Instance.ShowSuccessWnd();
                                        });
                                        return;

                                    }
                                }
                                else
                                {
                                    Log.UserErr("", GetType().Name, null, "SaveKeyLocal - return json is null.");
                                }
                                // Reached when the JSON is null or lacks imageurl or script.
                                ShowFailedWnd();
                            }
                            catch (Exception e)
                            {
                                Log.UserErr("", GetType().Name, null, "SaveKeyLocal error.  " + e.ToString());
                                ShowFailedWnd();
                            }

                        }
                        // Closes the downloading window on every path that did not return above,
                        // including the failures and the literal null payload.
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            CloseKeyDownloadingWnd();
                        });
                    });
                    t.IsBackground = true;
                    t.Start();

                }
                catch (Exception e)
                {
                    // Catches failures of the first dispatcher call or of starting the thread, not
                    // errors raised inside the thread.
                    Log.UserErr("", GetType().Name, null, "KeyCenter: the exception.  " + e.ToString());
                    ShowFailedWnd();
                }

            }
            else
            {
                Log.UserErr("", GetType().Name, null, "KeyCenter: No valid data found.");
                ShowFailedWnd();
            }
        }
        private void ShowKeyDownloadingWnd()
        {
            // Closes any open downloading window first, so that only one is tracked in
            // downloadingKeyWnd. keyDownload calls this inside Dispatcher.Invoke.
            CloseKeyDownloadingWnd();

            downloadingKeyWnd = new DownloadingKeyWnd(_connectPagesManager.ConnectManagerWnd);
            downloadingKeyWnd.ShowWnd();

        }

        private void CloseKeyDownloadingWnd()
        {
            // Does nothing when no window is tracked. Clearing the field lets the next Show start
            // fresh.
            if (downloadingKeyWnd != null)
            {
                downloadingKeyWnd.CloseWnd();
                downloadingKeyWnd = null;
            }
        }

        private void ShowFailedWnd()
        {
            // Marshals to the UI thread itself, so the worker thread can call it directly. It
            // replaces any failure window already shown.
            Application.Current.Dispatcher.Invoke(() =>
            {

                CloseFailedWnd();
                failedWnd = new ShareKeySuccessWnd(_connectPagesManager.ConnectManagerWnd);
                failedWnd.ShowKeyDownloadFailedWnd();

            });
        }

        private void CloseFailedWnd()
        {
            if (failedWnd != null)
            {
                failedWnd.CloseWnd();
                failedWnd = null;
            }
        }

        private static bool IsPathInsideFolder(string folder, string path)
        {
            // Compares full paths after . and .. are resolved. A trailing separator is added to
            // the folder so that a sibling such as C:\Keys2 does not match C:\Keys, and the folder
            // itself fails because the path must be longer. For folder C:\Keys and name ..\x.png,
            // the full path C:\x.png fails; the comparison ignores case.
            string baseFull = System.IO.Path.GetFullPath(folder);
            if (!baseFull.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
            {
                baseFull += System.IO.Path.DirectorySeparatorChar;
            }
            string full = System.IO.Path.GetFullPath(path);
            return full.Length > baseFull.Length && full.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase);
        }

        private int getRandomTime()
        {
            // Returns a value from 0 to 1999 through Random.Next(2000), or the full 2000 ms if no
            // Random exists.
            if (_random != null)
            {
                return _random.Next(loadingTipInterval);
            }
            return loadingTipInterval;
        }
    }
}
