/*
 * Backs the power-saving settings page: its boolean flags have no storage of their own and read
 * and write the MobileSettingsModel instance handed in through RefreshData. The commands pass each
 * toggle on to the connected device's settings controller. Two of the flags are also written to
 * that device's config file. Breath-screen sync first checks membership and shows a purchase popup
 * instead when that check fails. Reboot asks for confirmation and only reboots a device that is
 * still connected.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using EvlaZo.AppCenter;
using EvlaZo.Helper;
using EvlaZo.Pages;
using EvlaZo.View.PopupView;
using EvlaZo.View.SettingView.Model;
using EvlaZo.ViewModel;
using EvlaZo.Windows;

namespace EvlaZo.View.SettingView
{
    public class SavePowerSettingsViewModel : ViewModelBase, IHandleViewModel
    {
        #region 成员变量
        /// <summary>
        /// Starts with an empty model so the flag properties can be read before RefreshData
        /// supplies the shared one.
        /// </summary>
        MobileSettingsModel _mobileSettingsModel = new MobileSettingsModel();

        public MobileSettingsModel MobileSettingsModel
        {
            get { return _mobileSettingsModel; }
            set
            {
                _mobileSettingsModel = value;
                this.OnPropertyChanged();
            }
        }

        public DevViewModel DevViewModel { get; set; }

        /// <summary>
        /// 是否息屏
        /// </summary>
        public bool IsBreathScreen
        {
            // Reads and writes go straight to the model, so any other holder of the same model
            // instance sees the change.
            get { return this.MobileSettingsModel.IsBreathScreen; }
            set
            {
                this.MobileSettingsModel.IsBreathScreen = value;
                this.OnPropertyChanged();
            }
        }


        /// <summary>
        /// 是否降亮度
        /// </summary>
        public bool IsReduceBrightness
        {
            get { return this.MobileSettingsModel.IsReduceBrightness; }
            set
            {
                this.MobileSettingsModel.IsReduceBrightness = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// 是否同步息屏
        /// </summary>
        public bool IsBreathScreenControl
        {
            get { return this.MobileSettingsModel.IsBreathScreenControl; }
            set
            {
                this.MobileSettingsModel.IsBreathScreenControl = value;
                this.OnPropertyChanged();
            }
        }

        #endregion

        #region 绑定命令

        public RelayCommand RebootMobileCommand
        {
            // Each read of this property builds a new RelayCommand around the handler.
            get => new RelayCommand(ExecuteRebootMobileCommand);
        }

        public RelayCommand BreathScreenCommand
        {
            get => new RelayCommand(ExecuteBreathScreenCommand);
        }

        public RelayCommand ReduceBrightnessCommand
        {
            get => new RelayCommand(ExecuteReduceBrightnessCommand);
        }

        public RelayCommand BreathScreenControlCommand
        {
            get => new RelayCommand(ExecuteBreathScreenControlCommand);
        }

        private void ExecuteBreathScreenControlCommand(object obj)
        {
            // For a non-member, the flag is reset to false so the toggle returns to off, and the
            // controller is never called.
            if (!TGWebUserHandler.Instance.isVipOne())
            {
                PopupWndManager.Instance.ShowBuyVipTip(this.DevViewModel.ConnectManagerWnd.SettingsManager.SettingsWnd);
                this.IsBreathScreenControl = false;
                return;
            }

            // The null-conditional chain means nothing happens when any link from DevViewModel to
            // SettingsController is missing.
            this.DevViewModel?.DevMainWnd?.SettingsController?.ChangeMobileBreathScreenControl();
        }

        private void ExecuteReduceBrightnessCommand(object obj)
        {
            this.DevViewModel?.DevMainWnd?.SettingsController?.ChangeMobileReduceBrightness();
            // The device change is requested first, then the flag's current value is saved under
            // the key IsReduceBrightness.
            SaveInDeviceFile("IsReduceBrightness", this.IsReduceBrightness);
        }

        private void ExecuteBreathScreenCommand(object obj)
        {
            this.DevViewModel?.DevMainWnd?.SettingsController?.ChangeMobileAutoSleep();
            // Same order as the brightness command, saved under the key IsBreathScreen.
            SaveInDeviceFile("IsBreathScreen", this.IsBreathScreen);
        }

        private void ExecuteRebootMobileCommand(object obj)
        {
            // With no DevViewModel, no confirmation popup is shown at all.
            if (this.DevViewModel != null)
            {
                PopupWindowBase popWnd = new PopupWindowBase(
                350,
                this.DevViewModel?.ConnectManagerWnd?.SettingsManager?.SettingsWnd,
                CommonHelper.GetLanguageStr("tg.prompt"),
                CommonHelper.GetLanguageStr("tg.app.btn.ok"),
                CommonHelper.GetLanguageStr("tg.app.btn.cancel"),
                new List<LinkMsg> { new LinkMsg { Type = LinkMsgType.Str, Message = CommonHelper.GetLanguageStr("tg.device.setting.breathscreen.restart.mobile.tip") } },
                PopupType.Normal,
                PopupButtonShowType.OnlyOk_2,
                CloseType.Close);

                // The reboot runs only on OK, and connection is checked again at click time,
                // because the device may have dropped while the popup was open.
                popWnd.OkEventHandler += (ss, ee) =>
                {
                    if (this.DevViewModel.DevMainWnd != null && this.DevViewModel.DevMainWnd.IsDeviceConnected())
                    {
                        int result = this.DevViewModel.DevMainWnd.ConnectControlManager.RebootDev();
                        // The result is logged as a boolean, for example 1 logs True while 0 or
                        // any negative value logs False.
                        Log.UserInfo(this.DevViewModel.DevModel.DevSerial, this.GetType().Name, "", $"restart the device result is {result > 0}");
                    }
                };

                popWnd.ShowCenterOfOwner();
            }
        }

        private void SaveInDeviceFile(string parName, object parVal)
        {
            // Without a DevViewModel nothing is saved, so only the device-side change happens.
            if (this.DevViewModel != null)
            {
                // The config name comes from MobileSettingsExModel, and a null extension model
                // passes a null name to SaveByAttribute.
                DevicesConfigHelper.Instance.SaveByAttribute(this.DevViewModel.MobileSettingsExModel?.DevConfigName, parName, parVal);
            }
        }

        #endregion

        /// <summary>
        /// This page needs nothing from the main settings view model, so initialisation is empty.
        /// </summary>
        public void InitData(SettingsMainViewModel settingsMainViewModel)
        {
        }

        public void RefreshData(MobileSettingsModel mobileSettingsModel, DevViewModel devViewModel = null)
        {
            // DevViewModel is set before the model, and when devViewModel is left at its null
            // default, the reboot popup and the config saves do nothing.
            this.DevViewModel = devViewModel;
            this.MobileSettingsModel = mobileSettingsModel;
        }
    }
}
