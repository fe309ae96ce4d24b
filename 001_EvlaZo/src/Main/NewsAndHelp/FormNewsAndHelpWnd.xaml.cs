/*
 * A pop-up window shows the news-and-help web page in an embedded CefSharp browser, placed under
 * the main window's message button. ShowWnd positions and shows it, then calls LoadPage, which
 * switches to a loading tab and checks the address with NetHelper.IsConnectPing. On success
 * LoadPage creates or reloads the browser; otherwise it switches to the error tab. The browser is
 * created once per window and released in CloseWnd, which both the close control and
 * FormNewsAndHelpHandler use.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using CefSharp;
using CefSharp.WinForms;
using HandyControl.Controls;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using EvlaZo.AppCenter;
using EvlaZo.BaseWindow;
using EvlaZo.Common;
using EvlaZo.Control;

using Window = System.Windows.Window;

namespace EvlaZo.Main.NewsAndHelp
{
    /// <summary>
    /// FormNewsAndHelpWnd.xaml 的交互逻辑
    /// </summary>
    public partial class FormNewsAndHelpWnd : SimpleBaseWindow
    {
        private DevicesMainWindow mainForm = null;

        public ChromiumWebBrowser wb { get; set; } = null;

        /// <summary>
        /// Built once in the constructor from the message address plus deviceId, productId and
        /// version query parameters, and used for every load and reload.
        /// </summary>
        private string tempUrl = null;

        public FormNewsAndHelpWnd(DevicesMainWindow mainForm) : base(mainForm)
        {
            this.mainForm = mainForm;
            tempUrl = AppCenterConstant.tgSysMessage + "?deviceId=" + AppCenterConstant.getDeviceId()
               + "&productId=" + AppCenterConstant.getProductId().ToString()
               + "&version=" + AppCenterConstant.getTGVersion();

            InitializeComponent();

            this.ShowInTaskbar = false;
            this.Topmost = true;
            // When the game hotkey drag dialog is visible it becomes the owner; in every other
            // case the main window owns this window.
            if (this.mainForm.getGameHotKeyDragDlg() != null && this.mainForm.getGameHotKeyDragDlg().IsVisible)
            {
                this.Owner = this.mainForm.getGameHotKeyDragDlg();
            }
            else if (this.mainForm.getGameHotKeyShowWnd() != null && this.mainForm.getGameHotKeyShowWnd().IsVisible)
            {
                this.Owner = this.mainForm;
            }
            else
            {
                this.Owner = this.mainForm;
            }
        }

        public void ShowWnd()
        {
            this.moveDialog();
            this.Show();
            // Focus is handed back to the main window right after Show, before the page starts
            // loading.
            this.mainForm.Focus();

            LoadPage();
        }

        private void FormNewsAndHelpWnd_Loaded(object sender, RoutedEventArgs e)
        {
            // handledEventsToo is true, so clicks on HideWnd close the window even when the
            // control marks MouseDown as handled.
            HideWnd.AddHandler(UIElement.MouseDownEvent, new RoutedEventHandler(HideWnd_Click), true);
            changeSizeToDefault();
        }

        public void LoadPage()
        {
            // The async delegate runs as async void. The thread exits at the first await and the
            // rest continues on a thread-pool thread, which is why each UI change goes through
            // Dispatcher.Invoke. The surrounding try still catches exceptions thrown after the
            // await.
            Thread th = new Thread(async delegate ()
            {
                try
                {
                    this.Dispatcher.Invoke((Action)(() =>
                    {
                        ShowLoadingPage();
                    }));
                    bool ret = await NetHelper.IsConnectPing(tempUrl);
                    if (ret)
                    {
                        Thread.Sleep(500);

                        this.Dispatcher.Invoke((Action)(() =>
                        {
                            // The first successful load creates the browser with its menu,
                            // download and load handlers and adds it to MainGrid. Later loads,
                            // such as one from the refresh button, reuse the browser through
                            // wb.Load.
                            if (wb == null)
                            {
                                wb = WebBrowserHelper.GetWebBrowser(tempUrl);
                                wb.MenuHandler = new AppCenterMenuHandler(true);
                                wb.DownloadHandler = new DownLoadFileHandler();
                                wb.LoadHandler = new FormNewsAndHelpLoadHandler(mainForm, wb);
                                MainGrid.Controls.Add(wb);
                            }
                            else
                            {
                                wb.Load(tempUrl);
                            }
                        }));
                    }
                    else
                    {
                        this.Dispatcher.Invoke((Action)(() =>
                        {
                            ShowErrorPage();
                        }));
                    }
                }
                catch (Exception e)
                {
                    Log.SystemErr(mainForm?.DevViewModel?.DevModel?.DevSerial, this.GetType().Name, "", "NewsAndHelp - The url is not valid. " + e.ToString());
                }
            });
            th.IsBackground = true;
            th.Start();
        }

        public bool IsOnWebTab()
        {
            return _tabShow.SelectedIndex == _tabShow.Items.IndexOf(_tabWebShow);
        }

        public void ShowWebPage()
        {
            ChangeTab(_tabWebShow);
        }

        public void ShowLoadingPage()
        {
            ChangeTab(_tabLoadingShow);
        }

        public void ShowErrorPage()
        {
            ChangeTab(_tabErrorShow);
        }

        /// <summary>
        /// An item not in _tabShow gives IndexOf -1 and leaves the selection unchanged.
        /// </summary>
        private void ChangeTab(Object tabItem)
        {
            int pos = _tabShow.Items.IndexOf(tabItem);
            if (pos > -1)
            {
                _tabShow.SelectedIndex = pos;
            }
        }

        /// <summary>
        /// The browser is taken out of MainGrid before WebBrowserHelper.DisposedBrowser receives
        /// it, and only then does the window close.
        /// </summary>
        public void CloseWnd()
        {
            this.Hide();
            MainGrid.Controls.Remove(wb);
            WebBrowserHelper.DisposedBrowser(wb);
            this.Close();
        }

        private void HideWnd_Click(object sender, RoutedEventArgs e)
        {
            CloseWnd();
        }

        private void RefreshBtn_Click(object sender, RoutedEventArgs e)
        {
            LoadPage();
        }

        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        public void changeSizeToDefault()
        {
            this.Width = 500;
            this.Height = 400;
        }

        public void changeSizeToCustom()
        {
            this.Width = 700;
            this.Height = 480;
        }

        /// <summary>
        /// Places the window under the message button. PointToScreen(0,0) gives the button's
        /// top-left in screen pixels, which is divided by GetOSystem.getDpiValue(). With a scaled X
        /// of 1200, Width 500 and a button 40 wide, Left is 1200 - 500 + 20 = 720, so the right
        /// edge sits at the button centre, 1220. Top adds _TopBarPanel.Height to the scaled Y. When
        /// the button is hidden the position is left unchanged.
        /// </summary>
        public void moveDialog()
        {
            if (mainForm != null && mainForm._Message_MainWindow_Top_Btn != null && mainForm._Message_MainWindow_Top_Btn.IsVisible)
            {
                var topright = mainForm._Message_MainWindow_Top_Btn.PointToScreen(new System.Windows.Point(0, 0));
                this.Left = topright.X / GetOSystem.getDpiValue() - this.Width + mainForm._Message_MainWindow_Top_Btn.Width / 2;
                this.Top = topright.Y / GetOSystem.getDpiValue() + mainForm._TopBarPanel.Height;
            }
        }
    }
}
