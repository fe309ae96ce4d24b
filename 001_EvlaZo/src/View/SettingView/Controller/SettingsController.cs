/*
 * Turns the values held in the device view model's MobileSettingsModel into commands on
 * ConnectControlManager. Most Change methods follow the same steps. They read the model, reset
 * restricted fields to default constants when TGWebUserHandler.Instance.isVipOne() returns false,
 * call SettingsManager.RefreshData when isRefresh is true so the view shows any reset value, and
 * then send the value on. ReloadSettings replays a fixed set of these calls, then the grouped
 * native or projection settings and the screen settings, and ends with a single refresh. Errors
 * are caught and logged with the device serial, and the int? methods return null on failure.
 */
using HandyControl.Tools.Extension;
using Newtonsoft.Json.Linq;
using System;
using EvlaZo.AppCenter;
using EvlaZo.Connect.ConnectManager;
using EvlaZo.GameHotKey.Smartkeys;
using EvlaZo.Interface;
using EvlaZo.Model;
using EvlaZo.Pages;
using EvlaZo.Setting;
using EvlaZo.View.SettingView.Model;

namespace EvlaZo.View.SettingView.Controller
{
    public class SettingsController
    {
        /// <summary>
        /// Kept for the UI-side callbacks that ConnectControlManager does not cover: breath screen
        /// control UI, mouse display on the phone, the macro wait message and the FPS display UI.
        /// </summary>
        private IDevMainWndProvider DevMainWndProvider { get; set; }

        /// <summary>
        /// Every method reads DevViewModel.MobileSettingsExModel.MobileSettingsModel, and the error
        /// logs read DevViewModel.DevModel.DevSerial, so this must be set before any Change method
        /// is called.
        /// </summary>
        private DevViewModel DevViewModel { get; set; }

        /// <summary>
        /// RefreshData(DevViewModel) is called after any clamping, so the view can show the value
        /// that will actually be sent.
        /// </summary>
        private SettingsManager SettingsManager { get; set; }

        /// <summary>
        /// Every Change method checks this first and does nothing when it is null; the int? methods
        /// then return null.
        /// </summary>
        private ConnectControlManager ConnectControlManager { get; set; }


        /// <summary>
        /// Each collaborator is read once from the provider here. If the provider later returns a
        /// different instance, this controller keeps the old one. A null provider throws at the
        /// first dereference.
        /// </summary>
        public SettingsController(IDevMainWndProvider devMainWndProvider)
        {
            this.DevMainWndProvider = devMainWndProvider;
            this.DevViewModel = devMainWndProvider.DevViewModel;
            this.SettingsManager = devMainWndProvider.SettingsManager;
            this.ConnectControlManager = devMainWndProvider.ConnectControlManager;
        }


        /// <summary>
        /// None of these calls passes isRefresh, so no intermediate refreshes happen. The first six
        /// send one setting each, with their own clamps. RefreshSettings then clamps and sends the
        /// native or projection group, and RefreshScreenSettings resends decode, render and FPS
        /// display with showInfo -1.
        /// </summary>
        public void ReloadSettings()
        {
            ChangeMobileAutoSleep();
            ChangeMobileReduceBrightness();
            ChangeMobileMouseShow();
            ChangeMobileMouseMode();
            ChangeMobileSigmaInput();
            ChangeMobileOpenIMECopy();
            ChangeCastRGB();
            RefreshSettings();
            RefreshScreenSettings();
            // A single refresh at the end shows every value the earlier calls forced back to a
            // default. The null-conditional here means a missing SettingsManager is skipped, not
            // thrown.
            SettingsManager?.RefreshData(DevViewModel);
        }

        /// <summary>
        /// 切换熄屏不黑
        /// </summary>
        public int? ChangeMobileAutoSleep(bool isRefresh = false)
        {
            try
            {
                // Returns null when there is no connection manager. Otherwise it returns whatever
                // int? ChangeMobileAutoSleep yields, without interpreting it.
                if (ConnectControlManager != null)
                {
                    MobileSettingsModel mobileSettingsModel = DevViewModel.MobileSettingsExModel.MobileSettingsModel;
                    var rt = ConnectControlManager.ChangeMobileAutoSleep(mobileSettingsModel.IsBreathScreen);
                    // Unlike most methods here, the refresh comes after the command is sent.
                    // IsBreathScreen is never changed in this method, so the order does not affect
                    // the displayed value.
                    if (isRefresh) this.SettingsManager.RefreshData(DevViewModel);
                    return rt;
                }
                return null;
            }

            catch (Exception ex)
            {
                // The null-conditionals keep the log call from throwing a second exception when
                // the view model or device model is the missing piece.
                Log.SystemErr(DevViewModel?.DevModel?.DevSerial, this.GetType().Name, "", "Set to change mobile auto sleep flag err..." + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// 切换降低亮度
        /// </summary>
        public int? ChangeMobileReduceBrightness(bool isRefresh = false)
        {
            try
            {
                if (ConnectControlManager != null)
                {
                    // Null-conditionals give a null model if the view model chain is broken. The
                    // property read on the next line then throws, and the catch block logs it and
                    // returns null.
                    MobileSettingsModel mobileSettingsModel = DevViewModel?.MobileSettingsExModel?.MobileSettingsModel;
                    var rt = ConnectControlManager?.ChangeMobileReduceBrightness(mobileSettingsModel.IsReduceBrightness);
                    if (isRefresh) this.SettingsManager?.RefreshData(DevViewModel);
                    return rt;
                }
                return null;
            }

            catch (Exception ex)
            {
                Log.SystemErr(DevViewModel?.DevModel?.DevSerial, this.GetType().Name, "", "Set to change mobile set reduce bright flag err..." + ex.Message);
                return null;
            }
        }

        public int? ChangeMobileBreathScreenControl(bool isRefresh = false)
        {
            try
            {
                if (ConnectControlManager != null)
                {
                    MobileSettingsModel mobileSettingsModel = DevViewModel.MobileSettingsExModel.MobileSettingsModel;
                    // When isVipOne() is false the flag is forced off before anything is sent,
                    // even if the user switched it on. The refresh that follows puts the switch in
                    // the view back to off.
                    if (!TGWebUserHandler.Instance.isVipOne())
                    {
                        mobileSettingsModel.IsBreathScreenControl = false;
                    }
                    if(isRefresh)this.SettingsManager.RefreshData(DevViewModel);
                    // The value sent is the one left after the check above, so it is false
                    // whenever isVipOne() returned false.
                    var rt = ConnectControlManager?.ChangeMobileSleepControl(mobileSettingsModel.IsBreathScreenControl);
                    // The window UI is updated with the same flag after the command, whatever rt
                    // holds. Command and UI therefore always receive the same value.
                    DevMainWndProvider.ChangeMobileBreathScreenControlUI(mobileSettingsModel.IsBreathScreenControl);
                    return rt;
                }
                return null;
            }
            catch(Exception ex)
            {
                Log.SystemErr(DevViewModel?.DevModel?.DevSerial, this.GetType().Name, "", "Set to change mobile set breath screen control flag err..." + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// 在手机上展示鼠标
        /// </summary>
        public void ChangeMobileMouseShow(bool isRefresh = false)
        {
            try
            {
                if (ConnectControlManager != null)
                {
                    MobileSettingsModel mobileSettingsModel = DevViewModel.MobileSettingsExModel.MobileSettingsModel;
                    // Same gate as the other restricted switches: mouse display on the phone is
                    // forced off when isVipOne() returns false.
                    if (!TGWebUserHandler.Instance.isVipOne())
                    {
                        mobileSettingsModel.IsOpenMobileMouse = false;
                    }
                    if (isRefresh) this.SettingsManager.RefreshData(DevViewModel);
                    // The mouse display goes through the provider, not ConnectControlManager. A
                    // non-null ConnectControlManager is still needed to reach this line.
                    DevMainWndProvider.AsynchronousControlMouseShowOnMobile(mobileSettingsModel.IsOpenMobileMouse);

                }
            }
            catch (Exception ex)
            {
                Log.SystemErr(DevViewModel?.DevModel?.DevSerial, this.GetType().Name, "", "Set to change mobile set mouse show flag err..." + ex.Message);
            }
        }

        /// <summary>
        /// 在手机上展示鼠标方式
        /// </summary>
        public void ChangeMobileMouseMode(bool isRefresh = false)
        {
            try
            {
                if (ConnectControlManager != null)
                {
                    MobileSettingsModel mobileSettingsModel = DevViewModel.MobileSettingsExModel.MobileSettingsModel;
                    if (isRefresh) this.SettingsManager.RefreshData(DevViewModel);
                    // Sends MobileMouseShowMode without any gate. The return code is held in rt
                    // but not returned, because the method is void.
                    var rt = ConnectControlManager?.MobileMouseCalibration(mobileSettingsModel.MobileMouseShowMode);
                }
            }
            catch (Exception ex)
            {
                Log.SystemErr(DevViewModel?.DevModel?.DevSerial, this.GetType().Name, "", "Set to change mobile set mouse show flag err..." + ex.Message);
            }
        }

        /// <summary>
        /// 切换增强输入法
        /// </summary>
        public int? ChangeMobileSigmaInput(bool isRefresh = false)
        {
            try
            {
                if (ConnectControlManager != null)
                {
                    MobileSettingsModel mobileSettingsModel = DevViewModel.MobileSettingsExModel.MobileSettingsModel;
                    if (isRefresh) this.SettingsManager.RefreshData(DevViewModel);
                    var rt = ConnectControlManager?.ChangeMobileImeEnable(mobileSettingsModel.IsEnableInput);
                    return rt;
                }
                return null;
            }

            catch (Exception ex)
            {
                Log.SystemErr(DevViewModel?.DevModel?.DevSerial, this.GetType().Name, "", "Set to change mobile set sigma ime flag err..." + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// 打开增强输入法
        /// </summary>
        public void ChangeMobileOpenSigmaIME()
        {
            try
            {
                // This method gates on the device's connected flag rather than on the manager. A
                // null ConnectControlManager makes the call a no-op, and a null DevModel throws
                // into the catch below.
                if (DevViewModel.DevModel.DevIsConnected)
                {
                    var rt = ConnectControlManager?.ChangeMobileJumpIme();
                }
            }

            catch (Exception ex)
            {
                Log.SystemErr(DevViewModel?.DevModel?.DevSerial, this.GetType().Name, "", "Set to change mobile open sigma ime err..." + ex.Message);
            }
        }

        /// <summary>
        /// 切换增强粘贴
        /// </summary>
        public int? ChangeMobileOpenIMECopy(bool isRefresh = false)
        {
            try
            {
                if (ConnectControlManager != null)
                {
                    // The model reference is taken before the gate, so the reset below changes the
                    // shared model that RefreshData and later reloads read.
                    MobileSettingsModel mobileSettingsModel = DevViewModel.MobileSettingsExModel.MobileSettingsModel;
                    if (!TGWebUserHandler.Instance.isVipOne())
                    {
                        mobileSettingsModel.IsEnableCopyPaste = false;
                    }
                    if (isRefresh) this.SettingsManager.RefreshData(DevViewModel);
                    // The bool is mapped onto the two SettingConstant clipboard switch values, so
                    // ChangeMobileClipboardEnable receives one of those constants, not true or
                    // false.
                    var rt = ConnectControlManager?.ChangeMobileClipboardEnable(mobileSettingsModel.IsEnableCopyPaste ? SettingConstant.MOBILE_CLIPBOARD_SWITCH_ON : SettingConstant.MOBILE_CLIPBOARD_SWITCH_OFF);
                    return rt;
                }
                return null;
            }
            catch (Exception ex)
            {
                Log.SystemErr(DevViewModel?.DevModel?.DevSerial, this.GetType().Name, "", "Set to change mobile open sigma ime copy flag err..." + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// 原生连接方式 切换
        /// </summary>
        public void ChangeMobileConnectMode(bool isRefresh = false)
        {
            try
            {
                if (ConnectControlManager != null)
                {
                    MobileSettingsModel mobileSettingsModel = DevViewModel.MobileSettingsExModel.MobileSettingsModel;
                    if (isRefresh) this.SettingsManager.RefreshData(DevViewModel);
                    // SwitchConnectMode is called with no arguments. The refresh runs first, so
                    // the view is updated before the switch.
                    ConnectControlManager?.SwitchConnectMode();
                }
            }
            catch (Exception ex)
            {
                Log.SystemErr(DevViewModel?.DevModel?.DevSerial, this.GetType().Name, "", "Set to change mobile connect mode flag err..." + ex.Message);
            }
        }

        /// <summary>
        /// 黑金剑采集方式 切换
        /// </summary>
        public void ChangeMobileEncodeMode(bool isRefresh = false)
        {
            try
            {
                if (ConnectControlManager != null)
                {
                    MobileSettingsModel mobileSettingsModel = DevViewModel.MobileSettingsExModel.MobileSettingsModel;
                    if (!TGWebUserHandler.Instance.isVipOne())
                    {
                        // When isVipOne() returns false, the encode mode is reset to the
                        // projection default, whatever was chosen.
                        mobileSettingsModel.SelectedEncodeMode = SettingConstant.PROJECTION_OPEN_DEFAULT_ENCODE_MODE;
                    }
                    if (isRefresh) this.SettingsManager.RefreshData(DevViewModel);
                    // The screen-seek stop message goes to the provider before the projection
                    // settings are switched, so it is delivered first.
                    DevMainWndProvider.MacroWaitHandle(ScreenShotHandleMsg.SCREEN_SEEK_IMAGE_STOP);
                    ConnectControlManager?.SwitchProjectionSettings();
                }
            }
            catch (Exception ex)
            {
                Log.SystemErr(DevViewModel?.DevModel?.DevSerial, this.GetType().Name, "", "Set porjection to change mobile encode mode flag err..." + ex.Message);
            }
        }

        /// <summary>
        /// 原生截图方式 切换
        /// </summary>
        public void ChangeMobileShotMode(bool isRefresh = false)
        {
            try
            {
                if (ConnectControlManager != null)
                {
                    MobileSettingsModel mobileSettingsModel = DevViewModel.MobileSettingsExModel.MobileSettingsModel;
                    if (isRefresh) this.SettingsManager.RefreshData(DevViewModel);
                    // Only connect mode 0 (native) sends anything here. With 1, the model's
                    // default connect mode, or any other value, the method only refreshes.
                    switch (mobileSettingsModel.SelectedConnectMode)
                    {
                        case 0:
                            ConnectControlManager?.SwitchNativeQualityAndShotMode();
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.SystemErr(DevViewModel?.DevModel?.DevSerial, this.GetType().Name, "", "Set native to change mobile shot mode flag err..." + ex.Message);
            }
        }

        /// <summary>
        /// 原生运动场景分辨率 切换
        /// </summary>
        public void ChangeMotionQualityMode(bool isRefresh = false)
        {
            try
            {
                if (ConnectControlManager != null)
                {
                    MobileSettingsModel mobileSettingsModel = DevViewModel.MobileSettingsExModel.MobileSettingsModel;
                    if (!TGWebUserHandler.Instance.isVipOne())
                    {
                        // Unlike the quality and resolution clamps, this reset has no comparison.
                        // Every call with isVipOne() false sets the motion mode to the default,
                        // even when it was already lower.
                        mobileSettingsModel.SelectedMotionQualityMode = ValueConstant.MOBILE_MOTION_QUALITY_MODE;
                    }
                    if (isRefresh) this.SettingsManager.RefreshData(DevViewModel);
                    // Mode 0 switches only the native motion setting. Mode 1 resends the whole
                    // projection group, so any other projection values in the model go out as
                    // well.
                    switch (mobileSettingsModel.SelectedConnectMode)
                    {
                        case 0:
                            ConnectControlManager?.SwitchNativeMotionQualityMode();
                            break;
                        case 1:
                            ConnectControlManager?.SwitchProjectionSettings();
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.SystemErr(DevViewModel?.DevModel?.DevSerial, this.GetType().Name, "", "Set projection to change mobile motion quality mode flag err..." + ex.Message);
            }
        }

        /// <summary>
        /// 原生清晰度分辨率 切换
        /// </summary>
        public void ChangeQualityMode(bool isRefresh = false)
        {
            try
            {
                if (ConnectControlManager != null)
                {
                    MobileSettingsModel mobileSettingsModel = DevViewModel.MobileSettingsExModel.MobileSettingsModel;
                    // Only values above the default are lowered. If the default constant is Q, a
                    // selection of Q+2 becomes Q, while Q or anything below Q is kept as chosen.
                    if (!TGWebUserHandler.Instance.isVipOne() && mobileSettingsModel.SelectedQualityMode > ValueConstant.MOBILE_DEFINITION_QUALITY_MODE)
                    {
                        mobileSettingsModel.SelectedQualityMode = ValueConstant.MOBILE_DEFINITION_QUALITY_MODE;
                    }
                    if (isRefresh) this.SettingsManager.RefreshData(DevViewModel);

                    switch (mobileSettingsModel.SelectedConnectMode)
                    {
                        case 0:
                            ConnectControlManager?.SwitchNativeQualityAndShotMode();
                            break;
                        case 1:
                            ConnectControlManager?.SwitchProjectionSettings();
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.SystemErr(DevViewModel?.DevModel?.DevSerial, this.GetType().Name, "", "Set projection to change mobile quality mode flag err..." + ex.Message);
            }
        }

        /// <summary>
        /// 原生分辨率 切换
        /// </summary>
        public void ChangeResolutionMode(bool isRefresh = false)
        {
            try
            {
                if (ConnectControlManager != null)
                {
                    MobileSettingsModel mobileSettingsModel = DevViewModel.MobileSettingsExModel.MobileSettingsModel;
                    // The same one-sided clamp as quality. A resolution above
                    // MOBILE_SHOT_VERTICAL_MODE becomes that constant, and lower values pass
                    // unchanged.
                    if (!TGWebUserHandler.Instance.isVipOne() && mobileSettingsModel.SelectedResolutionMode > ValueConstant.MOBILE_SHOT_VERTICAL_MODE)
                    {
                        mobileSettingsModel.SelectedResolutionMode = ValueConstant.MOBILE_SHOT_VERTICAL_MODE;
                    }
                    if (isRefresh) this.SettingsManager.RefreshData(DevViewModel);
                    switch (mobileSettingsModel.SelectedConnectMode)
                    {
                        case 0:
                            ConnectControlManager?.SwitchNativeResolutionMode();
                            break;
                        case 1:
                            ConnectControlManager?.SwitchProjectionSettings();
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.SystemErr(DevViewModel?.DevModel?.DevSerial, this.GetType().Name, "", "Set projection to change mobile resolution mode flag err..." + ex.Message);
            }
        }

      

        /// <summary>
        /// 帧率 切换
        /// </summary>
        public void ChangeFPS(bool isRefresh = false)
        {
            try
            {
                if (ConnectControlManager != null)
                {
                    MobileSettingsModel mobileSettingsModel = DevViewModel.MobileSettingsExModel.MobileSettingsModel;
                    // The FPS is reset to the default if it is either above MOBILE_DEFAULT_FPS or
                    // exactly MOBILE_MAX_FPS. Either test alone triggers the reset.
                    if (!TGWebUserHandler.Instance.isVipOne() && (mobileSettingsModel.SelectFps > ValueConstant.MOBILE_DEFAULT_FPS || mobileSettingsModel.SelectFps == ValueConstant.MOBILE_MAX_FPS))
                    {
                        mobileSettingsModel.SelectFps = ValueConstant.MOBILE_DEFAULT_FPS;
                    }
                    if (isRefresh) this.SettingsManager.RefreshData(DevViewModel);
                    // The projection settings are sent whatever SelectedConnectMode holds. Mode 0
                    // is not treated differently here, unlike the quality and resolution methods.
                    ConnectControlManager?.SwitchProjectionSettings();
                }
            }
            catch (Exception ex)
            {
                Log.SystemErr(DevViewModel?.DevModel?.DevSerial, this.GetType().Name, "", "Set projection to change mobile fps mode flag err..." + ex.Message);
            }
        }

        /// <summary>
        /// 码率 切换
        /// </summary>
        public void ChangeBitRate(bool isRefresh = false)
        {
            try
            {
                if (ConnectControlManager != null)
                {
                    MobileSettingsModel mobileSettingsModel = DevViewModel.MobileSettingsExModel.MobileSettingsModel;
                    // A bitrate above MOBILE_DEFAULT_BIT_RATE is lowered to it when isVipOne()
                    // returns false. Values at or below it are kept.
                    if (!TGWebUserHandler.Instance.isVipOne() && mobileSettingsModel.SelectBitRate > ValueConstant.MOBILE_DEFAULT_BIT_RATE)
                    {
                        mobileSettingsModel.SelectBitRate = ValueConstant.MOBILE_DEFAULT_BIT_RATE;
                    }
                    if (isRefresh) this.SettingsManager.RefreshData(DevViewModel);
                    ConnectControlManager?.SwitchProjectionSettings();
                }
            }
            catch (Exception ex)
            {
                Log.SystemErr(DevViewModel?.DevModel?.DevSerial, this.GetType().Name, "", "Set projection to change mobile bitrate flag err..." + ex.Message);
            }
        }

        /// <summary>
        /// 码率模式 切换
        /// </summary>
        public void ChangeBitRateMode(bool isRefresh = false)
        {
            try
            {
                if (ConnectControlManager != null)
                {
                    MobileSettingsModel mobileSettingsModel = DevViewModel.MobileSettingsExModel.MobileSettingsModel;
                    if (isRefresh) this.SettingsManager.RefreshData(DevViewModel);
                    // There is no gate for the bitrate mode; it is sent as part of the whole
                    // projection settings group.
                    ConnectControlManager?.SwitchProjectionSettings();
                }
            }
            catch (Exception ex)
            {
                Log.SystemErr(DevViewModel?.DevModel?.DevSerial, this.GetType().Name, "", "Set projection to change mobile bitrate mode flag err..." + ex.Message);
            }
        }

        /// <summary>
        /// iOS RGB 切换
        /// </summary>
        public void ChangeCastRGB(bool isRefresh = false)
        {
            try
            {
                if (ConnectControlManager != null)
                {
                    MobileSettingsModel mobileSettingsModel = DevViewModel.MobileSettingsExModel.MobileSettingsModel;
                    if (!TGWebUserHandler.Instance.isVipOne())
                    {
                        // All three color values are reset together to the IOS default constants,
                        // so a partial custom setting cannot be sent.
                        mobileSettingsModel.BrightnessVal = SettingConstant.IOS_DEFAULT_BRIGHTNESS_VALUE;
                        mobileSettingsModel.SaturationVal = SettingConstant.IOS_DEFAULT_SATURATION_VALUE;
                        mobileSettingsModel.ContrastVal = SettingConstant.IOS_DEFAULT_CONTRAST_VALUE;
                    }
                    if (isRefresh) this.SettingsManager.RefreshData(DevViewModel);
                    // The three values go between fixed leading and trailing integer arguments.
                    // The argument order is brightness, saturation, contrast.
                    ConnectControlManager?.ChangeScreenDisplay(1, mobileSettingsModel.BrightnessVal, mobileSettingsModel.SaturationVal, mobileSettingsModel.ContrastVal, 0);
                }
            }
            catch (Exception ex)
            {
                Log.SystemErr(DevViewModel?.DevModel?.DevSerial, this.GetType().Name, "", "Set rgb err..." + ex.Message);
            }
        }

        /// <summary>
        /// 原生渲染方式 切换
        /// </summary>
        public void ChangeRenderMode()
        {
            // Decode mode, render mode and FPS display travel in one ChangeScreenSettings call.
            // Changing the render mode therefore also resends the other two current values.
            RefreshScreenSettings();
        }

        /// <summary>
        /// 原生解码方式 切换
        /// </summary>
        public void ChangeDecodeMode()
        {
            // Uses the same combined resend as the render mode, with showInfo left at -1.
            RefreshScreenSettings();
        }

        /// <summary>
        /// 原生显示GPU渲染 切换
        /// </summary>
        public void ChangeFPSShow()
        {
            // The screen settings are sent before the window's FPS UI is updated, so both read the
            // same IsOpenFpsShow value.
            RefreshScreenSettings();
            DevMainWndProvider.ChangeShowFpsUI();
        }

        /// <summary>
        /// 刷新设置界面
        /// </summary>
        private void RefreshSettings()
        {
            // Called only from ReloadSettings. It clamps a whole group of values for the current
            // connect mode and sends them in one switch call instead of one call per setting.
            try
            {
                if (ConnectControlManager != null)
                {
                    MobileSettingsModel mobileSettingsModel = DevViewModel.MobileSettingsExModel.MobileSettingsModel;
                    switch (mobileSettingsModel.SelectedConnectMode)
                    {
                        case 0:
                            // Native mode: the motion mode is reset outright, resolution and FPS
                            // are clamped with the same rules as ChangeResolutionMode and
                            // ChangeFPS, and SwitchNativeSettings then sends the group.
                            if (!TGWebUserHandler.Instance.isVipOne())
                            {
                                mobileSettingsModel.SelectedMotionQualityMode = ValueConstant.MOBILE_MOTION_QUALITY_MODE;
                                if (mobileSettingsModel.SelectedResolutionMode > ValueConstant.MOBILE_SHOT_VERTICAL_MODE)
                                {
                                    mobileSettingsModel.SelectedResolutionMode = ValueConstant.MOBILE_SHOT_VERTICAL_MODE;
                                }
                                if (mobileSettingsModel.SelectFps > ValueConstant.MOBILE_DEFAULT_FPS || mobileSettingsModel.SelectFps == ValueConstant.MOBILE_MAX_FPS)
                                {
                                    mobileSettingsModel.SelectFps = ValueConstant.MOBILE_DEFAULT_FPS;
                                }
                            }
                            ConnectControlManager?.SwitchNativeSettings();
                            break;
                        case 1:
                            // Projection mode: the encode and motion modes are reset outright.
                            // Quality, resolution, FPS and bitrate are clamped with the same rules
                            // as their single-setting methods, and SwitchProjectionSettings then
                            // sends them together.
                            if (!TGWebUserHandler.Instance.isVipOne())
                            {
                                mobileSettingsModel.SelectedEncodeMode = SettingConstant.PROJECTION_OPEN_DEFAULT_ENCODE_MODE;
                                mobileSettingsModel.SelectedMotionQualityMode = ValueConstant.MOBILE_MOTION_QUALITY_MODE;
                                if (mobileSettingsModel.SelectedQualityMode > ValueConstant.MOBILE_DEFINITION_QUALITY_MODE)
                                {
                                    mobileSettingsModel.SelectedQualityMode = ValueConstant.MOBILE_DEFINITION_QUALITY_MODE;
                                }
                                if (mobileSettingsModel.SelectedResolutionMode > ValueConstant.MOBILE_SHOT_VERTICAL_MODE)
                                {
                                    mobileSettingsModel.SelectedResolutionMode = ValueConstant.MOBILE_SHOT_VERTICAL_MODE;
                                }
                                if (mobileSettingsModel.SelectFps > ValueConstant.MOBILE_DEFAULT_FPS || mobileSettingsModel.SelectFps == ValueConstant.MOBILE_MAX_FPS)
                                {
                                    mobileSettingsModel.SelectFps = ValueConstant.MOBILE_DEFAULT_FPS;
                                }
                                if (mobileSettingsModel.SelectBitRate > ValueConstant.MOBILE_DEFAULT_BIT_RATE)
                                {
                                    mobileSettingsModel.SelectBitRate = ValueConstant.MOBILE_DEFAULT_BIT_RATE;
                                }
                            }
                            // With a connect mode other than 0 or 1, neither branch runs and
                            // nothing is clamped or sent.
                            ConnectControlManager?.SwitchProjectionSettings();
                            break;
                    }

                    

                }
            }
            catch (Exception ex)
            {
                Log.SystemErr(DevViewModel?.DevModel?.DevSerial, this.GetType().Name, "", "Init mobile settings err..." + ex.Message);
            }
        }

        /// <summary>
        /// 刷新原生窗口展示
        /// </summary>
        private void RefreshScreenSettings(int showInfo = -1)
        {
            try
            {
                if (ConnectControlManager != null)
                {
                    MobileSettingsModel mobileSettingsModel = DevViewModel.MobileSettingsExModel.MobileSettingsModel;
                    // The order is decode mode, render mode, the int IsOpenFpsShow flag, then
                    // showInfo. These four values always travel together.
                    ConnectControlManager?.ChangeScreenSettings(mobileSettingsModel.SelectedDecodeMode, mobileSettingsModel.SelectedRenderMode, mobileSettingsModel.IsOpenFpsShow, showInfo);
                }
            }
            catch (Exception ex)
            {
                Log.SystemErr(DevViewModel?.DevModel?.DevSerial, this.GetType().Name, "", "Refresh screen cettings err..." + ex.Message);
            }
        }

        /// <summary>
        /// 切换手机端FPS展示
        /// </summary>
        private void ChangeCastInfoShow(int val)
        {
            // The null check here repeats the one inside RefreshScreenSettings. A missing manager
            // therefore sends nothing, and the val passed in is dropped.
            if (ConnectControlManager != null)
            {
                RefreshScreenSettings(val);
            }
        }
    }
}
