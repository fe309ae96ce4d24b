/*
 * Decides what a CefSharp browser view shows: a failed load is reloaded until the retries run out,
 * then the page is flagged as failed, payment page errors are reported to the server, and the
 * error page is shown, while a finished frame load switches to the web page. View changes run on
 * the owning main form's dispatcher.
 */
using CefSharp;
using System;
using EvlaZo.Common;

namespace EvlaZo.AppCenter
{
    /// <summary>
    /// 打开网页Load处理器
    /// </summary>
    class OpenBrowserWebLoadHandler : ILoadHandler
    {
        private OpenBrowserWeb browserWeb;
        private bool isLoadError = false;
        /// <summary>
        /// Retries left. It is only decremented here, so with 3 the handler reloads after the first
        /// three errors of its lifetime and gives up on the fourth.
        /// </summary>
        private int count = 3;

        public bool IsLoadError { get => isLoadError; set => isLoadError = value; }

        public OpenBrowserWebLoadHandler(OpenBrowserWeb browserWeb)
        {
            this.browserWeb = browserWeb;
        }

        public void OnFrameLoadEnd(IWebBrowser browserControl, FrameLoadEndEventArgs frameLoadEndArgs)
        {
            // Stops a failed page from switching the view away from the error page.
            if (IsLoadError)
            {
                return;
            }

            browserWeb.mainForm.Dispatcher.Invoke(new Action(() =>
            {
                if (!browserWeb.IsOnWebTab())
                {
                    browserWeb.ShowWebPage();
                }
            }));
        }


        public void OnFrameLoadStart(IWebBrowser browserControl, FrameLoadStartEventArgs frameLoadStartArgs)
        {
        }

        public void OnLoadingStateChange(IWebBrowser browserControl, LoadingStateChangedEventArgs loadingStateChangedArgs)
        {
            // Runs on each loading state change, so the next load can show the web page again.
            this.IsLoadError = false; // 重置出错标识
        }

        public void OnLoadError(IWebBrowser browserControl, LoadErrorEventArgs loadErrorArgs)
        {
            try
            {
                // Logs the count before decrementing, so the retry values read 3, 2, 1, then 0 on
                // the attempt that fails.
                Log.SystemWarning("", this.GetType().Name, "", "Open page error. page: {" + loadErrorArgs.FailedUrl + "}, retry: " + count + ", ErrorCode: " + loadErrorArgs.ErrorCode);
                if (count > 0)
                {
                    count--;
                    browserControl.Reload();
                    return;
                }
                else
                {
                    this.IsLoadError = true; // 设置出错标识
                    Log.SystemErr("", this.GetType().Name, "", "Page load failed.");

                    if (browserWeb.IsPayPage && !this.browserWeb.OrderId.IsNullOrEmpty())
                    {
                        // The message reads "{ code - text }", or "{ code }" when there is no
                        // error text.
                        String errMsg = "Web page failed to load. { " + loadErrorArgs.ErrorCode;
                        if (!loadErrorArgs.ErrorText.IsNullOrEmpty())
                        {
                            errMsg = errMsg + " - " + loadErrorArgs.ErrorText;
                        }
                        errMsg += " }";

                        // 上传接口支付出错信息至Server端
                        AppCenterConstant.uploadPaymentErrorToServer(this.browserWeb.OrderId, AppCenterConstant.PAYPAL_CLIENT_OPERATION_STEP_2, (int)loadErrorArgs.ErrorCode, errMsg);
                    }
                    browserWeb.mainForm.Dispatcher.Invoke(new Action(() =>
                    {
                        browserWeb.ShowErrorPage();
                    }));
                }
            }
            catch (Exception e)
            {
                Log.SystemErr("", this.GetType().Name, "", "OnLoadError URL. " + e.ToString());
            }
        }
    }
}
