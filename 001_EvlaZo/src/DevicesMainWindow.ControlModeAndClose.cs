/*
 * Keeps one device's main window in step with its connection: it reads recording settings that
 * only VIP users may change, shows lock-app and refresh-rate tips, handles closing and shutdown,
 * switches the key-mapping control mode when the foreground app changes, and resets per-connection
 * state after a connection error. Tip windows are created on the window's dispatcher even when a
 * background thread starts them, and each is kept in a field such as needLockAppWnd or
 * highRefreshRateTip. ExitApp hides windows on the UI thread first, then disposes the controllers
 * on a long-running task. ConnectErr leads to clearHandler, which undoes what startControlMode and
 * the timers set up.
 */
using HandyControl.Controls;
using HandyControl.Data;
using Newtonsoft.Json;
using OpenCvSharp;
using SkiaSharp;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.Policy;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Media;
using System.Windows.Resources;
using System.Windows.Threading;
using EvlaZo.AppCenter;
using EvlaZo.AppCenter.Event;
using EvlaZo.Common;
using EvlaZo.Connect;
using EvlaZo.Connect.Enum;
using EvlaZo.GameHotKey.Control;
using EvlaZo.GameHotKey.Model;
using EvlaZo.Helper;
using EvlaZo.Helper.Encrypt;
using EvlaZo.Interface;
using EvlaZo.Main;
using EvlaZo.Main.FileTransfer;
using EvlaZo.Main.Help;
using EvlaZo.Main.IniConfig;
using EvlaZo.Main.ScreenShot;
using EvlaZo.Main.Tips;
using EvlaZo.Statistics;
using EvlaZo.Util;
using EvlaZo.View.SettingView.Model;
using EvlaZo.ViewModel;

namespace EvlaZo {
    public partial class DevicesMainWindow : GlowWindow, IDevMainWndProvider, ITGWebUserVipForShowMouseOnMoblie {

        /// <summary>
        /// Non-VIP users always get false. For VIP users the CLIENT_SETTINGS key is read with a
        /// default of 0, and only a stored value of exactly 1 gives true.
        /// </summary>
        public bool GetRecordSampingState() {
            var record_sampling_state = false;
            if (TGWebUserHandler.Instance.isVipOne()) {
                record_sampling_state = (IniConfig.ReadIni("CLIENT_SETTINGS", "record_sampling_state", 0, ClientSettingPath) == 1 ? true : false);
            }
            return record_sampling_state;
        }

        /// <summary>
        /// Gives 0 for non-VIP users, and also for VIP users when the key is absent, because the
        /// default passed to ReadIni is the initial 0.
        /// </summary>
        public int GetRecordFrameRate() {
            var record_frameRate = 0;//帧率
            if (TGWebUserHandler.Instance.isVipOne()) {
                record_frameRate = IniConfig.ReadIni("CLIENT_SETTINGS", "record_frameRate", record_frameRate, ClientSettingPath);
            }
            return record_frameRate;
        }

        /// <summary>
        /// Starts from the VIP setting (default 640; non-VIP users keep 640) and then compares it
        /// with the cast window's resolution in the temporary cast config. A non-zero value is
        /// capped at the cast value. A zero value becomes 640 only when the cast is above 640.
        /// </summary>
        public int GetRecordResolution() {
            var record_resolution = 640;//分辨率
            if (TGWebUserHandler.Instance.isVipOne()) {
                record_resolution = IniConfig.ReadIni("CLIENT_SETTINGS", "record_resolution", record_resolution, ClientSettingPath);
            }
            //从投屏窗口获取实际高
            var castResolution = 640;
            castResolution = IniConfig.ReadIni("CAST_SETTINGS", "resolution", castResolution, Constants.TG_TEMP_CONFIG_CAST_PATH);
            if (record_resolution != 0) {//投屏关闭录制分辨率为最低时，录制视频分辨率选择640就会崩溃；投屏高分辨选择640，提示太大了。
                // Worked example: record 1080 with cast 720 gives 720. Record 0 with cast 1080
                // gives 640. Record 0 with cast 480 stays 0.
                if (record_resolution > castResolution) {
                    record_resolution = castResolution;
                }
            } else {
                if (castResolution > 640) {
                    record_resolution = 640;
                }
            }
            return record_resolution;
        }

        /// <summary>
        /// Same gating as the frame rate: 0 for non-VIP users or when the key is missing.
        /// </summary>
        public int GetRecordBitRate() {
            var record_bitRate = 0;//比特率
            if (TGWebUserHandler.Instance.isVipOne()) {
                record_bitRate = IniConfig.ReadIni("CLIENT_SETTINGS", "record_bitRate", record_bitRate, ClientSettingPath);
            }
            return record_bitRate;
        }

        /// <summary>
        /// The background thread does nothing but a synchronous Invoke onto the dispatcher, so all
        /// window work runs on the UI thread. Any earlier tip is closed first, so at most one
        /// NeedLockAppWnd is tracked.
        /// </summary>
        private void ShowLockAppTip() {
            Thread thread = new Thread(() => {
                this.Dispatcher.Invoke(() => {
                    try {
                        if (needLockAppWnd != null) {
                            needLockAppWnd.CloseWnd();
                            needLockAppWnd = null;
                        }
                        if (IsDeviceConnected() && DevViewModel != null) {
                            needLockAppWnd = new NeedLockAppWnd(this, DevViewModel.DevModel.DevSerial);
                            // When ShowWnd reports failure, the window is closed and the field
                            // cleared, so a non-null needLockAppWnd means a tip that was actually
                            // shown.
                            if (!needLockAppWnd.ShowWnd()) {
                                needLockAppWnd.CloseWnd();
                                needLockAppWnd = null;
                            }
                        }
                    } catch (Exception ex) {
                        Log.SystemErr(DevViewModel.DevModel.DevSerial, this.GetType().Name, "", "NeedLockAppTimer error. " + ex.ToString());
                    }
                });
            });
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// Same replace-then-show pattern as ShowLockAppTip, but the thread first waits 1.5 s. The
        /// wait happens off the UI thread, so the window stays responsive during the delay.
        /// </summary>
        private void ShowHighRefreshRateTip() {
            Thread thread = new Thread(() => {
                //刷新率，需沉睡1500ms
                Thread.Sleep(1500);
                this.Dispatcher.Invoke(() => {
                    try {
                        if (highRefreshRateTip != null) {
                            highRefreshRateTip.CloseWnd();
                            highRefreshRateTip = null;
                        }
                        if (IsDeviceConnected() && DevViewModel != null) {
                            highRefreshRateTip = new HighRefreshRateTip(this, DevViewModel.DevModel.DevSerial);
                            if (!highRefreshRateTip.ShowWnd()) {
                                highRefreshRateTip.CloseWnd();
                                highRefreshRateTip = null;
                            }
                        }
                    } catch (Exception ex) {
                        Log.SystemErr(DevViewModel.DevModel.DevSerial, this.GetType().Name, "", "HighRefreshRateTipTimer error. " + ex.ToString());
                    }
                });
            });
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// 处理过滤相关，宏，智能点位，触发键强制执行
        /// </summary>
        private void doProcessingFilterSameNameConditions() {
            // Only acts while the flag is false. Each such call starts its own 20-second
            // System.Timers.Timer. The Elapsed handler runs on a thread-pool thread, sets the flag
            // to true and closes that timer, so it fires once. clearHandler sets the flag back to
            // false, so the next connection starts the delay again.
            if (!isForceFilterSameName) {
                //中控的脚本点位需要及时响应过率同名；
                System.Timers.Timer timer = new System.Timers.Timer();
                timer.Enabled = true;
                timer.Interval = 20 * 1000;
                timer.Start();
                timer.Elapsed += new ElapsedEventHandler((object source, ElapsedEventArgs e) => {
                    isForceFilterSameName = true;
                    timer.Close();
                });
            }
        }

        /// <summary>
        /// 关闭投屏状态下的App锁定的计时器
        /// </summary>
        private void CloseProjectionNeedLockAppTimer() {
            // The timer is disposed and then nulled, so calling this again, or calling it when no
            // timer exists, does nothing.
            if (ProjectionNeedLockAppTimer != null) {
                ProjectionNeedLockAppTimer.Dispose();
                ProjectionNeedLockAppTimer = null;
            }
        }


        /// <summary>
        /// 关闭需要锁定App弹窗的计时器
        /// </summary>
        private void CloseNeedLockAppTimer() {
            // Same dispose-then-null pattern as the projection timer above; repeated calls are
            // harmless.
            if (NeedLockAppTimer != null) {
                NeedLockAppTimer.Dispose();
                NeedLockAppTimer = null;
            }
        }

        /// <summary>
        /// Passes the error code and vid to ConnectHelp, then clears all per-connection state
        /// through clearHandler.
        /// </summary>
        private void ConnectErr(string serial, string vid, int code) {
            ConnectHelp.Instance.SetCode(code, vid);
            clearHandler();
        }

        private void _Setting_MainWindow_Top_Btn_Click(object sender, RoutedEventArgs e) {
            // Opens the settings dropdown menu.
            _MeumItem.IsOpen = true;
        }

        private void _Close_MainWindow_Top_Btn_Click(object sender, RoutedEventArgs e) {
            // The menu is closed first so it does not stay open on top of the close prompt or
            // during shutdown.
            if (_MeumItem.IsOpen) _MeumItem.IsOpen = false;
            ShowSoftwareCloseWnd();
        }

        private void ShowSoftwareCloseWnd() {
            // When pop-up tips are enabled, any existing close dialog is replaced by a new one and
            // the user decides there. Otherwise the window shows loading, marks IsCloseWnd and
            // closes directly, which raises Window_Closing and so ExitApp.
            if (EvlaZo.Helper.GlobalConfigHelper.Instance.SettingsModel.IsPopupsTip) {
                if (softwareCloseWnd != null) {
                    softwareCloseWnd.CloseWnd();
                    softwareCloseWnd = null;
                }
                softwareCloseWnd = new SoftwareCloseWnd(this);
                softwareCloseWnd.ShowWnd();
            } else {
                DevViewModel.Loading();
                IsCloseWnd = true;
                Close();
            }
        }

        /// <summary>
        /// Every close runs ExitApp. e.Cancel is never set, so the window always finishes closing.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e) {
            ExitApp();
        }

        /// <summary>
        /// 退出APP
        /// </summary>
        private void ExitApp() {
            // appExit is set before anything is torn down. The window is minimized and hidden,
            // along with its pop-ups, before the dialogs are closed.
            Log.UserInfo(DevViewModel.DevModel.DevSerial, GetType().Name, "", "Start exit...");
            appExit = true;
            //尝试解决崩溃
            WindowState = WindowState.Minimized;
            HideAllPopWnds();
            Hide();
            ControlMobileVisible(false);
            Log.UserInfo(DevViewModel.DevModel.DevSerial, GetType().Name, "", "clear custom notification...");
            // Visible file-transfer notification dialogs are closed one by one; the list itself is
            // not cleared here.
            if (WindowFileTransferMsgHelper.NotifyDialogs != null && WindowFileTransferMsgHelper.NotifyDialogs.Count > 0) {
                for (int i = 0; i < WindowFileTransferMsgHelper.NotifyDialogs.Count; i++) {
                    if (WindowFileTransferMsgHelper.NotifyDialogs[i].IsVisible) {
                        WindowFileTransferMsgHelper.NotifyDialogs[i].CloseWnd();
                    }
                }
            }
            if (ShortcutConflictShow != null && ShortcutConflictShow.IsVisible) {
                ShortcutConflictShow.Close();
            }
            Log.UserInfo(DevViewModel.DevModel.DevSerial, GetType().Name, "", "clear optimizeReferenceWnd...");
            if (optimizeReferenceWnd != null) {
                // The browser form owned by the optimize-reference window is closed before the
                // wrapper itself, then the field is nulled.
                if (optimizeReferenceWnd.BrowserForm != null && optimizeReferenceWnd.BrowserForm.IsVisible) {
                    Log.UserInfo(DevViewModel.DevModel.DevSerial, GetType().Name, "", $"clear optimizeReferenceWnd.BrowserForm.Close...");
                    optimizeReferenceWnd.BrowserForm.Close();
                }
                Log.UserInfo(DevViewModel.DevModel.DevSerial, GetType().Name, "", $"clear optimizeReferenceWnd.CloseWnd...");
                optimizeReferenceWnd.CloseWnd();
                optimizeReferenceWnd = null;
            }
            ConnectMain.DestoryNotifyMenuItem(this);
            // The remaining cleanup runs on a LongRunning task, so the Closing handler returns
            // without waiting for the connection to be torn down. The order inside matters:
            // handlers and the control mode are disposed first, the connection is disconnected
            // before it is disposed, and only then is the device removed from ConnectMain.
            Task.Factory.StartNew(() => {
                MessageHandler?.Dispose();
                PopupDevWndManager?.Dispose();
                RemindMsgController?.Dispose();
                getGameControlMode()?.Dispose();
                ConnectControlManager?.DisConnect();
                ConnectControlManager?.Dispose();
                ConnectMain.RemoveDevices(this);
                // A restart closes the connect window, whose exit relaunches the program.
                if (IsRestart) ConnectMain.Close();
                // Finds the matching device view model in the connect pages by serial and, if one
                // exists, refreshes its connection status so the list no longer shows this
                // window's device as active.
                EvlaZo.Pages.DevViewModel vm = ConnectMain.ConnectPagesManager.GetDevVM(DevViewModel.DevModel.DevSerial);
                if (vm != null) vm.RefreshConnectStatusByIssue();
                //关闭呼吸屏效果
                MobileSettingsExModel settingsExModel = DevViewModel.MobileSettingsExModel;
                // Turns off breath-screen control in the device's settings model as part of
                // exiting.
                settingsExModel.MobileSettingsModel.IsBreathScreenControl = false;
            }, TaskCreationOptions.LongRunning);
        }

        public bool CheckShowInvalid() {
            // Returns true when overlays should not be shown: the window is not visible, or it is
            // in special mode, minimized, in game core, screen-locked, disconnected or on the WiFi
            // page. Because && binds tighter than ||, a visible drag dialog also gives true on its
            // own. Example: a visible, connected, normal window with the drag dialog open returns
            // true.
            if (!(IsVisible && !(IsSpecialMode () || WindowState == WindowState.Minimized || IsGameCore () || IsScreenLocked || !IsDeviceConnected () || WifiPage == true)) || getGameHotKeyDragDlg() != null && getGameHotKeyDragDlg().IsVisible) {
                return true;
            }
            return false;
        }

        public bool IsSpecialMode() {
            // Special mode means connected over WIFI_CAST or USB_SHARE. startControlMode,
            // getCurrentAppObject and getAppPackNameHash all branch on it.
            if (IsDeviceConnected() && (DevViewModel.DevModel.DevConnectTypesEnum == DevicesConnectTypesEnum.WIFI_CAST || DevViewModel.DevModel.DevConnectTypesEnum == DevicesConnectTypesEnum.USB_SHARE)) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 判断是否是小米手机
        /// <returns>
        /// true，表示是；false表示不是
        /// null，表示无法判断
        /// </returns>
        /// </summary>
        public bool? IsXiaoMiPhone() {
            // The manufacturer string decides when it is non-blank. The brand is consulted only
            // when the manufacturer is blank, and null is returned when both are blank. The match
            // is a case-insensitive substring test on "XIAOMI", so "Xiaomi Inc." matches but a
            // brand such as "Redmi" alone does not.
            string manufacturer = DevViewModel.DevModel.DevManufacturer;
            if (string.IsNullOrWhiteSpace(manufacturer)) {
                manufacturer = DevViewModel.DevModel.DevBrand;
                if (string.IsNullOrWhiteSpace(manufacturer)) {
                    return null;
                }
            }
            manufacturer = manufacturer.ToUpper();
            if (manufacturer.Contains("XIAOMI")) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 判断是否是OPPO手机
        /// <returns>
        /// true，表示是；false表示不是
        /// null，表示无法判断
        /// </returns>
        /// </summary>
        public bool? IsOppoPhone() {
            // Same manufacturer-then-brand fallback as IsXiaoMiPhone. Either "OPPO" or "REALME"
            // anywhere in the upper-cased text counts as true.
            string manufacturer = DevViewModel.DevModel.DevManufacturer;
            if (string.IsNullOrWhiteSpace(manufacturer)) {
                manufacturer = DevViewModel.DevModel.DevBrand;
                if (string.IsNullOrWhiteSpace(manufacturer)) {
                    return null;
                }
            }
            manufacturer = manufacturer.ToUpper();
            if (manufacturer.Contains("OPPO") || manufacturer.Contains("REALME")) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 判断是否是华为手机
        /// <returns>
        /// true，表示是；false表示不是
        /// null，表示无法判断
        /// </returns>
        /// </summary>
        public bool? IsHuaWeiPhone() {
            // Same fallback again. "HONOR" or "HUAWEI" as a substring gives true.
            string manufacturer = DevViewModel.DevModel.DevManufacturer;
            if (string.IsNullOrWhiteSpace(manufacturer)) {
                manufacturer = DevViewModel.DevModel.DevBrand;
                if (string.IsNullOrWhiteSpace(manufacturer)) {
                    return null;
                }
            }
            manufacturer = manufacturer.ToUpper();
            if (manufacturer.Contains("HONOR") || manufacturer.Contains("HUAWEI")) {
                return true;
            }
            return false;
        }

        public void ControlFastMode() {

        }

        public void ShowNoNetWorkMessageBox(string text) {
            // Nothing happens when the dialog does not exist. Otherwise a background thread queues
            // the text update with BeginInvoke on the dialog's own dispatcher, so callers on any
            // thread return immediately without waiting for the dialog.
            if (m_notNetTipDialog != null) {
                Thread thread = new Thread(() => {
                    m_notNetTipDialog.Dispatcher.BeginInvoke(new Action(() => {
                        m_notNetTipDialog.SetTextAndShowMessageWindow(text);
                    }));
                });
                thread.IsBackground = true;
                thread.Start();
            }
        }

        public ControlAndKeyShowWindow getGameHotKeyShowWnd() {
            return _controlAndKeyShowWindow;
        }
        public GameHotKeyDragDlg getGameHotKeyDragDlg() {
            return m_gameHotKeyDragDlg;
        }
        public DevicesManager GetDeviceManagerObj() {
            // Returns the device manager shared through ConnectMain, not an object owned by this
            // window.
            return ConnectMain.devicesManager;
        }

        public GameControlMode getGameControlMode() {
            // Can be null before setup; clearHandler checks for that, but several other callers
            // here do not.
            return controlMode;
        }

        public bool IsStoppedScreen() {
            // Mirrors PauseState, which clearHandler resets to false after a connection error.
            return PauseState;
        }

        public static bool IsLoadSmartPluginFailed() {
            // Only the value -1 in Constants.LOAD_OPENCV_STATE is treated as a failed load.
            return Constants.LOAD_OPENCV_STATE == -1;
        }

        public void updateKeyMapRedIcon() {
            if (IsSpecialMode()) {
            }
        }

        public void resetKeyMapIcon() {
            if (IsSpecialMode()) {
            }
        }

        public void startControlMode(string packName, bool isNeedValidNullPck, bool isRequestHotkeys) {
            // The guards run in order: an empty package name, special mode, and the aim-mode
            // restrictions each end the call early. Next, an app object is built and passed
            // through the key lock, which may replace it or reject it. Only then is the UI
            // switched and the app use recorded in the statistics.
            Log.UserInfo(DevViewModel.DevModel.DevSerial, GetType().Name, "", "Start control mode ...");
            if (StringHelper.IsNullOrEmpty(packName)) {
                Log.UserInfo(DevViewModel.DevModel.DevSerial, GetType().Name, "", "packName is null");
                return;
            }
            if (IsSpecialMode()) {
                Log.UserWarning(DevViewModel.DevModel.DevSerial, GetType().Name, "", "now in fast cast.");
                return;
            }
            //如果瞄准模式打开，并且是独占鼠标模式，并且开全键盘模式的时候，不允许切换自动匹配
            if (getGameControlMode().IsOpenAim() && getGameControlMode().GameAimReceiver.MouseSender.IsLocked) {
                //如果当前是开启的自动匹配键的状态，并且不是游戏锁定状态，则不允许，其他状态可以
                if (MobileSettingValue.isOnKeyAutoMode() && !KeysLock.IsGameHotkeyLocked) {
                    Log.UserWarning(DevViewModel.DevModel.DevSerial, GetType().Name, "", "The automatic matching key will no longer take effect in the aiming mode.");
                    this.Dispatcher.Invoke(() => {
                        getGameHotKeyShowWnd().ShowSmartTip("tg.game.hotkey.changet.tip", true, "SMART_TIP_FOR_CHANGE_HOT_KEY_AUTO_TO_ALL", false);
                    });
                    return;
                } else if (MobileSettingValue.isOnKeyDownloadMode() || MobileSettingValue.isOnKeyCloudMode()) {
                    //游戏锁定之后，在滑动，keys.lock不会重新获取，开了锁定全局键之后，在滑动滚轮。键位切换还是switch by apk,导致按键失效。
                    Log.UserWarning(DevViewModel.DevModel.DevSerial, GetType().Name, "", "In the aiming mode, the global key will no longer switch by package name.");
                    return;
                }
            }
            Log.UserInfo(DevViewModel.DevModel.DevSerial, GetType().Name, "", "ChangeApp - { " + packName + " }.");
            // The app name comes from KeysLock.getAppName, keyed by the package. The serial is
            // attached only when a connection manager exists.
            CurrentAppObject currentAppObject = new CurrentAppObject(KeysLock.getAppName(packName), packName);
            if (ConnectControlManager != null) {
                currentAppObject.setSerial(DevViewModel.DevModel.DevSerial);
            }
            // The key lock's result replaces the object built above; a null result aborts the
            // switch.
            currentAppObject = keysLock.getLockedAppObject(currentAppObject);
            if (currentAppObject == null) {
                Log.UserErr(DevViewModel.DevModel.DevSerial, GetType().Name, "", "The currently APP object is null");
                return;
            }
            if (currentAppObject.getPackName() == null) {
                // A null package combined with a control mode whose package is already null means
                // there is nothing to reset. Otherwise a null package continues only when the
                // caller asked for it through isNeedValidNullPck.
                if (getGameControlMode().getPackName() == null) {
                    Log.UserErr(DevViewModel.DevModel.DevSerial, GetType().Name, "", "The package name is the same, package = { null }.");
                    return;
                }
                if (!isNeedValidNullPck) {//如果不需要验证null包，继续执行操作状态重置，键位还原.
                    return;
                }
            }
            DoControlModeUI(isRequestHotkeys, currentAppObject);
            //统计获取APK使用信息
            StatisticsOperation.getInstance().addApkUsed(currentAppObject);
        }

        /// <summary>
        /// 执行改键切换页面UI
        /// </summary>
        /// <param name="isRequestHotkeys">是否刷新新的键位</param>
        /// <param name="currentAppObject">当前APP对象</param>
        private void DoControlModeUI(bool isRequestHotkeys, CurrentAppObject currentAppObject) {
            // Invoke is synchronous, so the "end" log is written only after the UI switch
            // finishes. Click state is reset before the new app object is set. An open drag dialog
            // is closed before the hotkey window reloads for the new app.
            this.Dispatcher.Invoke(() => {
                getGameControlMode().resetMobileClickState("Form-startControlMode");
                getGameControlMode().setCurrentAppObject(currentAppObject, isRequestHotkeys);
                if (getGameHotKeyDragDlg() != null && getGameHotKeyDragDlg().IsVisible) {
                    getGameHotKeyDragDlg().directClose();
                }
                displayHotKeyShowWnd(currentAppObject);
            });
            Log.UserInfo(DevViewModel.DevModel.DevSerial, GetType().Name, "", "Start control mode end");
        }

        public void displayHotKeyShowWnd(CurrentAppObject currentAppObject) {
            // Sets the new app object on the show handler before reloading, so the reload uses
            // that app's hotkeys. The parameterless overload below reloads with whatever app
            // object the handler already has. Both do nothing when the hotkey window is null.
            if (getGameHotKeyShowWnd() != null) {
                getGameHotKeyShowWnd().getShowHandler().setCurrentAppObject(currentAppObject);
                getGameHotKeyShowWnd().reLoadHotkeysAndShow(true);
            }
        }

        public void displayHotKeyShowWnd() {
            if (getGameHotKeyShowWnd() != null) {
                getGameHotKeyShowWnd().reLoadHotkeysAndShow( true);
            }
        }

        private void clearHandler() {
            // Resets everything tied to the current connection so a later connection starts clean.
            // The whole body sits in one try with an empty catch, so an exception in any step
            // skips the steps after it without any message.
            try {
                mbSetting = null;
                NeedLockAppTimer = null;
                ProjectionNeedLockAppTimer = null;
                // Clearing this flag means the next doProcessingFilterSameNameConditions call
                // starts a fresh 20-second timer.
                isForceFilterSameName = false;
                DevicesMainWindowVM.ChangeMouseSyncStatus(Constants.MOUSE_SYNC_STATE.STOPPED);
                toolStripMenuItem_FPS_Text.Text = CommonHelper.GetLanguageStr("tg.setting.dialog.frame.setting.show");
                if (getGameControlMode() != null) {
                    getGameControlMode().setKeyEnabled(false);
                    // Clearing the package name matters later: startControlMode compares against
                    // it when it receives a null package.
                    getGameControlMode().setPackName(null);
                    getGameControlMode().resetMobileClickState("Form-ConnectErr");
                    getGameControlMode().getControlMacro().MacroClearAndClose();
                    getGameControlMode().ConnectorController?.Dispose();
                    getGameControlMode().GSGameControlSmartWheel.SmartWheelInitClearStop(1, false);
                    if (ConnectControlManager != null) {
                        // The serial's APK mapping is removed only when a connection manager
                        // exists, matching the condition under which startControlMode attaches the
                        // serial.
                        getGameControlMode().removeMapApk(DevViewModel.DevModel.DevSerial);
                    }
                }
                if (getGameHotKeyDragDlg() != null && getGameHotKeyDragDlg().IsVisible) {
                    getGameHotKeyDragDlg().directClose();
                }
                if (TGWebUserHandler.Instance != null) {
                    TGWebUserHandler.Instance.resetMcheckStatus();
                }
                if (optimizeReferenceWnd != null) {
                    if (optimizeReferenceWnd.BrowserForm != null && optimizeReferenceWnd.BrowserForm.IsVisible) {
                        optimizeReferenceWnd.BrowserForm.Close();
                    }
                    optimizeReferenceWnd.CloseWnd();
                    optimizeReferenceWnd = null;
                }
                if (getGameHotKeyShowWnd() != null) {
                    getGameHotKeyShowWnd().HideSleepImage();
                    if (getGameHotKeyShowWnd().getShowHandler() != null) {
                        getGameHotKeyShowWnd().getShowHandler().doClearWork();
                        getGameHotKeyShowWnd().getShowHandler().setPackName(null);
                    }
                }
                IsScreenLocked = false;
                if (ConnectControlManager != null) {
                    // Drops this device's entry from the shared multi-touch tips collection so it
                    // does not outlive the connection.
                    if (DevViewModel.DevModel.DevSerial != null) SupportMultiTouchUtil.mobileMultiTouchTips.Remove(DevViewModel.DevModel.DevSerial);
                }
                // A paused screen is unpaused, and the view model's screen icon is switched back
                // on the UI thread.
                if (PauseState) {
                    PauseState = false;
                    this.Dispatcher.Invoke(() => {
                        (DataContext as DevicesMainWindowViewModel).ChangeScreenIconToStop();
                    });
                }
            } catch (Exception) {
            }
        }
        public bool IsGameCore() {
            // Read by CheckShowInvalid; while true, overlays are suppressed.
            return isGameCore;
        }
        public void SetGameCore(bool isGameCore) {
            this.isGameCore = isGameCore;
        }

        public void openGameCenter(bool isNeedReload) {
            try {
                // Game core is set first, so CheckShowInvalid reports true from here on. The
                // browser steps run only when an AppCenterWebBrowser instance exists, and a reload
                // also re-initializes the session parameters first. Any exception is swallowed.
                SetGameCore(true);
                if(AppCenterWebBrowser.Instance != null) {
                    AppCenterWebBrowser.Instance.InitShareCenterDeviceData = false;
                    AppCenterWebBrowser.Instance.CallJsByVipDesc();
                }
                if (isNeedReload && AppCenterWebBrowser.Instance != null) {
                    AppCenterConstant.initSessParam();
                    AppCenterWebBrowser.Instance.LoadPage(true);
                }
                ConnectMain.OpenConnectManagerWnd(EvlaZo.Pages.ConncetPages.PageTypes.WebHome);
                if (IsDeviceConnected() && DevViewModel != null) {
                    // Pushes the connected state to the web page only for a connected device with
                    // a view model.
                    UpdateWebDevicesStatus(DevViewModel.DevModel.DevSerial, IsDeviceConnected());
                }
                AppCenterConstant.DisconnectPaySocket(this);
                ControlRemoteSupportBtnText(true);
            } catch (Exception) {
            }
        }

        private void UpdateWebDevicesStatus(string sn, bool connected) {
            // Both script calls are skipped when no browser instance exists.
            if (AppCenterWebBrowser.Instance != null) {
                AppCenterWebBrowser.Instance.CallJsByUpdateDevicesStatus(sn, connected);
                AppCenterWebBrowser.Instance.CallJsByUpdateKeyCenterQueryCondition();
            }
        }

        private void _Trial_MainWindow_Top_Btn_Click(object sender, RoutedEventArgs e) {
            //避免频繁打开导致闪烁
            long d_value = Constants.getCurrentTimeMillis() - ClickVipTime;
            if (d_value < 1000) {
                return;
            } else {
                ClickVipTime = Constants.getCurrentTimeMillis();
            }
            ConnectMain.OpenConnectManagerWnd(EvlaZo.Pages.ConncetPages.PageTypes.WebHome);
            // The trial script call is made only once the web page reports a connection; the page
            // is opened either way.
            if (AppCenterWebBrowser.Instance.IsWebConnected()) {
                AppCenterWebBrowser.Instance.CallJsByUserTrial();
            }
        }

        public void ShowTrialGrid(bool show) {
            if (show) {
                // Collapsed removes the grid from the layout, unlike Hidden, which keeps its
                // space.
                _TrialGrid.Visibility = Visibility.Visible;
            } else {
                _TrialGrid.Visibility = Visibility.Collapsed;
            }
        }

        public CurrentAppObject getCurrentAppObject() {
            // In special mode, the device serial is the first constructor argument and "-null" is
            // the package. In every other case the package and serial start empty. They are filled
            // only when connected, and an exception while reading them leaves both empty after
            // logging.
            if (IsSpecialMode()) {
                return new CurrentAppObject(DevViewModel.DevModel.DevSerial, "-null");
            } else {
                string packageName = "";
                string serial = "";
                try {
                    if (IsDeviceConnected()) {
                        if (!string.IsNullOrEmpty(ConnectControlManager.ApkPackageName)) {
                            packageName = ConnectControlManager.ApkPackageName;
                        }
                        serial = DevViewModel.DevModel.DevSerial;
                        Log.SystemInfo(DevViewModel.DevModel.DevSerial, GetType().Name, "", "====> Get current app package: " + packageName + ", serial: " + serial);
                    }
                } catch (Exception e) {
                    Log.SystemErr(DevViewModel.DevModel.DevSerial, GetType().Name, "", "Failed to get app packname. " + e.ToString());
                }
                // KeysLock?. lets a missing key lock give a null app name instead of throwing.
                CurrentAppObject currentAppObject = new CurrentAppObject(KeysLock?.getAppName(packageName), packageName);
                currentAppObject.setSerial(serial);
                return currentAppObject;
            }
        }
        public string getAppPackNameHash() {
            // "%null%" is kept when connected with no package, or when hashing throws. The else
            // branch covers both special mode and a disconnected device, so a disconnected device
            // also yields "%special_mode%".
            string packNameHash = "%null%";
            if (!IsSpecialMode() && IsDeviceConnected()) {
                try {
                    if (!string.IsNullOrEmpty(ConnectControlManager.ApkPackageName)) {
                        // Hashes the UTF-8 encoding of the current package name through
                        // HashHelper.
                        packNameHash = HashHelper.HashString(ConnectControlManager.ApkPackageName, Encoding.UTF8);
                    }
                } catch (Exception e) {
                    Log.SystemErr(DevViewModel.DevModel.DevSerial, GetType().Name, "", "Failed to read string hash value. " + e.ToString());
                }
            } else {
                packNameHash = "%special_mode%";
            }
            return packNameHash;
        }
        public void handleDeviceFloatingMouseEvent(System.Drawing.Point point, bool isOut, bool drag) {
            // The position is forwarded only when pointer sending is on, the aim receiver is not
            // holding the mouse locked, and the device is connected. In every other case the event
            // is dropped.
            if (!mousePointerIsSendPoint) {
                return;
            }
            if (!getGameControlMode().GameAimReceiver.MouseSender.IsLocked) {
                if (IsDeviceConnected()) {
                    ConnectControlManager.SetMouseLocation(isOut, drag, (int)point.X, (int)point.Y);
                }
            }
        }

        /// <summary>
        /// Repositions every companion window after the main window moves. Each one is checked for
        /// null and visibility first, so closed or hidden windows are skipped.
        /// </summary>
        private void doHandlerForAllPopWndMove() {
            if (KeysLock != null) {
                KeysLock.MoveWnds();
            }
            if (getGameControlMode() != null) {
                getGameControlMode().MoveWnds();
            }
            if (screenStopTip != null && screenStopTip.IsVisible) {
                screenStopTip.MoveWnd();
            }
            if (ScreenShotUtil.shotFailed != null && ScreenShotUtil.shotFailed.IsVisible) {
                ScreenShotUtil.shotFailed.moveDialog();
            }
            if (ScreenShotUtil.forFile != null && ScreenShotUtil.forFile.IsVisible) {
                ScreenShotUtil.forFile.moveDialog();
            }
            if (ScreenShotUtil.forClipboard != null && ScreenShotUtil.forClipboard.IsVisible) {
                ScreenShotUtil.forClipboard.moveDialog();
            }
            if (ScreenShotUtil.forMobile != null && ScreenShotUtil.forMobile.IsVisible) {
                ScreenShotUtil.forMobile.moveDialog();
            }
            if (AppCenterConstant.buyVipTip != null && AppCenterConstant.buyVipTip.IsVisible) {
                AppCenterConstant.buyVipTip.moveDialog();
            }
            if ((DataContext as DevicesMainWindowViewModel).RestControlTip != null && (DataContext as DevicesMainWindowViewModel).RestControlTip.IsVisible) {
                (DataContext as DevicesMainWindowViewModel).RestControlTip.moveDialog();
            }
            if ((DataContext as DevicesMainWindowViewModel).RestartMobileWnd != null && (DataContext as DevicesMainWindowViewModel).RestartMobileWnd.IsVisible) {
                (DataContext as DevicesMainWindowViewModel).RestartMobileWnd.moveDialog();
            }
            if (needLockAppWnd != null && needLockAppWnd.IsVisible) {
                needLockAppWnd.MoveLocation();
            }
            if (highRefreshRateTip != null && highRefreshRateTip.IsVisible) {
                highRefreshRateTip.MoveLocation();
            }
            if (optimizeReferenceWnd != null && optimizeReferenceWnd.IsVisible) {
                optimizeReferenceWnd.MoveLocation();
            }
            if (softwareCloseWnd != null && softwareCloseWnd.IsVisible) {
                softwareCloseWnd.MoveLocation();
            }
            if (softwareCloseCurrentWnd != null && softwareCloseCurrentWnd.IsVisible) {
                softwareCloseCurrentWnd.MoveLocation();
            }
            if (WindowFileTransferHelper.loadingTip != null && WindowFileTransferHelper.loadingTip.IsVisible) {
                WindowFileTransferHelper.loadingTip.moveDialog();
            }
            if (WindowFileTransferHelper.startTip != null && WindowFileTransferHelper.startTip.IsVisible) {
                WindowFileTransferHelper.startTip.moveDialog();
            }
            if (Md5Helper.fixWnd != null && Md5Helper.fixWnd.IsVisible) {
                Md5Helper.fixWnd.MoveLocation();
            }
            //文件传输通知
            if (WindowFileTransferMsgHelper.NotifyDialogs != null && WindowFileTransferMsgHelper.NotifyDialogs.Count > 0) {
                // The temporary dialog list is emptied before the visible notification dialogs are
                // moved.
                WindowFileTransferMsgHelper.temp_dialogs.Clear();
                for (int i = 0; i < WindowFileTransferMsgHelper.NotifyDialogs.Count; i++) {
                    if (WindowFileTransferMsgHelper.NotifyDialogs[i].IsVisible) {
                        WindowFileTransferMsgHelper.NotifyDialogs[i].moveDialog();
                    }
                }
            }
        }

        public void HotkeyLock() {
            // Flips the game-hotkey lock. startControlMode reads this lock in its aim-mode check.
            KeysLock.setGameHotkeyLocked(!KeysLock.IsGameHotkeyLocked);
        }

        public void KeyTransparencySetting() {

        }

        private void ShowESCTip(string msg) {
            // Any current tip is closed first. A new one appears only when shortcuts are not
            // banned and an exit-full-screen key is configured; otherwise no tip remains after the
            // call.
            HideESCTip();
            bool isBanShortCut = EvlaZo.Helper.GlobalConfigHelper.Instance.SettingsModel.IsBanShortCut;
            string shortKeyStr = EvlaZo.Helper.GlobalConfigHelper.Instance.SettingsModel.ScreenExitFullKey;
            if (!isBanShortCut && !string.IsNullOrEmpty(shortKeyStr)) {
                escTip = new FullScreenESCTip(this, msg);
                escTip.ShowWnd();
            }
        }

        private void HideESCTip() {
            // Close and then null, so a second call does nothing.
            if (escTip != null) {
                escTip.Close();
                escTip = null;
            }
        }
        public int StartRecording() {
            // Returns whatever status code the recorder gives back.
            return videoRecorder.StartRecording();
        }
        public void ChangeRecordScreenState(bool status) {
            (DataContext as DevicesMainWindowViewModel).ChangeRecordScreenState(status);
        }
        public void RecordShowOrHideTimeTips(bool show) {
            if (show) {
                // Hidden keeps the panel's layout space reserved while it is invisible.
                getGameHotKeyShowWnd().recordShowPanel.Visibility = Visibility.Visible;
            } else {
                getGameHotKeyShowWnd().recordShowPanel.Visibility = Visibility.Hidden;
            }
        }
        public bool IsRecording {
            get {
                // Reads the recorder's flag directly; this window keeps no copy of it.
                return videoRecorder.isRecording;
            }
        }
        public void SetTime(bool recording, string status, string time) {
            // Both labels turn green-yellow while recording and red otherwise. The status text
            // goes to showLabel and the time text to showLabel2.
            if (recording) {
                getGameHotKeyShowWnd().showLabel.Foreground = new SolidColorBrush(System.Windows.Media.Colors.GreenYellow);
                getGameHotKeyShowWnd().showLabel2.Foreground = new SolidColorBrush(System.Windows.Media.Colors.GreenYellow);
            } else {
                getGameHotKeyShowWnd().showLabel.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
                getGameHotKeyShowWnd().showLabel2.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
            }
            getGameHotKeyShowWnd().showLabel.Text = status;
            getGameHotKeyShowWnd().showLabel2.Text = time;
        }
    }
}
