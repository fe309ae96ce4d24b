/*
 * Shows a help notice when smart keys are not valid for the running app. ShowWnd builds the
 * message from the main window's key-lock state and the current app name, picks the regional
 * contact panel from Constants.International, then shows the window. The other handlers close the
 * window or open help, group and mail links through the shell.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;
using EvlaZo.BaseWindow;
using EvlaZo.Common;
using EvlaZo.Helper;

namespace EvlaZo.Main.Tips
{
    /// <summary>
    /// SmartKeysInvalidContactStaffWnd.xaml 的交互逻辑
    /// </summary>
    public partial class SmartKeysInvalidContactStaffWnd : SimpleBaseWindow
    {
        private DevicesMainWindow mainForm;
        /// <summary>
        /// Format template; Course_Click fills {0} with the official-web language flag.
        /// </summary>
        private string url = "http://www.vendor{0}.example/evlazo/help/index.php?u=10";

        /// <summary>
        /// The drag dialog is checked first. When it is not visible, both remaining branches make
        /// mainForm the owner, and the startup position then depends on whether that owner can be
        /// seen.
        /// </summary>
        public SmartKeysInvalidContactStaffWnd(DevicesMainWindow mainForm):base(mainForm)
        {
            this.mainForm = mainForm;
            this.ShowInTaskbar = false;
            InitializeComponent();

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
            try
            {
                //显示提示语句
                if (mainForm.IsDeviceConnected() && mainForm.getGameControlMode() != null && mainForm.getGameControlMode().getCurrentAppObject() != null) {

                    // Reached only with a connected device, a game control mode and a current app;
                    // otherwise no key is read and Notice_Tip keeps the text it already had.
                    string appName = mainForm.KeysLock.getAppName(mainForm.getGameControlMode().getCurrentAppObject().getPackName());

                    // There are four messages. Locked with a name uses tip.3 with the name passed
                    // to String.Format, and locked without a name uses tip.4. Unlocked with a name
                    // uses tip.2, and unlocked without one uses tip.1. For example, unlocked with
                    // an empty name gives the plain tip.1 text.
                    if (mainForm.KeysLock.IsGameHotkeyLocked) {
                        if (StringHelper.IsNullOrEmpty(appName))
                        {
                            Notice_Tip.Text = CommonHelper.GetLanguageStr("tg.keymaping.smartkey.offical.help.tip.4");
                        }
                        else
                        {
                            Notice_Tip.Text = String.Format(CommonHelper.GetLanguageStr("tg.keymaping.smartkey.offical.help.tip.3"), appName);
                        }
                    }
                    else
                    {
                        if (!StringHelper.IsNullOrEmpty(appName))
                        {
                            Notice_Tip.Text = String.Format(CommonHelper.GetLanguageStr("tg.keymaping.smartkey.offical.help.tip.2"), appName);
                        }
                        else
                        {
                            Notice_Tip.Text = CommonHelper.GetLanguageStr("tg.keymaping.smartkey.offical.help.tip.1");
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // A failure while building the text is logged with the device serial, which may be
                // null through the ?. chain, and the window is still shown below.
                Log.SystemErr(mainForm?.DevViewModel?.DevModel?.DevSerial, this.GetType().Name, "", "Show Invalid smart keys tip error. " + e.ToString());
            }

            //增加社区链接告知
            if (Constants.International)
            {
                // Exactly one contact panel is visible: the international one when
                // Constants.International is set, otherwise the other.
                Contact_China.Visibility = Visibility.Collapsed;
                Contact_International.Visibility = Visibility.Visible;
            }
            else
            {
                Contact_China.Visibility = Visibility.Visible;
                Contact_International.Visibility = Visibility.Collapsed;
            }
            Show();
        }

        public void CloseWnd()
        {
            Close();
        }

        private void OkBtn_Click(object sender, RoutedEventArgs e)
        {
            CloseWnd();
        }

        private void HideWnd_Click(object sender, RoutedEventArgs e)
        {
            CloseWnd();
        }

        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        private void QQ_Click(object sender, RoutedEventArgs e)
        {
            Process.Start("https://group.vendor.example/join");
        }

        private void Email_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Any exception from launching the mail handler is discarded, so the window stays
                // as it is.
                Process.Start("mailto:support@vendor.example?subject=Ask for help &body=xx");
            }
            catch (Exception)
            {
            }
        }

        private void Course_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                String lang = LanguageUtil.getLangFlagForOfficialWeb();
                Process.Start(String.Format(url, lang));
            }
            catch (Exception)
            {
            }
        }

    }
}
