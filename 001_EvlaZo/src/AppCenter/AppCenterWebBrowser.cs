/*
 * Hosts one embedded Chromium browser for the app center page and drives it from the desktop side.
 * Register has to run first: it creates the browser once, puts it in the connect pages' web panel,
 * attaches keyboard, menu, load and download handlers, and exposes a callback object to page
 * script as CefSharpRequest. The remaining methods push state into the page by calling named
 * JavaScript functions. Many of them go through the WPF dispatcher, and several wrap that in a
 * started Task so the caller does not wait. LoadPage and IsWebConnected check whether the server
 * can be reached and switch the connect pages between the load, home and refresh screens.
 */
using CefSharp;
using CefSharp.WinForms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using EvlaZo.Common;
using EvlaZo.Helper;
using EvlaZo.Pages.ConncetPages;
using static EvlaZo.Common.Constants;

namespace EvlaZo.AppCenter
{
    public class AppCenterWebBrowser
    {
        /// <summary>
        /// Lock object that guards the lazy creation of _instance in Instance.
        /// </summary>
        private static readonly object LockHelper = new object();

        private static AppCenterWebBrowser _instance;

        /// <summary>
        /// Assigned only in Register, so every method that changes pages through it depends on
        /// Register having run first.
        /// </summary>
        public ConnectPagesManager _connectPagesManager;

        /// <summary>
        /// Stays null until Register runs, and Register uses that null check so the browser and its
        /// handlers are set up only once.
        /// </summary>
        private ChromiumWebBrowser _webBrowser = null;

        // Default user status.
        private int userStatus = 0;

        /// <summary>
        /// Double-checked lazy singleton: a non-null instance is returned without locking, and the
        /// lock is taken only while the field is still null.
        /// </summary>
        public static AppCenterWebBrowser Instance
        {
            get
            {
                if (_instance != null)
                {
                    return _instance;
                }
                else
                {
                    lock (LockHelper)
                    {
                        // The ?? re-checks inside the lock, because another thread may have
                        // created the instance while this one was waiting, so two racing callers
                        // still get the same object.
                        _instance = _instance ?? new AppCenterWebBrowser();
                    }
                    return _instance;
                }
            }
        }

        // whether init web view resource success.
        public bool IsInitOk { get; set; }

        //是否已获取共享中心设备数据
        public bool InitShareCenterDeviceData { get; set; } = false;

        public AppCenterWebBrowser()
        {
        }
        /// <summary>
        /// Only the first call, while _webBrowser is null, does anything; later calls ignore their
        /// argument even when it is a different manager.
        /// </summary>
        public void Register(ConnectPagesManager connectPagesManager)
        {

            if (this._webBrowser == null)
            {
                _connectPagesManager = connectPagesManager;
                // The browser is created already pointed at the app center URL, so the page starts
                // loading as soon as the control is hosted.
                this._webBrowser = WebBrowserHelper.GetWebBrowser(AppCenterConstant.getAppCenterUrl());

                // The browser is a WinForms control, so it is added to the panel's Controls
                // collection rather than to a WPF visual tree.
                this._connectPagesManager.ConnectWebHomePage.PART_WebPanel.Controls.Add(this._webBrowser);

                this._webBrowser.KeyboardHandler = new AppCenterKeyBoardHander();
                this._webBrowser.MenuHandler = new AppCenterMenuHandler(false);
                this._webBrowser.LoadHandler = new AppCenterLoadHandler(_connectPagesManager);
                this._webBrowser.DownloadHandler = new DownLoadFileHandler();

                this._webBrowser.RegisterJsObject("CefSharpRequest", new AppCenterJsCallbackHandler(_connectPagesManager), true);
            }
        }

        public ChromiumWebBrowser GetWebBrowser()
        {
            return this._webBrowser;
        }

        /// <summary>
        /// Runs on the thread pool and never navigates the browser itself: it shows the WebLoad
        /// page, checks that the server can be reached, optionally resets the session, sets the
        /// user handler's check flag and then shows WebHome. The menu handler's reload passes
        /// false, so the session is not reset there.
        /// </summary>
        public void LoadPage(bool isRefreshSess)
        {
            Task.Run(() =>
            {
                try
                {
                    _connectPagesManager.ChangePage(PageTypes.WebLoad);
                    // The host is taken from the app center URL; if isOutterNet reports it
                    // unreachable, the refresh page is shown and the rest is skipped.
                    if (!TGWebUserHandler.Instance.isOutterNet(AppCenterConstant.getServerIp(AppCenterConstant.getAppCenterUrl())))
                    {
                        _connectPagesManager.ChangePage(PageTypes.WebRefresh);
                        Log.SystemErr("", GetType().Name, "", "###isOutterNet Load WebCenter error. code=");
                        return;
                    }

                    Log.SystemInfo("", GetType().Name, "", "Load the game center url = { " + AppCenterConstant.getAppCenterUrl() + " }.");
                    if (isRefreshSess)
                    {
                        // Session parameters are re-initialised before the home page appears, so
                        // the page reads the fresh values.
                        AppCenterConstant.initSessParam();
                    }

                    TGWebUserHandler.Instance.setCheckNow(true);
                    _connectPagesManager.ChangePage(PageTypes.WebHome);
                }
                catch (Exception e)
                {
                    Log.SystemErr("", GetType().Name, "", "###LoadPage Load web error." + e.Message);
                    // Any exception, including one thrown by ChangePage, leaves the user on the
                    // refresh page rather than the loading page.
                    _connectPagesManager.ChangePage(PageTypes.WebRefresh);
                }
            });
        }

        /// <summary>
        /// Unlike LoadPage, this navigates the browser directly to the app center URL on the
        /// calling thread, with no reachability check or page switching.
        /// </summary>
        public void ReloadPage()
        {
            WebBrowserHelper.LoadPage(this._webBrowser, AppCenterConstant.getAppCenterUrl());
        }

        /// <summary>
        /// Returns false only when the reachability check reports the server unreachable, and in
        /// that case also shows the refresh page. If the check throws, the exception is swallowed
        /// and the method returns true.
        /// </summary>
        public bool IsWebConnected()
        {
            try
            {
                if (!TGWebUserHandler.Instance.isOutterNet(AppCenterConstant.getServerIp(AppCenterConstant.getAppCenterUrl())))
                {
                    _connectPagesManager.ChangePage(PageTypes.WebRefresh);
                    Log.SystemErr("", GetType().Name, "", "###IsWebConnected Load web error...");
                    return false;
                }
            }
            catch (Exception)
            {
            }
            return true;
        }

        /// <summary>
        /// Dispatcher.Invoke is synchronous, so the caller blocks until the script has been queued
        /// on the UI thread. Status 0, 1 and 2 pick the login, expiry and member modals; any other
        /// value runs nothing.
        /// </summary>
        public void CallJsByUserStatus(int status)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                try
                {
                    switch (status)
                    {
                        case 0:
                            // not login.
                            this._webBrowser.ExecuteScriptAsync("putLoginModal();", this._webBrowser.Address, 0);
                            break;
                        case 1:
                            // out of date.
                            this._webBrowser.ExecuteScriptAsync("putThaModal();", this._webBrowser.Address, 0);
                            break;
                        case 2:
                            // member.
                            this._webBrowser.ExecuteScriptAsync("putMemberModal();", this._webBrowser.Address, 0);
                            break;
                    }
                }
                catch (Exception e)
                {
                    Log.UserErr("", GetType().Name, "", "callJsByUserStatus exception.    " + e.ToString());
                }
            });
        }

        /// <summary>
        /// Shows the trial modal and then either reveals the home page, if initialisation
        /// succeeded, or reloads the browser so the page has another chance to initialise.
        /// </summary>
        public void CallJsByUserTrial()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                try
                {
                    this._webBrowser.ExecuteScriptAsync("putTrialModal();", this._webBrowser.Address, 0);
                    if (IsInitOk)
                    {
                        _connectPagesManager.ChangePage(PageTypes.WebHome);
                    }
                    else
                    {
                        this._webBrowser.Reload();
                    }
                }
                catch (Exception e)
                {
                    Log.UserErr("", GetType().Name, "", "CallJsByUserTrial exception.    " + e.ToString());
                }
            });
        }

        public void CallJsByMyShare()
        {
            // A new Task plus Start queues the work on the default scheduler, so the caller
            // returns at once while the background task waits on Dispatcher.Invoke for the UI
            // thread.
            Task task = new Task(() =>
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    try
                    {
                        this._webBrowser.ExecuteScriptAsync("viewMyScriptShare();", this._webBrowser.Address, 0);
                    }
                    catch (Exception e)
                    {
                        Log.UserErr("", GetType().Name, "", "CallJsByMyShare exception. " + e.ToString());
                    }
                });
            });
            task.Start();
        }

        public void CallJsByKeyDownload()
        {
            Task task = new Task(() =>
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    try
                    {
                        this._webBrowser.ExecuteScriptAsync("toDownload();", this._webBrowser.Address, 0);
                    }
                    catch (Exception e)
                    {
                        Log.UserErr("", GetType().Name, "", "CallJsByKeyDownload exception. " + e.ToString());
                    }
                });
            });
            task.Start();
        }

        public void CallJsByMobileBind()
        {
            Task task = new Task(() =>
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    try
                    {
                        this._webBrowser.ExecuteScriptAsync("toBindPhone();", this._webBrowser.Address, 0);
                    }
                    catch (Exception e)
                    {
                        Log.UserErr("", GetType().Name, "", "CallJsByMobileBind exception. " + e.ToString());
                    }
                });
            });
            task.Start();
        }

        public void CallJsByUserLogin()
        {
            Task task = new Task(() =>
            {
                // Wrapped in a task because CallJsByUserStatus blocks on Dispatcher.Invoke, which
                // keeps that wait off the caller's thread.
                CallJsByUserStatus(0);
            });
            task.Start();
        }

        public void OpenPaymentSoftwareError(DevicesMainWindow devWnd, string msg)
        {
            // Builds a failure payload with uid 0, the current product and order ids, purchase
            // state "-1" and the given message, then sends it as JSON text through
            // CallJsByGooglePayStatus.
            JObject data = new JObject();
            data.Add("uid", 0);
            data.Add("product_id", AppCenterConstant.getProductId());
            data.Add("order_id", AppCenterJsCallbackHandler.CURRENT_ORDER_ID);
            data.Add("google_purchase_state", "-1");
            data.Add("google_purchase_message", msg);
            CallJsByGooglePayStatus(devWnd, data.ToString());
        }

        public void CallJsByGooglePayStatus(DevicesMainWindow devWnd, string msg)
        {
            Task task = new Task(() =>
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    try
                    {
                        // msg is spliced into the script unquoted, so it must already be a valid
                        // JavaScript expression, such as the JSON text built in
                        // OpenPaymentSoftwareError. The pay step is reported to the server only
                        // after the script has been queued without an exception.
                        this._webBrowser.ExecuteScriptAsync("googlePayStatus(" + msg + ");", this._webBrowser.Address, 0);
                        AppCenterConstant.onPayStepToServer(devWnd, "call js { googlePayStatus }.");
                    }
                    catch (Exception e)
                    {
                        Log.UserErr("", GetType().Name, "", "GooglePayStatus exception. " + e.ToString());
                    }
                });
            });
            task.Start();
        }

        public void CallJsByUpdateDevicesStatus(string sn, bool connected)
        {
            Task task = new Task(() =>
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    try
                    {
                        // Builds the payload for the page's connectionEvent handler.
                        JObject device = new JObject();
                        device.Add("device_sn", sn);
                        //， 0：未连接,   1：连接中,   2：连接成功
                        if (connected)
                        {
                            // This method sends only 2 (connected) or 1 (connecting), never 0. For
                            // example, sn "A1" with connected false yields
                            // connectionEvent({"device_sn":"A1","status":1});.
                            device.Add("status", 2);
                        }
                        else
                        {
                            device.Add("status", 1);
                        }
                        this._webBrowser.ExecuteScriptAsync("connectionEvent(" + JsonConvert.SerializeObject(device).ToString() + ");", this._webBrowser.Address, 0);
                    }
                    catch (Exception e)
                    {
                        Log.UserErr("", GetType().Name, "", "UpdateDevicesStatus exception. " + e.ToString());
                    }
                });
            });
            task.Start();
        }

        public void CallJsByUpdateKeyCenterQueryCondition()
        {
            // Always sends an empty object, so the page receives setDeviceInfo({});.
            UpdateKeyQueryCondition(new JObject());
        }

        private void UpdateKeyQueryCondition(JObject data)
        {
            Task task = new Task(() =>
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    try
                    {
                        this._webBrowser.ExecuteScriptAsync("setDeviceInfo(" + JsonConvert.SerializeObject(data).ToString() + ");", this._webBrowser.Address, 0);
                    }
                    catch (Exception e)
                    {
                        Log.UserErr("", GetType().Name, "", "Update KeyQuery exception. " + e.ToString());
                    }
                });
            });
            task.Start();
        }

        public void CallJsByGooglePayMobileCallBack(DevicesMainWindow devWnd, string data)
        {
            Task task = new Task(() =>
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    try
                    {
                        // data is inserted raw into statusMobile(...), so the caller must pass
                        // text that is a valid JavaScript argument.
                        this._webBrowser.ExecuteScriptAsync("statusMobile(" + data + ");", this._webBrowser.Address, 0);
                        AppCenterConstant.onPayStepToServer(devWnd, "call js { statusMobile }.");
                    }
                    catch (Exception e)
                    {
                        Log.UserErr("", GetType().Name, "", "GooglePayMobileCallBack exception. " + e.ToString());
                    }
                });
            });
            task.Start();
        }

        public void CallJsByGooglePayPageLoading()
        {
            // Start pay mobile.
            Task task0 = new Task(() =>
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    try
                    {
                        // The argument is the string literal '{}', not an object literal.
                        this._webBrowser.ExecuteScriptAsync("startMobile('{}');", this._webBrowser.Address, 0);
                    }
                    catch (Exception e)
                    {
                        Log.UserErr("", GetType().Name, "", "GooglePayPageLoading exception. " + e.ToString());
                    }
                });
            });
            task0.Start();
        }

        /// <summary>
        /// Update user online status.
        /// Value range： 0:unlogin， 1: the game time has expired, 2: VIP members.
        /// </summary>
        /// <param name="status"></param>
        public void SwichLoginStatus(int status)
        {
            // The value is stored without any range check. GetUserStatus returns the last stored
            // value, which is 0 until the first call.
            userStatus = status;
            /* update user status. 0:unlogin， 1: the game time has expired, 2: VIP members. */
            _connectPagesManager.ConnectManagerWnd.ChangeUserLoginStatus(userStatus);
        }
        
        /// <summary>
        /// Read user login status.
        /// </summary>
        public int GetUserStatus() 
        { 
            return userStatus;
        }

        public void CallJsByVipDesc()
        {
            Task task = new Task(() =>
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    try
                    {
                        // ReadLocalVipDesc returns an empty string when the file is missing,
                        // unreadable or incomplete, which makes this call setFeaturesInfo(); with
                        // no argument, the same call the catch block makes.
                        this._webBrowser.ExecuteScriptAsync("setFeaturesInfo(" + ReadLocalVipDesc() + ");", this._webBrowser.Address, 0);
                    }
                    catch (Exception e)
                    {
                        Log.UserErr("", GetType().Name, "", "CallJsByVipDesc exception. " + e.ToString());
                        this._webBrowser.ExecuteScriptAsync("setFeaturesInfo();", this._webBrowser.Address, 0);
                    }
                });
            });
            task.Start();
        }

        public void CallJsShowSuprotStatu()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                try
                {
                    this._webBrowser.ExecuteScriptAsync("open_suport_window();", this._webBrowser.Address, 0);
                }
                catch (Exception e)
                {
                    Log.UserErr("", GetType().Name, "", "CallJsShowSuprotStatu exception.    " + e.ToString());
                }
            });
        }

        /// <summary>
        /// Load vip desc with local file.
        /// </summary>
        /// <returns></returns>
        private string ReadLocalVipDesc()
        {
            try
            {
                // The path is the run directory plus "resource" and a file name formatted with the
                // current language; International selects the alternative name pattern.
                string filePath = APP_RUN_PATH() + "resource" + Path.DirectorySeparatorChar;
                if (Constants.International)
                {
                    filePath += string.Format(VIP_DESC_FILE_INTERNATIONAL, LanguageUtil.getCurrentLanguage());
                }
                else
                {
                    filePath += string.Format(VIP_DESC_FILE, LanguageUtil.getCurrentLanguage());
                }
                if (File.Exists(filePath))
                {
                    string[] fileData = File.ReadAllLines(filePath);

                    JArray VIPArray = new JArray();
                    JArray UnVIPArray = new JArray();
                    JArray PublicArray = new JArray();
                    // Starts at 1, so lines that come before any heading are counted as free-trial
                    // features.
                    int flag = 1;

                    foreach (string data in fileData)
                    {
                        string str = data.Trim();
                        if (StringHelper.IsNullOrEmpty(str))
                        {
                            continue;
                        }
                        // 免费试用功能,  1
                        // VIP功能,  2
                        // 公用功能     3
                        if (str.ToLower().Contains(CommonHelper.GetLanguageStr("tg.gamecenter.func.not.vip.title").ToLower()))
                        {
                            flag = 1;
                        }
                        else if (str.ToLower().Contains(CommonHelper.GetLanguageStr("tg.gamecenter.func.vip.title").ToLower()))
                        {
                            flag = 2;
                        }
                        else if (str.ToLower().Contains(CommonHelper.GetLanguageStr("tg.gamecenter.func.public.title").ToLower()))
                        {
                            flag = 3;
                        }
                        else if (flag == 1)
                        {
                            UnVIPArray.Add(str);
                        }
                        else if (flag == 2)
                        {
                            VIPArray.Add(str);
                        }
                        else if (flag == 3)
                        {
                            // Public lines are split on "&&", empty pieces are dropped and the
                            // rest are trimmed. For example, "Macro && yes && no" becomes Macro,
                            // yes, no, stored as one nested array inside pub.
                            string[] tmpA = str.Split(new string[] { "&&" }, StringSplitOptions.RemoveEmptyEntries);
                            for (int i = tmpA.Length - 1; i >= 0; i--)
                            {
                                tmpA[i] = tmpA[i].Trim();
                            }
                            JArray xx = new JArray();
                            xx.Add(tmpA);
                            PublicArray.Add(xx);
                        }
                    }
                    // Both the VIP and the free-trial sections must contain at least one line; the
                    // public section may be empty. Otherwise the method returns an empty string.
                    if (VIPArray.Count == 0 || UnVIPArray.Count == 0)
                    {
                        return "";
                    }
                    // The result is an array holding a single object, shaped like
                    // [{"vip":[...],"no-vip":[...],"pub":[[...],...]}].
                    JArray ckAll = new JArray();

                    JObject o = new JObject();
                    o.Add("vip", VIPArray);
                    o.Add("no-vip", UnVIPArray);
                    o.Add("pub", PublicArray);
                    ckAll.Add(o);

                    return JsonConvert.SerializeObject(ckAll);
                }
            }
            catch (Exception e)
            {
                Log.SystemErr("", GetType().Name, "", "Read Local VDesc error. " + e.ToString());
            }
            return "";
        }

        // open web tab.
        public void OpenNewTab(string url)
        {
            // JsonConvert.ToString produces a quoted, escaped JavaScript string literal, and a
            // null url becomes an empty string. Like the other tab helpers, this calls the browser
            // directly without the dispatcher.
            string jsCode = $"window.open({JsonConvert.ToString(url ?? "")}, '_blank');";
            this._webBrowser.ExecuteScriptAsync(jsCode);
        }

        // close current tab.
        public void CloseCurTab()
        {
            string jsCode = $"window.close();";
            this._webBrowser.ExecuteScriptAsync(jsCode);
        }

        // switch page indexed tab.
        public void SwitchToCurTab(int tabIndex)
        {
            // tabIndex selects an anchor element in the current document by position, and that
            // anchor's href is opened in a new window.
            string jsCode = $"window.open(document.getElementsByTagName('a')[{tabIndex}].href, '_blank');";
            this._webBrowser.ExecuteScriptAsync(jsCode);
        }

        // switch page indexed tab and close other tabs.
        public void SwitchToCurTabAndCloseOld(int tabIndex, string url)
        {
            // The three scripts are queued in order: open the indexed anchor in a new window,
            // navigate the current page to url, then close the current window.
            this.SwitchToCurTab(tabIndex);
            string jsCode = $"window.location.href = {JsonConvert.ToString(url ?? "")};";
            this._webBrowser.ExecuteScriptAsync(jsCode);
            this.CloseCurTab();
        }

        // Get all tabs.
        public int GetTabCount()
        {
            // Counts the frame identifiers of the hosted browser, so the result is the number of
            // frames in that one browser, main frame included, not a count of separate windows.
            IBrowser browser = this._webBrowser.GetBrowser();
            List<long> frameIds = browser.GetFrameIdentifiers();
            return frameIds.Count;
        }
    }
}
