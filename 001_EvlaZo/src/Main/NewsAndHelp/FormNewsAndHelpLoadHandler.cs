/*
 * CefSharp load callbacks for the news browser track whether the last load failed and remember the
 * current message-detail address. The callbacks arrive on CEF threads, so any window work goes
 * through mainForm.Dispatcher.
 */
using System;
using System.Linq;
using CefSharp;
using CefSharp.WinForms;
using EvlaZo.Common;

namespace EvlaZo.Main.NewsAndHelp
{
    class FormNewsAndHelpLoadHandler : ILoadHandler
    {
        private DevicesMainWindow mainForm = null;
        private ChromiumWebBrowser browser = null;

        /// <summary>
        /// Set by OnLoadError and cleared by OnLoadingStateChange, so its value depends on the
        /// order in which CEF raises those callbacks.
        /// </summary>
        private bool isLoadError = false;
        public bool IsLoadError { get => isLoadError; set => isLoadError = value; }

        private long time = 0;

        private string curLocalAdr;

        public FormNewsAndHelpLoadHandler(DevicesMainWindow mainForm, ChromiumWebBrowser browser)
        {
            this.mainForm = mainForm;
            this.browser = browser;
        }

        public void OnFrameLoadEnd(IWebBrowser browserControl, FrameLoadEndEventArgs frameLoadEndArgs)
        {
            if (IsLoadError)
            {
            }
            else
            {
                mainForm.Dispatcher.Invoke((Action)(() =>
                {
                }));
            }
        }

        public void OnFrameLoadStart(IWebBrowser browserControl, FrameLoadStartEventArgs frameLoadStartArgs)
        {
            // Zoom is applied at the start of every frame load, before the URL is inspected.
            WebBrowserHelper.SetBrowserZoomLevel(browserControl);
            if (curLocalAdr != null && curLocalAdr.Contains("messageDetail"))
            {
            }

            string surl = frameLoadStartArgs.Url;
            Log.SystemDebug(mainForm?.DevViewModel?.DevModel?.DevSerial, GetType().Name, "", "FormNewsAndHelpLoadHandler: the resourceLocation is [" + surl + "]");

            // Only URLs under AppCenterConstant.tgSysMessage update curLocalAdr: a messageDetail
            // page stores its URL, another page there clears it, and URLs elsewhere leave it
            // unchanged.
            if (surl.Contains(AppCenterConstant.tgSysMessage))
            {
                if (surl.Contains("messageDetail"))
                {
                    curLocalAdr = surl;
                }
                else
                {
                    curLocalAdr = null;
                }
            }
        }

        public void OnLoadError(IWebBrowser browserControl, LoadErrorEventArgs loadErrorArgs)
        {
            this.IsLoadError = true;
        }

        public void OnLoadingStateChange(IWebBrowser browserControl, LoadingStateChangedEventArgs loadingStateChangedArgs)
        {
            this.IsLoadError = false;

        }
    }
}
