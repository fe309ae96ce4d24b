/*
 * Backs the per-device input settings page. The input-method and copy/paste toggles read and write
 * straight through to the current MobileSettingsModel. Their commands apply each change to the
 * device window and write it to that device's config file. RefreshData supplies both the model and
 * the DevViewModel, so it has to run before the commands can act on the right device.
 * EnableInputCommand awaits an app check on the phone and shows a loading indicator in place of
 * the checkbox while it waits.
 */
using System;
using System.Windows;
using EvlaZo.Helper;
using EvlaZo.Pages;
using EvlaZo.View.SettingView.Model;
using EvlaZo.ViewModel;

namespace EvlaZo.View.SettingView
{
    public class InputSettingsViewModel : ViewModel.ViewModelBase, IHandleViewModel
    {
        #region 属性
        /// <summary>设备设置</summary>
        public MobileSettingsModel MobileSettingsModel
        {
            get => _mobileSettingsModel;
            set
            {
                _mobileSettingsModel = value;
                this.OnPropertyChanged();
            }
        }
        /// <summary>
        /// Starts as an empty model so the forwarding properties below have something to read
        /// before RefreshData supplies the device's own model.
        /// </summary>
        private MobileSettingsModel _mobileSettingsModel = new MobileSettingsModel();
        /// <summary>输入法按键状态</summary>
        public bool IsEnableInput
        {
            // There is no backing field: the value lives in MobileSettingsModel, so replacing that
            // model through RefreshData changes what this returns.
            get => MobileSettingsModel.IsEnableInput;
            set
            {
                MobileSettingsModel.IsEnableInput = value;
                this.OnPropertyChanged();
            }
        }
        /// <summary>启用剪切板按键状态</summary>
        public bool IsEnableCopyPaste
        {
            get => MobileSettingsModel.IsEnableCopyPaste;
            set
            {
                MobileSettingsModel.IsEnableCopyPaste = value;
                this.OnPropertyChanged();
            }
        }
        /// <summary>
        /// EnableInputCommand sets this and InputSetCbVis as an opposite pair. The loading
        /// indicator is shown and the checkbox hidden while the phone is queried, then the two are
        /// swapped back.
        /// </summary>
        public Visibility InputSetLoadVis
        {
            get => _inputSetLoadVis;
            set
            {
                _inputSetLoadVis = value;
                this.OnPropertyChanged();
            }
        }
        public Visibility InputSetCbVis
        {
            get => _inputSetCbVis;
            set
            {
                _inputSetCbVis = value;
                this.OnPropertyChanged();
            }
        }

        private Visibility _inputSetLoadVis = System.Windows.Visibility.Collapsed;
        private Visibility _inputSetCbVis = System.Windows.Visibility.Visible;

        public DevViewModel DevViewModel { get; set; }
        #endregion

        public SettingsMainViewModel SettingsMainViewModel { get; set; }

        #region 命令  

        /// <summary>
        /// Expression-bodied command properties build a new RelayCommand on every read, so each
        /// read of the property hands out a fresh instance.
        /// </summary>
        public RelayCommand OpenMobileInputCommand => new RelayCommand(ExecuteOpenMobileInputCommand);

        /// <summary>
        /// On the success path the command never sets IsEnableInput itself, so the saved value is
        /// whatever the bound property already holds. It overrides the value to false only when the
        /// install check fails.
        /// </summary>
        public RelayCommand EnableInputCommand => new RelayCommand(async obj =>
        {
            //1.设备检测是否有TC,没有提供安装界面,有则继续
            InputSetCbVis = Visibility.Collapsed;
            InputSetLoadVis = Visibility.Visible;
            // A card whose phone is not connected has no window to ask: the choice is saved and the
            // window applies it (ReloadSettings) when the phone connects.
            bool? ret = DevViewModel?.DevMainWnd == null ? true : await DevViewModel.DevMainWnd.ConnectControlManager.MobileMsgController.CheckTCAPPIsInstall("com.valbetec.tcg", 5);

            // A null result is handled the same as false. This branch is reached only when
            // DevMainWnd exists, because a missing window makes ret true above.
            if (ret == null || !ret.Value)
            {
                DevViewModel.DevMainWnd.PopupDevWndManager.ShowNeedInsAppWnd(DevViewModel.DevMainWnd);
                //没装故必须置false
                IsEnableInput = false;
            }
            else
            {
                if (DevViewModel != null)
                {
                    DevViewModel.DevMainWnd?.SettingsController.ChangeMobileSigmaInput(false);
                }
                // The global IsNeedInstallApk flag is raised once. After the first successful
                // enable it is already true, so later enables skip the in-memory update, the
                // connect window notification and the write to the global config.
                if (!GlobalConfigHelper.Instance.SettingsModel.IsNeedInstallApk)
                {
                    GlobalConfigHelper.Instance.SettingsModel.IsNeedInstallApk = true;
                    DevViewModel?.ConnectManagerWnd?.SetApkInstallFlag();
                    GlobalConfigHelper.Instance.SaveByAttribute("IsNeedInstallApk", true);
                }
            }
            // Saving happens on both branches, so a failed check writes false into the device file
            // before the checkbox is shown again.
            SaveInDeviceFile("IsEnableInput", IsEnableInput);
            InputSetCbVis = Visibility.Visible;
            InputSetLoadVis = Visibility.Collapsed;
        });

        public RelayCommand EnableCopyPasteCommand => new RelayCommand(ExecuteEnableCopyPasteCommand);

        /// <summary>
        /// Non-VIP users get the purchase prompt on the settings window, and the toggle is reset to
        /// false before returning, so nothing reaches the device or the config file. VIP users have
        /// the change applied to the device window and saved.
        /// </summary>
        private void ExecuteEnableCopyPasteCommand(object obj)
        {
            if (!EvlaZo.AppCenter.TGWebUserHandler.Instance.isVipOne())
            {
                EvlaZo.View.PopupView.PopupWndManager.Instance.ShowBuyVipTip(this.DevViewModel.ConnectManagerWnd.SettingsManager.SettingsWnd);
                IsEnableCopyPaste = false;
                return;
            }
            if (DevViewModel != null)
            {
                DevViewModel.DevMainWnd?.SettingsController.ChangeMobileOpenIMECopy(false);
            }
            SaveInDeviceFile("IsEnableCopyPaste", IsEnableCopyPaste);
        }

        /// <summary>
        /// Forwards to the device window's settings controller and does nothing when there is no
        /// device or no window.
        /// </summary>
        private void ExecuteOpenMobileInputCommand(object obj)
        {
            if (DevViewModel != null)
            {
                DevViewModel.DevMainWnd?.SettingsController.ChangeMobileOpenSigmaIME();
            }
        }

        #endregion 命令

        /// <summary>
        /// Only stores the parent settings view model; the device data arrives later through
        /// RefreshData.
        /// </summary>
        public void InitData(SettingsMainViewModel settingsMainViewModel)
        {
            this.SettingsMainViewModel = settingsMainViewModel;
        }

        /// <summary>
        /// DevViewModel is set before the model, so anything reacting to the model's change
        /// notification already sees the new device.
        /// </summary>
        public void RefreshData(MobileSettingsModel mobileSettingsModel, DevViewModel devViewModel = null)
        {
            DevViewModel = devViewModel;
            MobileSettingsModel = mobileSettingsModel;
        }

        /// <summary>
        /// Writes one named value into the device's own config file, keyed by the config name on
        /// MobileSettingsExModel. Without a DevViewModel nothing is written.
        /// </summary>
        private void SaveInDeviceFile(string parName, object parVal)
        {
            if (DevViewModel != null)
            {
                DevicesConfigHelper.Instance.SaveByAttribute(DevViewModel.MobileSettingsExModel?.DevConfigName, parName, parVal);
            }
        }
    }
}
