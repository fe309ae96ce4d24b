using System;
using EvlaZo.Common;
using EvlaZo.Helper;
using EvlaZo.Main.IniConfig;
using EvlaZo.Setting;
using EvlaZo.View.SettingView.Model;

namespace EvlaZo.Settings
{
    /// <summary>
    /// The client side of SoftwareSetting: render and decode mode, fps display, ADB speed and
    /// TCP/IP. Screen values go into the device's settings model and its file and are applied
    /// through the device's SettingsController; the ADB choice goes to the client settings file
    /// that the device manager reads at start.
    /// </summary>
    public class ClientSettings
    {
        private const string SECTION = "CLIENT_SETTINGS";

        /// <summary>
        /// ADB speed choices by button index: 0 auto, 1 high, 2 normal, 3 low.
        /// </summary>
        private static readonly string[] ADB_MODES = { SettingConstans.ADB_AUTO_MODE, SettingConstans.ADB_HIGH_SPEED_MODE, SettingConstans.ADB_NORMAL_SPEED_MODE, SettingConstans.ADB_LOW_SPEED_MODE };

        private DevicesMainWindow mainWindow;
        private SoftwareSetting settingWindow;

        public ClientSettings(DevicesMainWindow mainWindow, SoftwareSetting settingWindow)
        {
            this.mainWindow = mainWindow;
            this.settingWindow = settingWindow;
        }

        private MobileSettingsModel Model => mainWindow?.DevViewModel?.MobileSettingsExModel?.MobileSettingsModel;

        private void SaveInDeviceFile(string parName, object parVal)
        {
            DevicesConfigHelper.Instance.SaveByAttribute(mainWindow?.DevViewModel?.MobileSettingsExModel?.DevConfigName, parName, parVal);
        }

        /// <summary>
        /// Checks the render and decode buttons for the device's stored modes.
        /// </summary>
        public void GetClientSettingConfigParam()
        {
            MobileSettingsModel model = Model;
            if (model == null) return;
            if (model.SelectedRenderMode == SettingConstans.RENDER_GDI_MODE)
            {
                settingWindow.ChangRenderMode();
            }
            else
            {
                settingWindow.radioButton_DirectX.IsChecked = true;
            }
            if (model.SelectedDecodeMode == SettingConstans.DECODE_SFD_MODE)
            {
                settingWindow.radioButton_SFD.IsChecked = true;
            }
            else
            {
                settingWindow.radioButton_HWD.IsChecked = true;
            }
        }

        /// <summary>
        /// Checks the ADB button for the stored choice; a missing or unknown one shows auto.
        /// </summary>
        public void GetClientSettingADBConfig()
        {
            string adb = IniConfig.ReadIni(SECTION, "adb", mainWindow.ClientSettingPath);
            int index = Math.Max(0, Array.IndexOf(ADB_MODES, adb));
            System.Windows.Controls.RadioButton[] buttons = { settingWindow.label_ADB_Auto, settingWindow.label_ADB_HighSpeed, settingWindow.label_ADB_NormalSpeed, settingWindow.label_ADB_LowSpeed };
            buttons[index].IsChecked = true;
        }

        /// <summary>
        /// type 1 sets the decode mode (1 hardware, 0 software), type 2 the render mode (9
        /// DirectX, 8 GDI); the value is kept for the device and sent to its screen.
        /// </summary>
        public void ClientScreenSetting(int type, int value)
        {
            MobileSettingsModel model = Model;
            if (model == null) return;
            switch (type)
            {
                case 1:
                    model.SelectedDecodeMode = value;
                    SaveInDeviceFile(nameof(model.SelectedDecodeMode), value);
                    mainWindow.SettingsController?.ChangeDecodeMode();
                    break;
                case 2:
                    model.SelectedRenderMode = value;
                    SaveInDeviceFile(nameof(model.SelectedRenderMode), value);
                    mainWindow.SettingsController?.ChangeRenderMode();
                    break;
            }
        }

        /// <summary>
        /// Saves the ADB program for the button index; it is used from the next start.
        /// </summary>
        public void ClientADBSetting(int mode)
        {
            if (mode < 0 || mode >= ADB_MODES.Length) return;
            IniConfig.WriteIni(SECTION, "adb", ADB_MODES[mode], mainWindow.ClientSettingPath);
            GlobalConfigHelper.Instance.SaveByAttribute("SelectAdbMode", ADB_MODES[mode]);
        }

        /// <summary>
        /// Keeps the device's ADB over TCP/IP choice and passes it to the device manager.
        /// </summary>
        public void SetTcpIpStatus(bool status)
        {
            MobileSettingsModel model = Model;
            if (model == null) return;
            model.IsOpenTcpIp = status;
            SaveInDeviceFile(nameof(model.IsOpenTcpIp), status);
            mainWindow.ConnectMain?.devicesManager?.deviceManagerAPI?.DeviceManagerSetADBTCPIPEnable(mainWindow.DevViewModel.DevModel.DevSerial, status);
        }

        /// <summary>
        /// Shows (1) or hides (0) the fps on the device's screen.
        /// </summary>
        public void ShowFps(int fps)
        {
            MobileSettingsModel model = Model;
            if (model == null) return;
            model.IsOpenFpsShow = fps;
            SaveInDeviceFile(nameof(model.IsOpenFpsShow), fps);
            mainWindow.SettingsController?.ChangeFPSShow();
        }
    }
}
