using System;
using System.Threading.Tasks;
using EvlaZo.Connect.Enum;
using EvlaZo.Connect.Model;
using EvlaZo.DeviceManagerInterface;
using EvlaZo.Helper;
using EvlaZo.View.PopupView;
using EvlaZo.View.SettingView.Model;

namespace EvlaZo.Connect.ConnectManager
{
    /// <summary>
    /// One device window's connection: the control client (native_client.dll) and the screen
    /// client (screen_client32.dll) of ConnectAPI, with the phone's and the screen's messages
    /// handled by MobileMsgController and ScreenMsgController. ConnectDev brings the connection up
    /// stage by stage, each stage waiting (TimesOutHelper) for the message that answers it; the
    /// other members pass one setting or command to the phone.
    /// </summary>
    public class ConnectControlManager : IDisposable
    {
        /// <summary>
        /// Seconds each connect stage waits for its answer.
        /// </summary>
        public const int STAGE_TIME_OUT = 10;

        /// <summary>
        /// Permission target of the floating window (audio projection).
        /// </summary>
        public const int PERMISSION_FLOAT_WINDOW = 1;

        private readonly object _connectLock = new object();

        public DevicesMainWindow DevMainWnd { get; private set; }
        public ConnectAPI ConnectAPI { get; private set; }
        public TimesOutHelper TimesOutHelper { get; private set; }
        public MobileMsgController MobileMsgController { get; private set; }
        public ScreenMsgController ScreenMsgController { get; private set; }
        public HeartBeatController HeartBeatController { get; private set; }

        public PopupDevWndManager PopupDevWndManager => DevMainWnd?.PopupDevWndManager;
        public DeviceManagerAPI DeviceManagerAPI => DevMainWnd?.ConnectMain?.devicesManager?.deviceManagerAPI;
        public string ApkPackageName => MobileMsgController?.ApkPackageName;

        private DevicesModel DevModel => DevMainWnd?.DevViewModel?.DevModel;
        private MobileSettingsModel Settings => DevMainWnd?.DevViewModel?.MobileSettingsExModel?.MobileSettingsModel;
        private string Serial => DevModel?.DevSerial;

        public ConnectControlManager(DevicesMainWindow devMainWnd)
        {
            DevMainWnd = devMainWnd;
            ConnectAPI = new ConnectAPI();
            TimesOutHelper = new TimesOutHelper();
            MobileMsgController = new MobileMsgController(this);
            ScreenMsgController = new ScreenMsgController(this);
            HeartBeatController = new HeartBeatController(() => ConnectAPI, lost: () => PopupDevWndManager?.ShowHeartBeatWnd());
        }

        #region 连接
        /// <summary>
        /// USB connections use the forwarded ports on 127.0.0.1, the others the announced ones.
        /// </summary>
        private WifiInfoModel ConnectInfo()
        {
            var model = DevModel;
            if (model == null) return null;
            switch (model.DevConnectTypesEnum)
            {
                case DevicesConnectTypesEnum.USB:
                case DevicesConnectTypesEnum.USB_SHARE:
                    return model.DevUsbInfoModel ?? model.DevWifiInfoModel;
                default:
                    return model.DevWifiInfoModel ?? model.DevUsbInfoModel;
            }
        }

        /// <summary>
        /// Runs on a worker thread: create and connect the control client, connect and start the
        /// projection, then start the screen client. A stage that fails or gets no answer in time
        /// ends the attempt and closes what was opened.
        /// </summary>
        public void ConnectDev()
        {
            Task.Run(() =>
            {
                lock (_connectLock)
                {
                    string stage = Connect();
                    if (stage != null)
                    {
                        Log.SystemErr(Serial, GetType().Name, "", "Connect device failed at " + stage);
                        DisConnectClients();
                        if (DevModel != null) DevModel.DevIsConnected = false;
                    }
                }
            });
        }

        /// <summary>
        /// Returns null when every stage succeeded, else the name of the stage that failed.
        /// </summary>
        private string Connect()
        {
            WifiInfoModel info = ConnectInfo();
            if (info == null || string.IsNullOrEmpty(info.IpAddress)) return "address";

            DisConnectClients();
            if (ConnectAPI.CreateDevice(info.IpAddress, info.MaControlPort, info.ApkPort, info.MaReceiveDataPort,
                    info.ApkReceiveDataPort, DevMainWnd.MainHandle, MobileMsgController.MobileCallback) < 0
                || !Answered()) return "create";

            uint id = (uint)DevModel.DevIndex;
            if (ConnectAPI.ConnectDevice(id) < 0 || !Answered()) return "control";
            if (ConnectAPI.ctr_project_connect(id) < 0 || !Answered()) return "projection connect";

            var s = Settings;
            if (s != null && ConnectAPI.ctr_project_start(s.SelectedResolutionMode, s.SelectedEncodeMode, s.SelectedQualityMode, 0,
                    s.SelectedMotionQualityMode, s.SelectFps, s.SelectedPriorityMode, s.SelectBitRate) < 0) return "projection start";
            if (s != null && !Answered()) return "projection start";

            if (ConnectAPI.scr_start_screen_client(info.IpAddress, info.ApkScreenPort, DevMainWnd.mainHwnd,
                    ScreenMsgController.ScreenCallback, s?.SelectedDecodeMode ?? 0) < 0 || !Answered()) return "screen";
            return null;
        }

        private bool Answered()
        {
            return TimesOutHelper.Start(STAGE_TIME_OUT) == ConnectLockRetTypeEnum.RET_SUCCESS;
        }

        private void DisConnectClients()
        {
            HeartBeatController.StopSendHeartBeat();
            StopAudioClient();
            ConnectAPI.scr_stop_screen_client(1);
            ConnectAPI.ctr_project_disconnect();
            ConnectAPI.ctr_stop_connect();
        }

        /// <summary>
        /// Closes the audio, screen, projection and control clients.
        /// </summary>
        public void DisConnect()
        {
            lock (_connectLock)
            {
                DisConnectClients();
                if (DevModel != null) DevModel.DevIsConnected = false;
            }
        }

        public void StopScreenClient(int status)
        {
            ConnectAPI.scr_stop_screen_client(status);
        }

        /// <summary>
        /// Reconnects with the connect and encode modes now in the settings.
        /// </summary>
        public void SwitchConnectMode()
        {
            DisConnect();
            ConnectDev();
        }
        #endregion

        #region 投屏设置
        /// <summary>
        /// Sends the projection's encoder settings again (resolution, encoder, quality, motion
        /// quality, fps, priority and bit rate).
        /// </summary>
        public int SwitchProjectionSettings()
        {
            var s = Settings;
            if (s == null) return (int)ErrorCodes.DESTROY_ERROR;
            return ConnectAPI.ctr_project_set_encoder(s.SelectedResolutionMode, s.SelectedEncodeMode, s.SelectedQualityMode, 0,
                s.SelectedMotionQualityMode, s.SelectFps, s.SelectedPriorityMode, s.SelectBitRate);
        }

        /// <summary>
        /// Native mode takes its settings one by one.
        /// </summary>
        public void SwitchNativeSettings()
        {
            SwitchNativeResolutionMode();
            SwitchNativeQualityAndShotMode();
            SwitchNativeMotionQualityMode();
        }

        public int SwitchNativeResolutionMode()
        {
            var s = Settings;
            return s == null ? (int)ErrorCodes.DESTROY_ERROR : ConnectAPI.ctr_set_resolution(s.SelectedResolutionMode);
        }

        public int SwitchNativeQualityAndShotMode()
        {
            var s = Settings;
            return s == null ? (int)ErrorCodes.DESTROY_ERROR : ConnectAPI.ctr_set_encoder(s.SelectedShotMode, s.SelectedQualityMode);
        }

        public int SwitchNativeMotionQualityMode()
        {
            var s = Settings;
            return s == null ? (int)ErrorCodes.DESTROY_ERROR : ConnectAPI.ctr_set_gop(s.SelectedMotionQualityMode);
        }

        public int ChangeScreenSettings(int decoder, int renderer, int fps, int showInfo)
        {
            return ConnectAPI.scr_screen_setting(decoder, renderer, fps, showInfo, 0);
        }

        public int ChangeScreenDisplay(int flag, int brightness, int saturation, int contrast, int reserved)
        {
            return ConnectAPI.scr_screen_effect_setting(flag, brightness, saturation, contrast, reserved);
        }
        #endregion

        #region 手机设置
        public int ChangeMobileAutoSleep(bool isBright) => ConnectAPI.ctr_auto_sleep(isBright);

        public int ChangeMobileReduceBrightness(bool lowest) => ConnectAPI.ctr_set_bright_lowest(lowest);

        public int ChangeMobileSleepControl(bool open) => ConnectAPI.ctr_set_screen_power_mode(open);

        public int ChangeMobileImeEnable(bool enable) => ConnectAPI.ctr_enable_sigma_ime(enable);

        public int ChangeMobileJumpIme() => ConnectAPI.ctr_show_ime_diaiog();

        public int ChangeMobileClipboardEnable(int state) => ConnectAPI.ctr_clipboard_switch(state);

        public int ChangeMobileHotKeyAlpha(int alpha) => ConnectAPI.ctr_hotkey_alpha(alpha);

        public int ChangeMobileHotKeyDisplay(bool isVisible) => ConnectAPI.ctr_hotkey_show(isVisible);

        public int SendMobileHotKeyContent(string content, int alpha) => ConnectAPI.ctr_hotkey_content(content, alpha);

        public int ChangeDeviceAlias(string alias) => ConnectAPI.ctr_set_alias(alias);

        public int SetMobileHostName(string name) => ConnectAPI.ctr_get_host_name(name);

        public int ChangeMobileMouseShow(bool isShow) => ConnectAPI.ctr_set_mouse_show(isShow);

        public int MobileMouseCalibration(int model) => ConnectAPI.ctr_set_mouse_calibration_model(model);

        public int SetMouseLocation(bool isOut, bool drag, int x, int y) => ConnectAPI.ctr_set_mouse_location(isOut, drag, x, y);

        public int RebootDev() => ConnectAPI.ctr_dev_reboot();

        public int SetupApkUI() => ConnectAPI.ctr_setup_apk_ui();

        public int CheckMVStatus(int flag, int state, string server, string usrInfo) => ConnectAPI.ctr_mv_check(flag, state, server, usrInfo);
        #endregion

        #region 查询
        public int GetMobileImei() => ConnectAPI.ctr_get_imei();

        public int GetMobileSupportMultiTouch() => ConnectAPI.ctr_support_multi_touch();

        public int GetTHBStatus() => ConnectAPI.ctr_get_thb_status();

        public int GetFloatWndPermissions() => ConnectAPI.ctr_apply_permission(PERMISSION_FLOAT_WINDOW);
        #endregion

        #region 输入与文件
        /// <summary>
        /// state 3 is a press and a release.
        /// </summary>
        public int SendKeyEvents(int keyCode, int state) => ConnectAPI.ctr_key_event(0, keyCode, state);

        public int SendInputTextToMobile(int type, string text) => ConnectAPI.ctr_input_text(type, text);

        public int SendMulitTouchType(string keyType) => ConnectAPI.ctr_mulit_send_key_type(keyType);

        public int SendFileToMobile(int id, UInt64 offset, string devFile, string file) => ConnectAPI.ctr_file_upload(id, offset, devFile, file);

        public int SendFileToMobileDoneRefresh(string devFile) => ConnectAPI.ctr_file_trans_done(devFile);

        public int InstallAppOnMobile(string devFile) => ConnectAPI.ctr_install_apk(devFile);

        public int SnapShotMobileScreen2File(int id, string file, uint flag, int quality, int left, int top, int right, int bottom)
            => ConnectAPI.scr_snapshot2file(id, file, flag, quality, left, top, right, bottom);

        public int SnapShotMobileScreen2Buffer(int id, byte[] buffer, uint size, int quality, int left, int top, int right, int bottom)
            => ConnectAPI.scr_snapshot2buffer(id, buffer, size, quality, left, top, right, bottom);
        #endregion

        #region 录屏与直播
        public int StartRecordingClient(string path, int width, int height, bool openSpk, bool openMic, bool resample, int resolution, int fps, int bitrate)
        {
            return ConnectAPI.scr_start_recording_client(path, width, height, DevModel?.DevAngle ?? 0, openSpk, openMic, resample, resolution, fps, bitrate);
        }

        public int StopRecordingClient() => ConnectAPI.scr_stop_recording_client();

        public void SetStreamUrl(string url) => ConnectAPI.scr_set_stream_url(url);

        public int StartStream() => ConnectAPI.scr_open_push_stream();

        public int PauseStream() => ConnectAPI.scr_pause_push_stream();

        public int StopStream() => ConnectAPI.scr_close_push_stream();
        #endregion

        #region 声音传输
        /// <summary>
        /// Registers the audio client on the screen's messages (audio start and over), starts it at
        /// the phone's audio port with the given model and plays it; recording and live stream take
        /// its handle from then on. A running client is stopped first, since registering replaces
        /// the only handle to it. A failed stage logs the client out again.
        /// </summary>
        public int StartAudioClient(int model)
        {
            WifiInfoModel info = ConnectInfo();
            if (info == null || string.IsNullOrEmpty(info.IpAddress)) return (int)ErrorCodes.CONNECT_ERROR;
            StopAudioClient();
            if (ConnectAPI.scr_register_audio_client(ScreenMsgController.ScreenCallback) < 0) return (int)ErrorCodes.DESTROY_ERROR;
            if (ConnectAPI.scr_start_audio_client(info.IpAddress, info.ApkAudioPort, model) < 0 || ConnectAPI.scr_play_audio_client(true) < 0)
            {
                StopAudioClient();
                return (int)ErrorCodes.DESTROY_ERROR;
            }
            return (int)ErrorCodes.NONE_ERROR;
        }

        public void StopAudioClient()
        {
            ConnectAPI.scr_stop_audio_client();
            ConnectAPI.scr_logout_audio_client();
        }
        #endregion

        #region Google 计费
        /// <summary>
        /// Billing runs over its own control connection to the phone's APK port.
        /// </summary>
        public int ConnectGooglePurchase()
        {
            WifiInfoModel info = ConnectInfo();
            if (info == null) return (int)ErrorCodes.CONNECT_ERROR;
            return ConnectAPI.ctr_device_connect_purchase(info.ApkPort, DevModel.DevIndex);
        }

        public int DisconnectGooglePurchase() => ConnectAPI.ctr_device_disconnect_purchase();

        public int GooglePurchaseFinishedRequest(string result) => ConnectAPI.ctr_purchase(result);
        #endregion

        #region 画面与设备信息（DevicesMainWindow.getConnectionLogic 的调用方）
        public int getImageWidth => DevModel?.PicWidth ?? 0;

        public int getImageHeight => DevModel?.PicHeight ?? 0;

        /// <summary>
        /// Copies the last decoded frame into data; below 0 when the screen client is not running.
        /// </summary>
        public int GetScreenData(byte[] data) => ConnectAPI.scr_get_screen_data(data);

        public bool IsConnected() => DevModel?.DevIsConnected ?? false;

        /// <summary>
        /// The device model's fields as the device manager's DeviceInfo (the window fills the model
        /// from it field by field).
        /// </summary>
        public DeviceManagerLogic.DeviceManager.DeviceInfo deviceInfo
        {
            get
            {
                var m = DevModel ?? new DevicesModel();
                return new DeviceManagerLogic.DeviceManager.DeviceInfo
                {
                    Serial = m.DevSerial, Vid = m.DevVid, Pid = m.DevPid, Model = m.DevModel,
                    Manufacturer = m.DevManufacturer, Brand = m.DevBrand, SDKVersion = m.DevSDKVersion,
                    Properties = m.DevProperties, KernelVersion = m.DevKernelVersion, ProductName = m.DevProductName,
                    Ip = m.DevIP, DevWidth = m.DevWidth, DevHeight = m.DevHeight, PicWidth = m.PicWidth, PicHeight = m.PicHeight
                };
            }
        }

        /// <summary>
        /// Screen size queries of ScreenMsgController.
        /// </summary>
        public ConnectControlManager PlatformAPI => this;

        /// <summary>
        /// The phone screen's size as "widthxheight"; null while no device model is bound.
        /// </summary>
        public string ImeGetSceenRect()
        {
            var m = DevModel;
            return m == null ? null : m.DevWidth + "x" + m.DevHeight;
        }
        #endregion

        public void Dispose()
        {
            DisConnect();
            HeartBeatController.Dispose();
            MobileMsgController?.Dispose();
        }
    }
}
