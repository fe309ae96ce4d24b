/*
 * Loads the signed-in user's private cloud hotkey scripts from a server and shows them as rows in
 * the drag dialog's cloud panel. startHandler shows a loading tip and calls requestServer, which
 * on a background thread checks network, login and VIP status, posts the account request, and
 * parses the reply into AllScripts through doHandlerPrivateResult. InitCloudDatumRowsForServer
 * then builds rows on the UI thread through addToPanel, and any failure ends in a tip message
 * instead. Built rows are cached in listRows and their titles in nameList under KEY_TYPE_PRIVATE,
 * so InitCloudDatumRowsForCache can refilter without a request and checkNewName can make unique
 * titles. curSelRow holds the clicked row, and doUpdateForSelState unselects the others.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Threading;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using EvlaZo.Common;
using EvlaZo.GameHotKey.Control;
using EvlaZo.GameHotKey.Model;
using EvlaZo.GameHotKey.Widget.KeysList;
using EvlaZo.Helper;

namespace EvlaZo.GameHotKey.DragControl
{
    /// <summary>
    /// Drives the private cloud tab of GameHotKeyDragDlg; each ListRowForPrivate it creates gets
    /// this instance so the row can reach the selection and naming helpers.
    /// </summary>
    public class GameHotKeyDragTabitemKeysCloud
    {
        /// <summary>
        /// The dialog whose cloudTip, cloudLoading, cloudTipText, cloudKeysGrid and cloudMainGrid
        /// controls this class shows, hides and sizes; nearly every method dereferences it.
        /// </summary>
        private GameHotKeyDragDlg dragWnd;

        //All data for all tabs
        private Dictionary<Int32, List<ListRowForPrivate>> listRows;

        //Temporarily store the currently selected line
        private ListRowForPrivate curSelRow;

        //Name storage of all rows
        private Dictionary<Int32, List<String>> nameList;

        /// <summary>
        /// Localized texts looked up once when the instance is created; privateDefStr titles a lone
        /// script returned without a list, and the other strings are the tips for each outcome of
        /// requestServer.
        /// </summary>
        private String privateStr = CommonHelper.GetLanguageStr("tg.hotkey.setting.download.private");
        private String privateDefStr = CommonHelper.GetLanguageStr("tg.hotkey.setting.download.private.defname");
        private String privateNoKeysStr = CommonHelper.GetLanguageStr("tg.hotkey.setting.download.private.nokeys");
        private String privateNoLoginStr = CommonHelper.GetLanguageStr("tg.hotkey.setting.download.private.nologin");
        private String privateNotVipStr = CommonHelper.GetLanguageStr("tg.hotkey.setting.download.private.notvip");
        private String privateNoNetworkStr = CommonHelper.GetLanguageStr("tg.hotkey.setting.download.private.nonetwork");
        private String loadingStr = CommonHelper.GetLanguageStr("tg.hotkey.setting.download.loading");
        private String newHotkeyStr = CommonHelper.GetLanguageStr("tg.hotkey.setting.hotkey.new");

        /// <summary>
        /// Replaced in startHandler by the prefix, an underscore and a yyyyMMddHHmmssffff
        /// timestamp; passed as the file name to every row built by addToPanel.
        /// </summary>
        private String packName = "";

        /// <summary>
        /// Name of the local key file for the active private script; set only in startHandler, and
        /// used to build paths in checkWhetherPrivateBeingUsed, delLocalDefCloudFile and
        /// deleteInvalidKeyFile, so those depend on startHandler having run.
        /// </summary>
        private String defPrivateName;
        /// <summary>
        /// Contents of that local file at the last check, or null when no file was found; refreshed
        /// at the start of each requestServer.
        /// </summary>
        private GamehotkeySetNormalBean defPrivateSelectedBean;

        /// <summary>
        /// Script list from the last server reply; reset to an empty array when each request starts
        /// and set to doHandlerPrivateResult's result, which may be null.
        /// </summary>
        private JArray allScripts;

        public GameHotKeyDragDlg DragWnd
        {
            get { return dragWnd; }
            set { dragWnd = value;}
        }

        public String PackName
        {
            get { return packName; }
            set { packName = value; }
        }

        public JArray AllScripts
        {
            get { return allScripts; }
            set { allScripts = value; }
        }

        /// <summary>
        /// Key type of the private cloud list, and the only showType that the loading, tip and
        /// panel methods act on; other values leave the UI untouched.
        /// </summary>
        public const Int32 KEY_TYPE_PRIVATE = 3;

        /// <summary>
        /// Only the caches are created here; the pack name, default name and UI state wait for
        /// startHandler.
        /// </summary>
        public GameHotKeyDragTabitemKeysCloud(GameHotKeyDragDlg dragWnd)
        {
            DragWnd = dragWnd;
            listRows = new Dictionary<int, List<ListRowForPrivate>>();
            nameList = new Dictionary<int, List<string>>();
        }

        public void startHandler()
        {
            // The timestamp, down to ten-thousandths of a second, gives each load its own pack
            // name.
            PackName = GameHotkeyConstant.USER_CLOUD_USE_KEYFILE_NAME_PREFIX +"_"+ DateTime.Now.ToString("yyyyMMddHHmmssffff");

            // Unlike PackName this has no separator or timestamp, so it names the same file on
            // every load.
            defPrivateName = GameHotkeyConstant.USER_CLOUD_USE_KEYFILE_NAME_PREFIX + GameHotkeyConstant.SCRIPT_PRIVATE_ACTIVE;

            // The loading tip is set on the calling thread before requestServer starts its worker,
            // so this method must run on the UI thread.
            showLoading(KEY_TYPE_PRIVATE);
            requestServer(false);
        }

        /// <summary>
        /// Check Network Connection
        /// </summary>
        private Boolean checkNetworkConnection()
        {
            try
            {
                // Any exception from the ping is logged and treated like no connection, so the
                // method returns false instead of throwing.
                if (NetHelper.IsConnectPing(DragWnd.getMainForm(), AppCenterConstant.getAppCenterUrl()))
                {
                    return true;
                }
            }
            catch (Exception e)
            {
                Log.UserErr("checkNetworkConnection - url is not valid.  "+ e.ToString());
            }

            return false;
        }

        public void showLoading(Int32 showType)
        {
            // Switches the panel to its loading state: tip, spinner and text visible, key grid
            // hidden, and the main grid shrunk to 30 so only the tip line takes space.
            if (showType == KEY_TYPE_PRIVATE)
            {
                DragWnd.cloudTipText.Text = loadingStr;

                // The text sits 40 to the right to leave room for the spinner at 10;
                // doRowTipsHandler zeroes this margin when it shows text without the spinner.
                DragWnd.cloudTip.Margin = new Thickness(20, 10, 0, 0);
                DragWnd.cloudLoading.Margin = new Thickness(10, 0, 0, 0);
                DragWnd.cloudTipText.Margin = new Thickness(40, 0, 0, 0);

                DragWnd.cloudTip.Visibility = Visibility.Visible;
                DragWnd.cloudLoading.Visibility = Visibility.Visible;
                DragWnd.cloudTipText.Visibility = Visibility.Visible;
                DragWnd.cloudKeysGrid.Visibility = Visibility.Hidden;

                DragWnd.cloudMainGrid.Height = 30;
            }
        }

        private void hideLoading(Int32 showType)
        {
            // Reverse of showLoading for visibility only; heights are left for the caller to set.
            if (showType == KEY_TYPE_PRIVATE)
            {
                DragWnd.cloudTip.Visibility = Visibility.Hidden;
                DragWnd.cloudLoading.Visibility = Visibility.Hidden;
                DragWnd.cloudTipText.Visibility = Visibility.Hidden;
                DragWnd.cloudKeysGrid.Visibility = Visibility.Visible;
            }
        }

        private void doRowTipsHandler(Int32 keyType, Int32 showType, String text)
        {
            // hideLoading runs first so the spinner goes away and the key grid becomes visible;
            // the tip and its text are then shown again with the message.
            hideLoading(keyType);

            if (keyType == KEY_TYPE_PRIVATE)
            {
                // These are the codes this class passes: -99 no network, 33 no keys, 333 not
                // logged in, 3333 not VIP. Each enlarges the tip to 100 and sets the main grid to
                // match; any other code keeps the current heights.
                if (showType == -99 || showType == 33 || showType == 333 || showType == 3333)
                {
                    DragWnd.cloudTip.Height = 100;
                    DragWnd.cloudMainGrid.Height = DragWnd.cloudTip.Height;
                }

                DragWnd.cloudTipText.Text = text;
                DragWnd.cloudTipText.Margin = new Thickness(0,0,0,0);
                DragWnd.cloudTipText.Visibility = Visibility.Visible;
                DragWnd.cloudTip.Visibility = Visibility.Visible; 
            }
        }

        public void checkWhetherPrivateBeingUsed()
        {
            // Path is saved folder, separator, default name and suffix; runs on requestServer's
            // worker thread.
            String loadKeyFile = GameHotkeyConstant.GAME_CLOUD_HOTKEY_SAVED_FOLDER + Path.DirectorySeparatorChar + getDefPrivateName() + GameHotkeyConstant.HOTKEY_FILE_SUFFIX;

            if (File.Exists(loadKeyFile))
            {
                GameHotkeyValue gameHotkeyValue = new GameHotkeyValue(DragWnd.getMainForm(), getDefPrivateName(), false);
                defPrivateSelectedBean = gameHotkeyValue.readFileContent(loadKeyFile, false);
                gameHotkeyValue = null;
            }
            else
            {
                defPrivateSelectedBean = null;
            }
        }

        /// <summary>
        /// Request the server to return the json.
        /// </summary>
        public void requestServer(Boolean isNeedClear)
        {
            // Hides the search box synchronously before the worker starts, so it stays hidden
            // until InitCloudDatumRowsForServer shows it after a successful load.
            Application.Current.Dispatcher.Invoke(new Action(()=>
            {
                if (DragWnd != null)
                {
                    DragWnd.HideKeySearchForCloud();
                }
            }), null);

            // Network, account and HTTP work run on a background thread; each UI change from it
            // goes back through Dispatcher.Invoke, and IsBackground lets the process exit without
            // waiting for it.
            new Thread(() =>
            {
                // Cleared first so a rejected or failed request does not leave the previous list
                // in AllScripts.
                AllScripts = new JArray();

                checkWhetherPrivateBeingUsed();

                // The first load from startHandler passes false and waits 500 ms with the loading
                // tip on screen; refreshes skip the wait.
                if (!isNeedClear)
                {
                    Thread.Sleep(500);
                }

                // Checks run in the order network, login, VIP; the first that fails shows its tip
                // and ends the thread, and no request is sent.
                if (!checkNetworkConnection())
                {
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        DoClearPrivateGrid(isNeedClear);

                        doRowTipsHandler(KEY_TYPE_PRIVATE, -99, privateNoNetworkStr);

                        // doRowTipsHandler has just set the tip to 100 high, so the main grid
                        // becomes 100 as well.
                        DragWnd.cloudMainGrid.Height = (Int32) (DragWnd.cloudTip.Height);

                        reloadShowPanelSize();
                    }), null);
                    return;
                }

                // An empty account is read as not logged in.
                if (StringHelper.IsNullOrEmpty(DragWnd.getMainForm().getWebUserHandler().getAccount()))
                {
                    Application.Current.Dispatcher.Invoke(new Action(()=>
                    {
                        DoClearPrivateGrid(isNeedClear);

                        doRowTipsHandler(KEY_TYPE_PRIVATE, 333, privateNoLoginStr);

                        DragWnd.cloudMainGrid.Height = (Int32) (DragWnd.cloudTip.Height);

                        reloadShowPanelSize();
                    }), null);
                    return;
                }

                if (!DragWnd.getMainForm().getWebUserHandler().isVip())
                {
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        DoClearPrivateGrid(isNeedClear);

                        doRowTipsHandler(KEY_TYPE_PRIVATE, 3333, privateNotVipStr);

                        DragWnd.cloudMainGrid.Height = (Int32) (DragWnd.cloudTip.Height);

                        reloadShowPanelSize();
                    }), null);
                    return;
                }

                // Without a control mode no request is sent and the no-keys path runs, which also
                // deletes the local default file.
                GameControlMode controlMode = DragWnd.getMainForm().getGameControlMode();
                if (controlMode != null)
                {
                    String serverUrl = AppCenterConstant.tgKeymapUploadUserUrl;

                    String userAccount = DragWnd.getMainForm().getWebUserHandler().getAccount();

                    String userEmail = DragWnd.getMainForm().getWebUserHandler().getEmail();

                    // Request body asking for all of the user's scripts ("method":"all"),
                    // identified by account, email, client version and device id.
                    String parameJson = "{\"user_phone\":\"" + userAccount + "\", \"method\":\"all\", \"user_email\":\"" + userEmail + "\", \"version\":\"" + AppCenterConstant.getTGVersion() + "\", \"deviceid\":\"" + AppCenterConstant.getDeviceId() + "\"}";

                    Log.UserDebug("requestServer - Request the url is [ " + serverUrl + " ]");
                    Log.UserDebug("requestServer - Request the params is [ " + parameJson + " ]");

                    // Blocking POST with the shared timeout; an empty body or the literal text
                    // null is handled like a failure.
                    String reslutStr = HttpHelper.HttpPost(serverUrl, parameJson, Constants.TG_HTTP_GET_TIMEOUT);

                    if (!StringHelper.IsNullOrEmpty(reslutStr) && !"null".Equals(reslutStr))
                    {

                        try
                        {
                            // The cast throws if the reply is valid JSON but not an object, such
                            // as an array; the catch below turns that into the no-keys tip.
                            JObject json = (JObject)JsonConvert.DeserializeObject(reslutStr);
                            if (json != null)
                            {
                                // An unusable reply gives null here, and that null becomes
                                // AllScripts.
                                AllScripts = doHandlerPrivateResult(json);

                                // Called from the worker; the method does its own marshalling to
                                // the UI thread. A null query means the unfiltered list is shown.
                                InitCloudDatumRowsForServer(isNeedClear, null);
                            }
                            else
                            {
                                Log.UserErr("requestServer - return json is null.");
                                ShowNoDataForPrivate(isNeedClear, true);
                            }
                        }
                        catch (Exception je)
                        {
                            Log.UserErr("requestServer - Exception. " + je.ToString());
                            ShowNoDataForPrivate(isNeedClear, true);
                        }
                    }
                    else
                    {
                        Log.UserErr("requestServer - reslutStr is null.");
                        ShowNoDataForPrivate(isNeedClear, true);
                    }
                }
                else
                {
                    Log.UserErr("requestServer - controlMode is null.");
                    ShowNoDataForPrivate(isNeedClear, true);
                }
            }){Name = "requestServer", IsBackground = true}.Start();
        }

        /// <summary>
        ///  Show hotkeys for cloud
        /// </summary>
        public void InitCloudDatumRowsForServer(Boolean isNeedClear, String queryStr)
        {
            // Builds fresh rows from AllScripts on the UI thread; with nothing to show it falls
            // back to the no-keys tip, which also deletes the local default file.
            if (!StringHelper.IsNullOrEmpty(AllScripts) && AllScripts.Count > 0)
            {
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    DoClearPrivateGrid(isNeedClear);

                    // addToPanel both fills the grid and returns the summed row height, which
                    // sizes the key grid and then the main grid.
                    DragWnd.cloudKeysGrid.Height = addToPanel(AllScripts, KEY_TYPE_PRIVATE, PackName);

                    DragWnd.cloudMainGrid.Height = DragWnd.cloudKeysGrid.Height;

                    hideLoading(KEY_TYPE_PRIVATE);

                    // Runs after hideLoading, so the tip is hidden and reloadShowPanelSize stacks
                    // the rows by margin.
                    reloadShowPanelSize();

                    if (DragWnd != null)
                    {
                        // The search box gets true when no query was given and false when one was.
                        if (StringHelper.IsNullOrEmpty(queryStr))
                        {
                            DragWnd.ShowKeySearchForCloud(true);
                        }
                        else
                        {
                            DragWnd.ShowKeySearchForCloud(false);
                        }
                    }

                }), null);
            }
            else
            {
                ShowNoDataForPrivate(isNeedClear, true);
            }
        }


        public void InitCloudDatumRowsForCache(Boolean isNeedClear, String queryStr)
        {
            // Rebuilds the grid from rows cached in listRows without a server call. Unlike the
            // server path it touches controls directly, so it must be called on the UI thread.
            if (!StringHelper.IsNullOrEmpty(AllScripts) && AllScripts.Count > 0)
            {
                DoClearPrivateGrid(isNeedClear);

                if (getListRows().Count > 0)
                {
                    if (StringHelper.IsNullOrEmpty(queryStr))
                    {
                        Int32 contentHeight = 0;

                        // listRows holds rows with the last inserted first, so they are added in
                        // reverse of the order addToPanel used.
                        foreach (var row in getListRows()[KEY_TYPE_PRIVATE])
                        {
                            DragWnd.cloudKeysGrid.Children.Add(row);
                            contentHeight = contentHeight + (Int32)(row.Height);

                            // Lets the dispatcher render after each row so the list appears as it
                            // grows.
                            UIRepaint();
                        }

                        DragWnd.cloudKeysGrid.Height = contentHeight;

                        DragWnd.cloudMainGrid.Height = DragWnd.cloudKeysGrid.Height;
                    }
                    else
                    {
                        Int32 contentHeight = 0;

                        foreach (var row in getListRows()[KEY_TYPE_PRIVATE])
                        {
                            // String.Contains is ordinal and case-sensitive: the query "pub" keeps
                            // a title "pub keys" but not "PUB keys".
                            if (row.Title.Contains(queryStr))
                            {
                                DragWnd.cloudKeysGrid.Children.Add(row);
                                contentHeight = contentHeight + (Int32)(row.Height);

                                UIRepaint();
                            }
                        }

                        DragWnd.cloudKeysGrid.Height = contentHeight;

                        DragWnd.cloudMainGrid.Height = DragWnd.cloudKeysGrid.Height;
                    }
                }
            }

            // Runs even when nothing was added, hiding the tip and resizing from whatever the grid
            // now holds.
            hideLoading(KEY_TYPE_PRIVATE);

            reloadShowPanelSize();
        }

        private void DoClearPrivateGrid(Boolean isNeedClear)
        {
            // Only the grid's children are removed; listRows and nameList are kept, so cached rows
            // survive until addToPanel rebuilds them.
            if (isNeedClear)
            {
                DragWnd.cloudKeysGrid.Children.Clear();
            }
        }

        private void ShowNoDataForPrivate(Boolean isNeedClear, Boolean isDelLocalFile)
        {
            // Shared failure path of the server flow; every caller in this class passes true for
            // isDelLocalFile, so the local default private file is deleted as well.
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                DoClearPrivateGrid(isNeedClear);

                hideLoading(KEY_TYPE_PRIVATE);

                doRowTipsHandler(KEY_TYPE_PRIVATE, 33, privateNoKeysStr);

                DragWnd.cloudMainGrid.Height = (Int32)(DragWnd.cloudTip.Height);

                reloadShowPanelSize();

                if (isDelLocalFile)
                {
                    delLocalDefCloudFile();
                }

                // When the setting reports key cloud mode, the dialog's other parameters and work
                // are also cleared and its state marked as unchanged.
                if (SettingValue.getInstance().isOnKeyCloudMode())
                {
                    DragWnd.clearOtherParams();

                    DragWnd.doClearWork();

                    DragWnd.setStateNoChanged();
                }
            }), null);
        }

        private void delLocalDefCloudFile()
        {
            // Any exception from the delete is swallowed, so a locked or missing file leaves the
            // panel flow unaffected.
            try
            {
                String loadKeyFile = GameHotkeyConstant.GAME_CLOUD_HOTKEY_SAVED_FOLDER + Path.DirectorySeparatorChar + getDefPrivateName() + GameHotkeyConstant.HOTKEY_FILE_SUFFIX;
                if (File.Exists(loadKeyFile))
                {
                    FileOperate.FileDel(loadKeyFile);
                }
            }
            catch (Exception)
            {}
        }

        private JArray doHandlerPrivateResult(JObject json)
        {
            // Accepts a reply only when status parses to 0 and a result key is present. The result
            // is returned as an array when it is one; otherwise a single object's script field is
            // wrapped in a bean. Any other shape, a nonzero status or an error gives null.
            if (json != null && json.Count > 0)
            {
                try
                {
                    if (json.ContainsKey("status"))
                    {
                        Int32 status = StringHelper.ParseInt(json.GetValue("status").ToString(), 0);

                        if (status == 0 && json.ContainsKey("result"))
                        {
                            JArray scripts;
                            try
                            {
                                // JArray.FromObject throws when result is an object rather than an
                                // array, which sends control to the single-script branch.
                                scripts = JArray.FromObject(json.GetValue("result"));
                                return scripts;
                            }
                            catch (Exception e)
                            {
                                try
                                {
                                    Log.UserErr("doHandlerPrivateResult - No multi hotkeys.  " + e.ToString());

                                    JObject resultJson = JObject.FromObject(json.GetValue("result"));
                                    if (!StringHelper.IsNullOrEmpty(resultJson))
                                    {
                                        Object scriptObj = resultJson.GetValue("script");
                                        // The lone script gets the default private title, id 0 and
                                        // isVip -1; a failure in this conversion is logged and the
                                        // method returns null.
                                        scripts = JArray.FromObject(new EvlaZo.GameHotKey.Model.GamehotkeySetNormalBean(privateDefStr, "", scriptObj.ToString(),"")
                                        {
                                            id = "0", isVip = "-1"
                                        });

                                        return scripts;
                                    }
                                }
                                catch (Exception e2)
                                {
                                    Log.UserErr("doHandlerPrivateResult - No single hotkeys.  " + e2.ToString());
                                }
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    Log.UserErr("doHandlerPrivateResult - Get hotkeys error.  " + e.ToString());
                }
            }

            return null;
        }

        /// <summary>
        /// Display the Rows
        /// </summary>
        /// <param name="scripts"></param>
        /// <param name="showType"></param>
        /// <param name="fileName"></param>
        /// <returns></returns>
        private Int32 addToPanel(JArray scripts, Int32 showType, String fileName)
        {
            // Only the rows built in this pass remain in listRows after this clear.
            getListRows().Clear();

            Int32 contentHeight = 0;

            try
            {
                // If scripts is null this access throws, the catch logs it and the method returns
                // 0.
                Int32 length = scripts.Count;
                if (length > 0)
                {
                    ListRowForPrivate row = null;
                    for (Int32 i = 0; i < length; i++)
                    {
                        // Items that convert to an empty object are skipped; an item that is not
                        // an object makes FromObject throw, which ends the loop and keeps the rows
                        // already added and their height.
                        JObject itemJson = JObject.FromObject(scripts[i]);

                        if (itemJson == null || itemJson.Count == 0)
                        {
                            continue;
                        }

                        if (showType == KEY_TYPE_PRIVATE)
                        {
                            // Each row is added to the grid and the cache and its height summed;
                            // three rows 40 high would return 120.
                            row = new ListRowForPrivate(itemJson, fileName, false, this);
                            DragWnd.cloudKeysGrid.Children.Add(row);
                            addToListRows(showType, row);
                            contentHeight += (Int32)(row.Height);

                            UIRepaint();
                        }
                    }
                    row = null;
                }
            }
            catch (Exception e)
            {
                Log.SystemErr("keys addToPanel error.  "+e.ToString());
            }

            return contentHeight;
        }

        /// <summary>
        /// Reused across UIRepaint calls so each call does not create a new frame and delegate.
        /// </summary>
        private DispatcherFrame frame;
        private DispatcherOperationCallback operationCallback;

        /// <summary>
        /// panel lag repaint 
        /// </summary>
        public void UIRepaint()
        {
            // Skipped while the dialog reports a location change. Otherwise it queues ExitFrames
            // at Background priority and pushes a nested message loop, so higher-priority work
            // such as layout and rendering runs first and the loop ends when ExitFrames runs; it
            // must be called on the UI thread.
            if (!DragWnd.IsLocationChange)
            {
                if (frame == null)
                {
                    frame = new DispatcherFrame();

                }

                if (operationCallback == null)
                {
                    operationCallback = ExitFrames;
                }

                Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, operationCallback, frame);
                Dispatcher.PushFrame(frame);
            }
        }

        /// <summary>
        /// Clearing Continue makes the PushFrame in UIRepaint return.
        /// </summary>
        public object ExitFrames(object f)
        {

            ((DispatcherFrame)f).Continue = false;
            return null;
        }

        public void reloadShowPanelSize()
        {
            // Stacks rows by top margin in grid child order and sizes both grids to the total;
            // rows 40, 40 and 60 high get margins 0, 40 and 80 and a height of 140. It acts only
            // with the key grid visible and the tip hidden, so in tip states the callers' heights
            // stand.
            if (DragWnd.cloudKeysGrid.Visibility == Visibility.Visible)
            {
                DragWnd.cloudKeysGrid.Margin = new Thickness(0, 0, 0, 0);

                if (DragWnd.cloudTip.Visibility != Visibility.Visible)
                {
                    Int32 moveHeight = 0;

                    foreach (var item in DragWnd.cloudKeysGrid.Children)
                    {
                        if (item is ListRowForPrivate)
                        {
                            (item as ListRowForPrivate).Margin = new Thickness(0, moveHeight, 0, 0);
                            moveHeight += (Int32) (item as ListRowForPrivate).Height;
                        }
                    }

                    DragWnd.cloudKeysGrid.Height = moveHeight;

                    DragWnd.cloudMainGrid.Height = DragWnd.cloudKeysGrid.Height;
                }
            }
        }

        private void addToListRows(Int32 type, ListRowForPrivate row)
        {
            // Creates the list for a key type on first use; inserting at index 0 puts the last
            // added row first.
            if (!getListRows().ContainsKey(type))
            {
                getListRows().Add(type, new List<ListRowForPrivate>());
            }

            getListRows()[type].Insert(0, row);

            if (!getNameList().ContainsKey(type))
            {
                getNameList().Add(type, new List<string>());
            }

            // A null row still goes into listRows, but only a real row adds its title, also at the
            // front.
            if (row != null)
            {
                getNameList()[type].Insert(0, row.Title);
            }
        }

        /// <summary>
        /// Gets the name gaps.
        /// </summary>
        public String checkNewName(String nowName, Int32 type)
        {
            // Appends (1), (2) and so on to the original name until it is not among the stored
            // titles; with "Keys" and "Keys(1)" taken, "Keys" becomes "Keys(2)". An unknown type
            // returns the name unchanged.
            if (getNameList() != null && getNameList().ContainsKey(type))
            {
                Int32 i = 1;
                String first = nowName;
                while (getNameList()[type].Contains(nowName))
                {
                    nowName = first + "(" + i + ")";
                    i++;
                }
            }

            return nowName;
        }

        public void deleteInvalidKeyFile()
        {
            try
            {
                // Nothing is deleted with no selected row or when that row is a new script.
                if (getCurSelRow() == null || getCurSelRow().IsNewScript)
                {
                    return;
                }

                // This path is in the custom hotkey folder, not the cloud folder used elsewhere in
                // this class; errors are logged and not rethrown.
                String path = GameHotkeyConstant.GAME_CUSTOM_HOTKEY_SAVED_FOLDER + Path.DirectorySeparatorChar + getDefPrivateName() + GameHotkeyConstant.HOTKEY_FILE_SUFFIX;
                if (File.Exists(path))
                {
                    File.Delete(path);
                }
            }
            catch (Exception e)
            {
                Log.UserErr("deleteInvalidKeyFile - delete error.  " + e.ToString());
            }
        }

        /// <summary>
        /// Execute when click
        /// </summary>
        public void doUpdateForSelState()
        {
            // Unselects every cached row except those matching the current row on Id, Title and
            // Script together; with no selection all rows are unselected, and a copy with the same
            // three values is left untouched too.
            foreach (List<ListRowForPrivate> rows in listRows.Values)
            {
                if (rows != null)
                {
                    foreach (ListRowForPrivate row in rows)
                    {
                        if (getCurSelRow() != null && row.Id == getCurSelRow().Id && row.Title.Equals(getCurSelRow().Title) && row.Script.Equals(getCurSelRow().Script))
                        {
                            continue;
                        }
                        row.setForUnSelected();
                    }
                }
            }
        }

        public ListRowForPrivate getCurSelRow()
        {
            return curSelRow;
        }

        public void setCurSelRow(ListRowForPrivate curSelRow)
        {
            this.curSelRow = curSelRow;
        }

        public Dictionary<Int32, List<String>> getNameList()
        {
            return nameList;
        }

        public Dictionary<Int32, List<ListRowForPrivate>> getListRows()
        {
            return listRows;
        }

        public String getPrivateDefStr()
        {
            return privateDefStr;
        }

        public String getDefPrivateName()
        {
            // Null until startHandler has run.
            return defPrivateName;
        }

        public GamehotkeySetNormalBean getDefPrivateSelectedBean()
        {
            // Null when the last check found no local file.
            return defPrivateSelectedBean;
        }
    }
}
