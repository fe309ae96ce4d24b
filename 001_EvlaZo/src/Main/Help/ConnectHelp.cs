/*
 * Drives a single embedded Chromium help view for the connection guide pages and keeps it in step
 * with stored connection records. Register must run first: it creates the browser, puts it in the
 * connect page panel, exposes a script object and hooks load and address events. After that,
 * SetCode turns a numeric code into a help page URL and loads it on the UI thread. When a page
 * finishes loading, the frame-load handler fills it with saved IP, device and checkbox data by
 * calling page script functions. URL fragment changes from the page act as commands, which the
 * address handler answers by calling page getters or clearing saved records.
 */
namespace EvlaZo.Main.Help;
using System;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using CefSharp.WinForms;
using Newtonsoft.Json.Linq;
using CefSharp;
using Newtonsoft.Json.Serialization;
using System.Collections.Generic;
using EvlaZo.Common;
using EvlaZo.BackgroundListener;
using EvlaZo.Helper;
using EvlaZo.Pages.ConncetPages;
using System.Net;
using System.Windows;

public class ConnectHelp{
    /// <summary>
    /// Lazily created shared instance behind Instance; LockHelper guards its first creation.
    /// </summary>
    private static ConnectHelp? _instance = null;

    /// <summary>
    /// Null until Register runs, so every method that calls into the page depends on Register
    /// having been called first.
    /// </summary>
    public ChromiumWebBrowser? wb { get; set; } = null;

    public ConnectPagesManager? ConnectPagesManager { get; set; }

    /// <summary>
    /// Last code passed to SetCode; this class only writes it.
    /// </summary>
    private int code = 0;

    /// <summary>
    /// Holds the most recent SetCode value (null before any call); echoIPAndPwd reads it to choose
    /// an error message and ReloadHelpPages reads it to reopen the same page.
    /// </summary>
    private int? _errCodeCache = null;

    /// <summary>
    /// Used when serializing HDMI device lists for the page: camelCase property names, compact
    /// output, and null properties left out.
    /// </summary>
    public JsonSerializerSettings settings = new JsonSerializerSettings
    {
        ContractResolver = new CamelCasePropertyNamesContractResolver(),
        Formatting = Formatting.None,
        NullValueHandling = NullValueHandling.Ignore
    };

    private static readonly object LockHelper = new object();

    /// <summary>
    /// Taken only by echoIPAndPwd while it reads the cached code.
    /// </summary>
    private object errorLock = new object();

    public static ConnectHelp Instance
    {
        get
        {
            // Checked once without the lock and again inside it, so at most one instance is built
            // even if two threads miss the first check together.
            if (_instance != null)
            {
                return _instance;
            }
            else
            {
                lock (LockHelper)
                {
                    _instance = _instance ?? new ConnectHelp();
                }
                return _instance;
            }
        }
    }

    public void Register(ConnectPagesManager connectPagesManager)
    {
        ConnectPagesManager = connectPagesManager;

        // Math.Abs(-1001) gives "1001", so the browser starts on the page for that code, the same
        // one DefShow picks when the adb tool is present.
        string url = $"{UpdateConnGuidePack.getErrUrl(Math.Abs(-1001).ToString(), null, "*")}";
        this.wb = WebBrowserHelper.GetWebBrowser(url);
        ConnectPagesManager.ConnectHelpWebView.PART_WebPanel.Controls.Add(this.wb);

        // Exposes a callback handler to page script under the name CefSharpRequest, holding a
        // reference back to this instance.
        wb.RegisterJsObject("CefSharpRequest", new ConnectHelpCallBackHandler(this), true);
        wb.FrameLoadEnd += new EventHandler<FrameLoadEndEventArgs>(Wb_FrameLoadEnd);
        wb.AddressChanged += WebAddressChanged;
        wb.LoadHandler = new ConnectHelpLoadHandler();
    }

    private void Wb_FrameLoadEnd(object sender, FrameLoadEndEventArgs e)
    {
        // Runs on the WPF dispatcher because the handler is raised off the UI thread and the
        // branches below touch the browser and settings.
        Application.Current.Dispatcher.Invoke(new Action(() =>
        {
            // Pages are told apart only by URL suffix. A saved IP list fills both the typeahead
            // and the device list, and the device list is pushed only when that IP list is
            // non-empty. Otherwise setIPListNone is shown instead.
            if (e.Url.ToString().EndsWith("1001-wifi-ip.html#ipwifi") 
                || e.Url.ToString().EndsWith("1001-cast-screen-wifi-ip.html#ip")
                || e.Url.ToString().EndsWith("1001-cast-screen-wifi-ip.html")
                )
            {
                try
                {
                    RefreshHDMIBroadcastData();

                    // A malformed JSON value in the record file makes JArray.Parse throw; the
                    // catch below logs it, and the checkbox state for this page is then not
                    // pushed.
                    using (PropertyOper properOper = new PropertyOper(Constants.PROPERTIES_FILE_IP_RECORD))
                    {
                        string ipLastJson = properOper.getProperty("IPJSON", "[]");
                        JArray data = JArray.Parse(ipLastJson);
                        if (data.Count > 0)
                        {
                            wb.ExecuteScriptAsync("setTypeahead(" + ipLastJson + ")");

                            string macInfo = properOper.getProperty("MOBILE_INFO", "[]");
                            wb.ExecuteScriptAsync("setIPList(" + macInfo + ")");
                        }
                        else
                        {
                            wb.ExecuteScriptAsync("setIPListNone();");
                        }
                    }

                    using (PropertyOper properOper = new PropertyOper(Constants.SETTING_FILE))
                    {
                        // The stored setting text, default "true", is placed straight into the
                        // script call as the argument.
                        wb.ExecuteScriptAsync("setCheckBox(" + properOper.getProperty("SAVE_TCP_CONNECTION_RECORD", "true") + ")");
                    }
                }
                catch (Exception ex)
                {
                    Log.UserErr("", GetType().Name, "", "init TCP connect record: " + ex.Message);
                }
            }
            else if (e.Url.ToString().EndsWith("1001-wifi.html#wifi") 
                || e.Url.ToString().EndsWith("1001-wifi.html")
                || e.Url.ToString().EndsWith("1001-cast-screen.html#qr")
                || e.Url.ToString().EndsWith("1001-cast-screen.html"))
            {
                try
                {
                    // Only the cast-screen variants of this group get the computer name, so the
                    // page can show it before the device list.
                    if (e.Url.ToString().EndsWith("1001-cast-screen.html") || e.Url.ToString().EndsWith("1001-cast-screen.html#qr"))
                    {
                        string device = GetQuickScreenConnName();
                        wb.ExecuteScriptAsync("changePcName", device);
                    }

                    using (PropertyOper properOper = new PropertyOper(Constants.PROPERTIES_FILE_IP_RECORD))
                    {
                        string macInfo = properOper.getProperty("MOBILE_INFO", "[]");
                        JArray data = JArray.Parse(macInfo);
                        if (data.Count > 0)
                        {
                            wb.ExecuteScriptAsync("setIPList(" + macInfo + ")");
                        }
                        else
                        {
                            wb.ExecuteScriptAsync("setIPListNone();");
                        }
                    }

                    using (PropertyOper properOper = new PropertyOper(Constants.SETTING_FILE))
                    {
                        wb.ExecuteScriptAsync("setCheckBox(" + properOper.getProperty("SAVE_TCP_CONNECTION_RECORD", "true") + ")");
                    }
                }
                catch (Exception ex)
                {
                    Log.UserErr("", GetType().Name, "", "init TCP connect record: " + ex.Message);
                }
            }
            else if (e.Url.ToString().EndsWith("1001-hdmi.html"))
            {
                try
                {
                    // HDMI pages read the separate HDMI record file rather than the IP record file
                    // and use their own save-checkbox setting.
                    using (PropertyOper properOper = new PropertyOper(Constants.PROPERTIES_FILE_HDMI_RECORD))
                    {
                        string macInfo = properOper.getProperty("MOBILE_INFO", "[]");
                        JArray data = JArray.Parse(macInfo);
                        if (data.Count > 0)
                        {
                            wb.ExecuteScriptAsync("setIPList(" + macInfo + ")");
                        }
                        else
                        {
                            wb.ExecuteScriptAsync("setIPListNone();");
                        }
                    }

                    RefreshHDMIBroadcastData();

                    using (PropertyOper properOper = new PropertyOper(Constants.SETTING_FILE))
                    {
                        wb.ExecuteScriptAsync("setCheckBox(" + properOper.getProperty("SAVE_HDMI_CONNECTION_RECORD", "true") + ")");
                    }
                }
                catch (Exception ex)
                {
                    Log.UserErr("", GetType().Name, "", "init TCP connect record: " + ex.Message);
                }

            }

            // Checked after the chain above, so this page gets both the record fill and any cached
            // error message.
            if (e.Url.EndsWith("1001-cast-screen-wifi-ip.html"))
            {
                echoIPAndPwd();
            }
        }));
    }

    /// <summary>
    /// setEchoIP: set Tcp ip and pwd
    /// address changed Event
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void WebAddressChanged(object sender, AddressChangedEventArgs e)
    {
        Application.Current.Dispatcher.Invoke(new Action(() =>
        {
            string toEvent = e.Address;
            // The page signals requests by changing its URL fragment. Most matches use IndexOf >
            // 0, so the text must appear somewhere after position 0, while others require an exact
            // suffix. The first match wins.
            if (toEvent.IndexOf("#castscreen") > 0)
            {
                wb.ExecuteScriptAsync("getPcName();");
            }
            else if (toEvent.IndexOf("1001-wifi-ip.html#ipAndPwd") > 0)
            {
                wb.ExecuteScriptAsync("getIPAndPwd();");
            }
            else if (toEvent.IndexOf("1001-cast-screen-wifi-ip.html#ipAndPwd") > 0)
            {
                wb.ExecuteScriptAsync("getCastScreenIPAndPwd();");
            }
            else if (toEvent.IndexOf("1001-wifi-ip.html#auto") > 0
                || toEvent.IndexOf("1001-cast-screen-wifi-ip.html#auto") > 0
                || toEvent.IndexOf("1001-wifi.html#auto") > 0
                || toEvent.IndexOf("1001-cast-screen.html#auto") > 0
                )
            {
                wb.ExecuteScriptAsync("getIPList();");
            }
            else if (e.Address.EndsWith("1001-wifi.html#clear")
                     || e.Address.EndsWith("1001-wifi-ip.html#clear")
                     || e.Address.EndsWith("1001-cast-screen.html#clear")
                     || e.Address.EndsWith("1001-cast-screen-wifi-ip.html#clear")
                )
            {
                // Clearing a Wi-Fi or cast page wipes both the IP list and device info in the IP
                // record file. The HDMI clear below only resets device info in the HDMI file.
                using (PropertyOper properOper = new PropertyOper(Constants.PROPERTIES_FILE_IP_RECORD))
                {
                    properOper.Update("IPJSON", "[]");
                    properOper.Update("MOBILE_INFO", "[]");
                    properOper.Save();
                }
                wb.ExecuteScriptAsync("setIPListNone();");
            }
            else if (
                toEvent.IndexOf("1001-cast-screen-wifi-ip.html#checkbox") > 0
                || toEvent.IndexOf("1001-wifi-ip.html#checkbox") > 0
                || toEvent.IndexOf("1001-wifi.html#checkbox") > 0
                || toEvent.IndexOf("1001-cast-screen.html#checkbox") > 0
                )
            {
                wb.ExecuteScriptAsync("getCheckBox();");
            }
            else if (e.Address.EndsWith("1001-hdmi.html#go"))
            {
                wb.ExecuteScriptAsync("getHdmiIP()");
            }
            else if (e.Address.EndsWith("1001-hdmi.html#checkbox"))
            {
                wb.ExecuteScriptAsync("getCheckBox();");
            }
            else if (e.Address.EndsWith("1001-hdmi.html#clear"))
            {
                using (PropertyOper properOper = new PropertyOper(Constants.PROPERTIES_FILE_HDMI_RECORD))
                {
                    properOper.Update("MOBILE_INFO", "[]");
                    properOper.Save();
                }
                wb.ExecuteScriptAsync("setIPListNone();");
            }
            else if (e.Address.EndsWith("1001-hdmi.html#auto"))
            {
                wb.ExecuteScriptAsync("getIPList();");
            }
            else if (e.Address.EndsWith("1001-hdmi.html#device")
                     || e.Address.EndsWith("1001-wifi-ip.html#device")
                     || e.Address.EndsWith("1001-cast-screen-wifi-ip.html#device")
                )
            {
                wb.ExecuteScriptAsync("getHDMIBroadcastData();");
            }
            

            // Evaluated on its own after the chain, so these fragments still show the cached error
            // message.
            if (e.Address.EndsWith("1001-wifi-ip.html#ipwifi")
                || e.Address.EndsWith("1001-hdmi.html#iphdmi"))
            {
                echoIPAndPwd();
            }

        }));
    }

    /// <summary>
    /// 尝试刷新后台线程中的数据
    /// </summary>
    public void RefreshHDMIBroadcastData()
    {
        // Does nothing while the background listener has no instance.
        if (BackgroundRunnableListener.Instance != null)
        {
            SetHDMIBroadcastData(BackgroundRunnableListener.Instance.GetHdmiDeviceList());
        }
    }

    /// <summary>
    /// 设置HDMI发送端信息展示
    /// </summary>
    /// <param name="devices"></param>
    public void SetHDMIBroadcastData(ICollection<HdmiDevice>? devices)
    {
        try
        {
            // With a null or empty collection the string stays empty and the page gets
            // setHDMIBroadcastData() with no argument. Two devices give a camelCase JSON array
            // with null fields left out.
            string jsonStr = string.Empty;
            if (devices != null && devices.Count > 0)
            {
                jsonStr = JsonConvert.SerializeObject(devices, this.settings);
            }

            // Dispatched to the UI thread so it can be called from the background listener.
            // Serialization errors and dispatcher errors both end in the log.
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                if (GetWebBrowser() != null) {
                    GetWebBrowser().ExecuteScriptAsync("setHDMIBroadcastData(" + jsonStr + ")");
                }
            }));
        }
        catch (Exception e)
        {
            Log.SystemErr("", GetType().Name, "", "SetHDMIBroadcastData error. " + e.ToString());
        }
    }

    public void echoIPAndPwd()
    {
        lock (errorLock) {
            // Nothing is shown before any SetCode call. Codes -2008 and -2002 share the text under
            // tg.wifi.ip.wrong, and -2009 uses tg.eth.ip.wrong. Any other code shows no message.
            if (_errCodeCache.HasValue)
            {
                int errCode = _errCodeCache.Value;
                switch (errCode) {
                    case -2008:
                    case -2002: GetWebBrowser().ExecuteScriptAsync("errorInfo('" + CommonHelper.GetLanguageStr("tg.wifi.ip.wrong") + "')"); break;
                    case -2009: GetWebBrowser().ExecuteScriptAsync("errorInfo('" + CommonHelper.GetLanguageStr("tg.eth.ip.wrong") + "')"); break;
                    default: break;
                }
            }
        }
    }

    public void ReloadHelpPages() {
        // The URL mapping is rebuilt before reloading, so the cached code resolves against the new
        // mapping. Without a cached code it falls back to -1001.
        UpdateConnGuidePack.ReloadMapping(ConnectPagesManager);

        if (_errCodeCache.HasValue)
        {
            SetCode(_errCodeCache.Value);
        }
        else
        {
            SetCode(-1001);
        }
    }
    
    private void LoadUrl(String url)
    {
        // If the page file is missing, the help package is unzipped again and the result is
        // logged. The load is then tried whether or not unzipping worked.
        if (!File.Exists(url))
        {
            Log.SystemWarning("", GetType().Name, "", "Help Page - pages does not exist, re-unzip.");
            if (UpdateConnGuidePack.UnzipHelpPackage(true))
            {
                Log.SystemWarning("", GetType().Name, "", "Help Page - the decompression package was successfully decompressed.");
            }
            else
            {
                Log.SystemErr("", GetType().Name, "", "Help Page - unzip help to compress package failed.");
            }
        }
        wb.Load(url);
    }

    public ChromiumWebBrowser GetWebBrowser()
    {
        return this.wb;
    }

    public void DefShow()
    {
        UpdateConnGuidePack.ReloadMapping(ConnectPagesManager);
        // The path is relative, so the check depends on the process working directory. A missing
        // tool selects code -1038, otherwise -1001.
        string apkBaseDir = "adb" + System.IO.Path.DirectorySeparatorChar;
        if (!System.IO.File.Exists(apkBaseDir + "adb-1-0-41-platform-29-0-6.exe"))
        {
            SetCode(-1038);
        }
        else
        {
            SetCode(-1001);
        }
    }

    public void SetCode(int code, string vid=null)
    {
        // Everything runs on the dispatcher, so the cache update and the page load happen on the
        // UI thread in that order.
        Application.Current.Dispatcher.Invoke(new Action(() => {
            this.code = code;
            _errCodeCache = code;

            string url = getHelpUrl(code, vid);
            // If the mapping has no URL for the code, the cache is still updated but the current
            // page stays loaded.
            if (!StringHelper.IsNullOrEmpty(url))
            {
                LoadUrl(url);
            }
        }));
    }

    public string getHelpUrl(int code, string vid)
    {
        // The sign is dropped before lookup: SetCode(-2008) and SetCode(2008) both ask for "2008"
        // with the given vid and "*".
        return $"{UpdateConnGuidePack.getErrUrl(Math.Abs(code).ToString(), vid, "*")}";
    }

    public void SaveQuickScreenConnName(string content)
    {
        try
        {
            // Truncates the file first, then writes the content in UTF-8 as a full overwrite. A
            // failure at either step is only logged.
            File.WriteAllText(Constants.QUICK_SCREEN_CONNECTNAME_PATH, string.Empty);
            StreamWriter writer = new StreamWriter(Constants.QUICK_SCREEN_CONNECTNAME_PATH, false, Encoding.UTF8);
            writer.Write(content);
            writer.Flush();
            writer.Close();
        }
        catch (Exception e)
        {
            Log.UserErr("", GetType().Name, "", "Exception when save computer name(" + content + "): " + e.Message);
        }
    }

    public string GetQuickScreenConnName()
    {
        string? content = null;
        bool needToSave = false;
        // The name file is created only when it was absent. If it exists but reading fails, a
        // fallback name is returned but not saved.
        if (File.Exists(Constants.QUICK_SCREEN_CONNECTNAME_PATH))
        {
            try
            {
                content = File.ReadAllText(Constants.QUICK_SCREEN_CONNECTNAME_PATH, Encoding.UTF8);
            }
            catch (Exception e)
            {
                Log.UserErr("", GetType().Name, "", "Exception when read quick screen connection name from file(" + Constants.QUICK_SCREEN_CONNECTNAME_PATH + "): " + e.Message);
            }
        }
        else
        {
            needToSave = true;
        }

        if (content == null || content.Trim().Equals("".Replace(".", "_").Replace(":", "_")))
        {
            try
            {
                string hostName = Dns.GetHostName(); //获取主机名  
                IPAddress[] address = Dns.GetHostAddresses(hostName); //解析主机IP地址
                foreach (IPAddress ip in address)
                {
                    string f = ip.ToString();
                    if (f.IndexOf(".") != -1 && !f.Contains("127.0.0.1"))
                    {
                        content = f;
                        break;
                    }
                }
            }
            catch (Exception e)
            {
                Log.UserErr("", GetType().Name, "", "Exception when get all computer IP Address: " + e.Message);
            }
        }

        // If no address qualified, or DNS lookup failed, a fixed default name is used so the
        // method never returns null.
        if (content == null || content.Trim().Equals("".Replace(".", "_").Replace(":", "_")))
        {
            content = "EVLAZO-PC";
        }

        if (needToSave)
        {
            try
            {
                // Saves whichever value was chosen, from the host address or the default, so later
                // calls read it from the file instead of resolving it again.
                StreamWriter writer = new StreamWriter(Constants.QUICK_SCREEN_CONNECTNAME_PATH, false, Encoding.UTF8);
                writer.Write(content);
                writer.Flush();
                writer.Close();
            }
            catch (Exception e)
            {
                Log.UserErr("", GetType().Name, "", "Exception when write file(" + Constants.QUICK_SCREEN_CONNECTNAME_PATH + "): " + e.Message);
            }
        }

        return content;
    }
}
