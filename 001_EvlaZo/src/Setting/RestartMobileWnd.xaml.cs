/*
 * A confirmation window for restarting the connected mobile device: it takes the main window from
 * the settings window that opens it, and OK closes the window and then asks the main window's
 * connection manager to reboot the device. Cancel and the hide button only close it, and since
 * CloseWnd really closes the window rather than hiding it, a closed instance cannot be shown
 * again.
 */
using HandyControl.Controls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using EvlaZo.ViewModel;

namespace EvlaZo.Setting
{
    public partial class RestartMobileWnd : EvlaZo.BaseWindow.SimpleBaseWindow
    {
        private DevicesMainWindow mainForm = null;
        public RestartMobileWnd(SoftwareSetting settingForm) : base(settingForm)
        {
            this.InitializeComponent();
            this.ShowInTaskbar = false;
            mainForm = settingForm.MainWindow;
            this.Owner = settingForm;
            this.WindowStartupLocation = WindowStartupLocation.CenterOwner;
        }

        public void ShowWnd()
        {
            this.Show();
        }

        public void CloseWnd()
        {
            this.Close();
        }

        #region 基本功能
        private void RestartMobileWnd_Loaded(object sender, RoutedEventArgs e)
        {
            // Registered with handledEventsToo set to true, so each click handler still runs when
            // something else has already marked the Click event handled.
            hideWnd.AddHandler(Button.ClickEvent, new RoutedEventHandler(HideWnd_Click), true);
            okBtn.AddHandler(Button.ClickEvent, new RoutedEventHandler(OkBtn_Click), true);
            cancelBtn.AddHandler(Button.ClickEvent, new RoutedEventHandler(CancelBtn_Click), true);
        }

        private void HideWnd_Click(object sender, RoutedEventArgs e)
        {
            this.CloseWnd();
        }

        private void CancelBtn_Click(object sender, RoutedEventArgs e)
        {
            this.CloseWnd();
        }

        private void OkBtn_Click(object sender, RoutedEventArgs e)
        {
            this.CloseWnd();
            // The reboot is skipped without any message when there is no main window or no device
            // is connected, and the window is already closed by then.
            if (mainForm != null && mainForm.IsDeviceConnected())
            {
                mainForm.ConnectControlManager.RebootDev();
            }

        }

        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }
        #endregion

    }
}
