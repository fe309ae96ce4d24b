/*
 * Shows a projection notice with a "never notify" checkbox and two help links. Checking or
 * unchecking the box saves a per-serial flag through GlobalSettingValue straight away. Each link
 * fills a URL template with a language flag and opens it. Closing only hides the window, so the
 * same instance can be shown again. One constructor attaches the window to the main window, using
 * the same owner rules as the other tips; the other attaches it to the settings window.
 */
using System;
using System.Windows;
using System.Windows.Input;
using EvlaZo.Setting;

namespace EvlaZo.Main.Tips
{
    public partial class ProjectionNoticeWnd : BaseWindow.SimpleBaseWindow
    {
        /** 启动主窗体对象 */
        private DevicesMainWindow mainForm = null;

        private string serial;

        /// <summary>
        /// {0} is filled by getLangFlagForOfficialWeb for url1 and by getLangFlagForSupportWeb for
        /// url2.
        /// </summary>
        private string url1 = "http://www.vendor{0}.example/evlazo/qa/index.php?u=80&t=qa2";
        private string url2 = "http://support.vendor.example/help/connection{0}/qa-19.html";

        public ProjectionNoticeWnd(DevicesMainWindow mainForm, string serial) : base(mainForm)
        {
            this.mainForm = mainForm;
            this.serial = serial;

            //把任务栏里的图标去掉
            this.ShowInTaskbar = false;
            InitializeComponent();

            if (mainForm.getGameHotKeyDragDlg() != null && mainForm.getGameHotKeyDragDlg().IsVisible)
            {
                Owner = mainForm.getGameHotKeyDragDlg();
            }
            else if (mainForm.getGameHotKeyShowWnd() != null && mainForm.getGameHotKeyShowWnd().IsVisible)
            {
                Owner = mainForm;
            }
            else
            {
                if (mainForm.IsDeviceConnected())
                {
                    Topmost = true;
                }
                Owner = mainForm;
            }

            if (!Owner.IsVisible || mainForm.WindowState == WindowState.Minimized)
            {
                this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }
            else
            {
                this.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
        }

        /// <summary>
        /// Takes mainForm from the settings window, so ShowWnd and MoveLocation still have a main
        /// form. The window is always centred on the settings window.
        /// </summary>
        public ProjectionNoticeWnd(SoftwareSetting settingForm, string serial) : base(settingForm)
        {
            this.mainForm = settingForm.MainWindow;
            this.serial = serial;

            //把任务栏里的图标去掉
            this.ShowInTaskbar = false;
            InitializeComponent();

            Owner = settingForm;
            this.WindowStartupLocation = WindowStartupLocation.CenterOwner;
        }

        public void ShowWnd()
        {
            Show();
            // Focus returns to the main form after showing, so the notice does not keep keyboard
            // focus.
            mainForm.Focus();
        }

        public void CloseWnd()
        {
            // Hides instead of closing, so ShowWnd can reuse this instance.
            Hide();
        }

        /** 移动窗口到新的启动位置 */
        public void MoveLocation()
        {
            Left = mainForm.getGameHotKeyShowWnd().Left
                           + (mainForm.getGameHotKeyShowWnd().Width - this.Width) / 2;
            Top = mainForm.getGameHotKeyShowWnd().Top
                           + (mainForm.getGameHotKeyShowWnd().Height - this.Height) / 2;
        }

        //记住,保存
        private void NeverNotify_Checked(object sender, RoutedEventArgs e)
        {
            doNeverNotify(true);
        }

        //忘记,删除
        private void NeverNotify_Unchecked(object sender, RoutedEventArgs e)
        {
            doNeverNotify(false);
        }

        /// <summary>
        /// True when checked and false when unchecked. The flag is stored against this window's
        /// serial.
        /// </summary>
        private void doNeverNotify(bool flag)
        {
            EvlaZo.Common.GlobalSettingValue.getInstance().saveProjectionLockAppTip(serial, flag);
        }

        private void OkBtn_Click(object sender, RoutedEventArgs e)
        {
            CloseWnd();
        }

        //隐藏按钮
        private void HideWnd_Click(object sender, RoutedEventArgs e)
        {
            CloseWnd();
        }

        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Launch failures are ignored; the link then simply does nothing.
                System.Diagnostics.Process.Start(string.Format(url1, EvlaZo.Common.LanguageUtil.getLangFlagForOfficialWeb()));
            }
            catch (Exception)
            {
            }
        }

        private void Hyperlink_Click1(object sender, RoutedEventArgs e)
        {
            try
            {
                System.Diagnostics.Process.Start(string.Format(url2, EvlaZo.Common.LanguageUtil.getLangFlagForSupportWeb()));
            }
            catch (Exception)
            {
            }
        }

        // 拖动窗口
        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();//左键移动程序
        }
    }
}
