// Stand-in for CefSharp's browser, frame and handler interfaces: only the members the program
// calls or implements.
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CefSharp
{
    public interface IWebBrowser
    {
        string Address { get; }
        bool IsBrowserInitialized { get; }
        ILoadHandler LoadHandler { get; set; }
        IContextMenuHandler MenuHandler { get; set; }
        IKeyboardHandler KeyboardHandler { get; set; }
        IDownloadHandler DownloadHandler { get; set; }
        void Load(string url);
        IBrowser GetBrowser();
    }

    public interface IBrowser
    {
        bool CanGoBack { get; }
        bool CanGoForward { get; }
        bool IsLoading { get; }
        bool IsPopup { get; }
        bool HasDocument { get; }
        void Reload(bool ignoreCache = false);
        void StopLoad();
        void CloseBrowser(bool forceClose);
        IBrowserHost GetHost();
        IFrame MainFrame { get; }
        List<long> GetFrameIdentifiers();
    }

    public interface IBrowserHost
    {
        IRequestContext RequestContext { get; }
        double ZoomLevel { get; set; }
        void ShowDevTools();
        void CloseDevTools();
        /// <summary>Tells the browser its window is moving or resizing (so open popups can follow).</summary>
        void NotifyMoveOrResizeStarted();
    }

    public interface IRequestContext
    {
        bool SetPreference(string name, object value, out string error);
    }

    public interface IFrame
    {
        string Url { get; }
        void ViewSource();
        void ExecuteJavaScriptAsync(string code, string scriptUrl = "about:blank", int startLine = 1);
    }

    public interface ILoadHandler
    {
        void OnFrameLoadEnd(IWebBrowser browserControl, FrameLoadEndEventArgs frameLoadEndArgs);
        void OnFrameLoadStart(IWebBrowser browserControl, FrameLoadStartEventArgs frameLoadStartArgs);
        void OnLoadError(IWebBrowser browserControl, LoadErrorEventArgs loadErrorArgs);
        void OnLoadingStateChange(IWebBrowser browserControl, LoadingStateChangedEventArgs loadingStateChangedArgs);
    }

    public interface IKeyboardHandler
    {
        bool OnKeyEvent(IWebBrowser browserControl, IBrowser browser, KeyType type, int windowsKeyCode, int nativeKeyCode, CefEventFlags modifiers, bool isSystemKey);
        bool OnPreKeyEvent(IWebBrowser browserControl, IBrowser browser, KeyType type, int windowsKeyCode, int nativeKeyCode, CefEventFlags modifiers, bool isSystemKey, ref bool isKeyboardShortcut);
    }

    public interface IContextMenuHandler
    {
        void OnBeforeContextMenu(IWebBrowser browserControl, IBrowser browser, IFrame frame, IContextMenuParams parameters, IMenuModel model);
        bool OnContextMenuCommand(IWebBrowser browserControl, IBrowser browser, IFrame frame, IContextMenuParams parameters, CefMenuCommand commandId, CefEventFlags eventFlags);
        void OnContextMenuDismissed(IWebBrowser browserControl, IBrowser browser, IFrame frame);
        bool RunContextMenu(IWebBrowser browserControl, IBrowser browser, IFrame frame, IContextMenuParams parameters, IMenuModel model, IRunContextMenuCallback callback);
    }

    /// <summary>Download handling; no page is fetched here, so nothing is ever downloaded.</summary>
    public interface IDownloadHandler
    {
    }

    public interface IContextMenuParams
    {
    }

    public interface IRunContextMenuCallback
    {
    }

    public interface IMenuModel
    {
        bool Clear();
        bool AddItem(CefMenuCommand commandId, string label);
    }

    public static class WebBrowserExtensions
    {
        /// <summary>Runs a script in the page's main frame; with no renderer, there is no page to run it in.</summary>
        public static void ExecuteScriptAsync(this IWebBrowser browser, string script)
        {
            // An uninitialised or null browser makes this stub skip the script silently, unlike
            // CefSharp, which throws when asked to run a script before the browser is ready.
            if (browser != null && browser.IsBrowserInitialized)
            {
                browser.GetBrowser()?.MainFrame?.ExecuteJavaScriptAsync(script);
            }
        }

        /// <summary>Calls a page function by name; each argument is written as a JavaScript literal.</summary>
        public static void ExecuteScriptAsync(this IWebBrowser browser, string methodName, params object[] args)
        {
            string[] literals = new string[args?.Length ?? 0];
            for (int i = 0; i < literals.Length; i++)
            {
                literals[i] = args[i] == null ? "null"
                    : args[i] is string text ? "'" + text.Replace("\\", "\\\\").Replace("'", "\\'").Replace("\n", "\\n").Replace("\r", "\\r") + "'"
                    : args[i] is bool flag ? (flag ? "true" : "false")
                    : System.Convert.ToString(args[i], System.Globalization.CultureInfo.InvariantCulture);
            }
            browser.ExecuteScriptAsync(methodName + "(" + string.Join(", ", literals) + ");");
        }

        public static void Reload(this IWebBrowser browser, bool ignoreCache = false)
        {
            browser?.GetBrowser()?.Reload(ignoreCache);
        }

        public static void SetZoomLevel(this IWebBrowser browser, double zoomLevel)
        {
            var host = browser?.GetBrowser()?.GetHost();
            if (host != null)
            {
                host.ZoomLevel = zoomLevel;
            }
        }

        public static void CloseDevTools(this IWebBrowser browser)
        {
            browser?.GetBrowser()?.GetHost()?.CloseDevTools();
        }

        public static void ShowDevTools(this IBrowser browser)
        {
            browser?.GetHost()?.ShowDevTools();
        }

        public static Task<double> GetZoomLevelAsync(this IBrowser browser)
        {
            return Task.FromResult(browser?.GetHost()?.ZoomLevel ?? 0.0);
        }
    }
}
