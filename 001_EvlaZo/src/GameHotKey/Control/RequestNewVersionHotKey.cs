/*
 * Fetches a hotkey script for the current app from a server and installs it. doStart waits one
 * second on a background thread, stamps the device resolution on CurrentRequestHotkeyMsg and calls
 * doRequest. Depending on the mode, the response either opens a tip dialog whose OK button leads
 * into checkRemoteHotkeys, or goes there directly. checkRemoteHotkeys and doHandlerForHotkeys pick
 * the script out of the JSON and either save a single script or offer a list of several.
 * saveHotkeyToFile writes the script to the official and user key folders on the UI thread, then
 * restarts the control mode; open dialogs are kept in fields so later calls can close or replace
 * them.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Text.RegularExpressions;
using EvlaZo.Common;
using EvlaZo.GameHotKey.Update;
using EvlaZo.Statistics;


namespace EvlaZo.GameHotKey.Control
{
    public class RequestNewVersionHotKey
    {
        private GameControlMode controlMode;
        /// <summary>
        /// Request to send. doStart clears it after use, and requestApkHotkeyAgain has the control
        /// mode reload it when it is null.
        /// </summary>
        private EvlaZo.Statistics.Model.RequestHotkeyMsg currentRequestHotkeyMsg = null;
        private GameHotkeyDownloadFailed hotkeyDownloadFailed = null;
        private GameHotkeyDownloadSuccess hotkeyDownloadSuccess = null;

        /// <summary>
        /// Request of the latest doRequest call. The dispatcher callback reads it later to check
        /// that the response still belongs to the app now shown.
        /// </summary>
        private EvlaZo.Statistics.Model.RequestHotkeyMsg requestHotkeyMsgTmp;

        private DownLoadTipWnd downLoadTipDialog;
        private GamehotkeyDownloadListSelectWnd downloadListSelectDialog;
        private GameHotkeyDownloadSuccessFirstTip successGuide;

        public EvlaZo.Statistics.Model.RequestHotkeyMsg CurrentRequestHotkeyMsg
        {
            get { return currentRequestHotkeyMsg; }
            set { currentRequestHotkeyMsg = value; }
        }

        /// <summary>
        /// Captured when the object is built. TaskScheduler.FromCurrentSynchronizationContext
        /// throws InvalidOperationException if the constructing thread has no synchronization
        /// context, so instances must be created on a thread that has one, such as the UI thread.
        /// </summary>
        private readonly System.Threading.Tasks.TaskScheduler _syncContextTaskScheduler =
            System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext();

        public GameHotkeyDownloadFailed HotkeyDownloadFailed
        {
            get { return hotkeyDownloadFailed; }
            set { hotkeyDownloadFailed = value; }
        }

        public GameHotkeyDownloadSuccessFirstTip SuccessGuide
        {
            get { return successGuide; }
            set { successGuide = value; }
        }

        public RequestNewVersionHotKey(GameControlMode controlMode)
        {
            this.controlMode = controlMode;
        }

        public void doStart()
        {
            // A background thread keeps the one-second wait and the server call off the caller's
            // thread, and it does not keep the process alive.
            Thread thread = new Thread(new ThreadStart(() =>
            {
                try
                {
                    //等待1秒再请求服务器
                    Thread.Sleep(1000);
                    if (CurrentRequestHotkeyMsg != null)
                    {
                        // Resolution is sent as width*height; for example, 1080 and 1920 give
                        // "1080*1920".
                        CurrentRequestHotkeyMsg.resolution = controlMode.MobileWidth + "*" + controlMode.MobileHeight;
                        //服务器请求游戏键位
                        doRequest(CurrentRequestHotkeyMsg, true);
                        // Cleared only after doRequest returns, so a later doStart without a new
                        // message does nothing. If doRequest throws, the message stays set.
                        CurrentRequestHotkeyMsg = null;
                    }
                }
                catch (Exception e)
                {
                    Log.UserErr("", GetType().Name, "",
                        "Do cur apk msg failed.  " + e.ToString());
                }
            }));
            thread.IsBackground = true;
            thread.Start();
        }

        private void doRequest(EvlaZo.Statistics.Model.RequestHotkeyMsg hotkeyMsg, bool isShowUpdateDialog)
        {
            // No request is made while keys are enabled, aim is open and the mouse sender is
            // locked. The same holds while the main frame is in special mode.
            if (controlMode.getKeyEnabled() && controlMode.IsOpenAim() && controlMode.GameAimReceiver.MouseSender.IsLocked)
            {
                return;
            }
            if (controlMode.getMainFrame() != null && controlMode.getMainFrame().IsSpecialMode()) return;
            this.requestHotkeyMsgTmp = hotkeyMsg;
            // The response is used as a JObject, and a null or empty result means no further
            // action.
            var json = EvlaZo.Statistics.StatisticsOperation.requestNewVersionHotkey(hotkeyMsg, controlMode);
            if (!StringHelper.IsNullOrEmpty(json))
            {
                if (isShowUpdateDialog)
                {
                    try
                    {
                        if (json.ContainsKey("status"))
                        {
                            int status = StringHelper.ParseInt(json.GetValue("status").ToString(), 0);
                            // In dialog mode only statuses 0 and 1001 open the tip. Other statuses
                            // end silently here, including 1002 and 1003, which checkRemoteHotkeys
                            // would accept.
                            if (0 == status || 1001 == status)
                            {
                                // Dispatcher.Invoke runs the dialog work on the UI thread and
                                // blocks this thread until it finishes.
                                controlMode.getMainFrame().Dispatcher.Invoke(() =>
                                {
                                    try
                                    {
                                        // A response for a package other than the one the main
                                        // frame reports now is dropped, because the app may have
                                        // changed during the request.
                                        if (controlMode.getCurrentAppObject() != null && !requestHotkeyMsgTmp.appPackName.Equals(controlMode.getMainFrame().getAppPackNameHash()))
                                        {
                                            Log.SystemWarning("", GetType().Name, "", "The current package name is inconsistent with the requested data and will be skipped!!!");
                                            return;
                                        }
                                        Log.UserInfo("", GetType().Name, "",
                                            "GameHotkeyUpdateCheck - Check there is new version and tips for user.");
                                        // Nothing is saved at this point. The script is taken from
                                        // the response and saved only after the user presses OK.
                                        showDownloadDialog(json);
                                        updateGameKeySetIcon();
                                    }
                                    catch (Exception e)
                                    {
                                        Log.SystemErr("", GetType().Name, "",
                                            "Request new keys error. " + e.ToString());
                                    }
                                });
                            }
                        }

                    }
                    catch (Exception e)
                    {
                        Log.UserErr("", GetType().Name, "",
                            "doRequest - Get default hotkeys error.  " + e.ToString());
                    }
                }
                else
                {
                    // Without the dialog, the response goes straight to checkRemoteHotkeys on the
                    // calling thread.
                    checkRemoteHotkeys(json, isShowUpdateDialog);
                }
            }
        }

        private void showDownloadDialog(Newtonsoft.Json.Linq.JObject json)
        {
            try
            {
                // Nothing is shown unless a connection manager exists and the device is connected.
                if (controlMode.getMainFrame().ConnectControlManager == null
                    || !controlMode.getMainFrame().IsDeviceConnected())
                {
                    return;
                }
                // Closing earlier dialogs first keeps at most one tip or list dialog open.
                hideDownLoadTipDialog();
                hideDownLoadListSelectDialog();

                bool fileExists = controlMode.getGameHotkeyValue().checkHotkeyFileExists();
                // 检查是否有新键位
                downLoadTipDialog = new DownLoadTipWnd(controlMode.getMainFrame(),
                    controlMode.getCurrentAppObject().getSerial(),
                    controlMode.getCurrentAppObject().getPackName(), true);
                // OK reuses the same response JSON, so no second server call is made.
                downLoadTipDialog.okBtn.AddHandler(System.Windows.Controls.Button.ClickEvent, new RoutedEventHandler(delegate (System.Object sender, RoutedEventArgs e)
                {
                    checkRemoteHotkeys(json, true);
                }));
                // The "never notify" checkbox is offered only when a local hotkey file already
                // exists.
                if (!fileExists)
                {
                    downLoadTipDialog.HideNeverNotifyCheckbox();
                }
                downLoadTipDialog.ShowWnd();
            }
            catch (Exception e)
            {
                Log.UserErr("", GetType().Name, "",
                    "showDownloadDialog - exception.  " + e.ToString());
            }

        }

        /*
        * 检查服务器keys是否存在
        */

        private void checkRemoteHotkeys(Newtonsoft.Json.Linq.JObject json, bool isShowUpdateDialog)
        {
            try
            {
                if (json.ContainsKey("status"))
                {
                    int status = StringHelper.ParseInt(json.GetValue("status").ToString(), 0);
                    // Statuses 0, 1001, 1002 and 1003 all lead to doHandlerForHotkeys, and any
                    // other status shows the no-update dialog. A response without a status does
                    // nothing.
                    switch (status)
                    {
                        case 0:
                            doHandlerForHotkeys(json, isShowUpdateDialog);
                            break;
                        case 1003:
                            doHandlerForHotkeys(json, isShowUpdateDialog);
                            break;
                        case 1001:
                            doHandlerForHotkeys(json, isShowUpdateDialog);
                            break;
                        case 1002:
                            doHandlerForHotkeys(json, isShowUpdateDialog);
                            break;
                        default:
                            showNoUpdateDialog();
                            break;
                    }
                }
            }
            catch (Exception e)
            {
                // In dialog mode the failure window is parented to the main frame. Otherwise it
                // goes on the hotkey drag dialog when that is visible, else on the main frame.
                Log.UserErr("", GetType().Name, "", "Download the default hotkeys error.   " + e.ToString());
                if (isShowUpdateDialog)
                {
                    HotkeyDownloadFailed = new GameHotkeyDownloadFailed(controlMode.getMainFrame());
                    HotkeyDownloadFailed.ShowWnd();
                }
                else
                {
                    if (controlMode.getMainFrame().getGameHotKeyDragDlg() != null &&
                        controlMode.getMainFrame().getGameHotKeyDragDlg().IsVisible)
                    {
                        HotkeyDownloadFailed =
                            new GameHotkeyDownloadFailed(controlMode.getMainFrame().getGameHotKeyDragDlg());
                        HotkeyDownloadFailed.ShowWnd();
                    }
                    else
                    {
                        HotkeyDownloadFailed = new GameHotkeyDownloadFailed(controlMode.getMainFrame());
                        HotkeyDownloadFailed.ShowWnd();
                    }
                }
            }
        }

        /*
        * 处理Keys的相关逻辑
        */

        private void doHandlerForHotkeys(Newtonsoft.Json.Linq.JObject json, bool isShowUpdateDialog)
        {
            if (json.ContainsKey("result"))
            {
                // result must be an object holding scriptText. If either is missing nothing
                // happens, and only an empty scriptText is logged.
                var result = Newtonsoft.Json.Linq.JObject.FromObject(json.GetValue("result"));
                if (!StringHelper.IsNullOrEmpty(result))
                {
                    if (result.ContainsKey("scriptText"))
                    {
                        object scriptText = result.GetValue("scriptText");
                        if (StringHelper.IsNullOrEmpty(scriptText))
                        {
                            Log.UserErr("", GetType().Name, "", "doHandlerForHotkeys - Get the script is null.");
                        }
                        else
                        {
                            try
                            {
                                // scriptText is read as an array of scripts. One entry is saved at
                                // once, several open a selection list on the UI thread, and an
                                // empty array does nothing.
                                var scArray = Newtonsoft.Json.Linq.JArray.FromObject(scriptText);
                                int lens = scArray.Count;
                                if (lens > 0)
                                {
                                    if (lens == 1)
                                    {
                                        var scJsonObj = Newtonsoft.Json.Linq.JObject.FromObject(scArray[0]);
                                        if (!StringHelper.IsNullOrEmpty(scJsonObj))
                                        {
                                            // A single entry supplies its script text plus id,
                                            // scriptExplain and scriptDescription, which
                                            // saveHotkeyToFile writes into the script header.
                                            saveHotkeyToFile(scJsonObj.GetValue("script").ToString(),
                                                scJsonObj.GetValue("id"),
                                                scJsonObj.GetValue("scriptExplain"),
                                                scJsonObj.GetValue("scriptDescription"),
                                                isShowUpdateDialog);
                                        }
                                    }
                                    else
                                    {
                                        //显示多个可用键位的选择
                                        controlMode.getMainFrame().Dispatcher.Invoke(() =>
                                        {
                                            showDownloadListSelectDialog(scArray);
                                        });
                                    }
                                }
                            }
                            catch (Exception e)
                            {
                                // Any exception in the try falls back to saving the whole
                                // scriptText as the script, with empty id, explanation and
                                // description. One example is JArray.FromObject throwing because
                                // scriptText is not an array.
                                Log.UserErr("", GetType().Name, "",
                                    "doHandlerForHotkeys - No multi hotkeys.  " + e.ToString());
                                saveHotkeyToFile(scriptText.ToString(), "", "", "", isShowUpdateDialog);
                            }
                        }
                    }
                }
            }
        }

        private void showDownloadListSelectDialog(Newtonsoft.Json.Linq.JArray datum)
        {
            hideDownLoadTipDialog();
            hideDownLoadListSelectDialog();

            // If the drag dialog is visible, the list dialog attaches to it with a last argument
            // of false. Otherwise it attaches to the main frame with true.
            if (controlMode.getMainFrame().getGameHotKeyDragDlg() != null &&
                controlMode.getMainFrame().getGameHotKeyDragDlg().IsVisible)
            {
                downloadListSelectDialog =
                    new GamehotkeyDownloadListSelectWnd(controlMode.getMainFrame().getGameHotKeyDragDlg(), datum,
                        false);
            }
            else
            {
                downloadListSelectDialog = new GamehotkeyDownloadListSelectWnd(controlMode.getMainFrame(), datum, true);
            }

            // The list dialog is told whether a local hotkey file already exists.
            downloadListSelectDialog.ShowWnd(controlMode.getGameHotkeyValue().checkHotkeyFileExists());
        }

        public void saveHotkeyToFile(string script, object id, object scriptExplain, object scriptDescription,
            bool isShowUpdateDialog)
        {
            // The whole save runs synchronously on the UI thread, so callers on other threads wait
            // for it. After both writes, the package name is cleared and the control mode
            // restarted for the current app, then the request message is reloaded.
            controlMode.getMainFrame().Dispatcher.Invoke(() =>
            {
                try
                {
                    string scriptStr = script;

                    // 解析是否存在ID
                    string rp = "";
                    // 追加数据
                    if (scriptStr.Contains("ID="))
                    {
                        // Replaces only the first value after "ID=" up to the next CRLF; for
                        // example, "ID=5\r\n..." with id 9 becomes "ID=9\r\n...". If no CRLF
                        // follows the key, the regex does not match and the text stays unchanged.
                        // The Contains check is case-sensitive while the regex ignores case.
                        scriptStr = new Regex("(?<=ID=).*?(?=\r\n)", RegexOptions.IgnoreCase)
                            .Replace(scriptStr, id.ToString(), 1);
                    }
                    else
                    {
                        // Missing header lines are collected in rp and later put in front of the
                        // script, in the order ID, SCRIPT_EXPLAIN, SCRIPT_DESCRIPTION.
                        rp = rp + "ID=" + id + "\r\n";
                    }

                    if (scriptStr.Contains("SCRIPT_EXPLAIN="))
                    {
                        scriptStr = new Regex("(?<=SCRIPT_EXPLAIN=).*?(?=\r\n)",
                            RegexOptions.IgnoreCase).Replace(scriptStr,
                            scriptExplain.ToString(), 1);
                    }
                    else
                    {
                        rp = rp + "SCRIPT_EXPLAIN=" + scriptExplain + "\r\n";
                    }

                    if (scriptStr.Contains("SCRIPT_DESCRIPTION="))
                    {
                        scriptStr = new Regex("(?<=SCRIPT_DESCRIPTION=).*?(?=\r\n)",
                            RegexOptions.IgnoreCase).Replace(scriptStr,
                            scriptDescription.ToString(), 1);
                    }
                    else
                    {
                        rp = rp + "SCRIPT_DESCRIPTION=" + scriptDescription + "\r\n";
                    }

                    // For example, a script with no header and values 9, a and b becomes
                    // "ID=9\r\nSCRIPT_EXPLAIN=a\r\nSCRIPT_DESCRIPTION=b\r\n" followed by the
                    // script.
                    scriptStr = rp + scriptStr;

                    //保存到系统的目录下
                    try
                    {
                        // When a device is connected, its serial is passed to GetKeysPath with '.'
                        // and ':' replaced by '_', so "a.b:c" becomes "a_b_c". Otherwise an empty
                        // string is passed.
                        string systemKeysPath =
                            GameHotkeyConstant.GetKeysPath(controlMode.getMainFrame().ConnectMain,
                                GameHotkeyConstant.KEYS_FLAG.OFFICIAL, controlMode.getMainFrame().IsDeviceConnected()? controlMode.getMainFrame()?.DevViewModel?.DevModel?.DevSerial.Replace(".","_").Replace(":","_") :"");
                        if (!System.IO.Directory.Exists(systemKeysPath))
                        {
                            System.IO.Directory.CreateDirectory(systemKeysPath);
                        }

                        // The file name is the current app's package name plus HOTKEY_FILE_SUFFIX,
                        // and the same content is written to the official and the user folder.
                        string hotKeyKeysFile = systemKeysPath + System.IO.Path.DirectorySeparatorChar +
                                                controlMode.getCurrentAppObject().getPackName() +
                                                GameHotkeyConstant.HOTKEY_FILE_SUFFIX;
                        saveAsFileWriter(hotKeyKeysFile, scriptStr);
                    }
                    catch (Exception e)
                    {
                        // Each folder has its own try, so a failed official write still lets the
                        // user copy be written.
                        Log.UserErr("", GetType().Name, "",
                            "saveHotkeyToFile - save system file exception.  " + e.ToString());
                    }

                    //保存到用户目录下
                    try
                    {
                        string userKeysPath =
                            GameHotkeyConstant.GetKeysPath(controlMode.getMainFrame().ConnectMain,
                                GameHotkeyConstant.KEYS_FLAG.USER, controlMode.getMainFrame().IsDeviceConnected() ? controlMode.getMainFrame()?.DevViewModel?.DevModel?.DevSerial.Replace(".", "_").Replace(":", "_") : "");
                        if (!System.IO.Directory.Exists(userKeysPath))
                        {
                            System.IO.Directory.CreateDirectory(userKeysPath);
                        }

                        string hotKeyKeysFile = userKeysPath + System.IO.Path.DirectorySeparatorChar +
                                                controlMode.getCurrentAppObject().getPackName() +
                                                GameHotkeyConstant.HOTKEY_FILE_SUFFIX;
                        saveAsFileWriter(hotKeyKeysFile, scriptStr);
                    }
                    catch (Exception e)
                    {
                        Log.UserErr("", GetType().Name, "",
                            "saveHotkeyToFile - save user file exception.  " + e.ToString());
                    }

                    //重设包名
                    controlMode.setPackName(null);

                    //重新启动控制模式
                    controlMode.getMainFrame()
                        .startControlMode(controlMode.getCurrentAppObject().getPackName(), true, false);
                    resetKeyMapIcon();
                    //重新获取请求信息
                    controlMode.reloadRequestHotkeyMsg();
                }
                catch (Exception e)
                {
                    // Errors outside the two file writes, such as in the restart, show the failure
                    // window on the visible drag dialog or else on the main frame.
                    Log.UserErr("", GetType().Name, "",
                        "Save the hotkey file for system is failed. e  =  " + e.ToString());
                    if (controlMode.getMainFrame().getGameHotKeyDragDlg() != null &&
                        controlMode.getMainFrame().getGameHotKeyDragDlg().IsVisible)
                    {
                        HotkeyDownloadFailed =
                            new GameHotkeyDownloadFailed(controlMode.getMainFrame().getGameHotKeyDragDlg());
                        HotkeyDownloadFailed.ShowWnd();
                    }
                    else
                    {
                        HotkeyDownloadFailed = new GameHotkeyDownloadFailed(controlMode.getMainFrame());
                        HotkeyDownloadFailed.ShowWnd();
                    }
                }
            });
        }

        /*
        * 更新这个App的gameKeySetPanel的图标
        */

        private void updateGameKeySetIcon()
        {
            // Callers reach this from inside a UI-thread callback, where Dispatcher.Invoke runs
            // the delegate directly.
            controlMode.getMainFrame().Dispatcher.Invoke(() =>
            {
                {
                    try
                    {
                        //Set game keys panel background icon from green to red

                        controlMode.getMainFrame().updateKeyMapRedIcon();
                    }
                    catch (Exception e)
                    {
                        Log.UserErr("", GetType().Name, "",
                            "Update the keyboardSetPanel icon exception.  " + e.ToString());
                    }
                }
            });
        }

        private void resetKeyMapIcon()
        {
            try
            {
            }
            catch (Exception e)
            {
                Log.UserErr("", GetType().Name, "",
                    " the keyboardSetPanel icon exception.  " + e.ToString());
            }
        }

        /*
        * 获取下载成功的状态
        */

        private bool getDownloadSuccessGuideState()
        {
            // Returns true only when the setting exists and its trimmed value is exactly "true".
            // "True" or an empty value gives false.
            if (GlobalSettingValue.getInstance()
                    .isExistKey(GameHotkeyConstant.GAME_HOTKEY_DOWNLOAD_SUCCESS_GUIDE_STATE))
            {
                string val = GlobalSettingValue.getInstance()
                    .getSettingValue(GameHotkeyConstant.GAME_HOTKEY_DOWNLOAD_SUCCESS_GUIDE_STATE);
                if (!StringHelper.IsNullOrEmpty(val.Trim()))
                {
                    if (val.Trim().Equals("true"))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        private void saveDownloadSuccessGuideState()
        {
            GlobalSettingValue.getInstance()
                .saveSettingValue(GameHotkeyConstant.GAME_HOTKEY_DOWNLOAD_SUCCESS_GUIDE_STATE, "true");
        }

        /*
        * 显示无更新窗口
        */

        private void showNoUpdateDialog()
        {
            // Nothing is shown unless the hotkey drag dialog is visible, even though the window
            // itself gets the main frame as its owner.
            if (controlMode.getMainFrame().getGameHotKeyDragDlg() != null &&
                controlMode.getMainFrame().getGameHotKeyDragDlg().IsVisible)
            {
                GamehotkeyNoUpdateWnd dialog = new GamehotkeyNoUpdateWnd(controlMode.getMainFrame());
                dialog.ShowWnd();
            }
        }

        /*
        * 隐藏下载提示
        */

        public void hideDownLoadTipDialog()
        {
            // Closes and forgets the dialog. Calling again when no dialog is open does nothing.
            if (this.downLoadTipDialog != null)
            {
                this.downLoadTipDialog.Close();
                this.downLoadTipDialog = null;
            }
        }

        public void hideDownLoadListSelectDialog()
        {
            if (this.downloadListSelectDialog != null)
            {
                this.downloadListSelectDialog.Close();
                this.downloadListSelectDialog = null;
            }
        }

        /*
        * 保存到文件
        */

        public void saveAsFileWriter(string file, string content)
        {
            try
            {
                // A failed delete is ignored, but a failure in WriteFile reaches the caller.
                FileOperate.FileDel(file);
            }
            catch (Exception)
            {
            }

            FileOperate.WriteFile(file, content);
        }

        /*
        * 关闭下载失败对话框
        */

        public void closeHotkeyDownloadFailedDialog()
        {
            // Only a visible dialog is hidden and released; a hidden one stays referenced.
            if (HotkeyDownloadFailed != null && HotkeyDownloadFailed.IsVisible)
            {
                HotkeyDownloadFailed.HideWnd();
                HotkeyDownloadFailed = null;
            }
        }

        /*
        * 移动下载失败对话框
        */

        public void moveHotkeyDownloadFailedDialog()
        {
            if (HotkeyDownloadFailed != null && HotkeyDownloadFailed.IsVisible)
            {
                HotkeyDownloadFailed.moveDialog();
            }
        }

        /*
        * 关闭下载成功提示框
        */

        public void closeHotkeyDownloadSuccessGuideDialog()
        {
            if (SuccessGuide != null && SuccessGuide.IsVisible)
            {
                SuccessGuide.HideWnd();
                SuccessGuide = null;
            }
        }

        /*
        * 窗口位置改变
        */

        public void moveHotkeySideBuyVipDialog()
        {
        }

        /*
        * 重新请求APP键位
        */

        public void requestApkHotkeyAgain(bool isShowUpdateDialog)
        {
            // A missing message is reloaded once before sending. Unlike doStart, this path does
            // not clear the message after the request, so later calls send it again.
            if (CurrentRequestHotkeyMsg == null)
            {
                controlMode.reloadRequestHotkeyMsg();
            }

            if (CurrentRequestHotkeyMsg != null)
            {
                doRequest(CurrentRequestHotkeyMsg, isShowUpdateDialog);
            }
            else
            {
                //重新获取请求信息
                controlMode.reloadRequestHotkeyMsg();

                // If there is still no message, the no-update dialog is shown only outside dialog
                // mode.
                if (!isShowUpdateDialog)
                {
                    showNoUpdateDialog();
                }
            }
        }
    }
}
