/*
 * Notice window shown over whichever related window is visible. The constructor picks the owner in
 * priority order: first the hot-key drag dialog, then the sound-transmission settings, then its
 * international variant, and otherwise the main window. It then centres the notice on that owner
 * or on the screen. ShowWnd shows either the two China labels or the two international labels,
 * depending on Constants.International. Closing by either button resets a radio button on
 * whichever settings window is still visible.
 */
using System.Windows;
using System.Windows.Input;
using EvlaZo.BaseWindow;
using EvlaZo.Common;
using EvlaZo.ViewModel;
using EvlaZo.Main;

namespace EvlaZo.Main.THA {
    /// <summary>
    /// THBSwitchTip.xaml 的交互逻辑
    /// </summary>
    public partial class THBSwitchTip : SimpleBaseWindow {

        private DevicesMainWindow mainForm;

        public THBSwitchTip(DevicesMainWindow mainForm) : base(mainForm) {

            this.mainForm = mainForm;
            this.ShowInTaskbar = false;


            InitializeComponent();

            // Each getter is checked for null before IsVisible is read. Only a visible window can
            // become the owner, and the first match wins.
            if (mainForm.getGameHotKeyDragDlg() != null && mainForm.getGameHotKeyDragDlg().IsVisible) {
                this.Owner = mainForm.getGameHotKeyDragDlg();
            } else if (mainForm.GetSoundTransmissionSettings() != null && mainForm.GetSoundTransmissionSettings().IsVisible) {
                this.Owner = mainForm.GetSoundTransmissionSettings();
            } else if (mainForm.GetSoundTransmissionSettingsInternational() != null && mainForm.GetSoundTransmissionSettingsInternational().IsVisible) {
                this.Owner = mainForm.GetSoundTransmissionSettingsInternational();
            } else if (mainForm.getGameHotKeyShowWnd() != null && mainForm.getGameHotKeyShowWnd().IsVisible) {
                this.Owner = mainForm;
            } else {
                // Topmost is set only in this fallback branch, and only while a device is
                // connected.
                if (mainForm.IsDeviceConnected()) {
                    this.Topmost = true;
                }
                this.Owner = mainForm;
            }

            // The minimized check reads the main window's state even when a settings window or the
            // drag dialog is the owner. For those owners, only their own visibility affects the
            // choice.
            if (!this.Owner.IsVisible || mainForm.WindowState == WindowState.Minimized) {
                this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }
            else {
                this.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
        }

        /// <summary>
        /// 显示窗口
        /// </summary>
        public void ShowWnd() {
            if (Constants.International) {
                showLabelChina1.Visibility = Visibility.Collapsed;
                showLabelChina2.Visibility = Visibility.Collapsed;
                showLabelInternational1.Visibility = Visibility.Visible;
                showLabelInternational2.Visibility = Visibility.Visible;
            }
            else {
                showLabelChina1.Visibility = Visibility.Visible;
                showLabelChina2.Visibility = Visibility.Visible;
                showLabelInternational1.Visibility = Visibility.Collapsed;
                showLabelInternational2.Visibility = Visibility.Collapsed;
            }

            this.Show();
        }

        /// <summary>
        /// 关闭窗口
        /// </summary>
        private void CloseWnd() {
            this.Close();
            // The windows are checked in the same order as for the owner, so when both settings
            // windows are visible only the domestic one is reset.
            if (mainForm.GetSoundTransmissionSettings() != null && mainForm.GetSoundTransmissionSettings().IsVisible) {
                mainForm.GetSoundTransmissionSettings().resetRadioButtonTHA();
            } else if (mainForm.GetSoundTransmissionSettingsInternational() != null && mainForm.GetSoundTransmissionSettingsInternational().IsVisible) {
                mainForm.GetSoundTransmissionSettingsInternational().resetRadioButtonSoftwareAudio();
            }
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            CloseWnd();
        }

        private void OkBtn_Click(object sender, RoutedEventArgs e)
        {
            // OK and close behave the same way; neither changes any setting here.
            CloseWnd();

        }
        
        private void Wnd_MouseDown(object sender, MouseButtonEventArgs e){
            this.DragMove();
        }
    }
}
