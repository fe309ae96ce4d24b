/*
 * Loads, caches and applies screen-casting settings kept in the CAST_SETTINGS section of an INI
 * file: mode, resolution, picture and motion quality, frame rate, bitrate and bitrate priority.
 * GetCastSettingConfigParam reads the file and applies the limits for non-VIP users. It then
 * stores the result in one cached CastingSettingInfo and pushes it into the settings window
 * controls. The Set*, MobileSetting and Switch methods take UI values, update the cache, send them
 * to the connection encoder when one is available, and write them back to the file. Resolution,
 * fps and bitrate each have a VIP and a non-VIP key, chosen by the user's VIP status at the moment
 * of each read or write.
 */
using System;
using EvlaZo.AppCenter;
using EvlaZo.Common;
using EvlaZo.Main.IniConfig;
using EvlaZo.Setting;
using EvlaZo.ViewModel;

namespace EvlaZo.Settings
{
    /// <summary>
    /// 投屏设置数据处理
    /// </summary>
    public class CastingSettings
    {
        /// <summary>
        /// INI key names under CAST_SETTINGS. The Read/Write pairs below choose between the VIP and
        /// non-VIP key by calling isVipOne each time, so a change in account status changes which
        /// stored value is seen next.
        /// </summary>
        public static string FPS_NOTVIP = "fps_notvip";
        public static string FPS_VIP = "fps_vip";

        public static string BITRATE_NOTVIP = "bitrate_notvip";
        public static string BITRATE_VIP = "bitrate_vip";

        public static string RESOLUTION_NOTVIP = "resolution";
        public static string RESOLUTION_VIP = "resolution_vip";

        /// <summary>
        /// 投屏信息设置信息
        /// </summary>
        public struct CastingSettingInfo
        {
            /// <summary>
            /// Fields hold the raw codes stored in the file or sent to the encoder, not slider
            /// positions; e.g. pictureQuality holds 254 while the image slider shows 4.
            /// </summary>
            public int highFrameRate;
            public int resolution;
            public int castingMode;
            public int connectMode;
            public int screenshotMode;
            public int pictureQuality;
            public int dynamicPictureQuality;
            public int supportNative;
            /// <summary>
            /// fps and bitrate are matched as strings against the Key of the frame rate and bitrate
            /// combo items when the UI is synced.
            /// </summary>
            public int fps;
            public int bitrate;
            /// <summary>
            /// Compared against SoftwareSettingViewModel.PROJECTION_PRIORITY_IMAGEQUALITY when the
            /// UI is synced; any other value counts as fluency priority.
            /// </summary>
            public int bitrateMode;//码率优先级 关闭自适应码率设置
        }
        /// <summary>
        /// 投屏设置参数
        /// </summary>
        private CastingSettingInfo castSettingInfo;
        /// <summary>
        /// 返回投屏设置参数
        /// </summary>
        /// <returns></returns>
        public CastingSettingInfo getCastingSettingInfo()
        {
            // Because CastingSettingInfo is a struct, the caller gets a copy; editing it does not
            // change the cache, which only this class's methods update.
            return castSettingInfo;
        }
        /// <summary>
        /// 软件相关设置界面控件指针  设置参数和界面控件同步操作指针
        /// </summary>
        private SoftwareSetting SettingWindow = null;

        /// <summary>
        /// TGClient主界面指针   命组操作和相关界面元素操作指针
        /// </summary>
        private DevicesMainWindow mainWindow = null;

        /// <summary>
        /// Maps a stored pictureQuality code to the image-quality slider position 1..7, the reverse
        /// of MobileSetting case 10; e.g. 254 gives 4 and 4 gives 1. Any code not listed falls back
        /// to position 1.
        /// </summary>
        private int GetPicQulityValueByConfig(int configValue)
        {
            int val = 1;
            switch (configValue)
            {
                case 32:
                    val = 7;
                    break;
                case 16:
                    val = 6;
                    break;
                case 8:
                    val = 5;
                    break;
                case 254:
                    val = 4;
                    break;
                case 0:
                    val = 3;
                    break;
                case 2:
                    val = 2;
                    break;
                case 4:
                    val = 1;
                    break;
            }
            return val;
        }

        /// <summary>
        /// Maps a stored dynamicPictureQuality to the motion slider position: 75 gives 1, 60 gives
        /// 2, 45 gives 3 and 30 gives 4, the reverse of MobileSetting case 11. Unlisted values give
        /// 1, the same position as 75.
        /// </summary>
        private int GetDynamicQulityValueByConfig(int configValue)
        {
            int val = 1;
            switch (configValue)
            {
                case 75:
                    val = 1;
                    break;
                case 60:
                    val = 2;
                    break;
                case 45:
                    val = 3;
                    break;
                case 30:
                    val = 4;
                    break;
            }

            return val;
        }

        /// <summary>
        /// 状态同步VIP接口
        /// </summary>
        /// <param name="vip"></param>
        public void StatusOfVip(Boolean vip)
        {
            // Re-reading the config reapplies the non-VIP limits and refreshes every settings
            // control, so a change in VIP status shows up at once. The rest only logs whether the
            // device is connected.
            GetCastSettingConfigParam();
            if (mainWindow != null && mainWindow.ConnectControlManager != null && (mainWindow.DevViewModel.DevModel.DevIsConnected == true))
            {
                Log.UserInfo(mainWindow?.DevViewModel?.DevModel?.DevSerial, GetType().Name, "", "MobileInitialSettings: Connected: " + (mainWindow?.DevViewModel?.DevModel?.DevIsConnected));
            }
            else
            {
                Log.UserInfo(mainWindow?.DevViewModel?.DevModel?.DevSerial, GetType().Name, "", "MobileInitialSettings: No ");
            }
        }

        /// <summary>
        /// 投屏相关设置所有UI初始化
        /// </summary>
        public void InitCastSettingConfigParam()
        {

            // Sets only the casting mode controls and, for non-VIP users, the two quality sliders;
            // the full sync is done by GetCastSettingConfigParam. SettingWindow must be non-null.
            int castingMode = 0;
            //线上客户端没有登录账号只能使用非vip的功能
            castingMode = IniConfig.ReadIni("CAST_SETTINGS", "castingMode", castingMode, Constants.TG_TEMP_CONFIG_CAST_PATH);
            // Non-VIP users cannot use mode 3, so it is shown as mode 1. The file is not rewritten
            // here, so the stored 3 returns if the user becomes VIP.
            if (!TGWebUserHandler.Instance.isVipOne())
            {
                if (castingMode == 3)
                {
                    castingMode = 1;
                }
            }

            // Modes other than 0, 1 and 3 leave the radio buttons as they were. Mode 3 hides the
            // motion-quality panel; modes 0 and 1 show it.
            if (0 == castingMode)
            {
                SettingWindow.radioButton_Native.IsChecked = true;
                SettingWindow.radioButton_AVC.IsChecked = true;
                SettingWindow.SportPicQaulity.Visibility = System.Windows.Visibility.Visible;
            }
            else if (1 == castingMode)
            {
                SettingWindow.radioButton_Projection.IsChecked = true;
                SettingWindow.radioButton_AVC.IsChecked = true;
                SettingWindow.SportPicQaulity.Visibility = System.Windows.Visibility.Visible;
            }
            else if (3 == castingMode)
            {
                SettingWindow.radioButton_Projection.IsChecked = true;
                SettingWindow.radioButton_JPEG.IsChecked = true;
                SettingWindow.SportPicQaulity.Visibility = System.Windows.Visibility.Collapsed;
            }


            if (!TGWebUserHandler.Instance.isVipOne())
            {
                // Non-VIP users get slider positions 1 and 1: GetPicQulityValueByConfig(4) is 1
                // and GetDynamicQulityValueByConfig(75) is 1.
                SettingWindow.ImageQulitySlider.Value = GetPicQulityValueByConfig(4);
                SettingWindow.MotionQualitySlider.Value = GetDynamicQulityValueByConfig(75);
            }
        }

        /// <summary>
        /// 初始化投屏设置参数
        /// </summary>
        /// <param name="mainWindow">主界面指针</param>
        /// <param name="settingWindow">软件相关设置界面指针</param>
        public CastingSettings(DevicesMainWindow mainWindow, SoftwareSetting settingWindow)
        {
            // mainWindow must be non-null before SetFps, SetBitRate or SetBitrateMode runs, and
            // SettingWindow before either UI sync method runs, as those calls dereference them
            // directly.
            this.mainWindow = mainWindow;
            SettingWindow = settingWindow;
            // The cache starts with every field zero until GetCastSettingConfigParam fills it, and
            // SetProjectionPerties treats an all-zero call as a request to resend these cached
            // values.
            castSettingInfo = new CastingSettingInfo();
        }

        /// <summary>
        /// 从配置文件获取投屏相关设置配置参数
        /// </summary>
        public void GetCastSettingConfigParam()
        {
            //从配置文件获取投屏相关设置配置参数
            var settingInfoFromConfig = new CastingSettingInfo();
            // fps starts at -1. If the read returns this default, ReadFps sees a value ≤ 0 and
            // substitutes the best frame rate item for the account type.
            settingInfoFromConfig.fps = -1;//Note:从配置文件获取返回为投屏信息设置默认值
            // Each ReadIni call here passes the struct's zero field as the default value.
            settingInfoFromConfig.castingMode = IniConfig.ReadIni("CAST_SETTINGS", "castingMode", settingInfoFromConfig.castingMode, Constants.TG_TEMP_CONFIG_CAST_PATH);
            settingInfoFromConfig.screenshotMode = IniConfig.ReadIni("CAST_SETTINGS", "screenshotMode", settingInfoFromConfig.screenshotMode, Constants.TG_TEMP_CONFIG_CAST_PATH);
            settingInfoFromConfig.pictureQuality = IniConfig.ReadIni("CAST_SETTINGS", "pictureQuality", settingInfoFromConfig.pictureQuality, Constants.TG_TEMP_CONFIG_CAST_PATH);
            settingInfoFromConfig.highFrameRate = IniConfig.ReadIni("CAST_SETTINGS", "highFrameRate", settingInfoFromConfig.highFrameRate, Constants.TG_TEMP_CONFIG_CAST_PATH);
            settingInfoFromConfig.dynamicPictureQuality = IniConfig.ReadIni("CAST_SETTINGS", "dynamicPictureQuality", settingInfoFromConfig.dynamicPictureQuality, Constants.TG_TEMP_CONFIG_CAST_PATH);
            settingInfoFromConfig.connectMode = IniConfig.ReadIni("CAST_SETTINGS", "connectMode", settingInfoFromConfig.connectMode, Constants.TG_TEMP_CONFIG_CAST_PATH);
            settingInfoFromConfig.supportNative = IniConfig.ReadIni("CAST_SETTINGS", "SupportNativeMode", settingInfoFromConfig.supportNative, Constants.TG_TEMP_CONFIG_CAST_PATH);
            // Resolution, fps and bitrate go through helpers that pick the VIP or non-VIP key and
            // replace values ≤ 0 with a default; e.g. a non-VIP resolution of 0 becomes 640.
            settingInfoFromConfig.resolution = ReadResolution(settingInfoFromConfig.resolution);
            settingInfoFromConfig.fps = ReadFps(settingInfoFromConfig.fps);
            settingInfoFromConfig.bitrate = ReadBitrate(settingInfoFromConfig.bitrate);
            settingInfoFromConfig.bitrateMode = ReadBitrateMode(settingInfoFromConfig.bitrateMode);

            // Logged before the non-VIP limits below, so the raw file contents can be compared
            // with the values logged after the limits.
            Log.UserDebug(mainWindow?.DevViewModel?.DevModel?.DevSerial, GetType().Name, "", "\nvip:             " + TGWebUserHandler.Instance.isVipOne().ToString()
                            + "\nresolution:      " + settingInfoFromConfig.resolution.ToString() + "\ncastingMode:     " + settingInfoFromConfig.castingMode.ToString()
                            + "\nconnectMode:     " + settingInfoFromConfig.connectMode.ToString() + "\nscreenshotMode:  " + settingInfoFromConfig.screenshotMode.ToString()
                            + "\npictureQuality:  " + settingInfoFromConfig.pictureQuality.ToString() + "\ndynPicQuality:   " + settingInfoFromConfig.dynamicPictureQuality.ToString()
                            + "\nhighFrameRate:   " + settingInfoFromConfig.highFrameRate.ToString() + "\nsupportNative:   " + settingInfoFromConfig.supportNative.ToString()
                            + "\nframeRate:   " + settingInfoFromConfig.fps.ToString()
                            + "\nbitrate:   " + settingInfoFromConfig.bitrate.ToString()
                            + "\nbitrateMode:   " + settingInfoFromConfig.bitrateMode.ToString());

            // Non-VIP overrides: motion quality 75, high frame rate off, picture quality 2,
            // resolution capped at 640 and mode 3 turned into 1. E.g. a non-VIP stored resolution
            // of 720 passes ReadResolution unchanged but is cut to 640 here.
            if (!TGWebUserHandler.Instance.isVipOne())
            {
                settingInfoFromConfig.dynamicPictureQuality = 75;
                settingInfoFromConfig.highFrameRate = 0;
                settingInfoFromConfig.pictureQuality = 2;

                if (settingInfoFromConfig.resolution > 640)
                {
                    settingInfoFromConfig.resolution = 640;
                }

                if (3 == settingInfoFromConfig.castingMode)
                    settingInfoFromConfig.castingMode = 1;
            }

            // Every field except supportNative is copied into the cache; supportNative is only
            // used below to enable or disable the native radio button.
            castSettingInfo.resolution = settingInfoFromConfig.resolution;
            castSettingInfo.screenshotMode = settingInfoFromConfig.screenshotMode;
            castSettingInfo.pictureQuality = settingInfoFromConfig.pictureQuality;
            castSettingInfo.castingMode = settingInfoFromConfig.castingMode;
            castSettingInfo.highFrameRate = settingInfoFromConfig.highFrameRate;
            castSettingInfo.dynamicPictureQuality = settingInfoFromConfig.dynamicPictureQuality;
            castSettingInfo.connectMode = settingInfoFromConfig.connectMode;
            castSettingInfo.fps = settingInfoFromConfig.fps;
            castSettingInfo.bitrate = settingInfoFromConfig.bitrate;
            castSettingInfo.bitrateMode = settingInfoFromConfig.bitrateMode;

            Log.UserDebug(mainWindow?.DevViewModel?.DevModel?.DevSerial, GetType().Name, "", "\nresolution:     " + castSettingInfo.resolution.ToString()
                                                    + "\ncastingMode:    " + castSettingInfo.castingMode.ToString()
                                                    + "\nscreenshotMode: " + castSettingInfo.screenshotMode.ToString()
                                                    + "\npictureQuality: " + castSettingInfo.pictureQuality.ToString()
                                                    + "\ndynPicQuality:  " + castSettingInfo.dynamicPictureQuality.ToString()
                                                    + "\nhighFrameRate:  " + castSettingInfo.highFrameRate.ToString()
                                                    + "\nconnectMode:    " + castSettingInfo.connectMode.ToString()
                                                    + "\nfps:            " + castSettingInfo.fps.ToString()
                                                    + "\nbitRate:        " + castSettingInfo.bitrate.ToString()
                                                    + "\npriority:       " + castSettingInfo.bitrateMode.ToString());
            // castingMode is already limited for non-VIP users, so the radio buttons follow the
            // adjusted mode; e.g. a stored 3 for a non-VIP user selects Projection and AVC.
            SettingWindow.GetPreConnectMode(castSettingInfo.castingMode);
            if (settingInfoFromConfig.castingMode == 0)
            {
                SettingWindow.radioButton_Native.IsChecked = true;
                SettingWindow.radioButton_AVC.IsChecked = true;
                SettingWindow.SportPicQaulity.Visibility = System.Windows.Visibility.Visible;
            }
            else if (settingInfoFromConfig.castingMode == 1)
            {
                SettingWindow.radioButton_Projection.IsChecked = true;
                SettingWindow.radioButton_AVC.IsChecked = true;
                SettingWindow.SportPicQaulity.Visibility = System.Windows.Visibility.Visible;
            }
            else if (settingInfoFromConfig.castingMode == 3)
            {
                SettingWindow.radioButton_Projection.IsChecked = true;
                SettingWindow.radioButton_JPEG.IsChecked = true;
                SettingWindow.SportPicQaulity.Visibility = System.Windows.Visibility.Collapsed;
            }

            // The supportNative check right after this sets IsEnabled in both of its branches, so
            // it decides the final state of the native button.
            if ((settingInfoFromConfig.connectMode == 2) || (settingInfoFromConfig.connectMode == 3))
            {
                SettingWindow.radioButton_Native.IsEnabled = false;
            }
            else
            {
                SettingWindow.radioButton_Native.IsEnabled = true;
            }

            // supportNative values 1 and 888 disable the native button; any other value enables
            // it.
            if (settingInfoFromConfig.supportNative == 1 || settingInfoFromConfig.supportNative == 888)
                SettingWindow.radioButton_Native.IsEnabled = false;
            else
                SettingWindow.radioButton_Native.IsEnabled = true;

            // Screenshot modes other than 6 and 5 leave both radio buttons unchanged.
            if (castSettingInfo.screenshotMode == 6)
                SettingWindow.radioButton_HC.IsChecked = true;
            else if (castSettingInfo.screenshotMode == 5)
                SettingWindow.radioButton_SC.IsChecked = true;

            // The slider is set first and its value is then stored as the reference value, so both
            // hold the same position; e.g. non-VIP pictureQuality 2 gives 2.
            SettingWindow.ImageQulitySlider.Value = GetPicQulityValueByConfig(settingInfoFromConfig.pictureQuality);
            SettingWindow.SetImageQulityStoredVal(SettingWindow.ImageQulitySlider.Value);

            // The stored motion value and the slider come from the same mapping; e.g. 60 gives 2
            // for both.
            SettingWindow.SetMotionQulityStoredVal(GetDynamicQulityValueByConfig(settingInfoFromConfig.dynamicPictureQuality));
            SettingWindow.MotionQualitySlider.Value = GetDynamicQulityValueByConfig(settingInfoFromConfig.dynamicPictureQuality);

            // Only 480, 640, 720 and 1080 select a button; any other resolution keeps the previous
            // selection.
            if (settingInfoFromConfig.resolution == 480)
                SettingWindow.radioButton_480P.IsChecked = true;
            else if (settingInfoFromConfig.resolution == 640)
                SettingWindow.radioButton_640P.IsChecked = true;
            else if (settingInfoFromConfig.resolution == 720)
                SettingWindow.radioButton_720P.IsChecked = true;
            else if (settingInfoFromConfig.resolution == 1080)
                SettingWindow.radioButton_1080P.IsChecked = true;

            // Only 1 checks the box; 0 or any other value clears it.
            if (castSettingInfo.highFrameRate == 1)
                SettingWindow.ucCheckBox_HighFrameRate.IsChecked = true;
            else
                SettingWindow.ucCheckBox_HighFrameRate.IsChecked = false;

            // The DataContext must be a SoftwareSettingViewModel, or the as-cast yields null and
            // the loop throws. Items match by string key, so fps 30 selects the item whose Key is
            // "30"; with no match the current selection stays.
            var DataContext = SettingWindow.DataContext as SoftwareSettingViewModel;
            foreach (var item in DataContext.FrameRateCombboxList)
            {
                if (item.Key.Equals(castSettingInfo.fps.ToString()))
                {
                    DataContext.FrameRateCombboxItem = item;
                    break;
                }
            }
            // Same string-key match for bitrate; a bitrate with no matching item leaves the combo
            // selection as it was.
            foreach (var item in DataContext.BitRateCombboxList)
            {
                if (item.Key.Equals(castSettingInfo.bitrate.ToString()))
                {
                    DataContext.BitRateCombboxItem = item;
                    break;
                }
            }

            // Any other bitrateMode, including the zero default passed in by this method's read,
            // selects fluency priority.
            if (castSettingInfo.bitrateMode == SoftwareSettingViewModel.PROJECTION_PRIORITY_IMAGEQUALITY)
            {
                SettingWindow.ImageQualityPriority.IsChecked = true;
            }
            else
            {
                SettingWindow.FluencyPriority.IsChecked = true;
            }
        }

        /// <summary>
        /// 切换投屏方式314
        ///     0:风火轮;1.投屏;
        /// </summary>
        /// <param name="castingMode"></param>
        /// <returns></returns>
        public int SwitchScreenCastingMode(int castingMode)
        {
            // The mode is written before the connection check, so it is saved even when the method
            // returns -1. In that case the cached castingMode is not updated. Write failures are
            // logged and do not stop the method.
            Log.UserInfo(mainWindow?.DevViewModel?.DevModel?.DevSerial, GetType().Name, "", "Switch screen casting mode. " + castingMode.ToString());
            try
            {
                IniConfig.WriteIni("CAST_SETTINGS", "castingMode", castingMode, Constants.TG_TEMP_CONFIG_CAST_PATH);
            }
            catch (Exception e)
            {
                Log.UserErr(mainWindow?.DevViewModel?.DevModel?.DevSerial, GetType().Name, "", "Write config file failed." + e);
            }

            if (GetConnectAPI() == null)
            {
                return -1;
            }
            if (castingMode == 0)
            {
                int higherRate = 0;
                int val = 60;
                higherRate = IniConfig.ReadIni("CAST_SETTINGS", "highFrameRate", higherRate, Constants.TG_TEMP_CONFIG_CAST_PATH);
                if (TGWebUserHandler.Instance.isVipOne())
                    val = -1;
                else
                    val = 60;

            }
            else if ((castingMode == 1) || (castingMode == 3))
            {
            }

            // Updating the cache routes later MobileSetting, SetFps and SetBitRate calls by the
            // new mode.
            castSettingInfo.castingMode = castingMode;
            try
            {
                IniConfig.WriteIni("CAST_SETTINGS", "castingMode", castingMode, Constants.TG_TEMP_CONFIG_CAST_PATH);
            }
            catch (Exception e)
            {
                Log.UserErr(mainWindow?.DevViewModel?.DevModel?.DevSerial, GetType().Name, "", "Write config file failed." + e);
            }
            return 0;
        }
        /// <summary>
        /// 设置高帧率
        /// </summary>
        /// <param name="value"></param>
        public void SetHighFrameRate(int value)
        {
            // Only 1 stores 1; 0 and any other value store 0. The cached highFrameRate is not
            // changed; GetCastSettingConfigParam reads the file value on its next run.
            int higherRate = 0;
            int val = 0;
            if (value == 0)
            {
                val = 60;
                higherRate = 0;
            }
            else if (value == 1)
            {
                val = -1;
                higherRate = 1;
            }
            IniConfig.WriteIni("CAST_SETTINGS", "highFrameRate", higherRate, Constants.TG_TEMP_CONFIG_CAST_PATH);
        }

        /// <summary>
        /// 获取投屏接口指针
        /// </summary>
        /// <returns></returns>
        private ConnectAPI GetConnectAPI()
        {
            return null;
        }

        /// <summary>
        /// 设置手机界面
        /// </summary>
        /// <param name="mes"></param>
        /// <param name="value"></param>
        /// <param name="saveConfig"></param>
        /// <returns></returns>
        public int MobileSetting(int mes, int value, Boolean saveConfig = true)
        {
            // mes selects the setting: 12 screenshot mode, 9 resolution, 10 picture quality, 11
            // motion quality; other values do nothing. value is the UI position, which each case
            // turns into the stored code. With saveConfig false the change reaches the cache and
            // encoder but not the file. Always returns 0.
            switch (mes)
            {
                case 12:
                    // value 1 selects 5, every other value 6. This case writes the file and the
                    // encoder but leaves castSettingInfo.screenshotMode as it was until the config
                    // is read again.
                    int curscreenmode = 6;
                    if (value == 1) curscreenmode = 5;
                    // Only mode 0 sends the screenshot mode, together with the cached picture
                    // quality; projection modes send nothing for this setting.
                    if (castSettingInfo.castingMode == 0)
                    {
                        if (GetConnectAPI() != null)
                            GetConnectAPI().ctr_set_encoder(curscreenmode, castSettingInfo.pictureQuality);
                    }
                    if (saveConfig)
                        IniConfig.WriteIni("CAST_SETTINGS", "screenshotMode", curscreenmode, Constants.TG_TEMP_CONFIG_CAST_PATH);
                    break;
                case 9:
                    // Positions 0..3 map to 1080, 720, 640 and 480; anything else gives 640. The
                    // cache is set before the encoder calls so that SetProjectionPerties and later
                    // calls see the new value.
                    int curResolution = 640;
                    switch (value)
                    {
                        case 0:
                            curResolution = 1080;
                            break;
                        case 1:
                            curResolution = 720;
                            break;
                        case 2:
                            curResolution = 640;
                            break;
                        case 3:
                            curResolution = 480;
                            break;
                    }

                    castSettingInfo.resolution = curResolution;
                    // Mode 0 sets only the resolution. Modes 1 and 3 resend the full projection
                    // parameter set with the new resolution.
                    if (castSettingInfo.castingMode == 0)
                    {
                        if (GetConnectAPI() != null)
                            GetConnectAPI().ctr_set_resolution(curResolution);
                    }
                    else if ((castSettingInfo.castingMode == 1) || (castSettingInfo.castingMode == 3))
                    {
                        Log.UserInfo(mainWindow?.DevViewModel?.DevModel?.DevSerial, GetType().Name, "", "888 RESOLUTION_SETTING");
                        SetProjectionPerties(castSettingInfo.castingMode, castSettingInfo.resolution, castSettingInfo.pictureQuality, castSettingInfo.dynamicPictureQuality, castSettingInfo.fps, castSettingInfo.bitrateMode, castSettingInfo.bitrate);
                    }

                    // WriteResolution picks the key by current account type, so the value is
                    // stored for that type only.
                    if (saveConfig)
                        WriteResolution(curResolution);
                    break;
                case 10:
                    // Positions 1..7 map to codes 4, 2, 0, 254, 8, 16 and 32, the reverse of
                    // GetPicQulityValueByConfig; e.g. position 4 gives 254, which maps back to 4.
                    // Out-of-range positions give 0, which maps back to position 3.
                    int curpictureQuality = 0;
                    switch (value)
                    {
                        case 1:
                            curpictureQuality = 4;
                            break;
                        case 2:
                            curpictureQuality = 2;
                            break;
                        case 3:
                            curpictureQuality = 0;
                            break;
                        case 4:
                            curpictureQuality = 254;
                            break;
                        case 5:
                            curpictureQuality = 8;
                            break;
                        case 6:
                            curpictureQuality = 16;
                            break;
                        case 7:
                            curpictureQuality = 32;
                            break;
                    }

                    castSettingInfo.pictureQuality = curpictureQuality;
                    // Mode 0 sends the new code with the cached screenshot mode.
                    if (castSettingInfo.castingMode == 0)
                    {
                        if (GetConnectAPI() != null)
                            GetConnectAPI().ctr_set_encoder(castSettingInfo.screenshotMode, curpictureQuality);
                    }
                    else if ((castSettingInfo.castingMode == 1) || (castSettingInfo.castingMode == 3))
                    {
                        // In projection modes SetProjectionPerties turns the code into a JPEG
                        // quality percentage; e.g. 254 becomes 80.
                        SetProjectionPerties(castSettingInfo.castingMode, castSettingInfo.resolution, curpictureQuality, castSettingInfo.dynamicPictureQuality, castSettingInfo.fps, castSettingInfo.bitrateMode, castSettingInfo.bitrate);
                    }

                    if (saveConfig)
                        IniConfig.WriteIni("CAST_SETTINGS", "pictureQuality", curpictureQuality, Constants.TG_TEMP_CONFIG_CAST_PATH);
                    break;
                case 11:
                    // Positions 1..4 map to 75, 60, 45 and 30; other positions keep 60. Mode 0
                    // sends the value with ctr_set_gop, and projection modes pass it as
                    // dynQuality.
                    int curdynPicQuality = 60;
                    switch (value)
                    {
                        case 4:
                            curdynPicQuality = 30;
                            break;
                        case 3:
                            curdynPicQuality = 45;
                            break;
                        case 2:
                            curdynPicQuality = 60;
                            break;
                        case 1:
                            curdynPicQuality = 75;
                            break;
                    }

                    castSettingInfo.dynamicPictureQuality = curdynPicQuality;
                    if (castSettingInfo.castingMode == 0)
                    {
                        if (GetConnectAPI() != null)
                            GetConnectAPI().ctr_set_gop(curdynPicQuality);
                    }
                    else if ((castSettingInfo.castingMode == 1) || (castSettingInfo.castingMode == 3))
                    {
                        SetProjectionPerties(castSettingInfo.castingMode, castSettingInfo.resolution, castSettingInfo.pictureQuality, curdynPicQuality, castSettingInfo.fps, castSettingInfo.bitrateMode, castSettingInfo.bitrate);
                    }

                    if (saveConfig)
                        IniConfig.WriteIni("CAST_SETTINGS", "dynamicPictureQuality", curdynPicQuality, Constants.TG_TEMP_CONFIG_CAST_PATH);
                    break;
            }
            return 0;
        }

        /// <summary>
        /// 投屏模式下设置高分辨率等方法
        /// </summary>
        /// <param name="avcJpeg"></param>
        /// <param name="resolution"></param>
        /// <param name="picQuality"></param>
        /// <param name="dynQuality"></param>
        /// <param name="fps"></param>
        /// <param name="bitrateMode"></param>
        /// <param name="bitrate"></param>
        /// <returns></returns>
        public int SetProjectionPerties(int avcJpeg, int resolution = 0, int picQuality = 0, int dynQuality = 0, int fps = 0, int bitrateMode = 0, int bitrate = 0)
        {
            // Without a ConnectAPI nothing is sent. The method returns 0 on every path.
            if (GetConnectAPI() == null)
                return 0;

            // All six optional values at 0 means "use the cache", so SetProjectionPerties(mode)
            // resends the cached settings. A caller that really means all zeros gets the cached
            // values instead.
            if (resolution == 0 && picQuality == 0 && dynQuality == 0 && fps == 0 && bitrateMode == 0 && bitrate == 0)
            {
                picQuality = castSettingInfo.pictureQuality;
                dynQuality = castSettingInfo.dynamicPictureQuality;
                resolution = castSettingInfo.resolution;
                fps = castSettingInfo.fps;
                bitrateMode = castSettingInfo.bitrateMode;
                bitrate = castSettingInfo.bitrate;
            }

            // 65 is the quality used when picQuality matches no case. Only avcJpeg 3 reaches the
            // encoder call; 1 or any other value sends nothing.
            int projQuaity = 65;
            if (avcJpeg == 1)
            {
            }
            else if (avcJpeg == 3)
            {
                // Maps the picture quality code to a JPEG quality from 35 to 95; e.g. code 2 gives
                // 50 and code 32 gives 95.
                switch (picQuality)
                {
                    case 32://免疫适配增加JPEG
                        projQuaity = 95;
                        break;
                    case 16://免疫适配增加JPEG
                        projQuaity = 90;
                        break;
                    case 8://免疫适配增加JPEG
                        projQuaity = 85;
                        break;
                    case 254:
                        projQuaity = 80;
                        break;
                    case 0:
                        projQuaity = 65;
                        break;
                    case 2:
                        projQuaity = 50;
                        break;
                    case 4:
                        projQuaity = 35;
                        break;
                }

                Log.UserInfo(mainWindow?.DevViewModel?.DevModel?.DevSerial, GetType().Name, "", "Projection AVC mode: Resolution: " + castSettingInfo.resolution.ToString() + " AvcJpeg: " + avcJpeg.ToString() + " Quality: " + projQuaity.ToString() + " DynamicPictureQuality: " + castSettingInfo.dynamicPictureQuality.ToString());
                // Resolution, dynQuality, fps, bitrateMode and bitrate come from the parameters,
                // or from the cache when all were 0.
                GetConnectAPI().ctr_project_set_encoder(resolution, avcJpeg, projQuaity, dynQuality, 100, fps, bitrateMode, bitrate);
            }
            return 0;
        }

        /// <summary>
        /// 投屏设置
        /// </summary>
        /// <param name="caseValue"></param>
        /// <returns></returns>
        public int SetEncoder(int caseValue)
        {
            // caseValue is written as given before the connection check, so it is saved even when
            // no ConnectAPI is present, and the cache then stays unchanged.
            try
            {
                IniConfig.WriteIni("CAST_SETTINGS", "castingMode", caseValue, Constants.TG_TEMP_CONFIG_CAST_PATH);
            }
            catch (Exception e)
            {
                Log.UserErr(mainWindow?.DevViewModel?.DevModel?.DevSerial, GetType().Name, "", "Write config file failed." + e);
            }

            if (GetConnectAPI() == null)
                return 0; ;

            int curcasting = 0;
            // 0..3 pass through unchanged; any other value becomes 0. E.g. caseValue 5 is written
            // first as 5, then as 0 at the end when a ConnectAPI is present.
            switch (caseValue)
            {
                case 0:
                    curcasting = 0;
                    break;
                case 1:
                    curcasting = 1;
                    break;
                case 2:
                    curcasting = 2;
                    break;
                case 3:
                    curcasting = 3;
                    break;
            }

            castSettingInfo.castingMode = curcasting;
            // Mode 0 sends the cached pictureQuality with ctr_set_encoder. Modes 1, 2 and 3 go
            // through SetProjectionPerties, which sends only for 3.
            if (curcasting == 0)
            {
                var result = GetConnectAPI().ctr_set_encoder(curcasting, castSettingInfo.pictureQuality);
            }
            else
            {
                Log.UserInfo(mainWindow?.DevViewModel?.DevModel?.DevSerial, GetType().Name, "", "888 SetEncoder");
                SetProjectionPerties(curcasting, castSettingInfo.resolution, castSettingInfo.pictureQuality, castSettingInfo.dynamicPictureQuality, castSettingInfo.fps, castSettingInfo.bitrateMode, castSettingInfo.bitrate);
            }

            IniConfig.WriteIni("CAST_SETTINGS", "castingMode", curcasting, Constants.TG_TEMP_CONFIG_CAST_PATH);

            return 0;
        }

        /// <summary>
        /// 读取视频清晰度设置
        /// </summary>
        /// <returns></returns>
        public int getResolution()
        {
            // This reads the same key WriteResolution writes under the current VIP status. A
            // missing key returns 0.
            var settingInfoFromConfig = new CastingSettingInfo();
            settingInfoFromConfig.resolution = IniConfig.ReadIni("CAST_SETTINGS", TGWebUserHandler.Instance.isVipOne() ? RESOLUTION_VIP : RESOLUTION_NOTVIP, settingInfoFromConfig.resolution, Constants.TG_TEMP_CONFIG_CAST_PATH);
            // Non-VIP values above 640 are capped; e.g. a stored 720 returns 640. Unlike
            // ReadResolution, no default replaces 0.
            if (!TGWebUserHandler.Instance.isVipOne())
            {
                if (settingInfoFromConfig.resolution > 640)
                {
                    settingInfoFromConfig.resolution = 640;
                }
            }
            return settingInfoFromConfig.resolution;

        }

        /// <summary>
        /// 获取图片质量
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private int GePicQuality(int value)
        {
            // Maps even steps from 2 to 50 to a picture quality code, in groups of three steps
            // (seven for the last group); e.g. 10 gives 2 and 22 gives 254. Odd values, 0 and
            // values outside 2..50 give 0.
            int quality = 0;
            switch (value)
            {
                // 流畅
                case 2:
                case 4:
                case 6:
                    quality = 4;
                    break;
                // 标清
                case 8:
                case 10:
                case 12:
                    quality = 2;
                    break;
                // 高清
                case 14:
                case 16:
                case 18:
                    quality = 0;
                    break;
                // 超清
                case 20:
                case 22:
                case 24:
                    quality = 254;
                    break;
                // 流畅 底
                case 26:
                case 28:
                case 30:
                    quality = 8;
                    break;
                // 流畅 中
                case 32:
                case 34:
                case 36:
                    quality = 16;
                    break;
                // 流畅 高
                case 38:
                case 40:
                case 42:
                case 44:
                case 46:
                case 48:
                case 50:
                    quality = 32;
                    break;

            }
            return quality;
        }

        /// <summary>
        /// 配置投屏FPS
        /// </summary>
        /// <param name="value"></param>
        public void SetFps(int value)
        {
            // The new fps is written and sent only when the main window has a device manager with
            // a non-null deviceManagerAPI; otherwise the call only logs. The file is written
            // before the cache, and SetProjectionPerties receives value directly.
            Log.SystemInfo(mainWindow?.DevViewModel?.DevModel?.DevSerial, GetType().Name, "", String.Format(">>Set fps = {0}", value));

            if (mainWindow.GetDeviceManagerObj() != null && mainWindow.GetDeviceManagerObj().deviceManagerAPI != null)
            {
                WriteFps(value);
                castSettingInfo.fps = value;
                SetProjectionPerties(castSettingInfo.castingMode, castSettingInfo.resolution, castSettingInfo.pictureQuality, castSettingInfo.dynamicPictureQuality, value, castSettingInfo.bitrateMode, castSettingInfo.bitrate);
            }
        }

        /// <summary>
        /// 配置投屏码率
        /// </summary>
        /// <param name="value"></param>
        public void SetBitRate(int value)
        {
            // Same guard as SetFps. The cache is set before SetProjectionPerties, whose bitrate
            // argument is read from the cache.
            Log.SystemInfo(mainWindow?.DevViewModel?.DevModel?.DevSerial, GetType().Name, "", String.Format(">>Set bitrate = {0}", value));

            if (mainWindow.GetDeviceManagerObj() != null && mainWindow.GetDeviceManagerObj().deviceManagerAPI != null)
            {
                WriteBitrate(value);
                castSettingInfo.bitrate = value;
                SetProjectionPerties(castSettingInfo.castingMode, castSettingInfo.resolution, castSettingInfo.pictureQuality, castSettingInfo.dynamicPictureQuality, castSettingInfo.fps, castSettingInfo.bitrateMode, castSettingInfo.bitrate);
            }
        }


        /// <summary>
        /// 配置投屏码率模式
        /// </summary>
        /// <param name="value"></param>
        public void SetBitrateMode(int value)
        {
            // The cache is updated before the file is written. SetProjectionPerties receives value
            // directly, so the order does not affect what is sent.
            Log.SystemInfo(mainWindow?.DevViewModel?.DevModel?.DevSerial, GetType().Name, "", String.Format(">>Set bitrateMode = {0}", value));
            if (mainWindow.GetDeviceManagerObj() != null && mainWindow.GetDeviceManagerObj().deviceManagerAPI != null)
            {
                castSettingInfo.bitrateMode = value;
                WriteBitrateMode(value);
                SetProjectionPerties(castSettingInfo.castingMode, castSettingInfo.resolution, castSettingInfo.pictureQuality, castSettingInfo.dynamicPictureQuality, castSettingInfo.fps, value, castSettingInfo.bitrate);
            }
        }

        /// <summary>
        /// 读取清晰度设置
        /// </summary>
        /// <param name="defVal"></param>
        /// <returns></returns>
        public int ReadResolution(int defVal)
        {
            // VIP reads fall back to 720 when the value is ≤ 0. Non-VIP reads fall back to 640 and
            // also turn anything above 720 into 640, so 720 still passes here;
            // GetCastSettingConfigParam and getResolution then cut it to 640.
            if (TGWebUserHandler.Instance.isVipOne())
            {
                int res = IniConfig.ReadIni("CAST_SETTINGS", RESOLUTION_VIP, defVal, Constants.TG_TEMP_CONFIG_CAST_PATH);
                if (res <= 0)
                {
                    res = 720;
                }
                return res;
            }
            else
            {
                int res = IniConfig.ReadIni("CAST_SETTINGS", RESOLUTION_NOTVIP, defVal, Constants.TG_TEMP_CONFIG_CAST_PATH);
                if (res <= 0)
                {
                    res = 640;
                }
                else if (res > 720)
                {
                    res = 640;
                }
                return res;
            }
        }

        /// <summary>
        /// 写入清晰度设置
        /// </summary>
        /// <param name="value"></param>
        public void WriteResolution(int value)
        {
            // The key follows the account type at write time, so a value written as VIP is not
            // seen by a later non-VIP read.
            if (TGWebUserHandler.Instance.isVipOne())
            {
                IniConfig.WriteIni("CAST_SETTINGS", RESOLUTION_VIP, value, Constants.TG_TEMP_CONFIG_CAST_PATH);
            }
            else
            {
                IniConfig.WriteIni("CAST_SETTINGS", RESOLUTION_NOTVIP, value, Constants.TG_TEMP_CONFIG_CAST_PATH);
            }
        }

        /// <summary>
        /// 读取投屏帧率设置
        /// </summary>
        /// <param name="defVal"></param>
        /// <returns></returns>
        public int ReadFps(int defVal)
        {
            // Values ≤ 0 become the best combo item for the account type. Non-VIP values above the
            // center item are lowered to it. Because of the else-if, the non-VIP default itself is
            // not checked against the center item. int.Parse throws if an item key is not a
            // number.
            if (TGWebUserHandler.Instance.isVipOne())
            {
                int res = IniConfig.ReadIni("CAST_SETTINGS", FPS_VIP, defVal, Constants.TG_TEMP_CONFIG_CAST_PATH);
                if (res <= 0)
                {
                    res = int.Parse(SoftwareSettingViewModel.FrameRateCombboxBestVIPItem.Key);
                }
                return res;
            }
            else
            {
                int res = IniConfig.ReadIni("CAST_SETTINGS", FPS_NOTVIP, defVal, Constants.TG_TEMP_CONFIG_CAST_PATH);
                if (res <= 0)
                {
                    res = int.Parse(SoftwareSettingViewModel.FrameRateCombboxBestNotVIPItem.Key);
                }
                else if (res > int.Parse(SoftwareSettingViewModel.FrameRateCombboxCenterItem.Key))
                {
                    res = int.Parse(SoftwareSettingViewModel.FrameRateCombboxCenterItem.Key);
                }
                return res;
            }
        }

        /// <summary>
        /// 写入投屏帧设置
        /// </summary>
        /// <param name="value"></param>
        public void WriteFps(int value)
        {
            // No range check is made here; ReadFps applies the non-VIP cap on the next read.
            if (TGWebUserHandler.Instance.isVipOne())
            {
                IniConfig.WriteIni("CAST_SETTINGS", FPS_VIP, value, Constants.TG_TEMP_CONFIG_CAST_PATH);
            }
            else
            {
                IniConfig.WriteIni("CAST_SETTINGS", FPS_NOTVIP, value, Constants.TG_TEMP_CONFIG_CAST_PATH);
            }
        }


        /// <summary>
        /// 读取投屏码率设置
        /// </summary>
        /// <param name="defVal"></param>
        /// <returns></returns>
        public int ReadBitrate(int defVal)
        {
            // Unlike ReadFps, the non-VIP cap runs after the default is substituted. The best
            // non-VIP item is therefore itself lowered to the center item if it is larger.
            if (TGWebUserHandler.Instance.isVipOne())
            {
                int res = IniConfig.ReadIni("CAST_SETTINGS", BITRATE_VIP, defVal, Constants.TG_TEMP_CONFIG_CAST_PATH);
                if (res <= 0)
                {
                    res = int.Parse(SoftwareSettingViewModel.BitRateCombboxBestVIPItem.Key);
                }
                return res;
            }
            else
            {
                int res = IniConfig.ReadIni("CAST_SETTINGS", BITRATE_NOTVIP, defVal, Constants.TG_TEMP_CONFIG_CAST_PATH);
                if (res <= 0)
                {
                    res = int.Parse(SoftwareSettingViewModel.BitRateCombboxBestNotVIPItem.Key);
                }

                if (res > int.Parse(SoftwareSettingViewModel.BitRateCombboxCenterItem.Key))
                {
                    res = int.Parse(SoftwareSettingViewModel.BitRateCombboxCenterItem.Key);
                }
                return res;
            }
        }

        /// <summary>
        /// 写入投屏码率设置
        /// </summary>
        /// <param name="value"></param>
        public void WriteBitrate(int value)
        {
            // Stored without a check; the non-VIP cap applies only when ReadBitrate reads the
            // value back.
            if (TGWebUserHandler.Instance.isVipOne())
            {
                IniConfig.WriteIni("CAST_SETTINGS", BITRATE_VIP, value, Constants.TG_TEMP_CONFIG_CAST_PATH);
            }
            else
            {
                IniConfig.WriteIni("CAST_SETTINGS", BITRATE_NOTVIP, value, Constants.TG_TEMP_CONFIG_CAST_PATH);
            }
        }


        /// <summary>
        /// 码率优先级 关闭自适应码率设置
        /// </summary>
        /// <param name="defVal"></param>
        /// <returns></returns>
        public int ReadBitrateMode(int defVal)
        {
            // One key serves all accounts, and the value read is returned with no range check or
            // default substitution.
            int res = IniConfig.ReadIni("CAST_SETTINGS", "bitrateMode", defVal, Constants.TG_TEMP_CONFIG_CAST_PATH);
            return res;
        }

        /// <summary>
        /// 码率优先级 关闭自适应码率设置
        /// </summary>
        /// <param name="value"></param>
        public void WriteBitrateMode(int value)
        {
            // Shared by VIP and non-VIP users; SetBitrateMode calls it after updating the cache.
            IniConfig.WriteIni("CAST_SETTINGS", "bitrateMode", value, Constants.TG_TEMP_CONFIG_CAST_PATH);
        }
    }
}
