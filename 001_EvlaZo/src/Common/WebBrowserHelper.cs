/*
 * Sets up and tears down the CefSharp (Chromium) runtime and wraps WinForms ChromiumWebBrowser
 * controls. LoadBaseParams initializes CEF globally with a cache path, with the GPU disabled and
 * with an optional one-time cache wipe driven by saved settings, and GetWebBrowser creates
 * controls in that runtime. Load, refresh and hide calls run through the WPF dispatcher and do
 * nothing until the browser is initialized. DisposedBrowser releases one control, while
 * CloseCefSharp ends the whole runtime after killing this app's browser subprocesses. SetProxy
 * changes the proxy through the browser's request context.
 */
using CefSharp;
using CefSharp.WinForms;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using EvlaZo.Helper;

namespace EvlaZo.Common
{
    internal class WebBrowserHelper
    {
        public const string DEF_JSREQUEST_OBJ = "CefSharpRequest";

        public const string REQUEST_SEPARATOR = "#";

        /// <summary>
        /// 加载 CefSharp 插件
        /// </summary>
        public static void LoadBaseParams()
        {
            // Any failure, including one from Cef.Initialize, is only logged, so startup continues
            // without a working CEF runtime.
            try
            {
                Log.SystemInfo("", nameof(WebBrowserHelper), "", "CefApp - Start selling browser plug-ins.");

                CefSettings settings = new CefSettings();
                settings.CefCommandLineArgs.Add("disable-gpu", "1");
                settings.CachePath = Constants.TG_APPCENTER_CACHE_PATH;
                // The wipe runs before Cef.Initialize, while no browser is using the cache
                // directory. The finally block clears the flag and saves it even when the delete
                // fails, so the wipe is tried at most once per request.
                if (GlobalConfigHelper.Instance.SettingsModel.IsClearBrowserCache)
                {
                    try
                    {
                        //清除缓存
                        if (Directory.Exists(Constants.TG_APPCENTER_CACHE_PATH))
                        {
                            Directory.Delete(Constants.TG_APPCENTER_CACHE_PATH, true);
                        }
                    }
                    catch (Exception ex)
                    {
                        Log.SystemErr("", nameof(WebBrowserHelper), "", "CefApp - Clear cache err." + ex.Message);
                    }
                    finally
                    {
                        GlobalConfigHelper.Instance.SettingsModel.IsClearBrowserCache = false;
                        GlobalConfigHelper.Instance.SaveByAttribute(nameof(GlobalConfigHelper.Instance.SettingsModel.IsClearBrowserCache), false);
                    }
                }

                settings.PersistSessionCookies = false;
                settings.LogSeverity = LogSeverity.Disable;

                // All settings, including CachePath, are filled in before this call because CEF
                // reads them when it initializes.
                Cef.Initialize(settings, false, false);
                CefSharpSettings.WcfTimeout = TimeSpan.Zero; //WCF 不超时
                Cef.EnableHighDPISupport();
                Log.UserInfo("", nameof(WebBrowserHelper), "", "CefApp - Finished selling browser plug-ins. ");
            }
            catch (Exception ex)
            {
                Log.UserErr("", nameof(WebBrowserHelper), "", "CefApp - load error.  " + ex.ToString());
            }
        }

        public static void SetBrowserZoomLevel(IWebBrowser browserControl)
        {
            try
            {
                if (browserControl != null)
                {
                    // The zoom is changed only when the DPI value differs from 1, and that value
                    // is passed directly as the CEF zoom level. If the control is not a
                    // ChromiumWebBrowser, the cast gives null and the empty catch swallows the
                    // resulting exception.
                    if (GetOSystem.getDpiValue() != 1)
                    {
                        ChromiumWebBrowser cb = browserControl as ChromiumWebBrowser;
                        cb.SetZoomLevel(GetOSystem.getDpiValue());
                    }
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// 通过url加载web
        /// </summary>
        /// <returns></returns>
        public static ChromiumWebBrowser GetWebBrowser(string url)
        {
            // Filling the dock lets the control take the whole area of whatever container it is
            // added to.
            ChromiumWebBrowser chromi = new ChromiumWebBrowser(url);
            chromi.Dock = System.Windows.Forms.DockStyle.Fill;

            return chromi;
        }

        private static void ExcludeInheritance(IntPtr intPtr)
        {
        }

        public static void LoadPage(ChromiumWebBrowser wb, string url)
        {
            // Dispatcher.Invoke is synchronous, so the caller waits until the UI thread has run
            // this. A call made before the browser is initialized is dropped, not queued.
            System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                if (wb != null && wb.IsBrowserInitialized)
                {
                    wb.Load(url);
                }
            }));
        }

        public static void RefreshWeb(ChromiumWebBrowser wb)
        {
            System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                if (wb != null && wb.IsBrowserInitialized)
                {
                    // Any load in progress is stopped first, and Reload(false) does not bypass the
                    // cache.
                    wb.GetBrowser().StopLoad();
                    wb.GetBrowser().Reload(false);
                }
            }));
        }

        public static void CloseBrowser(ChromiumWebBrowser wb)
        {
            System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                if (wb != null && wb.IsBrowserInitialized)
                {
                    // This only hides the control and closes DevTools; the underlying browser
                    // stays alive until DisposedBrowser is called.
                    wb.CloseDevTools();
                    wb.Visible = false;
                }
            }));
        }

        public static void DisposedBrowser(ChromiumWebBrowser wb)
        {
            try
            {
                Log.SystemInfo("", nameof(WebBrowserHelper), "", "DisposedBrowser Process...");
                if (wb != null)
                {
                    if (!wb.IsDisposed)
                    {
                        // GetBrowser is only used once initialization is done, and the host is
                        // force-closed before the control is disposed.
                        if (wb.IsBrowserInitialized)
                        {
                            wb.CloseDevTools();
                            wb.GetBrowser().CloseBrowser(true);
                        }
                        wb.Dispose();
                    }
                    // This clears only the local parameter, so the caller's variable still refers
                    // to the disposed control.
                    wb = null;
                }
            }
            catch (Exception ex)
            {
                Log.SystemErr("", nameof(WebBrowserHelper), "", "DisposedBrowser error. " + ex.ToString());
            }
        }

        public static void CloseCefSharp()
        {
            try
            {
                // Subprocesses are killed before Shutdown. If anything throws, the catch retries
                // Shutdown after WindowHook.KillProcess with the same process name.
                KillBrowserSubprocess();

                Cef.Shutdown();
            }
            catch (Exception ex)
            {
                Log.SystemErr("", nameof(WebBrowserHelper), "", "Colse cef error1. " + ex.ToString());
                try
                {
                    WindowHook.KillProcess("CefSharp.BrowserSubprocess");
                    Cef.Shutdown();
                }
                catch (Exception e)
                {
                    Log.SystemErr("", nameof(WebBrowserHelper), "", "Colse cef error2. " + e.ToString());
                }
            }
        }

        /// <summary>
        /// 杀死进程名为：CefSharp.BrowserSubprocess 的进程
        /// </summary>
        private static void KillBrowserSubprocess()
        {
            try
            {
                string baseDir = AppDomain.CurrentDomain.BaseDirectory;
                // Processes are matched first by name and then by path. For example, with the base
                // directory C:\App\ and the module C:\App\CefSharp.BrowserSubprocess.exe, the
                // filename contains the base directory, so that process is killed, while copies
                // from other folders are left running.
                Process[] myProcess = System.Diagnostics.Process.GetProcessesByName("CefSharp.BrowserSubprocess");
                if (myProcess != null && myProcess.Length > 0)
                {
                    for (int i = 0; i < myProcess.Length; i++)
                    {
                        Process p = myProcess[i];
                        bool isKill = false;
                        // Reading MainModule can throw for a process this one cannot inspect. Such
                        // an exception reaches the outer catch and ends the loop for any remaining
                        // processes.
                        if (p.MainModule != null)
                        {
                            string filename = p.MainModule.FileName; // 进程完整路径
                            if (baseDir.Contains(filename) || filename.Contains(baseDir))
                            {
                                isKill = true;
                            }
                        }
                        if (isKill)
                        {
                            p.Kill();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.SystemErr("", nameof(WebBrowserHelper), "", "Kill CefSharp.BrowserSubprocess error. " + ex.ToString());
            }
        }

        /// <summary>
        /// 将 CefSharp 设置为无代理
        /// </summary>
        public static void ClearCefSharpProxy(ChromiumWebBrowser cwb)
        {
            // This reuses SetProxy with an empty server string under the same fixed_servers mode.
            SetProxy(cwb, "");
        }

        /// <summary>
        /// 设置 CefSharp 代理
        /// </summary>
        public static void SetProxy(ChromiumWebBrowser cwb, string Address)
        {
            try
            {
                // The preference is set on the CEF UI thread. StartNew returns without waiting, so
                // the outer catch sees only scheduling errors, and the outcome of the delegate is
                // reported only through the logs below.
                Cef.UIThreadTaskFactory.StartNew(delegate
                {
                    var rc = cwb.GetBrowser().GetHost().RequestContext;
                    var v = new Dictionary<string, object>();
                    // Chromium's proxy preference takes a dictionary: fixed_servers mode with the
                    // server list given in Address.
                    v["mode"] = "fixed_servers";
                    v["server"] = Address;
                    string error;
                    bool success = rc.SetPreference("proxy", v, out error);
                    if (success)
                    {
                        Log.SystemInfo("", nameof(WebBrowserHelper), "", "SetProxy success. " + Address);
                    }
                    else
                    {
                        Log.SystemWarning("", nameof(WebBrowserHelper), "", "SetProxy failed. " + error);
                    }
                });
            }
            catch (Exception ex)
            {
                Log.SystemErr("", nameof(WebBrowserHelper), "", "SetProxy error. " + ex.ToString());
            }
        }
    }
}
