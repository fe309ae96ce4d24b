/*
 * Shows a dialog with a language-specific picture that stays open until one of its buttons closes
 * it. The constructor picks the owner: the visible drag dialog first, then the main form. It also
 * forces the window topmost in the fallback branch when a device is connected. Pressing the mouse
 * anywhere on the window drags it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using EvlaZo.BaseWindow;
using EvlaZo.Common;

namespace EvlaZo.Main.SoftwareAudio
{
    /// <summary>
    /// AudioAuthorizationTip.xaml 的交互逻辑
    /// </summary>
    public partial class AudioAuthorizationTip : SimpleBaseWindow
    {
        private DevicesMainWindow mainForm;
        public AudioAuthorizationTip(DevicesMainWindow mainForm) : base(mainForm)
        {
            this.mainForm = mainForm;
            this.ShowInTaskbar = false;

            InitializeComponent();

            // The drag dialog owns the tip only while it is visible. Otherwise the main form does.
            if (mainForm.getGameHotKeyDragDlg() != null && mainForm.getGameHotKeyDragDlg().IsVisible)
            {
                Owner = mainForm.getGameHotKeyDragDlg();
            }
            else if (mainForm.getGameHotKeyShowWnd() != null && mainForm.getGameHotKeyShowWnd().IsVisible)
            {
                Owner = (DevicesMainWindow)mainForm;
            }
            else
            {
                // Only in this fallback branch, and only with a device connected, is the tip made
                // topmost.
                if (mainForm.IsDeviceConnected()) this.Topmost = true;
                Owner = (DevicesMainWindow)mainForm;
            }

            // Centring on a hidden or minimized owner would put the tip out of view, so the screen
            // centre is used.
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
            // The picture name ends in the suffix from LanguageUtil, so each call reloads the
            // image for the current language from the EvlaZo assembly's resources.
            this.showImage.Source = new BitmapImage(new Uri("/EvlaZo;component/Resources/Image/pic_allow_tr" + LanguageUtil.getPicLangStr() + ".png", UriKind.Relative));
            this.Show();
        }
        public void CloseWnd()
        {
            this.Close();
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
            // DragMove lets the user reposition the window by pressing on it, and only works while
            // the left mouse button is held.
            DragMove();
        }
    }
}
