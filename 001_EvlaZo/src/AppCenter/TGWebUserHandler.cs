/*
 * Keeps the signed-in user's membership state in step with the membership server, the embedded web
 * page and connected phones. One shared instance comes from Instance, and Register must hand it
 * the pages manager and start the periodic timer before other calls. Page callbacks
 * (checkUserAccount, checkUserStatus, updateCheckTime) and the timers feed account names or
 * encrypted JSON into doHandlerForVipData, which sets isSvip and the session fields and then
 * pushes a login status to AppCenterWebBrowser and refreshes windows through executeMethod. The
 * shared flags isJsValid and chkuline gate checkV, so once a check marks the state invalid, no
 * code counts as a membership until those flags are reset. Phone-side verification runs through a
 * retry timer, and its answers come back through doMobileReply.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Windows;
using System.Windows.Threading;
using EvlaZo.AppCenter.Event;
using EvlaZo.Common;
using EvlaZo.Helper;
using Timer = System.Timers.Timer;
using ElapsedEventArgs = System.Timers.ElapsedEventArgs;
using System.Threading.Tasks;

namespace EvlaZo.AppCenter
{
    public class TGWebUserHandler
    {
        /// <summary>
        /// Sent as client_type by getReqUserInfoParams: the desktop value goes with timer and
        /// page-driven requests, and the phone value goes with the requests handed to a device's
        /// CheckMVStatus.
        /// </summary>
        public static int CLIENT_REQ_TYPE_PC = 0;
        public static int CLIENT_REQ_TYPE_APK = 1;
        /// <summary>
        /// Interval in ms of the main check timer, one hour by default. It is static, so every
        /// access shares it: Register shortens it for the international build, updateCheckTime can
        /// replace it once with a server value, and InitTimer caps it at maxPeriod.
        /// </summary>
        public static int period = 3600000;
        /// <summary>
        /// Upper bound for period, in ms; a larger value is lowered to this before the timer is
        /// built.
        /// </summary>
        public static int maxPeriod = 7200000;
        /// <summary>
        /// Lower bound in ms for a server-supplied period: updateCheckTime accepts only values
        /// strictly greater than this.
        /// </summary>
        public static int delay = 60000;

        /// <summary>
        /// Lazily created single instance guarded by LockHelper in Instance.
        /// </summary>
        private static TGWebUserHandler _instance;
        private static readonly object LockHelper = new object();

        /// <summary>
        /// Set by Register. executeMethod and doHandlerForVipData dereference it, so Register must
        /// run before any path reaches them.
        /// </summary>
        private EvlaZo.Pages.ConncetPages.ConnectPagesManager _connectPagesManager;

        /// <summary>
        /// Account name as received from the page; read through getAccount, which turns null or the
        /// literal "null" into an empty string.
        /// </summary>
        private string account = "";
        /// <summary>
        /// Last membership code from the server or page; -1 marks a cleared state. isVip and
        /// isVipOne test it through the encrypted comparison rather than by value.
        /// </summary>
        private int isSvip = -1;
        private string nickName;
        //邮箱
        private string email;
        private string sessionCode;
        private string sessionId;
        private string sessionClientId;
        /// <summary>
        /// Stored as text and echoed back to the server as vip_timeout_check in each request body.
        /// </summary>
        private string vipTimeoutCheck;
        /// <summary>
        /// JSON key read by UpdateBindMobileState to set IsBlackList.
        /// </summary>
        private string BlackListStateField = "is_black_list";
        private bool isBlackList;
        private string mobile = "";
        /// <summary>
        /// JSON key read by UpdateBindMobile to set Mobile.
        /// </summary>
        private string BindMobileField = "telphone";
        //状态码：0未登录、1已登录、2虚拟币体验
        public const int LOGIN_STATUS_LOGINED = 1;
        public const int LOGIN_STATUS_UNLOGIN = 0;
        public const int LOGIN_STATUS_VIP = 2;
        //----
        private bool isNeedUpdateReqPeriod = true;
        /// <summary>
        /// Set whenever a check finds the state invalid. While true, checkV and isVipOne return
        /// false, so isVip is false for any code. Only setCheckNow clears it.
        /// </summary>
        private bool chkuline = false;
        //循环更新
        Timer checkTimer;
        //循环更新(仅用于手机管理显示鼠标状态的检查,X)
        Timer checkMobileTimer;
        /// <summary>
        /// Called from executeMethod only when the operation is REQUEST_USER_VIP_FOR_CHECK.
        /// </summary>
        private ITGWebUserCheckVip vipAndLoginForCheck;
        /// <summary>
        /// Optional callback asked to re-check the phone mouse display after a status change in
        /// doHandlerForVip.
        /// </summary>
        private ITGWebUserVipForShowMouseOnMoblie vipForShowMouse;
        //初始窗口检查状态
        private bool checkNow = true;
        /// <summary>
        /// Cleared when a decrypted page string fails DesUtil.checkCode; set again by
        /// updateCheckTime or by a page-sourced doHandlerForVipData. While false, checkV and
        /// isVipOne report no membership.
        /// </summary>
        private bool isJsValid = true;

        /// <summary>
        /// Number of tries for the membership POST in DoTimerRun and getUserVipInfo; a try counts
        /// as failed only when HttpPost returns null.
        /// </summary>
        Int32 RETRY_REQ_COUNT = 3;
        Int32 RETRY_REQ_MIN_TIME = 10000;
        //
        private long checkVStoredTime = 0L;
        private Int32 checkVInterval = 3000;
        //
        private Int32 curChkCount = 1;
        /// <summary>
        /// Stamped by setCheckNow. An empty account or status arriving within pageBufferInterval ms
        /// afterwards is ignored, because the page may not have reported the user yet.
        /// </summary>
        private long pageBufferTime = 0L;
        private Int32 pageBufferInterval = 3000;
        //
        private string codeOvu = "0P5RbaZ9ml8="; //0
        private string codeSvu = "wVp/KEYnVKg="; //1

        /// <summary>
        /// One-shot guards for doCheckMobileV: the first blocks starting a second member check
        /// while one is running, and the second blocks repeating the non-member request.
        /// </summary>
        private bool isOnMobileVCheck = false;
        private bool isOnMobileNVCheck = false;
        private int curMobileChkCount = 0;

        /// <summary>
        /// Captured when the instance is built, so Instance must first be read on a thread that has
        /// a synchronization context; FromCurrentSynchronizationContext throws
        /// InvalidOperationException otherwise.
        /// </summary>
        private readonly TaskScheduler _syncContextTaskScheduler = TaskScheduler.FromCurrentSynchronizationContext();

        /// <summary>
        /// Snapshot of the code and request body taken when a phone member check starts, reused by
        /// the non-member branch of doCheckMobileV and cleared by switchToNotVip.
        /// </summary>
        private int tempVs = -1;
        private string tempVStr = "";

        //进入虚拟币体验状态下，直至用户未进行操作时间长度，主动检查是否到时间
        private Int32 VipBufferTime = 30 * 60 * 1000; // 30分钟
        /// <summary>
        /// Start in ms of the current grace window; 0 means no window is running.
        /// CheckVipBufferTime sets it, and switchToVip, doHandlerForVip and a successful ping in
        /// VipBufferTimerRun reset it.
        /// </summary>
        private long VipUseCurrentTime = 0L;
        /// <summary>
        /// Interval of VipBufferTimer: every 30 s it checks whether the 30 min grace window has run
        /// out.
        /// </summary>
        public Int32 VipBufferCheckPeriod = 30 * 1000; // 每次半分钟检查一次

        public static TGWebUserHandler Instance
        {
            get
            {
                // Fast path without locking once the instance exists.
                if (_instance != null)
                {
                    return _instance;
                }

                lock (LockHelper)
                {
                    // Tested again inside the lock, so two threads that both saw null at the first
                    // test still end up sharing one instance.
                    _instance = _instance ?? (new TGWebUserHandler());
                }

                return _instance;
            }
        }

        /// <summary>
        /// Must be called before the timer-driven or page-driven checks. A second call rebuilds the
        /// timer with the current period; for the international build that period is 15 × 60 × 1000
        /// = 900000 ms.
        /// </summary>
        public void Register(EvlaZo.Pages.ConncetPages.ConnectPagesManager connectPagesManager)
        {
            _connectPagesManager = connectPagesManager;
            //国际版检查time
            if (EvlaZo.Common.Constants.International)
            {
                period = 15 * 60 * 1000; //15 * 60 * 1000 - 15分钟
            }

            InitTimer();
        }

        private void ShowMessageDialog(string str)
        {

        }

        /// <summary>
        /// 定时检查;Vip有效性
        /// </summary>
        private void InitTimer()
        {
            // Clamps before building the timer; for example, a period of 10800000 ms becomes
            // 7200000 ms.
            if (period > maxPeriod)
            {
                period = maxPeriod;
            }

            try
            {
                // The cached timer keeps the interval it was built with, so it is discarded here
                // to make GetTimer build one with the current period.
                closeTimer();
                GetTimer().Start();
                
            }
            catch (Exception e)
            {
                Log.UserErr("", GetType().Name, "", "init timer error." + e.ToString());
            }
        }

        private Timer timer = null;
        /// <summary>
        /// Builds the timer on first use and reads period only at that moment. Setting Enabled
        /// already starts it, so the later Start call has no further effect.
        /// </summary>
        private System.Timers.Timer GetTimer()
        {

            if (timer == null)
            {
                timer = new Timer();
                timer.Enabled = true;
                timer.Interval = period;
                timer.Elapsed += DoTimerRun;
            }
            return timer;
        }

        /// <summary>
        /// Runs on each main timer tick. After the network validity check, a background thread
        /// posts the user parameters, unwraps status "0", an empty message, result and the
        /// encrypted "s" payload, and upgrades when the decrypted is_svip passes checkV. A
        /// non-empty reply that yields no valid code downgrades a current member with status 1, and
        /// an empty account or an exception downgrades with status 0.
        /// </summary>
        private void DoTimerRun(object source, ElapsedEventArgs e)
        {
            if (!doVvalidityCheck())
            {
                return;
            }
            // Work moves to its own background thread because up to three posts with a 10 s
            // timeout and 1 s sleeps can take about 33 s; IsBackground keeps it from holding the
            // process open.
            System.Threading.Thread thread01 = new System.Threading.Thread(() =>
            {
                try
                {
                    // With an empty account, the inner block is skipped and control reaches the
                    // status 0 downgrade at the end.
                    if (!StringHelper.IsNullOrEmpty(getAccount()))
                    {
                        string result = null;
                        int reqCount = 0;
                        while (reqCount < RETRY_REQ_COUNT)
                        {
                            result = HttpHelper.HttpPost(AppCenterConstant.appCenterUserVipUrl, getReqUserInfoParams(CLIENT_REQ_TYPE_PC), 10000);
                            if (result == null)
                            {
                                Log.UserInfo("", GetType().Name, "", "Timer for check vip status and retry getting vip information times - { " + reqCount + " }.");
                                reqCount++;
                                System.Threading.Thread.Sleep(1000);
                            }
                            else
                            {
                                break;
                            }
                        }

                        // Reached only when all three tries returned null. result is then null, so
                        // both the parsing and the later downgrade test are skipped, and the
                        // current state stays as it was.
                        if (reqCount >= RETRY_REQ_COUNT)
                        {
                            Log.UserErr("", GetType().Name, "", "initTimer - Over the maximum number of checks, forced offline.");
                        }

                        if (!StringHelper.IsNullOrEmpty(result) && !"null".Equals(result))
                        {
                            try
                            {
                                JObject json = JObject.Parse(result);
                                if (json != null)
                                {
                                    if (json.ContainsKey("status"))
                                    {
                                        if (json.GetValue("status").ToString().Equals("0"))
                                        {
                                            if (json.ContainsKey("message") && StringHelper.IsNullOrEmpty(json.GetValue("message").ToString()))
                                            {
                                                if (json.ContainsKey("result"))
                                                {
                                                    // The result value is itself JSON text and is parsed
                                                    // a second time.
                                                    json = JObject.Parse(json.GetValue("result").ToString());

                                                    if (json != null && json.ContainsKey("s"))
                                                    {
                                                        // The payload sits encrypted under "s"; a missing
                                                        // value is decrypted from an empty string.
                                                        string tmpResult = DesUtil.Decrypt(json.GetValue("s")?.ToString() ?? "");
                                                        if (!StringHelper.IsNullOrEmpty(tmpResult) && !"null".Equals(tmpResult))
                                                        {
                                                            json = JObject.Parse(tmpResult);
                                                            email = json.GetValue("email").ToString();
                                                            int tmpVip = StringHelper.ParseInt(json.GetValue("is_svip").ToString(), 0);
                                                            UpdateBindMobileState(json);
                                                            // A true return stops here. isVip is still checked
                                                            // so an existing membership is not switched again,
                                                            // and the upgrade is refused while either invalidity
                                                            // flag is set.
                                                            if (checkV(tmpVip, true))
                                                            {
                                                                if (isJsValid && !chkuline && !isVip())
                                                                {
                                                                    switchToVip(tmpVip);
                                                                }
                                                                return;
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            catch (Exception z)
                            {
                                Log.SystemErr("", GetType().Name, "", "doTimerRun Exception. " + z.ToString());
                            }
                        }

                        // A reply arrived but no valid membership code was reached. chkuline is
                        // set before switchToNotVip, so checkV keeps failing until setCheckNow
                        // clears it.
                        if (!StringHelper.IsNullOrEmpty(result) && isVip())
                        {
                            Log.UserWarning("", GetType().Name, "", "tgwhandler vfo - 1. tmcheck invalid.");
                            chkuline = true;
                            switchToNotVip(1);
                        }
                        return;
                    }
                }
                catch (Exception z)
                {
                    Log.UserErr("", GetType().Name, "", "TGWebUserHandler - Timer run error.  " + z.ToString());
                }

                //账号为空或检查出现异常时，禁用所有相关功能
                if (isVip())
                {
                    // 0 reports not logged in, unlike the status 1 used when a reply was simply
                    // invalid.
                    switchToNotVip(0);
                }
            });

            thread01.IsBackground = true;
            thread01.Start();
        }

        /// <summary>
        /// Disposes the main timer and drops the reference so the next GetTimer call builds a fresh
        /// one; errors from Close are swallowed.
        /// </summary>
        public void closeTimer()
        {
            try
            {
                if (timer != null)
                {
                    timer.Close();
                    timer = null;
                }
            }
            catch (Exception)
            {
              
            }
        }

        /// <summary>
        /// Central downgrade. CheckVipBufferTime can defer it during the grace window; otherwise it
        /// picks a message by server ping, clears the stored code and retry snapshot, and reports
        /// loginState (0 not logged in, 1 logged in) to the browser.
        /// </summary>
        private void switchToNotVip(int loginState)
        {
            if (!CheckVipBufferTime())
            {
                return;
            }

            if (isVipOne())
            {
                //本地网络Ping服务器是ping通的,需要验证与服务器网络通信是否ok
                if (CheckServerPing().Result)
                {
                    ShowMessageDialog(CommonHelper.GetLanguageStr("tg.game.vip.invalid.tip1"));
                }
                else
                {
                    ShowMessageDialog(CommonHelper.GetLanguageStr("tg.game.vip.invalid.tip2"));
                }
            }

            Log.UserInfo("", GetType().Name, "", "stnv - { " + loginState + " }.");
            isSvip = -1;
            tempVs = -1;
            tempVStr = "";
            AppCenterWebBrowser.Instance.SwichLoginStatus(loginState);
            // Always refreshes with REQUEST_USER_VIP, whatever operation led to the downgrade.
            executeMethod(AppCenterConstant.REQUEST_USER_VIP);
        }

        private void switchToVip(int vipState)
        {
            // Clearing the grace start means a later downgrade attempt opens a new 30 min window
            // instead of reusing an old one.
            VipUseCurrentTime = 0L;

            Log.UserInfo("", GetType().Name, "", "stv - { " + vipState + " }.");
            isSvip = vipState;
            AppCenterWebBrowser.Instance.SwichLoginStatus(TGWebUserHandler.LOGIN_STATUS_VIP);
        }

        /// <summary>
        /// Same as updateUserInfo but on a background thread, so the caller does not wait for the
        /// validity check or the refresh.
        /// </summary>
        public void synUserInfo(int operation)
        {
            System.Threading.Thread thread01 = new System.Threading.Thread(() =>
            {
                updateUserInfo(operation);
            });

            thread01.IsBackground = true;
            thread01.Start();
        }

        /// <summary>
        /// When an account is known, the request goes through getUserVipInfo, which throttles and
        /// runs on its own thread. Otherwise the code is cleared and status 0 is reported at once.
        /// The downgrade after the try block runs only when an exception escaped.
        /// </summary>
        public void updateUserInfo(int operation)
        {
            if (!doVvalidityCheck())
            {
                return;
            }
            try
            {
                Log.UserDebug("", GetType().Name, "", "updateUserInfo - { " + DesUtil.Encrypt(getAccount()) + " }.");
                if (!StringHelper.IsNullOrEmpty(getAccount()))
                {
                    getUserVipInfo(operation);
                }
                else
                {
                    isSvip = -1;
                    AppCenterWebBrowser.Instance.SwichLoginStatus(0);
                    executeMethod(operation);
                }
                return;
            }
            catch (Exception)
            {
            }

            if (isVip())
            {
                if (!StringHelper.IsNullOrEmpty(getAccount()))
                {
                    switchToNotVip(1);
                }
                else
                {
                    switchToNotVip(0);
                }
            }
        }

        /// <summary>
        /// Throttled by checkVInterval. With the last accepted call at 10000 ms, a call at 12000 ms
        /// returns at once (2000 &lt; 3000), while one at 13000 ms goes ahead. The timestamp is
        /// stored before the request, so a failed request also counts.
        /// </summary>
        private void getUserVipInfo(int operation)
        {
            long curTime = Constants.getCurrentTimeMillis();
            if ((curTime - checkVStoredTime) < checkVInterval)
            {
                return;
            }
            checkVStoredTime = curTime;

            System.Threading.Thread thread01 = new System.Threading.Thread(() =>
            {
                try
                {
                    int reqCount = 0;
                    string result = null;
                    while (reqCount < RETRY_REQ_COUNT)
                    {
                        result = HttpHelper.HttpPost(AppCenterConstant.appCenterUserVipUrl, getReqUserInfoParams(CLIENT_REQ_TYPE_PC), 10000);
                        if (result == null)
                        {
                            Log.UserInfo("", GetType().Name, "", "request getting vip information times - { " + reqCount + " }.");
                            reqCount++;
                            System.Threading.Thread.Sleep(1000);
                        }
                        else
                        {
                            break;
                        }
                    }
                    if (reqCount >= RETRY_REQ_COUNT)
                    {
                        Log.UserErr("", GetType().Name, "", "getvinfo - Over the maximum number of checks, forced offline.");
                    }

                    // After three null replies, result is null; doHandlerForVipData then takes its
                    // empty branch and reports not logged in.
                    doHandlerForVipData(result, operation, true);
                }
                catch (Exception e)
                {
                    Log.UserErr("", GetType().Name, "", "getUserVipInfo - thread error.  " + e.ToString());
                }

            });

            thread01.IsBackground = true;
            thread01.Start();
        }

        /// <summary>
        /// Receives the account name from the page. The field is overwritten before the buffer
        /// test, so even an ignored empty value clears the account for later getAccount calls.
        /// </summary>
        public void checkUserAccount(string reslutStr, int operation)
        {
            try
            {
                account = reslutStr;
                if (StringHelper.IsNullOrEmpty(getAccount()))
                {
                    // An empty account right after a page switch is ignored, so a page still
                    // loading does not log the user out.
                    if (Constants.getCurrentTimeMillis() - pageBufferTime < pageBufferInterval)
                    {
                        return;
                    }
                    isSvip = -1;
                    AppCenterWebBrowser.Instance.SwichLoginStatus(0);
                    executeMethod(operation);
                }
                return;
            }
            catch (Exception ex)
            {
                Log.SystemErr("", GetType().Name, "", "Check User Account Err. " + ex.Message);

            }
            if (isVip())
            {
                if (!StringHelper.IsNullOrEmpty(getAccount()))
                {
                    switchToNotVip(1);
                }
                else
                {
                    switchToNotVip(0);
                }
            }
        }

        private void doHandlerForVip(int operation)
        {
            // Invoke runs the status change on the UI thread and waits for it to finish, because
            // it touches the browser and windows.
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                if (isVip())
                {
                    // A confirmed membership ends any running grace window.
                    VipUseCurrentTime = 0L;
                    AppCenterWebBrowser.Instance.SwichLoginStatus(TGWebUserHandler.LOGIN_STATUS_VIP);
                    vipForShowMouse?.CheckShowMouseOnMoblie();
                }
                else
                {
                    if (StringHelper.IsNullOrEmpty(getAccount()))
                    {
                        AppCenterWebBrowser.Instance.SwichLoginStatus(TGWebUserHandler.LOGIN_STATUS_UNLOGIN);
                    }
                    else
                    {
                        AppCenterWebBrowser.Instance.SwichLoginStatus(TGWebUserHandler.LOGIN_STATUS_LOGINED);
                        vipForShowMouse?.CheckShowMouseOnMoblie();
                    }
                }

                executeMethod(operation);
            }));
        }

        /// <summary>
        /// Receives the encrypted status JSON from the page. A decrypted string that fails
        /// checkCode marks both flags invalid and is passed on as null, which reports not logged
        /// in. On the first member result after setCheckNow(true), it starts a one-minute follow-up
        /// timer.
        /// </summary>
        public void checkUserStatus(string reslutStr, int operation)
        {
            try
            {
                if (!StringHelper.IsNullOrEmpty(reslutStr) && !"null".Equals(reslutStr))
                {
                    reslutStr = DesUtil.Decrypt(reslutStr);
                    if (!DesUtil.checkCode(reslutStr))
                    {
                        Log.UserWarning("", GetType().Name, "", "tgwhandler vfo - 2. js scode invalid.");
                        isJsValid = false;
                        chkuline = true;
                        reslutStr = null;
                    }
                }
                else
                {
                    //刚切到其它页面之后几秒没有获取到账户名，则不处理
                    if (Constants.getCurrentTimeMillis() - pageBufferTime < pageBufferInterval)
                    {
                        return;
                    }
                }
                Log.UserDebug("", GetType().Name, "", ">>>Get web user. " + reslutStr);
                doHandlerForVipData(reslutStr, operation, false);
                // After doHandlerForVipData has run, isVip reflects the new code. The follow-up is
                // armed only once per setCheckNow(true).
                if (isCheckNow() && isVip())
                {
                    if (!doVvalidityCheck())
                    {
                        return;
                    }
                    // With the count reset to 1, ticks at 60 s and 120 s each call updateUserInfo,
                    // and the second tick closes the timer (count 3 > 2).
                    curChkCount = 1;
                    // Besides clearing the flag, this stamps pageBufferTime and clears chkuline.
                    setCheckNow(false);
                    try
                    {
                        closeCheckTimer();
                        getCheckTimer(operation).Start();
                    }
                    catch (Exception e)
                    {
                        Log.UserErr("", GetType().Name, "", "check user status Exception.  " + e.ToString());
                        // If the follow-up timer cannot start, the user is downgraded with status
                        // 0.
                        doNetUnconnectable();
                    }
                }
                return;
            }
            catch (Exception)
            {
            }

            if (isVip())
            {
                if (!StringHelper.IsNullOrEmpty(getAccount()))
                {
                    switchToNotVip(1);
                }
                else
                {
                    switchToNotVip(0);
                }
            }
        }

        //首次启动会获取，其他时间不再获取
        public void updateCheckTime(string reslutStr)
        {
            // Only the first decodable reply that carries vip_timeout_check is used. For example,
            // 1800000 is larger than delay and differs from period, so the timer is rebuilt at 30
            // min, while 30000 leaves period unchanged but is still stored for requests.
            if (isNeedUpdateReqPeriod)
            {
                try
                {
                    if (!StringHelper.IsNullOrEmpty(reslutStr) && !"null".Equals(reslutStr))
                    {
                        reslutStr = DesUtil.Decrypt(reslutStr);
                        JObject json = JObject.Parse(reslutStr);
                        if (json != null)
                        {
                            isJsValid = true;
                            if (json.ContainsKey("vip_timeout_check"))
                            {
                                // A missing or non-numeric value parses to 0, which fails the
                                // delay test and is stored as "0".
                                int newPeriod = StringHelper.ParseInt(json.GetValue("vip_timeout_check")?.ToString() ?? "", 0);
                                Log.UserInfo("", GetType().Name, "", "ChromiumWebBrowser: the received vip_timeout_check is [ " + newPeriod + " ], period = { " + period + " }.");
                                // Cleared as soon as the key is present, even when the value is
                                // rejected.
                                isNeedUpdateReqPeriod = false;
                                //大于最小间隔且与当前不同时重设定时器频率
                                if (newPeriod > delay && newPeriod != period)
                                {
                                    period = newPeriod;
                                    InitTimer();
                                }
                                setVipTimeoutCheck(newPeriod.ToString() ?? "");
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        public bool isCheckNow()
        {
            return checkNow;
        }

        public void setCheckNow(bool checkNow)
        {
            this.checkNow = checkNow;
            pageBufferTime = Constants.getCurrentTimeMillis();
            chkuline = false;
        }

        /// <summary>
        /// The handler captures operation when the timer is built, so the caller closes any old
        /// timer first to make a new operation take effect.
        /// </summary>
        private Timer getCheckTimer(int operation)
        {
            if (checkTimer == null)
            {
                checkTimer = new Timer();
                checkTimer.Enabled = true;
                checkTimer.Interval = 1000 * 60; //一分钟
                checkTimer.Elapsed += delegate (object s, ElapsedEventArgs e) { doCheckTimerRun(s, e, operation); };
            }

            return checkTimer;
        }

        /// <summary>
        /// Each minute it refreshes through updateUserInfo, and it stops once the run count passes
        /// 2.
        /// </summary>
        private void doCheckTimerRun(object source, ElapsedEventArgs e, int operation)
        {
            updateUserInfo(operation);
            curChkCount++;
            if (curChkCount > 2)
            {
                closeCheckTimer();
            }
        }

        /// <summary>
        /// Disposes the follow-up timer and resets its count, so the next arming starts from 1
        /// again.
        /// </summary>
        private void closeCheckTimer()
        {
            try
            {
                if (checkTimer != null)
                {
                    checkTimer.Close();
                    checkTimer = null;
                    curChkCount = 1;
                }
            }
            catch (Exception)
            {
               
            }
        }

        /// <summary>
        /// Handles JSON from the server (isNetReq true) or from the page (false). It applies trial
        /// and popup settings, the connection limit and session fields, checks the session id, then
        /// reads the membership code. Only a successful parse returns early through
        /// doHandlerForVip; other outcomes downgrade a current member, and an empty input reports
        /// not logged in.
        /// </summary>
        private void doHandlerForVipData(string reslutStr, int operation, bool isNetReq)
        {
            if (!StringHelper.IsNullOrEmpty(reslutStr) && !"null".Equals(reslutStr))
            {
                try
                {
                    JObject json = JObject.Parse(reslutStr);
                    if (json != null)
                    {
                        if (!isNetReq)
                        {
                            // A page payload that parses as JSON restores trust in page data.
                            isJsValid = true;
                        }

                        // -11 stays when the key is absent. A present but non-numeric value
                        // becomes 0, because TryParse zeroes its out argument on failure. Both
                        // this value and fku are only logged here.
                        int trial_status = -11;
                        //解析购墨体验
                        if (json.ContainsKey("trial_status"))
                        {
                            Int32.TryParse(json.GetValue("trial_status").ToString(), out trial_status);
                            Log.SystemInfo("", GetType().Name, "", ">>>Get web tls=" + trial_status);
                        }

                        //解析购墨免登录有效期
                        int fku = -11;
                        if (json.ContainsKey("fku"))
                        {
                            Int32.TryParse(json.GetValue("fku").ToString(), out fku);
                            Log.SystemInfo("", GetType().Name, "", ">>>Get web fku=" + fku);
                        }
                        //解析半价弹窗的规则定义
                        int bvt = 2;
                        if (json.ContainsKey("bvt"))
                        {
                            Int32.TryParse(json.GetValue("bvt").ToString(), out bvt);
                            Log.SystemInfo("", GetType().Name, "", ">>>Get web bvt=" + bvt);
                        }
                        if (_connectPagesManager.ConnectManagerWnd != null && _connectPagesManager.ConnectManagerWnd.BuyVipNotice != null)
                        {
                            // -1 and 1 are passed through, with 1 also re-arming the popup; every
                            // other value, 0 and 2 included, becomes rule 2.
                            switch (bvt)
                            {
                                case -1:
                                    _connectPagesManager.ConnectManagerWnd.BuyVipNotice.PopupRule = -1;
                                    break;
                                case 1:
                                    _connectPagesManager.ConnectManagerWnd.BuyVipNotice.FinishedPopUpWnd = false;
                                    _connectPagesManager.ConnectManagerWnd.BuyVipNotice.PopupRule = 1;
                                    break;
                                default:
                                    _connectPagesManager.ConnectManagerWnd.BuyVipNotice.PopupRule = 2;
                                    break;
                            }
                            _connectPagesManager.ConnectManagerWnd.BuyVipNotice.NoScreenOperaTimerHandler();
                        }

                        if (json.ContainsKey("max_cn"))
                        {
                            string max_cn = (json.GetValue("max_cn")).ToString();
                            Log.SystemDebug("", GetType().Name, "", ">>>Get web max_cn=" + max_cn);
                            if (!StringHelper.IsNullOrEmpty(max_cn))
                            {
                                // Only this exact value raises the limit to 10; any other
                                // non-empty value leaves MaxConnectNumber as it was.
                                if (max_cn.Equals("MAX_TEN_CON_DEV"))
                                {
                                    ConnectManagerWindow.MaxConnectNumber = 10;
                                    Log.SystemInfo("", GetType().Name, "", ">>>Get web cn=10");
                                }
                            }
                            else
                            {
                                Log.SystemInfo("", GetType().Name, "", ">>>Get web cn is empty");
                            }
                            Log.SystemInfo("", GetType().Name, "", ">>>Get now cn=" + ConnectManagerWindow.MaxConnectNumber);
                        }

                        //Session健
                        if (json.ContainsKey("session_client_id"))
                        {
                            try
                            {
                                SessionClientId = (json.GetValue("session_client_id")).ToString();
                            }
                            catch (Exception e)
                            {
                                Log.UserErr("", GetType().Name, "", "doHandlerForVipData - get client session exception. " + e.ToString());
                            }
                        }
                        // All three keys must be present. The values are stored before the
                        // comparison, and an empty id on either side or any mismatch pins the
                        // state invalid and downgrades with status 0.
                        if (json.ContainsKey("session_code") && json.ContainsKey("vip_timeout_check") && json.ContainsKey("session_id"))
                        {
                            setSessionCode(json.GetValue("session_code")?.ToString() ?? "");
                            setSessionId(json.GetValue("session_id")?.ToString() ?? "");
                            setVipTimeoutCheck(json.GetValue("vip_timeout_check")?.ToString() ?? "");

                            //验证是否有效
                            if (StringHelper.IsNullOrEmpty(AppCenterConstant.getSessionId()) || StringHelper.IsNullOrEmpty(getSessionId()) || !AppCenterConstant.getSessionId().Equals(getSessionId()))
                            {
                                Log.UserWarning("", GetType().Name, "", "tgwhandler vfo - 3. sid invalid. " + isNetReq.ToString());
                                chkuline = true;
                                //当会话无效时，应该立即断开连接
                                doNetUnconnectable();
                                return;
                            }
                        }
                        else
                        {
                            // Without session data, a page payload cannot keep an existing
                            // membership, so it downgrades with status 1.
                            if (!isNetReq && isVip())
                            {
                                Log.UserWarning("", GetType().Name, "", "tgwhandler vfo - 4. js vp invalid.");
                                chkuline = true;
                                switchToNotVip(1);
                                return;
                            }
                        }

                        if (json.ContainsKey("status"))
                        {
                            if (json.GetValue("status").ToString().Equals("0"))
                            {
                                if (json.ContainsKey("message") && StringHelper.IsNullOrEmpty(json.GetValue("message").ToString()))
                                {
                                    JObject json2 = null;
                                    if (json.ContainsKey("result"))
                                    {
                                        json2 = JObject.Parse(json.GetValue("result").ToString());
                                    }
                                    //兼容有些手机端 
                                    else if (json.ContainsKey("return"))
                                    {
                                        json2 = JObject.Parse(json.GetValue("return").ToString());
                                    }
                                    if (json2 != null)
                                    {
                                        // Server replies keep the code encrypted in "s" and must
                                        // pass checkV. Page replies give is_svip in plain text,
                                        // stored directly; isVip still runs it through checkV in
                                        // doHandlerForVip.
                                        if (isNetReq)
                                        {
                                            //不直接操作json
                                            if (json2.ContainsKey("s"))
                                            {
                                                string tmpResult = DesUtil.Decrypt(json2.GetValue("s")?.ToString() ?? "");
                                                if (!StringHelper.IsNullOrEmpty(tmpResult) && !"null".Equals(tmpResult))
                                                {
                                                    json2 = JObject.Parse(tmpResult);
                                                    int tmpVip = StringHelper.ParseInt(json2.GetValue("is_svip")?.ToString() ?? "", 0);
                                                    UpdateBindMobileState(json2);
                                                    if (checkV(tmpVip, true))
                                                    {
                                                        if (isJsValid && !chkuline && !isVip())
                                                        {
                                                            switchToVip(tmpVip);
                                                        }
                                                        doHandlerForVip(operation);
                                                        return;
                                                    }
                                                }
                                            }
                                        }
                                        else
                                        {
                                            email = json2.GetValue("email")?.ToString() ?? "";
                                            isSvip = StringHelper.ParseInt(json2.GetValue("is_svip")?.ToString() ?? "", 0);
                                            UpdateBindMobileState(json2);
                                            doHandlerForVip(operation);
                                            return;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    Log.UserErr("", GetType().Name, "", "doHandlerForVipData - exception. " + e.ToString());
                }

                // Reached when no branch returned early. A current member is downgraded with
                // status 1, and for server replies chkuline also blocks any upgrade until reset.
                if (isVip())
                {
                    if (isNetReq)
                    {
                        Log.UserWarning("", GetType().Name, "", "tgwhandler vfo - 5. net vp invalid.");
                        chkuline = true;
                    }
                    switchToNotVip(1);
                }
            }
            else
            {
                // An empty or "null" reply clears the code and reports not logged in.
                isSvip = -1;
                AppCenterWebBrowser.Instance.SwichLoginStatus(0);
                executeMethod(operation);
            }
        }

        /// <summary>
        /// Notifies whoever asked for the status: the check callback for
        /// REQUEST_USER_VIP_FOR_CHECK, otherwise every window is refreshed with the current isVip.
        /// In both cases the buy notice timer is then rerun.
        /// </summary>
        private void executeMethod(int operation)
        {
            if (AppCenterConstant.REQUEST_USER_VIP_FOR_CHECK == operation)
            {
                if (vipAndLoginForCheck != null)
                {
                    vipAndLoginForCheck.checkLoginAndVipState();
                }
            }
            else
            {
                _connectPagesManager.ConnectManagerWnd.RefreshAllWndVipStatus(isVip());
            }
            if (_connectPagesManager.ConnectManagerWnd != null && _connectPagesManager.ConnectManagerWnd.BuyVipNotice != null)
            {
                _connectPagesManager.ConnectManagerWnd.BuyVipNotice.NoScreenOperaTimerHandler();
            }
        }

        public bool checkServerNetConn()
        {
            return true;
        }

        public string getNickName()
        {
            return nickName;
        }

        public void setNickName(string name)
        {
            this.nickName = name;
            Log.UserInfo("", GetType().Name, "", "current nick name {" + nickName + "}.");
        }

        public string getEmail()
        {
            return email;
        }

        /// <summary>
        /// Normalises a null or literal "null" account to an empty string and stores that. The
        /// stored value is not trimmed; only the returned copy is.
        /// </summary>
        public string getAccount()
        {
            if (account == null || "null".Equals(account))
            {
                account = "";
            }
            return account.Trim();
        }

        public bool IsBlackList
        {
            get => isBlackList;
            set => isBlackList = value;
        }

        public string Mobile
        {
            get => mobile;
            set => mobile = value;
        }

        public string SessionClientId
        {
            get => sessionClientId;
            set => sessionClientId = value;
        }

        public int getIsSvip()
        {
            return isSvip;
        }

        /// <summary>
        /// Membership depends on both the stored code and the invalidity flags, so a valid code
        /// still reads as false while chkuline is set.
        /// </summary>
        public bool isVip()
        {
            return checkV(getIsSvip(), true);
        }

        /// <summary>
        /// Same test as isVip, written out in full; an encryption error counts as no membership.
        /// </summary>
        public bool isVipOne()
        {
            if (isJsValid && !chkuline)
            {
                try
                {
                    string tmpCode = DesUtil.Encrypt(getIsSvip().ToString() ?? "");
                    if (codeOvu.Equals(tmpCode) || codeSvu.Equals(tmpCode))
                    {
                        return true;
                    }
                }
                catch (Exception)
                {
                }
            }

            return false;
        }

        /// <summary>
        /// Compares a given code against the reference ciphertexts without looking at the
        /// invalidity flags.
        /// </summary>
        public bool isVipCheck(int code)
        {
            try
            {
                string tmpCode = DesUtil.Encrypt(code.ToString() ?? "");
                if (codeOvu.Equals(tmpCode) || codeSvu.Equals(tmpCode))
                {
                    return true;
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        public string getSessionCode()
        {
            return sessionCode;
        }

        public void setSessionCode(string sessionCode)
        {
            this.sessionCode = sessionCode;
        }

        public string getSessionId()
        {
            // Like getAccount, it stores "" for null, empty or any casing of "null", so the
            // session comparison never sees the literal text.
            if (StringHelper.IsNullOrEmpty(sessionId) || StringHelper.EqualsIgnoreCase(sessionId, "null"))
            {
                sessionId = "";
            }
            return sessionId;
        }

        public void setSessionId(string sessionId)
        {
            this.sessionId = sessionId;
        }

        public string getVipTimeoutCheck()
        {
            return vipTimeoutCheck;
        }

        public void setVipTimeoutCheck(string vipTimeoutCheck)
        {
            this.vipTimeoutCheck = vipTimeoutCheck;
        }

        /// <summary>
        /// Encrypts the code's decimal text with DesUtil and matches it against the two stored
        /// ciphertexts. Both invalidity flags must be clear, and an encryption error returns false.
        /// </summary>
        public bool checkV(int code, bool isForceMcheck)
        {
            if (isJsValid && !chkuline)
            {
                try
                {
                    string tmpCode = DesUtil.Encrypt(code.ToString() ?? "");
                    if (codeOvu.Equals(tmpCode) || codeSvu.Equals(tmpCode))
                    {
                        return true;
                    }
                }
                catch (Exception)
                {
                    isOnMobileNVCheck = false;
                }
            }

            return false;
        }

        /// <summary>
        /// Walks the cached device windows. With isV true, the first connected device starts a
        /// phone member check with retries and snapshots the code and request body. With isV false,
        /// the first connected device gets one non-member request. The one-shot flags stop repeats
        /// until resetMcheckStatus or the opposite call clears them.
        /// </summary>
        private void doCheckMobileV(bool isV)
        {
            if (_connectPagesManager == null) return;
            if (_connectPagesManager.ConnectManagerWnd == null) return;
            if (_connectPagesManager.ConnectManagerWnd.devicesManager == null) return;
            DictionaryExpand<DevicesMainWindow, string> devicesList = _connectPagesManager?.ConnectManagerWnd?.devicesManager?.DeviceCache;

            if (devicesList == null) return;
            foreach (DevicesMainWindow devWnd in devicesList.Keys)
            {
                if (isV)
                {
                    isOnMobileNVCheck = false;

                    if (!isOnMobileVCheck)
                    {
                        //设备链接ok,进行重新请求连接状况
                        if (devWnd.ConnectControlManager != null && devWnd.IsDeviceConnected())
                        {
                            // Once set, later devices in the same loop are skipped as well, so
                            // only one device is checked.
                            isOnMobileVCheck = true;//为避免重复向服务器执行，一次性变量状态
                            curMobileChkCount = 0;
                            doMobileCheckT(devWnd);
                            //临时存储信息，以便最后一次重试
                            tempVs = getIsSvip();
                            tempVStr = getReqUserInfoParams(CLIENT_REQ_TYPE_APK);
                        }
                    }
                }
                else
                {
                    isOnMobileVCheck = false;

                    if (!isOnMobileNVCheck)
                    {
                        //设备链接ok就进行检测
                        if (devWnd.ConnectControlManager != null && devWnd.IsDeviceConnected())
                        {
                            isOnMobileNVCheck = true;//为避免递归，一次性变量状态。
                            // The code is cleared before the fallback branch reads it, so without
                            // a snapshot the device receives -1.
                            isSvip = -1;

                            //使用临时存储的信息进行重试
                            if (!StringHelper.IsNullOrEmpty(tempVStr))
                            {
                                devWnd.ConnectControlManager.CheckMVStatus(0, tempVs, AppCenterConstant.appCenterUserVipUrl, tempVStr);
                            }
                            else
                            {
                                devWnd.ConnectControlManager.CheckMVStatus(0, getIsSvip(), AppCenterConstant.appCenterUserVipUrl, getReqUserInfoParams(CLIENT_REQ_TYPE_APK));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Clears both one-shot guards so either branch of doCheckMobileV can run again.
        /// </summary>
        public void resetMcheckStatus()
        {
            isOnMobileVCheck = false;
            isOnMobileNVCheck = false;
        }

        public bool checkUserVipState()
        {
            // An empty account never counts as membership, whatever isSvip holds.
            if (StringHelper.IsNullOrEmpty(getAccount()))
            {
                return false;
            }
            return isVip();
        }

        /// <summary>
        /// Builds the request body by string concatenation. For reqType 1, client_type is "1".
        /// state is the bool text "True" or "False", while international is lowered to "true" or
        /// "false".
        /// </summary>
        public string getReqUserInfoParams(int reqType)
        {
            string text = "{";
            text += "\"user_phone\":\"" + getAccount() + "\"";
            text += ", \"tgversion\":\"" + AppCenterConstant.getTGVersion() + "\"";
            text += ", \"deviceid\":\"" + AppCenterConstant.getDeviceId() + "\"";
            text += ", \"session_code\":\"" + getSessionCode() + "\"";
            text += ", \"vip_timeout_check\":\"" + getVipTimeoutCheck() + "\"";
            text += ", \"client_type\":\"" + reqType + "\"";
            text += ", \"international\":\"" + Constants.International.ToString().ToLower() + "\"";
            text += ", \"state\":\"" + isVipOne().ToString() + "\"";
            text += "}";
            return text;
        }

        public void setVipAndLoginForCheck(ITGWebUserCheckVip vipAndLoginForCheck)
        {
            this.vipAndLoginForCheck = vipAndLoginForCheck;
        }

        public void setVipForShowMouse(ITGWebUserVipForShowMouseOnMoblie vipForShowMouse)
        {
            this.vipForShowMouse = vipForShowMouse;
        }

        private void doIllegalOperation()
        {
            doNetUnconnectable();
        }

        /// <summary>
        /// Fails without any state change when the server address is not public, so callers simply
        /// skip that round. In test environments, isOutterNet passes every address.
        /// </summary>
        public bool doVvalidityCheck()
        {
            if (!checkServerNetConn())
            {
                doNetUnconnectable();
                return false;
            }
            else if (!isOutterNet(AppCenterConstant.getServerIp(AppCenterConstant.getAppCenterUrl())))
            {
                return false;
            }
            return true;
        }

        public void doNetUnconnectable()
        {
            switchToNotVip(0);
        }

        /// <summary>
        /// Sends one phone check at once, then restarts the 90 s retry timer. If anything throws,
        /// the member-check guard is cleared so a later doCheckMobileV can start again.
        /// </summary>
        private void doMobileCheckT(DevicesMainWindow devWnd)
        {
            try
            {
                doCheckMobileTimerHandler(devWnd);
                closeCheckMobileTimer();
                getCheckMobileTimer(devWnd).Start();
            }
            catch (Exception e)
            {
                Log.UserErr("", GetType().Name, "", "tgweb doMobileCheckT1. " + e.ToString());
                isOnMobileVCheck = false;
            }
        }

        private Timer getCheckMobileTimer(DevicesMainWindow devWnd)
        {
            if (checkMobileTimer == null)
            {
                checkMobileTimer = new Timer();
                checkMobileTimer.Enabled = true;
                checkMobileTimer.Interval = 1000 * 90; //1分30秒
                // The handler captures the device window from the first build; it is rebound only
                // after closeCheckMobileTimer drops the timer.
                checkMobileTimer.Elapsed += delegate (object sender, ElapsedEventArgs e)
                {
                    doCheckMobileTimerHandler(devWnd);
                };
            }

            return checkMobileTimer;
        }

        /// <summary>
        /// The count rises before each request. The immediate call makes it 1, and ticks at 90 s
        /// and 180 s make 2 and 3; the tick at 270 s makes 4, which stops the check, so at most
        /// three requests go out.
        /// </summary>
        private void doCheckMobileTimerHandler(DevicesMainWindow devWnd)
        {
            try
            {
                if (devWnd.ConnectControlManager != null && devWnd.IsDeviceConnected())
                {
                    curMobileChkCount++;
                    if (curMobileChkCount > 3)
                    {
                        Log.UserWarning("", GetType().Name, "", "tgweb - Unfortunately, the effort was in vain and retry. " + curMobileChkCount);
                        isOnMobileVCheck = false;
                        closeCheckMobileTimer();
                        return;
                    }
                    //手机验证重试
                    devWnd.ConnectControlManager.CheckMVStatus(0, getIsSvip(), AppCenterConstant.appCenterUserVipUrl, getReqUserInfoParams(CLIENT_REQ_TYPE_APK));
                }
            }
            catch (Exception e)
            {
                Log.UserErr("", GetType().Name, "", "tgweb doMobileCheckT2. " + e.ToString());
            }
        }

        /// <summary>
        /// Disposes the phone retry timer and resets its count, so the next check starts counting
        /// from 0.
        /// </summary>
        public void closeCheckMobileTimer()
        {
            try
            {
                if (checkMobileTimer != null)
                {
                    Log.UserInfo("", GetType().Name, "", "closeCheckMT.");
                    checkMobileTimer.Close();
                    checkMobileTimer = null;
                    curMobileChkCount = 0;
                }
            }
            catch (Exception)
            {
            }
        }

        public bool isOutterNet(string ip)
        {
            // Both test environments skip the public address test.
            if (Constants.TEST_LEVEL == Constants.TEST_ENV_2 || Constants.TEST_LEVEL == Constants.TEST_ENV)
            {
                return true;
            }
            bool isPk = IPAddressHelper.IsPublicIpAddress(ip);
            if (!isPk) Log.SystemErr("", GetType().Name, "", "opp addr out net is not public ==> " + ip);
            return isPk;
        }

        /// <summary>
        /// Rewrites a server reply for the phone side into plain JSON. It decrypts "s" and rebuilds
        /// status, message, nick_name, email, is_svip and session_code, with status and is_svip
        /// unquoted. Any failure, including a missing "s" whose null value throws on ToString,
        /// returns the input unchanged.
        /// </summary>
        public string doMobileDecrypt(string result)
        {
            try
            {
                JObject resultJson = JObject.Parse(result);
                if (resultJson.ContainsKey("result") && !StringHelper.IsNullOrEmpty(resultJson.GetValue("result")))
                {
                    JObject resultInnerJson = JObject.Parse(resultJson.GetValue("result").ToString());

                    if (!resultInnerJson.ContainsKey("s"))
                    {
                        Log.SystemErr("", GetType().Name, "", "Mobile_decry. Found abnormal parameter s.");
                    }

                    string s = DesUtil.Decrypt(resultInnerJson.GetValue("s").ToString());
                    JObject sJson = JObject.Parse(s);

                    string status = resultJson.GetValue("status").ToString();
                    string message = resultJson.GetValue("message").ToString();
                    string nickName = sJson.GetValue("nick_name").ToString();
                    string email = sJson.GetValue("email").ToString();
                    string isSvip = sJson.GetValue("is_svip").ToString();
                    string sessionCode = sJson.GetValue("session_code").ToString();
                    result = "{\"status\":" + status +
                             ",\"message\":\"" + message + "\"" +
                             ",\"result\":{\"nick_name\":\"" + nickName + "\"" +
                             ",\"email\":\"" + email + "\"" +
                             ",\"is_svip\":" + isSvip + "" +
                             ",\"session_code\":\"" + sessionCode + "\"}}";
                    Log.UserDebug("", GetType().Name, "", "mobile decrypt json: " + result);
                }

            }
            catch (Exception e)
            {
                Log.SystemErr("", GetType().Name, "", "Mobile decrypt error. " + e.ToString());
            }

            return result;
        }

        //手机端判定为未验证
        public void doMobileReplyInvalid()
        {
            // Goes through the same path as a reply, using the unverified result code.
            vipAccountVerifyResult(Constants.VIP_VERIFICATION_RESULT_UNVERIFY);
        }

        public void doMobileReply(string result)
        {
            // Stays FALSE when the reply is empty.
            int vipVerificationResult = Constants.VIP_VERIFICATION_RESULT_FALSE;
            if (!StringHelper.IsNullOrEmpty(result))
            {
                try
                {
                    JObject json = JObject.Parse(result);
                    if (json.ContainsKey("status") && json.GetValue("status").ToString().Equals("0"))
                    {
                        JObject json2 = JObject.Parse(json.GetValue("result").ToString()); ;
                        if (json2.ContainsKey("is_svip"))
                        {
                            vipVerificationResult = StringHelper.ParseInt(json2.GetValue("is_svip").ToString(), 0);
                        }

                        // A parsed is_svip of 1 or 2 means the phone confirmed membership, and
                        // every other parsed value means it did not. A non-zero status or a parse
                        // error yields the exception code instead.
                        switch (vipVerificationResult)
                        {
                            case 1:
                            case 2:
                                vipVerificationResult = Constants.VIP_VERIFICATION_RESULT_TRUE;
                                break;
                            default:
                                vipVerificationResult = Constants.VIP_VERIFICATION_RESULT_FALSE;
                                break;
                        }
                    }
                    else
                    {
                        vipVerificationResult = Constants.VIP_VERIFICATION_RESULT_EXCEPTION;
                    }

                }
                catch (Exception e)
                {
                    
                    Log.SystemErr("", GetType().Name, "", "Mobile result parse error. " + e.ToString());
                    vipVerificationResult = Constants.VIP_VERIFICATION_RESULT_EXCEPTION;
                }

            }

            vipAccountVerifyResult(vipVerificationResult);
        }

        /// <summary>
        /// Acts only while a phone member check is running. A definite TRUE or FALSE ends the
        /// retries, and FALSE against a current member also pins the state invalid, clears the
        /// account and downgrades with status 0. Other results keep retrying until
        /// curMobileChkCount passes 2.
        /// </summary>
        private void vipAccountVerifyResult(int result)
        {
            Log.UserDebug("", GetType().Name, "", "tgweb vvResult. " + isOnMobileVCheck + " + " + result + " + " + curMobileChkCount);
            if (isOnMobileVCheck)
            {
                try
                {
                    if ((Constants.VIP_VERIFICATION_RESULT_FALSE == result || Constants.VIP_VERIFICATION_RESULT_TRUE == result))
                    {
                        if (isVip() && Constants.VIP_VERIFICATION_RESULT_FALSE == result)
                        {
                            Log.UserWarning("", GetType().Name, "", "tgwhandler vfo - 7. mcheck invalid.");

                            chkuline = true;

                            account = "";
                            switchToNotVip(0);
                            ShowMessageDialog(CommonHelper.GetLanguageStr("tg.game.vip.invalid.tip3"));
                        }

                        // The timer stops, but the member-check guard stays set, so doCheckMobileV
                        // does not start another member check until the guard is cleared.
                        closeCheckMobileTimer();
                    }
                    else
                    {
                        //重试多次后，都没有返回具体结果的话，停止检查
                        if (curMobileChkCount > 2)
                        {
                            Log.UserWarning("", GetType().Name, "", "tgweb - vtry invalid and retry. " + curMobileChkCount);
                            isOnMobileVCheck = false;
                            closeCheckMobileTimer();
                        }
                    }
                }
                catch (Exception)
                {
                    // Clears the guard so a later doCheckMobileV can retry after an error here.
                    isOnMobileVCheck = false;
                }
            }
            else
            {
                Log.UserInfo("", GetType().Name, "", "tgweb - nvtry.");
            }
        }


        /// <summary>
        /// The blacklist and mobile fields are read in separate try blocks, so a bad blacklist
        /// value does not stop the phone number from updating.
        /// </summary>
        private void UpdateBindMobileState(JObject data)
        {
            try
            {
                if (data.ContainsKey(BlackListStateField))
                {
                    IsBlackList = StringHelper.ParseBool(data.GetValue(BlackListStateField).ToString(), false);
                }
            }
            catch (Exception e)
            {
                Log.UserErr("", GetType().Name, "", "Bmobilestate - error.  " + e.ToString());
            }
            UpdateBindMobile(data);
        }
        private void UpdateBindMobile(JObject data)
        {
            try
            {
                if (data.ContainsKey(BindMobileField))
                {
                    Mobile = data.GetValue(BindMobileField).ToString();
                }
            }
            catch (Exception e)
            {
                Log.UserErr("", GetType().Name, "", "Bmobile - error.  " + e.ToString());
            }
        }

        /// <summary>
        /// Grace window before a downgrade. The first call while isVipOne holds stamps the time T,
        /// starts VipBufferTimer and returns false, so the downgrade is skipped. A call at T + 31
        /// min sees 1860000 ≥ 1800000 and returns true. With no current membership it always
        /// returns true.
        /// </summary>
        private bool CheckVipBufferTime()
        {
            //在vip状态下，首先进行一次长时间不操作状态查询，如果超出限制直接转非vip
            if (isVipOne())
            {
                if (VipUseCurrentTime == 0L)
                {
                    VipUseCurrentTime = Constants.getCurrentTimeMillis();
                    InitVipBufferTimer();
                }
                long vipUseTime = Constants.getCurrentTimeMillis() - VipUseCurrentTime;
                if (vipUseTime < VipBufferTime)
                {
                    Log.SystemInfo("", GetType().Name, "", "vbt - { "  + vipUseTime + " }.");
                    return false;
                }
            }
            return true;
        }

        //异步检查状态计时器
        Timer VipBufferTimer;
        //开始检查是否超时
        private void InitVipBufferTimer()
        {
            // Any existing buffer timer is disposed first, so only one runs.
            try
            {
                CloseVipBufferTimer();
                VipBufferTimer = new Timer();
                VipBufferTimer.Enabled = true;
                VipBufferTimer.Interval = VipBufferCheckPeriod;
                VipBufferTimer.Elapsed += VipBufferTimerRun;
                VipBufferTimer.Start();
            }
            catch (Exception e)
            {
                Log.UserErr("", GetType().Name, "", "WebUserHandler - start vip buffer timer error.   " + e.ToString());
            }
        }

        private void CloseVipBufferTimer()
        {
            if (VipBufferTimer != null)
            {
                VipBufferTimer.Close();
                VipBufferTimer = null;
            }
        }

        /// <summary>
        /// Every 30 s while a grace window is open. Past 30 min, it downgrades with status 0;
        /// CheckVipBufferTime then lets that through because the elapsed time is no longer below
        /// the limit. A successful ping closes the window instead, so the next downgrade attempt
        /// starts a fresh 30 min wait.
        /// </summary>
        private void VipBufferTimerRun(object source, ElapsedEventArgs e)
        {
            if (isVipOne())
            {
                if (VipUseCurrentTime != 0L)
                {
                    long tempTime = Constants.getCurrentTimeMillis();
                    long vipUseTime = tempTime - VipUseCurrentTime;
                    if (vipUseTime > VipBufferTime)
                    {
                        Log.SystemInfo("", GetType().Name, "", "VipBuffer - { " + vipUseTime + " }.");
                        switchToNotVip(0);
                        CloseVipBufferTimer();
                        return;
                    }
                    //网络恢复后重置计时并停止检查
                    bool canPing = CheckServerPing().Result;
                    if (canPing)
                    {
                        VipUseCurrentTime = 0L;
                        CloseVipBufferTimer();
                    }
                }
                else
                {
                    CloseVipBufferTimer();
                }
            }
            else
            {
                CloseVipBufferTimer();
            }
        }

        /// <summary>
        /// Pings the web server for the build's region, the global address for international builds
        /// and the China address otherwise.
        /// </summary>
        private async Task<bool> CheckServerPing()
        {
            if (Constants.International)
            {
                return (await NetHelper.IsConnectPing(AppCenterConstant.WEB_SERVER_URL_GLOBAL));
            }
            else
            {
                return (await NetHelper.IsConnectPing(AppCenterConstant.WEB_SERVER_URL_CHINA));
            }
        }
    }
}
