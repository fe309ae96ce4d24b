/*
 * Shows a help window for the FIPS error, with links to guides and web searches about turning the
 * policy off. The constructor makes the main window the owner and may set Topmost when a device is
 * connected. ShowWnd checks the never-notify flag stored under the key from GetSerial, centers the
 * window over its owner and shows it. The check box writes that flag under the same key. Closing
 * ends the instance, so a new one is needed to show the window again.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using EvlaZo.Common;

namespace EvlaZo.Main.Tips
{
    /// <summary>
    /// FIPS 错误修复教程弹窗
    /// </summary>
    public partial class MD5ErrorFixPageWnd : BaseWindow.SimpleBaseWindow
    {
        private DevicesMainWindow mainForm = null;
        /// <summary>
        /// Guide links used by Hyperlink_Click1. The first two serve the non-international build
        /// and the last two the international build, each in a Chinese and an English variant.
        /// </summary>
        string fips_fix_url_zh = "https://jingyan.baidu.com/article/48a4205718898fa92425049c.html";

        string fips_fix_url_en = "http://www.netchannelz.com/2014/03/how-enabledisable-fips-cryptography-in.html";
        string inter_fips_fix_url_zh = "https://zh.gouma.org/Windows/Why-You-Shouldnt-Enable-FIPS-compliant-Encryption-on-Windows/";
        string inter_fips_fix_url_en = "https://docs.trendmicro.com/all/ent/sc/v3.0/en-US/cmcolh/t_fips.html";

        public MD5ErrorFixPageWnd(DevicesMainWindow mainForm)
             : base(mainForm)
        {
            InitializeComponent();

            this.ShowInTaskbar = false;

            this.mainForm = mainForm;

            // Both branches make the main window the owner. Only the fallback branch may also set
            // Topmost, and only when a device is connected.
            if (mainForm.getGameHotKeyShowWnd() != null
                && mainForm.getGameHotKeyShowWnd().IsVisible)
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

            // A hidden owner or a minimized main window gives a screen-centered start. Otherwise
            // the window starts centered over the owner.
            if (!Owner.IsVisible || mainForm.WindowState == WindowState.Minimized)
            {
                this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }
            else
            {
                WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
        }

        /// <summary>
        /// "EvlaZo" is the key used when no device is connected. When a device is connected, any
        /// link in the null-conditional chain can make the result null, and that null is passed to
        /// the settings store unchanged.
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
            // A true flag for this key means never notify, so nothing is shown. The position is
            // set before Show, so the window appears already centered.
            if (!GlobalSettingValue.getInstance().getFipsAlgorithmErrorTip(GetSerial()))
            {
                MoveLocation();

                this.Show();
            }
        }


        public void CloseWnd()
        {
            // A closed WPF window cannot be shown again, so callers need a new instance after
            // this.
            this.Close();
        }

        public void MoveLocation()
        {
            // Centers on the owner's outer bounds. For example, owner Top 50, Height 600 and a
            // window height of 200 give Top 250.
            Left = Owner.Left + (Owner.Width - this.Width) / 2;
            Top = Owner.Top + (Owner.Height - this.Height) / 2;
        }

        private void HideWnd_Click(object sender, RoutedEventArgs e)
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
            // The key is read again at save time. If a device connects or disconnects while the
            // window is open, the flag is written under a different key than the one ShowWnd
            // checked.
            GlobalSettingValue.getInstance().saveFipsAlgorithmErrorTip(GetSerial(), flag);
        }

        private void Hyperlink_Click1(object sender, RoutedEventArgs e)
        {
            try
            {
                // Language is checked first and then the build flag, which picks one of the four
                // guide links.
                if (LanguageUtil.isChinese())
                {
                    if (Constants.International)
                    {
                        // Any exception from launching is caught and ignored, so a failed launch
                        // just does nothing visible.
                        Process.Start(inter_fips_fix_url_zh);
                    }
                    else
                    {
                        Process.Start(fips_fix_url_zh);
                    }
                }
                else
                {
                    if (Constants.International)
                    {
                        Process.Start(inter_fips_fix_url_en);
                    }
                    else
                    {
                        Process.Start(fips_fix_url_en);
                    }
                }
            }
            catch (System.Exception)
            {
            }
        }

        private void Hyperlink_Click2(object sender, RoutedEventArgs e)
        {
            try
            {
                // Checks the build flag first and then the language, the reverse order of
                // Hyperlink_Click1. The build flag picks the search service and the language picks
                // the query text.
                if (Constants.International)
                {
                    if (LanguageUtil.isChinese())
                    {
                        Process.Start("https://www.google.com/search?q=windows%E5%A6%82%E4%BD%95%E5%85%B3%E9%97%ADfips");
                    }
                    else
                    {
                        Process.Start("https://www.google.com/search?q=How+to+turn+off+fips+in+windows");
                    }
                }
                else
                {
                    if (LanguageUtil.isChinese())
                    {
                        Process.Start("https://www.baidu.com/s?wd=windows%E5%A6%82%E4%BD%95%E5%85%B3%E9%97%ADfips");
                    }
                    else
                    {
                        Process.Start("https://www.baidu.com/s?wd=How%20to%20turn%20off%20fips%20in%20windows");
                    }
                }
            }
            catch (System.Exception)
            {
            }
        }

        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Pressing on the grid drags the whole window.
            DragMove();
        }
    }
}
