/*
 * Drives the power-saving page of the settings window. LoadInitShow copies the stored auto-sleep,
 * brightness and breath-screen flags into their checkboxes. Each click handler saves its flag and,
 * while a device is connected, sends it to the device through the main window's
 * ConnectControlManager and logs it. Breath screen also needs a VIP check before it can be turned
 * on, and turning it on can open ScreenPowerOffControlTip. At most one tip instance is held;
 * opening a new one first closes the previous one and marks it as seen.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using EvlaZo.AppCenter;
using EvlaZo.Common;
using EvlaZo.Helper;
using EvlaZo.Model;
using EvlaZo.ViewModel;
using SettingMgr = EvlaZo.Common.GlobalSettingValue;

namespace EvlaZo.Setting
{
    public class SettingForPowerSaving
    {
        private SoftwareSetting formSetting;
        /// <summary>
        /// The last tip opened, kept so ShowPowerOffControlTip can close it before creating a
        /// replacement.
        /// </summary>
        private ScreenPowerOffControlTip screenPowerOffControlTip;
        public SettingForPowerSaving(SoftwareSetting mainSetting)
        {
            formSetting = mainSetting;
        }

        public void LoadInitShow()
        {
            if (formSetting.MobileSleeepCheckbox != null)
            {
                formSetting.MobileSleeepCheckbox.IsChecked = EvlaZo.Common.GlobalSettingValue.getInstance().getMobilePhoneAutoSleep();
            }
            if (formSetting.AutoSetScreenCheckbox != null)
            {
                formSetting.AutoSetScreenCheckbox.IsChecked = EvlaZo.Common.GlobalSettingValue.getInstance().getMobileBrightness();
            }

            if (formSetting.BreathScreenCheckBox != null)
            {

                // With no device connected the breath-screen checkbox is left at whatever value it
                // already had.
                if(formSetting.MainWindow.IsDeviceConnected())
                {
                    var breathState = SettingMgr.getInstance().getMobileBreathScreen(formSetting.MainWindow);
                    // A stored value is overridden for non-VIP users: stored true with isVipOne
                    // false still shows the box unchecked.
                    if(!TGWebUserHandler.Instance.isVipOne())
                    {
                        breathState = false;
                    }
                    formSetting.BreathScreenCheckBox.IsChecked = breathState;
                }
            }
        }

        public void MobileSleeepCheckbox_Click(bool flag)
        {
            EvlaZo.Common.GlobalSettingValue.getInstance().saveMobilePhoneAutoSleep(flag);

            // The choice is saved even offline, but the device is only told while connected.
            if (formSetting.MainWindow.IsDeviceConnected())
            {
                formSetting.MainWindow.ConnectControlManager.ChangeMobileAutoSleep(flag);
                Log.SystemInfo("", GetType().Name, "", "changeAutoSleep - " + flag);
            }
        }


        public void AutoSetScreenCheckbox_Click(bool flag)
        {
            EvlaZo.Common.GlobalSettingValue.getInstance().saveMobileBrightness(flag);

            if (formSetting.MainWindow.IsDeviceConnected())
            {
                formSetting.MainWindow.ConnectControlManager.ChangeMobileReduceBrightness(flag);
                Log.SystemInfo("", GetType().Name, "", "hangeMobileBrightness - " + flag);
            }

        }

        public void BreathScreenCheckBox_Click(bool flag)
        {
            // The VIP gate applies only when enabling; unchecking skips it and goes straight to
            // saving.
            if (flag)
            {
                TabItem tab = formSetting.tabControl_SettingList.SelectedItem as TabItem;
                object tabHeader = tab.Header;
                // The second argument to checkIsVip depends on whether the selected tab is the
                // power tab, matched by its localized header text.
                if (tab.Header.ToString() == CommonHelper.GetLanguageStr("tg.device.setting.main.dialog.power"))
                {
                    if (!AppCenterConstant.checkIsVip(formSetting, true))
                    {
                        // Reverting the box and returning early means nothing is saved or sent to
                        // the device.
                        formSetting.BreathScreenCheckBox.IsChecked = false;
                        return;
                    }
                }
                else
                {
                    if (!AppCenterConstant.checkIsVip(formSetting, false))
                    {
                        formSetting.BreathScreenCheckBox.IsChecked = false;
                        return;
                    }
                }

                if (formSetting.MainWindow.IsDeviceConnected())
                {
                    // The stored state is read before the save below, so the tip is offered only
                    // when the stored value goes from false to true; the tip itself still checks
                    // its own per-serial acknowledged flag.
                    if (!SettingMgr.getInstance().getMobileBreathScreen(formSetting.MainWindow))
                    {
                        ShowPowerOffControlTip();
                    }
                }
            }

            // Both enabling and disabling are saved and applied only while connected; offline, a
            // click changes just the checkbox.
            if (formSetting.MainWindow.IsDeviceConnected())
            {
                // The serial is reached through null-conditionals, so a missing view model or
                // device model passes null.
                SettingMgr.getInstance().saveMobileBreathScreen(flag,formSetting.MainWindow?.DevViewModel?.DevModel?.DevSerial);
                formSetting.MainWindow.ConnectControlManager.ChangeMobileSleepControl(flag);
                Log.SystemInfo("", GetType().Name, "", "hangeMobileBreathScreen - " + flag);
                (formSetting.MainWindow.DataContext as DevicesMainWindowViewModel).setScreenBreathState(flag, false);
            }
        }

        private void ShowPowerOffControlTip()
        {
            try
            {
                if (formSetting.MainWindow.IsDeviceConnected())
                {
                    // Closing the old tip also saves its acknowledged flag for that tip's serial.
                    ClosePowerOffControlTip();
                    screenPowerOffControlTip = new ScreenPowerOffControlTip(formSetting, formSetting.MainWindow?.DevViewModel?.DevModel?.DevSerial);
                    screenPowerOffControlTip.ShowWnd();
                }
            }
            catch (Exception ex)
            {
                // Errors while creating or showing the tip are logged and swallowed, so the click
                // handler goes on to save the setting.
                Log.SystemErr("", GetType().Name, "", "Show PowerOffControlTip exception. " + ex.ToString());
            }
        }

        private void ClosePowerOffControlTip()
        {
            if (screenPowerOffControlTip != null)
            {
                screenPowerOffControlTip.CloseWnd();
                screenPowerOffControlTip = null;
            }
        }
    }
}
