/*
 * Shows a confirmation dialog whose OK, Cancel and close buttons all just close it. The
 * constructor picks the owner and start position. ShowWnd only shows the window.
 */
using EvlaZo.BaseWindow;
using System.Windows;
using System.Windows.Input;
using EvlaZo.ViewModel.Public;

namespace EvlaZo.Main.THA
{
    /// <summary>
    /// THAConnectConfirmWnd.xaml 的交互逻辑
    /// </summary>
    public partial class THAConnectConfirmWnd : SimpleBaseWindow
    {
        private DevicesMainWindow mainForm;

        public THAConnectConfirmWnd(DevicesMainWindow mainForm) : base(mainForm)
        {
            this.mainForm = mainForm;
            this.ShowInTaskbar = false;
            InitializeComponent();
            // A visible hot-key drag dialog becomes the owner. In every other case the main window
            // owns the dialog. It is made topmost only on the last branch, and only while a device
            // is connected.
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
                if (mainForm.IsDeviceConnected())
                {
                    this.Topmost = true;
                }
                base.Owner = mainForm;
            }

            // The dialog centers on the screen when the owner is hidden or the main window is
            // minimized, and on its owner otherwise.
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
        private void CancelBtn_Click(object sender, RoutedEventArgs e)
        {
            CloseWnd();
        }

        private void Wnd_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove starts dragging the window and expects the left mouse button to be held.
            this.DragMove();
        }

    }
}
