/*
 * Receives status messages from the screen-mirroring connection and turns each one into
 * device-model updates, UI tasks queued to the device main window, log lines or connection
 * actions. ScreenControllerMessage is handed out as ScreenCallback; it serializes messages under
 * one lock and dispatches on the message id, and each handler catches and logs its own exceptions.
 * Collaborators are read through the ConnectControlManager passed to the constructor. A successful
 * connect also starts the heartbeat for some connection types, queries membership status, and arms
 * two one-shot timers that may later disconnect the device after a status check.
 */
using HandyControl.Data;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using System.Text;
using System.Timers;
using EvlaZo.AppCenter;
using EvlaZo.Common;
using EvlaZo.Connect.Enum;
using EvlaZo.DeviceManagerInterface;
using EvlaZo.GameHotKey.Smartkeys;
using EvlaZo.Helper;
using EvlaZo.Model;
using EvlaZo.Pages;
using EvlaZo.Windows;

namespace EvlaZo.Connect.ConnectManager
{
    public class ScreenMsgController
    {
        private ConnectControlManager _connectManager;
        /// <summary>
        /// These properties re-read the manager on every access, so they always reflect its current
        /// window and APIs. Each yields null if the manager or an object along the chain is null.
        /// </summary>
        private EvlaZo.DeviceManagerInterface.DeviceManagerAPI DeviceManagerAPI { get { return _connectManager?.DeviceManagerAPI; } }
        private ConnectAPI ConnectAPI { get { return _connectManager?.ConnectAPI; } }
        private EvlaZo.Pages.DevViewModel DevViewModel { get { return _connectManager?.DevMainWnd?.DevViewModel; } }
        private DevicesMainWindow DevMainWnd { get { return _connectManager?.DevMainWnd; } }

        /// <summary>
        /// The constructor sets this to ScreenControllerMessage, so whoever receives the delegate
        /// routes screen messages into this class.
        /// </summary>
        public ConnectAPI.ScreenCallback ScreenCallback { get; set; }
        private EvlaZo.Helper.TimesOutHelper TimesOutHelper { get { return _connectManager?.TimesOutHelper; } }

        /// <summary>
        /// _statusReturned starts at 888 and is overwritten with lparam on a successful connect.
        /// _sreenSocket holds the wparam of the last init-socket message.
        /// </summary>
        private int _statusReturned = 888;
        private int _sreenSocket = 0;

        /// <summary>
        /// Guards ScreenControllerMessage, so handlers for two messages never run at the same time,
        /// even when callbacks arrive on different threads.
        /// </summary>
        private readonly Object _lock = new Object();

        public ScreenMsgController(ConnectControlManager connectManager)
        {
            _connectManager = connectManager;
            ScreenCallback = ScreenControllerMessage;
        }

        /// <summary>
        /// 得socket
        /// </summary>
        /// <param name="wparam"></param>
        /// <param name="lparam"></param>
        private void MsgInitScreenSocket(int wparam, UInt64 lparam)
        {
            try
            {
                _sreenSocket = wparam;

                Log.SystemInfo(DevViewModel.DevModel.DevSerial, this.GetType().Name, "", string.Format("Screen msg call init socket result is {0}", wparam));
            }
            catch (Exception ex)
            {
                Log.SystemErr(DevViewModel.DevModel.DevSerial, this.GetType().Name, "", "Screen msg call init socket result err..." + ex.Message);
            }
        }

        private void MsgScreenConnectStatus(int wparam, UInt64 lparam)
        {
            try
            {
                // 停止定时器
                TimesOutHelper.Stop((wparam < 0 ? ConnectLockRetTypeEnum.RET_ERROR : ConnectLockRetTypeEnum.RET_SUCCESS));

                // 若验证失败，提示用户
                if (wparam != 0)
                {
                    // Any nonzero wparam counts as a failure here, while the timer above records
                    // RET_ERROR only for negative values. For example, wparam 3 stops the timer as
                    // a success yet still queues the error popup with code 17.
                    DevMainWnd.MessageHandler.EnqueueTask(new object[]{2217,
                        DevicesMainWindow.MV_POPUP_DEV_ERR_TIPS,
                        new object[]{
                        ConnectErrTypeEnum.WebPopup,
                        17 } });
                }

            }
            catch (Exception ex)
            {
                Log.SystemErr(DevViewModel.DevModel.DevSerial, this.GetType().Name, "", "Screen msg call connect status err..." + ex.Message);
            }
        }

        /// <summary>
        /// Steps run in this order: mark the device connected, keep lparam, stop the timeout timer,
        /// report the encoding mode, start the heartbeat, arm the check timers, then query status.
        /// An exception part way through skips every later step.
        /// </summary>
        private void MsgScreenConnectSuccess(int wparam, UInt64 lparam)
        {
            try
            {
                //设置设备连接状态
                if (DevViewModel != null)
                {
                    DevViewModel.DevModel.DevIsConnected = true;
                }

                // lparam is 64 bits wide; the int cast keeps only its low 32 bits.
                _statusReturned = (int)lparam;

                // 停止定时器
                TimesOutHelper.Stop((wparam < 0 ? ConnectLockRetTypeEnum.RET_ERROR : ConnectLockRetTypeEnum.RET_SUCCESS));
                String mode = "HA1";
                // wparam selects the encoding mode name. For example, 5 yields HA2, and an
                // unlisted value such as 2 logs an unknown mode but keeps the default HA1.
                switch (wparam)
                {
                    case 4:
                        Log.UserInfo(DevViewModel.DevModel.DevSerial, this.GetType().Name, "", "Current encoding mode: HPC");
                        mode = "HPC";                        
                        break;
                    case 6:
                        Log.UserInfo(DevViewModel.DevModel.DevSerial, this.GetType().Name, "", "Current encoding mode: HA1");
                        mode = "HA1";
                        
                        break;
                    case 5:
                        Log.UserInfo(DevViewModel.DevModel.DevSerial, this.GetType().Name, "", "Current encoding mode: HA2");
                        mode = "HA2";
                        
                        break;
                    case 7:
                        Log.UserInfo(DevViewModel.DevModel.DevSerial, this.GetType().Name, "", "Current encoding mode: SFC");
                        mode = "SFC";
                        
                        break;
                    case 8:
                        Log.UserInfo(DevViewModel.DevModel.DevSerial, this.GetType().Name, "", "Current encoding mode: HE1");
                        mode = "HE1";
                        
                        break;
                    case 9:
                        Log.UserInfo(DevViewModel.DevModel.DevSerial, this.GetType().Name, "", "Current encoding mode: HE2");
                        mode = "HE2";
                        
                        break;
                    default:
                        Log.UserInfo(DevViewModel.DevModel.DevSerial, this.GetType().Name, "", "Unknown encoding mode");
                        break;
                }
                // The mode is queued even when wparam is unknown, so in that case the window
                // receives HA1.
                DevMainWnd.MessageHandler.EnqueueTask(new object[]{DevicesMainWindow.MV_VALUE_CHANGED_EVENT,
                        DevicesMainWindow.MV_DECODE_MODE,mode});

                // Only these connection types start the heartbeat; any other type, WIFI_CAST among
                // them, stays connected without one.
                switch (DevViewModel.DevModel.DevConnectTypesEnum)
                {
                    case DevicesConnectTypesEnum.WIFI:
                    case DevicesConnectTypesEnum.ADB:
                    case DevicesConnectTypesEnum.APP:
                    case DevicesConnectTypesEnum.Vphone:
                    case DevicesConnectTypesEnum.VphoneAndVpn:
                        // 开始心跳包定时发送
                        _connectManager.HeartBeatController.StartSendHeartBeat();
                        break;
                    default:
                        break;
                }
                // Random.Next excludes its upper bound, so this timer fires once after 5 to 10
                // whole minutes and the second after 8 to 15. With AutoReset false, each fires a
                // single time per successful connect.
                Random random = new Random();
                int cvlMinutes = random.Next(5, 11);
                double intervalInMillisecondscvl = TimeSpan.FromMinutes(cvlMinutes).TotalMilliseconds;
                Timer timercvl = new Timer(intervalInMillisecondscvl);
                timercvl.Elapsed += OnCvlTimer;
                timercvl.AutoReset = false;
                timercvl.Start();

                int cvfMinutes = random.Next(8, 16);
                double intervalInMillisecondscvf = TimeSpan.FromMinutes(cvfMinutes).TotalMilliseconds;
                Timer timercvf = new Timer(intervalInMillisecondscvf);
                timercvf.Elapsed += OnCvfTimer;
                timercvf.AutoReset = false;
                timercvf.Start();

                // 查询权益情况
                _connectManager.CheckMVStatus(0, TGWebUserHandler.Instance.getIsSvip(), AppCenterConstant.appCenterUserVipUrl, PaAssemblingUserState());
                // This line is reached only if every step above succeeded, so a missing success
                // log points to an exception that skipped the timers or the status query.
                Log.SystemInfo(DevViewModel.DevModel.DevSerial, this.GetType().Name, "", "Screen connect jump success...");
            }
            catch (Exception ex)
            {
                Log.SystemErr(DevViewModel.DevModel.DevSerial, this.GetType().Name, "", "Screen msg call connect err..." + ex.Message);
            }
        }
        /// <summary>
        /// Builds the user-state JSON by concatenation, wrapping each value in quotes exactly as
        /// returned. international is lower-cased, so a Boolean comes out as true or false, and
        /// client_type is always the text 1.
        /// </summary>
        public string PaAssemblingUserState()
        {
            //传输用户数据
            StringBuilder sb = new StringBuilder();
            sb.Append("{");
            sb.Append("\"user_phone\":\"" + TGWebUserHandler.Instance.getAccount() + "\"");
            sb.Append(", \"tgversion\":\"" + AppCenterConstant.getTGVersion() + "\"");
            sb.Append(", \"deviceid\":\"" + AppCenterConstant.getDeviceId() + "\"");
            sb.Append(", \"session_code\":\"" + TGWebUserHandler.Instance.getSessionCode() + "\"");
            sb.Append(", \"vip_timeout_check\":\"" + TGWebUserHandler.Instance.getVipTimeoutCheck() + "\"");
            sb.Append(", \"client_type\":\"" + 1 + "\"");
            sb.Append(", \"international\":\"" + Constants.International.ToString().ToLower() + "\"");
            sb.Append(", \"state\":\"" + TGWebUserHandler.Instance.isVipOne()+ "\"");
            sb.Append("}");
            return sb.ToString();
        }

        private void MsgScreenConnectFailed(int wparam, UInt64 lparam)
        {
            try
            {
                if (DevViewModel != null)
                {
                    DevViewModel.DevModel.DevIsConnected = false;
                }

                // Clears the connected flag and stops the screen client with argument 1 before the
                // -1009 error popup is queued.
                _connectManager.StopScreenClient(1);

                DevMainWnd.MessageHandler.EnqueueTask(new object[]{
                    2217,
                    DevicesMainWindow.MV_POPUP_DEV_ERR_TIPS,
                    new object[]{
                        ConnectErrTypeEnum.WebPopup,-1009 } });

                Log.SystemErr(DevViewModel.DevModel.DevSerial, this.GetType().Name, "", "Screen msg connect failed...");
            }
            catch (Exception ex)
            {
                Log.SystemErr(DevViewModel.DevModel.DevSerial, this.GetType().Name, "", "Screen msg call connect err..." + ex.Message);
            }
        }

        private void MsgScreenDecoderInit(int wparam, UInt64 lparam)
        {
            try
            {
                // The call is skipped when the manager is null. After the key event, settings are
                // reloaded and waiting macros are released with the connection-success signal.
                _connectManager?.SendKeyEvents(65443, 3);

                DevMainWnd.SettingsController.ReloadSettings();
                DevMainWnd.MacroWaitHandle(ScreenShotHandleMsg.SCREEN_CONNECTION_SUCCESS);
                // WIFI_CAST connections skip ctr_get_top_apk; every other connection type calls it
                // once the decoder is ready.
                if (DevViewModel.DevModel.DevConnectTypesEnum != DevicesConnectTypesEnum.WIFI_CAST)
                    this.ConnectAPI.ctr_get_top_apk();
            }
            catch (Exception ex)
            {
                Log.SystemErr(DevViewModel.DevModel.DevSerial, this.GetType().Name, "", "Screen msg call decoder init err..." + ex.Message);
            }
        }

        private void MsgScreenDecoderFailed(int wparam, UInt64 lparam)
        {
            try
            {
            }
            catch (Exception ex)
            {
                Log.SystemErr(DevViewModel.DevModel.DevSerial, this.GetType().Name, "", "Screen msg call decoder failed err..." + ex.Message);
            }
        }

        private void MsgScreenDecoderRestart(int wparam, UInt64 lparam)
        {
            try
            {
                // Queues MV_ROI_RESTART with a null value; wparam and lparam are not passed on.
                DevMainWnd.MessageHandler.EnqueueTask(new object[]{DevicesMainWindow.MV_VALUE_CHANGED_EVENT,
                        DevicesMainWindow.MV_ROI_RESTART, null});
            }
            catch (Exception ex)
            {
                Log.SystemErr(DevViewModel.DevModel.DevSerial, this.GetType().Name, "", "Screen msg call decoder restart err..." + ex.Message);
            }
        }

        private void MsgScreenGetProFile(int wparam, UInt64 lparam)
        {
            try
            {
                // wparam is the width and lparam the height, narrowed to int. For example, 1080
                // and 2400 set both picture and device size to 1080x2400 and queue {1080, 2400} to
                // the window.
                int intWidth = (int)wparam;
                int intHeight = (int)lparam;

                int[] arrNums = new int[] { intWidth, intHeight };

                // The picture's size. The phone's device-info reply shows no size in a layout this
                // source knows, so the phone's size is taken to be the picture's.
                DevViewModel.DevModel.PicWidth = DevViewModel.DevModel.DevWidth = intWidth;
                DevViewModel.DevModel.PicHeight = DevViewModel.DevModel.DevHeight = intHeight;

                DevMainWnd.MessageHandler.EnqueueTask(new object[]{DevicesMainWindow.MV_VALUE_CHANGED_EVENT,
                        DevicesMainWindow.MV_RESOLUTION_RATIO, arrNums});
            }
            catch (Exception ex)
            {
                Log.SystemErr(DevViewModel.DevModel.DevSerial, this.GetType().Name, "", "Screen msg call get pro file err..." + ex.Message);
            }
        }

        private void MsgScreenRecvDataErr(int wparam, UInt64 lparam)
        {
            try
            {
                //设置设备连接状态
                if (DevViewModel != null)
                {
                    // Only the flag is cleared. Unlike a connect failure, the screen client is not
                    // stopped and no popup is shown.
                    DevViewModel.DevModel.DevIsConnected = false;
                }

                Log.SystemErr(DevViewModel.DevModel.DevSerial, this.GetType().Name, "", "Screen msg call recv data failed...");
            }
            catch (Exception ex)
            {
                Log.SystemErr(DevViewModel.DevModel.DevSerial, this.GetType().Name, "", "Screen msg call recv data err..." + ex.Message);
            }
        }

        /// <summary>
        ///渲染模式改变 RenderMode change
        /// </summary>
        /// <param name="wparam"></param>
        /// <param name="lparam"></param>
        private void MsgScreenRenderModeChanged(int wparam, UInt64 lparam)
        {
            try
            {
                // As with a decoder restart, the event carries a null value; the message
                // parameters are not used.
                DevMainWnd.MessageHandler.EnqueueTask(new object[]{DevicesMainWindow.MV_VALUE_CHANGED_EVENT,
                        DevicesMainWindow.MV_RENDER_MODE, null});
            }
            catch (Exception ex)
            {
                Log.SystemErr(DevViewModel.DevModel.DevSerial, this.GetType().Name, "", "Screen msg call render mode changed err..." + ex.Message);
            }
        }

        private void MsgScreenResolutionChanged(int wparam, UInt64 lparam)
        {
            try
            {
                // The new size is not taken from wparam but read back as text of the form
                // WIDTHxHEIGHT; for example, 1080x2400 parses to 1080 and 2400.
                String strResolution = _connectManager?.PlatformAPI?.ImeGetSceenRect();

                String[] arrResolution = strResolution?.Split('x');
                // A null string, or one that does not split into exactly two parts, is logged and
                // ignored. A non-numeric part makes int.Parse throw, and the catch logs it.
                if (arrResolution == null || arrResolution.Length != 2)
                {
                    Log.SystemErr(DevViewModel.DevModel.DevSerial, this.GetType().Name, "", "Screen msg call resolution changed failed..");
                    return;
                }
                DevViewModel.DevModel.ResolutionWidth = int.Parse(arrResolution[0]);
                DevViewModel.DevModel.ResolutionHeight =int.Parse(arrResolution[1]);

                DevMainWnd.MessageHandler.EnqueueTask(new object[]{DevicesMainWindow.MV_VALUE_CHANGED_EVENT,
                        DevicesMainWindow.MV_RESOLUTION_RATIO,
                        new object[] { DevViewModel.DevModel.ResolutionWidth, DevViewModel.DevModel.ResolutionHeight } });
            }
            catch (Exception ex)
            {
                Log.SystemErr(DevViewModel.DevModel.DevSerial, this.GetType().Name, "", "Screen msg call resolution changed err..." + ex.Message);
            }
        }

        private void MsgScreenAngleChanged(int wparam, UInt64 lparam)
        {
            try
            {
                if (DevViewModel != null)
                {
                    // The angle comes straight from wparam, and the queued value is read back from
                    // the model.
                    DevViewModel.DevModel.DevAngle = wparam;
                }
                DevMainWnd.MessageHandler.EnqueueTask(new object[]{DevicesMainWindow.MV_VALUE_CHANGED_EVENT,
                        DevicesMainWindow.MV_ANGLE, DevViewModel.DevModel.DevAngle});
            }
            catch (Exception ex)
            {
                Log.SystemErr(DevViewModel.DevModel.DevSerial, this.GetType().Name, "", "Screen msg call angle changed err..." + ex.Message);
            }
        }

        /// <summary>
        /// 音频线程启动成功
        /// </summary>
        /// <param name="wparam"></param>
        /// <param name="lparam"></param>
        private void MsgScreenAudioStart(int wparam, UInt64 lparam)
        {
            try
            {
                // wparam is forwarded unchanged with the sound-start key; MsgScreenAudioOver does
                // the same with the sound-end key.
                DevMainWnd.MessageHandler.EnqueueTask(new object[]{DevicesMainWindow.MV_VALUE_CHANGED_EVENT,
                        DevicesMainWindow.MV_SOUND_START,
                        wparam });
            }
            catch (Exception ex)
            {
                Log.SystemErr(DevViewModel.DevModel.DevSerial, this.GetType().Name, "", "Screen msg call audio start err..." + ex.Message);
            }
        }

        /// <summary>
        /// 音频线程退出
        /// </summary>
        /// <param name="wparam"></param>
        /// <param name="lparam"></param>
        private void MsgScreenAudioOver(int wparam, UInt64 lparam)
        {
            try
            {
                DevMainWnd.MessageHandler.EnqueueTask(new object[]{DevicesMainWindow.MV_VALUE_CHANGED_EVENT,
                        DevicesMainWindow.MV_SOUND_END,
                        wparam
                        });
            }
            catch (Exception ex)
            {
                Log.SystemErr(DevViewModel.DevModel.DevSerial, this.GetType().Name, "", "Screen msg call audio over err..." + ex.Message);
            }
        }

        /// <summary>
        /// Runs once on a thread-pool thread. For a user whose isVipOne is true, it encrypts the
        /// current getIsSvip value and compares it, ignoring case, with two fixed strings built
        /// from the byte arrays. A match with neither disconnects the device; users for whom
        /// isVipOne is false are left connected.
        /// </summary>
        private void OnCvlTimer(object sender, ElapsedEventArgs e)
        {
            if (TGWebUserHandler.Instance.isVipOne())
            {
                byte[] fBtemps = { 48, 80, 53, 82, 98, 97, 90, 57, 109, 108, 56, 61 };
                byte[] ffBtemps = { 119, 86, 112, 47, 75, 69, 89, 110, 86, 75, 103, 61 };
                string isSUsrVipAjaxResultErrorCodePName = DesUtil.Encrypt(TGWebUserHandler.Instance.getIsSvip() + "");
                String checkCV0 = Encoding.UTF8.GetString(fBtemps);
                String checkCV = Encoding.UTF8.GetString(ffBtemps);
                if (!(checkCV0.Equals(isSUsrVipAjaxResultErrorCodePName, StringComparison.OrdinalIgnoreCase) || checkCV.Equals(isSUsrVipAjaxResultErrorCodePName, StringComparison.OrdinalIgnoreCase)))
                {
                    // 关闭连接
                    _connectManager.DisConnect();
                }
            }
        }
        /// <summary>
        /// With no account, disconnects at once. Otherwise it fetches user info, walks status,
        /// message and result down to the encrypted s field, decrypts it, and disconnects when the
        /// re-encrypted flag matches neither fixed string.
        /// </summary>
        private void OnCvfTimer(object sender, ElapsedEventArgs e)
        {
            if (!StringHelper.IsNullOrEmpty(TGWebUserHandler.Instance.getAccount()))
            {
                string userM = string.Empty;
                // A null reply is retried after one second; any non-null reply, even an empty one,
                // ends the loop. For example, null, null, then a body takes three posts with two
                // one-second sleeps.
                for (int i = 0; i < 3; i++)
                {

                    userM = HttpHelper.HttpPost(AppCenterConstant.appCenterUserVipUrl, TGWebUserHandler.Instance.getReqUserInfoParams(0), 10000);
                    if (userM == null)
                    {
                        //如果检测失败 重试3次
                        System.Threading.Thread.Sleep(1000);
                        continue;
                    }
                    else
                    {
                        break;
                    }
                }
                // An empty reply or the text null skips the check and leaves the device connected.
                // So does any missing key or a status other than 0, and any parse error, since the
                // catch below discards every exception.
                if (!StringHelper.IsNullOrEmpty(userM) && !("null".Equals(userM)))
                {
                    byte[] bytesLV = new byte[] { 105, 115, 95, 115, 118, 105, 112 };
                    try
                    {
                        JObject jsonObject = JObject.Parse(userM);
                        if (jsonObject != null)
                        {
                            //判断状态码是否是0，是0证明返回了正确数据
                            if (jsonObject.ContainsKey("status") && jsonObject.GetValue("status").ToString().Equals("0"))
                            {
                                //判断是否有返回数据并且返回数据没有异常信息
                                if (jsonObject.ContainsKey("message") && StringHelper.IsNullOrEmpty(jsonObject.GetValue("message").ToString()))
                                {
                                    if (jsonObject.ContainsKey("result"))
                                    {
                                        JObject resultObject = JObject.Parse(jsonObject.GetValue("result").ToString());
                                        if (resultObject != null && resultObject.ContainsKey("s"))
                                        {
                                            string public_JSON_LIST_IS_SVIP = DesUtil.Decrypt(resultObject.GetValue("s")?.ToString() ?? "");
                                            //解密
                                            if (!StringHelper.IsNullOrEmpty(public_JSON_LIST_IS_SVIP) && !("null".Equals(public_JSON_LIST_IS_SVIP)))
                                            {
                                                JObject jsonObjectList = JObject.Parse(public_JSON_LIST_IS_SVIP);
                                                // The field name comes from bytesLV. Its value is
                                                // parsed to an int and then re-encrypted for the
                                                // same comparison that OnCvlTimer makes.
                                                int isSvipCheck0 = StringHelper.ParseInt(jsonObjectList.GetValue(Encoding.UTF8.GetString(bytesLV)).ToString(), 0);
                                                byte[] fBtemps = { 48, 80, 53, 82, 98, 97, 90, 57, 109, 108, 56, 61 };
                                                byte[] ffBtemps = { 119, 86, 112, 47, 75, 69, 89, 110, 86, 75, 103, 61 };
                                                string isSUsrVipAjaxResultErrorCodePName = DesUtil.Encrypt(isSvipCheck0.ToString());
                                                String checkCV0 = Encoding.UTF8.GetString(fBtemps);
                                                String checkCV = Encoding.UTF8.GetString(ffBtemps);
                                                if (!(checkCV0.Equals(isSUsrVipAjaxResultErrorCodePName, StringComparison.OrdinalIgnoreCase) || checkCV.Equals(isSUsrVipAjaxResultErrorCodePName, StringComparison.OrdinalIgnoreCase)))
                                                {
                                                    // 关闭连接
                                                    _connectManager.DisConnect();
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            else
            {
                // 关闭连接
                _connectManager.DisConnect();
            }
        }
        /// <summary>
        /// message alone selects the handler, and an id not listed in the switch is ignored. Each
        /// case casts the enum member to int to compare it with the uint message.
        /// </summary>
        private void ScreenControllerMessage(int flag, uint message, int wparam, UInt64 lparam)
        {
            lock (_lock)
            {
                switch (message)
                {
                    case (int)VMController_MSG_EVENT_SEND_MSG.MV_INIT_SOCKET:       // 7
                        MsgInitScreenSocket(wparam, lparam);
                        break;
                    case (int)VMController_MSG_EVENT_SEND_MSG.MV_SCREEN_CONNECT_STATUS: // 16
                        MsgScreenConnectStatus(wparam, lparam);
                        break;
                    case (int)VMController_MSG_EVENT_SEND_MSG.MV_CONNECT_SUCCESS:
                        MsgScreenConnectSuccess(wparam, lparam);
                        break;
                    case (int)VMController_MSG_EVENT_SEND_MSG.MV_CONNECT_FAILED:
                        MsgScreenConnectFailed(wparam, lparam);
                        break;
                    case (int)VMController_MSG_EVENT_SEND_MSG.MV_SCREEN_DECODER_INIT:
                        MsgScreenDecoderInit(wparam, lparam);
                        break;
                    case (int)VMController_MSG_EVENT_SEND_MSG.MV_SCREEN_DECODER_FAILED:
                        MsgScreenDecoderFailed(wparam, lparam);
                        break;
                    case (int)VMController_MSG_EVENT_SEND_MSG.MV_SCREEN_DECODER_RESTART:
                        MsgScreenDecoderRestart(wparam, lparam);
                        break;
                    case (int)VMController_MSG_EVENT_SEND_MSG.MV_SCREEN_GET_FILE_PROFILE:
                        MsgScreenGetProFile(wparam, lparam);
                        break;
                    case (int)VMController_MSG_EVENT_SEND_MSG.MV_SCREEN_RECV_DATA_ERR:
                        MsgScreenRecvDataErr(wparam, lparam);
                        break;
                    case (int)VMController_MSG_EVENT_SEND_MSG.MV_SCREEN_RENDER_MODE_CHANGED:
                        MsgScreenRenderModeChanged(wparam, lparam);
                        break;
                    case (int)VMController_MSG_EVENT_SEND_MSG.MV_SCREEN_RESOLUTION_CHANGED:
                        MsgScreenResolutionChanged(wparam, lparam);
                        break;
                    case (int)VMController_MSG_EVENT_SEND_MSG.MV_SCREEN_ANGLE_CHANGED:
                        MsgScreenAngleChanged(wparam, lparam);
                        break;
                    case (int)VMController_MSG_EVENT_SEND_MSG.MV_SCREEN_AUDIO_START:
                        MsgScreenAudioStart(wparam, lparam);
                        break;
                    case (int)VMController_MSG_EVENT_SEND_MSG.MV_SCREEN_AUDIO_OVER:
                        MsgScreenAudioOver(wparam, lparam);
                        break;
                }
            }
        }
    }
}
