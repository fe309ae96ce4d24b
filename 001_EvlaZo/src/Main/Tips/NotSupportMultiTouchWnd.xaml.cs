/*
 * Displays a localised click-reminder picture in a topmost tip. The constructor chooses its owner
 * and startup position by the same rules as the other tips: the hot-key drag dialog when it is
 * visible, otherwise the main window. The tip centres on the screen when the owner is hidden or
 * the main window is minimised. Closing hides it, so the instance can be shown again.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System;

namespace EvlaZo.Main.Tips
{
    /// <summary>
    /// Interaction logic for NotSupportMultiTouchWnd.xaml
    /// </summary>
    public partial class NotSupportMultiTouchWnd : BaseWindow.SimpleBaseWindow
    {
        DevicesMainWindow mainForm = null;

        public NotSupportMultiTouchWnd(DevicesMainWindow mainForm) : base(mainForm)
        {
            this.mainForm = mainForm;
            this.ShowInTaskbar = false;
            this.Topmost = true;
            InitializeComponent();

            if (!(mainForm.getGameHotKeyDragDlg() is null) && mainForm.getGameHotKeyDragDlg().IsVisible)
            {
                this.Owner = mainForm.getGameHotKeyDragDlg();
            }
            else if (!(mainForm.getGameHotKeyShowWnd() is null) && mainForm.getGameHotKeyShowWnd().IsVisible)
            {
                this.Owner = mainForm;
            }
            else
            {
                if (mainForm.IsDeviceConnected())
                {
                    this.Topmost = true;
                }
                this.Owner = mainForm;
            }

            // The owner cannot be null here, since each branch above assigns it.
            if (!this.Owner.IsVisible || mainForm.WindowState == WindowState.Minimized)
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
            mainForm.Focus();
        }

        public void CloseWnd()
        {
            Hide();
        }

        private void OkBtn_Click(object sender, RoutedEventArgs e)
        {
            CloseWnd();
        }

        private void HideWnd_Click(object sender, RoutedEventArgs e)
        {
            CloseWnd();
        }

        private void NotSupportMultiTouchWnd_Loaded(object sender, RoutedEventArgs e)
        {
            // The pack URI appends a language suffix from LanguageUtil to the base image name, so
            // each language needs its own image in the assembly resources.
            ShowImage.Source = new BitmapImage(new Uri("/EvlaZo;component/Resources/Image/usb_mock_click_remind" + Common.LanguageUtil.getPicLangStr() + ".png", UriKind.Relative));
        }

        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove lets a press on the grid move the window.
            this.DragMove();
        }
    }
}
