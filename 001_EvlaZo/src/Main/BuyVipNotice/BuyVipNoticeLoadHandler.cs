/*
 * Shows the notice window once a frame finishes loading, so the window appears only after the page
 * has content. Each frame load start reapplies the browser zoom through a shared helper. The
 * window's Show call goes through its Dispatcher because CefSharp raises these callbacks on its
 * own threads, not on the WPF UI thread.
 */
using CefSharp;

namespace EvlaZo.Main.BuyVipNotice
{
    class BuyVipNoticeLoadHandler : ILoadHandler
    {
        private BuyVipNoticeWnd wnd;

        public BuyVipNoticeLoadHandler(BuyVipNoticeWnd wnd)
        {
            this.wnd = wnd;
        }


        public void OnFrameLoadEnd(IWebBrowser browserControl, FrameLoadEndEventArgs frameLoadEndArgs)
        {
            // A null window makes the handler do nothing, and an already visible window is not
            // shown a second time.
            if(wnd != null)
            {
                if(!wnd.IsVisible)
                {
                    this.ShowWnd();
                }
            }
        }

        private void ShowWnd()
        {
            this.wnd.Dispatcher.Invoke(() =>
            {
                this.wnd.Show();
            });
        }

        public void OnFrameLoadStart(IWebBrowser browserControl, FrameLoadStartEventArgs frameLoadStartArgs)
        {
            EvlaZo.Common.WebBrowserHelper.SetBrowserZoomLevel(browserControl);
        }

        public void OnLoadError(IWebBrowser browserControl, LoadErrorEventArgs loadErrorArgs)
        {
        }

        public void OnLoadingStateChange(IWebBrowser browserControl, LoadingStateChangedEventArgs loadingStateChangedArgs)
        {
        }
    }
}
