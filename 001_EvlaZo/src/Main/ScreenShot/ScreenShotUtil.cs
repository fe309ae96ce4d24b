/*
 * Takes device screenshots and sends each result where the settings say. doScreenShot reads the
 * save mode and starts a background thread that asks the device connection to write a file, to
 * fill a buffer for the clipboard, or to capture on the phone. CutScreenToMat fills a buffer that
 * is later turned into an OpenCV Mat. Each request gets an id from a shared counter and a
 * SnapshotTask stored in _tasks. CallbackScreenShot receives the id and result size, removes the
 * task and finishes the work on a new STA thread; for buffer tasks, a timeout removes and frees
 * the task if no callback arrives.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Windows.Media.Imaging;
using EvlaZo.Helper;
using EvlaZo.Common;
using OpenCvSharp.WpfExtensions;
using OpenCvSharp;
using System.Windows.Threading;
using EvlaZo.Main.Tips;
using EvlaZo.BaseWindow;
using System.IO;

namespace EvlaZo.Main.ScreenShot
{
    public class ScreenShotUtil
    {
        // type: 1 save file, 2 copy to clipboard, 3 cut mat
        private const int SCREENSHOT_TYPE_FILE = 1;
        private const int SCREENSHOT_TYPE_CLIPBOARD = 2;
        private const int SCREENSHOT_TYPE_MAT = 3;

        /// <summary>
        /// Pending tasks keyed by request id. The callback and the timeout both claim a task with
        /// TryRemove, so only one of them handles any given id.
        /// </summary>
        private static readonly ConcurrentDictionary<int, SnapshotTask> _tasks = new ConcurrentDictionary<int, SnapshotTask>();
        /// <summary>
        /// Shared id counter, advanced with Interlocked.Increment so concurrent requests get
        /// distinct ids starting at 1.
        /// </summary>
        private static int _picCount = 0;

        /// <summary>
        /// The tip of each kind that is currently open. Every show closes the old instance before
        /// replacing it, so at most one of each kind stays open.
        /// </summary>
        public static ScreenShotFailed shotFailed;
        public static ScreenShotSuccessForFile forFile;
        public static ScreenShotSuccessForClipboard forClipboard;
        public static ScreenShotSuccessForMobile forMobile;
        public static SysErrorWnd errorWnd;

        public static void doScreenShot(DevicesMainWindow mainFrom)
        {
            // Does nothing, and gives no feedback, when there is no window or no connected device.
            if (mainFrom == null || !mainFrom.IsDeviceConnected()) return;
            int saveType = GlobalConfigHelper.Instance.SettingsModel.ScreenShotSaveMode;

            // The request runs on a background thread so the caller is not blocked. Save modes
            // other than 0, 1 and 2 do nothing, and any exception is logged rather than thrown.
            Thread thread = new Thread(() =>
            {
                try
                {
                    // 0: file, 1: clipboard, 2: phone (mat handled separately)
                    if (saveType == 0)
                    {
                        HandleFileScreenshot(mainFrom);
                    }
                    else if (1 == saveType)
                    {
                        HandleClipboardScreenshot(mainFrom);
                    }
                    else if (2 == saveType)
                    {
                        HandlePhoneScreenshot(mainFrom);
                    }
                }
                catch (Exception ex)
                {
                    Log.SystemErr(mainFrom?.DevViewModel?.DevModel?.DevSerial, typeof(ScreenShotUtil).Name, "", "doScreenShot error: " + ex);
                }
            });
            // A background thread, so a pending request does not keep the process alive at exit.
            thread.IsBackground = true;
            thread.Start();
        }

        public static void CutScreenToMat(DevicesMainWindow mainFrom)
        {
            if (mainFrom == null || !mainFrom.IsDeviceConnected())
            {
                Log.SystemErr(mainFrom?.DevViewModel?.DevModel?.DevSerial, typeof(ScreenShotUtil).Name, "", "CutScreenToMat: device not connected");
                return;
            }

            // TryStartCaptureMat guards against overlapping mat captures. Once it succeeds, every
            // path must reach EndCaptureMat: the catch here, OnTaskTimeout, a failed callback or
            // HandleMatCallback.
            if (!mainFrom.TryStartCaptureMat())
            {
                Log.SystemInfo(mainFrom?.DevViewModel?.DevModel?.DevSerial, typeof(ScreenShotUtil).Name, "", "CutScreenToMat ignored: already capturing.");
                return;
            }

            try
            {
                int width = mainFrom.getGameControlMode().MobileWidth;
                int height = mainFrom.getGameControlMode().MobileHeight;
                // Four bytes per pixel plus 10 spare bytes; a 1080 x 2400 screen gives 1080 * 2400
                // * 4 + 10 = 10,368,010 bytes.
                uint size = (uint)(width * height * 4 + 10); // rgba
                byte[] buffer = new byte[size];
                int id = Interlocked.Increment(ref _picCount);

                var task = new SnapshotTask(id, SCREENSHOT_TYPE_MAT, mainFrom, buffer);
                task.StartTimeout(OnTaskTimeout);
                // The task must be in _tasks before the device request is sent, or a callback
                // arriving with this id would find nothing and be dropped.
                _tasks[id] = task;
                mainFrom.ConnectControlManager.SnapShotMobileScreen2Buffer(id, buffer, size, 100, 0, 0, 0, 0);
            }
            catch (Exception ex)
            {
                // Resets the capture flag and logs before rethrowing, so the caller still sees the
                // exception.
                mainFrom.EndCaptureMat();
                Log.SystemErr(mainFrom?.DevViewModel?.DevModel?.DevSerial, typeof(ScreenShotUtil).Name, "", "CutScreenToMat error: " + ex);
                throw;
            }
        }

        /// <summary>
        /// Runs when a buffer task's timeout fires. Only a task still in _tasks is handled, so a
        /// timeout that comes after the callback has claimed the id does nothing. Otherwise the
        /// buffer is released, the mat capture flag is reset and a warning is logged. Dispose sits
        /// in finally, so the task is disposed even if those steps throw.
        /// </summary>
        private static void OnTaskTimeout(int taskId)
        {
            if (_tasks.TryRemove(taskId, out SnapshotTask task))
            {
                try
                {
                    try
                    {
                        task.ReleaseBuffer();
                        task.MainWindow?.EndCaptureMat();
                        Log.SystemWarning(
                            task.MainWindow?.DevViewModel?.DevModel?.DevSerial,
                            typeof(ScreenShotUtil).Name, "",
                            $"Screenshot task {taskId} timed out (3s).");
                    }
                    catch (Exception ex)
                    {
                        Log.SystemErr(task.MainWindow?.DevViewModel?.DevModel?.DevSerial, typeof(ScreenShotUtil).Name, "", "Error in OnTaskTimeout: " + ex.Message);
                    }
                }
                finally
                {
                    task.Dispose();
                }
            }
        }

        public static void CallbackScreenShot(int id, int size, DevicesMainWindow mainFrom)
        {
            // Another component gets the first chance at every callback; when it claims the id,
            // this class leaves the callback alone.
            if (EvlaZo.GameHotKey.Tools.ScreenInfoHandleTools.OnSnapshot(id, size))
            {
                return;
            }
            // Ids that are not in _tasks, such as ones a timeout has already removed, are ignored.
            if (!_tasks.TryRemove(id, out var task))
            {
                return;
            }
            task.CancelTimeout();

            // A negative size means the capture failed. For every task type, the failure tip is
            // shown, the buffer is released and the mat flag is cleared.
            if (size < 0)
            {
                showScreenShotFailedTip(mainFrom);
                task.ReleaseBuffer();
                mainFrom?.EndCaptureMat();
                return;
            }

            // Finishing on a new thread frees the callback's thread. STA is requested because
            // clipboard access needs an STA thread, and the buffer is released in finally once the
            // handler ends.
            Thread thread = new Thread(() =>
            {
                try
                {
                    switch (task.Type)
                    {
                        // File tasks carry no buffer because the device has already written the
                        // file, so only the success tip is left to show.
                        case SCREENSHOT_TYPE_FILE:
                            showScreenShotFileTip(mainFrom);
                            break;
                        case SCREENSHOT_TYPE_CLIPBOARD:
                            HandleClipboardCallback(task, size);
                            break;
                        case SCREENSHOT_TYPE_MAT:
                            HandleMatCallback(task, size);
                            break;
                    }
                }
                finally
                {
                    task.ReleaseBuffer();
                }
            });
            thread.TrySetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// Maps the configured file type to the device's image type and extension. Type 3 gives jpg
        /// at the configured quality, 4 gives png (type 2), 5 gives bmp (type 1), and any other
        /// value gives jpg (type 3) at quality 100.
        /// </summary>
        private static void HandleFileScreenshot(DevicesMainWindow mainFrom)
        {
            // When there is no device name, the file name starts with "screenshot".
            string name = mainFrom?.DevViewModel?.DevModel?.DevName ?? "screenshot";
            var extension = ".jpg";
            int imgType = 3;
            int jpgQuality = 100;
            int savedFileType = GlobalConfigHelper.Instance.SettingsModel.ScreenShotSaveFileType;

            if (3 == savedFileType)
            {
                jpgQuality = GlobalConfigHelper.Instance.SettingsModel.ScreenShotSaveFileQuality;
            }
            else if (5 == savedFileType)
            {
                imgType = 1;
                extension = ".bmp";
            }
            else if (4 == savedFileType)
            {
                imgType = 2;
                extension = ".png";
            }
            string folder = getRealSavepath();
            if (!Directory.Exists(folder)) Directory.CreateDirectory(folder);

            // The file name is the device name, a dash, the local time as
            // year-month-day-hour-minute-second with four fraction digits, then the extension. The
            // fraction digits keep shots taken in quick succession from sharing a name.
            string picPath = Path.Combine(folder, string.Format("{0}-{1:yyyy-MM-dd-HH-mm-ss-ffff}{2}", name, DateTime.Now, extension));
            int id = Interlocked.Increment(ref _picCount);
            // File tasks get no timeout and no buffer, so such a task leaves _tasks only when its
            // callback arrives.
            var task = new SnapshotTask(id, SCREENSHOT_TYPE_FILE, mainFrom, null);
            _tasks[id] = task;
            // task completed in callback
            mainFrom.ConnectControlManager.SnapShotMobileScreen2File(id, picPath, (uint)imgType, jpgQuality, 0, 0, 0, 0);
        }

        private static void HandleClipboardScreenshot(DevicesMainWindow mainFrom)
        {
            int width = mainFrom.getGameControlMode().MobileWidth;
            int height = mainFrom.getGameControlMode().MobileHeight;
            // Same sizing as CutScreenToMat: four bytes per pixel plus 10.
            uint size = (uint)(width * height * 4 + 10); // rgba
            byte[] buffer = new byte[size];
            int id = Interlocked.Increment(ref _picCount);
            var task = new SnapshotTask(id, SCREENSHOT_TYPE_CLIPBOARD, mainFrom, buffer);
            task.StartTimeout(OnTaskTimeout);
            _tasks[id] = task;

            mainFrom.ConnectControlManager.SnapShotMobileScreen2Buffer(id, buffer, size, 100, 0, 0, 0, 0);
        }

        private static void HandlePhoneScreenshot(DevicesMainWindow mainFrom)
        {
            // Phone mode goes through PhoneScreenShot with no task or callback, so the success tip
            // is shown as soon as that call returns.
            mainFrom.PhoneScreenShot();
            showScreenShotMobileTip(mainFrom);
        }

        private static void HandleClipboardCallback(SnapshotTask task, int size)
        {
            // size must not be larger than the buffer, or Array.Copy throws; only the first size
            // bytes are image data.
            byte[] imgData = new byte[size];
            Array.Copy(task.Buffer, imgData, size);
            BitmapImage bmp = ImageHelper.ToBitmapImage(imgData);
            if (bmp == null)
            {
                showScreenShotFailedTip(task.MainWindow);
                return;
            }

            try
            {
                // An empty result from SetImage leads to the success tip; any other result is
                // treated as the name of the process holding the clipboard and shown in a warning.
                var occupyingProcess = ClipboardHelper.SetImage(bmp);
                if (string.IsNullOrEmpty(occupyingProcess))
                {
                    showScreenShotClipboardTip(task.MainWindow);
                }
                else
                {
                    ShowClipboardError(task.MainWindow, occupyingProcess);
                }
            }
            finally
            {
                // Releases the bitmap's stream in finally, so it happens whether the clipboard
                // step succeeds or fails.
                bmp.StreamSource?.Dispose();
                bmp.UriSource = null;
            }
        }

        /// <summary>
        /// Turns the buffer into an OpenCV Mat and hands it to the image seek tool of the hot-key
        /// drag dialog, but only while that dialog is visible; otherwise the image is dropped.
        /// </summary>
        private static void HandleMatCallback(SnapshotTask task, int size)
        {
            byte[] imgData = new byte[size];
            Array.Copy(task.Buffer, imgData, size);
            BitmapImage bmp = ImageHelper.ToBitmapImage(imgData);
            if (bmp == null)
            {
                showScreenShotFailedTip(task.MainWindow);
                // This early return comes before the try below, so the capture flag has to be
                // reset here directly.
                task.MainWindow?.EndCaptureMat();
                return;
            }

            // mat cleanup: release bitmap and mat after seek completes, reset capture flag
            try
            {
                Mat image = BitmapSourceConverter.ToMat(bmp);
                if (task.MainWindow?.getGameHotKeyDragDlg()?.IsVisible == true)
                {
                    task.MainWindow.getGameHotKeyDragDlg().ImageSeekToolShowScreenShotCallBack(true, image);
                }
                // The Mat is disposed right after the seek callback returns, so the seek tool must
                // not keep it beyond that call.
                image?.Dispose();
            }
            catch (Exception ex)
            {
                Log.SystemErr(task.MainWindow?.DevViewModel?.DevModel?.DevSerial, typeof(ScreenShotUtil).Name, "", "HandleMatCallback error: " + ex.Message);
                showScreenShotFailedTip(task.MainWindow);
            }
            finally
            {
                bmp.StreamSource?.Dispose();
                bmp.UriSource = null;
                // Clearing the flag in finally lets the next CutScreenToMat start after either
                // success or failure.
                task.MainWindow?.EndCaptureMat();
            }
        }

        private static void showScreenShotFileTip(DevicesMainWindow mainFrom)
        {
            ShowTipWindow(mainFrom, () =>
            {
                // Closing the previous file tip first leaves only the newest one open.
                ScreenShotUtil.forFile?.CloseWnd();
                ScreenShotUtil.forFile = new ScreenShotSuccessForFile(mainFrom);
                ScreenShotUtil.forFile.ShowWnd();
            });
        }

        private static void showScreenShotClipboardTip(DevicesMainWindow mainFrom)
        {
            ShowTipWindow(mainFrom, () =>
            {
                ScreenShotUtil.forClipboard?.CloseWnd();
                ScreenShotUtil.forClipboard = new ScreenShotSuccessForClipboard(mainFrom);
                ScreenShotUtil.forClipboard.ShowWnd();
            });
        }

        private static void showScreenShotMobileTip(DevicesMainWindow mainFrom)
        {
            ShowTipWindow(mainFrom, () =>
            {
                ScreenShotUtil.forMobile?.CloseWnd();
                ScreenShotUtil.forMobile = new ScreenShotSuccessForMobile(mainFrom);
                ScreenShotUtil.forMobile.ShowWnd();
            });
        }

        private static void showScreenShotFailedTip(DevicesMainWindow mainFrom)
        {
            ShowTipWindow(mainFrom, () =>
            {
                ScreenShotUtil.shotFailed?.CloseWnd();
                ScreenShotUtil.shotFailed = new ScreenShotFailed(mainFrom);
                ScreenShotUtil.shotFailed.ShowWnd();
            });
        }

        private static void ShowTipWindow(DevicesMainWindow owner, Action showAction)
        {
            // With no dispatcher, or once it has begun shutting down, the tip is dropped silently
            // instead of being sent to a closing UI thread.
            if (owner?.Dispatcher == null || owner.Dispatcher.HasShutdownStarted)
            {
                return;
            }

            // Invoke blocks the worker thread until the tip is shown. Errors from creating or
            // showing the tip are logged, not passed on.
            owner.Dispatcher.Invoke(() =>
            {
                try
                {
                    showAction?.Invoke();
                }
                catch (Exception ex)
                {
                    Log.SystemErr(owner?.DevViewModel?.DevModel?.DevSerial, typeof(ScreenShotUtil).Name, "", "ShowTipWindow error: " + ex.Message);
                }
            });
        }

        private static void ShowClipboardError(DevicesMainWindow mainFrom, string processName)
        {
            // Builds the warning from a localized template with the process name in its
            // placeholder, and replaces any error window that is already open.
            mainFrom.Dispatcher.Invoke(() =>
            {
                errorWnd?.CloseWnd();
                string message = string.Format(CommonHelper.GetLanguageStr("tg.game.clipboard.occupy.process.tip"), processName);
                errorWnd = new SysErrorWnd(mainFrom, message)
                {
                    Title = CommonHelper.GetLanguageStr("tg.prompt.titlewarn")
                };
                errorWnd.ShowWnd();
            });
        }

        /// <summary>
        /// Returns the configured save folder as it is and logs it on every call.
        /// </summary>
        private static string getRealSavepath()
        {
            var path = GlobalConfigHelper.Instance.SettingsModel.ScreenShotSavePath;
            Log.SystemInfo("", typeof(ScreenShotUtil).Name, "", "GET screenshot realPath = " + path);
            return path;
        }
    }
}
