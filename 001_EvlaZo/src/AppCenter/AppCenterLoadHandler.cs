/*
 * Load handler for the app center Chromium browser. On a finished load with HTTP status 400, 401,
 * 403, 404 or 500 to 505, up to three reloads are tried one second apart, and after that the web
 * refresh page is shown. A successful load resets the count, marks the browser initialized and
 * pushes pending login state, share-center query data and VIP text to the page. Frame starts on
 * outside-network hosts turn hash markers in the URL into JavaScript calls, and network failures
 * set IsLoadError, which silences both load callbacks until a loading state change clears it.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using CefSharp;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EvlaZo.AppCenter;
using EvlaZo.Common;
using EvlaZo.Helper;
using EvlaZo.Pages.ConncetPages;
using EvlaZo.Properties;
using EvlaZo.View.PopupView;
using EvlaZo.Windows;

namespace EvlaZo.AppCenter
{
    class AppCenterLoadHandler : ILoadHandler
    {
        private ConnectPagesManager _connectPagesManager;

        public bool IsLoadError
        {
            get
            {
                return isLoadError;
            }
            set
            {
                isLoadError = value;
            }
        }

        private bool isLoadError = false;

        /// <summary>
        /// The last installApk URL and the time it was handled, used to drop repeats of the same
        /// URL within 5 seconds.
        /// </summary>
        private string preResourceLocation = "";
        private long preTime = 0;
        /// <summary>
        /// Set through setCheckUserState and setUserStatus. The next successful load applies
        /// userStatus once and clears the flag.
        /// </summary>
        private bool isCheckUserState = false;
        private int userStatus = 0;
        /// <summary>
        /// Counts consecutive error loads. It reaches at most 3 before the refresh page is shown,
        /// and any non-error status resets it.
        /// </summary>
        private int refreshCount = 0;


        public AppCenterLoadHandler(ConnectPagesManager connectPagesManager)
        {
            this._connectPagesManager = connectPagesManager;


        }

        public void OnFrameLoadEnd(IWebBrowser browserControl, FrameLoadEndEventArgs frameLoadEndArgs)
        {
            if (IsLoadError)
            {
                return;
            }

            int httpStatusCode = frameLoadEndArgs.HttpStatusCode;
            // Example: three 404s in a row reload three times with counts 0, 1 and 2. A fourth 404
            // shows the refresh page and leaves the count at 3 until a load succeeds.
            if (httpStatusCode == 400 || httpStatusCode == 401 || httpStatusCode == 403 || httpStatusCode == 404 || (httpStatusCode >= 500 && httpStatusCode <= 505))//自动刷新
            {
                if (refreshCount < 3)
                {

                    Log.SystemInfo(null, GetType().Name, null, frameLoadEndArgs.HttpStatusCode.ToString() + " error found, refresh the page.{" + refreshCount + "}");
                    refreshCount += 1;
                    // The reload runs on a task after a one-second pause, so this callback returns
                    // first.
                    Task handleErrorTask = new Task(() =>
                    {
                        Thread.Sleep(1000);
                        AppCenter.AppCenterWebBrowser.Instance.LoadPage(false);
                    });
                    handleErrorTask.Start();
                    return;
                }
                else
                {
                    Log.SystemErr(null, GetType().Name, null, "###OnFrameLoadEnd Load web error. code=" + frameLoadEndArgs.HttpStatusCode);
                    _connectPagesManager.ChangePage(EvlaZo.Pages.ConncetPages.PageTypes.WebRefresh);
                    return;
                }
            }
            else
            {
                refreshCount = 0;
            }

            AppCenterWebBrowser.Instance.IsInitOk = true;

            // Runs on a thread pool task. The flag is cleared before the switch so the state is
            // applied only once.
            Task checkUserStateTask = new Task((() =>
            {
                if (isCheckUserState)
                {
                    setCheckUserState(false);
                    AppCenter.AppCenterWebBrowser.Instance.SwichLoginStatus(userStatus);
                }

            }));
            checkUserStateTask.Start();

            if (!AppCenterWebBrowser.Instance.InitShareCenterDeviceData)
            {
                // Only the first load of an address containing /ScriptShares sends the query
                // condition; after that, InitShareCenterDeviceData stays true.
                if (browserControl.Address.Contains("/ScriptShares"))//首次加载脚本分享中心
                {
                    AppCenterWebBrowser.Instance.InitShareCenterDeviceData = true;
                    AppCenterWebBrowser.Instance.CallJsByUpdateKeyCenterQueryCondition();
                }
            }

            AppCenterWebBrowser.Instance.CallJsByVipDesc();
        }

        public void OnFrameLoadStart(IWebBrowser browserControl, FrameLoadStartEventArgs frameLoadStartArgs)
        {
            // Zoom is applied before the IsLoadError check, so it still runs while errors suppress
            // the rest.
            WebBrowserHelper.SetBrowserZoomLevel(browserControl);

            if (IsLoadError)
            {
                return;
            }

            // A hidden browser is made visible on the UI thread before the URL is examined.
            if (AppCenterWebBrowser.Instance.GetWebBrowser().Visible == false)
            {
                Log.UserWarning(null, GetType().Name, null, "TGWebBrowserAdapter - locationChanged. On the _deviceGameCenterPage but webBrowser is hidden.");

                Application.Current.Dispatcher.Invoke((Action)delegate
                {
                    AppCenterWebBrowser.Instance.GetWebBrowser().Visible = true;
                });
            }


            String resourceLocation = frameLoadStartArgs.Url;
            String serverIp = AppCenterConstant.getServerIp(resourceLocation);
            // URLs whose host TGWebUserHandler does not count as outside network get no further
            // handling.
            if (!TGWebUserHandler.Instance.isOutterNet(serverIp))
            {
                return;
            }

            // Each marker passes the whole URL to a page function named like a callBack tag.
            // installApk calls returnDownloadInfo, and only this marker drops a repeat of the same
            // URL within 5,000 ms; scriptShareDownload calls returnKeysInfo and new_brower_window
            // calls returnOrderInfo.
            if (resourceLocation.Contains("#installApk"))
            {
                long currentTime = Constants.getCurrentTimeMillis();
                if (preResourceLocation.Equals(resourceLocation) && (currentTime - preTime) < 5000)
                {
                    Log.UserInfo(null, GetType().Name, null, "The same URL location is triggered duplicatedly! Ignore it this time!");
                }
                else
                {
                    preResourceLocation = resourceLocation;
                    preTime = currentTime;
                    AppCenterWebBrowser.Instance.GetWebBrowser().ExecuteScriptAsync("returnDownloadInfo", resourceLocation, 0);
                }

            }
            else if (resourceLocation.Contains("#scriptShareDownload"))
            {
                AppCenterWebBrowser.Instance.GetWebBrowser().ExecuteScriptAsync("returnKeysInfo", resourceLocation, 0);
            }
            else if (resourceLocation.Contains("#new_brower_window"))
            {
                AppCenterWebBrowser.Instance.GetWebBrowser().ExecuteScriptAsync("returnOrderInfo", resourceLocation, 0);
            }
        }

        public void OnLoadError(IWebBrowser browserControl, LoadErrorEventArgs loadErrorArgs)
        {

            // Aborted loads are ignored. Any other error shows the refresh page, and the listed
            // network errors also set IsLoadError and report the network as unreachable.
            if (loadErrorArgs.ErrorCode != CefErrorCode.Aborted)
            {
                _connectPagesManager.ChangePage(EvlaZo.Pages.ConncetPages.PageTypes.WebRefresh);
                Log.SystemErr(null, GetType().Name, null, "###OnLoadError Load web error. code=" + loadErrorArgs.ErrorCode);

                switch (loadErrorArgs.ErrorCode)
                {
                    case CefErrorCode.AddressUnreachable:
                    case CefErrorCode.AddressInvalid:
                    case CefErrorCode.InternetDisconnected:
                    case CefErrorCode.NameNotResolved:
                    case CefErrorCode.ConnectionFailed:
                    case CefErrorCode.ConnectionAborted:
                    case CefErrorCode.ConnectionRefused:
                        IsLoadError = true;

                        AppCenterWebBrowser.Instance.IsWebConnected();
                        TGWebUserHandler.Instance.doNetUnconnectable();
                        break;
                }
            }
        }

        public void OnLoadingStateChange(IWebBrowser browserControl, LoadingStateChangedEventArgs loadingStateChangedArgs)
        {
            // Any loading state change clears the error flag, so later loads are processed again.
            IsLoadError = false;
        }

        public void setCheckUserState(bool isCheckUserState)
        {
            this.isCheckUserState = isCheckUserState;
        }

        public void setUserStatus(int userStatus)
        {
            this.userStatus = userStatus;
        }
    }
}
