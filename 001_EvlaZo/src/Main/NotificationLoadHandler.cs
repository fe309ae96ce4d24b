/*
 * Shows a notification window once its CefSharp browser finishes loading a frame, either at once
 * or after a delay in seconds on a worker task. All showing goes through the window's dispatcher,
 * because CefSharp raises load events off the WPF thread. The other load events are ignored.
 */
using CefSharp;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace EvlaZo.Main
{
    /// <summary>
    /// notification Handler
    /// </summary>
    class NotificationLoadHandler : ILoadHandler
    {
        private NotificationWnd wnd = null;
        private int delay = 0;
        private bool showNow = false;
        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="wnd"></param>
        /// <param name="delay"></param>
        /// <param name="showNow">是否立即显示true 立即显示 false 延迟显示</param>
        public NotificationLoadHandler(NotificationWnd wnd, int delay, bool showNow)
        {
            this.wnd = wnd;
            this.delay = delay;
            this.showNow = showNow;
        }
        public void OnFrameLoadEnd(IWebBrowser browserControl, FrameLoadEndEventArgs frameLoadEndArgs)
        {
            // Checked at each frame load end: a window already visible is left alone, and a null
            // window does nothing.
            if (wnd != null && !wnd.IsVisible)
            {
                if (showNow)
                {
                    ShowWnd();
                }
                else
                {
                    Task.Factory.StartNew(() =>
                    {
                        if (delay > 0)
                        {
                            // delay is in seconds; zero or a negative value shows the window
                            // without waiting.
                            Thread.Sleep(TimeSpan.FromSeconds(delay));
                        }
                        ShowWnd();
                    });
                }
            }
        }
        private void ShowWnd()
        {
            // Invoke blocks the calling thread until Show has run on the window's UI thread.
            wnd.Dispatcher.Invoke(() =>
            {
                wnd.Show();
            });
        }
        public void OnFrameLoadStart(IWebBrowser browserControl, FrameLoadStartEventArgs frameLoadStartArgs)
        {
        }

        public void OnLoadError(IWebBrowser browserControl, LoadErrorEventArgs loadErrorArgs)
        {
        }

        public void OnLoadingStateChange(IWebBrowser browserControl, LoadingStateChangedEventArgs loadingStateChangedArgs)
        {
        }
    }
}
