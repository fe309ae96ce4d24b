/*
 * Holds the app center's process-wide static settings. It picks every server endpoint from the
 * build region and a test level, builds the app center page URL with device-id and session
 * parameters, and reads the version and device id from property files. It also gates features
 * behind a VIP check that opens purchase prompts, and sends payment step and error reports to the
 * server on background threads with retries. updateUrl rewrites all endpoints and resets the page
 * URL without the device id, so initAppCenterUrl must run after it before getAppCenterUrl is used.
 * All state is static and shared by every thread; only initAppCenterUrl and getAppCenterUrl take a
 * lock.
 */
#region Header

namespace EvlaZo.Common
{
    using System;
    using System.IO;
    using System.Net;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Threading;
    using System.Web;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using EvlaZo.AppCenter;
    using EvlaZo.GameHotKey.Update;
    using EvlaZo.Main;
    using EvlaZo.Setting;
    using EvlaZo.View.PopupView;

    #endregion

    public class AppCenterConstant
    {
        #region APPCENTER

        #region  *** [StrConstant] ***

        /// <summary>
        /// Initializers in one declaration run left to right, so FILE_SEPARATOR and TG_NAME must
        /// stay ahead of the fields built from them. If either were moved after its users, they
        /// would read null: DOWNLOADING_TEMP_FILE_SUFFIX would become "part" instead of ".part",
        /// and UPLOAD_FILE_PATH would lose its folder name.
        /// </summary>
        public static string APK_SUFFIX = ".apk",
                             APK_UNIT = "M",
                             FILE_SEPARATOR = ".",
                             NOT_VALID_APP = "*not valid app*",
                             DOWNLOADING_TEMP_FILE_SUFFIX = FILE_SEPARATOR + "part",
                             DOWNLOADING_APKDATA_FILE_SUFFIX = FILE_SEPARATOR + "st",
                             TG_NAME = "EvlaZo",
                             DOWNLOAD_TEMP_NAME = "TempFile",
                             UPLOAD_FILE_PATH = "/sdcard/Total Control/" + TG_NAME + "/apks",
                             UPLOAD_FILE_PATH_2 = "/data/local/tmp/tcg/apks",
                             FLAG_HOSTNOTFOUND = "TGGAME_HOSTNOTFOUND";

        public static int APP_ICON_WIDTH = 100;
        public static int APP_ICON_HEIGHT = 100;
        /// <summary>
        /// These are 1024, 1024² and 1024³, so integer division of a byte count gives whole units.
        /// For example, 5,242,880 / SWITCH_M = 5 MB. SWITCH_G still fits in an int, whose maximum
        /// is 2,147,483,647.
        /// </summary>
        public static int SWITCH_K = 1024;
        public static int SWITCH_M = 1048576;
        public static int SWITCH_G = 1073741824;
        public static int LIMIT_INSTALL_NUMBER = 1;
        public static int INSTALLDING_NUMBER = 0;
        public static int LIMIT_DOWNLOAD_NUMBER = 4;
        public static int DOWNLOADING_NUMBER = 0;
        public static int EACH_DOWNLOAD_THREAD_NUMBER = 1;

        public enum PROCESS_STATE
        {
            READY,     // .下载,安装   
            PROCESS,   // 安装
            STOP,      // 已停止
            UPLOAD,    // 上传
            SUCCESS,   // 安装成功
            FAIL       // 安装失败
        }

        /// <summary>
        /// These defaults feed the static URL fields further down when the type is first used.
        /// Until updateUrl runs, every endpoint points at these hosts.
        /// </summary>
        public static string tgWebUrl = "https://appcenter.example"; // Default
        public static string tgServerUrl = "http://www.gameserver.example:8022";
        /// <summary>
        /// Only the production branches of updateUrl set this to true, and nothing in updateUrl
        /// sets it back to false. A later call with a test level leaves it at its previous value.
        /// </summary>
        public static bool isOfficialServer = false; // 标识其是否为官方服务器

        #endregion

        #region Select Url

        /// <summary>
        /// Any testLevel other than TEST_ENV or TEST_ENV_2 selects the production hosts. The region
        /// branch comes from Constants.International, and each branch assigns both base URLs before
        /// the endpoints are rebuilt from tgWebUrl.
        /// </summary>
        public static void updateUrl(int testLevel)
        {
            if (Constants.International)
            {
                if (testLevel == Constants.TEST_ENV)
                {
                    tgWebUrl = "http://203.0.113.10:8099";
                    tgServerUrl = "http://203.0.113.10:8099";
                }
                else if (testLevel == Constants.TEST_ENV_2)
                {
                    tgWebUrl = "https://test-global.gameserver.example";
                    tgServerUrl = "https://test-global.gameserver.example";
                }
                else
                {
                    isOfficialServer = true;
                    tgWebUrl = " https://global.gameserver.example";
                    tgServerUrl = " https://global.gameserver.example";
                }
            }
            else
            {
                if (testLevel == Constants.TEST_ENV)
                {
                    tgWebUrl = "http://203.0.113.10:8098";
					tgServerUrl = "http://203.0.113.10:8098";
                }
                else if (testLevel == Constants.TEST_ENV_2)
                {
                    tgWebUrl = "http://10.11.0.166:1022";
					tgServerUrl = "http://10.11.0.166:1022";
                }
                else
                {
                    isOfficialServer = true;
                    tgWebUrl = "https://appcenter.example";
					tgServerUrl = "http://www.gameserver.example";
                }
            }

            // TEST_SERVER (user environment, e.g. http://127.0.0.1:8098) points the test levels at
            // a server of the developer's own instead of the fixed test addresses.
            string testServer = Environment.GetEnvironmentVariable("TEST_SERVER", EnvironmentVariableTarget.User);
            // This check runs after the branch above, so a non-empty TEST_SERVER wins over the
            // fixed test addresses. It only replaces the two base URLs and leaves isOfficialServer
            // untouched.
            if ((testLevel == Constants.TEST_ENV || testLevel == Constants.TEST_ENV_2) && !string.IsNullOrEmpty(testServer))
            {
                tgWebUrl = testServer;
                tgServerUrl = testServer;
            }

            // appCenterUrlParam was computed once, when the type was initialized, so the version
            // in the query string is the one read at startup. Assigning appCenterUrl here drops
            // any "&deviceid=" already added, so initAppCenterUrl has to be called again
            // afterwards.
            appCenterBaseUrl = tgWebUrl + "/CenterIndex" + appCenterUrlParam + "&language=" + LanguageUtil.getCurrentLanguage() + "&international=" + Constants.International.ToString().ToLower();
            appCenterUrl = appCenterBaseUrl;

            // Each endpoint is also given an initial value in the field declarations below. A new
            // endpoint has to be added in both places, or it keeps pointing at the default host
            // after an environment switch.
            appRecommendUrl = tgWebUrl + "/api.GetIndexGameWeight";
            appPlatformUrl = tgWebUrl + "/api.GetAppInfo";
            appCenterUserVipUrl = tgWebUrl + "/api.GetVipInfo";
            hotkeyUserScriptGetUrl = tgWebUrl + "/api.GetUserScripteInfo";
            tgKeymapUploadUserUrl = tgWebUrl + "/api.ScripteInfo";
            tgSysMessage = tgWebUrl + "/CenterMessage";
            tgSysMessageUpdate = tgWebUrl + "/api.GetNewMessage";
            smartDnUrl = tgWebUrl + "/api.GetScriptImg";
            tgImportantMsg = tgWebUrl + "/api.GetImportantMsg";
            tgKeymapHelpUrl = tgWebUrl + "/api.GetGameHelp";
            tgKeymapShareUrl = tgWebUrl + "/api.ScriptSharesInfo";
            tgKeymapShareUploadImageUrl = tgWebUrl + "/oss.FileUpdate";
            tgKeymapShareDeleteImageUrl = tgWebUrl + "/oss.FileUpdate/delImage";
            tgKeymapAdImageUrl = tgWebUrl + "/api.GetAD";
            tgPaymentErrorUrl = tgWebUrl + "/google.googleUnitl/payStatus";
            keySearchUrl = tgWebUrl + "/ScriptShares?keyword=";

            tcAdvertUrl = tgWebUrl + "/api.GetTCAdvert";
            tgPopBuyVipMsg = tgWebUrl + "/api.GetPopBuyVipMsg";

            TG_GET_POPULAR_SWITCH = tgWebUrl + "/api.app_stat.Switch";
            TG_POST_POPULAR_DATA = tgWebUrl + "/api.app_stat.Report";
        }

        #endregion

        #region  *** [urlConstant] ***

        public static string PAGE_OPEN_MODE_WINDOW = "window", PAGE_OPEN_MODE_BROWSER = "browser",
                             WEB_SERVER_URL_CHINA = "www.gameserver.example",
                             WEB_SERVER_URL_GLOBAL = "global.gameserver.example",
                             OFFICIAL_WEBSITE = "http://www.vendor.example{0}/evlazo/";
        /// <summary>
        /// getTGVersion runs during type initialization, the first time any member of this class is
        /// touched. appCenterBaseUrl can use appCenterUrlParam because that field is declared, and
        /// therefore initialized, before it. Unlike the version built in updateUrl, this first base
        /// URL has no language or international parameters.
        /// </summary>
        private static string appCenterUrlParam = "?tgversion=" + getTGVersion(),
                              appCenterBaseUrl = tgWebUrl + "/CenterIndex" + appCenterUrlParam,
                              appCenterUrl = appCenterBaseUrl;
        /// <summary>
        /// These are built from the default tgWebUrl and stay that way until updateUrl reassigns
        /// each of them.
        /// </summary>
        public static string appRecommendUrl = tgWebUrl + "/api.GetIndexGameWeight",
                             appPlatformUrl = tgWebUrl + "/api.GetAppInfo",
                             appCenterUserVipUrl = tgWebUrl + "/api.GetVipInfo",
                             hotkeyUserScriptGetUrl = tgWebUrl + "/api.GetUserScripteInfo",
                             tgKeymapUploadUserUrl = tgWebUrl + "/api.ScripteInfo",
                             tgSysMessage = tgWebUrl + "/CenterMessage",
                             tgSysMessageUpdate = tgWebUrl + "/api.GetNewMessage",
                             smartDnUrl = tgWebUrl + "/api.GetScriptImg",
                             tgImportantMsg = tgWebUrl + "/api.GetImportantMsg",
                             tgKeymapHelpUrl = tgWebUrl + "/api.GetGameHelp",
                             tgKeymapShareUrl = tgWebUrl + "/api.ScriptSharesInfo",
                             tgKeymapShareUploadImageUrl = tgWebUrl + "/oss.FileUpdate",
                             tgKeymapShareDeleteImageUrl = tgWebUrl + "/oss.FileUpdate/delImage",
                             TG_GET_POPULAR_SWITCH = tgWebUrl + "/api.app_stat.Switch",
                             TG_POST_POPULAR_DATA = tgWebUrl + "/api.app_stat.Report",
                             tgKeymapAdImageUrl = tgWebUrl + "/api.GetAD",
                             tgPaymentErrorUrl = tgWebUrl + "/google.googleUnitl/payStatus",
                             keySearchUrl = tgWebUrl + "/ScriptShares?keyword=",
                             tcAdvertUrl = tgWebUrl + "/api.GetTCAdvert",
                             tgPopBuyVipMsg = tgWebUrl + "/api.GetPopBuyVipMsg";

        #region .sgin锁定
        /// <summary>
        /// Serves only as the monitor object for the lock blocks in initAppCenterUrl and
        /// getAppCenterUrl.
        /// </summary>
        private static byte[] LOCK_URL = new byte[1];
        private static string
                                DEVICE_ID_STRING = "&deviceid=",
                                SESSION_ID_STRING = "session_id",
                                SESSION_CODE_STRING = "session_code";
        /// <summary>
        /// initSessParam fills both fields. sessionId is the raw generated id, and sessStr is the
        /// URL-encoded JSON that getAppCenterUrl appends as the "s" parameter.
        /// </summary>
        private static string sessionId = "", sessStr = "";
        /// <summary>
        /// Adds the device id to appCenterUrl at most once: a second call sees "&amp;deviceid="
        /// already present and changes nothing. An empty id is only logged, and it is still
        /// appended, which leaves "&amp;deviceid=" with no value.
        /// </summary>
        public static void initAppCenterUrl()
        {
            lock (LOCK_URL)
            {
                Log.UserInfo("", typeof(AppCenterConstant).Name, "", "initAppCenterUrl.");
                String deviceId = getDeviceId();
                if (StringHelper.IsNullOrEmpty(deviceId))
                {
                    Log.UserWarning("", typeof(AppCenterConstant).Name, "", "initAppCenterUrl - deviceId=" + deviceId);
                }
                if (!appCenterUrl.Contains(DEVICE_ID_STRING))
                {
                    appCenterUrl = appCenterBaseUrl + DEVICE_ID_STRING + deviceId;
                    Log.UserInfo("", typeof(AppCenterConstant).Name, "", "initAppCenterUrl - add new param to appCenterUrl= { " + appCenterUrl + " }.");
                }
            }

        }
        /// <summary>
        /// Returns the page URL with the session parameter added. Before that it repairs
        /// appCenterUrl if the device-id parameter appears more than once. If the parameter is
        /// absent altogether, it is not added here; that is left to initAppCenterUrl.
        /// </summary>
        public static string getAppCenterUrl()
        {
            lock (LOCK_URL)
            {
                // URL检查
                try
                {
                    if (appCenterUrl != null && appCenterUrl.Contains(DEVICE_ID_STRING))
                    {
                        // The pattern contains no regex metacharacters, so splitting on it counts
                        // its occurrences. For example, "...&deviceid=A&deviceid=A" splits into 3
                        // pieces, count is 2, and the URL is rebuilt from the base with a single
                        // device id.
                        int count = Regex.Split(appCenterUrl, DEVICE_ID_STRING, RegexOptions.IgnoreCase).Length - 1;
                        if (count != 1)
                        {
                            appCenterUrl = appCenterBaseUrl + DEVICE_ID_STRING + getDeviceId();
                            Log.UserInfo("", typeof(AppCenterConstant).Name, "", "getAppCenterUrl - modify appCenterUrl= { " + appCenterUrl + " }.");
                        }
                    }
                }
                catch (Exception e)
                {
                    Log.UserErr("", typeof(AppCenterConstant).Name, "", "getAppCenterUrl - exception.   " + e.ToString());
                }
                // The session parameter is appended to this local copy only. appCenterUrl itself
                // never stores it, so every call appends the current sessStr afresh.
                string _url = appCenterUrl;
                // 拼接SESSID
                if (!_url.Contains(SESSION_ID_STRING) && !_url.Contains(SESSION_CODE_STRING))
                {
                    // 如果存在SID但为空值
                    if (StringHelper.IsNullOrEmpty(sessStr))
                    {
                        // This may leave sessStr empty, either because the call is throttled or
                        // because it failed. In that case the URL still ends with "&s=" and no
                        // value.
                        initSessParam();
                    }
                    _url += "&s=" + sessStr;
                }
                return _url;
            }
        }
        /// <summary>
        /// Creates a new session id and its URL-encoded JSON form. Repeated attempts within 5
        /// seconds of the previous one return without doing anything. The method takes no lock of
        /// its own; getAppCenterUrl calls it while holding LOCK_URL.
        /// </summary>
        public static void initSessParam()
        {
            try
            {
                // initSessStart is 0 until the first attempt, so the first call always proceeds.
                // For example, with a previous start at t=1000 ms, a call at t=3000 returns early,
                // while a call at t=7000 generates a new session.
                if (initSessStart != 0)
                {
                    if (Constants.getCurrentTimeMillis() - initSessStart < 5000)
                    {
                        return;
                    }
                }
                // The start time is recorded before the work, so an attempt that throws still
                // blocks further attempts for the next 5 seconds.
                initSessStart = Constants.getCurrentTimeMillis();
                sessionId = DesUtil.generateString(11);
                Log.SystemInfo("", typeof(AppCenterConstant).Name, "", "InitSID.");
                JObject obj = new JObject();
                obj.Add(SESSION_ID_STRING, sessionId);
                // The hash is taken over the JSON while it holds only session_id, because
                // session_code is added after serialization. The hashed text is therefore
                // {"session_id":"<id>"}, and the final object then carries both keys.
                obj.Add(SESSION_CODE_STRING, DesUtil.generateMd5Str(JsonConvert.SerializeObject(obj)).ToLower());
                sessStr = UrlEncode(JsonConvert.SerializeObject(obj), Encoding.UTF8);
            }
            catch (Exception e)
            {
                // Both fields are cleared on failure, so getAppCenterUrl sees an empty sessStr and
                // tries again on a later call.
                sessionId = "";
                sessStr = "";
                Log.SystemErr("", typeof(AppCenterConstant).Name, "", "InitSID error. " + e.ToString());
            }
        }

        /// <summary>
        /// Converts HttpUtility's form-style output into percent-encoding with uppercase hex. A
        /// null input returns null.
        /// </summary>
        public static string UrlEncode(string str, Encoding e)
        {
            if (str == null)
                return null;

            // HttpUtility.UrlEncode writes a space as "+" but turns a literal "+" into "%2b", so
            // this replacement only affects spaces. It also leaves "*", "(" and ")" unescaped,
            // which the later replacements handle. For example, "a b(c)" becomes "a+b(c)" and then
            // "a%20b%28c%29".
            string _res = HttpUtility.UrlEncode(str, e).Replace("+", "%20").Replace("*", "%2A").Replace("(", "%28").Replace(")", "%29");
            // HttpUtility emits lowercase hex digits, and the pattern only matches lowercase
            // escapes, which it uppercases. For example, "{" is first encoded as "%7b" and becomes
            // "%7B" here.
            return REG_URL_ENCODING.Replace(_res, m => m.Value.ToUpperInvariant());
        }
        public static Regex REG_URL_ENCODING = new Regex("%[a-f0-9]{2}");
        /// <summary>
        /// A value of 0 means no session has been attempted, which makes the throttle check in
        /// initSessParam skip the wait.
        /// </summary>
        private static long initSessStart = 0;
        #endregion
        #endregion
        #endregion

        #region  *** [Method] ***

        /// <summary>
        /// Returns "" when the properties file is missing, the key is absent, or reading throws;
        /// the error is only logged. The path is the run folder and the file name joined as plain
        /// strings, with no separator inserted.
        /// </summary>
        public static string getTGVersion()
        {
            String version = "";
            try
            {
                string folderPath = Constants.APP_RUN_PATH();
                string versionFileFullPath = folderPath + Constants.VERSION_PROPERTIESFILE_TG;
                if (File.Exists(versionFileFullPath))
                {
                    using (PropertyOper oper = new PropertyOper(versionFileFullPath))
                    {
                        if (oper.ContainsKey(Constants.VERSION_PROPERTIESFILE_TG_KEY_TG_VERSION))
                        {
                            version = oper.getProperty(Constants.VERSION_PROPERTIESFILE_TG_KEY_TG_VERSION, "");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.UserErr("", typeof(AppCenterConstant).Name, "", "Get current version of TG error.  " + ex.ToString());
            }

            return version;
        }
        /// <summary>
        /// 获取TG主版本号
        /// </summary>
        /// <returns></returns>
        public static string getTGBigVersion()
        {
            string version = getTGVersion();

            if (!StringHelper.IsNullOrEmpty(version))
            {
                int dotCount = version.LastIndexOf(".");
                version = version.Substring(0, dotCount);
            }

            return version;
        }
        /// <summary>
        /// 获取TG可在UI显示的版本版本（V2.0.9.0 (Update 000)）
        /// </summary>
        /// <returns></returns>
        public static string GetSoftwareVersion()
        {
            // A version with fewer than four dot-separated parts is returned unchanged, and an
            // empty version stays "".
            string version = getTGVersion();
            string[] s = version.Split(new string[] { "." }, StringSplitOptions.None);
            string newVersion = "";
            string patch = "";
            if (s.Length >= 4)
            {
                for (int i = 0; i < s.Length; i++)
                {
                    if (i < 2)
                    {
                        newVersion = newVersion + s[i] + ".";
                    }
                    else
                    {
                        if (patch.Equals("") && s[i].Length < 2)
                        {
                            patch = patch + "0" + s[i];
                        }
                        else
                        {
                            patch = patch + s[i];
                        }
                    }
                }
            }

            if (newVersion.Length > 0)
            {
                // This drops the trailing dot, so "2.0." becomes "2.0" and the result is "2.0
                // (Update 090)".
                newVersion = newVersion.Substring(0, newVersion.Length - 1);
                version = newVersion + " (Update " + patch + ")";
            }

            return version;
        }


        /// <summary>
        /// Reads the computer id from the flag properties file in the temp folder. The placeholder
        /// is kept when the file or the key is missing, and also when reading throws.
        /// </summary>
        public static String getDeviceId()
        {
            String deviceId = "XXXX-XXXX-XXXX-XXXX-XXXX-XXXX-XXXX-XXXX";
            try
            {
                string folderPath = Constants.TG_TEMP_PATH + Path.DirectorySeparatorChar + "flag" + Path.DirectorySeparatorChar;
                string versionFileFullPath = folderPath + Constants.PROPERTY_FLAG_FILE_INFO;

                if (File.Exists(versionFileFullPath))
                {
                    using (PropertyOper oper = new PropertyOper(versionFileFullPath))
                    {
                        if (oper.ContainsKey(Constants.PROPERTY_FLAG_FILE_INFO_KEY_COMPUTER_ID))
                        {
                            deviceId = oper.getProperty(Constants.PROPERTY_FLAG_FILE_INFO_KEY_COMPUTER_ID, "");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.UserErr("", typeof(AppCenterConstant).Name, "", "Get current version of TG error. " + ex.ToString());
            }

            return deviceId;
        }
        public static int getProductId()
        {
            return Constants.TG_PRODUCT_ID;
        }


        public static string getServerIp(string url)
        {
            string ip = "0.0.0.0";
            try
            {
                // 避免调试时DNS查询会卡住
                if (url.StartsWith("chrome-devtools"))
                {
                    Log.SystemWarning("", typeof(AppCenterConstant).Name, "", "In debug tool mode.");
                    // URLs starting with "chrome-devtools" return this fixed string immediately,
                    // without creating a Uri and without any lookup.
                    return "9.9.9.9";
                }
                Uri uri = new Uri(url);
                string host = uri.Host;
                IPAddress _null = null;
                if (IPAddress.TryParse(host, out _null))
                {
                    ip = host;
                }
                else
                {
                    // This call blocks the calling thread until DNS answers or fails.
                    IPHostEntry addrList = Dns.GetHostEntry(uri.Host);
                    if (addrList != null && addrList.AddressList != null && addrList.AddressList.Length != 0)
                    {
                        // Only the first address in the list is used, and it may be either IPv4 or
                        // IPv6.
                        ip = addrList.AddressList[0].ToString();
                    }
                }
            }
            catch (System.Net.Sockets.SocketException _e)
            {
                if (_e.ErrorCode == 11001)
                {
                    return FLAG_HOSTNOTFOUND;
                }
            }
            return ip;
        }
        public static String getSessionId()
        {
            // The comparison is case-insensitive, so "NULL" also counts as empty. Both an empty
            // value and the text "null" are written back as "", so later callers get "" without
            // the warning being logged again.
            if (StringHelper.IsNullOrEmpty(sessionId) || StringHelper.EqualsIgnoreCase(sessionId, "null"))
            {
                Log.SystemWarning("", typeof(AppCenterConstant).Name, "", "GetSID empty. {" + sessionId + "}");
                sessionId = "";
            }
            return sessionId;
        }

        #region *** [IsVIP] 验证所需方法集 ***

        //创建并获取新一个提示成为VIP的弹窗
        private static PromptToBuyVipTip getcheckVipNewPop(DevicesMainWindow wnd)
        {
            // Any previous tip is closed first, so at most one tip created by this method is open
            // through buyVipTip at a time.
            if (buyVipTip != null)
            {
                buyVipTip.CloseWnd();
                buyVipTip = null;
            }
            buyVipTip = new PromptToBuyVipTip(wnd);
            return buyVipTip;
        }
        /// <summary>
        /// Holds the tip most recently created by getcheckVipNewPop.
        /// </summary>
        public static PromptToBuyVipTip buyVipTip;

        //检查是否VIP
        public static bool checkIsVip(DevicesMainWindow mainForm)
        {
            // A missing TGWebUserHandler instance counts as non-VIP. Whenever the user is not a
            // VIP, a purchase prompt is shown and the method returns false.
            if (TGWebUserHandler.Instance == null || !TGWebUserHandler.Instance.isVipOne())
            {
                // The prompt's owner follows the first visible window in this order: the drag
                // dialog, then the hotkey show window (which uses mainForm), then no owner.
                if (mainForm.getGameHotKeyDragDlg() != null && mainForm.getGameHotKeyDragDlg().IsVisible)
                {
                    PopupWndManager.Instance.ShowBuyVipTip(mainForm.getGameHotKeyDragDlg());
                }
                else if (mainForm.getGameHotKeyShowWnd() != null && mainForm.getGameHotKeyShowWnd().IsVisible)
                {
                    PopupWndManager.Instance.ShowBuyVipTip(mainForm);
                }
                else
                {
                    PopupWndManager.Instance.ShowBuyVipTip();
                }
                return false;
            }
            else
                return true;
        }
        //检查是否VIP【新工具栏5.35.0】
        public static bool checkIsVipNewPop(DevicesMainWindow mainForm)
        {
            // Every non-VIP call closes any earlier tip and opens a fresh one.
            if (TGWebUserHandler.Instance == null || !TGWebUserHandler.Instance.isVipOne())
            {
                getcheckVipNewPop(mainForm).ShowWnd();
                return false;
            }
            else
                return true;
        }
        //检查是否VIP
        public static bool checkIsVip(SoftwareSetting mainSetting)
        {
            // A setting object without a MainWindow is treated as non-VIP and gets the prompt.
            if (mainSetting.MainWindow == null || !TGWebUserHandler.Instance.isVipOne())
            {
                PopupWndManager.Instance.ShowBuyVipTip(mainSetting);
                return false;
            }
            else
                return true;
        }
        //检查是否VIP
        public static bool checkIsVip(SoftwareSetting mainSetting, bool isPopWnd)
        {
            if (mainSetting.MainWindow == null || !TGWebUserHandler.Instance.isVipOne())
            {
                // Passing false for isPopWnd turns this into a silent check that only returns the
                // result.
                if (isPopWnd)
                {
                    PopupWndManager.Instance.ShowBuyVipTip(mainSetting);
                }
                return false;
            }
            else
                return true;
        }
        //检查是否VIP
        public static bool checkIsVip(GameHotKeyDragDlg mainWnd)
        {
            if (TGWebUserHandler.Instance == null || !TGWebUserHandler.Instance.isVipOne())
            {
                PopupWndManager.Instance.ShowBuyVipTip(mainWnd);
                return false;
            }
            else
                return true;
        }

        //检查是否VIP
        public static bool checkIsVip(GamehotkeyDownloadListSelectWnd mainWnd)
        {
            if (TGWebUserHandler.Instance == null || !TGWebUserHandler.Instance.isVipOne())
            {
                PopupWndManager.Instance.ShowBuyVipTip(mainWnd);
                return false;
            }
            else
                return true;
        }

        #endregion

        #region *** [PayPal支付通知服务]***

        /// <summary>
        /// These are static fields, not const, so callers read their current values at run time
        /// instead of having them compiled in, and any code can reassign them.
        /// </summary>
        public static int REQUEST_USER_VIP = -1;
        public static int REQUEST_USER_VIP_FOR_HOTKEY_UPLOAD = 1;
        public static int REQUEST_USER_VIP_FOR_HOTKEY_DOWNLOAD = 2;
        public static int REQUEST_USER_VIP_FOR_CHECK = 3;
        public static int REQUEST_USER_VIP_FOR_KEY_LOCK = 4;
        public static int REQUEST_USER_VIP_FOR_SUPERHD = 5;
        public static int REQUEST_USER_VIP_FOR_DOWNLOAD_UPLOAD = 6;
        public static int PAYPAL_CLIENT_OPERATION_STEP_1 = 4;
        public static int PAYPAL_CLIENT_OPERATION_STEP_2 = 5;
        public static int PAYPAL_CLIENT_OPERATION_STEP_4 = 10;
        public static int PAYPAL_CLIENT_OPERATION_ERROR_1 = -1001;
        public static int PAYPAL_CLIENT_OPERATION_ERROR_3 = -1010;

        #region 上传错误信息到服务端       
        /// <summary>
        /// Returns at once; the upload and its retries run on a background thread, and the caller
        /// gets no result. Because the thread is a background thread, it is stopped mid-retry if
        /// the process exits.
        /// </summary>
        public static void uploadPaymentErrorToServer(string orderId, int step, int errCode, string errMsg)
        {
            Thread _thPosting = new Thread(postErrorInfoDo)
            {
                Name = "uploadPaymentError_" + orderId + "_" + step,
                IsBackground = true
            };
            // The array order must match the index casts in postErrorInfoDo: orderId, step,
            // errCode, errMsg.
            _thPosting.Start(new object[] { orderId, step, errCode, errMsg });
        }

        private static void postErrorInfoDo(object param)
        {
            String orderId = (String)(((Object[])param)[0]);
            int step = (int)(((Object[])param)[1]);
            int errCode = (int)(((Object[])param)[2]);
            String errMsg = (String)(((Object[])param)[3]);

            // The upload is posted at most 3 times, with each post starting at least 3000 ms after
            // the previous one. lastPostTime starts at 0, so the first post goes out without
            // waiting.
            int maxRetry = 3;
            int interval = 3000;  // 请求间隔时间3秒
            int retryCount = 0;
            long lastPostTime = 0;
            while ((retryCount < maxRetry))
            {
                long _now = Constants.getCurrentTimeMillis();
                // The wait covers only what is left of the interval. For example, if a post took
                // 800 ms and failed, the next pass sleeps 3000 − 800 = 2200 ms.
                if (_now - lastPostTime < interval)
                {
                    try
                    {
                        // 如果间隔不足3秒，则必须等够3秒
                        Thread.Sleep((int)(interval - _now + lastPostTime));
                    }
                    catch (Exception) { /* Nothing */  }
                }
                lastPostTime = Constants.getCurrentTimeMillis();

                String postResult = UploadErrorRequestServer(orderId, step, errCode, errMsg);
                // Only a null or empty response counts as a failure. Any non-empty body ends the
                // loop, even if it reports an error.
                if (StringHelper.IsNullOrEmpty(postResult))
                {
                    Log.UserDebug("", typeof(AppCenterConstant).Name, "", "Upload payment error info. and retry times - { " + retryCount + " }.");
                    retryCount++;
                }
                else
                {
                    break;
                }
            }
            // retryCount reaches 3 only when all three posts failed.
            if (retryCount >= maxRetry)
            {
                Log.UserErr("", typeof(AppCenterConstant).Name, "", "uploadPaymentError - Many attempts to upload failed.");
            }
        }
        /// <summary>
        /// The body records the local clock time as "yyyy-MM-dd HH:mm:ss" and always sends uid 0.
        /// It is posted as JSON text using the GET timeout constant.
        /// </summary>
        private static String UploadErrorRequestServer(string orderId, int step, int errCode, string errMsg)
        {
            JObject params_Obj = new JObject();
            params_Obj.Add("order_id", orderId);
            params_Obj.Add("step", step);
            params_Obj.Add("time", System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            params_Obj.Add("google_purchase_state", errCode);
            params_Obj.Add("google_purchase_message", errMsg);
            params_Obj.Add("uid", 0);
            params_Obj.Add("product_id", "paypal");

            String resultStr = HttpHelper.HttpPost(tgPaymentErrorUrl, params_Obj.ToString(), Constants.TG_HTTP_GET_TIMEOUT);
            Log.UserDebug("", typeof(AppCenterConstant).Name, "", "uploadPaymentError - Request the url=" + tgPaymentErrorUrl + ",   param=" + params_Obj.ToString());
            Log.UserDebug("", typeof(AppCenterConstant).Name, "", "uploadPaymentError - Response the reslutStr=" + resultStr);

            return resultStr;
        }
        #endregion 上传错误信息到服务端

        #region PayPal International Webservice

        /// <summary>
        /// Does nothing when there is no current order id. Otherwise it posts a fixed "start"
        /// message on a background thread and returns immediately.
        /// </summary>
        public static void startPayStepToServer(DevicesMainWindow mainForm)
        {
            if (StringHelper.IsNullOrEmpty(AppCenterJsCallbackHandler.CURRENT_ORDER_ID))
            {// 当前默认值     
                Log.SystemWarning("", typeof(AppCenterConstant).Name, "", "startPayStep - Find invalid order.");
                return;
            }
            Thread thPost = new Thread(() =>
            {
                // 发送请求  
                int _maxRetry = 3, _now = 0;
                bool res = false;
                JObject requestBody = getPayPostJson(mainForm, "Browser call start payment.");
                // The body is built once before the loop, so every retry sends the same content.
                // The loop makes at most 3 attempts, 200 ms apart, and stops at the first success.
                while (!res && _now < _maxRetry)
                {
                    Log.SystemDebug("", typeof(AppCenterConstant).Name, "", "startPayStepToServer posting - now=" + _now + " flag=" + res);
                    res = postPayStepToServer(tgPaymentErrorUrl, requestBody);
                    if (!res)
                    {
                        // 任务失败且重试次数不足时
                        Thread.Sleep(TimeSpan.FromMilliseconds(200));
                        _now += 1;
                    }
                }
                Log.SystemDebug("", typeof(AppCenterConstant).Name, "", "startPayStepToServer finished - now=" + _now + " flag=" + res);
            })
            {
                IsBackground = true
            };
            thPost.Start();
        }
        /// <summary>
        /// Same flow as startPayStepToServer, except that the caller's msg becomes the reported
        /// message.
        /// </summary>
        public static void onPayStepToServer(DevicesMainWindow mainForm, String msg)
        {
            if (StringHelper.IsNullOrEmpty(AppCenterJsCallbackHandler.CURRENT_ORDER_ID))
            {// 当前默认值  
                Log.SystemWarning(mainForm?.DevViewModel?.DevModel?.DevSerial, typeof(AppCenterConstant).Name, "", "onPayStep - Find invalid order.");
                return;
            }
            Thread thPost = new Thread(() =>
            {
                // 发送请求  
                int _maxRetry = 3, _now = 0;
                bool res = false;
                JObject requestBody = getPayPostJson(mainForm, msg);
                while (!res && _now < _maxRetry)
                {
                    Log.SystemDebug(mainForm?.DevViewModel?.DevModel?.DevSerial, typeof(AppCenterConstant).Name, "", "onPayStepToServer posting - now=" + _now + " flag=" + res + " msg=" + msg);
                    res = postPayStepToServer(tgPaymentErrorUrl, requestBody);
                    if (!res)
                    {
                        // 任务失败且重试次数不足时
                        Thread.Sleep(TimeSpan.FromMilliseconds(200));
                        _now += 1;
                    }
                }
                Log.SystemDebug(mainForm?.DevViewModel?.DevModel?.DevSerial, typeof(AppCenterConstant).Name, "", "onPayStepToServer finished - now=" + _now + " flag=" + res + " msg=" + msg);
            })
            {
                IsBackground = true
            };
            thPost.Start();
        }
        /// <summary>
        /// Same flow as startPayStepToServer, but the message marks the end of the payment.
        /// </summary>
        public static void finishedPayStepToServer(DevicesMainWindow mainForm)
        {
            if (StringHelper.IsNullOrEmpty(AppCenterJsCallbackHandler.CURRENT_ORDER_ID))
            {// 当前默认值  
                Log.SystemWarning(mainForm?.DevViewModel?.DevModel?.DevSerial, typeof(AppCenterConstant).Name, "", "finishedPayStep - Find invalid order.");
                return;
            }
            Thread thPost = new Thread(() =>
            {
                // 发送请求  
                int _maxRetry = 3, _now = 0;
                bool res = false;
                JObject requestBody = getPayPostJson(mainForm, "Browser call finished payment.");
                while (!res && _now < _maxRetry)
                {
                    Log.SystemDebug(mainForm?.DevViewModel?.DevModel?.DevSerial, typeof(AppCenterConstant).Name, "", "finishedPayStepToServer posting - now=" + _now + " flag=" + res);
                    res = postPayStepToServer(tgPaymentErrorUrl, requestBody);
                    if (!res)
                    {
                        // 任务失败且重试次数不足时
                        Thread.Sleep(TimeSpan.FromMilliseconds(200));
                        _now += 1;
                    }
                }
                Log.SystemDebug(mainForm?.DevViewModel?.DevModel?.DevSerial, typeof(AppCenterConstant).Name, "", "finishedPayStepToServer finished - now=" + _now + " flag=" + res);
            })
            {
                IsBackground = true
            };
            thPost.Start();
        }
        /// <summary>
        /// Builds the report body with fixed step 4, state 0 and uid 0. The order id is read from
        /// AppCenterJsCallbackHandler at the moment the body is built on the worker thread.
        /// </summary>
        private static JObject getPayPostJson(DevicesMainWindow mainForm, String msg)
        {
            JObject _reqJson = new JObject();
            _reqJson.Add("order_id", AppCenterJsCallbackHandler.CURRENT_ORDER_ID);
            _reqJson.Add("google_purchase_state", 0);
            _reqJson.Add("step", 4);
            _reqJson.Add("uid", 0);
            _reqJson.Add("product_id", "google");
            _reqJson.Add("deviceStatus", mainForm.IsDeviceConnected());
            // Device details are added only while a device is connected. Any exception in this
            // block is swallowed, so the body may carry "version" but lack the fields that come
            // after it.
            if (mainForm.IsDeviceConnected())
            {// 可能会抛出异常
                try
                {
                    _reqJson.Add("version", getTGVersion());
                    if (mainForm.DevViewModel != null)
                    {
                        _reqJson.Add("sdkVersion", mainForm?.DevViewModel?.DevModel?.DevSDKVersion);
                        _reqJson.Add("model", mainForm?.DevViewModel?.DevModel?.DevModel);
                        _reqJson.Add("brand", mainForm?.DevViewModel?.DevModel?.DevBrand);
                    }
                }
                catch (Exception) { /*Nothing*/ }
            }
            // The "[Client] " prefix is put in front of every message this builder sends.
            _reqJson.Add("google_purchase_message", "[Client] " + msg);
            return _reqJson;
        }
        /// <summary>
        /// A post counts as successful only when the reply is non-empty, is not the literal "null",
        /// and parses as a JSON object. No field of that object is checked. A JSON array fails the
        /// cast and plain text fails to parse; both are caught and return false.
        /// </summary>
        private static bool postPayStepToServer(String url, JObject param)
        {
            String reslutStr = HttpHelper.HttpPost(url, param.ToString(), Constants.TG_HTTP_GET_TIMEOUT);
            Log.SystemDebug("", typeof(AppCenterConstant).Name, "", "postPayStep- Response the reslutStr=" + reslutStr + "   param=" + param.ToString());
            if (!StringHelper.IsNullOrEmpty(reslutStr) && !"null".Equals(reslutStr))
            {// 服务端判定接收成功
                try
                {
                    JObject _resJson = (JObject)JsonConvert.DeserializeObject(reslutStr);
                    if (!StringHelper.IsNullOrEmpty(_resJson))
                    {
                        Log.SystemDebug("", typeof(AppCenterConstant).Name, "", "postPayStep - success.");
                        return true;
                    }
                }
                catch (Exception e)
                {
                    Log.SystemErr("", typeof(AppCenterConstant).Name, "", "postPayStep - Exception. " + e.ToString());
                }
            }
            Log.SystemInfo("", typeof(AppCenterConstant).Name, "", "postPayStep - request failed. " + reslutStr);
            return false;
        }

        //取消支付
        public static void DisconnectPaySocket(DevicesMainWindow mainForm)
        {
            // Does nothing when the window has no ConnectControlManager.
            if (mainForm.ConnectControlManager != null)
            {
                mainForm.ConnectControlManager.DisconnectGooglePurchase();
            }
        }
        #endregion

        #endregion [PayPal支付通知服务]

        #endregion

        #region 快捷键-上传/下载切换

        public static string APPCENTER_DOWNLOAD_TO_LOCAL_NO_REMIND = "APPCENTER_DOWNLOAD_TO_LOCAL_NO_REMIND";
        public static string ADB_INSTALL_SDCARD = "-s", ADB_INSTALL_MEMORY = "-f";

        #endregion
    }
}
