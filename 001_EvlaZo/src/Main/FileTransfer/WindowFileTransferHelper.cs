/*
 * Takes files that are dropped onto the device window or pasted from the clipboard, expands
 * folders, and splits the result into APKs and other files. It then either opens a confirmation
 * window or queues Send_File_To_Device on the main window. Send_File_To_Device handles one file at
 * a time. LockPrepare clears the static result fields and resets an AutoResetEvent, a request goes
 * to ConnectControlManager, and LockWait blocks until LockNotify stores a state, code and message
 * and sets the event. Because the result lives in shared static fields, only one request can be
 * pending at a time.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows;
using EvlaZo.Common;
using EvlaZo.Helper;
using EvlaZo.Main.Tips;

namespace EvlaZo.Main.FileTransfer
{
    class WindowFileTransferHelper
    {
        /// <summary>
        /// Starts unsignaled; each Set releases one WaitOne and resets by itself, so the event and
        /// the fields below act as a single-slot mailbox for one reply.
        /// </summary>
        private static EventWaitHandle _LOCK = new AutoResetEvent(false);
        /// <summary>
        /// Written by LockNotify before it signals and read after LockWait returns: success flag,
        /// result code and device message.
        /// </summary>
        private static Boolean _LOCK_EXEC_STATE = false;
        private static String _LOCK_EXEC_CODE = "";
        private static String _LOCK_EXEC_CALL_MSG = "";
        /// <summary>
        /// Lets the install watchdog stop polling once a reply marked as finished has arrived.
        /// </summary>
        private static Boolean _INSTALL_EXEC_FINISHED = false;
        /// <summary>
        /// Increased for each new request, so an install watchdog can tell that its wait has ended.
        /// </summary>
        private static int _LOCK_SEQ = 0;


        /// <summary>
        /// Static so that showing a new window of the same kind can first close the previous one,
        /// which leaves at most one of each open.
        /// </summary>
        public static SysErrorWnd errorWnd;
        public static FileToDeviceWnd fileToDeviceWnd;
        public static FileTransferLoadingTip loadingTip;
        public static FileTransferStartTip startTip;

        /// <summary>
        /// Set on each drop or paste: whether to ask for confirmation, and whether that dialog
        /// offers the APK install option.
        /// </summary>
        private static bool _Drop_Show_Tip = false;
        private static bool _Clipboard_Show_Tip = false;
        private static bool _Show_Apk_Install_Checkbox = false;




        public static void Device_File_Drop(object sender, DragEventArgs e, DevicesMainWindow mainForm)
        {
            try
            {
                // Returns silently when checkIsVip fails; any message is left to that call.
                if (!AppCenterConstant.checkIsVip(mainForm))
                {
                    return;
                }
                if (mainForm.IsSpecialMode())
                {
                    Show_Error_Wnd(mainForm, CommonHelper.GetLanguageStr("tg.file.drop.error.6"), CommonHelper.GetLanguageStr("tg.prompt.titlewarn"));
                }
                else
                {
                    if (e.Data.GetDataPresent(DataFormats.FileDrop))
                    {
                        string[] files = (string[])e.Data.GetData(DataFormats.FileDrop);
                        if (files.Length > 0)
                        {
                            if (mainForm.IsDeviceConnected())
                            {
                                // Confirmation is asked when the device setting returns false; a
                                // disconnected device skips it.
                                _Drop_Show_Tip = !GlobalSettingValue.getInstance().getCopyOrInstallFileTip(mainForm?.DevViewModel?.DevModel?.DevSerial);
                            }
                            else
                            {
                                _Drop_Show_Tip = false;
                            }

                            List<string> pseudoFiles = new List<string>();
                            foreach (string item in files)
                            {
                                // Anything that is not an existing file is handed to
                                // FileOperate.GetAllFile to be expanded into the files it
                                // contains.
                                if (File.Exists(item))
                                {
                                    pseudoFiles.Add(item);
                                }
                                else
                                {
                                    pseudoFiles.AddRange(FileOperate.GetAllFile(item, null));
                                }
                            }

                            List<string> listFiles = new List<string>();
                            List<string> listApks = new List<string>();
                            if (pseudoFiles != null && pseudoFiles.Count > 0)
                            {
                                FileInfo itemFile = null;
                                foreach (string item in pseudoFiles)
                                {
                                    // Checked again, so expanded entries that are not existing
                                    // files are dropped.
                                    if (File.Exists(item))
                                    {
                                        itemFile = new FileInfo(item);
                                        // Extension keeps the dot, so "Game.APK" lowercases to
                                        // ".apk" and goes to listApks.
                                        if (itemFile.Extension.ToLower().EndsWith(".apk"))
                                        {
                                            listApks.Add(item);
                                        }
                                        else
                                        {
                                            listFiles.Add(item);
                                        }
                                    }
                                }
                            }

                            if (listFiles.Count > 0 || listApks.Count > 0)
                            {
                                if (listApks.Count > 0)
                                {
                                    // Any APK forces the confirmation window whatever the setting,
                                    // so the install option can be offered.
                                    _Drop_Show_Tip = true;
                                    _Show_Apk_Install_Checkbox = true;
                                }
                                else
                                {
                                    _Show_Apk_Install_Checkbox = false;
                                }
                                if (_Drop_Show_Tip)
                                {
                                    Show_Send_Confirm_Wnd(mainForm, listFiles, listApks);
                                }
                                else
                                {
                                    // Send_File_To_Device is handed over as a delegate together
                                    // with the arguments for its run.
                                    mainForm.PublishTransferTask(Send_File_To_Device, mainForm, listFiles, listApks, true);
                                }
                            }
                            else
                            {
                                Log.UserWarning(mainForm?.DevViewModel?.DevModel?.DevSerial, typeof(WindowFileTransferHelper).Name, "", "No valid data found. " + files.ToString());
                                Show_Error_Wnd(mainForm, CommonHelper.GetLanguageStr("tg.file.drop.error.1"), null);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are only logged; the user sees no message for them.
                Log.SystemErr(mainForm?.DevViewModel?.DevModel?.DevSerial, typeof(WindowFileTransferHelper).Name, "", "File drop error. " + ex.ToString());
            }
        }

        /// <summary>
        /// Same flow as Device_File_Drop for a list of pasted paths, with its own tip flag and
        /// error text. It has no try/catch, so exceptions reach the caller.
        /// </summary>
        public static void Device_File_Clipboard(StringCollection collection, DevicesMainWindow mainForm)
        {
            if (!AppCenterConstant.checkIsVip(mainForm))
            {
                return;
            }
            if (mainForm.IsSpecialMode())
            {
                Show_Error_Wnd(mainForm, CommonHelper.GetLanguageStr("tg.file.drop.error.6"), CommonHelper.GetLanguageStr("tg.prompt.titlewarn"));
            }
            else
            {
                if (mainForm.IsDeviceConnected())
                {
                    _Clipboard_Show_Tip = !GlobalSettingValue.getInstance().getCopyOrInstallFileTip(mainForm?.DevViewModel?.DevModel?.DevSerial);
                }
                else
                {
                    _Clipboard_Show_Tip = false;
                }

                List<string> pseudoFiles = new List<string>();
                foreach (string item in collection)
                {
                    if (File.Exists(item))
                    {
                        pseudoFiles.Add(item);
                    }
                    else
                    {
                        pseudoFiles.AddRange(FileOperate.GetAllFile(item, null));
                    }
                }

                List<string> listFiles = new List<string>();
                List<string> listApks = new List<string>();
                if (pseudoFiles != null && pseudoFiles.Count > 0)
                {
                    FileInfo itemFile = null;
                    foreach (string item in pseudoFiles)
                    {
                        if (File.Exists(item))
                        {
                            itemFile = new FileInfo(item);
                            if (itemFile.Extension.ToLower().EndsWith(".apk"))
                            {
                                listApks.Add(item);
                            }
                            else
                            {
                                listFiles.Add(item);
                            }
                        }
                    }
                }

                if (listFiles.Count > 0 || listApks.Count > 0)
                {
                    if (listApks.Count > 0)
                    {
                        _Clipboard_Show_Tip = true;
                        _Show_Apk_Install_Checkbox = true;
                    }
                    else
                    {
                        _Show_Apk_Install_Checkbox = false;
                    }
                    if (_Clipboard_Show_Tip)
                    {
                        Show_Send_Confirm_Wnd(mainForm, listFiles, listApks);
                    }
                    else
                    {
                        mainForm.PublishTransferTask(Send_File_To_Device, mainForm, listFiles, listApks, true);
                    }
                }
                else
                {
                    Log.UserWarning(mainForm?.DevViewModel?.DevModel?.DevSerial, typeof(WindowFileTransferHelper).Name, "", "No valid data found. " + collection.ToString());
                    Show_Error_Wnd(mainForm, CommonHelper.GetLanguageStr("tg.file.drop.error.2"), null);
                }
            }
        }

        private static void Show_Error_Wnd(DevicesMainWindow mainForm, string msg, string title)
        {
            // Closes any open error window first, so only the newest one is shown.
            if (errorWnd != null)
            {
                errorWnd.CloseWnd();
                errorWnd = null;
            }
            errorWnd = new SysErrorWnd(mainForm, msg);
            // Without a title, SysErrorWnd keeps its default one.
            if (!StringHelper.IsNullOrEmpty(title))
            {
                errorWnd.UpdateTitle(title);
            }
            errorWnd.ShowWnd();
        }

        private static void Show_Send_Confirm_Wnd(DevicesMainWindow mainForm, List<string> listFiles, List<string> listApks)
        {
            if (fileToDeviceWnd != null)
            {
                fileToDeviceWnd.CloseWnd();
                fileToDeviceWnd = null;
            }
            // Reads _Show_Apk_Install_Checkbox, so the caller must set it before calling.
            fileToDeviceWnd = new FileToDeviceWnd(mainForm, listFiles, listApks, _Show_Apk_Install_Checkbox);
            fileToDeviceWnd.ShowWnd();
        }

        private static void Close_Transfer_Loading_Tip()
        {
            if (loadingTip != null)
            {
                loadingTip.CloseWnd();
                loadingTip = null;
            }
        }
        private static void Show_Transfer_Loading_Tip(DevicesMainWindow mainForm)
        {
            // Dispatcher.Invoke runs the window work on the main window's thread and blocks until
            // it is done, so this can be called from the transfer's thread.
            mainForm.Dispatcher.Invoke(new Action(() =>
            {
                Close_Transfer_Loading_Tip();
                loadingTip = new FileTransferLoadingTip(mainForm);
                loadingTip.ShowWnd();
            }));
        }

        private static void Close_Transfer_Start_Tip()
        {
            if (startTip != null)
            {
                startTip.CloseWnd();
                startTip = null;
            }
        }
        private static void Show_Transfer_Start_Tip(DevicesMainWindow mainForm, string file)
        {
            mainForm.Dispatcher.Invoke(new Action(() =>
            {
                if (File.Exists(file))
                {
                    // The tip shows only the name, for example "C:\a\b.txt" becomes "b.txt"; a
                    // path that does not exist is shown as given.
                    file = new FileInfo(file).Name;
                }
                Close_Transfer_Start_Tip();
                startTip = new FileTransferStartTip(mainForm, file);
                startTip.ShowWnd();
            }));
        }


        private static string getDeviceStoragePath(DevicesMainWindow mainForm)
        {
            // A disconnected device gets the default folder alone, with no subfolder added.
            string path = Constants.FILE_UPLOAD_DEFAULT_FLODER;
            if (mainForm.IsDeviceConnected())
            {
                // A custom device file path takes priority over the storage root; with neither
                // known the default folder stays.
                if (!StringHelper.IsNullOrEmpty(mainForm?.DevViewModel?.DevModel?.DevFilePath))
                {
                    path = mainForm?.DevViewModel?.DevModel?.DevFilePath;
                }
                else if (!StringHelper.IsNullOrEmpty(mainForm?.DevViewModel?.DevModel?.DevStoragePath))
                {
                    path = mainForm?.DevViewModel?.DevModel?.DevStoragePath;
                }
                // The subfolder is added to whichever base was chosen. For example, a DevFilePath
                // of "/sdcard/X" gives "/sdcard/X/" followed by FILE_UPLOAD_DEFAULT_FLODER_TCGAME.
                path = path + "/" + Constants.FILE_UPLOAD_DEFAULT_FLODER_TCGAME;
            }
            return path;
        }

        /// <summary>
        /// Copies every plain file, then every APK, installing each copied APK when
        /// _Install_Apk_Auto is set, and shows a summary at the end. Each request blocks in
        /// LockWait, so the calling thread is held for the whole batch. An exception outside the
        /// per-file blocks ends the method silently, without closing the tips or showing the
        /// summary.
        /// </summary>
        public static void Send_File_To_Device(DevicesMainWindow mainForm, List<string> listFiles, List<string> listApks, bool _Install_Apk_Auto)
        {
            try
            {

                Show_Transfer_Loading_Tip(mainForm);

                // total counts every entry. Entries never sent because the local file is missing
                // or the device is disconnected keep flag false and count as failed. For example,
                // 3 files and 1 APK give total 4.
                int total = listFiles.Count + listApks.Count;
                int success = 0;
                int failed = 0;

                JArray errMsgForCopy = new JArray();
                JArray errMsgForInstall = new JArray();
                JObject errorEntry = new JObject();

                bool flag = true;//结果成功状态
                bool isHaveCopy = false;//是否有拷贝任务
                bool isHaveInstalled = false;//是否有安装任务

                // Passed as the first argument of SendFileToMobile and increased after each plain
                // file.
                int uploadIndex = 1;
                string execErrMsg = "";
                string fileName = "";
                string devPath = Constants.FILE_UPLOAD_DEFAULT_FLODER;
                if (listFiles.Count > 0)
                {
                    foreach (string file in listFiles)
                    {
                        // Each file starts as failed with the generic message and is only marked
                        // as a success by a reply.
                        flag = false;
                        execErrMsg = Constants.MOBILE_RETURN_FILE_TRANSFER_CODE_FAILED_MSG;
                        fileName = "";
                        devPath = Constants.FILE_UPLOAD_DEFAULT_FLODER;
                        Show_Transfer_Start_Tip(mainForm, file);
                        try
                        {
                            if (File.Exists(file))
                            {
                                fileName = new FileInfo(file).Name;
                            }
                            if (mainForm.IsDeviceConnected())
                            {
                                devPath = getDeviceStoragePath(mainForm);

                                if (!StringHelper.IsNullOrEmpty(fileName))
                                {
                                    devPath = devPath + "/" + fileName;
                                    // LockPrepare must come before the send so that a reply
                                    // arriving before LockWait is not lost. LockWait has no
                                    // timeout here, so a copy finishes only when LockNotify is
                                    // called.
                                    LockPrepare();
                                    mainForm.ConnectControlManager.SendFileToMobile(uploadIndex, 0, devPath, file);
                                    LockWait();

                                    isHaveCopy = true;
                                    flag = _LOCK_EXEC_STATE;
                                    if (flag)
                                    {
                                        // The refresh happens only after a copy succeeds.
                                        mainForm.ConnectControlManager.SendFileToMobileDoneRefresh(devPath);
                                    }
                                }
                            }
                        }
                        catch (Exception)
                        {
                            flag = false;
                        }
                        if (flag)
                        {
                            success = success + 1;
                        }
                        else
                        {
                            // Failures without a resolved local name are counted but not added to
                            // the error list.
                            if (!StringHelper.IsNullOrEmpty(fileName))
                            {
                                // Known result codes pick a more specific message; an empty or
                                // unknown code keeps the generic one.
                                if (!StringHelper.IsNullOrEmpty(_LOCK_EXEC_CODE))
                                {
                                    if (_LOCK_EXEC_CODE == "-101")
                                    {
                                        execErrMsg = Constants.MOBILE_RETURN_FILE_TRANSFER_CODE_FAILED_MSG_1;
                                    }
                                    else if (_LOCK_EXEC_CODE == "-102")
                                    {
                                        execErrMsg = Constants.MOBILE_RETURN_FILE_TRANSFER_CODE_FAILED_MSG_2;
                                    }
                                    else if (_LOCK_EXEC_CODE == "-103")
                                    {
                                        execErrMsg = Constants.MOBILE_RETURN_FILE_TRANSFER_CODE_FAILED_MSG_3;
                                    }
                                    else if (_LOCK_EXEC_CODE == "-99")
                                    {
                                        execErrMsg = Constants.MOBILE_RETURN_FILE_TRANSFER_CODE_FAILED_MSG_4;
                                    }
                                }


                                errorEntry = new JObject();
                                errorEntry.Add("file", fileName);
                                errorEntry.Add("error", execErrMsg);
                                errMsgForCopy.Add(errorEntry);
                                errorEntry = null;
                            }

                            failed = failed + 1;
                        }

                        uploadIndex++;
                    }
                }

                if (listApks.Count > 0)
                {
                    string execErrMsgIns = Constants.MOBILE_RETURN_FILE_TRANSFER_CODE_FAILED_MSG;
                    string fileNameIns = "";
                    string devPathIns = Constants.FILE_UPLOAD_DEFAULT_FLODER;
                    foreach (string file in listApks)
                    {
                        flag = false;
                        execErrMsgIns = Constants.MOBILE_RETURN_FILE_TRANSFER_CODE_FAILED_MSG;
                        fileNameIns = "";
                        devPathIns = Constants.FILE_UPLOAD_DEFAULT_FLODER;
                        Show_Transfer_Start_Tip(mainForm, file);
                        try
                        {
                            if (File.Exists(file))
                            {
                                fileNameIns = new FileInfo(file).Name;
                            }
                            if (mainForm.IsDeviceConnected())
                            {
                                devPathIns = getDeviceStoragePath(mainForm);
                                if (!StringHelper.IsNullOrEmpty(fileNameIns))
                                {
                                    devPathIns = devPathIns + "/" + fileNameIns;
                                    LockPrepare();
                                    mainForm.ConnectControlManager.SendFileToMobile(uploadIndex, 0, devPathIns, file);
                                    LockWait();

                                    flag = _LOCK_EXEC_STATE;
                                    if (flag)
                                    {
                                        mainForm.ConnectControlManager.SendFileToMobileDoneRefresh(devPathIns);
                                        if (_Install_Apk_Auto)
                                        {
                                            isHaveInstalled = true;
                                            // The message changes before the install is sent, so a
                                            // successful copy followed by a failed install reports
                                            // the install failure.
                                            execErrMsgIns = Constants.MOBILE_RETURN_FILE_INSTALL_CODE_FAILED_MSG;
                                            // The install reuses the mailbox. LockPrepare raises
                                            // the sequence number, and the watchdog started next
                                            // captures it. If no reply comes in time, the
                                            // watchdog's LockNotify releases the LockWait below.
                                            LockPrepare();
                                            mainForm.ConnectControlManager.InstallAppOnMobile(devPathIns);
                                            WaitInstallApkResultRet(devPathIns);
                                            LockWait();
                                        }
                                    }
                                    // Read again: when the install ran, flag now reflects the
                                    // install result; otherwise it is the copy result again.
                                    flag = _LOCK_EXEC_STATE;
                                }
                            }
                        }
                        catch (Exception)
                        {
                            flag = false;
                        }
                        if (flag)
                        {
                            success = success + 1;
                        }
                        else
                        {
                            if (!StringHelper.IsNullOrEmpty(fileNameIns))
                            {
                                if (_Install_Apk_Auto)
                                {
                                    // Uses whatever message the last LockNotify stored, if it is
                                    // not empty.
                                    if (!StringHelper.IsNullOrEmpty(_LOCK_EXEC_CALL_MSG))
                                    {
                                        execErrMsgIns = _LOCK_EXEC_CALL_MSG;
                                    }
                                }

                                errorEntry = new JObject();
                                errorEntry.Add("file", fileNameIns);
                                errorEntry.Add("error", execErrMsgIns);
                                errMsgForCopy.Add(errorEntry);
                                errorEntry = null;
                            }
                            failed = failed + 1;
                        }
                    }

                    uploadIndex++;
                }

                JObject json = new JObject();
                json.Add("total", total);
                json.Add("success", success);
                json.Add("failed", failed);

                mainForm.Dispatcher.Invoke(new Action(() =>
                {
                    Close_Transfer_Loading_Tip();

                    Close_Transfer_Start_Tip();

                    // The success variant is shown only when every entry succeeded; for example,
                    // total 4 with success 3 shows the failure variant.
                    if (total == success && failed == 0)
                    {
                        new FileTransferMsgNotify(mainForm, true, isHaveCopy, isHaveInstalled, json, errMsgForCopy, errMsgForInstall).ShowWnd();
                    }
                    else
                    {
                        new FileTransferMsgNotify(mainForm, false, isHaveCopy, isHaveInstalled, json, errMsgForCopy, errMsgForInstall).ShowWnd();
                    }
                }));
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Install watchdog on a background thread. It keeps the sequence number that LockPrepare
        /// just set and checks every 2 seconds for up to 180000 ms (3 minutes). It stops early when
        /// a finished reply arrives or a newer LockPrepare changes the number. On timeout it calls
        /// LockNotify with a failure state, which frees the blocked LockWait.
        /// </summary>
        private static void WaitInstallApkResultRet(string file)
        {
            int seq = Volatile.Read(ref _LOCK_SEQ);
            Thread NetCheck1 = new Thread(new ThreadStart(() =>
            {
                DateTime dt = DateTime.Now;
                while (!_INSTALL_EXEC_FINISHED && seq == Volatile.Read(ref _LOCK_SEQ) && (DateTime.Now - dt).TotalMilliseconds < 180000)
                {
                    Thread.Sleep(TimeSpan.FromSeconds(2));
                }
                // Checked again after the loop, so a reply or a new request that came during the
                // last sleep is not overwritten.
                if (!_INSTALL_EXEC_FINISHED && seq == Volatile.Read(ref _LOCK_SEQ))
                {
                    Log.SystemWarning("", typeof(WindowFileTransferHelper).Name, "", "File installation timed out. file=" + file);
                    LockNotify(false, "-100002", "", true);
                }
            }));
            // A background thread does not keep the process alive on exit.
            NetCheck1.IsBackground = true;
            NetCheck1.Start();
        }

        /// <summary>
        /// Clears the previous result before a request is sent, so stale values from the last file
        /// are not read and a result arriving before LockWait is kept.
        /// </summary>
        private static void LockPrepare()
        {
            if (_LOCK != null)
            {
                // Raising the number first tells a watchdog left over from the previous install
                // that its wait is over.
                Interlocked.Increment(ref _LOCK_SEQ);
                _INSTALL_EXEC_FINISHED = false;
                _LOCK_EXEC_STATE = false;
                _LOCK_EXEC_CODE = "";
                _LOCK_EXEC_CALL_MSG = "";
                // Clears a signal left by a late or duplicate LockNotify, so it cannot release the
                // next wait early.
                _LOCK.Reset();
            }
        }

        /// <summary>
        /// Waits for the result of the request sent after the last LockPrepare.
        /// </summary>
        public static void LockWait()
        {
            if (_LOCK != null)
            {
                // Blocks without a timeout until the next Set.
                _LOCK.WaitOne();
            }
        }

        /// <summary>
        /// Stores one reply and releases the waiting LockWait. It is public, and the install
        /// watchdog also calls it on timeout. A second call while nobody waits leaves the event set
        /// until the next LockPrepare resets it.
        /// </summary>
        public static void LockNotify(bool flag, string code, string errMsg, bool isFinishedInstall)
        {
            if (_LOCK != null)
            {
                _INSTALL_EXEC_FINISHED = isFinishedInstall;
                _LOCK_EXEC_CODE = code;
                _LOCK_EXEC_CALL_MSG = errMsg;
                _LOCK_EXEC_STATE = flag;

                // The fields are written before Set, so the thread woken by WaitOne reads this
                // reply's values.
                _LOCK.Set();
            }
        }
    }
}
