/*
 * Shows a tip about the FIPS algorithm policy, using the same key scheme as the error-fix window
 * but a separate stored flag. The constructor makes the main window the owner and may set Topmost
 * when a device is connected. ShowWnd centers the window on its owner and shows it only when the
 * policy-tip flag for the current key is false. The check box writes that flag, and both buttons
 * close the instance for good.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using EvlaZo.Common;

namespace EvlaZo.Main.Tips
{
    /// <summary>
    /// MD5ErrorFixWnd.xaml 的交互逻辑
    /// </summary>
    public partial class MD5ErrorFixWnd : BaseWindow.SimpleBaseWindow
    {
        private DevicesMainWindow mainForm = null;

        public MD5ErrorFixWnd(DevicesMainWindow mainForm)
            : base(mainForm)
        {
            InitializeComponent();
            ShowInTaskbar = false;

            this.mainForm = mainForm;
            // The owner is the main window in either case. Topmost depends only on a connected
            // device, in the else branch.
            if (mainForm.getGameHotKeyShowWnd() != null && mainForm.getGameHotKeyShowWnd().IsVisible)
            {
                Owner = mainForm;
            }
            else
            {
                if (mainForm.IsDeviceConnected())
                {
                    this.Topmost = true;
                }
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

        /// <summary>
        /// Gives "EvlaZo" when no device is connected. When one is connected, the serial can be
        /// null if the view model chain is incomplete.
        /// </summary>
        private string GetSerial()
        {
            string serial = "EvlaZo";
            if (mainForm.IsDeviceConnected())
            {
                serial = mainForm?.DevViewModel?.DevModel?.DevSerial;
            }


            return serial;
        }

        public void ShowWnd()
        {
            // Reads the policy-tip flag, not the error-tip flag, so this tip and the error-fix tip
            // are silenced independently.
            if(!GlobalSettingValue.getInstance().getFipsAlgorithmPolicyTip(GetSerial()))
            {
                MoveLocation();

                this.Show();
            }
        }

        public void CloseWnd()
        {
            // After closing, this instance cannot be shown again.
            this.Close();

        }

        public void MoveLocation()
        {
            // For example, owner Left 0, Width 1000 and a window width of 400 give Left 300.
            Left = Owner.Left + (Owner.Width - this.Width) / 2;
            Top = Owner.Top + (Owner.Height - this.Height) / 2;
        }

        private void HideWnd_Click(object sender, RoutedEventArgs e)
        {
            CloseWnd();
        }

        private void OkBtn_Click(object sender, RoutedEventArgs e)
        {
            CloseWnd();
        }

        private void NeverNotify_Checked(object sender, RoutedEventArgs e)
        {
            doNeverNotify(true);
        }

        private void NeverNotify_Unchecked(object sender, RoutedEventArgs e)
        {
            doNeverNotify(false);
        }

        private void doNeverNotify(bool flag)
        {
            // The key is recomputed here, so a change in connection state since ShowWnd changes
            // which key is written.
            GlobalSettingValue.getInstance().saveFipsAlgorithmPolicyTip(GetSerial(), flag);
        }

        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }
    }
}
