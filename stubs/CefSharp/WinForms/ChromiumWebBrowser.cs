// Stand-in for CefSharp.WinForms.ChromiumWebBrowser: a plain Windows Forms control that renders
// nothing. Loading a page records its address and raises the load events in the order the real
// control does; no page is fetched, so the frame ends with no HTTP status (0).
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace CefSharp.WinForms
{
    public class ChromiumWebBrowser : Control, IWebBrowser
    {
        private readonly StandInBrowser browser;
        private readonly Dictionary<string, object> jsObjects = new Dictionary<string, object>();

        public ChromiumWebBrowser(string address)
        {
            browser = new StandInBrowser(this);
            Address = address;
        }

        public string Address { get; private set; }
        public bool IsBrowserInitialized { get; private set; }
        /// <summary>Set while the control hands focus to the browser.</summary>
        public bool IsActivating { get; set; }
        public ILoadHandler LoadHandler { get; set; }
        public IContextMenuHandler MenuHandler { get; set; }
        public IKeyboardHandler KeyboardHandler { get; set; }
        public IDownloadHandler DownloadHandler { get; set; }

        public event EventHandler<FrameLoadStartEventArgs> FrameLoadStart;
        public event EventHandler<FrameLoadEndEventArgs> FrameLoadEnd;
        public event EventHandler<LoadErrorEventArgs> LoadError;
        public event EventHandler<LoadingStateChangedEventArgs> LoadingStateChanged;
        public event EventHandler<AddressChangedEventArgs> AddressChanged;
        public event EventHandler IsBrowserInitializedChanged;

        /// <summary>Objects exposed to page scripts by name.</summary>
        public IReadOnlyDictionary<string, object> JsObjects => jsObjects;

        public void RegisterJsObject(string name, object objectToBind, bool camelCaseJavascriptNames)
        {
            if (jsObjects.ContainsKey(name))
            {
                throw new ArgumentException("An object is already registered under the name " + name, nameof(name));
            }
            jsObjects[name] = objectToBind;
        }

        public IBrowser GetBrowser()
        {
            return IsBrowserInitialized ? browser : null;
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            if (!IsBrowserInitialized)
            {
                // Initialisation completes at once when the handle is created, whereas in CefSharp
                // it finishes later and IsBrowserInitializedChanged is raised on another thread.
                IsBrowserInitialized = true;
                IsBrowserInitializedChanged?.Invoke(this, EventArgs.Empty);
                if (!string.IsNullOrEmpty(Address))
                {
                    Load(Address);
                }
            }
        }

        /// <summary>
        /// Every event here is raised synchronously on the caller's thread before Load returns,
        /// whereas CefSharp returns at once and raises the load events later on its own threads.
        /// </summary>
        public void Load(string url)
        {
            Address = url;
            browser.Navigate(url);
            AddressChanged?.Invoke(this, new AddressChangedEventArgs(browser, url));
            RaiseLoadingState(true);
            var start = new FrameLoadStartEventArgs(browser, browser.MainFrame, url);
            LoadHandler?.OnFrameLoadStart(this, start);
            FrameLoadStart?.Invoke(this, start);
            var end = new FrameLoadEndEventArgs(browser, browser.MainFrame, url, 0);
            LoadHandler?.OnFrameLoadEnd(this, end);
            FrameLoadEnd?.Invoke(this, end);
            RaiseLoadingState(false);
        }

        internal void OnStopped(string url)
        {
            var error = new LoadErrorEventArgs(browser, browser.MainFrame, CefErrorCode.Aborted, "Stopped", url);
            LoadHandler?.OnLoadError(this, error);
            LoadError?.Invoke(this, error);
        }

        private void RaiseLoadingState(bool isLoading)
        {
            browser.IsLoading = isLoading;
            var args = new LoadingStateChangedEventArgs(browser, browser.CanGoBack, browser.CanGoForward, isLoading);
            LoadHandler?.OnLoadingStateChange(this, args);
            LoadingStateChanged?.Invoke(this, args);
        }

        protected override void Dispose(bool disposing)
        {
            IsBrowserInitialized = false;
            base.Dispose(disposing);
        }
    }
}
