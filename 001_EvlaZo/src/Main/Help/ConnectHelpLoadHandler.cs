/*
 * Applies the program's zoom level to the browser each time a frame starts loading, so the help
 * pages open zoomed; nothing else about the load is handled.
 */
using CefSharp;

namespace EvlaZo.Main.Help
{
    /// <summary>
    /// The connect-help pages open at the program's zoom level.
    /// </summary>
    class ConnectHelpLoadHandler : ILoadHandler
    {
        public void OnFrameLoadStart(IWebBrowser browserControl, FrameLoadStartEventArgs frameLoadStartArgs)
        {
            EvlaZo.Common.WebBrowserHelper.SetBrowserZoomLevel(browserControl);
        }

        /// <summary>
        /// The other three callbacks stay empty, since ILoadHandler requires all four to be
        /// implemented.
        /// </summary>
        public void OnFrameLoadEnd(IWebBrowser browserControl, FrameLoadEndEventArgs frameLoadEndArgs)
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
