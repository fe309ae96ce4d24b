/*
 * Shows a tip window that lists ways to improve the connection for the current device. The
 * constructor chooses the owner and where the window starts, and collapses every row. ShowWnd
 * calls CheckShowUI, which tests the device state, reveals only the rows that apply and styles
 * each one by its position. The window is shown only when at least one row applies. Clicking a row
 * opens a help URL in the system's default handler. The multi-touch row opens a separate tip
 * window instead.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using EvlaZo.Main.Help;
using EvlaZo.Common;
using EvlaZo.Helper;
using EvlaZo.AppCenter;
using EvlaZo.ViewModel;

namespace EvlaZo.Main.Tips
{
    public partial class OptimizeReferenceWnd : BaseWindow.SimpleBaseWindow
    {
        /** 内置浏览器窗口 */
        private OpenBrowserWeb browserWeb;
        /// <summary>
        /// When openHelpPage finds this set, it closes it and clears it first.
        /// </summary>
        public OpenBrowserWeb BrowserForm
        {
            get { return this.browserWeb; }
            set { this.browserWeb = value; }
        }

        /** 启动主窗体对象 */
        private DevicesMainWindow mainForm = null;


        /// <summary>
        /// Owner rules: if the hotkey drag dialog is visible, it becomes the owner. Otherwise, if
        /// the hotkey show window is visible, the main form is the owner and the window is not made
        /// topmost. In every other case the main form is the owner, and the window is made topmost
        /// if a device is connected.
        /// </summary>
        public OptimizeReferenceWnd(DevicesMainWindow mainForm, string deviceName) : base(mainForm)
        {
            this.mainForm = mainForm;

            InitializeComponent();

            //把任务栏里的图标去掉
            this.ShowInTaskbar = false;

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

            // Centring on a hidden or minimised owner would place the window out of view, so in
            // that case it is centred on the screen.
            if (!Owner.IsVisible || mainForm.WindowState == WindowState.Minimized)
            {
                this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }
            else
            {
                this.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }

            titleLabel.Text = deviceName;

            // Every row starts collapsed; CheckShowUI makes visible only the rows whose condition
            // holds.
            this.HideAllRows();
        }

        /// <summary>
        /// Returns false and never shows the window when CheckShowUI finds nothing to report, such
        /// as when no device is connected.
        /// </summary>
        public bool ShowWnd()
        {
            if (this.CheckShowUI())
            {
                Show();
                return true;
            }
            return false;
        }

        public void CloseWnd()
        {
            Close();
        }

        /** 移动窗口到新的启动位置 */
        public void MoveLocation()
        {
            // Centres this window over the hotkey show window, which must not be null here.
            // Example: with Left 100, Width 800 and this.Width 400, Left becomes 100 + (800 - 400)
            // / 2 = 300.
            Left = mainForm.getGameHotKeyShowWnd().Left
                           + (mainForm.getGameHotKeyShowWnd().Width - this.Width) / 2;
            Top = mainForm.getGameHotKeyShowWnd().Top
                           + (mainForm.getGameHotKeyShowWnd().Height - this.Height) / 2;
        }

        //隐藏按钮
        private void HideWnd_Click(object sender, RoutedEventArgs e)
        {
            CloseWnd();
        }

        /// <summary>
        /// 统计需要的项数
        /// </summary>
        /// <returns>大于0时，需要展示</returns>
        private bool CheckShowUI()
        {
            // recordNum counts the rows revealed so far, and each row's position picks its style.
            // Example: with no multi-touch, ADB not in high-speed mode, no JPEG, no SFC, software
            // decoding off and GDI rendering on, Grid1, Grid2 and Grid4 get styles 1, 2 and 3, and
            // the method returns true.
            if (mainForm.IsDeviceConnected())
            {
                int recordNum = 0;
                // The multi-touch row applies only outside special mode and only when the device
                // lacks multi-touch. Its text changes depending on whether the multi-support
                // callback has arrived.
                if (!mainForm.IsSpecialMode())
                {
                    if (!mainForm.DevViewModel.DevModel.DevSupportMultiTouch)
                    {
                        if (!mainForm.IsMultiSupportCallback)
                        {
                            this.OptimizationItem1.Content = CommonHelper.GetLanguageStr("tg.setting.optimize.condition.1.1");
                        }
                        else
                        {
                            this.OptimizationItem1.Content = CommonHelper.GetLanguageStr("tg.setting.optimize.condition.1");
                        }
                        Log.UserInfo(mainForm?.DevViewModel?.DevModel?.DevSerial, GetType().Name, "", "Show MultiTouch problem.");
                        recordNum++;
                        UpdateShowBackground(ItemGrid1, recordNum);
                    }
                }

                bool jpegMode = mainForm.IsProjectionJPEG();
                // A single ADB-speed row is shown: ItemGrid5 in JPEG mode, otherwise ItemGrid2.
                // Both of their clicks open help code 1041.
                if (!mainForm.GetDeviceManagerObj().CheckADBHighSpeedMode())
                {
                    recordNum++;
                    UpdateShowBackground(jpegMode ? ItemGrid5 : ItemGrid2, recordNum);
                }

                // Outside JPEG mode, an SFC encoder shows only row 3 and skips the decoder and GDI
                // checks. Otherwise the software-decoder row and the GDI row can both appear. In
                // JPEG mode only the GDI row is checked.
                if (!jpegMode)
                {
                    if (mainForm.IsScreenEncoderSFC())
                    {
                        recordNum++;
                        UpdateShowBackground(ItemGrid3, recordNum);
                    }
                    else
                    {
                        if (mainForm.IsScreenDecoderSoftware())
                        {
                            recordNum++;
                            UpdateShowBackground(ItemGrid6, recordNum);
                        }
                        if (mainForm.IsRenderModeGDI())
                        {
                            recordNum++;
                            UpdateShowBackground(ItemGrid4, recordNum);
                        }
                    }
                }
                else
                {
                    if (mainForm.IsRenderModeGDI())
                    {
                        recordNum++;
                        UpdateShowBackground(ItemGrid4, recordNum);
                    }
                }

                // 判断机型是否只有双点触控
                if (this.checkOnlyTwoPointsByModel())
                {
                    recordNum++;
                    UpdateShowBackground(ItemGrid7, recordNum);
                }

                // Returns false when a device is connected but no condition held.
                if (recordNum > 0)
                {
                    return true;
                }
            }

            return false;
        }

        // 判断是否为特殊机型 （只有双点触控的机型）
        private bool checkOnlyTwoPointsByModel()
        {
            // Exact, case-sensitive match against the listed model strings. Returns false when
            // disconnected or when the model is null or empty.
            bool res = false;

            if (mainForm.IsDeviceConnected())
            {
                string devModel = mainForm?.DevViewModel?.DevModel?.DevModel;
                if (!StringHelper.IsNullOrEmpty(devModel))
                {
                    switch (devModel)
                    {
                        case "pra-al00x":
                        case "pra-al00":
                        case "bln-al10":
                        case "lld-al10":
                        case "sht-w09":
                        case "vivo x7":
                        case "huawei nxt-al10":
                            {
                                res = true;
                                break;
                            }
                    }
                }
            }

            return res;
        }

        private void HideAllRows()
        {
            ItemGrid1.Visibility = Visibility.Collapsed;
            ItemGrid2.Visibility = Visibility.Collapsed;
            ItemGrid3.Visibility = Visibility.Collapsed;
            ItemGrid4.Visibility = Visibility.Collapsed;
            ItemGrid5.Visibility = Visibility.Collapsed;
            ItemGrid6.Visibility = Visibility.Collapsed;
            ItemGrid7.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// At most five rows can be counted: the multi-touch row, one ADB row, the software-decoder
        /// and GDI rows, and the model row. Cases 1 to 5 therefore cover every position. Only a
        /// grid with exactly one child is styled and shown. SetResourceReference keeps the style
        /// tied to the resource key, so later changes to that resource still apply. Errors are
        /// logged and rethrown to the caller.
        /// </summary>
        private void UpdateShowBackground(Grid grid, int num)
        {
            try
            {
                if (grid.Children.Count == 1)
                {
                    Button button = grid.Children[0] as Button;
                    switch (num)
                    {
                        case 1:
                            button.SetResourceReference(StyleProperty, "Optimize_Button1");
                            break;
                        case 2:
                            button.SetResourceReference(StyleProperty, "Optimize_Button2");
                            break;
                        case 3:
                            button.SetResourceReference(StyleProperty, "Optimize_Button3");
                            break;
                        case 4:
                            button.SetResourceReference(StyleProperty, "Optimize_Button4");
                            break;
                        case 5:
                            button.SetResourceReference(StyleProperty, "Optimize_Button5");
                            break;
                    }
                    grid.Visibility = Visibility.Visible;
                }
            }
            catch (Exception ex)
            {
                Log.SystemErr(mainForm?.DevViewModel?.DevModel?.DevSerial, GetType().Name, "", "OptimizeReference modiy bgui error. " + ex.ToString());
                throw;
            }
        }

        /// <summary>
        /// Holds at most one multi-touch tip window; ShowMultiTouchWnd closes the previous one
        /// before opening another.
        /// </summary>
        private NotSupportMultiTouchWnd tipForNotSupportMultiTouch;

        //打开相应问题描述的帮助页面
        private void OptimizationItem1_Click(object sender, RoutedEventArgs e)
        {
            openHelpPage(1012);
        }

        private void OptimizationItem2_Click(object sender, RoutedEventArgs e)
        {
            openHelpPage(1041);
        }

        private void OptimizationItem3_Click(object sender, RoutedEventArgs e)
        {
            openHelpPage(1044);
        }

        private void OptimizationItem4_Click(object sender, RoutedEventArgs e)
        {
            openHelpPage(1043);
        }

        //lowspeed
        private void OptimizationItem5_Click(object sender, RoutedEventArgs e)
        {
            // The low-speed row shown in JPEG mode opens the same help code as row 2.
            openHelpPage(1041);
        }

        //dech264_soft
        private void OptimizationItem6_Click(object sender, RoutedEventArgs e)
        {
            openHelpPage(1042);
        }

        private void OptimizationItem7_Click(object sender, RoutedEventArgs e)
        {
            ShowMultiTouchWnd();
        }

        /// <summary>
        /// Closing the old tip before creating a new one keeps repeated clicks from stacking
        /// several windows.
        /// </summary>
        private void ShowMultiTouchWnd()
        {
            if (tipForNotSupportMultiTouch != null)
            {
                tipForNotSupportMultiTouch.CloseWnd();
                tipForNotSupportMultiTouch = null;
            }

            tipForNotSupportMultiTouch = new NotSupportMultiTouchWnd(mainForm);
            tipForNotSupportMultiTouch.ShowWnd();
        }

        /// <summary>
        /// Does nothing unless a device is connected. It looks up the URL for the code and the
        /// device's vendor ID, using 2717 in place of 18D1. A null or empty URL is skipped. If
        /// launching the URL fails, the error is swallowed, so the click simply has no effect.
        /// </summary>
        private void openHelpPage(int code)
        {
            Log.UserInfo(mainForm?.DevViewModel?.DevModel?.DevSerial, GetType().Name, "", "OptimizeReference - openHelpPage. code=" + code.ToString());

            if (mainForm.IsDeviceConnected())
            {
                // 打开帮助页面前先关闭已打开的帮助页面
                if (this.BrowserForm != null)
                {
                    BrowserForm.Close();
                    BrowserForm = null;
                }

                string devVid = mainForm?.DevViewModel?.DevModel?.DevVid;
                if (devVid == "18D1")
                {
                    devVid = "2717";
                }

                string url = ConnectHelp.Instance.getHelpUrl(code, devVid);
                if (!StringHelper.IsNullOrEmpty(url))
                {
                    try
                    {
                        System.Diagnostics.Process.Start(url);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        // 拖动窗口
        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove moves the window while the left mouse button stays pressed.
            DragMove();//左键移动程序
        }
    }
}
