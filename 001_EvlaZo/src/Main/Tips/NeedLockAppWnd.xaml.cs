/*
 * A tip for one device serial that offers two help links and a never-notify checkbox. Its owner
 * and placement follow the same rules as the other tips: the hot-key drag dialog owns it when
 * visible, otherwise the main window does, and it centres on the screen if the owner is hidden or
 * the main window is minimised. ShowWnd checks this serial's flag in the global settings and shows
 * nothing when the flag is set. The checkbox writes that flag through doNeverNotify. Closing hides
 * the window so it can be shown again.
 */
using System.Windows;
using System.Windows.Input;
using System.Diagnostics;
using EvlaZo.BaseWindow;
using EvlaZo.Common;

namespace EvlaZo.Main.Tips
{
    /// <summary>
    /// Interaction logic for NeedLockAppWnd.xaml
    /// </summary>
    public partial class NeedLockAppWnd : SimpleBaseWindow
    {
        DevicesMainWindow mainForm = null;
        private string serial;

        /// <summary>
        /// Hyperlink_Click fills the {0} placeholder with a language flag. url2 is filled the same
        /// way in Hyperlink_Click1, from a different flag source.
        /// </summary>
        string url1 = "http://www.vendor-site{0}.example/evlazo/qa/index.php?u=80&t=qa2";
        string url2 = "http://support.vendor-site.example/help/connection{0}/qa-19.html";

        public NeedLockAppWnd(DevicesMainWindow mainForm,string serial) : base(mainForm)
        {
            this.mainForm = mainForm;
            this.serial = serial;
            this.ShowInTaskbar = false;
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

            if (!this.Owner.IsVisible || mainForm.WindowState == WindowState.Minimized)
            {
                this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }
            else
            {
                this.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
        }

        public bool ShowWnd()
        {
            // Returns whether the tip was actually shown. False means the stored flag for this
            // serial suppressed it.
            if (!GlobalSettingValue.getInstance().getLockAppTip(serial))
            {
                this.Show();
                mainForm.Focus();
                return true;
            }

            return false;
        }

        public void CloseWnd()
        {
            this.Hide();
        }

        public void MoveLocation()
        {
            // Centres this window over the hot-key show window, which must exist. Example: Left
            // 100, Width 800 and an own Width of 400 give 100 + (800 - 400) / 2 = 300.
            this.Left = mainForm.getGameHotKeyShowWnd().Left + (mainForm.getGameHotKeyShowWnd().Width - this.Width) / 2;
            this.Top = mainForm.getGameHotKeyShowWnd().Top + (mainForm.getGameHotKeyShowWnd().Height - this.Height) / 2;
        }

        /// <summary>
        /// 不再提示
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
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
            // Saves on each toggle, so unchecking the box lets later ShowWnd calls display the tip
            // again.
            GlobalSettingValue.getInstance().saveLockAppTip(this.serial,flag);
        }

        private void OkBtn_Click(object sender, RoutedEventArgs e)
        {
            CloseWnd();
        }

        private void HideWnd_Click(object sender, RoutedEventArgs e)
        {
            CloseWnd();
        }

        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Any exception from launching the link is caught and dropped, so the click then
                // does nothing more.
                Process.Start(string.Format(url1, LanguageUtil.getLangFlagForOfficialWeb()));
            }
            catch (System.Exception)
            {

            }
        }

        private void Hyperlink_Click1(object sender, RoutedEventArgs e)
        {
            try
            {
                Process.Start(string.Format(url2, LanguageUtil.getLangFlagForSupportWeb()));
            }
            catch (System.Exception)
            {

            }
        }

        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }
    }
}
