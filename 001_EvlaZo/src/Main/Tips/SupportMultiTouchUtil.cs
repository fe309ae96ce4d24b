/*
 * Waits five seconds on a timer, then checks on the main window's thread whether the connected
 * device lacks multi-touch. If it does and this serial has not been warned yet, it shows the
 * not-supported tip. The static dictionary records each warned serial, so the tip appears once per
 * serial for the life of the process. The timer is disposed after its first callback, and each new
 * call first cancels any pending check.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Threading;

namespace EvlaZo.Main.Tips
{
    public class SupportMultiTouchUtil
    {
        /// <summary>
        /// Maps a serial to whether its tip was shown. An entry is added as false, then set to true
        /// after showing, and nothing here removes entries.
        /// </summary>
        public static Dictionary<string, bool> mobileMultiTouchTips = new Dictionary<string, bool>();

        private static NotSupportMultiTouchWnd tipForNotSupportMultiTouch;
        private static Timer CheckCurrentClientGameMultiEventTimer;

        public static void CheckCurrentClientGameMultiEvent(DevicesMainWindow mainForm)
        {
            // Disposing the old timer first means repeated calls restart the five-second wait
            // rather than running several checks.
            CloseTimer();
            // The first callback runs after 5000 ms. The period of 99999 ms never comes into play,
            // because the callback disposes the timer. The callback runs on a thread-pool thread,
            // and Invoke moves the dictionary and window work onto the UI thread.
            CheckCurrentClientGameMultiEventTimer = new Timer(new TimerCallback(delegate (object state)
            {
                try
                {
                    if (mainForm.IsDeviceConnected())
                    {
                        mainForm.Dispatcher.Invoke(new Action(() =>
                        {
                            bool isSupportGameMulti = mainForm.DevViewModel.DevModel.DevSupportMultiTouch;
                            Log.SystemInfo(mainForm?.DevViewModel?.DevModel?.DevSerial, typeof(SupportMultiTouchUtil).Name, "", "the device SupportMultiEvent is [" + isSupportGameMulti + "]");

                            if (!isSupportGameMulti)
                            {
                                string serialno = mainForm?.DevViewModel?.DevModel?.DevSerial;
                                // A null serial makes ContainsKey throw; the exception reaches the
                                // catch below and is logged.
                                if (!mobileMultiTouchTips.ContainsKey(serialno))
                                {
                                    mobileMultiTouchTips.Add(serialno, false);
                                }
                                bool isOpened = mobileMultiTouchTips[serialno];
                                if (!isOpened)
                                {
                                    if (tipForNotSupportMultiTouch != null)
                                    {
                                        tipForNotSupportMultiTouch.CloseWnd();
                                        tipForNotSupportMultiTouch = null;
                                    }

                                    tipForNotSupportMultiTouch = new NotSupportMultiTouchWnd(mainForm);
                                    tipForNotSupportMultiTouch.ShowWnd();

                                    mobileMultiTouchTips[serialno] = true;
                                }
                            }
                        }));
                    }
                }
                catch (Exception ex)
                {
                    Log.SystemErr(mainForm?.DevViewModel?.DevModel?.DevSerial, typeof(SupportMultiTouchUtil).Name, "", "CheckCurrentClientGameMultiEvent error. " + ex.ToString());
                }
                // Runs after the try/catch, so the timer is disposed whether or not the check
                // succeeded.
                CloseTimer();
            }), "CheckCurrentClientGameMultiEventTimer", 5000, 99999);
        }


        public static void CloseTimer()
        {
            if (CheckCurrentClientGameMultiEventTimer != null)
            {
                CheckCurrentClientGameMultiEventTimer.Dispose();
                CheckCurrentClientGameMultiEventTimer = null;
            }
        }
    }
}
