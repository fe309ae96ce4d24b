/*
 * Shows a short-lived notice with the result of a copy or install to the device. The constructor
 * takes the counts from json and fills either the success panel or the failure panel. ShowWnd
 * fills the error list or the success text, shows the window, and asks
 * WindowFileTransferMsgHelper.GetTopFrom for a free vertical slot. It then registers itself in
 * NotifyDialogs, starts a 10-second auto-close timer, and moves to the bottom-right of the main
 * window. Every close goes through WindowFileTransferMsgHelper.WindowClose, which plays the
 * HideWindow storyboard before closing. OnClosing then drops the window from NotifyDialogs so
 * later notices can reuse its slot.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using EvlaZo.BaseWindow;
using EvlaZo.Helper;
using EvlaZo.Main.Tips;

namespace EvlaZo.Main.FileTransfer
{
    /// <summary>
    /// FileTransferMsgNotify.xaml
    /// </summary>
    public partial class FileTransferMsgNotify : SimpleBaseWindow
    {
        /// <summary>
        /// The y coordinate of this notice's bottom edge. Top is set to TopFrom minus the window
        /// height. The helper stacks notices by comparing TopFrom values for exact equality.
        /// </summary>
        public double TopFrom
        {
            get;
            set;
        }

        public DevicesMainWindow MainWnd { get; set; }

        /// <summary>
        /// Expected to hold "total", "success" and "failed" entries. The constructor converts each
        /// to text.
        /// </summary>
        private Newtonsoft.Json.Linq.JObject json;
        private Newtonsoft.Json.Linq.JArray errMsgForCopy;
        private Newtonsoft.Json.Linq.JArray errMsgForInstall;

        private bool success = true;
        private bool isHaveCopy = false;
        private bool isHaveInstalled = false;

        public FileTransferMsgNotify(DevicesMainWindow win, bool success, bool isHaveCopy, bool isHaveInstalled, Newtonsoft.Json.Linq.JObject json, Newtonsoft.Json.Linq.JArray errMsgForCopy, Newtonsoft.Json.Linq.JArray errMsgForInstall) :base(win)
        {
            this.MainWnd = win;
            this.success = success;
            this.isHaveCopy = isHaveCopy;
            this.isHaveInstalled = isHaveInstalled;
            this.json = json;
            this.errMsgForCopy = errMsgForCopy;
            this.errMsgForInstall = errMsgForInstall;
            InitializeComponent();
            this.ShowInTaskbar = false;
            // Both branches make win the owner.
            if (win.getGameHotKeyShowWnd() != null && win.getGameHotKeyShowWnd().IsVisible)
            {
                this.Owner = win;
            }
            else
            {
                this.Owner = win;
            }
            // When json is null, neither panel is filled and both keep their XAML visibility. On
            // success only "total" is read. On failure all three keys are read, and a missing key
            // makes ToString throw because the indexer returns null.
            if (json != null) {
                if (success == true)
                {
                    setSuccessInfo(json["total"].ToString());
                }
                else
                {
                    setFailedInfo(json["total"].ToString(), json["success"].ToString(), json["failed"].ToString());
                }
            }
            
        }

        /// <summary>
        /// A full success reports total as both the total and the success count, with 0 failed.
        /// </summary>
        private void setSuccessInfo(String total)
        {
            this.Total.Text = total;
            this.Success.Text = total;
            this.Failed.Text = "0";
            this.SuccessPanel.Visibility = Visibility.Visible;
            this.FailedPanel.Visibility = Visibility.Collapsed;
        }

        private void setFailedInfo(String total, String success, String failed)
        {
            this.Total1.Text = total;
            this.Success1.Text = success;
            this.Failed1.Text = failed;
            this.FailedPanel.Visibility = Visibility.Visible;
            this.SuccessPanel.Visibility = Visibility.Collapsed;
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            // Removing the window frees its TopFrom, so the next GetTopFrom can hand that slot to
            // a new notice.
            WindowFileTransferMsgHelper.NotifyDialogs.Remove(this);
        }

        /// <summary>
        /// Places the window like InitWndPopEffect does, but takes its slot from the separate
        /// temp_dialogs list and adds itself to that list. The right edge lines up with the main
        /// window's right edge, moved left by the right bar's width while that bar is shown.
        /// </summary>
        public void moveDialog()
        {
            if (MainWnd != null)
            {
                TopFrom = WindowFileTransferMsgHelper.GetTopFromTemp(this);
                WindowFileTransferMsgHelper.temp_dialogs.Add(this);
                Top = TopFrom - this.ActualHeight;
                double left = MainWnd.Left + MainWnd.Width;
                Double wnd_left = left - this.ActualWidth;
                if (MainWnd.IsShowRightBar)
                {
                    wnd_left -= MainWnd._rightBarPanel.Width;
                }
                Left = wnd_left;
            }

        }

        public void ShowWnd()
        {
            if (!success)
            {
                InitErrorShowDatum();
            }
            else
            {
                // On success: if anything was installed and nothing copied, the install text is
                // shown. If nothing was installed, the transfer text is shown. If both were
                // installed and copied, ShowSuccessText keeps its XAML text.
                if (isHaveInstalled)
                {
                    if (!isHaveCopy)
                    {
                        ShowSuccessText.Text = CommonHelper.GetLanguageStr("tg.file.drop.install.success");
                    }
                }
                else
                {
                    ShowSuccessText.Text = CommonHelper.GetLanguageStr("tg.file.drop.transfer.success");
                }
            }
            Show();
            // The slot is computed before the window adds itself to NotifyDialogs, so it is never
            // compared against its own TopFrom.
            TopFrom = WindowFileTransferMsgHelper.GetTopFrom(this);
            WindowFileTransferMsgHelper.NotifyDialogs.Add(this);
            initTimer();
            // Runs after Show and the slot lookup. InitWndPopEffect forces a layout pass so
            // ActualHeight and ActualWidth are valid when positioning.
            WindowFileTransferMsgHelper.InitWndPopEffect(this);
        }

        public class ErrorInfo
        {
            public string File { get; set; }
            public string ErrorMsg { get; set; }
        }

        //初始化错误信息显示
        private void InitErrorShowDatum()
        {
            try
            {
                var _showDatum = new List<ErrorInfo>();
                if (errMsgForCopy != null && errMsgForCopy.Count > 0)
                {
                    for (var i = 0; i < errMsgForCopy.Count; i++)
                    {
                        // Each entry must be an object with "file" and "error". A failure on any
                        // entry is logged and skips the ItemsSource assignment, so the list is
                        // left unbound.
                        JObject errorEntry = JObject.FromObject(errMsgForCopy[i]);
                        _showDatum.Add(new ErrorInfo() { File = errorEntry["file"].ToString(), ErrorMsg = errorEntry["error"].ToString() });
                    }

                }
                if (errMsgForInstall != null && errMsgForInstall.Count > 0)
                {
                    for (var i = 0; i < errMsgForInstall.Count; i++)
                    {
                        JObject errorEntry = JObject.FromObject(errMsgForInstall[i]);
                        _showDatum.Add(new ErrorInfo() { File = errorEntry["file"].ToString(), ErrorMsg = errorEntry["error"].ToString() });
                    }
                }
                _dataBox.ItemsSource = _showDatum;
            }
            catch (Exception e)
            {
                Log.SystemErr(MainWnd?.DevViewModel?.DevModel?.DevSerial, this.GetType().Name, "", "File copies or install apk error. " + e.ToString());
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Passing true for handledEventsToo makes a mouse press on hideWnd close the window
            // even when the element itself marks the event handled.
            hideWnd.AddHandler(UIElement.MouseDownEvent, new RoutedEventHandler(this.HideWnd_Click), true);
        }

        #region 隐藏
        //隐藏
        private void HideWnd_Click(object sender, RoutedEventArgs e)
        {
            CloseWnd();
        }


        public void CloseWnd()
        {
            WindowFileTransferMsgHelper.WindowClose(this);
        }
        #endregion

        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        #region timeHide

        System.Timers.Timer hideTimer = null;
        /// <summary>
        /// The auto-close delay, in milliseconds.
        /// </summary>
        int timeNum = 10000;  //10秒

        /// <summary>
        /// 初始化定时器（自动隐藏）
        /// </summary>
        private void initTimer()
        {
            // Closes any earlier timer before creating a new one, so repeated ShowWnd calls leave
            // only one pending auto-close.
            if (hideTimer != null)
            {
                hideTimer.Close();
                hideTimer = null;
            }
            hideTimer = new System.Timers.Timer();
            hideTimer.Enabled = true; //是否执行System.Timers.Timer.Elapsed事件；  
            hideTimer.Interval = timeNum; //执行间隔时间,单位为毫秒；
            hideTimer.Elapsed += doHideTimerRun; //到达时间的时候执行事件； 
            hideTimer.Start(); //是否触发Elapsed事件；
        }

        private void doHideTimerRun(object source, System.Timers.ElapsedEventArgs e)
        {
            // Elapsed fires on a thread-pool thread, so the close runs through Dispatcher.Invoke
            // on the UI thread. The timer repeats by default, so it is closed afterwards to stop
            // further firings.
            this.Dispatcher.Invoke(new Action(() =>
            {
                CloseWnd();
                this.IsNeedShow = false;
            }));
            hideTimer.Close();
        }

        #endregion
    }

}
