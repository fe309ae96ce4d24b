/*
 * Shows a notice for one device serial, with a never-notify check box and a help link. Checking or
 * unchecking the box stores the choice for that serial through GlobalSettingValue straight away.
 * The choice is therefore kept however the window is then closed. The hyperlink opens a help page
 * whose address includes a language flag.
 */
using EvlaZo.BaseWindow;
using System.Windows;
using System.Windows.Input;
using EvlaZo.Common;
using System.Management;
using System;
using System.Windows.Controls;
using EvlaZo.ViewModel.Public;
using System.Timers;

namespace EvlaZo.Main.THA
{
    /// <summary>
    /// THANeedLockAppWnd.xaml 的交互逻辑
    /// </summary>
    public partial class THANeedLockAppWnd : SimpleBaseWindow
    {
        private DevicesMainWindow mainForm = null;
        /// <summary>
        /// Device serial under which the never-notify choice is stored.
        /// </summary>
        string serial;

        /// <summary>
        /// The {0} placeholder is filled with LanguageUtil.getLangFlagForOfficialWeb() when the
        /// link is clicked.
        /// </summary>
        string url = "http://www.vendor{0}.example/evlazo/qa/index.php?u=80&t=qa2";

        public THANeedLockAppWnd(DevicesMainWindow mainForm, string serial) : base(mainForm)
        {
            this.mainForm = mainForm;

            this.serial = serial;
            this.ShowInTaskbar = false;

            InitializeComponent();
            // A visible hot-key drag dialog owns the notice. Otherwise the main window does, with
            // Topmost set only on the last branch while a device is connected.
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

            // This window always centers on its owner; there is no screen-centered fallback here.
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
        }

        public void CloseWnd()
        {
            this.Close();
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
             GlobalSettingValue.getInstance().saveThaLockAppTip(serial,flag);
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
                // Any failure from Process.Start is dropped, and the window stays open.
                System.Diagnostics.Process.Start(string.Format(url, LanguageUtil.getLangFlagForOfficialWeb()));
            }
            catch (System.Exception excep)
            {
            }

        }

        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

    }
}
