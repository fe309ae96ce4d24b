/*
 * Receives numbered callback messages from the connected mobile device's native control layer and
 * routes each one, under a single lock, to a handler that reads the message's wparam and lparam
 * values. Depending on the message, a handler does one or more of these: it logs the outcome,
 * updates and persists settings on the device view model, releases the shared timeout helper that
 * a connect step is waiting on, queues work on the device window's message handler, or starts a
 * delayed reconnect. All collaborators (native API, device manager, main window, timeout helper)
 * are read through the owning ConnectControlManager, so they are null whenever it is. The
 * constructor binds MobileCallback to the dispatcher, so that delegate is what the native side is
 * handed. CheckTCAPPIsInstall pairs a cache entry with a dedicated timeout helper to turn an
 * asynchronous install query into an awaited result.
 */
using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using EvlaZo.AppCenter;
using EvlaZo.Common;
using EvlaZo.Connect.Enum;
using EvlaZo.Control.Others.PopularStatistics;
using EvlaZo.DeviceManagerInterface;
using EvlaZo.Helper;
using EvlaZo.Main.ScreenShot;
using EvlaZo.Pages;
using EvlaZo.View.SettingView.Model;
using Window = System.Windows.Window;

namespace EvlaZo.Connect.ConnectManager
{
    public partial class MobileMsgController : IDisposable
    {
        /// <summary>
        /// Owner that supplies every shared collaborator below; the forwarding properties read it
        /// with ?. and yield null while it is null.
        /// </summary>
        private ConnectControlManager _connectManager;
        /// <summary>
        /// This property and the ones below are read live on each access, so handlers always see
        /// the manager's current window, API and timeout helper rather than a copy taken at
        /// construction.
        /// </summary>
        private DeviceManagerAPI DeviceManagerAPI => _connectManager?.DeviceManagerAPI;
        private DevicesMainWindow DevMainWnd => _connectManager?.DevMainWnd;
        private TimesOutHelper TimesOutHelper => _connectManager?.TimesOutHelper;
        /// <summary>
        /// Delegate handed to the native layer; it is set to MobileMsgControllerCall in the
        /// constructor and cleared in Dispose, after which no callback reaches this class through
        /// it.
        /// </summary>
        public ConnectAPI.ControlCallback MobileCallback { get; set; }
        public ConnectAPI ConnectAPI => _connectManager?.ConnectAPI;
        /// <summary>
        /// Goes through the main window, so this is null when either the manager or its window is
        /// missing; the catch blocks below still read DevModel.DevSerial from it when logging.
        /// </summary>
        public DevViewModel DevViewModel => _connectManager?.DevMainWnd?.DevViewModel;
        /// <summary>
        /// 游戏大厅统计
        /// </summary>
        public GamePopularStatisticsController GamePopularStatisticsController { get; set; }
        /// <summary>
        /// TCAPP包名
        /// </summary>
        public string ApkPackageName { get; set; }
        /// <summary>
        /// isinstall
        /// </summary>
        public bool? IsInstallTGAPP { get; set; } = null;
        /// <summary>
        /// Serialises MobileMsgControllerCall so that only one message handler runs at a time for
        /// this device.
        /// </summary>
        private object _lock = new object();
        /// <summary>
        /// Counts delayed reconnect attempts made after a control socket drop; TmPorDisConnect
        /// reads it to decide between reconnecting and showing the error window.
        /// </summary>
        private int _retryConnect = 0;//控制端socket连接失败重试
        private int _topAppTime = 0;
        private TimesOutHelper _checkInstallTimesOutHelper;
        /// <summary>
        /// Keyed by package name; a null value means no answer has been recorded yet for the most
        /// recent query on that package.
        /// </summary>
        public ConcurrentDictionary<string, bool?> _checkCache = new ConcurrentDictionary<string, bool?>();
        public MobileMsgController(ConnectControlManager connectManager)
        {
            // Stored first because the callback and every forwarding property depend on it.
            _connectManager = connectManager;
            //设置Mobile回调处理
            MobileCallback = new ConnectAPI.ControlCallback(MobileMsgControllerCall);
            // The install-check helper is separate from the manager's TimesOutHelper, so aborting
            // or starting an install check never disturbs a pending connect timeout.
            GamePopularStatisticsController = new GamePopularStatisticsController();
            _checkInstallTimesOutHelper = new TimesOutHelper();
        }
        #region msg #2305时触发 创建设备管理类
        /*设备管理类创建消息*/
        private void TmDevCreate(uint wparam, ulong lparam)
        {
            try
            {
                // Converts the unsigned code into a lock result: wparam is cast to int, so any
                // value of 2147483648 or more turns negative and maps to -1, and everything else,
                // zero included, maps to 1; for example 4294967295 becomes -1 as an int and
                // releases the waiter with -1.
                TimesOutHelper.Stop((ConnectLockRetTypeEnum) ((int)wparam < 0 ? -1 : 1));
            }
            catch (Exception e)
            {
                Log.SystemErr(DevViewModel.DevModel.DevSerial, GetType().Name, "", "Create device manager err..." + e.Message);
            }
        }
        #endregion
        #region msg #2306 时触发  native  连接成功
        /*native连接成功消息*/
        private void TmDevConnect(uint wparam, ulong lparam)
        {
            try
            {
                // The socket handle is unpacked from lparam but plays no further part in this
                // handler.
                uint fd = (uint)lparam;
                //连接成功端查询一次分辨率
                if (wparam == 0)
                {
                    // The resolution list is requested only on success (wparam 0); the reply
                    // arrives later as its own message.
                    ConnectAPI.ctr_get_resolution_list();
                }
                // The waiter is released on success and on failure alike, using the same sign
                // mapping as TmDevCreate.
                TimesOutHelper.Stop((ConnectLockRetTypeEnum)((int)wparam < 0 ? -1 : 1));
                Log.SystemInfo(DevViewModel.DevModel.DevSerial, GetType().Name, "", "MA native control connecting...");
            }
            catch (Exception e)
            {
                Log.SystemErr(DevViewModel.DevModel.DevSerial, GetType().Name, "", "MA native control connecting err..." + e.Message);
            }
        }
        #endregion
        #region msg #2373 时触发  native  查询是否支持native
        private void TmDevNativeQuery(uint wparam, ulong lparam)
        {
            try
            {
                // Zero means native mode is supported; any non-zero code means it is not.
                bool isNative = wparam != 0 ? false : true;
                if (DevMainWnd.DevViewModel != null)
                {
                    MobileSettingsModel model = DevViewModel.MobileSettingsExModel.MobileSettingsModel;
                    // Only a change is acted on, so repeating the same answer neither refreshes
                    // the settings view nor rewrites the saved configuration.
                    if (model.IsSuppostNative != isNative)
                    {
                        model.IsSuppostNative = isNative;
                        // The view is refreshed before the value is persisted under the device's
                        // config name, so the screen reflects the new flag even if saving later
                        // throws into the catch.
                        DevMainWnd.SettingsManager?.RefreshData(DevViewModel);
                        DevicesConfigHelper.Instance.SaveByAttribute(DevMainWnd.DevViewModel.MobileSettingsExModel.DevConfigName,
                            "IsSuppostNative", isNative);
                    }
                }
            }
            catch (Exception e)
            {
                Log.SystemErr(DevViewModel.DevModel.DevSerial, GetType().Name, "", "MA native query supported err..." + e.Message);
            }
        }
        #endregion
        #region msg #2308时触发  控制端多点是否支持发出
        private void TmDevMultiTouckSupport(uint wparam, ulong lparam)
        {
            try
            {
                // As with the native query, zero means supported and any other code means
                // unsupported.
                bool status = wparam != 0 ? false : true;
                DevViewModel.DevModel.DevSupportMultiTouch = status;
                // Records that the device has answered, whatever the answer was, separately from
                // the support flag itself.
                DevMainWnd.IsMultiSupportCallback = true;
                Log.SystemInfo(DevViewModel.DevModel.DevSerial, GetType().Name, "",
                    string.Format("MA suppost multi touch status is {0}", status));
            }
            catch (Exception e)
            {
                Log.SystemErr(DevViewModel.DevModel.DevSerial, GetType().Name, "",
                    "MA suppost multi touch status err..." + e.Message);
            }
        }
        #endregion
        #region msg #2359时触发 apk锁屏 解锁状态
        /*Apk 锁屏解锁状态回调*/
        private void TmDevScreenSleepStatus(uint wparam, ulong lparam)
        {
            try
            {
                // 0 runs the window's locked-screen handling and 1 its unlocked handling; any
                // other value is ignored.
                if (wparam == 0)
                {
                    DevMainWnd.CallbackScreenLocked();//锁屏时的队列处理
                }
                else if(wparam == 1)
                {
                    DevMainWnd.CallbackScreenUnlocked();//解锁队列处理
                }

            }
            catch (Exception e)
            {
                Log.SystemErr(DevViewModel.DevModel.DevSerial, GetType().Name, "",
                    "Apk screen sleep status err..." + e.Message);
            }
        }
        #endregion
        #region msg #2358时触发 上传文件取消的回调
        private void TmDevFileUpLoadCancel(uint wparam, ulong lparam)
        {
            try
            {
                Log.SystemInfo(DevViewModel.DevModel.DevSerial, GetType().Name, "",
                    "MA file up load cancle sussesed..." );
                int id = (int)wparam;//取消和file upload id
                int code = (int)lparam;//错误码
            }
            catch (Exception e)
            {
                Log.SystemErr(DevViewModel.DevModel.DevSerial, GetType().Name, "", 
                    "MA file up load cancle err..." + e.Message);
            }
        }
        #endregion
        #region msg #2321时触发 设备控制端连接成功
        private void TmPorConnect(uint wparam, ulong lparam)
        {
            try
            {
                // Socket handle unpacked from lparam; it is not used further here.
                uint fd = (uint)lparam;
                //控制端请求键值，并修改为自已所在设备的键值对
                if (wparam == 0)
                {
                    // Only after a successful control connection (wparam 0) does the handler
                    // request the alias, the device info and the device file path; each reply
                    // comes back as a separate message.
                    ConnectAPI.ctr_get_alias();
                    // The phone's device info; its reply comes to TmGetDevInfo.
                    ConnectAPI.get_projection_dev_info();
                    ConnectAPI.ctr_get_file_path();
                    if (DevViewModel != null)
                    {
                        // The vendor and product ids are joined with a colon, for example "0A1B"
                        // and "2C3D" give "0A1B:2C3D", and the result is sent to the device; this
                        // step is skipped when there is no view model.
                        string vidPids = DevViewModel.DevModel.DevVid + ":" + DevViewModel.DevModel.DevPid;
                        ConnectAPI.ctr_set_vid_pid(vidPids);
                    }
                }

                // The pending connect wait is released whatever the outcome, with the sign mapping
                // described in TmDevCreate.
                TimesOutHelper.Stop((ConnectLockRetTypeEnum)((int)wparam < 0 ? -1 : 1));
            }
            catch (Exception e)
            {
                Log.SystemErr(DevViewModel.DevModel.DevSerial, GetType().Name, "", 
                    "Apk control connecting err.." + e.Message + ".");
            }
        }
        #endregion

        #region msg #2325 时触发 设备控制端断开连接
        /*设备控制端断开连接*/
        private void  TmPorDisConnect(uint wparam, ulong lparam)
        {
            try
            {
                // Only this exact code goes down the restart-and-reconnect path; every other value
                // is treated as an ordinary disconnect and handled in the else branch.
                if (wparam == 4294967294)
                {
                    #region 设备连接失败次数重试连接
                    //控制端心跳包退出时重启apserver端口，然后重连连接
                    if (_connectManager.HeartBeatController!= null &&  _connectManager.HeartBeatController.IsRunHeartBeat == false)
                    {
                        // The device service is restarted only when the device manager exists and
                        // the serial is non-empty, because the restart is addressed by that
                        // serial.
                        if (DeviceManagerAPI != null && !string.IsNullOrEmpty(DevViewModel.DevModel.DevSerial))
                        {
                            DeviceManagerAPI.ServiceRestart(DevViewModel.DevModel.DevSerial);
                        }

                        //查看当前设备没有点击开始镜像时才进行重连连接
                        if (GlobalConfigHelper.Instance.IsSaveConfigMV == false)
                        {
                            Log.SystemErr(DevViewModel.DevModel.DevSerial, GetType().Name, "",
                                    string.Format("Apk control socket disconnected restart and reconnect...count is {0}", _retryConnect));
                            // The work runs on the thread pool after the handler has returned, so
                            // the two-second wait does not hold _lock or block further messages.
                            Task.Run(() =>
                            {
                                // The fixed pause gives the restarted service time before a new
                                // connection is tried.
                                Task.Delay(2000).Wait();
                                // Because the check happens before the increment, counts 0, 1 and
                                // 2 lead to reconnect attempts, and from the fourth drop onward
                                // the socket error window is shown instead.
                                if (_retryConnect > 2)
                                {
                                    _connectManager.PopupDevWndManager.ShowSocketConnectErrWnd(null);
                                }
                                else
                                {
                                    _connectManager.ConnectDev();
                                }
                                _retryConnect++;
                            });
                        }
                        else
                        {
                            // When IsSaveConfigMV is set (message 2406 sets it), no reconnect is
                            // attempted and the window is only hidden; it is read into a local so
                            // the null check and the Hide call use the same instance.
                            DevicesMainWindow wnd = DevMainWnd;
                            wnd?.Hide();
                        }
                    }
                    #endregion
                }
                else
                {
                    // For any other disconnect code, the window's message handler is asked to run
                    // task 2317 with sub-id 2319 and no payload, and the code is logged.
                    DevMainWnd.MessageHandler.EnqueueTask(2317, 2319, null);
                    Log.SystemInfo(DevViewModel.DevModel.DevSerial, GetType().Name, "",
                        string.Format("Apk control disconnecting fail...result is {0}", wparam));
                }
            }
            catch (Exception e)
            {
                Log.SystemErr(DevViewModel.DevModel.DevSerial, GetType().Name, "",
                    string.Format("Apk control disconnecting err..{0}.result is {1}",e.Message, wparam));
            }
        }
        #endregion
        #region msg #2322 设备控制端开始镜像
        /*设备控制端开始处理*/
        private void TmPorStart(uint wparam, ulong lparam)
        {
            try
            {
                // The waiter is released before the result is logged, so a logging failure cannot
                // leave it blocked.
                TimesOutHelper.Stop((ConnectLockRetTypeEnum)((int)wparam < 0 ? -1 : 1));
                if (wparam == 0)
                {
                    Log.SystemInfo(DevViewModel.DevModel.DevSerial, GetType().Name, "", "Apk control connect start success...");
                }
                else
                {
                    Log.SystemWarning(DevViewModel.DevModel.DevSerial, GetType().Name, "", "Apk control connect start failed...");
                }
            }
            catch (Exception e)
            {
                Log.SystemErr(DevViewModel.DevModel.DevSerial, GetType().Name, "",
                    "Apk control connect start err..." + e.Message);
            }
        }
        #endregion
        #region msg #2323 设备编码器设置成功
        /*设备解码设置成功*/
        private void TmPorSetEncoder(uint wparam, ulong lparam)
        {
            try
            {
                Log.SystemInfo(DevViewModel.DevModel.DevSerial, GetType().Name, "", "Apk set encoder success");
            }
            catch (Exception e)
            {
                Log.SystemErr(DevViewModel.DevModel.DevSerial, GetType().Name, "",
                    "Apk set encoder err..." + e.Message);
            }
        }
        #endregion
        #region msg #2349时触发 设备鼠标显示隐藏
        private void TmPorGetMouseShowStatus(uint wparam, ulong lparam)
        {
            try
            {
                bool status = false;
                bool isVolume = false;
                // wparam selects two flags: 1 gives cursor only, 2 gives volume only, 3 gives
                // both, and any other value leaves both false.
                if (wparam == 1)
                {
                    status = true;
                }
                else if (wparam == 2)
                {
                    isVolume = true;
                }
                else if (wparam == 3)
                {
                    status = true;
                    isVolume = true;
                }

                // The pair is sent in fixed order, cursor flag first and volume flag second, which
                // is the order the queued consumer receives it.
                bool[] result = new bool[2]{ status,isVolume };
                //处理显示鼠标
                Log.SystemInfo(DevViewModel.DevModel.DevSerial, GetType().Name, "", 
                    string.Format("Projection mobile mouse visible status...{0} + {1}",status,isVolume));
                // The change is queued on the window's message handler as task 2217 with sub-id
                // 2349 instead of being applied here.
                DevMainWnd.MessageHandler.EnqueueTask(2217,
                                                    2349,
                                                    result);
            }
            catch (Exception e)
            {
                Log.SystemErr(DevViewModel.DevModel.DevSerial, GetType().Name, "", 
                    "Projection mobile mouse visible status err..." + e.Message);
            }
        }
        #endregion
        #region msg #2333时触发 mobile自动休眠设置结果
        /*Apk自动休眠设置结果*/
        private void TmPorAutoSleep(uint wparam, ulong lparam)
        {
            try
            {
                if (wparam == 0)
                {
                    Log.SystemWarning(DevViewModel.DevModel.DevSerial, GetType().Name, "", "Apk change mobile auto sleep failed...");
                }
                else if (wparam == 1)
                {
                    Log.SystemInfo(DevViewModel.DevModel.DevSerial, GetType().Name, "", "Apk change mobile auto sleep successed...");
                }
            }
            catch (Exception e)
            {
                Log.SystemErr(DevViewModel.DevModel.DevSerial, GetType().Name, "", "Apk change mobile auto sleep err..." + e.Message);
            }
        }
        #endregion
        #region msg #2334时触发 设置mobile亮度成功
        /*Apk设置亮度结果*/
        private void TmPorSetBrightless(uint wparam, ulong lparam)
        {
            try
            {
                if (wparam == 0)
                {
                    Log.SystemWarning(DevViewModel.DevModel.DevSerial, GetType().Name, "", "Apk set brightless failed...");
                }
                else if (wparam == 1)
                {
                    Log.SystemInfo(DevViewModel.DevModel.DevSerial, GetType().Name, "", "Apk set brightless successed...");
                }
            }
            catch (Exception e)
            {
                Log.SystemErr(DevViewModel.DevModel.DevSerial, GetType().Name, "", "Apk set brightless err..." + e.Message);
            }
        }
        #endregion
        #region msg #2335/#2336时触发 输入法状态
        /*Apk ime状态设置结果*/
        private void TmPorSetSigmaIme(uint wparam, ulong lparam)
        {
            try
            {
                if (wparam == 0)
                {
                    Log.SystemWarning(DevViewModel.DevModel.DevSerial, GetType().Name, "", "Apk set sigma ime failed...");
                }
                else if (wparam == 1)
                {
                    Log.SystemInfo(DevViewModel.DevModel.DevSerial, GetType().Name, "", "Apk set sigma ime successed...");
                }
            }
            catch (Exception e)
            {
                Log.SystemErr(DevViewModel.DevModel.DevSerial, GetType().Name, "", "Apk set sigma ime err..." + e.Message);
            }
        }
        /*Apk input状态设置结果*/
        private void TmPorImeStatus(uint wparam, ulong lparam)
        {
            try
            {
                if (wparam == 0)
                {
                    // The input display is toggled only when the game hot-key window exists, but
                    // the state change is logged in either case.
                    if (DevMainWnd != null && DevMainWnd.getGameHotKeyShowWnd() != null)
                    {
                        DevMainWnd.displayInput(false);
                    }
                    Log.SystemInfo(DevViewModel.DevModel.DevSerial, GetType().Name, "", "Apk set input visible false...");
                }
                else if (wparam == 1)
                {
                    if (DevMainWnd != null && DevMainWnd.getGameHotKeyShowWnd() != null)
                    {
                        DevMainWnd.displayInput(true);
                    }
                    Log.SystemInfo(DevViewModel.DevModel.DevSerial, GetType().Name, "", "Apk set input visible true...");
                }

            }
            catch (Exception e)
            {
                Log.SystemErr(DevViewModel.DevModel.DevSerial, GetType().Name, "", "Apk set input visible err..." + e.Message);
            }
        }
        #endregion
        #region msg #2338时触发 设备设置别名回调
        /*设置Aias返回*/
        private void TmPorSetAliasName(uint wparam, ulong lparam)
        {
            try
            {
                if (wparam == 0)
                {
                    Log.SystemWarning(DevViewModel.DevModel.DevSerial, GetType().Name, "", "Projection set alias name failed...");
                }
                else if (wparam == 1)
                {
                    Log.SystemInfo(DevViewModel.DevModel.DevSerial, GetType().Name, "", "Projection set alias name successed...");
                }

            }
            catch (Exception e)
            {
                Log.SystemErr(DevViewModel.DevModel.DevSerial, GetType().Name, "", "Projection set alias name err..." + e.Message);
            }
        }
        #endregion
        #region msg #2341时触发  控制端报提示   保30
        /*wifi设备正在等待链接回调  保30*/
        private void TmPorCutInfo(uint wparam, ulong lparam)
        {
            try
            {
                if (wparam == 0 && lparam == 0)
                {
                }
            }
            catch (Exception e)
            {
                Log.SystemErr(DevViewModel.DevModel.DevSerial, GetType().Name, "", "Apk wifi connect tip err..." + e.Message);
            }
        }
        #endregion
        #region msg #2319时触发 设备截图
        /*设备截图*/
        private void TmPorScreenShot(uint wparam, ulong lparam)
        {
            try
            {
                // wparam and lparam are cast to int and passed straight to the screenshot utility
                // together with the current window, which may be null.
                ScreenShotUtil.CallbackScreenShot((int)wparam, (int)lparam, DevMainWnd);
            }
            catch (Exception e)
            {
                Log.SystemErr(DevViewModel.DevModel.DevSerial, GetType().Name, "", "Apk screen shot err..." + e.Message);
            }
        }
        #endregion
        #region msg #2351时触发 设备直接下载
        private void TmPorDownload(uint wparam, ulong lparam)
        {
            try
            {
                if (wparam == 0 && lparam == 0)
                {
                }
            }
            catch (Exception e)
            {
                Log.SystemErr(DevViewModel.DevModel.DevSerial, GetType().Name, "", "Apk download err..." + e.Message);
            }
        }

        private void TmPorDownloadFolder(uint wparam, ulong lparam)
        {
            try
            {
                // Only a zero result is logged; failures from this message leave no trace.
                if (wparam == 0)
                {
                    Log.SystemInfo(DevViewModel.DevModel.DevSerial, GetType().Name, "", "Apk download folder success.");
                }
            }
            catch (Exception e)
            {
                Log.SystemErr(DevViewModel.DevModel.DevSerial, GetType().Name, "", "Apk download folder err..." + e.Message);
            }
        }
        #endregion
        #region msg #2350 时触发  唤醒息屏
        /*手机息屏唤醒消息处理 2350*/
        private void TmPorWakeUpScreenIme(uint wparam, ulong lparam)
        {
            try
            {
                // A zero result goes through the same unlocked-screen handling that message 2359
                // uses for its value 1.
                if (wparam == 0)
                {
                    DevMainWnd.CallbackScreenUnlocked();
                }
            }
            catch (Exception e)
            {
                Log.SystemErr(DevViewModel.DevModel.DevSerial, GetType().Name, "", "Apk wake up screen ime err..." + e.Message);
            }
        }
        #endregion
        #region msg #2371 时触发 隔空投掷
        private void TmPorTHBStatus(uint wparam, ulong lparam)
        {
            try
            {
                Log.SystemInfo(DevViewModel.DevModel.DevSerial, GetType().Name, "", string.Format("Apk THB status changed is {0}", wparam));
                // The raw status is cast to int and queued under task 2217 with sub-id 2371, so
                // the window's handler and not this class interprets it.
                DevMainWnd.MessageHandler.EnqueueTask(2217, 
                    2371,
                    (int)wparam);
            }
            catch (Exception e)
            {
                Log.SystemErr(DevViewModel.DevModel.DevSerial, GetType().Name, "", "Apk THB status changed err..." + e.Message);
            }
        }
        #endregion
        #region msg #2380时触发 #2385时 处理google charge
        private void TmPorGooglePay(uint wparam, ulong lparam)
        {
            try
            {
                // wparam 0 means the device accepted the request, so the purchase connection is
                // opened; any other value is reported to the server as a failed step and shows a
                // localized error page.
                if (wparam == 0)
                {
                    //如果控制端未链接则先链接控制端计费才可用
                    int? connectResult = _connectManager?.ConnectGooglePurchase();
                    // connectResult is null when the manager is missing, and since null does not
                    // equal 0 that case is logged as a failure.
                    if (connectResult == 0)
                    {
                        Log.SystemInfo(DevViewModel.DevModel.DevSerial, GetType().Name, "",
                            "Apk google pay sussesed...");
                        AppCenterConstant.onPayStepToServer(DevMainWnd, "Apk google pay sussesed...");
                    }
                    else
                    {
                        Log.SystemInfo(DevViewModel.DevModel.DevSerial, GetType().Name, "",
                            "Apk google pay failed...");
                    }
                }
                else
                {
                    // Unlike the null-manager case above, this branch both reports the step to the
                    // server and opens the payment error page with the app-start-failed text.
                    AppCenterConstant.onPayStepToServer(DevMainWnd, "Apk google pay failed...");
                    AppCenterWebBrowser.Instance.OpenPaymentSoftwareError(DevMainWnd, CommonHelper.GetLanguageStr("tg.mobile.payment.app.start.failed.tip"));
                }
            }
            catch (Exception e)
            {
                Log.SystemErr(DevViewModel.DevModel.DevSerial, GetType().Name, "",
                    "Apk google pay err..." + e.Message);
            }
        }
        private void TmPorGooglePayConnectPurc(uint wparam, ulong lparam)
        {
            try
            {
                // On a successful purchase connection, the order data currently held by
                // AppCenterJsCallbackHandler is sent to the device; a return value of 0 counts as
                // success.
                if (wparam == 0)
                {
                    //回调处理需要google处理的数据
                    int result = ConnectAPI.ctr_purchase(AppCenterJsCallbackHandler.CURRENT_ORDER_DATA);
                    if (result == 0)
                    {
                        Log.SystemInfo(DevViewModel.DevModel.DevSerial, GetType().Name, "",
                            "Apk google pay sussesed...");
                        AppCenterConstant.onPayStepToServer(DevMainWnd, "Apk google pay sussesed...");
                    }
                    else
                    {
                        Log.SystemInfo(DevViewModel.DevModel.DevSerial, GetType().Name, "",
                            "Apk google pay failed...");
                    }
                }
                else
                {
                    AppCenterConstant.onPayStepToServer(DevMainWnd, "Apk google pay failed...");
                    // The error text here differs from TmPorGooglePay's, so the user can tell a
                    // failed connection apart from a failed app start.
                    AppCenterWebBrowser.Instance.OpenPaymentSoftwareError(DevMainWnd, CommonHelper.GetLanguageStr("tg.mobile.payment.connect.interface.failed.tip"));
                }
            }
            catch (Exception e)
            {
                Log.SystemErr(DevViewModel.DevModel.DevSerial, GetType().Name, "",
                    "Apk google pay purc err..." + e.Message);
            }
        }
        private void TmPorGooglePayDisConnectPurc(uint wparam, ulong lparam)
        {
            try
            {
                Log.SystemInfo(DevViewModel.DevModel.DevSerial, GetType().Name, "",
                    "Apk google pay disconnect purc succesed...");
            }
            catch (Exception e)
            {
                Log.SystemErr(DevViewModel.DevModel.DevSerial, GetType().Name, "",
                    "Apk google pay disconnect purc err..." + e.Message);
            }
        }
        private void TmPorGooglePayPurchase2DB(uint wparam, ulong lparam)
        {
            try
            {
                Log.SystemInfo(DevViewModel.DevModel.DevSerial, GetType().Name, "",
                    "Apk google pay save purchase 2 db sussesed...");
            }
            catch (Exception e)
            {
                Log.SystemErr(DevViewModel.DevModel.DevSerial, GetType().Name, "",
                    "Apk google pay save purchase 2 db err..." + e.Message);
            }
        }

        private void TmPorClipboardSwitch(uint wparam, ulong lparam)
        {
            try
            {
                if (wparam == 0)
                    Log.SystemInfo(DevViewModel.DevModel.DevSerial, GetType().Name, "", "Apk clipboard switch success.");
                else
                    Log.SystemInfo(DevViewModel.DevModel.DevSerial, GetType().Name, "", "Apk clipboard switch failed.");
            }
            catch (Exception e)
            {
                Log.SystemErr(DevViewModel.DevModel.DevSerial, GetType().Name, "", "Apk clipboard switch err..." + e.Message);
            }
        }
        private void TmPorFileTransDone(uint wparam, ulong lparam)
        {
            try
            {
                if (wparam == 0)
                    Log.SystemInfo(DevViewModel.DevModel.DevSerial, GetType().Name, "", "Apk file trans successed...");
                else
                    Log.SystemInfo(DevViewModel.DevModel.DevSerial, GetType().Name, "", "Apk file trans failed...");
            }
            catch (Exception e)
            {
                Log.SystemErr(DevViewModel.DevModel.DevSerial, GetType().Name, "",
                    "Apk file trans err..." + e.Message);
            }
        }
        private void TmPorErrorReply(uint wparam, ulong lparam)
        {
            try
            {
                // Only the all-ones code opens the reboot prompt; other values of this message do
                // nothing.
                if (wparam == 0xffffffff)
                {
                    _connectManager.PopupDevWndManager.ShowReBootSysWnd(DevMainWnd);
                }
            }
            catch (Exception e)
            {
                Log.SystemErr(DevViewModel.DevModel.DevSerial, GetType().Name, "",
                    "APK REPLY error err..." + e.Message);
            }
        }
        /// <summary>
        /// 当socket断开后，会频繁的去抢占资源,导致画面卡顿，
        /// 当APK端发出消息时，证明可以进行重新连接
        /// </summary>
        /// <param name="wparam"></param>
        /// <param name="lparam"></param>
        private void TmPorHeartBeatReply(uint wparam, ulong lparam)
        {
            try
            {
                // The reply only sets a flag on the heartbeat controller; acting on it is left to
                // that controller.
                if (_connectManager.HeartBeatController!=null)
                {
                    _connectManager.HeartBeatController.SendStatus = true;
                }
            }
            catch (Exception e)
            {
                Log.SystemErr(DevViewModel.DevModel.DevSerial, GetType().Name, "",
                    "APK REPLY error err..." + e.Message);
            }
        }
        #endregion
        /* 所有设备控制端 MA回调处理*/
        public void MobileMsgControllerCall(IntPtr obj, uint message, uint wparam, ulong lparam)
        {
            // Every handler, including the logging-only ones, runs inside this lock, so a slow
            // handler delays all later messages for this device.
            lock (_lock)
            {
                // Message ids that match no case, and the ids listed near the end with empty
                // bodies, are accepted and ignored without any logging.
                switch (message)
                {
                    case 2305:
                        TmDevCreate(wparam, lparam);
                        break;
                    case 2306:
                        TmDevConnect(wparam, lparam);
                        break;
                    case 2373://查询native反馈
                        TmDevNativeQuery(wparam, lparam);
                        break;
                    case 2309://td修改进入时调起
                        TmDevGetResolution(wparam, lparam);
                        break;
                    case 2329:
                        TmDevVC(wparam, lparam);
                        break;
                    case 2332:
                        TmDevDe(wparam, lparam);
                        break;
                    // Message 2370 and message 2340 are both sent to TmGetDevInfo, so both share a
                    // single parsing path.
                    case 2370:
                        TmGetDevInfo(wparam, lparam);
                        break;
                    // A control disconnect under this id is only logged; the reconnect logic
                    // belongs to 2325.
                    case 2307:
                        Log.SystemInfo(DevViewModel.DevModel.DevSerial, GetType().Name, "", "MA control disconnected...");
                        break;
                    case 2359://控制端息屏解锁回调
                        TmDevScreenSleepStatus(wparam, lparam);
                        break;
                    case 2308://多点触控回调
                        TmDevMultiTouckSupport(wparam, lparam);
                        break;
                    case 2357://上传文件回调
                        TmDevFileUpLoad(wparam, lparam);
                        break;
                    // Upload and cancellation arrive as two separate ids; the cancel handler only
                    // logs.
                    case 2358://上传文件回调
                        TmDevFileUpLoadCancel(wparam, lparam);
                        break;
                    case 2321:
                        TmPorConnect(wparam, lparam);
                        break;
                    case 2325:
                        TmPorDisConnect(wparam, lparam);
                        break;
                    case 2322:
                        TmPorStart(wparam, lparam);
                        break;
                    case 2323:
                        TmPorSetEncoder(wparam, lparam);
                        break;
                    case 2326:
                        TmPorTopApp(wparam, lparam);
                        break;
                    case 2349:
                        TmPorGetMouseShowStatus(wparam, lparam);
                        break;
                    case 2333:
                        TmPorAutoSleep(wparam, lparam);
                        break;
                    // 2335 and 2336 are separate replies: one reports the input method setting
                    // result, and the other toggles the on-screen input display.
                    case 2335:
                        TmPorSetSigmaIme(wparam, lparam);
                        break;
                    case 2336:
                        TmPorImeStatus(wparam, lparam);
                        break;
                    case 2338:
                        TmPorSetAliasName(wparam, lparam);
                        break;
                    case 2339:
                        TmPorGetAliasName(wparam, lparam);
                        break;
                    case 2340:
                        TmGetDevInfo(wparam, lparam);
                        break;
                    case 2341:
                        TmPorCutInfo(wparam, lparam);
                        break;
                    case 2319:
                        TmPorScreenShot(wparam, lparam);
                        break;
                    case 2351:
                        TmPorDownload(wparam, lparam);
                        break;
                    case 2350:
                        TmPorWakeUpScreenIme(wparam, lparam);
                        break;
                    case 2360:
                        TmPorGetIMEI(wparam, lparam);
                        break;
                    case 2361:
                        TmPorDownloadFolder(wparam, lparam);
                        break;
                    case 2363:
                        TmPorAppInstall(wparam, lparam);
                        break;
                    case 2371:
                        TmPorTHBStatus(wparam, lparam);
                        break;
                    case 2390:
                        TmPorGetDevFilePath(wparam, lparam);
                        break;
                    case 2388:
                        TmPorSFAudioStatus(wparam, lparam);
                        break;
                    case 2386:
                        TmPorTHCStatus(wparam, lparam);
                        break;
                    case 2334:
                        TmPorSetBrightless(wparam, lparam);
                        break;
                    case 2383:
                        TmPorGetBrightless(wparam, lparam);
                        break;
                    case 2365:
                        TmPorGetMobileInfo(wparam, lparam);
                        break;
                    // The payment flow spans 2380 (request), 2381 (purchase connection), 2382
                    // (disconnect), and 2374 and 2375 (purchase checks and storage).
                    case 2380://请求google支付获取订单
                        TmPorGooglePay(wparam, lparam);
                        break;
                    case 2381://链接获取google product 以及获取订单
                        TmPorGooglePayConnectPurc(wparam, lparam);
                        break;
                    case 2382://断开链接google pay
                        TmPorGooglePayDisConnectPurc(wparam, lparam);
                        break;
                    case 2374:
                        TmPorGooglePayCheckPurchase(wparam, lparam);
                        break;
                    case 2375:
                        TmPorGooglePayPurchase2DB(wparam, lparam);
                        break;
                    case 2376:
                        TmPorClipboardSwitch(wparam, lparam);
                        break;
                    case 2377:
                        TmPorClipboardContent(wparam, lparam);
                        break;
                    case 2378:
                        TmPorFileTransDone(wparam, lparam);
                        break;
                    case 2387:
                        TmPorHdmiMode(wparam, lparam);
                        break;
                    case 2379:
                        TmPorInstallApk(wparam, lparam);
                        break;
                    case 2400:
                        TmPorPermissionStatus(wparam, lparam);
                        break;
                    case 2401:
                        TmPorRequestPermission(wparam, lparam);
                        break;
                    case 2402://系统崩溃消息
                        TmPorErrorReply(wparam, lparam);
                        break;
                    case 2404:
                        TmPorHeartBeatReply(wparam, lparam);
                        break;
                    case 2406:
                        // Setting this global flag changes later behaviour in TmPorDisConnect,
                        // where a socket drop then hides the window instead of reconnecting; it is
                        // set here and is never cleared in this class.
                        GlobalConfigHelper.Instance.IsSaveConfigMV = true;
                        Log.SystemErr(DevViewModel.DevModel.DevSerial, GetType().Name, "", "##Oh calibration saved...");
                        break;
                    case 2408:
                        // This is the reply to the query sent by CheckTCAPPIsInstall.
                        IsInstallTCAPPCallBack(wparam, lparam);
                        break;
                    // These ids are recognised but deliberately do nothing, which keeps them apart
                    // from unlisted ids only by intent, not by effect.
                    case 2403:
                        break;
                    case 2337:
                        break;
                    case 2364:
                        break;
                    case 2384:
                        break;
                    case 2385:
                        break;
                    case 2391:
                        break;
                    case 2392:
                        break;
                    case 2393:
                        break;
                }
            }
        }
        /// <summary>
        /// Runs on the thread pool and returns whatever the cache holds for the package once the
        /// timeout helper's Start returns; if nothing has written an answer by then, the result is
        /// null.
        /// </summary>
        public async Task<bool?> CheckTCAPPIsInstall(string packAgeName = "com.valbetec.tcg", int timeOutVal = 5)
        {
            return await Task.Run(() =>
            {
                // Any earlier install check still waiting on this helper is aborted first, so only
                // the newest query is waited on.
                _checkInstallTimesOutHelper.Stop(ConnectLockRetTypeEnum.RET_ABORT);
                // The entry is reset to null before the query is sent, so an answer left over from
                // an earlier check cannot be returned for this one.
                if (_checkCache.ContainsKey(packAgeName))
                {
                    _checkCache[packAgeName] = null;
                }
                else
                {
                    _checkCache.TryAdd(packAgeName,null);
                }
                // The native call's return value is captured but does not affect the result; only
                // the cache entry does.
                int caallResult = this.ConnectAPI.CheckApkIsInstall(packAgeName);
                // Start is called after the query has been sent, with timeOutVal as its timeout
                // argument (5 by default).
                _checkInstallTimesOutHelper.Start(timeOutVal);
                // An indexer read, so it throws if the key was removed in the meantime, for
                // example by Dispose clearing the cache.
                return _checkCache[packAgeName];
            });
        }

        /// <summary>
        /// Returns true when a saved device entry matches the IMEI and false when the current
        /// settings were kept and stamped with it instead.
        /// </summary>
        protected bool CheckConfigByImei(string imei, bool isDel = false)
        {
            // The config name is captured before the model may be replaced below, so a removal
            // targets the entry the window was using before the lookup.
            string configName = DevMainWnd.DevViewModel.MobileSettingsExModel.DevConfigName;
            // The search covers saved devices by IMEI, with the current config name passed in
            // alongside it.
            var result = DevicesConfigHelper.Instance.CheckHasDeviceByImei(imei, configName);
            //找到了之前保存的设备数据则返回吧旧数据赋值，用于更新界面
            if (result != null)
            {
                // With isDel, the current config entry is removed before the saved settings take
                // over, which prevents two entries existing for the same device.
                if (isDel) DevicesConfigHelper.Instance.RemoveDevice(configName);
                // The whole settings object is replaced, so bindings on the view model pick up the
                // earlier saved values.
                DevMainWnd.DevViewModel.MobileSettingsExModel = result;
                return true;
            }
            else
            {
                // When no match is found, the IMEI is set on the live model and also written to
                // the current config, so a later lookup by this IMEI can find it.
                DevMainWnd.DevViewModel.MobileSettingsExModel.MobileSettingsModel.Imei = imei;
                //保存默认配置时存在的
                DevicesConfigHelper.Instance.SaveByAttribute(configName, "Imei", imei);
                return false;
            }
        }

        /// <summary>
        /// Dropping the callback, closing the statistics controller and clearing the cache are
        /// independent steps; the null-conditional calls let Dispose run even if construction
        /// stopped part way.
        /// </summary>
        public void Dispose()
        {
            // After this, MobileCallback no longer refers to the dispatcher, but a native layer
            // that already holds the delegate is not affected by this assignment.
            MobileCallback = null;
            GamePopularStatisticsController?.Close();
            // Clearing the cache makes a CheckTCAPPIsInstall still in progress fail when it reads
            // its entry back.
            _checkCache?.Clear();
        }
    }
}
