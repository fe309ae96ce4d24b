/*
 * Implements CefSharp's load callbacks so that a window shows either its web page or an error
 * page. OnLoadError sets the error flag and shows the error page. OnFrameLoadEnd switches to the
 * web tab only while that flag is clear. OnLoadingStateChange clears the flag again.
 * OnFrameLoadStart applies the zoom level before each frame loads. Window calls are marshalled
 * through the window's dispatcher, because CEF raises these callbacks off the WPF thread.
 */
using CefSharp;
using System;
using System.Windows;

namespace EvlaZo.Main.OnlineService
{
    class OnlineServiceLoadHandler : ILoadHandler
    {
        private OnlineServiceWnd onlineServiceWnd;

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

        public OnlineServiceLoadHandler(OnlineServiceWnd wnd)
        {
            this.onlineServiceWnd = wnd;
        }

        public void OnFrameLoadEnd(IWebBrowser browserControl, FrameLoadEndEventArgs frameLoadEndArgs)
        {
            // Once an error has been reported, later frame-load-end events do nothing, so the
            // error page stays up. This lasts until the next loading state change clears the flag.
            if (IsLoadError)
            {
                return;
            }

            onlineServiceWnd.Dispatcher.Invoke(new Action(() => {
                if (!onlineServiceWnd.IsOnWebTab())
                {
                    // 调整完成，切换到网页tab
                    onlineServiceWnd.ShowWebPage();
                }
            }));
        }

        public void OnFrameLoadStart(IWebBrowser browserControl, FrameLoadStartEventArgs frameLoadStartArgs)
        {
            EvlaZo.Common.WebBrowserHelper.SetBrowserZoomLevel(browserControl);
        }

        public void OnLoadError(IWebBrowser browserControl, LoadErrorEventArgs loadErrorArgs)
        {
            this.IsLoadError = true;
            onlineServiceWnd.Dispatcher.Invoke(new Action(() =>
            {
                onlineServiceWnd.ShowErrorPage();
            }));
        }

        public void OnLoadingStateChange(IWebBrowser browserControl, LoadingStateChangedEventArgs loadingStateChangedArgs)
        {
            // Any loading state change resets the flag, so a reload can switch back to the web
            // tab.
            this.IsLoadError = false;
        }
    }
}
