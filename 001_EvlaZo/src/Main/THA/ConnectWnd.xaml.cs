/*
 * Defines THCSwitchTip, a tip dialog tied to the sound transmission settings windows. The
 * constructor picks as owner the first related window that is visible, then sets a start position.
 * ShowWnd shows either the two domestic labels or the two international labels, depending on
 * Constants.International. Closing with either button also calls into the visible settings window
 * so it resets its radio button.
 */
using EvlaZo.BaseWindow;
using System.Windows;
using System.Windows.Input;
using EvlaZo.ViewModel.Public;
using EvlaZo.Common;
using System.Timers;

namespace EvlaZo.Main.THA
{
    /// <summary>
    /// ThcSwitchTip.xaml 的交互逻辑
    /// </summary>
    public partial class THCSwitchTip : SimpleBaseWindow
    {
        private DevicesMainWindow mainForm;

        public THCSwitchTip(DevicesMainWindow mainForm) : base(mainForm)
        {
            this.mainForm = mainForm;
            this.ShowInTaskbar = false;
            InitializeComponent();
            // Owners are checked in order: hot-key drag dialog, sound transmission settings, the
            // international settings, then the main window. The tip sits over the first of these
            // that is visible.
            if (mainForm.getGameHotKeyDragDlg() != null && mainForm.getGameHotKeyDragDlg().IsVisible)
            {
                base.Owner = mainForm.getGameHotKeyDragDlg();
            }
            else if (mainForm.GetSoundTransmissionSettings() != null && mainForm.GetSoundTransmissionSettings().IsVisible)
            {
                base.Owner = mainForm.GetSoundTransmissionSettings();
            }
            else if (mainForm.GetSoundTransmissionSettingsInternational() != null && mainForm.GetSoundTransmissionSettingsInternational().IsVisible)
            {
                base.Owner = mainForm.GetSoundTransmissionSettingsInternational();
            }
            else if (mainForm.getGameHotKeyShowWnd() != null && mainForm.getGameHotKeyShowWnd().IsVisible)
            {
                base.Owner = mainForm;
            }
            else
            {
                // Topmost is set only on the final fallback path, and only while a device is
                // connected.
                if (mainForm.IsDeviceConnected())
                {
                    this.Topmost = true;
                }
                base.Owner = mainForm;
            }

            // This checks the chosen owner for visibility but the main window for minimization.
            // Either condition centers the tip on the screen.
            if (!base.Owner.IsVisible || mainForm.WindowState == WindowState.Minimized)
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
            // Exactly one pair of labels ends up visible. Collapsed also removes the other pair
            // from the layout, so it takes no space.
            if (Constants.International)
            {
                showLabelChina1.Visibility = Visibility.Collapsed;
                showLabelChina2.Visibility = Visibility.Collapsed;
                showLabelInternational1.Visibility = Visibility.Visible;
                showLabelInternational2.Visibility = Visibility.Visible;
            }
            else
            {
                showLabelChina1.Visibility = Visibility.Visible;
                showLabelChina2.Visibility = Visibility.Visible;
                showLabelInternational1.Visibility = Visibility.Collapsed;
                showLabelInternational2.Visibility = Visibility.Collapsed;
            }

            Show();
        }

        private void CloseWnd()
        {
            // The window closes first. The settings windows are then checked in the same order as
            // in the constructor, and only the first visible one is reset, through
            // resetRadioButtonTHA or resetRadioButtonSoftwareAudio.
            this.Close();
            if(mainForm.GetSoundTransmissionSettings()!= null && mainForm.GetSoundTransmissionSettings().IsVisible)
            {
                mainForm.GetSoundTransmissionSettings().resetRadioButtonTHA();
            }
            else if (mainForm.GetSoundTransmissionSettingsInternational() != null && mainForm.GetSoundTransmissionSettingsInternational().IsVisible)
            {
                mainForm.GetSoundTransmissionSettingsInternational().resetRadioButtonSoftwareAudio();
            }
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            CloseWnd();
        }

        private void OkBtn_Click(object sender, RoutedEventArgs e)
        {
            CloseWnd();
        }
        private void Wnd_MouseDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

    }
}
