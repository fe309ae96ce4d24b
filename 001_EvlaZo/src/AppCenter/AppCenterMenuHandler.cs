using CefSharp;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Windows;
using EvlaZo.Common;
using EvlaZo.Helper;

namespace EvlaZo.AppCenter
{
    /// <summary>
    /// Context menu handler for game center browser.
    /// </summary>
    class AppCenterMenuHandler : IContextMenuHandler
    {
        /// <summary>
        /// These ids are matched in OnContextMenuCommand. Any other id a menu item might carry
        /// falls through there and returns false for default handling.
        /// </summary>
        private const CefMenuCommand ReloadCommand = (CefMenuCommand)3;
        private const CefMenuCommand ViewSourceCommand = (CefMenuCommand)4;
        private const CefMenuCommand DevToolsCommand = (CefMenuCommand)5;
        private const CefMenuCommand PropertiesCommand = (CefMenuCommand)6;

        /// <summary>
        /// When true, Reload asks the browser to reload directly. When false, it goes through
        /// AppCenterWebBrowser.LoadPage(false), which repeats the network check and the page
        /// switching.
        /// </summary>
        private bool useDefReload = false;
        /// <summary>
        /// Initializes a new instance of the <see cref="AppCenterMenuHandler"/> class.
        /// </summary>
        public AppCenterMenuHandler(bool flag)
        {
            this.useDefReload = flag;
        }
        /// <summary>
        /// Called before a context menu is displayed.
        /// </summary>
        /// <param name="browserControl">The browser control being used.</param>
        /// <param name="browser">The CEF browser.</param>
        /// <param name="frame">The frame.</param>
        /// <param name="parameters">The parameters.</param>
        /// <param name="model">The context menu model.</param>
        public void OnBeforeContextMenu(IWebBrowser browserControl, IBrowser browser, IFrame frame, IContextMenuParams parameters, IMenuModel model)
        {
            // Clearing first drops the default entries, so the menu holds only the items added
            // below.
            model.Clear();
            model.AddItem(ReloadCommand, CommonHelper.GetLanguageStr("tg.game.web.right.click.menu.reload"));

            // View source, DevTools and Properties appear only when the server is not the official
            // one or developer mode is on. Reload is always present.
            if (!AppCenterConstant.isOfficialServer || Constants.DeveloperModeFlag)
            {
                model.AddItem(ViewSourceCommand, CommonHelper.GetLanguageStr("tg.game.web.right.click.menu.viewsource"));
                model.AddItem(DevToolsCommand, "DevTools");
                model.AddItem(PropertiesCommand, "Properties");
            }
        }

        /// <summary>
        /// Called when a context menu command is selected.
        /// </summary>
        /// <param name="browserControl">The browser control being used.</param>
        /// <param name="browser">The CEF browser.</param>
        /// <param name="frame">The frame.</param>
        /// <param name="parameters">The parameters.</param>
        /// <param name="commandId">The command id.</param>
        /// <param name="eventFlags">The event flags.</param>
        /// <returns>Return true if the command was handled or false for the default handling.</returns>
        public bool OnContextMenuCommand(IWebBrowser browserControl, IBrowser browser, IFrame frame, IContextMenuParams parameters, CefMenuCommand commandId, CefEventFlags eventFlags)
        {
            switch (commandId)
            {
                case ReloadCommand:
                    {
                        if (this.useDefReload)
                        {
                            browser.Reload();
                        }
                        else
                        {
                            AppCenterWebBrowser.Instance.LoadPage(false);
                        }
                        // Returning true tells CEF the command was handled, so it runs no default
                        // action as well.
                        return true;
                    }
                case ViewSourceCommand:
                    {
                        frame.ViewSource();
                        return true;
                    }
                case DevToolsCommand:
                    {
                        browser.ShowDevTools();
                        return true;
                    }
                case PropertiesCommand:
                    {
                        showProperties(browser, frame);
                        return true;
                    }
            }
            // Commands not listed above return false and get CEF's default handling.
            return false;
        }
        /// <summary>
        /// Builds a small status page from the browser and frame state and opens it in a new
        /// 800x600 window from the page's own script.
        /// </summary>
        private static void showProperties(IBrowser browser, IFrame frame)
        {
            var htmlContent = "<html><head><title>Browser status</title></head>";
            htmlContent += "<body><h1>Browser status</h1><table border=\"0\">";
            htmlContent += "<tr><td>CanGoBack</td><td>" + browser.CanGoBack + "</td></tr>";
            htmlContent += "<tr><td>CanGoForward</td><td>" + browser.CanGoForward + "</td></tr>";
            htmlContent += "<tr><td>IsLoading</td><td>" + browser.IsLoading + "</td></tr>";
            htmlContent += "<tr><td>isPopup</td><td>" + browser.IsPopup + "</td></tr>";
            htmlContent += "<tr><td>hasDocument</td><td>" + browser.HasDocument + "</td></tr>";
            htmlContent += "<tr><td>Url</td><td>" + frame.Url + "</td></tr>";
            htmlContent += "<tr><td>Zoom-Level</td><td>" + browser.GetZoomLevelAsync()?.ToString() + "</td></tr>";
            htmlContent += "</table></body></html>";
            // JsonConvert.ToString turns the HTML into a quoted, escaped JavaScript string
            // literal. Quotes or line breaks in the values cannot end the document.write argument
            // early.
            var jsString = "var x=window.open('','','width=800,height=600'); x.document.open(); x.document.write(" + JsonConvert.ToString(htmlContent) + "); x.document.close();";
            frame.ExecuteJavaScriptAsync(jsString, "", 0);
        }

        /// <summary>
        /// Called when the context menu is dismissed irregardless of whether the menu was empty or not.
        /// If a custom context menu has been used handle this callback if command states need to be maintained.
        /// </summary>
        /// <param name="browserControl">The browser control being used.</param>
        /// <param name="browser">The CEF browser.</param>
        /// <param name="frame">The frame.</param>
        public void OnContextMenuDismissed(IWebBrowser browserControl, IBrowser browser, IFrame frame)
        {

        }

        /// <summary>
        /// Called to allow custom display of the context menu.
        /// </summary>
        /// <param name="browserControl">The browser control being used.</param>
        /// <param name="browser">The CEF browser.</param>
        /// <param name="frame">The frame.</param>
        /// <param name="parameters">The parameters.</param>
        /// <param name="model">The context menu model.</param>
        /// <param name="callback">The context menu callback, if the event was not fully handled this object needs to be disposed manually.</param>
        /// <returns>To cancel showing of the context menu return true. Default handling will occur if false is returned.</returns>
        public bool RunContextMenu(IWebBrowser browserControl, IBrowser browser, IFrame frame, IContextMenuParams parameters, IMenuModel model, IRunContextMenuCallback callback)
        {
            // Returning false lets CEF display the menu built in OnBeforeContextMenu.
            return false;
        }
    }
}
