/*
 * Handles the device window's side of a phone connection: messages from the screen and Wi-Fi
 * clients (rotation, audio start and stop, connect success, confirm prompts, disconnect), the
 * sound transmission modes, pausing the mirrored screen, the phone cursor and the helper windows
 * around the main one. Handlers that touch controls go through Dispatcher.Invoke, so the UI work
 * runs on the window's thread and the caller waits for it. Several members share flags: PlaySound
 * and SoundModel hold the audio state, ShowMouseOnMobileFlag and mousePointerIsSendPoint hold the
 * cursor state, PauseState holds the pause toggle, and _isCapturingMat guards frame capture.
 * ReadHotKeyFileInfo works out where the active key file lives from the mobile settings mode and
 * fills a HotKeyFileInfoModel.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using OpenCvSharp;
using System.Collections.Concurrent;
using EvlaZo.AppCenter.Event;
using EvlaZo.Common;
using EvlaZo.Connect.Enum;
using EvlaZo.GameHotKey.Control;
using EvlaZo.GameHotKey.Manager;
using EvlaZo.GameHotKey.Smartkeys;
using EvlaZo.Interface;
using EvlaZo.ViewModel.Public;
using EvlaZo.AppCenter;
using EvlaZo.Main.ScreenShot;
using EvlaZo.Main.FileTransfer;
using EvlaZo.Helper;
using EvlaZo.Windows;
using static System.Net.Mime.MediaTypeNames;
using HandyControl.Controls;
using HandyControl.Tools;

namespace EvlaZo
{
    /// <summary>
    /// DevicesMainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class DevicesMainWindow : GlowWindow, IDevMainWndProvider, ITGWebUserVipForShowMouseOnMoblie
    {
        /// <summary>
        /// Static, so one value is shared by every instance of the window class; it starts as null.
        /// </summary>
        public static EvlaZo.Http.Client.ProxySettings proxySettings = null;

        /// <summary>
        /// Static and shared by all window instances; it starts as true.
        /// </summary>
        public static bool is32Bit = true;

        /// <summary>
        /// A null parm is ignored. Otherwise the rotation is stored and the layout is recomputed on
        /// the UI thread, keeping the current picture width and height.
        /// </summary>
        public void SC_MsgAngleChanged(object parm)
        {
            if (parm != null)
            {
                Dispatcher.Invoke(() =>
                {
                    if (DevViewModel.DevModel == null) return;

                    // parm must be a boxed int; the unboxing cast accepts nothing else.
                    int angle = (int)parm;
                    DevViewModel.DevModel.DevAngle = angle;
                    // ISUPDOWN (0) asks for the ratio and orientation to be recomputed with the
                    // new angle but the same picture size.
                    this.ResolutionOrAngleChange(ResolutionChangedType.ISUPDOWN,
                        DevViewModel.DevModel.PicWidth,
                        DevViewModel.DevModel.PicHeight,
                        angle);
                });
            }
        }

        /// <summary>
        /// parm is not read. Only the non-international build reacts, and only when the settings
        /// window exists and reports software audio as off.
        /// </summary>
        public void SC_MsgAudioStart(object parm)
        {
            if (!Common.Constants.International)
            {
                if (soundTransmissionSettings != null && !soundTransmissionSettings.GetSoftwarAudioState())
                    Dispatcher.Invoke(() =>
                    {
                        ShowAudioTips();
                    });
            }
        }

        /// <summary>
        /// Only the transmission UI is closed here. PlaySound, SoundModel and the audio client are
        /// left as they are; CloseAudioTransmission is the method that resets those.
        /// </summary>
        public void SC_MsgAudioStop(object parm)
        {
            CloseAudioTransmissionUI();
        }

        private void _Message_MainWindow_Top_Btn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The query carries the device id, product id and client version, so the message
                // page can match this installation.
                String urls = AppCenterConstant.tgSysMessage + "?deviceId=" + AppCenterConstant.getDeviceId() + "&productId=" + AppCenterConstant.getProductId() + "&version=" + AppCenterConstant.getTGVersion();
                // Starting a URL hands it to the system's default handler. A launch failure is
                // swallowed by the empty catch, so the click then does nothing.
                System.Diagnostics.Process.Start(urls);
            }
            catch (System.Exception)
            { }
        }
   
        /// <summary>
        /// parm is the encoder type string. Both DevModel and parm must be non-null; otherwise
        /// nothing happens.
        /// </summary>
        public void SC_MsgDeviceConnectSuccess(object parm)
        {
            if (DevViewModel.DevModel != null && parm != null)
            {
                Dispatcher.Invoke(() =>
                {
                    try
                    {
                        // A parm that is not a string throws here, and the catch below logs it.
                        DevViewModel.DevModel.EncoderType = (string)parm;

                        // Elapsed time since g_time in the units of GetTimeStamp(1); for example,
                        // g_time 1000 and a timestamp of 3500 give 2500.
                        DevViewModel.DevModel.ConnectTime =
                                GetTimeStamp(1) - g_time;

                        DeviceIsConnected(DevViewModel.DevModel);

                        PrintDeviceInfo(DevViewModel.DevModel);

                        // The THB status is only queried outside the international build.
                        if (!Common.Constants.International)
                            ConnectControlManager.GetTHBStatus();

                        ChangeTabControlPage(_deviceShowTabItem, true);

                        Log.UserInfo(DevViewModel.DevModel.DevSerial, GetType().Name, "", "screen connecting...change tab successed");

                        EvlaZo.Pages.DevViewModel devVM = ConnectMain.ConnectPagesManager.GetDevVM(DevViewModel.DevModel.DevSerial);
                        // Without a view model on the connect page the method returns here, so the
                        // connect error is not cleared and the confirm panel is not hidden.
                        if (devVM == null)
                        {
                            Log.UserInfo(DevViewModel.DevModel.DevSerial, GetType().Name, "", "Device Model refesh info error...");
                            return;
                        }
                        devVM.RefreshDevStatus(EvlaZo.Pages.ConncetPages.ConnectPagesEnum.DevConnectStatus.Susscused);

                        // Reports "no error" (ConnectErrTypeEnum.None with an empty message),
                        // which clears any earlier connect failure shown for this device.
                        MA_MsgConnectError(new object[] { ConnectErrTypeEnum.None, String.Empty });

                        // Passing a boxed bool is not an object array, so SC_MsgConfrimConnect
                        // ignores it; the confirm panel is hidden directly below.
                        SC_MsgConfrimConnect(false);
                        PART_ConfirmConnectPanel.Visibility = Visibility.Collapsed;
                    }
                    catch (System.Exception e)
                    {
                        // DevModel was checked non-null before the dispatch, so its serial can
                        // still be logged when a step above throws.
                        Log.SystemErr(DevViewModel.DevModel.DevSerial, GetType().Name, "", "Connect err..." + e.Message);
                    }
                });
            }
        }



        /// <summary>
        /// Only an object array with at least two items is used: item 0 is the resource key of the
        /// title and item 1 that of the tip. Any other parm leaves the panel as it is.
        /// </summary>
        public void SC_MsgConfrimConnect(object parm)
        {
            if (parm != null)
            {
                object[] parms = parm as object[];
                if (parms != null && parms.Length > 1)
                {
                    Dispatcher.Invoke(() =>
                    {
                        PART_ConfirmConnectPanel.Visibility = Visibility.Visible;
                        // SetResourceReference binds to the resource key rather than copying a
                        // string, so the text follows later resource changes.
                        PART_ConfirmConnectTitle.SetResourceReference(TextBlock.TextProperty, parms[0]);
                        PART_ConfirmConnectTip.SetResourceReference(TextBlock.TextProperty, parms[1]);
                    });
                }
            }
        }

        public void WC_MsgWifiConnect(object parm)
        {
            // The index is reset to 0 before ConnectDev, so the connection is made with that
            // index. parm is not read.
            DevViewModel.DevModel.DevIndex = 0;
            ConnectControlManager.ConnectDev();
        }

        public void WC_MsgWifiDisConnect(object parm)
        {
            // The connect error is cleared first, off the UI thread; closing then runs
            // synchronously on it.
            MA_MsgConnectError(new object[] { ConnectErrTypeEnum.None, String.Empty });
            Dispatcher.Invoke(() =>
            {
                DevViewModel.Loading();
                // Set before Close(), so anything that runs while the window closes already sees
                // IsCloseWnd as true.
                IsCloseWnd = true;
                this.Close();
            });
        }

        private void PART_UserGuid_Click(object sender, RoutedEventArgs e)
        {
            // The toolbar overflow menu is closed first, so it does not stay open over the browser
            // window.
            if (_topRightToolBarTray.IsOverflowOpen)
                _topRightToolBarTray.IsOverflowOpen = false;
            try
            {
                // Each build opens its own guide page; launch errors are swallowed.
                if (Common.Constants.International)
                {
                    System.Diagnostics.Process.Start("https://www.vendor.example/en/guide/#g4");
                }
                else
                {
                    System.Diagnostics.Process.Start("https://www.vendor-cn.example/guide/#g4");
                }
            }
            catch (System.Exception)
            {
            }
        }


        /// <summary>
        /// Returns null for a null or empty name or when the file is missing. In download and cloud
        /// mode the name is only stored in FileName and does not pick the file; in the other mode
        /// it does, e.g. "abc" becomes folder + separator + "abc" + HOTKEY_FILE_SUFFIX.
        /// </summary>
        public HotKeyFileInfoModel ReadHotKeyFileInfo(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                Log.UserErr(DevViewModel?.DevModel?.DevSerial, GetType().Name, "", "Read hot key file path info fail... file name is [ " + fileName + " ]");

                return null;
            }

            String fileNameTemp = string.Empty;
            String fileNamaPathTemp = string.Empty;
            String fullPathTemp = string.Empty;

            //下载模式
            if (MobileSettingValue.isOnKeyDownloadMode())
            {
                //文件名称
                fileNameTemp = MobileSettingValue.getUseDownloadKeyFile() + GameHotkeyConstant.HOTKEY_FILE_SUFFIX;

                //文件路径
                if (GameHotkeyConstant.USE_DOWNLOAD_KEY_FOLDER_USER.Equals(MobileSettingValue.getUseDownloadKeyFolder()))
                {
                    // When the download setting names the user folder, the device's user key
                    // folder is used; otherwise the fixed download folder is used.
                    fullPathTemp = GameHotKeyManager.Instance.ReadHotKeyFloder(GameHotkeyConstant.KEYS_FLAG.USER, DevViewModel?.DevModel?.DevSerial);
                } else
                {
                    fullPathTemp = GameHotkeyConstant.GAME_DOWNLOAD_HOTKEY_SAVED_FOLDER;
                }
                
                //文件全路径
                fileNamaPathTemp = fullPathTemp + Path.DirectorySeparatorChar + fileNameTemp;
            }
            //如果是云端模式
            else if (MobileSettingValue.isOnKeyCloudMode())
            {
                //文件名称
                fileNameTemp = GameHotkeyConstant.USER_CLOUD_USE_KEYFILE_NAME_PREFIX
                    + GameHotkeyConstant.SCRIPT_PRIVATE_ACTIVE
                    + GameHotkeyConstant.HOTKEY_FILE_SUFFIX;

                // Cloud mode always reads the one fixed file name built from the cloud prefix, the
                // private-active marker and the suffix.
                fullPathTemp = GameHotKeyManager.Instance.ReadHotKeyFloder(GameHotkeyConstant.KEYS_FLAG.CLOUD, DevViewModel?.DevModel?.DevSerial);

                //文件全路径
                fileNamaPathTemp = fullPathTemp + Path.DirectorySeparatorChar + fileNameTemp;
            }
            else
            {
                //文件名称
                fileNameTemp = fileName + GameHotkeyConstant.HOTKEY_FILE_SUFFIX;

                //文件路径
                fullPathTemp = GameHotKeyManager.Instance.ReadHotKeyFloder(GameHotkeyConstant.KEYS_FLAG.USER, DevViewModel?.DevModel?.DevSerial);

                //文件全路径
                fileNamaPathTemp = fullPathTemp + Path.DirectorySeparatorChar + fileNameTemp;
            }

            //判断文件是否存在
            if (!Directory.Exists(fullPathTemp))
            {
                // The folder is created even when the file then turns out not to exist, so later
                // saves have a place to go.
                Directory.CreateDirectory(fullPathTemp);
            }

            if (!File.Exists(fileNamaPathTemp))
            {
                Log.UserErr(DevViewModel?.DevModel?.DevSerial, GetType().Name, "", "Read hot key file path info file not exists...");

                return null;
            }

            // FileName keeps the argument as passed, FileFullName keeps the name with the suffix
            // and FilePath keeps the full path.
            HotKeyFileInfo.FileName = fileName;
            HotKeyFileInfo.FileFullName = fileNameTemp;
            HotKeyFileInfo.FilePath = fileNamaPathTemp;
            HotKeyFileInfo.FileFloder = fullPathTemp;

            return HotKeyFileInfo;
        }

        public void MacroWaitHandle(ScreenShotHandleMsg state)
        {
            // With no game control mode the message is dropped; otherwise the state goes to its
            // screen info tools together with the mode itself.
            if (getGameControlMode() != null)
            {
                // 事件通知
                getGameControlMode().ScreenInfoHandleTools.ScreenInfoHandleDeviceMsg(state, getGameControlMode());
            }
        }

        public void CheckShowMouseOnMoblie()
        {
            //传递vip信息
            ConnectControlManager.CheckMVStatus(0, TGWebUserHandler.Instance.getIsSvip(), AppCenterConstant.appCenterUserVipUrl, ConnectControlManager.ScreenMsgController.PaAssemblingUserState());
        }

        /// <summary>
        /// Atomically changes 0 to 1. Only the caller that made the change gets true; later callers
        /// get false until EndCaptureMat, so every true result must be followed by EndCaptureMat.
        /// </summary>
        public bool TryStartCaptureMat()
        {
            return System.Threading.Interlocked.CompareExchange(ref _isCapturingMat, 1, 0) == 0;
        }

        public void EndCaptureMat()
        {
            // Clears the flag unconditionally, whether or not a capture was started.
            System.Threading.Interlocked.Exchange(ref _isCapturingMat, 0);
        }

        #region 消息编号（ScreenMsgController 投递到 MessageHandler）
        // ScreenMsgController queues (MV_VALUE_CHANGED_EVENT, MV_*, value): the head and messages
        // MessageHandler routes to the SC_Msg* methods; the error tips go under the mobile head.
        public const int MV_VALUE_CHANGED_EVENT = (int)EvlaZo.Connect.MessageType.ScreenClient;
        /// <summary>
        /// Each MV_* value is the numeric value of the connection library's message enum, so it
        /// equals what the controller posts.
        /// </summary>
        public const int MV_RESOLUTION_RATIO = (int)EvlaZo.Connect.ScreenClientMessageType.BC_RESOLUTION_CHANGE;
        public const int MV_ANGLE = (int)EvlaZo.Connect.ScreenClientMessageType.BC_ANGLE_CHANGED;
        public const int MV_RENDER_MODE = (int)EvlaZo.Connect.ScreenClientMessageType.BC_RENDER_MODE_CHANGED;
        public const int MV_DECODE_MODE = (int)EvlaZo.Connect.ScreenClientMessageType.USQ_CONNECT_SUCCESS;
        public const int MV_SOUND_START = (int)EvlaZo.Connect.ScreenClientMessageType.BC_START_SOUND;
        public const int MV_SOUND_END = (int)EvlaZo.Connect.ScreenClientMessageType.BC_STOP_SOUND;
        public const int MV_ROI_RESTART = (int)EvlaZo.Connect.ScreenClientMessageType.BC_RESTART_DECODER;
        public const int MV_POPUP_DEV_ERR_TIPS = (int)EvlaZo.Connect.MobileAgentMessageType.UQU_CONNECT_ERROR;
        #endregion

        #region IDevMainWndProvider
        /// <summary>
        /// The phone's cursor (its float window) is turned on or off, and mouse positions go to the
        /// phone only while it is on (see handleDeviceFloatingMouseEvent).
        /// </summary>
        public void AsynchronousControlMouseShowOnMobile(bool isShow)
        {
            // The phone is told first. Then both flags are set; the button colour is updated with
            // InvokeAsync, so the caller does not wait for the UI thread.
            ConnectControlManager?.ChangeMobileMouseShow(isShow);
            // ShowMouseOnMobileFlag keeps the user's choice. mousePointerIsSendPoint is the value
            // actually in effect, which ControlShowOrHideMouseOnMobile can lower temporarily.
            ShowMouseOnMobileFlag = isShow;
            mousePointerIsSendPoint = isShow;
            Dispatcher.InvokeAsync(() => DevicesMainWindowVM?.ChangeMouseShowOnMobileBtnColor(isShow));
        }

        public void ChangeShowFpsUI()
        {
            Dispatcher.Invoke(() =>
            {
                // A null anywhere in the chain compares unequal to 1, so the menu item is
                // unchecked.
                toolStripMenuItem_FPS.IsChecked = DevViewModel?.MobileSettingsExModel?.MobileSettingsModel?.IsOpenFpsShow == 1;
            });
        }

        public void ChangeMobileBreathScreenControlUI(bool isShow)
        {
            Dispatcher.Invoke(() => DevicesMainWindowVM?.setScreenBreathState(isShow, false));
        }
        #endregion

        /// <summary>
        /// While aiming locks the mouse the phone's cursor is hidden; it comes back only if the user
        /// turned it on.
        /// </summary>
        private void ControlShowOrHideMouseOnMobile(bool isShow)
        {
            // Both must be true: isShow true with the flag false gives false; isShow true with the
            // flag true gives true; isShow false always gives false.
            mousePointerIsSendPoint = isShow && ShowMouseOnMobileFlag;
        }

        public void ControlMobileVisible(bool visible)
        {
            ControlShowOrHideMouseOnMobile(visible);
            // The cursor is moved off the phone only when hiding, when the user turned it on and
            // while the device is connected.
            if (!visible && ShowMouseOnMobileFlag && IsDeviceConnected())
            {
                // A position marked "out" takes the cursor off the phone's screen.
                ConnectControlManager?.SetMouseLocation(true, false, 0, 0);
            }
        }

        public void HideMouseAndIME()
        {
            Dispatcher.Invoke(() =>
            {
                // The cursor is hidden over the key overlay window, and the input method is
                // switched off for this window until ShowMouseAndIME turns it back on.
                getGameHotKeyShowWnd()?.HideCursor();
                System.Windows.Input.InputMethod.SetIsInputMethodEnabled(this, false);
            });
        }

        public void ShowMouseAndIME(System.Windows.Input.Cursor cursor = null)
        {
            Dispatcher.Invoke(() =>
            {
                // A null cursor is passed through to ShowCursor as is.
                getGameHotKeyShowWnd()?.ShowCursor(cursor);
                System.Windows.Input.InputMethod.SetIsInputMethodEnabled(this, true);
            });
        }

        /// <summary>
        /// Called when the window loses focus: keys and buttons still held are let go on the phone.
        /// </summary>
        private void Reset(string reason)
        {
            // With no game control mode active there is nothing to release, and the call is
            // skipped.
            getGameControlMode()?.resetMobileClickState(reason);
        }

        #region 弹出窗口
        /// <summary>
        /// After a state change the windows that follow this one are moved to its new place;
        /// minimized, owned windows go down with it.
        /// </summary>
        private void ControlAllPopWnds(WindowState state)
        {
            // Normal and maximized states move the following windows; in the minimized state
            // nothing is moved.
            if (state != WindowState.Minimized)
            {
                doHandlerForAllPopWndMove();
            }
        }

        public void HideAllPopWnds()
        {
            // Null entries are skipped and only visible windows are hidden. Hide keeps the windows
            // alive, so they can be shown again.
            foreach (System.Windows.Window wnd in new System.Windows.Window[] { screenStopTip, escTip, needLockAppWnd, highRefreshRateTip, optimizeReferenceWnd,
                softwareCloseWnd, softwareCloseCurrentWnd, soundTransmissionSettings, soundTransmissionSettingsInternational, m_userHelp,
                ScreenShotUtil.shotFailed, ScreenShotUtil.forFile, ScreenShotUtil.forClipboard, ScreenShotUtil.forMobile,
                WindowFileTransferHelper.loadingTip, WindowFileTransferHelper.startTip })
            {
                if (wnd != null && wnd.IsVisible) wnd.Hide();
            }
            // The drag dialog is handled apart from the list because it comes from a getter, which
            // is called up to three times.
            if (getGameHotKeyDragDlg() != null && getGameHotKeyDragDlg().IsVisible) getGameHotKeyDragDlg().Hide();
        }

        private void ShowTGSoftwareWnd()
        {
            // The tray icon is hidden and the window is shown before it is restored from
            // minimized, then brought to the front.
            SysTray.Visibility = Visibility.Hidden;
            Show();
            if (WindowState == WindowState.Minimized) WindowState = WindowState.Normal;
            Activate();
        }

        /// <summary>
        /// The guide is shown once, to a user who has not seen it yet.
        /// </summary>
        private void NewUserShowUserHelp()
        {
            // A true flag means the guide has not been shown. It is set to false before showing,
            // so a second call returns early even if showing fails.
            if (!GlobalSettingValue.getInstance().GetUserHelpGuideShow(GlobalSettingValue.USER_HELP_GUIDE_SHOW_1)) return;
            GlobalSettingValue.getInstance().SetUserHelpGuideShow(GlobalSettingValue.USER_HELP_GUIDE_SHOW_1, false);
            Dispatcher.Invoke(ShowUserHelp);
        }

        public void ShowUserHelp()
        {
            // A new dialog is built when none exists or the previous one is no longer loaded;
            // otherwise the existing one is shown again.
            if (m_userHelp == null || !m_userHelp.IsLoaded)
            {
                m_userHelp = new EvlaZo.Dialog.Prompt.DialogForUserHelp(this);
            }
            m_userHelp.ShowDialogForUserHelp();
        }
        #endregion

        #region 声音传输
        /// <summary>
        /// Returns the field as it is, which is null until a settings window has been created.
        /// </summary>
        public Main.Tips.SoundTransmissionSettings GetSoundTransmissionSettings()
        {
            return soundTransmissionSettings;
        }

        public Main.Tips.SoundTransmissionSettingsInternational GetSoundTransmissionSettingsInternational()
        {
            return soundTransmissionSettingsInternational;
        }

        public bool IsPlaySound()
        {
            return PlaySound;
        }

        /// <summary>
        /// The right bar's sound button: opens the sound transmission settings of this build.
        /// </summary>
        public void Sound()
        {
            // Does nothing while disconnected. Each build has its own settings window, which is
            // reused while it stays loaded.
            if (!IsDeviceConnected()) return;
            Dispatcher.Invoke(() =>
            {
                if (Constants.International)
                {
                    if (soundTransmissionSettingsInternational == null || !soundTransmissionSettingsInternational.IsLoaded)
                        soundTransmissionSettingsInternational = new Main.Tips.SoundTransmissionSettingsInternational(this);
                    soundTransmissionSettingsInternational.ShowWnd();
                }
                else
                {
                    if (soundTransmissionSettings == null || !soundTransmissionSettings.IsLoaded)
                        soundTransmissionSettings = new Main.Tips.SoundTransmissionSettings(this);
                    soundTransmissionSettings.ShowWnd();
                }
            });
        }

        /// <summary>
        /// Software audio (SoundModel 1): the phone's sound comes through the audio client and plays here.
        /// </summary>
        public bool OpenInternationalSoundTransmission()
        {
            if (!IsDeviceConnected()) return false;
            // SoundModel is set before StartAudioClient because it is the argument. A missing
            // manager or a negative result sets it back to -1 and leaves PlaySound unchanged.
            SoundModel = 1;
            if (ConnectControlManager == null || ConnectControlManager.StartAudioClient(SoundModel) < 0)
            {
                SoundModel = -1;
                return false;
            }
            PlaySound = true;
            Dispatcher.Invoke(() => DevicesMainWindowVM?.ChangeSoundIconToPlay());
            return true;
        }

        /// <summary>
        /// THA needs Windows 10 2004 (19041.264) or later and the Bluetooth audio receiver running.
        /// </summary>
        public bool OpenTHASoundTransmission()
        {
            // The checks run in order and stop at the first failure. No audio client is started
            // and SoundModel is not changed; only PlaySound and the icon change.
            if (!IsDeviceConnected() || !checkSystemVersion() || !checkBluetoothAudioReceiver()) return false;
            PlaySound = true;
            Dispatcher.Invoke(() => DevicesMainWindowVM?.ChangeSoundIconToPlay());
            return true;
        }

        public void CloseAudioTransmission()
        {
            // Returns early when nothing is playing, so repeated calls are harmless. Otherwise
            // both flags are reset, the client is stopped and the icon is switched.
            if (!PlaySound) return;
            PlaySound = false;
            SoundModel = -1;
            ConnectControlManager?.StopAudioClient();
            Dispatcher.Invoke(() => DevicesMainWindowVM?.ChangeSoundIconToClose());
        }
        #endregion

        /// <summary>
        /// The phone asks for the floating window permission that audio projection needs; a
        /// refusal stops the transmission.
        /// </summary>
        private void PermissionsStateCallBack(int type, bool granted)
        {
            // The permission type and result are logged for both outcomes.
            Log.UserInfo(DevViewModel?.DevModel?.DevSerial, GetType().Name, "", "Float permission type " + type + " granted: " + granted);
            if (!granted)
            {
                // On a refusal the UI is closed first, then the transmission state is reset.
                CloseAudioTransmissionUI();
                CloseAudioTransmission();
            }
        }

        #region 投屏状态
        /// <summary>
        /// Null when the view model or its settings are missing. Every Is* check below then
        /// compares null with a constant and returns false.
        /// </summary>
        private View.SettingView.Model.MobileSettingsModel CurrentMobileSettings => DevViewModel?.MobileSettingsExModel?.MobileSettingsModel;

        public bool IsProjectionJPEG()
        {
            return CurrentMobileSettings?.SelectedEncodeMode == Constants.PROJECTION_JPEG;
        }

        public bool IsScreenEncoderSFC()
        {
            return CurrentMobileSettings?.SelectedEncodeMode == Constants.SET_DEV_ENCODER_SFC;
        }

        public bool IsScreenDecoderSoftware()
        {
            return CurrentMobileSettings?.SelectedDecodeMode == Constants.SF_DECODER;
        }

        public bool IsRenderModeGDI()
        {
            return CurrentMobileSettings?.SelectedRenderMode == Constants.RENDER_MODE_GDI;
        }

        /// <summary>
        /// Pauses the mirrored screen, or resumes it when paused (the right bar's pause button and
        /// the pause shortcut).
        /// </summary>
        public void Suspend()
        {
            if (!IsDeviceConnected()) return;
            // The toggle comes before the call, so the new state is sent: false becomes true and
            // sends 1; true becomes false and sends 0.
            PauseState = !PauseState;
            ConnectControlManager?.ConnectAPI.scr_suspend_screen_client(PauseState ? 1 : 0);
            Dispatcher.Invoke(() =>
            {
                if (PauseState)
                {
                    DevicesMainWindowVM?.ChangeScreenIconToResume();
                    // The stop tip is rebuilt when missing or no longer loaded; on resume it is
                    // only closed if it exists.
                    if (screenStopTip == null || !screenStopTip.IsLoaded) screenStopTip = new Main.ScreenStop.ScreenStopTip(this);
                    screenStopTip.ShowWnd();
                }
                else
                {
                    DevicesMainWindowVM?.ChangeScreenIconToStop();
                    screenStopTip?.CloseWnd();
                }
            });
        }

        public void doSuspendHandler()
        {
            // Same toggle as Suspend, so a call pauses or resumes depending on the current state.
            Suspend();
        }

        /// <summary>
        /// Asks the phone for a permission its floating labels need (1: the floating window).
        /// </summary>
        public void PermissionsState(int type)
        {
            // Other types are ignored, and so is type 1 while disconnected.
            if (type == 1 && IsDeviceConnected())
            {
                ConnectControlManager?.GetFloatWndPermissions();
            }
        }

        /// <summary>
        /// Gives the focus back to the mirrored screen after a tip closes.
        /// </summary>
        public void TroubleshootDisplayFocus()
        {
            Dispatcher.Invoke(() =>
            {
                // The window is activated before the grid gets focus, so the focus lands in the
                // active window.
                Activate();
                _screenAutoGird.Focus();
            });
        }
        #endregion

        /// <summary>
        /// The phone's screen went off: the key overlay shows the sleep picture until it is on again.
        /// </summary>
        public void CallbackScreenLocked()
        {
            // The flag is set before the overlay changes, and Invoke waits for the picture to be
            // shown.
            IsScreenLocked = true;
            Dispatcher.Invoke(() => getGameHotKeyShowWnd()?.ShowSleepImage());
        }

        public void CallbackScreenUnlocked()
        {
            // Cleared before the sleep picture is hidden, in the same order as locking.
            IsScreenLocked = false;
            Dispatcher.Invoke(() => getGameHotKeyShowWnd()?.HideSleepImage());
        }

        /// <summary>
        /// The connect-help pages, shared by all device windows.
        /// </summary>
        public Main.Help.ConnectHelp GetConnectHelp()
        {
            // Returns the shared instance, so every window gets the same object.
            return Main.Help.ConnectHelp.Instance;
        }

        public TGWebUserHandler getWebUserHandler()
        {
            return TGWebUserHandler.Instance;
        }

        /// <summary>
        /// The phone's rotation as a quarter turn: 0 and 2 upright, 1 and 3 on the side.
        /// </summary>
        public int getRotateType()
        {
            // Treated as 0 when there is no device model.
            int angle = DevViewModel?.DevModel?.DevAngle ?? 0;
            // Values 0 to 3 pass through as a quarter turn; larger ones are read as degrees: 270
            // gives 3, 450 gives 5 % 4 = 1, 45 gives 0. Negative values are returned unchanged.
            return angle > 3 ? (angle / 90) % 4 : angle;
        }
    }

    /// <summary>
    /// What ResolutionOrAngleChange is told: 0 recomputes the ratio and the orientation.
    /// </summary>
    public static class ResolutionChangedType
    {
        public const int ISUPDOWN = 0;
    }

    /// <summary>
    /// Filled by ReadHotKeyFileInfo: FileName holds the requested name, FileFullName the file name
    /// with the suffix (not a path), FilePath the full path and FileFloder the folder.
    /// </summary>
    public class HotKeyFileInfoModel
    {
        public string FileName { get; set; }
        public string FileFullName { get; set; }
        public string FilePath { get; set; }
        public string FileFloder { get; set; }
    }
}
