/*
 * Toggles MP4 recording of the mirrored device and drives the recording clock and status shown on
 * the main window. StartRecording is the single entry point: while idle it creates two dispatcher
 * timers, switches encode mode 3 to mode 1 if needed, and starts the recording client; while
 * recording it stops the client. The one-second timer counts hh:mm:ss, sends it to the main
 * window, and stops recording for non-VIP users at 30 seconds. After a stop, the 350 ms timer
 * blinks the time tip seven times and then shows the save tip. The isRecording and
 * StopRecordingComplete flags gate every start and stop, and TmpScreenMode remembers whether
 * encode mode 3 must be restored.
 */
using System;
using System.Windows.Threading;
using System.Threading;
using System.Windows;
using EvlaZo.AppCenter;
using EvlaZo.Helper;
using System.IO;
using EvlaZo.View.SettingView.Model;
using Newtonsoft.Json;
using EvlaZo.BaseWindow.BehaviorControl;
using EvlaZo.Common;
using EvlaZo.Main.ScreenRecord;

namespace EvlaZo
{
    internal class VideoRecorder
    {
        private DevicesMainWindow mainPtr = null;

        private ScreenRecordSuccess SaveFileTip = null;

        DispatcherTimer timer_StartRecording = null;
        DispatcherTimer timer_StopRecording = null;

        /// <summary>
        /// While false, StartRecording returns -1; a normal stop keeps it false until the seventh
        /// blink tick.
        /// </summary>
        bool StopRecordingComplete = true;

        /// <summary>
        /// Encode mode read at start; 3 means it was switched to 1 and RestoreScreenMode must set
        /// it back.
        /// </summary>
        int TmpScreenMode = 0;

        /// <summary>
        /// Visibility of the time tip, flipped on each stop tick to make it blink.
        /// </summary>
        bool showTips = false;
        int Mp4StopCount = 0;

        /// <summary>
        /// Last formatted time, reused to show the final time next to the stop symbol.
        /// </summary>
        string strTmpTime = null;
        /// <summary>
        /// Status symbol sent with the time: ● while recording, ■ after stopping.
        /// </summary>
        private string strStatus = "▶";

        public bool isRecording = false;

        /// <summary>
        /// Elapsed hours, minutes and seconds, reset to zero in StopMp4.
        /// </summary>
        int h = 0;
        int m = 0;
        int s = 0;

        public VideoRecorder(DevicesMainWindow mainPtr)
        {
            this.mainPtr = mainPtr;
        }

        /// <summary>
        /// 开始/停止录制mp4
        /// </summary>
        public int StartRecording()
        {
            // Return codes: -1 while a previous stop is still blinking, -2 for encode mode 7 with
            // a connected manager, the StartMp4 result on start, 0 on stop.
            if (!StopRecordingComplete) { Log.UserWarning(mainPtr?.DevViewModel?.DevModel?.DevSerial, this.GetType().Name, "", "Recording did not complete stop"); return -1; }

            if (mainPtr.ConnectControlManager != null && mainPtr.DevViewModel.MobileSettingsExModel.MobileSettingsModel.SelectedEncodeMode == 7)
            {
                Log.UserWarning(mainPtr?.DevViewModel?.DevModel?.DevSerial, this.GetType().Name, "", "Recording is not allowed because it is SFC encoding mode");
                return -2;
            }

            if (!isRecording)
            {
                //非会员提示
                if (mainPtr.IsDeviceConnected() && mainPtr.ConnectControlManager != null && TGWebUserHandler.Instance != null &&
                    !TGWebUserHandler.Instance.isVip())
                {
                    // The tip does not block recording; the 30-second limit for non-VIP users is
                    // enforced in the one-second tick.
                    new ScreenRecordTip(mainPtr, mainPtr?.DevViewModel?.DevModel?.DevSerial).ShowWnd();
                }

                MobileSettingsModel setting = mainPtr.DevViewModel.MobileSettingsExModel.MobileSettingsModel;
                TmpScreenMode = setting.SelectedEncodeMode;
                // Mode 3 is switched to 1 before recording; StartRecordingClient waits while the
                // mode is still 3.
                if (TmpScreenMode == 3)
                {
                    mainPtr.DevViewModel.MobileSettingsExModel.MobileSettingsModel.SelectedEncodeMode = 1;
                    mainPtr.SettingsController.ChangeMobileEncodeMode(false);
                }

                // New timers on every start, so each recording starts with fresh handlers and
                // intervals.
                timer_StartRecording = null;
                timer_StartRecording = new DispatcherTimer();
                timer_StartRecording.Tick += new EventHandler(timer_StartRecording_Tick);
                timer_StartRecording.Interval = new TimeSpan(0, 0, 1);

                timer_StopRecording = null;
                timer_StopRecording = new DispatcherTimer();
                timer_StopRecording.Tick += new EventHandler(timer_StopRecording_Tick);
                timer_StopRecording.Interval = new TimeSpan(0, 0, 0, 0, 350);

                int startRet = StartMp4();
                // No stop path runs after a failed start, so the encode mode is restored here.
                if (startRet < 0)
                {
                    RestoreScreenMode();
                }
                return startRet;
            }
            else
            {
                // Set before stopping so that any StartRecording call during the blink is
                // rejected.
                StopRecordingComplete = false;

                StopMp4();
                // isRecording is still true here only if StopMp4 returned early because there is
                // no connect manager (StopRecordingClient would have cleared it); in that case the
                // stop finishes here with no blink or save tip.
                if (isRecording)
                {
                    isRecording = false;
                    timer_StartRecording.Stop();
                    mainPtr.RecordShowOrHideTimeTips(false);
                    mainPtr.ChangeRecordScreenState(false);
                    StopRecordingComplete = true;
                }
                RestoreScreenMode();

                return 0;
            }
        }


        private void timer_StopRecording_Tick(object sender, EventArgs e)
        {
            StopRecordingComplete = false;

            showTips = !showTips;
            mainPtr.RecordShowOrHideTimeTips(showTips);

            Mp4StopCount++;
            // Over 6 means the seventh tick, about 7 × 350 = 2450 ms after the stop.
            if (Mp4StopCount > 6)
            {
                Mp4StopCount = 0;
                mainPtr.RecordShowOrHideTimeTips(false);

                if (SaveFileTip != null)
                    SaveFileTip.ShowWnd();

                StopRecordingComplete = true;
                timer_StopRecording.Stop();

                mainPtr.ChangeRecordScreenState(false);
            }
        }

        /// <summary>
        /// 开始录制
        /// </summary>
        private int StartMp4()
        {
            // Refuses when already recording or when there is no connect manager.
            if (isRecording) return -1;

            if (mainPtr.ConnectControlManager == null)
                return -1;

            int ret = StartRecordingClient();
            if (ret < 0)
            {
                Log.UserErr(mainPtr?.DevViewModel?.DevModel?.DevSerial, this.GetType().Name, "", "Start recorder client failed.");
                return ret;
            }

            // isRecording turns true only after the client has started.
            isRecording = true;
            strStatus = "●";

            timer_StartRecording.Start();

            return 0;
        }

        /// <summary>
        /// 停止录制
        /// </summary>
        public void StopMp4(bool flag = true)
        {
            // With flag false, the blink timer is not started, so the save tip is never shown and
            // StopRecordingComplete is left unchanged.
            if (mainPtr.ConnectControlManager == null) return;
            if (!isRecording) return;

            SaveFileTip = null;
            SaveFileTip = new ScreenRecordSuccess(mainPtr);


            StopRecordingClient();


            strStatus = "■";
            // Shows the last ticked time with ■, because the one-second timer stops on the next
            // line.
            mainPtr.SetTime(false, strStatus, strTmpTime);
            timer_StartRecording.Stop();
            if (flag)
                timer_StopRecording.Start();

            // Resetting here makes the next recording count from 00:00:00.
            h = 0;
            m = 0;
            s = 0;
        }

        /// <summary>
        /// Puts encode mode 3 back when the recording had switched it to 1.
        /// </summary>
        private void RestoreScreenMode()
        {
            if (TmpScreenMode == 3)
            {
                mainPtr.DevViewModel.MobileSettingsExModel.MobileSettingsModel.SelectedEncodeMode = 3;
                mainPtr.SettingsController.ChangeMobileEncodeMode(false);
            }
        }

        /// <summary>
        /// 获取录制状态
        /// </summary>
        public bool IsRecording
        {
            get
            {
                return isRecording;
            }
        }

        /// <summary>
        /// 开始录制定时器
        /// </summary>
        private void timer_StartRecording_Tick(object sender, EventArgs e)
        {
            mainPtr.RecordShowOrHideTimeTips(true);

            // Carry example: 00:59:59 → s 60 → m 60 → h 1, giving 01:00:00.
            s++;
            if (s == 60)
            {
                m += 1;
                s = 0;
            }

            if (m == 60)
            {
                h += 1;
                m = 0;
            }

            // D2 pads to two digits (7 becomes "07"); hours above 99 simply grow wider.
            string strTime = string.Format("{0:D2}", h) + ":" + string.Format("{0:D2}", m) + ":" + string.Format("{0:D2}", s);
            mainPtr.SetTime(true, strStatus, strTime);

            strTmpTime = strTime;

            // Runs on the tick where s becomes 30, 30 seconds into the first minute; StopMp4 then
            // starts the blink and RestoreScreenMode puts mode 3 back.
            if (s == 30 && !TGWebUserHandler.Instance.isVip())
            {
                StopMp4();
                RestoreScreenMode();
            }
        }

        private int StartRecordingClient()
        {
            int Width = mainPtr.getGameControlMode().MirrorWidth;
            int Height = mainPtr.getGameControlMode().MirrorHeight;
            int Angle = mainPtr.DevViewModel.DevModel.DevAngle;

            bool openSpk = mainPtr.GetOpenSpkStatus();
            bool openMic = mainPtr.GetOpenMicStatus();
            bool sampingState = mainPtr.GetRecordSampingState();
            int frameRate = mainPtr.GetRecordFrameRate();
            int resolution = mainPtr.GetRecordResolution();
            int bitRate = mainPtr.GetRecordBitRate();

            // sampingState is read once above, so only a change of encode mode away from 3 ends
            // this loop; each pass blocks the calling thread for 500 ms.
            while (sampingState == false && mainPtr?.DevViewModel?.MobileSettingsExModel?.MobileSettingsModel?.SelectedEncodeMode == 3)
            {
                Log.UserInfo(mainPtr?.DevViewModel?.DevModel?.DevSerial, this.GetType().Name, "", "Waiting to switch avc mode ...");
                Thread.Sleep(500);

            }
            // Recordings go to the screenshot save path, which is created if missing.
            string path = GlobalConfigHelper.Instance.SettingsModel.ScreenShotSavePath;

            if (!Directory.Exists(path))
                Directory.CreateDirectory(path);

            // The path is concatenated directly, giving "<path><product>-yyyy-MM-dd-HH-mm-ss.mp4";
            // a null product name leaves the name starting with "-".
            string strTime = path + (mainPtr?.DevViewModel?.DevModel?.DevProductName + "-") + DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss") + ".mp4";

            Log.UserInfo(mainPtr?.DevViewModel?.DevModel?.DevSerial, this.GetType().Name, "", "Recording mp4:  " +
                       "width: " + Width + Environment.NewLine +
                       "height: " + Height + Environment.NewLine +
                       "angle: " + Angle + Environment.NewLine +
                       "open spk: " + openSpk + Environment.NewLine +
                       "open mic: " + openMic + Environment.NewLine +
                       "sampingState: " + sampingState + Environment.NewLine +
                       "frameRate: " + frameRate + Environment.NewLine +
                       "resolution: " + resolution + Environment.NewLine +
                       "bitRate: " + bitRate + Environment.NewLine +
                        "path: " + strTime);

            int ret = mainPtr.ConnectControlManager.StartRecordingClient(strTime,

               Width,
               Height,
               openSpk,
               openMic,
               sampingState,
               resolution,
               frameRate,
               bitRate);

            // Any negative result from the manager becomes -1.
            if (ret < 0)
            {
                Log.UserInfo(mainPtr?.DevViewModel?.DevModel?.DevSerial, this.GetType().Name, "", "Start recording client failed... ");
                return -1;
            }
            Log.UserInfo(mainPtr?.DevViewModel?.DevModel?.DevSerial, this.GetType().Name, "", "Start recording client sucess... ");

            return 0;
        }

        /// <summary>
        /// Clears isRecording before calling the manager and returns the manager's result; when not
        /// recording, returns 0 without touching the manager.
        /// </summary>
        public int StopRecordingClient()
        {
            if (isRecording)
            {


                Log.UserInfo(mainPtr?.DevViewModel?.DevModel?.DevSerial, this.GetType().Name, "", "Stop recording client");
                isRecording = false;
                return mainPtr.ConnectControlManager.StopRecordingClient();
            }
            else
            {
                isRecording = false;
                return 0;
            }
        }
    }
}
