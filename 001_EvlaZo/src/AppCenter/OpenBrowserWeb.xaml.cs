/*
 * Shows a web page in a WPF window by hosting a CefSharp Chromium browser in a WinForms container
 * named MainGrid. ShowWnd fills the address box, shows the window and calls LoadPage. LoadPage
 * switches the tab control to the loading tab, then creates the browser on first use or reuses it.
 * When the window closes, CloseWnd removes and disposes the browser. For payment pages, an order
 * id is read from the URL's query and reported on opening and again on closing. A window-message
 * hook forwards window moves to the browser host.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.Integration;
using System.Windows.Input;
using System.Windows.Interop;
using EvlaZo.Common;
using EvlaZo.Helper;
using EvlaZo.ViewModel.Public;

namespace EvlaZo.AppCenter
{
    /// <summary>
    /// OpenBrowserWeb.xaml 的交互逻辑
    /// </summary>
    public partial class OpenBrowserWeb : Window
    {

        public bool IsPayPage
        {
            get { return isPayPage; }
            set { isPayPage = value; }
        }

        public string OrderId
        {
            get { return orderId; }
            set { orderId = value; }
        }

        public CefSharp.WinForms.ChromiumWebBrowser WebBrowser
        {
            get { return webBrowser; }
            set { webBrowser = value; }
        }

        /// <summary>
        /// Gives the dispatcher that ShowWnd runs on, and supplies the dialogs from which the owner
        /// is picked in the constructor.
        /// </summary>
        public DevicesMainWindow mainForm = null;

        private bool isPayPage = false;

        /// <summary>
        /// Set only by ShowWnd on payment pages; CloseWnd reports a close only when this is
        /// non-empty.
        /// </summary>
        private string orderId;

        /// <summary>
        /// Null until the first LoadPage and again after CloseWnd, so a later LoadPage builds a
        /// fresh browser; WndProc and the open-in-browser button check it for null.
        /// </summary>
        private CefSharp.WinForms.ChromiumWebBrowser webBrowser = null;

        private const int WM_MOVE = 0x0003;

        public OpenBrowserWeb(DevicesMainWindow mainForm, bool isPayPage)
        {
            this.mainForm = mainForm;
            this.IsPayPage = isPayPage;
            ShowInTaskbar = false;

            InitializeComponent();

            // The hotkey drag dialog owns this window while it is visible; the other two branches
            // both make the main form the owner.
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
                Owner = mainForm;
            }
            // Centres on the screen when the owner is hidden or the main form is minimized, and
            // otherwise on the owner.
            if (!Owner.IsVisible || mainForm.WindowState == WindowState.Minimized)
            {
                WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }
            else
            {
                WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }

            this.SetSelectionAllOnGotFocus(ShowUrl);
        }

        /// <summary>
        /// 输入框全选功能
        /// </summary>
        /// <param name="textbox">输入框</param>
        public void SetSelectionAllOnGotFocus(TextBox textbox)
        {
            // The first click into an unfocused box is swallowed here after focusing it, so the
            // caret is not placed and GotFocus can select all. GotFocus then removes this handler
            // so later clicks place the caret normally, and LostFocus adds it back for the next
            // entry.
            MouseButtonEventHandler OnPreviewMouseDown = (sender, e) =>
            {
                TextBox item = e.Source as TextBox;
                item.Focus();
                e.Handled = true;
            };
            System.Windows.RoutedEventHandler SetPreMouseDown = (sender, e) =>
            {
                TextBox item = e.Source as TextBox;
                item.PreviewMouseDown += OnPreviewMouseDown;
            };
            System.Windows.RoutedEventHandler SelectAllAndRemoveMousePreviewDownEvent = (sender, e) =>
            {
                TextBox item = e.Source as TextBox;
                item.SelectAll();
                item.PreviewMouseDown -= OnPreviewMouseDown;
            };
            textbox.PreviewMouseDown += OnPreviewMouseDown;
            textbox.LostFocus += SetPreMouseDown;
            textbox.GotFocus += SelectAllAndRemoveMousePreviewDownEvent;
        }

        /// <summary>
        /// 运行窗口
        /// </summary>
        /// <param name="url"></param>
        public void ShowWnd(string url)
        {
            // Invoke runs synchronously on the main form's UI thread, so callers on other threads
            // can use this method.
            this.mainForm.Dispatcher.Invoke(delegate
            {
                ShowUrl.Text = url;
                Show();
                mainForm.Focus();
                LoadPage(url);

                if (IsPayPage)
                {
                    // 解析URL获取orderId参数
                    try
                    {
                        NameValueCollection queryParams = System.Web.HttpUtility.ParseQueryString(new Uri(url).Query);
                        OrderId = queryParams["orderId"];
                        if (StringHelper.IsNullOrEmpty(OrderId))
                        {
                            Log.SystemErr("", this.GetType().Name, "", "Invalid order.");
                        }
                        else
                        {
                            // Reports step 1, that the payment window was opened, for this order.
                            AppCenterConstant.uploadPaymentErrorToServer(OrderId, AppCenterConstant.PAYPAL_CLIENT_OPERATION_STEP_1, AppCenterConstant.PAYPAL_CLIENT_OPERATION_ERROR_1, "Open payment window");
                        }
                    }
                    catch (Exception e)
                    {
                        Log.SystemErr("", this.GetType().Name, "", "Failed to parse URL. " + e.ToString());
                    }
                }
            });
        }

        /// <summary>
        /// 隐藏网址内容
        /// </summary>
        public void HideUrlShow()
        {
            URLGrid.Visibility = Visibility.Collapsed;
            _tabShow.Margin = new Thickness(0, 0, 0, 0);
        }

        /// <summary>
        /// 隐藏打开按钮
        /// </summary>
        public void HideBtnOpen()
        {
            OpenBtn.Visibility = Visibility.Collapsed;
            ShowUrl.Margin = new Thickness(0, 0, 0, 0);
        }

        /// <summary>
        /// 加载页面
        /// </summary>
        /// <param name="url"></param>
        private void LoadPage(string url)
        {
            try
            {
                // The loading tab shows first; this method does not switch to the web tab itself.
                ShowLoadingPage();
                if (WebBrowser == null)
                {
                    // On first use the browser is built with the URL, gets the context-menu and
                    // load handlers, and is then added to the container. The load handler receives
                    // this window.
                    WebBrowser = WebBrowserHelper.GetWebBrowser(url);
                    WebBrowser.MenuHandler = new DisableMenuHandler();
                    WebBrowser.LoadHandler = new OpenBrowserWebLoadHandler(this);
                    MainGrid.Controls.Add(WebBrowser);
                }
                else
                {
                    WebBrowser.Load(url);
                }
            }
            catch (Exception ex)
            {
                // An invalid URL is logged, and the window stays on the loading tab.
                Log.SystemErr("", this.GetType().Name, "", "NewsAndHelp - The url is not valid. " + ex.ToString());
            }
        }

        /// <summary>
        /// 关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OpenBrowserWeb_Closed(object sender, EventArgs e)
        {
            // All cleanup runs from the Closed event.
            CloseWnd();
        }

        /// <summary>
        /// 关闭窗口
        /// </summary>
        private void CloseWnd()
        {
            // The control is taken out of the container before it is disposed. Clearing the field
            // stops WndProc and the button handlers from using the disposed browser.
            MainGrid.Controls.Remove(WebBrowser);
            WebBrowserHelper.DisposedBrowser(WebBrowser);
            WebBrowser = null;

            // Reports step 4, that the window was closed, only when ShowWnd found an order id.
            if (IsPayPage && !StringHelper.IsNullOrEmpty(OrderId))
            {
                AppCenterConstant.uploadPaymentErrorToServer(OrderId, AppCenterConstant.PAYPAL_CLIENT_OPERATION_STEP_4, AppCenterConstant.PAYPAL_CLIENT_OPERATION_ERROR_3, "Close payment window");
            }
        }

        private void OpenDefBrowserBtn_Click(object sender, RoutedEventArgs e)
        {
            if (WebBrowser != null)
            {
                // Opens the browser's current address, which may differ from the address box after
                // in-page navigation.
                Process.Start(WebBrowser.Address);
            }
        }

        private void RefreshBtn_Click(object sender, RoutedEventArgs e)
        {
            // Reloads whatever is in the address box, including text the user has edited; an empty
            // box does nothing.
            if (!StringHelper.IsNullOrEmpty(ShowUrl.Text))
            {
                LoadPage(ShowUrl.Text);
            }
        }

        /// <summary>
        /// 判断是否在web页面
        /// </summary>
        /// <returns></returns>
        public bool IsOnWebTab()
        {
            // True when the selected tab is the web tab's position in the items.
            return _tabShow.SelectedIndex == _tabShow.Items.IndexOf(_tabWebShow);
        }

        /// <summary>
        /// 显示web页面
        /// </summary>
        public void ShowWebPage()
        {
            ChangeTab(_tabWebShow);
        }

        /// <summary>
        /// 显示加载页面
        /// </summary>
        public void ShowLoadingPage()
        {
            ChangeTab(_tabLoadingShow);
        }

        /// <summary>
        /// 显示失败页面
        /// </summary>
        public void ShowErrorPage()
        {
            ChangeTab(_tabErrorShow);
        }

        /// <summary>
        /// 改变Tab页
        /// </summary>
        /// <param name="tabItem"></param>
        private void ChangeTab(object tabItem)
        {
            // IndexOf returns -1 for an item that is not in the tab control, and the selection is
            // then left unchanged.
            int index = _tabShow.Items.IndexOf(tabItem);
            if (index > -1)
            {
                _tabShow.SelectedIndex = index;
            }
        }

        //拖动窗口
        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        /// <summary>
        /// 窗口资源加载
        /// </summary>
        /// <param name="e"></param>
        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            // The window handle exists only from this point, so the hook is attached here rather
            // than in the constructor.
            var helper = PresentationSource.FromVisual(this) as HwndSource;
            if (helper != null)
                helper.AddHook(WndProc);
        }

        /// <summary>
        /// 窗口消息处理，设置移动监听
        /// </summary>
        /// <param name="hwnd"></param>
        /// <param name="msg"></param>
        /// <param name="wParam"></param>
        /// <param name="lParam"></param>
        /// <param name="handled"></param>
        /// <returns></returns>
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // Only WM_MOVE is acted on; handled stays false and zero is returned, so every message
            // still gets default processing.
            switch (msg)
            {
                case WM_MOVE:
                    try
                    {
                        if (WebBrowser != null && IsVisible)
                        {
                            // Tells the Chromium host that the window moved. It is skipped while
                            // the window is hidden or the browser is gone.
                            WebBrowser.GetBrowser().GetHost().NotifyMoveOrResizeStarted();
                        }
                    }
                    catch (Exception ex)
                    {
                        Log.SystemErr("", this.GetType().Name, "", "wnd error. " + ex.ToString());
                    }
                    break;
            }

            return IntPtr.Zero;
        }

        private void OpenBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Opens the address-box text in the default browser, and any failure is ignored.
                CommonHelper.OpenDefaultBrowser(ShowUrl.Text);
            }
            catch (Exception) { }
        }
    }
}
