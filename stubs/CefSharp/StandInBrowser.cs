// Stand-in for the browser object behind a CefSharp control (IBrowser, its host, its main frame
// and request context): it keeps the navigation history, zoom level and preferences; no page is
// rendered, so scripts have nowhere to run.
using System.Collections.Generic;

namespace CefSharp
{
    public class StandInBrowser : IBrowser, IBrowserHost, IFrame, IRequestContext
    {
        private readonly IWebBrowser owner;
        private readonly List<string> history = new List<string>();
        private readonly Dictionary<string, object> preferences = new Dictionary<string, object>();
        private int current = -1;

        public StandInBrowser(IWebBrowser owner)
        {
            this.owner = owner;
        }

        public bool CanGoBack => current > 0;
        public bool CanGoForward => current >= 0 && current < history.Count - 1;
        public bool IsLoading { get; internal set; }
        public bool IsPopup => false;
        public bool HasDocument => current >= 0;
        public bool IsClosed { get; private set; }
        public bool DevToolsShown { get; private set; }
        public double ZoomLevel { get; set; }
        public IFrame MainFrame => this;
        public IRequestContext RequestContext => this;
        public string Url => current >= 0 ? history[current] : string.Empty;

        internal void Navigate(string url)
        {
            if (current < history.Count - 1)
            {
                history.RemoveRange(current + 1, history.Count - current - 1);
            }
            history.Add(url);
            current = history.Count - 1;
        }

        public void Reload(bool ignoreCache = false)
        {
            if (HasDocument)
            {
                owner.Load(Url);
            }
        }

        public void StopLoad()
        {
            if (IsLoading && owner is WinForms.ChromiumWebBrowser control)
            {
                control.OnStopped(Url);
            }
        }

        public void CloseBrowser(bool forceClose)
        {
            IsClosed = true;
        }

        public IBrowserHost GetHost() => this;

        public List<long> GetFrameIdentifiers() => HasDocument ? new List<long> { 1 } : new List<long>();

        public void ShowDevTools() => DevToolsShown = true;

        public void CloseDevTools() => DevToolsShown = false;

        public void NotifyMoveOrResizeStarted()
        {
        }

        /// <summary>
        /// Viewing the source does nothing in this stub, whereas CefSharp opens the page source in
        /// a new window.
        /// </summary>
        public void ViewSource()
        {
        }

        public void ExecuteJavaScriptAsync(string code, string scriptUrl = "about:blank", int startLine = 1)
        {
        }

        /// <summary>
        /// Any name and value is accepted and stored, and true is returned every time, unlike
        /// CefSharp, which returns false with an error for a preference it cannot set.
        /// </summary>
        public bool SetPreference(string name, object value, out string error)
        {
            error = string.Empty;
            preferences[name] = value;
            return true;
        }
    }
}
