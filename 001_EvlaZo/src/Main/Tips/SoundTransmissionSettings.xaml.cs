/*
 * Lets the user pick how sound is carried: software transmission or one of the THA, THB and THC
 * options. A click asks the main window to open or close a transmission. On success it records the
 * choice in mainForm.SoundModel (1 software, 2 THA, -1 none), shows the matching close button and
 * disables the competing option, while softwareAudioIsChecked and selectRadioButton mirror that
 * state here. Public select, reset and close methods bring the radio buttons in line without
 * opening or closing anything, and the remaining buttons open shop and help pages.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using EvlaZo.BaseWindow;
using EvlaZo.Common;
using EvlaZo.ViewModel.Public;

namespace EvlaZo.Main.Tips
{
    /// <summary>
    /// SoundTransmissionSettings.xaml 的交互逻辑
    /// </summary>
    public partial class SoundTransmissionSettings : SimpleBaseWindow
    {
        private DevicesMainWindow mainForm = null;
        /// <summary>
        /// True only while software transmission is recorded as on; the open and close handlers
        /// check it so they don't repeat their work.
        /// </summary>
        private bool softwareAudioIsChecked = false;
        /// <summary>
        /// -1 means none; radioButton_THA_Click and resetRadioButtonTHA read it to restore a THB or
        /// THC choice.
        /// </summary>
        private int selectRadioButton = -1; //0-THA选中;1-THB选中;2-THC选中

        private static String THA_TAOBAO_URL = "https://shop.vendor.example/";

        private static String THA_URL = "http://www.vendor.example/tha/";

        private static String THB_TAOBAO_URL = "https://shop.vendor.example/";

        private static String THB_URL = "http://www.vendor.example/thb/article/";

        private static String THC_TAOBAO_URL = "https://shop.vendor.example/";

        /// <summary>
        /// THC_URL_1, THC_URL_2 and SOFTWARE_AUDIO_URL are templates whose {0} is filled with the
        /// support-web language flag when opened.
        /// </summary>
        private static String THC_URL_1 = "http://support.vendor.example/thc/help{0}/thc-pc.html";

        private static String THC_URL_2 = "http://support.vendor.example/thc/help{0}/thc-notebook.html";

        private static String SOFTWARE_AUDIO_URL = "http://support.vendor.example/thc/help{0}/thc-software-transmission.html";

        public SoundTransmissionSettings(DevicesMainWindow mainForm) : base(mainForm)
        {
            this.mainForm = mainForm;
            InitializeComponent();
            this.ShowInTaskbar = false;

            //设置弹出窗口的父窗口
            if (mainForm.getGameHotKeyDragDlg() != null && mainForm.getGameHotKeyDragDlg().IsVisible == true)
            {
                this.Owner = mainForm.getGameHotKeyDragDlg();
            }
            else if (mainForm.getGameHotKeyShowWnd() != null && mainForm.getGameHotKeyShowWnd().IsVisible == true)
            {
                this.Owner = mainForm;
            }
            else
            {
                this.Owner = mainForm;
            }
            if (!this.Owner.IsVisible || this.mainForm.WindowState == WindowState.Minimized)
            {
                this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }
            else
            {
                this.WindowStartupLocation = WindowStartupLocation.CenterOwner;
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

        /// <summary>
        /// Returns softwareAudioIsChecked, which selectRadioButtonSoftwareAudio can set without any
        /// transmission being opened here.
        /// </summary>
        public bool GetSoftwarAudioState() { return softwareAudioIsChecked; }

        /// <summary>
        /// The one-second await keeps the UI thread free. A second click during that time runs its
        /// own continuation afterwards, and once the first open has succeeded the flag check makes
        /// it return. A non-VIP user sees the radio unchecked again, and a failed open changes
        /// nothing here.
        /// </summary>
        private async void radioButton_SoftwareAudio_Click(object sender, RoutedEventArgs e)
        {
            await Task.Delay(1000);
            if (!AppCenterConstant.checkIsVip(this.mainForm))
            {
                radioButton_SoftwareAudio.IsChecked = false;
                return;
            }
            if (softwareAudioIsChecked) return;
            bool ret = mainForm.OpenInternationalSoundTransmission();
            if (ret)
            {
                softwareAudioIsChecked = true;
                ShowSoftwareAudioCloseBtn();
                radioButton_THA.IsEnabled = false;
                mainForm.SoundModel = 1;
            }
        }
        /// <summary>
        /// Clears only the radio and the flag; the close button, the THA enabled state and
        /// SoundModel are left as they are. HiddenSoftwareAudioCloseBtn, by contrast, also hides
        /// the button and resets selectRadioButton.
        /// </summary>
        public void resetRadioButtonSoftwareAudio()
        {
            radioButton_SoftwareAudio.IsChecked = false;
            softwareAudioIsChecked = false;
        }

        /// <summary>
        /// Uses the same one-second wait; if software transmission is not recorded as on, nothing
        /// is closed.
        /// </summary>
        private async void SoftwareAudioClose_Click(object sender, RoutedEventArgs e)
        {
            await Task.Delay(1000);
            if (!softwareAudioIsChecked) return;
            mainForm.CloseAudioTransmission();
            radioButton_SoftwareAudio.IsChecked = false;
            SoftwareAudioCloseBtn.Visibility = Visibility.Hidden;
            softwareAudioIsChecked = false;
            radioButton_THA.IsEnabled = true;
            mainForm.SoundModel = -1;
        }

        public void ShowSoftwareAudioCloseBtn()
        {
            SoftwareAudioCloseBtn.Visibility = Visibility.Visible;
        }

        public void HiddenSoftwareAudioCloseBtn()
        {
            radioButton_SoftwareAudio.IsChecked = false;
            SoftwareAudioCloseBtn.Visibility = Visibility.Hidden;
            softwareAudioIsChecked = false;
            selectRadioButton = -1;
        }

        private void SoftwareAudio_LearnMoreBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                String lang = LanguageUtil.getLangFlagForSupportWeb();
                Process.Start(String.Format(SOFTWARE_AUDIO_URL, lang));
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Clicking THA while it is already the recorded choice does nothing. If the open fails,
        /// the THB or THC radio recorded in selectRadioButton is checked again. For example, with
        /// selectRadioButton at 2 the THC radio returns to checked and the value stays 2.
        /// </summary>
        private void radioButton_THA_Click(object sender, RoutedEventArgs e)
        {
            if (selectRadioButton == 0)
            {// 0-THA选中;1-THB选中;2-THC选中
                return;
            }
            bool b = mainForm.OpenTHASoundTransmission();
            if (b)
            {
                ShowTHACloseBtn();
                selectRadioButton = 0;
                radioButton_SoftwareAudio.IsEnabled = false;
                mainForm.SoundModel = 2;
            }
            else
            {
                if (selectRadioButton == 1)
                {
                    selectRadioButtonTHB();
                }
                else if (selectRadioButton == 2)
                {
                    selectRadioButtonTHC();
                }
            }
        }

        /// <summary>
        /// Unchecks THA and re-enables software transmission without closing anything, then
        /// restores a recorded THB or THC choice. selectRadioButton is not cleared, so a recorded 0
        /// remains.
        /// </summary>
        public void resetRadioButtonTHA()
        {
            radioButton_SoftwareAudio.IsEnabled = true;
            radioButton_THA.IsChecked = false;
            if (selectRadioButton == 1)
            {
                selectRadioButtonTHB();
            }
            else if (selectRadioButton == 2)
            {
                selectRadioButtonTHC();
            }
        }

        /// <summary>
        /// Stops transmission through the same mainForm call the software close button uses, then
        /// clears the THA state and SoundModel.
        /// </summary>
        private void THAClose_Click(object sender, RoutedEventArgs e)
        {
            mainForm.CloseAudioTransmission();
            radioButton_THA.IsChecked = false;
            radioButton_SoftwareAudio.IsEnabled = true;
            THACloseBtn.Visibility = Visibility.Hidden;
            selectRadioButton = -1;
            mainForm.SoundModel = -1;
        }

        /// <summary>
        /// Resets only this window's THA controls; mainForm and SoundModel are untouched, so no
        /// transmission is closed here.
        /// </summary>
        public void THAClose()
        {
            radioButton_THA.IsChecked = false;
            THACloseBtn.Visibility = Visibility.Hidden;
            selectRadioButton = -1;
        }

        public void ShowTHACloseBtn()
        {
            THACloseBtn.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// These select methods change only checks and flags; they make no open call and show no
        /// close button. selectRadioButtonTHA leaves selectRadioButton unchanged, so calling it
        /// alone does not trigger the early return in radioButton_THA_Click.
        /// </summary>
        public void selectRadioButtonSoftwareAudio()
        {
            radioButton_SoftwareAudio.IsChecked = true;
            softwareAudioIsChecked = true;
        }

        public void selectRadioButtonTHA()
        {
            radioButton_THA.IsChecked = true;
            softwareAudioIsChecked = false;
        }

        public void selectRadioButtonTHB()
        {
            radioButton_THB.IsChecked = true;
            selectRadioButton = 1;
            softwareAudioIsChecked = false;
        }

        public void selectRadioButtonTHC()
        {
            radioButton_THC.IsChecked = true;
            selectRadioButton = 2;
            softwareAudioIsChecked = false;
        }

        /// <summary>
        /// model uses the SoundModel codes: 1 disables THA and 2 disables software transmission.
        /// Any other value changes nothing, and nothing is re-enabled here.
        /// </summary>
        public void isEnableRadioButton(int model)
        {
            if (model == 1) radioButton_THA.IsEnabled = false;
            else if (model == 2) radioButton_SoftwareAudio.IsEnabled = false;
        }

        /// <summary>
        /// THB and THC are enabled only while checked, so once unchecked the user cannot pick them.
        /// Only selectRadioButtonTHB or selectRadioButtonTHC checks them again.
        /// </summary>
        private void RadioButton_THB_Checked(object sender, RoutedEventArgs e)
        {
            this.radioButton_THB.IsEnabled = true;
        }

        private void RadioButton_THB_Unchecked(object sender, RoutedEventArgs e)
        {
            this.radioButton_THB.IsEnabled = false;
        }

        private void RadioButton_THC_Checked(object sender, RoutedEventArgs e)
        {
            this.radioButton_THC.IsEnabled = true;
        }

        private void RadioButton_THC_Unchecked(object sender, RoutedEventArgs e)
        {
            this.radioButton_THC.IsEnabled = false;
        }

        /// <summary>
        /// The shop and help link handlers discard launch errors, so a failed open leaves the
        /// window as it is.
        /// </summary>
        private void THA_GoBuyBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Process.Start(THA_TAOBAO_URL);
            }
            catch (Exception)
            {
            }
        }

        private void THA_LearnMoreBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Process.Start(THA_URL);
            }
            catch (Exception)
            {
            }
        }

        private void THB_GoBuyBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Process.Start(THB_TAOBAO_URL);
            }
            catch (Exception)
            {
            }
        }

        private void THB_LearnMoreBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Process.Start(THB_URL);
            }
            catch (Exception)
            {
            }
        }

        private void THC_GoBuyBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Process.Start(THC_TAOBAO_URL);
            }
            catch (Exception)
            {
            }
        }

        private void THCNoBluetooth_LearnMoreBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                String lang = LanguageUtil.getLangFlagForSupportWeb();
                Process.Start(String.Format(THC_URL_1, lang));
            }
            catch (Exception)
            {
            }
        }

        private void THCBluetooth_LearnMoreBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                String lang = LanguageUtil.getLangFlagForSupportWeb();
                Process.Start(String.Format(THC_URL_2, lang));
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Pressing where this handler is attached lets the user drag the window.
        /// </summary>
        private void Wnd_MouseDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }
    }
}
