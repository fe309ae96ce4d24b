/*
 * Decodes the phone's replies from the callback's wparam and lparam, logs most of them, and passes
 * what the device window shows to its queue through ToWindow. Text replies go through ReadString,
 * which copies the bytes out before decoding them. The install check uses _checkCache, whose
 * entries stay null while a check is pending: the reply fills in the entry and stops
 * _checkInstallTimesOutHelper. That ends the wait of its Start call. Each handler catches and logs
 * its own exceptions, so a malformed reply does not escape into the caller.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using EvlaZo.Connect.Enum;
using Newtonsoft.Json.Linq;

namespace EvlaZo.Connect.ConnectManager
{
    /// <summary>
    /// The phone's replies that MobileMsgControllerCall routes and the main piece does not hold.
    /// A text reply comes as a pointer in lparam to a zero-ended UTF-8 string; results follow
    /// the rest of the controller: wparam 0 is success. What the device window shows is handed to
    /// its message queue under MessageType.MobileAgent.
    /// </summary>
    public partial class MobileMsgController
    {
        /// <summary>
        /// Reads the zero-ended UTF-8 text lparam points to; null for a null pointer.
        /// </summary>
        private static string ReadString(ulong lparam)
        {
            // A null pointer gives null, which callers treat apart from an empty string;
            // TmPorGetAliasName, for one, forwards "" but skips null.
            if (lparam == 0) return null;
            IntPtr ptr = new IntPtr((long)lparam);
            // Counts bytes up to the first zero byte, which is not included. For example, the
            // bytes 'o', 'k', 0 give len 2 and the text "ok".
            int len = 0;
            while (Marshal.ReadByte(ptr, len) != 0) len++;
            byte[] bytes = new byte[len];
            Marshal.Copy(ptr, bytes, 0, len);
            // The bytes are decoded only after the whole run is copied, so multibyte UTF-8
            // characters stay whole; len counts bytes, not characters.
            return Encoding.UTF8.GetString(bytes);
        }

        private void ToWindow(MobileAgentMessageType message, object parm)
        {
            // The reply kind travels as the second value under the MobileAgent type. Without a
            // window or a message handler, the reply is dropped without notice.
            DevMainWnd?.MessageHandler?.EnqueueTask((int)MessageType.MobileAgent, (int)message, parm);
        }

        private void LogErr(string what, Exception e)
        {
            // The serial may be null while no device model is bound; the error is logged either
            // way.
            Log.SystemErr(DevViewModel?.DevModel?.DevSerial, GetType().Name, "", what + " err..." + e.Message);
        }

        private void LogInfo(string what)
        {
            Log.SystemInfo(DevViewModel?.DevModel?.DevSerial, GetType().Name, "", what);
        }

        #region msg #2309 分辨率列表
        /// <summary>
        /// wparam is the count of resolutions lparam points to (32-bit ints).
        /// </summary>
        private void TmDevGetResolution(uint wparam, ulong lparam)
        {
            try
            {
                // A zero count or a null pointer leaves nothing to show, so the window gets no
                // message and keeps its current list.
                if (lparam == 0 || wparam == 0) return;
                // wparam sizes the array, and Marshal.Copy reads that many 4-byte ints; wparam 3
                // reads 12 bytes.
                int[] size = new int[wparam];
                Marshal.Copy(new IntPtr((long)lparam), size, 0, size.Length);
                ToWindow(MobileAgentMessageType.BC_MOBILE_RESOLUTION, size);
            }
            catch (Exception e) { LogErr("MA get resolution", e); }
        }
        #endregion

        #region msg #2329 #2332 版本与解码
        private void TmDevVC(uint wparam, ulong lparam)
        {
            try
            {
                LogInfo(string.Format("MA version check result is {0}", (int)wparam));
                // A result of 0 means success and is only logged; any other code goes to the
                // window as an int.
                if (wparam != 0)
                {
                    ToWindow(MobileAgentMessageType.BC_VERSION_ERR, (int)wparam);
                }
            }
            catch (Exception e) { LogErr("MA version check", e); }
        }

        private void TmDevDe(uint wparam, ulong lparam)
        {
            try
            {
                LogInfo(string.Format("MA decoder result is {0}", (int)wparam));
            }
            catch (Exception e) { LogErr("MA decoder", e); }
        }
        #endregion

        #region msg #2340 #2370 设备信息
        private void TmGetDevInfo(uint wparam, ulong lparam)
        {
            try
            {
                LogInfo("MA device info: " + ReadString(lparam));
            }
            catch (Exception e) { LogErr("MA device info", e); }
        }

        private void TmPorGetMobileInfo(uint wparam, ulong lparam)
        {
            try
            {
                LogInfo("Apk mobile info: " + ReadString(lparam));
            }
            catch (Exception e) { LogErr("Apk mobile info", e); }
        }
        #endregion

        #region msg #2357 上传文件回调
        private void TmDevFileUpLoad(uint wparam, ulong lparam)
        {
            try
            {
                LogInfo(string.Format("MA file upload {0}: {1}", wparam, lparam));
                // As the cancel reply: wparam the upload id, lparam the phone's code (0 success);
                // the transfer waiting for this file goes on.
                Main.FileTransfer.WindowFileTransferHelper.LockNotify((int)lparam == 0, ((int)lparam).ToString(), "", false);
            }
            catch (Exception e) { LogErr("MA file upload", e); }
        }
        #endregion

        #region msg #2326 顶层应用
        private void TmPorTopApp(uint wparam, ulong lparam)
        {
            try
            {
                string app = ReadString(lparam);
                // An empty or missing app name changes neither _topAppTime nor the window.
                if (string.IsNullOrEmpty(app)) return;
                _topAppTime++;
                ToWindow(MobileAgentMessageType.UPDATE_TOP_APP, app);
            }
            catch (Exception e) { LogErr("Apk top app", e); }
        }
        #endregion

        #region msg #2339 别名
        private void TmPorGetAliasName(uint wparam, ulong lparam)
        {
            try
            {
                string alias = ReadString(lparam);
                // An empty alias still reaches the window; only a null pointer is skipped.
                if (alias != null)
                {
                    ToWindow(MobileAgentMessageType.BC_REFRESH_MOBILE_NAME, alias);
                }
            }
            catch (Exception e) { LogErr("Apk get alias name", e); }
        }
        #endregion

        #region msg #2360 IMEI
        /// <summary>
        /// Settings saved under this IMEI before are taken over and the settings view refreshed.
        /// </summary>
        private void TmPorGetIMEI(uint wparam, ulong lparam)
        {
            try
            {
                string imei = ReadString(lparam);
                if (string.IsNullOrEmpty(imei) || DevViewModel == null) return;
                // The IMEI is stored on the model before the config check, so it is kept even when
                // no saved settings match.
                DevViewModel.DevModel.DevIMEI = imei;
                if (CheckConfigByImei(imei))
                {
                    DevMainWnd.SettingsManager?.RefreshData(DevViewModel);
                }
            }
            catch (Exception e) { LogErr("Apk get imei", e); }
        }
        #endregion

        #region msg #2363 #2379 安装
        private void TmPorAppInstall(uint wparam, ulong lparam)
        {
            try
            {
                LogInfo(string.Format("Apk app install result is {0}", (int)wparam));
            }
            catch (Exception e) { LogErr("Apk app install", e); }
        }

        private void TmPorInstallApk(uint wparam, ulong lparam)
        {
            try
            {
                LogInfo(string.Format("Apk install apk result is {0}", (int)wparam));
                // Unlike the upload reply, the code here comes from wparam and the last argument
                // is true; wparam 0 counts as success.
                Main.FileTransfer.WindowFileTransferHelper.LockNotify((int)wparam == 0, ((int)wparam).ToString(), "", true);
            }
            catch (Exception e) { LogErr("Apk install apk", e); }
        }

        /// <summary>
        /// Answers CheckTCAPPIsInstall: the package named in lparam (else the one waiting) is
        /// installed when wparam is 0.
        /// </summary>
        private void IsInstallTCAPPCallBack(uint wparam, ulong lparam)
        {
            try
            {
                string packageName = ReadString(lparam);
                // When the phone names no package, the first entry still waiting (null value) is
                // used. For example, with cache {"a": true, "b": null} and lparam 0, "b" is
                // chosen.
                if (string.IsNullOrEmpty(packageName))
                {
                    foreach (var item in _checkCache)
                    {
                        if (item.Value == null) { packageName = item.Key; break; }
                    }
                }
                if (!string.IsNullOrEmpty(packageName))
                {
                    // Continuing the example: wparam 0 stores true for "b" and sets IsInstallTGAPP
                    // and ApkPackageName to "b". A nonzero wparam stores false and leaves
                    // ApkPackageName as it was.
                    _checkCache[packageName] = wparam == 0;
                    IsInstallTGAPP = wparam == 0;
                    ApkPackageName = wparam == 0 ? packageName : ApkPackageName;
                }
                // The wait is stopped even when no package could be matched, so the checker wakes
                // at once instead of running out its time.
                _checkInstallTimesOutHelper.Stop(ConnectLockRetTypeEnum.RET_SUCCESS);
            }
            catch (Exception e) { LogErr("Apk install check", e); }
        }
        #endregion

        #region msg #2390 设备文件路径
        private void TmPorGetDevFilePath(uint wparam, ulong lparam)
        {
            try
            {
                string path = ReadString(lparam);
                // An empty or missing path leaves the previously stored path in place.
                if (!string.IsNullOrEmpty(path) && DevViewModel != null)
                {
                    DevViewModel.DevModel.DevFilePath = path;
                }
            }
            catch (Exception e) { LogErr("Apk get file path", e); }
        }
        #endregion

        #region msg #2388 #2386 声音与隔空传输
        private void TmPorSFAudioStatus(uint wparam, ulong lparam)
        {
            try
            {
                // Only a nonzero status, meaning failure, reaches the window.
                if (wparam != 0)
                {
                    ToWindow(MobileAgentMessageType.USR_TRANSSOUND_FAIL, (int)wparam);
                }
            }
            catch (Exception e) { LogErr("Apk sound transmission", e); }
        }

        private void TmPorTHCStatus(uint wparam, ulong lparam)
        {
            try
            {
                // Every status is forwarded, success included, for the window to show.
                ToWindow(MobileAgentMessageType.BC_THC_STATUS, (int)wparam);
            }
            catch (Exception e) { LogErr("Apk THC status", e); }
        }
        #endregion

        #region msg #2383 亮度
        private void TmPorGetBrightless(uint wparam, ulong lparam)
        {
            try
            {
                LogInfo(string.Format("Apk brightness is {0}", (int)wparam));
            }
            catch (Exception e) { LogErr("Apk get brightness", e); }
        }
        #endregion

        #region msg #2374 google 订单检查
        private void TmPorGooglePayCheckPurchase(uint wparam, ulong lparam)
        {
            try
            {
                LogInfo(string.Format("Apk google pay check purchase result is {0}", (int)wparam));
            }
            catch (Exception e) { LogErr("Apk google pay check purchase", e); }
        }
        #endregion

        #region msg #2377 剪贴板内容
        /// <summary>
        /// The phone's clipboard text goes to this computer's clipboard (on the UI thread).
        /// </summary>
        private void TmPorClipboardContent(uint wparam, ulong lparam)
        {
            try
            {
                string text = ReadString(lparam);
                if (string.IsNullOrEmpty(text) || DevMainWnd == null) return;
                // Invoke runs the clipboard write on the window's dispatcher thread and blocks
                // until it is done; the WPF clipboard must be used from an STA thread such as that
                // one.
                DevMainWnd.Dispatcher.Invoke(() => System.Windows.Clipboard.SetText(text));
            }
            catch (Exception e) { LogErr("Apk clipboard content", e); }
        }
        #endregion

        #region msg #2387 HDMI
        private void TmPorHdmiMode(uint wparam, ulong lparam)
        {
            try
            {
                string info = ReadString(lparam);
                if (info != null)
                {
                    // The text is parsed here so the window gets a JObject. Text that is not valid
                    // JSON throws, and the catch below only logs it.
                    ToWindow(MobileAgentMessageType.BC_MOBILE_HDMI_MODE, JObject.Parse(info));
                }
            }
            catch (Exception e) { LogErr("Apk hdmi mode", e); }
        }
        #endregion

        #region msg #2400 #2401 权限
        private void TmPorPermissionStatus(uint wparam, ulong lparam)
        {
            try
            {
                // Only nonzero status codes are shown; 0 passes silently.
                if (wparam != 0)
                {
                    ToWindow(MobileAgentMessageType.USR_PROJECTION_PERMISSIONS, (int)wparam);
                }
            }
            catch (Exception e) { LogErr("Apk permission status", e); }
        }

        private void TmPorRequestPermission(uint wparam, ulong lparam)
        {
            try
            {
                if (wparam != 0)
                {
                    // The window reads {permission target, granted}; the float window is the one
                    // permission this program asks for (GetFloatWndPermissions).
                    ToWindow(MobileAgentMessageType.USR_AUDIO_PROJECTION_REQ_FLOAT_WIN_FAIL,
                        new object[] { ConnectControlManager.PERMISSION_FLOAT_WINDOW, false });
                }
            }
            catch (Exception e) { LogErr("Apk request permission", e); }
        }
        #endregion
    }
}
