/*
 * Drives the news-and-help feature of the main window: it queries a message endpoint on background
 * threads, shows a tip once when the server reports status 0, and opens the news window when the
 * message button is clicked. The constructor wires the click handler and fires both server
 * requests at once, and each request posts the same JSON body built from AppCenterConstant values
 * through HttpHelper. Work that touches the window is marshalled back with
 * mainForm.Dispatcher.Invoke. At most one FormNewsAndHelpWnd is kept in NewsAndHelpForm, and it is
 * replaced on every click.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using EvlaZo.Common;

namespace EvlaZo.Main.NewsAndHelp
{
    public class FormNewsAndHelpHandler
    {
        private FormNewsAndHelpWnd newsAndHelpForm = null;

        private DevicesMainWindow mainForm = null;

        public FormNewsAndHelpWnd NewsAndHelpForm { get => newsAndHelpForm; set => newsAndHelpForm = value; }

        private bool isShowTips = true;
        public bool IsShowTips { get => isShowTips; set => isShowTips = value; }

        public FormNewsAndHelpHandler(DevicesMainWindow mainForm)
        {
            this.mainForm = mainForm;
            if (mainForm._Message_MainWindow_Top_Btn != null)
            {
                // Registered with handledEventsToo set to true, so the handler still runs when the
                // button itself marks MouseDown as handled.
                mainForm._Message_MainWindow_Top_Btn.AddHandler(UIElement.MouseDownEvent, new RoutedEventHandler(Message_MouseDown), true);
            }
            requestServer();
            // IsShowTips is still true at this point in construction, so the tip request is always
            // sent.
            if (IsShowTips)
            {
                requestServerShowTips();
            }
        }

        public void Message_MouseDown(object sender, RoutedEventArgs e)
        {
            // Any open overflow of the top-right toolbar tray is closed before the news window
            // appears.
            if (mainForm != null && mainForm._topRightToolBarTray != null)
            {
                if (mainForm._topRightToolBarTray.IsOverflowOpen) mainForm._topRightToolBarTray.IsOverflowOpen = false;
            }

            HideNewsAndHelpTip();

            // requestServer only starts its own thread and returns, so this thread reaches the
            // Dispatcher call at once and the window opens without waiting for the server reply.
            Thread th = new Thread(delegate ()
            {
                requestServer();

                mainForm.Dispatcher.Invoke((Action)(() =>
                {
                    ShowNewsAndHelpWnd();
                }));
            });
            th.IsBackground = true;
            th.Start();
        }

        /// <summary>
        /// The response only chooses between updateRedIcon and resetIcon, and the caller continues
        /// as soon as the thread starts.
        /// </summary>
        public void requestServer()
        {
            Thread th = new Thread(delegate ()
            {
                string param = "{\"deviceId\":\"" + AppCenterConstant.getDeviceId() + "\", \"version\":\"" + AppCenterConstant.getTGVersion() + "\", \"productId\":\"" + AppCenterConstant.getProductId().ToString() + "\"}";
                // HttpPost can block for up to Constants.TG_HTTP_GET_TIMEOUT, but only this worker
                // thread waits, not the UI thread.
                string reslutStr = HttpHelper.HttpPost(AppCenterConstant.tgSysMessageUpdate, param, Constants.TG_HTTP_GET_TIMEOUT);

                Log.SystemInfo(this.mainForm?.DevViewModel?.DevModel?.DevSerial, GetType().Name, "", "NewsAndHelp - Response the reslutStr=" + reslutStr + "   param=" + param);
                // An empty reply or the literal text null counts as a failure and falls through to
                // the request failed log.
                if (!StringHelper.IsNullOrEmpty(reslutStr) && !"null".Equals(reslutStr))
                {
                    try
                    {
                        // A reply that is valid JSON but not an object makes this cast throw. The
                        // catch logs the exception and control falls through to the request failed
                        // log.
                        JObject dataResult = (JObject)JsonConvert.DeserializeObject(reslutStr);
                        if (!StringHelper.IsNullOrEmpty(dataResult))
                        {
                            // The status token is compared as text, so both {"status":0} and
                            // {"status":"0"} select updateRedIcon. Any other value, or no status
                            // key, selects resetIcon.
                            if (dataResult.ContainsKey("status") && dataResult.GetValue("status").ToString().Equals("0"))
                            {
                                updateRedIcon();
                            }
                            else
                            {
                                this.resetIcon();
                            }
                            Log.SystemDebug(this.mainForm?.DevViewModel?.DevModel?.DevSerial, GetType().Name, "", "NewsAndHelp - success.");
                            // Returning here skips the failure log below, which is reached only
                            // after an empty reply, an exception or an empty parse result.
                            return;
                        }
                    }
                    catch (Exception ex)
                    {
                        Log.SystemErr(this.mainForm?.DevViewModel?.DevModel?.DevSerial, GetType().Name, "", "NewsAndHelp - Exception. " + ex.ToString());
                    }
                }
                Log.SystemInfo(this.mainForm?.DevViewModel?.DevModel?.DevSerial, GetType().Name, "", "NewsAndHelp - request failed.");
            });
            th.IsBackground = true;
            th.Start();
        }

        private void updateRedIcon()
        {
            mainForm.Dispatcher.Invoke((Action)(() =>
            {
            }));
        }

        private void resetIcon()
        {
            mainForm.Dispatcher.Invoke((Action)(() =>
            {
            }));
        }

        /// <summary>
        /// Sends the same request as requestServer; only the handling of status differs.
        /// </summary>
        private void requestServerShowTips()
        {
            Thread th = new Thread(delegate ()
            {
                string param = "{\"deviceId\":\"" + AppCenterConstant.getDeviceId() + "\", \"version\":\"" + AppCenterConstant.getTGVersion() + "\", \"productId\":\"" + AppCenterConstant.getProductId().ToString() + "\"}";
                string reslutStr = HttpHelper.HttpPost(AppCenterConstant.tgSysMessageUpdate, param, Constants.TG_HTTP_GET_TIMEOUT);

                Log.SystemInfo(this.mainForm?.DevViewModel?.DevModel?.DevSerial, GetType().Name, "", "CheckNewsAndHelp - Response the reslutStr=" + reslutStr + "   param=" + param);
                if (!StringHelper.IsNullOrEmpty(reslutStr) && !"null".Equals(reslutStr))
                {
                    try
                    {
                        JObject dataResult = (JObject)JsonConvert.DeserializeObject(reslutStr);
                        if (!StringHelper.IsNullOrEmpty(dataResult))
                        {
                            if (dataResult.ContainsKey("status"))
                            {
                                // Both conditions must hold. IsShowTips is cleared right after the
                                // tip is shown, so later status 0 replies show nothing unless a
                                // caller sets IsShowTips back to true.
                                if (dataResult.GetValue("status").ToString().Equals("0") && this.IsShowTips)
                                {
                                    ShowNewsAndHelpTip();
                                    this.IsShowTips = false;
                                }
                            }
                            Log.SystemInfo(this.mainForm?.DevViewModel?.DevModel?.DevSerial, GetType().Name, "", "CheckNewsAndHelp - success.");
                            return;
                        }
                    }
                    catch (Exception ex)
                    {
                        Log.SystemErr(this.mainForm?.DevViewModel?.DevModel?.DevSerial, GetType().Name, "", "CheckNewsAndHelp - Exception. " + ex.ToString());
                    }
                }
                Log.SystemInfo(this.mainForm?.DevViewModel?.DevModel?.DevSerial, GetType().Name, "", "CheckNewsAndHelp - request failed.");
            });
            th.IsBackground = true;
            th.Start();
        }

        /// <summary>
        /// Runs on the UI thread through Invoke, and starts no hide timer while the main window is
        /// minimized.
        /// </summary>
        private void ShowNewsAndHelpTip()
        {
            mainForm.Dispatcher.Invoke((Action)(() =>
            {
                if (mainForm.WindowState == WindowState.Minimized)
                {

                }
                else
                {
                    initTimer();
                }
            }));
        }

        public void HideNewsAndHelpTip()
        {
        }

        /// <summary>
        /// Any existing window is closed and dropped before a new one is created, so repeated
        /// clicks leave a single window, and each new one loads its page through ShowWnd.
        /// </summary>
        private void ShowNewsAndHelpWnd()
        {
            if (NewsAndHelpForm != null)
            {
                NewsAndHelpForm.CloseWnd();
                NewsAndHelpForm = null;
            }
            NewsAndHelpForm = new FormNewsAndHelpWnd(mainForm);
            NewsAndHelpForm.ShowWnd();
        }

        /// <summary>
        /// Only a visible window is repositioned, and nothing happens when no window exists.
        /// </summary>
        public void MoveWnds()
        {
            if (NewsAndHelpForm != null && NewsAndHelpForm.IsVisible)
            {
                NewsAndHelpForm.moveDialog();
            }
        }

        public void CloseWnds()
        {
            if (NewsAndHelpForm != null && NewsAndHelpForm.IsVisible)
            {
                NewsAndHelpForm.CloseWnd();
            }
        }

        private System.Timers.Timer hideTimer = null;
        /// <summary>
        /// Hide-timer interval in milliseconds: 10000 gives a 10-second delay.
        /// </summary>
        private int timeNum = 10000;

        private void closeTimer()
        {
            if (hideTimer != null)
            {
                hideTimer.Close();
                hideTimer = null;
            }
        }

        /// <summary>
        /// Any earlier timer is closed first, so repeated tips never leave two timers running.
        /// </summary>
        private void initTimer()
        {
            closeTimer();
            hideTimer = new System.Timers.Timer();
            hideTimer.Enabled = true;
            hideTimer.Interval = timeNum;
            hideTimer.Elapsed += new System.Timers.ElapsedEventHandler(doHideTimerRun);
            hideTimer.Start();
        }

        /// <summary>
        /// Elapsed fires on a thread-pool thread, hence the Dispatcher call. Closing the timer
        /// afterwards turns the default repeating timer into a single shot.
        /// </summary>
        private void doHideTimerRun(object source, System.Timers.ElapsedEventArgs e)
        {
            mainForm.Dispatcher.Invoke((Action)(() =>
            {
            }));
            hideTimer.Close();
        }
    }
}
