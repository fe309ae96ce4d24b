/*
 * Shows a dialog over the main window with a picture chosen by language. The constructor picks the
 * owner and the start position. ShowWnd loads the picture and shows the window. The close and OK
 * buttons both just close it.
 */
using EvlaZo.BaseWindow;
using System.Windows;
using System.Windows.Input;
using EvlaZo.ViewModel.Public;
using System.Windows.Controls;
using EvlaZo.Common;
using System.Management;
using System.Drawing;
using System;
using System.Windows.Media.Imaging;

namespace EvlaZo.Main.SoftwareAudio
{
    /// <summary>
    /// AllowRecordAudioTip.xaml 的交互逻辑
    /// </summary>
    public partial class AllowRecordAudioTip : SimpleBaseWindow
    {
        private DevicesMainWindow mainForm;

        public AllowRecordAudioTip(DevicesMainWindow mainForm) : base(mainForm)
        {
            this.mainForm = mainForm;
            this.ShowInTaskbar = false;
            InitializeComponent();
            // If the hot-key drag dialog is visible it becomes the owner, so the tip appears over
            // it. In every other case the main window owns the tip.
            if (mainForm.getGameHotKeyDragDlg() != null && mainForm.getGameHotKeyDragDlg().IsVisible)
            {
                base.Owner = mainForm.getGameHotKeyDragDlg();
            }
            else if (mainForm.getGameHotKeyShowWnd() != null && mainForm.getGameHotKeyShowWnd().IsVisible)
            {
                base.Owner = mainForm;
            }
            else
            {
                // Topmost is set only on this fallback path, and only while a device is connected.
                if (mainForm.IsDeviceConnected())
                {
                    this.Topmost = true;
                }
                base.Owner = mainForm;
            }

            // The tip centers on the screen when the owner is hidden or the main window is
            // minimized, and on its owner otherwise. WindowStartupLocation only has an effect
            // before the first Show.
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
           
            // The pack URI adds the suffix from LanguageUtil.getPicLangStr() to the file name, so
            // each language loads its own picture from the EvlaZo assembly.
            showImage.Source = new BitmapImage(new Uri("/EvlaZo;component/Resources/Image/pic_allow_tr" + LanguageUtil.getPicLangStr()+ ".png", UriKind.Relative)); 

            Show();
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
            // DragMove lets the user drag the window from where this handler is attached. It
            // expects the left mouse button to be down.
            this.DragMove();
        }
    }
}
