/*
 * Reacts to CefSharp load events for the advert browser that belongs to the main window. At every
 * frame-load start it applies the zoom level from WebBrowserHelper. It also calls into the main
 * window's dispatcher at frame end and, while IsLoad is false, at frame start. Callers set the
 * IsLoad flag; errors and loading-state changes are ignored.
 */
using CefSharp;
using EvlaZo.Common;
using System.Windows;
using EvlaZo.Main;
using EvlaZo.Helper;
using EvlaZo.BaseWindow;

namespace EvlaZo.Main
{
    /// <summary>
    /// tc advert Handler
    /// </summary>
    class TCAdvertLoadHandler : ILoadHandler
    {
        private DevicesMainWindow mainWindow;
        /// <summary>
        /// Starts false until a caller sets IsLoad.
        /// </summary>
        private bool isLoad = false;
        public TCAdvertLoadHandler(DevicesMainWindow mainWindow)
        {
            this.mainWindow = mainWindow;
        }

        public bool IsLoad
        {
            get
            {
                return isLoad;
            }
            set
            {
                isLoad = value;
            }
        }

        public void OnFrameLoadEnd(IWebBrowser browserControl, FrameLoadEndEventArgs frameLoadEndArgs)
        {
            mainWindow.Dispatcher.Invoke(() =>
            {
            });
        }

        public void OnFrameLoadStart(IWebBrowser browserControl, FrameLoadStartEventArgs frameLoadStartArgs)
        {
            if (!IsLoad)
            {
                mainWindow.Dispatcher.Invoke(() =>
                {
                });
            }
            // Runs on every frame start regardless of IsLoad, so each newly loading frame gets the
            // zoom level.
            WebBrowserHelper.SetBrowserZoomLevel(browserControl);
        }

        public void OnLoadError(IWebBrowser browserControl, LoadErrorEventArgs loadErrorArgs)
        {
        }

        public void OnLoadingStateChange(IWebBrowser browserControl, LoadingStateChangedEventArgs loadingStateChangedArgs)
        {
        }
    }
}
