/*
 * Shows an online chat page inside an embedded Chromium browser, switching one tab control between
 * loading, web and error tabs. The constructor builds the chat address from the current language
 * and an International flag, then chooses the window's owner and start position. ShowWnd shows the
 * window and calls LoadPage, which checks connectivity on a background thread and sends every UI
 * change back through the Dispatcher. The browser is created on the first successful load and
 * reused on later ones, and CloseWnd detaches and disposes it before closing.
 */
using CefSharp;
using CefSharp.WinForms;
using EvlaZo.AppCenter;
using EvlaZo.BaseWindow;
using EvlaZo.Common;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace EvlaZo.Main.OnlineService
{
    public partial class OnlineServiceWnd : SimpleBaseWindow
    {
        private DevicesMainWindow mainForm = null;
        private string tempUrl;

        public OnlineServiceWnd(DevicesMainWindow mainForm) : base(mainForm)
        {
            this.mainForm = mainForm;
            if (Constants.International)
            {
                // The two branches differ only in the number after (department).
                tempUrl = "https://ocs.support.example:8443/index.php/" + LanguageUtil.getCurrentLanguage() + "/chat/start/(theme)/1/(department)/4";
            }
            else
            {
                tempUrl = "https://ocs.support.example:8443/index.php/" + LanguageUtil.getCurrentLanguage() + "/chat/start/(theme)/1/(department)/2";
            }

            InitializeComponent();
            this.ShowInTaskbar = false;

            // A visible drag dialog becomes the owner; otherwise the main window owns this window,
            // whether or not the show window is visible.
            if (mainForm.getGameHotKeyDragDlg() != null && mainForm.getGameHotKeyDragDlg().IsVisible)
            {
                this.Owner = mainForm.getGameHotKeyDragDlg();
            }
            else if (mainForm.getGameHotKeyShowWnd() != null && mainForm.getGameHotKeyShowWnd().IsVisible)
            {
                this.Owner = mainForm;
            }
            else
            {
                Owner = mainForm;
            }

            // Centering on an owner that is hidden or minimized would place this window relative
            // to a window that is not on screen, so the screen center is used instead.
            if (!Owner.IsVisible || mainForm.WindowState == WindowState.Minimized)
            {
                WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }
            else
            {
                WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
        }

        public void ShowWnd()
        {
            Show();
            mainForm.Focus();
            LoadPage();
        }

        public ChromiumWebBrowser wb { get; set; } = null;
        public void LoadPage()
        {
            // The connectivity check runs off the UI thread; each Dispatcher.Invoke blocks this
            // thread until the UI thread has run its delegate.
            System.Threading.Thread thread = new System.Threading.Thread(delegate ()
            {
                try
                {
                    this.Dispatcher.Invoke((Action)delegate ()
                    {
                        ShowLoadingPage();
                    });

                    // Reachability is tested against the app center address, not against tempUrl.
                    if (NetHelper.IsConnect(AppCenterConstant.getAppCenterUrl()))
                    {
                        // Keeps the loading tab on screen for at least half a second before the
                        // browser is created or reloaded.
                        System.Threading.Thread.Sleep(500);
                        this.Dispatcher.Invoke((Action)delegate ()
                        {
                            // On the first load, the browser is built with its handlers and added
                            // to MainGrid; a refresh reuses it and only loads the address again.
                            if (wb == null)
                            {
                                wb = WebBrowserHelper.GetWebBrowser(tempUrl);
                                wb.MenuHandler = new AppCenterMenuHandler(true);
                                wb.DownloadHandler = new DownLoadFileHandler();
                                wb.LoadHandler = new OnlineServiceLoadHandler(this);
                                MainGrid.Controls.Add(wb);
                            }
                            else
                            {
                                wb.Load(tempUrl);
                            }
                        });
                    }
                    else
                    {
                        this.Dispatcher.Invoke((Action)delegate ()
                        {
                            ShowErrorPage();
                        });
                    }
                }
                catch (Exception e)
                {
                    Log.SystemErr(mainForm?.DevViewModel?.DevModel?.DevSerial, GetType().Name, "", "OnlineService - The url is not valid. " + e.ToString());
                }
            });
            // As a background thread, it does not keep the process alive after the application
            // exits.
            thread.IsBackground = true;
            thread.Start();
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

        private void ChangeTab(object tabItem)
        {
            int index = _tabShow.Items.IndexOf(tabItem);
            // IndexOf returns -1 for an item that is not in the tab control, and the selection is
            // then left unchanged.
            if (index > -1)
            {
                _tabShow.SelectedIndex = index;
            }
        }

        public void CloseWnd()
        {
            this.Hide();
            // The browser is taken out of the grid before it is disposed.
            MainGrid.Controls.Remove(wb);
            WebBrowserHelper.DisposedBrowser(wb);
            Close();
        }

        private void OnlineServiceWnd_Loaded(object sender, RoutedEventArgs e)
        {
            // Passing true for handledEventsToo makes the handler run even when the button has
            // already marked MouseDown as handled.
            HideWnd.AddHandler(Button.MouseDownEvent, new RoutedEventHandler(HideWnd_Click), true);
        }

        private void HideWnd_Click(object sender, RoutedEventArgs e)
        {
            CloseWnd();
        }

        private void RefreshBtn_Click(object sender, RoutedEventArgs e)
        {
            LoadPage();
        }

        private void Grid_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        public void moveDialog()
        {
            if (mainForm != null)
            {
                // Centers this window over the main window; for example, Left 100, Width 800 and
                // this Width 400 give 100 + (800 − 400) / 2 = 300.
                this.Left = mainForm.Left + (mainForm.Width - this.Width) / 2;
                this.Top = mainForm.Top + (mainForm.Height - this.Height) / 2;
            }
        }
    }
}
