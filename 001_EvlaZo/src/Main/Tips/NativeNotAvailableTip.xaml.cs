/*
 * Shows a localised reminder picture in a topmost tip window. The constructor picks the owner: the
 * hot-key drag dialog when it is visible, otherwise the main window. It centres the tip on that
 * owner, or on the screen when the owner is hidden or the main window is minimised. Closing only
 * hides the window, so ShowWnd can display the same instance again. The picture is set when the
 * window loads.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System;


namespace EvlaZo.Main.Tips
{
    /// <summary>
    /// Interaction logic for NativeNotAvailableTip.xaml
    /// </summary>
    public partial class NativeNotAvailableTip : BaseWindow.SimpleBaseWindow
    {
        DevicesMainWindow mainForm = null;

        public NativeNotAvailableTip(DevicesMainWindow mainForm) : base(mainForm)
        {
            this.mainForm = mainForm;
            this.ShowInTaskbar = false;
            this.Topmost = true;
            InitializeComponent();

            // The owner is chosen once, here. A dialog that becomes visible later does not change
            // it.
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
            // Show activates the tip, and focus is then requested for the main window.
            Show();
            mainForm.Focus();
        }

        public void CloseWnd()
        {
            // Hiding keeps the instance reusable, because a closed WPF window cannot be shown
            // again.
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
            ChangeReminderPicture();
        }

        public void ChangeReminderPicture()
        {
            // This is a relative pack URI into the "EvlaZo" assembly, so the resource must exist
            // there for every language suffix.
            ShowImage.Source = new BitmapImage(new Uri("/EvlaZo;component/Resources/Image/switch_to_projection" + Common.LanguageUtil.getPicLangStr() + ".png", UriKind.Relative));
        }

        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }
    }
}
