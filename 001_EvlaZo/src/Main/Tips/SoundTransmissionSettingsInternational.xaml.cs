/*
 * Lets the user choose how sound is transmitted: a software route started through the main window,
 * or a Bluetooth route, with links to help pages and a store search. The constructor attaches the
 * window to the visible drag dialog or to the main window. softwareAudioIsChecked records whether
 * software transmission is treated as open. The click handlers wait one second, then open or close
 * transmission through the main window and update the close button. The public reset and select
 * methods adjust the radio buttons and the flag without starting or stopping anything.
 */
using System;
using System.Windows;
using System.Windows.Input;

using EvlaZo.Common;

using System.Diagnostics;

namespace EvlaZo.Main.Tips
{
    /// <summary>
    /// SoundTransmissionSettingsInternational.xaml 的交互逻辑
    /// </summary>
    public partial class SoundTransmissionSettingsInternational : BaseWindow.SimpleBaseWindow
    {
        private DevicesMainWindow mainForm = null;

        /// <summary>
        /// Format strings: {0} is filled with the language flag LanguageUtil gives for the support
        /// site.
        /// </summary>
        private static String SOFTWARE_AUDIO_URL = "http://support.vendor.example/thc/help{0}/thc-software-transmission.html";

        private static String BLUETOOTH_AMAZON_URL = "https://www.amazon.com/s?k=bluetooth+usb+adapter+pc+5.0&refresh=1&ref=glow_cls";
        private static String BLUETOOTH_AUDIO_URL_1 = "http://support.vendor.example/thc/help{0}/thc-pc.html" ;
        private static String BLUETOOTH_AUDIO_URL_2 = "http://support.vendor.example/thc/help{0}/thc-notebook.html";

        /// <summary>
        /// True while software transmission is treated as open. It stops a second open or a close
        /// when nothing is open.
        /// </summary>
        private bool softwareAudioIsChecked = false;
        public SoundTransmissionSettingsInternational(DevicesMainWindow mainForm)
            : base(mainForm)
        {
            this.mainForm = mainForm;

            InitializeComponent();

            ShowInTaskbar = false;

            // The visible drag dialog takes priority as owner. Both other branches fall back to
            // the main window.
            if (mainForm.getGameHotKeyDragDlg() != null && mainForm.getGameHotKeyDragDlg().IsVisible)
            {
                Owner = mainForm.getGameHotKeyDragDlg();
            }
            else if (mainForm.getGameHotKeyShowWnd() != null && mainForm.getGameHotKeyShowWnd().IsVisible)
            {
                Owner = mainForm;
            }
            else
            {
                Owner = mainForm;
            }

            // A hidden owner or a minimized main window gives a screen-centered start. Otherwise
            // the window starts centered over the owner.
            if (!Owner.IsVisible || mainForm.WindowState == WindowState.Minimized)
            {
                WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }
            else
            {
                WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
        }

        public void ShowWnd()
        {
            Show();
        }

        public void CloseWnd()
        {
            Close();
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            CloseWnd();
        }

        private async void radioButton_SoftwareAudio_Click(object sender, RoutedEventArgs e)
        {
            // The one-second wait runs before the flag check. Any flag change made during the
            // wait, for example by a reset or select method, is seen by the check.
            await System.Threading.Tasks.Task.Delay(1000);

            if (softwareAudioIsChecked)
                return;

            // The flag and the close button change only when opening succeeds. On failure, this
            // handler changes nothing else.
            bool ret = mainForm.OpenInternationalSoundTransmission();

            if (ret)
            {
                softwareAudioIsChecked = true;
                ShowSoftwareAudioCloseBtn();
                return;
            }
        }

        /// <summary>
        /// Switches the UI to Bluetooth and clears the flag without calling into the main window.
        /// The software close button's visibility is left as it is.
        /// </summary>
        public void resetRadioButtonSoftwareAudio()
        {
            radioButton_SoftwareAudio.IsChecked = false;

            BluetoothAudioCloseBtn.IsChecked = true;

            softwareAudioIsChecked = false;
        }

        private async void SoftwareAudioClose_Click(object sender, RoutedEventArgs e)
        {
            // Waits the same second as opening. After that, nothing happens unless software
            // transmission is marked open.
            await System.Threading.Tasks.Task.Delay(1000);

            if (!softwareAudioIsChecked)
                return;

            // Transmission is stopped first. Then the radio button is cleared, the close button
            // hidden and the flag reset.
            mainForm.CloseAudioTransmission();

            radioButton_SoftwareAudio.IsChecked = false;

            SoftwareAudioCloseBtn.Visibility = Visibility.Hidden;

            softwareAudioIsChecked = false;
        }

        public void ShowSoftwareAudioCloseBtn()
        {
            SoftwareAudioCloseBtn.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Does the same UI reset as SoftwareAudioClose_Click, but does not call
        /// CloseAudioTransmission.
        /// </summary>
        public void HiddenSoftwareAudioCloseBtn()
        {
            radioButton_SoftwareAudio.IsChecked = false;

            SoftwareAudioCloseBtn.Visibility = Visibility.Hidden;

            softwareAudioIsChecked = false;
        }

        public void selectRadioButtonBluetoothAudio()
        {
            BluetoothAudioCloseBtn.IsChecked = true;

            softwareAudioIsChecked = false;
        }

        /// <summary>
        /// Marks software transmission as open without showing the close button.
        /// ShowSoftwareAudioCloseBtn does that separately.
        /// </summary>
        public void selectRadioButtonSoftwareAudio()
        {
            radioButton_SoftwareAudio.IsChecked = true;

            softwareAudioIsChecked = true;
        }

        public void isEnableRadioButtonSoftwareAudio()
        {
        }

        private void BluetoothAudioCloseBtn_Checked(object sender, RoutedEventArgs e)
        {
            // The button's enabled state follows its checked state.
            BluetoothAudioCloseBtn.IsEnabled = true;
        }

        private void BluetoothAudioCloseBtn_Unchecked(object sender, RoutedEventArgs e)
        {
            BluetoothAudioCloseBtn.IsEnabled = false;
        }

        private  void SoftwareAudio_LearnMoreBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Launch errors are caught and ignored, as in the other link handlers.
                Process.Start(String.Format(SOFTWARE_AUDIO_URL, LanguageUtil.getLangFlagForSupportWeb()));
            }
            catch (System.Exception)
            {
            }
        }

        private void BluetoothAudio_GoBuyBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Process.Start(BLUETOOTH_AMAZON_URL);
            }
            catch (System.Exception)
            {
            }
        }

        private void BluetoothAudioNoBlue_LearnMoreBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Process.Start(String.Format(BLUETOOTH_AUDIO_URL_1, LanguageUtil.getLangFlagForSupportWeb()));
            }
            catch (System.Exception)
            {
            }
        }

        private void BluetoothAudioHaveBlue_LearnMoreBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Process.Start(String.Format(BLUETOOTH_AUDIO_URL_2, LanguageUtil.getLangFlagForSupportWeb()));
            }
            catch (System.Exception)
            {
            }
        }

        private void Wnd_MouseDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }
    }
}
