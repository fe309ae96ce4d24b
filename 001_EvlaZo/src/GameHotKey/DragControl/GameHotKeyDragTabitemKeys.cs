/*
 * Fills the hotkey-script panel of the drag dialog with two lists: official scripts (type 1)
 * fetched from a server and local scripts (type 2) read from disk. startHandler resolves the
 * package name, creates gameHotkeyValue, loads any saved copy of the default official script, sets
 * the smart-flag layout and shows both loading tips before starting two background threads. Each
 * thread does its file or network work off the UI thread and runs every UI change through
 * Application.Current.Dispatcher.Invoke, where addToPanel builds row controls and records them in
 * listRows and nameList, and reloadShowPanelSize stacks the grids top to bottom. The selection,
 * rename, delete, new-script and cached or search re-render methods all work on that shared state
 * (listRows, nameList, curSelRow, officialMap, OfficialScripts, LocalScripts). startHandler has to
 * run before any request method, because gameHotkeyValue and defOfficialName are first set there.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using EvlaZo.Common;
using EvlaZo.GameHotKey.Control;
using EvlaZo.GameHotKey.Model;
using EvlaZo.GameHotKey.Widget.KeysList;
using EvlaZo.Helper;
using EvlaZo.Statistics;
using EvlaZo.Statistics.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Web;

namespace EvlaZo.GameHotKey.DragControl
{
    /// <summary>
    /// One instance is bound to one GameHotKeyDragDlg; every UI element it changes belongs to that
    /// window, and its row controls receive this instance so they can call back into the selection
    /// and delete methods.
    /// </summary>
    public class GameHotKeyDragTabitemKeys
    {
        //Common - start
        private GameHotKeyDragDlg dragWnd;
        /// <summary>
        /// Stays null until startHandler runs; the request threads and doDeleteForOfficial
        /// dereference it.
        /// </summary>
        private GameHotkeyValue gameHotkeyValue;
        //Common - end

        //Official Data - start
        private Dictionary<String/*id*/, String/*name*/> officialMap;//中心所有脚本
        /// <summary>
        /// Keyed by KEY_TYPE_OFFICIAL or KEY_TYPE_LOCAL; addToListRows inserts at index 0, so each
        /// list holds rows in the reverse of the order they were added.
        /// </summary>
        private Dictionary<int, List<UserControl>> listRows = null; //左侧脚本列表
        /// <summary>
        /// The single selected row across both lists, either a ListRowForOfficial or a
        /// ListRowForLocal; null when nothing is selected.
        /// </summary>
        private UserControl curSelRow = null; //左侧脚本列表选中行
        /// <summary>
        /// Titles per list type, read only by checkNewName to avoid duplicate names;
        /// delCurRowAndSelectLocalFirst removes a title when its row is deleted.
        /// </summary>
        private Dictionary<int, List<String>> nameList = null; //左侧脚本列表
        /// <summary>
        /// Set in startHandler to PackName + SCRIPT_OFFICIAL_ACTIVE; it is both the GameHotkeyValue
        /// name and the file stem of the saved default official script.
        /// </summary>
        private String defOfficialName;//官方平台默认脚本
        /// <summary>
        /// Loaded in checkWhetherOfficialBeingUsed; while set, addToPanel appends it as an extra
        /// official row if no server row has the same id, and doSelectFirstLocal clears it.
        /// </summary>
        private GamehotkeySetNormalBean defOfficialSelectedBean;//如果官方平台默认脚本在中心有删除则需要继续保存到左侧列表
        /// <summary>
        /// Localized texts are read once, when the instance is constructed.
        /// </summary>
        private readonly String officialDefStr = CommonHelper.GetLanguageStr("tg.hotkey.setting.download.official.defname");
        private readonly String officialNoKeysStr = CommonHelper.GetLanguageStr("tg.hotkey.setting.download.official.nokeys");
        private readonly String officialNoNetworkStr = CommonHelper.GetLanguageStr("tg.hotkey.setting.download.official.nonetwork");
        /// <summary>
        /// Replaced as a whole by the official thread: first with an empty array, then with the
        /// parsed server result, which can be null.
        /// </summary>
        private JArray officialScripts;//中心默认的列表数据
        //Official Data - end

        //Local Data - start
        private JArray localScripts;//本地默认的列表数据
        private readonly String localNoKeysStr = CommonHelper.GetLanguageStr("tg.hotkey.setting.download.local.nokeys");
        //Local Data - end

        private readonly String loadingStr = CommonHelper.GetLanguageStr("tg.hotkey.setting.download.loading");
        /// <summary>
        /// These two values also act as the showType/keyType arguments of showLoading, hideLoading
        /// and doRowTipsHandler; any other value makes those methods do nothing for either list.
        /// </summary>
        public const int KEY_TYPE_OFFICIAL = 1;
        public const int KEY_TYPE_LOCAL = 2;
        private readonly String newHotkeyStr = CommonHelper.GetLanguageStr("tg.hotkey.setting.hotkey.new");

        /// <summary>
        /// Starts empty; while it is empty both loaders end in their no-data state instead of
        /// listing scripts.
        /// </summary>
        private String packName = "";

        //@Parent Object - start
        public GameHotKeyDragDlg DragWnd
        {
            get { return dragWnd; }
            set { dragWnd = value; }
        }

        /// <summary>
        /// Written by startHandler from the current app object; the official request body and
        /// new-script bean names are built from it.
        /// </summary>
        public String PackName
        {
            get { return packName; }
            set { packName = value; }
        }

        public JArray OfficialScripts
        {
            get { return officialScripts; }
            set { officialScripts = value; }
        }

        public JArray LocalScripts
        {
            get { return localScripts; }
            set { localScripts = value; }
        }
        //@Parent Object - end

        public GameHotKeyDragTabitemKeys(GameHotKeyDragDlg dragWnd)
        {
            // DragWnd must be assigned before UpdateUIForText, which reads it; the two
            // dictionaries are created here, so getListRows and getNameList never return null
            // afterwards.
            this.DragWnd = dragWnd;
            UpdateUIForText();
            this.listRows = new Dictionary<int, List<UserControl>>();
            this.nameList = new Dictionary<int, List<String>>();
        }

        public void startHandler()
        {
            try
            {
                // If CurrentAppObject is null or getPackName throws, PackName keeps its previous
                // value, which is "" on the first call.
                if (dragWnd.CurrentAppObject != null)
                {
                    PackName = dragWnd.CurrentAppObject.getPackName();
                }
            }
            catch (Exception e)
            {
                Log.UserErr("Get the packName error.  " + e.ToString());
            }
            // Built after PackName is known because it is keyed by that package name; the request
            // threads read from it.
            gameHotkeyValue = new GameHotkeyValue(dragWnd.getMainForm(), PackName, false);
            defOfficialName = PackName + GameHotkeyConstant.SCRIPT_OFFICIAL_ACTIVE;
            // Must follow the defOfficialName assignment on the previous line, since the file path
            // is built from it.
            checkWhetherOfficialBeingUsed();
            if (dragWnd.getMainForm().getGameControlMode() != null && dragWnd.getMainForm().getWebUserHandler() != null)
            {
                // Smart flags appear only when the dialog flag is on and the user is VIP; a
                // non-VIP user always gets hideSmartFlag.
                Boolean isOpenSmart = dragWnd.IsOpenSmartFunc;
                if (false == dragWnd.getMainForm().getWebUserHandler().isVip())
                {
                    isOpenSmart = false;
                }
                //显示或隐藏智能操作
                if (isOpenSmart == true)
                {
                    showSmartFlag();
                }
                else
                {
                    hideSmartFlag();
                }
            }
            //loading
            showLoading(1);
            // Both tips show before the threads start, so they stay visible during the 500 ms
            // delay each thread takes when isNeedClear is false.
            showLoading(2);
            //请求服务器列表
            requestOfficialServer(false);
            requestLocalKeys(false);
        }

        /**
         * 在共享列表添加之后需要重新添加自己的热键列表
         */
        public void onlyLoadLocalKeys()
        {
            // Passes false, so DoClearLocalGrid removes nothing and the thread waits 500 ms before
            // reading files.
            showLoading(2);
            requestLocalKeys(false);
        }

        public void UpdateUIForText()
        {
            DragWnd.allKeysGrid.Margin = new Thickness(0, 0, 0, 0);
        }

        //进入编辑界面的时候判断官方平台默认脚本是否被执行，如果执行则需先保存到本地，刷新左侧列表时需要保存在最顶部
        private void checkWhetherOfficialBeingUsed()
        {
            String keyDir = GameHotkeyConstant.GAME_CUSTOM_HOTKEY_SAVED_FOLDER;
            // Path is folder + separator + defOfficialName + suffix, the same file that
            // deleteInvalidKeyFile deletes.
            String filePath = keyDir + System.IO.Path.DirectorySeparatorChar + getDefOfficialName() + GameHotkeyConstant.HOTKEY_FILE_SUFFIX;
            if (File.Exists(filePath))
            {
                GameHotkeyValue gameHotkeyOfOfficial = new GameHotkeyValue(DragWnd.getMainForm(), getDefOfficialName(), false);
                // Whatever readFileContent returns is kept, null included; a null value turns off
                // the extra-row and auto-select logic that depends on this bean.
                this.defOfficialSelectedBean = gameHotkeyOfOfficial.readFileContent(filePath, false);
                gameHotkeyOfOfficial = null;
            }
        }

        //检查网络
        private Boolean checkNetworkConnection()
        {
            try
            {
                // Any exception from the ping is logged and treated the same as no connection.
                if (NetHelper.IsConnectPing(DragWnd.getMainForm(), AppCenterConstant.getAppCenterUrl()))
                {
                    return true;
                }
            }
            catch (Exception e)
            {
                Log.UserErr("checkNetworkConnection - url is not valid.  " + e.ToString());
            }
            return false;
        }

        /// <summary>
        /// The 30 px left margin moves the check boxes clear of the now-visible flags;
        /// hideSmartFlag sets the margin back to 10 px.
        /// </summary>
        public void showSmartFlag()
        {
            DragWnd.smartflagOfficial.Visibility = System.Windows.Visibility.Visible;
            DragWnd.smartflagLocal.Visibility = System.Windows.Visibility.Visible;
            DragWnd.checkOfficial.Margin = new Thickness(30, 0, 0, 0);
            DragWnd.checkLocal.Margin = new Thickness(30, 0, 0, 0);
        }

        public void hideSmartFlag()
        {
            DragWnd.smartflagOfficial.Visibility = System.Windows.Visibility.Hidden;
            DragWnd.smartflagLocal.Visibility = System.Windows.Visibility.Hidden;
            DragWnd.checkOfficial.Margin = new Thickness(10, 0, 0, 0);
            DragWnd.checkLocal.Margin = new Thickness(10, 0, 0, 0);
        }

        /// <summary>
        /// Only updates visibility, text and margins; the data load itself is started by the
        /// request methods.
        /// </summary>
        public void showLoading(int showType)
        {
            //官方列表
            if (KEY_TYPE_OFFICIAL == showType)
            {
                DragWnd.officialTipText.Text = loadingStr;
                DragWnd.officialTip.Margin = new Thickness(30, 3, 0, 0);
                DragWnd.officialTipText.Margin = new Thickness(5, 0, 0, 0);
                DragWnd.officialTip.Visibility = System.Windows.Visibility.Visible;
                DragWnd.officialTipText.Visibility = System.Windows.Visibility.Visible;
                //显示加载等待
                DragWnd.officialLoading.Visibility = System.Windows.Visibility.Visible;
            }
            else if (KEY_TYPE_LOCAL == showType)
            {
                DragWnd.localTipText.Text = loadingStr;
                DragWnd.localLoading.Margin = new Thickness(10, 0, 0, 0);
                DragWnd.localTipText.Margin = new Thickness(40, 0, 0, 0);
                // The extra 30 px of top margin (35 vs 5) keeps the tip below the share grid;
                // reloadShowPanelLocalSize applies the same two offsets.
                if (DragWnd.shareAdvGrid.Visibility == System.Windows.Visibility.Visible)
                {
                    DragWnd.localTip.Margin = new Thickness(30, 35, 0, 0);
                }
                else
                {
                    DragWnd.localTip.Margin = new Thickness(30, 5, 0, 0);
                }
                DragWnd.localTip.Visibility = System.Windows.Visibility.Visible;
                //显示加载等待
                DragWnd.localLoading.Visibility = System.Windows.Visibility.Visible;
                DragWnd.localTipText.Visibility = System.Windows.Visibility.Visible;
            }
        }

        /// <summary>
        /// Official loading uses Collapsed, which frees its layout space, while the other tip parts
        /// use Hidden, which keeps it.
        /// </summary>
        private void hideLoading(int showType)
        {
            //官方列表
            if (KEY_TYPE_OFFICIAL == showType)
            {
                DragWnd.officialTip.Visibility = System.Windows.Visibility.Hidden;
                DragWnd.officialLoading.Visibility = System.Windows.Visibility.Collapsed;
                DragWnd.officialTipText.Visibility = System.Windows.Visibility.Hidden;
            }
            else if (KEY_TYPE_LOCAL == showType)
            {
                DragWnd.localTip.Visibility = System.Windows.Visibility.Hidden;
                DragWnd.localLoading.Visibility = System.Windows.Visibility.Hidden;
                DragWnd.localTipText.Visibility = System.Windows.Visibility.Hidden;
            }
        }

        public void hideNoNetworkLabel()
        {
        }

        public void showNoNetworkLabel()
        {
        }

        public void hideSmartScreenStopLabel()
        {
        }

        public void showSmartScreenStopLabel()
        {
        }

        public void hideSmartPluginFailedLabel()
        {
        }

        public void showSmartPluginFailedLabel()
        {
        }

        //Request Server Data - start
        private void requestOfficialServer(Boolean isNeedClear)
        {
            // Runs the file read, ping and HTTP post off the UI thread; every UI change inside
            // goes through Dispatcher.Invoke, which blocks the worker until the UI thread has run
            // it.
            Thread requestOfficialThread = new Thread(new ThreadStart(() =>
            {
                // Reset first, so InitOfficialDatumRowsForCache called during a fetch finds zero
                // scripts.
                OfficialScripts = new JArray();
                if (false == isNeedClear)
                {
                    //延迟一下加载脚本库
                    Thread.Sleep(500);
                }
                //获取我的脚本
                officialMap = gameHotkeyValue.readAllSimilarOfficialile();
                //检查网络状态
                if (!checkNetworkConnection())
                {
                    //提示
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        //清除之前加载过的
                        DoClearOfficialGrid(isNeedClear);
                        //Tips
                        doRowTipsHandler(KEY_TYPE_OFFICIAL, -99, officialNoNetworkStr);
                        showNoNetworkLabel();
                        // By this point doRowTipsHandler with -99 has set the tip height to 60, so
                        // the grid becomes 60 high.
                        dragWnd.officialKeysGrid.Height = (int)DragWnd.officialTip.Height;
                        reloadShowPanelSize();
                    }));
                    // Ends the thread; no request is sent while the ping fails.
                    return;
                }
                // An empty package name skips the request and goes straight to the no-data tip.
                if (!StringHelper.IsNullOrEmpty(packName))
                {
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        hideNoNetworkLabel();
                    }));
                    // Read on the worker thread; a null control mode logs and shows the no-data
                    // tip.
                    GameControlMode gameControlMode = DragWnd.getMainForm().getGameControlMode();
                    if (gameControlMode != null)
                    {
                        //Reload request hotkey msg
                        gameControlMode.reloadRequestHotkeyMsg();
                        //发送当前游戏包名，以及官方脚本库存在的脚本ID
                        Dictionary<String, object> nParamMapHotkey = new Dictionary<String, object>();
                        RequestHotkeyMsg nHotkeyMsg = gameControlMode.getCurrentRequestHotkeyMsg();
                        // A null message ends the thread without any UI call, so the panel keeps
                        // whatever tip was last shown.
                        if (nHotkeyMsg == null)
                        {
                            return;
                        }
                        // The package name is written onto the message object returned by the
                        // control mode before it is serialized as historyInfo.
                        nHotkeyMsg.appPackName = this.PackName;
                        nParamMapHotkey.Add("historyInfo", JObject.FromObject(nHotkeyMsg));
                        // Sent as an empty JSON object when there are no official scripts on disk,
                        // otherwise as an array of {scriptId, scriptVersion} entries.
                        Object nScriptInfo = new JObject();
                        if (getOfficialMap() != null && getOfficialMap().Count != 0)
                        {
                            List<LinkedHashMap<String, Object>> nListOfScripts = new List<LinkedHashMap<String, Object>>();
                            LinkedHashMap<String, Object> nLhmOfScriptInfo;
                            foreach (KeyValuePair<String, String> pair in getOfficialMap())
                            {
                                String nScriptId = pair.Key;
                                // The separator constant is used as a case-insensitive regex
                                // pattern. For example, an entry with key "42" whose value splits
                                // into ["fileA", "3"] becomes {scriptId: "42", scriptVersion:
                                // "3"}.
                                String[] nInfo = Regex.Split(pair.Value, GameHotkeyConstant.SCRIPT_OFFICIAL_GROUP_SEPARATOR, RegexOptions.IgnoreCase);
                                // Used when the value has no separator part, so the version sent
                                // is INVALID_VERSION as text.
                                String nScriptVersion = GameHotkeyValue.INVALID_VERSION + "";
                                try
                                {
                                    //带版本号
                                    if (nInfo.Length > 1)
                                    {
                                        nScriptVersion = nInfo[1].Trim();
                                    }
                                }
                                catch (Exception) { }
                                nLhmOfScriptInfo = new LinkedHashMap<String, Object>();
                                nLhmOfScriptInfo.Add("scriptId", nScriptId);
                                nLhmOfScriptInfo.Add("scriptVersion", nScriptVersion);
                                nListOfScripts.Add(nLhmOfScriptInfo);
                                nLhmOfScriptInfo = null;
                            }
                            // The outer catch around the version parse cannot skip an entry, so
                            // the array has exactly one item per officialMap entry.
                            nScriptInfo = JArray.FromObject(nListOfScripts);
                        }
                        nParamMapHotkey.Add("scriptInfo", nScriptInfo);
                        String nCheckUrl = StatisticsConstant.STATISTICS_URL_REQUEST_HOTKEY;
                        // The request body is {"historyInfo": ..., "scriptInfo": ...}, serialized
                        // with Json.NET.
                        String nJsonParam = JsonConvert.SerializeObject(nParamMapHotkey);
                        Log.UserDebug("requestOfficialServer - Request the url is [ " + nCheckUrl + " ]");
                        Log.UserDebug("requestOfficialServer - Request the params is [ " + nJsonParam + " ]");
                        //Request
                        String reslutStr = HttpHelper.HttpPost(nCheckUrl, nJsonParam, Constants.TG_HTTP_GET_TIMEOUT);
                        // An empty body and the literal text "null" are both treated as no result.
                        if (!StringHelper.IsNullOrEmpty(reslutStr) && !("null".Equals(reslutStr)))
                        {
                            //Handler result
                            try
                            {
                                // The cast throws if the body is a JSON array or a primitive; the
                                // catch below then shows the no-data tip.
                                JObject json = (JObject)JsonConvert.DeserializeObject(reslutStr);
                                //查询出来了且不是空
                                if (json != null)
                                {
                                    //处理脚本结果集
                                    OfficialScripts = doHandlerOfficialResult(json);
                                    // doHandlerOfficialResult can return null; whether that fails
                                    // this check or throws on Count, the no-data tip is shown, in
                                    // the second case via the catch.
                                    if (!StringHelper.IsNullOrEmpty(OfficialScripts) && OfficialScripts.Count > 0)
                                    {
                                        //添加官方库脚本
                                        Application.Current.Dispatcher.Invoke(new Action(() =>
                                        {
                                            //清除之前加载过的
                                            DoClearOfficialGrid(isNeedClear);
                                            //FileName
                                            String fileName = PackName + GameHotkeyConstant.SCRIPT_OFFICIAL_SUFFIX;//"官方库"
                                            //Loading完成
                                            hideLoading(KEY_TYPE_OFFICIAL);
                                            //添加到面板
                                            dragWnd.officialKeysGrid.Height = addToPanel(OfficialScripts, KEY_TYPE_OFFICIAL, fileName);
                                            // doDeleteForOfficial must run after addToPanel,
                                            // because addToPanel removes every shown id from
                                            // officialMap; called earlier, it would delete files
                                            // of scripts the server still offers.
                                            reloadShowPanelSize();
                                            //删除失效热键
                                            doDeleteForOfficial();
                                            //如果已显示搜索框则可以显示"查找更多"
                                            DragWnd.ShowKeySearchForAuto(true);
                                        }));
                                    }
                                    else
                                    {
                                        //添加到面板，没有数据
                                        ShowNoDataForOfficial(isNeedClear);
                                    }
                                }
                                else
                                {
                                    // A body of JSON null deserializes to null and lands here.
                                    Log.UserErr("requestOfficialServer - return json is null.");
                                    //没有数据
                                    ShowNoDataForOfficial(isNeedClear);
                                }
                            }
                            catch (Exception e)
                            {
                                Log.UserErr("requestOfficialServer error.  " + e.ToString());
                                //没有数据
                                ShowNoDataForOfficial(isNeedClear);
                            }
                        }
                        else
                        {
                            // The explicit returns below only end the thread early; nothing else
                            // follows in the lambda.
                            Log.UserErr("requestOfficialServer - reslutStr is null.");
                            //没有数据
                            ShowNoDataForOfficial(isNeedClear);
                            return;
                        }
                    }
                    else
                    {
                        Log.UserErr("requestOfficialServer - controlMode is null.");
                        //没有数据
                        ShowNoDataForOfficial(isNeedClear);
                        return;
                    }
                }
                else
                {
                    //没有数据
                    ShowNoDataForOfficial(isNeedClear);
                }
            }));
            // IsBackground lets the process exit while a request is still waiting on the network.
            requestOfficialThread.Name = "requestOfficialServer";
            requestOfficialThread.IsBackground = true;
            requestOfficialThread.Start();
        }

        //官方列表清空
        private void DoClearOfficialGrid(Boolean isNeedClear)
        {
            // With false nothing is removed, which is the first-load case where the grid holds
            // only its initial children.
            if (isNeedClear)
            {
                try
                {
                    if (DragWnd.officialKeysGrid.Children.Count > 1)
                    {
                        // Child 0 is always kept and every later child removed; for example 5
                        // children give RemoveRange(1, 4). Any exception is swallowed.
                        DragWnd.officialKeysGrid.Children.RemoveRange(1, DragWnd.officialKeysGrid.Children.Count - 1);
                    }
                }
                catch (Exception) { }
            }
        }

        //官方列表没有数据
        private void ShowNoDataForOfficial(Boolean isNeedClear)
        {
            // Wraps all its work in Dispatcher.Invoke, so the worker thread can call it directly.
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                //清除之前加载过的
                DoClearOfficialGrid(isNeedClear);
                //Loading完成
                hideLoading(KEY_TYPE_OFFICIAL);
                //Tips
                doRowTipsHandler(KEY_TYPE_OFFICIAL, 11, officialNoKeysStr);
                //选中下方列表第一行
                officialNoDataSelectLocalRow();
                dragWnd.officialKeysGrid.Height = (int)DragWnd.officialTip.Height;
                reloadShowPanelSize();
            }));
        }

        /// <summary>
        /// Always hides the loading state first. showType -99 gives the no-network layout (official
        /// tip 60 high, local tip 90 high), 11 also shows SearchInKeyCenterText, and any other
        /// value only sets the text.
        /// </summary>
        private void doRowTipsHandler(int keyType, int showType, String text)
        {
            //先隐藏Loading
            hideLoading(keyType);
            if (KEY_TYPE_OFFICIAL == keyType)
            {
                if (showType == -99)
                {
                    DragWnd.officialTip.Height = 60;
                    // The official grid is sized to the tip alone so that reloadShowPanelSize
                    // places the local tree right under it.
                    DragWnd.officialKeysGrid.Height = DragWnd.officialTip.Height;
                    DragWnd.SearchInKeyCenterText.Visibility = Visibility.Collapsed;
                }
                else if (showType == 11)
                {
                    DragWnd.SearchInKeyCenterText.Visibility = Visibility.Visible;
                }
                else
                {
                    DragWnd.SearchInKeyCenterText.Visibility = Visibility.Collapsed;
                }
                DragWnd.officialTipText.Text = text;
                DragWnd.officialTipText.Margin = new Thickness(0, 0, 0, 0);
                DragWnd.officialTipText.Visibility = System.Windows.Visibility.Visible;
                DragWnd.officialTip.Visibility = System.Windows.Visibility.Visible;
            }
            else if (KEY_TYPE_LOCAL == keyType)
            {
                if (showType == -99)
                {
                    // A local tip at height 90 plus the share grid height, when that grid is
                    // visible, gives the local grid height.
                    DragWnd.localTip.Height = 90;
                    if (DragWnd.shareAdvGrid.Visibility == System.Windows.Visibility.Visible)
                    {
                        DragWnd.localKeysGrid.Height = DragWnd.localTip.Height + DragWnd.shareAdvGrid.Height;
                    }
                    else
                    {
                        DragWnd.localKeysGrid.Height = DragWnd.localTip.Height;
                    }
                }
                DragWnd.localTipText.Text = text;
                DragWnd.localTipText.Margin = new Thickness(0, 0, 0, 0);
                DragWnd.localTipText.Visibility = System.Windows.Visibility.Visible;
                DragWnd.localTip.Visibility = System.Windows.Visibility.Visible;
            }
        }

        //官方列表没有数据时默认选中下方列表第一行
        private void officialNoDataSelectLocalRow()
        {
            // Only acts when a saved default official script was found at start; the first local
            // row is then selected with saving requested.
            if (null != getDefOfficialSelectedBean())
            {
                doSelectFirstLocal(true);
                defOfficialSelectedBean = null;
            }
        }

        /// <summary>
        /// Same shape as requestOfficialServer but reads files only; the list is replaced by
        /// readAllSimilarLocalFile.
        /// </summary>
        private void requestLocalKeys(Boolean isNeedClear)
        {
            Thread requestLocalThread = new Thread(new ThreadStart(() =>
            {
                LocalScripts = new JArray();
                if (false == isNeedClear)
                {
                    //延迟一下加载脚本库
                    Thread.Sleep(500);
                }
                //获取我的脚本
                LocalScripts = gameHotkeyValue.readAllSimilarLocalFile();
                // Rows are built only when PackName and the file list are both non-empty; any
                // other case shows the empty tip.
                if (!StringHelper.IsNullOrEmpty(packName)
                        && !StringHelper.IsNullOrEmpty(LocalScripts)
                        && LocalScripts.Count > 0)
                {
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        //清除之前加载过的
                        DoClearLocalGrid(isNeedClear);
                        hideLoading(KEY_TYPE_LOCAL);
                        //添加到面板
                        dragWnd.localKeysGrid.Height = addToPanel(LocalScripts, KEY_TYPE_LOCAL, null);
                        reloadShowPanelSize();
                        //如果已显示搜索框则可以显示"查找更多"
                        DragWnd.ShowKeySearchForAuto(true);
                    }));
                }
                else
                {
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        //清除之前加载过的
                        DoClearLocalGrid(isNeedClear);
                        showEmptyTipForLocal();
                    }));
                }
            }));
            requestLocalThread.Name = "requestLocalKeys";
            requestLocalThread.IsBackground = true;
            requestLocalThread.Start();
        }

        /// <summary>
        /// Keeps children 0 and 1 and removes the rest; for example 6 children give RemoveRange(2,
        /// 4). Exceptions are swallowed.
        /// </summary>
        public void DoClearLocalGrid(Boolean isNeedClear)
        {
            if (isNeedClear)
            {
                try
                {
                    if (DragWnd.localKeysGrid.Children.Count > 2)
                    {
                        DragWnd.localKeysGrid.Children.RemoveRange(2, DragWnd.localKeysGrid.Children.Count - 2);
                    }
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Besides the tip, resizes the grid and then calls clearOtherParams, doClearWork and
        /// setStateNoChanged on the window, in that order.
        /// </summary>
        private void showEmptyTipForLocal()
        {
            if (null != DragWnd.localKeysGrid)
            {
                // Code 22 only sets the text; the grid height is set just below.
                doRowTipsHandler(KEY_TYPE_LOCAL, 22, localNoKeysStr);
                if (DragWnd.shareAdvGrid.Visibility == System.Windows.Visibility.Visible)
                {
                    DragWnd.localKeysGrid.Height = DragWnd.localTip.Height + DragWnd.shareAdvGrid.Height;
                }
                else
                {
                    DragWnd.localKeysGrid.Height = DragWnd.localTip.Height;
                }
                reloadShowPanelSize();
                DragWnd.clearOtherParams();
                //初始化一个新键位
                DragWnd.doClearWork();
                DragWnd.setStateNoChanged();
            }
        }
        //Request Server Data - end

        //全部添加到对应列表里 - start
        private int addToPanel(JArray scripts, int showType, String fileName)
        {
            // Returns the summed height of all rows added; on an exception the sum so far is
            // returned and the rows already added stay in the grid.
            int rowHeight = 0;
            try
            {
                int scriptLength = scripts.Count;
                if (scriptLength > 0)
                {
                    //预先置为未选中
                    Boolean notSelMark = false;
                    for (int i = 0; i < scriptLength; i++)
                    {
                        // JObject.FromObject throws for an entry that is not a JSON object, which
                        // stops the loop and skips the remaining entries.
                        JObject script = JObject.FromObject(scripts[i]);
                        if (script != null && script.Count != 0)
                        {
                            if (KEY_TYPE_OFFICIAL == showType)
                            {
                                // Official rows get the fileName of PackName +
                                // SCRIPT_OFFICIAL_SUFFIX, while local rows get null.
                                ListRowForOfficial listRow = new ListRowForOfficial(script, fileName, false, this);
                                DragWnd.officialKeysGrid.Children.Add(listRow);
                                addToListRows(showType, listRow);
                                rowHeight += (int)listRow.Height;
                                // Removes this row's id from officialMap, so the ids left later
                                // are the ones doDeleteForOfficial deletes.
                                doHandlerForOfficial(listRow);
                                // Marks that the saved default official script is among the server
                                // rows, so it is not appended a second time.
                                if (null != getDefOfficialSelectedBean()
                                        && listRow.Id.Equals(getDefOfficialSelectedBean().id))
                                {
                                    notSelMark = true;
                                }
                            }
                            else if (KEY_TYPE_LOCAL == showType)
                            {
                                ListRowForLocal listRow = new ListRowForLocal(script, fileName, false, this);
                                DragWnd.localKeysGrid.Children.Add(listRow);
                                addToListRows(showType, listRow);
                                rowHeight += (int)listRow.Height;
                            }
                        }
                    }
                    //官方情况下，如果第一次请求的时候是空的，但是没有删除到文件，改配置存在但是，脚本已被删除
                    if ((!notSelMark) && (KEY_TYPE_OFFICIAL == showType)
                            && null != getDefOfficialSelectedBean())
                    {
                        // The saved default bean is appended as the last official row so it stays
                        // listed; this only happens when the server returned at least one script,
                        // as the outer check requires.
                        ListRowForOfficial listRow = new ListRowForOfficial(JObject.FromObject(getDefOfficialSelectedBean()), fileName, false, this);
                        DragWnd.officialKeysGrid.Children.Add(listRow);
                        addToListRows(showType, listRow);
                        rowHeight += (int)listRow.Height;
                    }
                }
            }
            catch (Exception e)
            {
                // Logged at system level, unlike the request errors, which use UserErr.
                Log.SystemErr("keys addToPanel error.  " + e.ToString());
            }
            return rowHeight;
        }

        /// <summary>
        /// Called for each official row as it is added; empty ids are skipped.
        /// </summary>
        private void doHandlerForOfficial(ListRowForOfficial row)
        {
            if (!StringHelper.IsNullOrEmpty(row.Id) && getOfficialMap().ContainsKey(row.Id))
            {
                getOfficialMap().Remove(row.Id);
            }
        }

        //处理Official Result
        private JArray doHandlerOfficialResult(JObject json)
        {
            // Expects {status, result: {scriptText}}; every other shape, and any exception, gives
            // null.
            if (null != json && json.Count > 0)
            {
                try
                {
                    if (json.ContainsKey("status"))
                    {
                        // An unparsable status becomes 0, which is one of the accepted codes.
                        int status = StringHelper.ParseInt(json.GetValue("status").ToString(), 0);
                        // Statuses 0, 1001, 1002 and 1003 are all treated as success.
                        if (status == 0 || status == 1001 || status == 1002 || status == 1003)
                        {
                            if (json.ContainsKey("result"))
                            {
                                JObject reslutObj = JObject.FromObject(json.GetValue("result"));
                                if (!StringHelper.IsNullOrEmpty(reslutObj) && reslutObj.ContainsKey("scriptText"))
                                {
                                    // scriptText is a JToken here; when it is an array it becomes
                                    // the list directly.
                                    Object resultArray = reslutObj.GetValue("scriptText");
                                    if (!StringHelper.IsNullOrEmpty(resultArray))
                                    {
                                        //判断返回的是不是数组
                                        try
                                        {
                                            // A non-array scriptText makes this throw, and the
                                            // catch turns it into a one-item list.
                                            return JArray.FromObject(resultArray);
                                        }
                                        catch (Exception)
                                        {
                                            try
                                            {
                                                Log.UserErr("doHandlerOfficialResult - No multi hotkeys.");
                                                // The whole scriptText becomes one script with the
                                                // localized default name, id "0" and isVip "-1".
                                                return JArray.FromObject(new GamehotkeySetNormalBean(officialDefStr, "", resultArray.ToString(), "") { id = "0", isVip = "-1" });
                                            }
                                            catch (Exception e)
                                            {
                                                Log.UserErr("doHandlerOfficialResult - No single hotkey.  " + e.ToString());
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    Log.UserErr("doHandlerOfficialResult - Get hotkeys error.  " + e.ToString());
                }
            }
            return null;
        }

        //删除官方脚本库中被去掉了的脚本文件
        private void doDeleteForOfficial()
        {
            // Runs on the UI thread after addToPanel; each leftover entry's part 0 goes to
            // deleteSystemFile.
            foreach (KeyValuePair<String, System.String> pair in getOfficialMap())
            {
                String fileManage = Regex.Split(pair.Value, GameHotkeyConstant.SCRIPT_OFFICIAL_GROUP_SEPARATOR, RegexOptions.IgnoreCase)[0];
                gameHotkeyValue.deleteSystemFile(fileManage);
            }
        }
        //全部添加到对应列表里 - end

        public void doSelectFirstLocal(Boolean isNeedToSaveDefault)
        {
            // With no local rows, the selection is cleared and the empty tip shown; otherwise the
            // row at index 0 is clicked. Because rows are inserted at the front, that is the last
            // script read from disk, or a new script row, which is inserted last.
            if (null == listRows || (!listRows.ContainsKey(KEY_TYPE_LOCAL)) || listRows[KEY_TYPE_LOCAL].Count == 0)
            {
                setCurSelRow(null);
                showEmptyTipForLocal();
            }
            else
            {
                ((listRows[KEY_TYPE_LOCAL][0] as ListRowForLocal)).doClickToSelected(isNeedToSaveDefault);
            }
            // Cleared in both branches, so the saved default official bean is used at most once.
            defOfficialSelectedBean = null;
        }

        //选定一个Tab显示对应的区域，收缩另外一个 - start
        //重新设置窗口的位置
        public void reloadShowPanelSize()
        {
            // Official layout must come first, because the local tree is placed below the grid it
            // returns.
            Grid nLastGrid = reloadShowPanelOfficialSize();
            reloadShowPanelLocalSize(nLastGrid);
        }

        //处理本地的布局
        private Grid reloadShowPanelLocalSize(Grid lastGrid)
        {
            // For example, an official grid at top 0 and 120 high puts treeLocal at top 120; with
            // treeLocal 30 high the local grid starts at 150.
            DragWnd.treeLocal.Margin = new Thickness(0, lastGrid.Margin.Top + lastGrid.Height, 0, 0);
            if (DragWnd.localKeysGrid.Visibility == System.Windows.Visibility.Visible)
            {
                DragWnd.localKeysGrid.Margin = new Thickness(0, DragWnd.treeLocal.Margin.Top + DragWnd.treeLocal.Height, 0, 0);
                if (DragWnd.localTip.Visibility != System.Windows.Visibility.Visible)
                {
                    // Rows are stacked by top margin, starting below the share grid when it is
                    // visible; for example a 30 px share grid and rows of 40 and 40 give margins
                    // 30 and 70 and a grid height of 110.
                    int nRowHeight = 0;
                    if (DragWnd.shareAdvGrid.Visibility == System.Windows.Visibility.Visible)
                    {
                        nRowHeight += (int)DragWnd.shareAdvGrid.Height;
                    }
                    foreach (UIElement element in DragWnd.localKeysGrid.Children)
                    {
                        if (element is ListRowForLocal)
                        {
                            (element as ListRowForLocal).Margin = new Thickness(0, nRowHeight, 0, 0);
                            nRowHeight += (int)(element as ListRowForLocal).Height;
                        }
                    }
                    DragWnd.localKeysGrid.Height = nRowHeight;
                }
                else
                {
                    if (DragWnd.shareAdvGrid.Visibility == System.Windows.Visibility.Visible)
                    {
                        // The tip-only height matches doRowTipsHandler, and the 35/5 margins match
                        // showLoading.
                        DragWnd.localKeysGrid.Height = DragWnd.localTip.Height + DragWnd.shareAdvGrid.Height;
                        DragWnd.localTip.Margin = new Thickness(30, 35, 0, 0);
                    }
                    else
                    {
                        DragWnd.localKeysGrid.Height = DragWnd.localTip.Height;
                        DragWnd.localTip.Margin = new Thickness(30, 5, 0, 0);
                    }
                }
                return DragWnd.localKeysGrid;
            }
            // Returned when the local grid is hidden; reloadShowPanelSize ignores this value.
            return DragWnd.treeLocal;
        }

        //处理官方的布局
        private Grid reloadShowPanelOfficialSize()
        {
            // The official tree is always pinned to the top; the local side is placed relative to
            // what this returns.
            DragWnd.treeOfficial.Margin = new Thickness(0, 0, 0, 0);
            if (DragWnd.officialKeysGrid.Visibility == System.Windows.Visibility.Visible)
            {
                // Rows are restacked only while no tip is visible; with a tip showing, the height
                // set earlier is kept.
                if (DragWnd.officialTip.Visibility != System.Windows.Visibility.Visible)
                {
                    int nRowHeight = 0;
                    foreach (UIElement element in DragWnd.officialKeysGrid.Children)
                    {
                        if (element is ListRowForOfficial)
                        {
                            (element as ListRowForOfficial).Margin = new Thickness(0, nRowHeight, 0, 0);
                            nRowHeight += (int)(element as ListRowForOfficial).Height;
                        }
                    }
                    DragWnd.officialKeysGrid.Height = nRowHeight;
                }
                // When the official grid is hidden, treeOfficial is returned instead, so the local
                // tree goes directly below it.
                return DragWnd.officialKeysGrid;
            }
            return DragWnd.treeOfficial;
        }
        //选定一个Tab显示对应的区域，收缩另外一个 - end

        private void addToListRows(int type, UserControl row)
        {
            // Lists are created on first use, so any type value gets its own entry.
            if (!getListRows().ContainsKey(type))
            {
                getListRows().Add(type, new List<UserControl>());
            }
            // Front insertion is why index 0 is always the newest row, which doSelectFirstLocal
            // and the script index count in delCurRowAndSelectLocalFirst depend on.
            getListRows()[type].Insert(0, row);
            if (!getNameList().ContainsKey(type))
            {
                getNameList().Add(type, new List<String>());
            }
            if (row is ListRowForOfficial)
            {
                // Official titles go to the front and local titles to the end; checkNewName only
                // tests membership, so order has no effect there.
                getNameList()[type].Insert(0, (row as ListRowForOfficial).Title);
            }
            else if (row is ListRowForLocal)
            {
                getNameList()[type].Add((row as ListRowForLocal).Title);
            }
        }


        /**
         * 下方列表名字计算
         */
        public String checkNewName(String nowName, int type)
        {
            // With no name list for the type, the name comes back unchanged.
            if (getNameList() != null && getNameList().ContainsKey(type))
            {
                int count = 1;
                String oldName = nowName;
                while (getNameList()[type].Contains(nowName))
                {
                    // Suffixes start at 1 and are always built from the original name; for
                    // example, with "New" and "New(1)" taken, the result is "New(2)".
                    nowName = oldName + "(" + count + ")";
                    count++;
                }
            }
            return nowName;
        }

        //保存时做删除 - start
        /**
         * 删除失效的脚本文件
         */
        public void deleteInvalidKeyFile()
        {
            try
            {
                // Nothing is deleted while no row is selected or the selected row is an unsaved
                // new script.
                if (null == getCurSelRow()
                        || ((getCurSelRow() is ListRowForOfficial) && ((getCurSelRow() as ListRowForOfficial).IsNewScript))
                        || ((getCurSelRow() is ListRowForLocal) && ((getCurSelRow() as ListRowForLocal).IsNewScript)))
                {
                    return;
                }
                String keyDir = GameHotkeyConstant.GAME_CUSTOM_HOTKEY_SAVED_FOLDER;
                String filePath = keyDir + System.IO.Path.DirectorySeparatorChar + getDefOfficialName() + GameHotkeyConstant.HOTKEY_FILE_SUFFIX;
                // This is the same default official file that checkWhetherOfficialBeingUsed reads
                // at start.
                if (File.Exists(filePath))
                {
                    File.Delete(filePath);
                }
            }
            catch (Exception e)
            {
                Log.UserErr("deleteInvalidKeyFile - delete error.  " + e.ToString());
            }
        }
        //保存时做删除 - end

        //保证只选择一行
        public void doUpdateForSelState()
        {
            // Every row in both lists except curSelRow is set to unselected; curSelRow itself is
            // left as it is, and a null curSelRow unselects every row.
            foreach (List<UserControl> listValue in listRows.Values)
            {
                if (listValue != null)
                {
                    foreach (UserControl userCtl in listValue)
                    {
                        if (!userCtl.Equals(getCurSelRow()))
                        {
                            if (userCtl is ListRowForOfficial)
                            {
                                (userCtl as ListRowForOfficial).setForUnSelected();
                            }
                            if (userCtl is ListRowForLocal)
                            {
                                (userCtl as ListRowForLocal).setForUnSelected();
                            }
                        }
                    }
                }
            }
        }

        /** 检查官方热键是否有更新 - start */
        public void checkOfficialHotkeysUpdateState()
        {
            Boolean nIsShowUpdate = false;
            if (getListRows().ContainsKey(KEY_TYPE_OFFICIAL))
            {
                // The loop casts each item to ListRowForOfficial, which holds because addToPanel
                // puts only official rows under this key.
                foreach (ListRowForOfficial listRow in getListRows()[KEY_TYPE_OFFICIAL])
                {
                    //防止官方库为null
                    if (null == listRow)
                    {
                        continue;
                    }
                    // Any single row with the update flag switches the main form to the red
                    // key-map icon; otherwise the icon is reset.
                    nIsShowUpdate = nIsShowUpdate || listRow.IsShowUpdateFlag;
                }
            }
            if (nIsShowUpdate)
            {
                DragWnd.getMainForm().updateKeyMapRedIcon();
            }
            else
            {
                DragWnd.getMainForm().resetKeyMapIcon();
            }
        }
        /** 检查官方热键是否有更新 - end */

        public void updateLocalRowFileName(String oldName, String newName)
        {
            // Only the local list is searched, and only the first row whose FileName equals
            // oldName is renamed.
            if (!listRows.ContainsKey(KEY_TYPE_LOCAL))
            {
                Log.UserInfo("updateLocalRowFileName - there is no local keys.");
                return;
            }
            List<UserControl> listValueOfLocal = listRows[KEY_TYPE_LOCAL];
            if (listValueOfLocal != null && listValueOfLocal.Count > 0)
            {
                foreach (UserControl userCtl in listValueOfLocal)
                {
                    if (userCtl is ListRowForOfficial)
                    {
                        ListRowForOfficial listRow = (userCtl as ListRowForOfficial);
                        if (!oldName.Equals(listRow.FileName))
                        {
                            continue;
                        }
                        listRow.FileName = newName;
                        break;
                    }
                    else if (userCtl is ListRowForLocal)
                    {
                        ListRowForLocal listRow = (userCtl as ListRowForLocal);
                        if (!oldName.Equals(listRow.FileName))
                        {
                            continue;
                        }
                        listRow.FileName = newName;
                        break;
                    }
                }
            }
        }

        //检查本地脚本
        public Boolean checkLocalKeysForVipUser()
        {
            // Returns false only when local rows exist and the VIP check fails or DragWnd is null;
            // a missing or empty local list returns true.
            if (null == listRows || (!listRows.ContainsKey(KEY_TYPE_LOCAL)))
            {
                return true;
            }
            List<UserControl> listValueOfLocal = listRows[KEY_TYPE_LOCAL];
            if (listValueOfLocal != null && listValueOfLocal.Count > 0)
            {
                if (null != DragWnd && AppCenterConstant.checkIsVip(DragWnd))
                {
                    return true;
                }
                return false;
            }
            return true;
        }

        // 新建编辑 - start
        public void createEmptyLocalHotkey()
        {
            // At most one unsaved new row exists at a time: if one is found it is reselected, but
            // only when the current selection is a saved row, and no second row is made.
            if (listRows != null && listRows.ContainsKey(KEY_TYPE_LOCAL) && listRows[KEY_TYPE_LOCAL].Count > 0)
            {
                foreach (UserControl userCtl in listRows[KEY_TYPE_LOCAL])
                {
                    // The cast with as holds because only ListRowForLocal rows are added under the
                    // local key.
                    ListRowForLocal listRow = (userCtl as ListRowForLocal);
                    if (listRow.IsNewScript)
                    {
                        if (getCurSelRow() is ListRowForOfficial)
                        {
                            //高亮之前的选项
                            if (null != getCurSelRow() && !(getCurSelRow() as ListRowForOfficial).IsNewScript)
                            {
                                listRow.doClickToSelected(false);
                            }
                        }
                        else if (getCurSelRow() is ListRowForLocal)
                        {
                            //高亮之前的选项
                            if (null != getCurSelRow() && !(getCurSelRow() as ListRowForLocal).IsNewScript)
                            {
                                listRow.doClickToSelected(false);
                            }
                        }
                        return;
                    }
                }
            }
            else
            {
                // Unlike DoClearLocalGrid, Clear removes every child of the local grid, including
                // the first two.
                DragWnd.localKeysGrid.Children.Clear();
                if (null != getCurSelRow())
                {
                    reloadShowPanelSize();
                }
            }
            // The bean's pack field is PackName + SCRIPT_NEW_SUFFIX; for this row it stands in
            // place of a file name.
            String pack = PackName + GameHotkeyConstant.SCRIPT_NEW_SUFFIX;
            // The localized default name gets a numeric suffix when it is already taken, so the
            // new row never repeats a title in nameList.
            String name = checkNewName(CommonHelper.GetLanguageStr("tg.hotkey.setting.download.local.defname"), KEY_TYPE_LOCAL);
            // Passing null as fileName and true as the new flag is what the IsNewScript checks
            // elsewhere rely on.
            ListRowForLocal newRow = new ListRowForLocal(JObject.FromObject(new GamehotkeySetNormalBean(name, "", "", pack) { id = "0", isVip = "-1" }), null, true, this);
            //显示当前脚本名称
            DragWnd.ScriptDescription = name;
            // Inserted at child 0, so reloadShowPanelSize stacks it above the other local rows.
            DragWnd.localKeysGrid.Children.Insert(0, newRow);
            // addToListRows also puts it at index 0, so doSelectFirstLocal below selects this new
            // row.
            addToListRows(KEY_TYPE_LOCAL, newRow);
            reloadShowPanelSize();
            // The old row is unselected before the new one is selected, keeping one highlighted
            // row.
            if (null != getCurSelRow())
            {
                //取消之前的选项
                if ((getCurSelRow() is ListRowForOfficial))
                {
                    (getCurSelRow() as ListRowForOfficial).setForUnSelected();
                }
                else if ((getCurSelRow() is ListRowForLocal))
                {
                    (getCurSelRow() as ListRowForLocal).setForUnSelected();
                }
            }
            doSelectFirstLocal(false);
        }
        // 新建编辑 - end

        // 删除当前行高亮其他行 - start
        /**
         * 删除当前行被选中的Local Hotkeys
         */
        public void delCurRowAndSelectLocalFirst(ListRowForLocal row)
        {
            // A null row means the current selection is deleted; if both are null, nothing
            // happens.
            if (null != listRows && listRows.ContainsKey(KEY_TYPE_LOCAL) && listRows[KEY_TYPE_LOCAL].Count > 0)
            {
                List<UserControl> listValueOfLocal = listRows[KEY_TYPE_LOCAL];
                UserControl curRow = getCurSelRow();
                if (null == row && null == curRow)
                {
                    return;
                }
                if (null != row)
                {
                    curRow = row;
                }
                DragWnd.localKeysGrid.Children.Remove(curRow);
                // The index is read while the row is still in listValueOfLocal.
                int nRowIndex = listValueOfLocal.IndexOf(curRow);
                if (LocalScripts.Count > 0 && nRowIndex >= 0
                        && !((curRow is ListRowForLocal) && (curRow as ListRowForLocal).IsNewScript))
                {
                    // The index must be read from listValueOfLocal before the row is removed from
                    // it on the next line; swapping the two lines would remove the wrong script
                    // entry. The row list is the reverse of LocalScripts, with new rows absent
                    // from LocalScripts, so saved rows after this one give its script index.
                    int nScriptIndex = 0;
                    // For example, LocalScripts [A, B, C] gives rows [N, C, B, A] with new row N
                    // in front; deleting B (row index 2) counts only A after it, so nScriptIndex
                    // is 1 and B is removed.
                    for (int i = nRowIndex + 1; i < listValueOfLocal.Count; i++)
                    {
                        if (!((listValueOfLocal[i] is ListRowForLocal) && (listValueOfLocal[i] as ListRowForLocal).IsNewScript))
                        {
                            nScriptIndex++;
                        }
                    }
                    // This bound check keeps RemoveAt within range when the row count and
                    // LocalScripts differ.
                    if (nScriptIndex < LocalScripts.Count)
                    {
                        LocalScripts.RemoveAt(nScriptIndex);
                    }
                }
                listValueOfLocal.Remove(curRow);
                // List.Remove drops only the first matching title, so one title of a duplicate
                // pair is kept.
                if (getNameList().ContainsKey(KEY_TYPE_LOCAL))
                {
                    if (curRow is ListRowForOfficial)
                    {
                        getNameList()[KEY_TYPE_LOCAL].Remove((curRow as ListRowForOfficial).Title);
                    }
                    else if (curRow is ListRowForLocal)
                    {
                        getNameList()[KEY_TYPE_LOCAL].Remove((curRow as ListRowForLocal).Title);
                    }
                }
                // The selection is cleared before the file delete and the reselect that follow.
                setCurSelRow(null);
                //删除文件
                if (null != DragWnd)
                {
                    DragWnd.SavedFileObject.deleteCurFile("");
                }
                // Only when isVipOne is true is the first remaining local row selected; otherwise
                // the empty tip is shown even if rows remain.
                if (true == DragWnd.getMainForm().getWebUserHandler().isVipOne())
                {
                    doSelectFirstLocal(true);
                }
                else
                {
                    showEmptyTipForLocal();
                }
                reloadShowPanelSize();
            }
            else
            {
                // Reached when there are no local rows at all; only the empty tip and editor reset
                // run.
                showEmptyTipForLocal();
            }
        }
        // 删除当前行高亮其他行 - end


        // 热键描述 - start
        public void showDescPanel(String title, String desc)
        {
            // The description panel is optional on the window, so both methods check for null
            // first.
            if (null != DragWnd.keyDescShow)
            {
                DragWnd.keyDescShow.ShowPanel(title, desc);
            }
        }

        public void hideDescPanel()
        {
            if (null != DragWnd.keyDescShow)
            {
                DragWnd.keyDescShow.HidePanel();
            }
        }
        // 热键描述 - end

        #region Get/Set Params
        public UserControl getCurSelRow()
        {
            return curSelRow;
        }

        public void setCurSelRow(UserControl curSelRow)
        {
            this.curSelRow = curSelRow;
        }

        public Dictionary<int, List<String>> getNameList()
        {
            return nameList;
        }

        public Dictionary<int, List<UserControl>> getListRows()
        {
            return listRows;
        }

        public Dictionary<String, String> getOfficialMap()
        {
            // Created lazily so callers always get a dictionary, even before the official thread
            // has loaded one.
            if (officialMap == null)
            {
                officialMap = new Dictionary<String, String>();
            }
            return officialMap;
        }

        public String getOfficialDefStr()
        {
            return officialDefStr;
        }

        public String getDefOfficialName()
        {
            return defOfficialName;
        }

        public GamehotkeySetNormalBean getDefOfficialSelectedBean()
        {
            return defOfficialSelectedBean;
        }
        #endregion

        /** 在缓存下直接加载 - start */
        public void InitOfficialDatumRowsForCache(Boolean isNeedClear, String queryStr)
        {
            // Re-renders existing row controls from listRows without any network or file access;
            // queryStr filters by title.
            DoClearOfficialGrid(isNeedClear);
            //界面渲染
            if (!StringHelper.IsNullOrEmpty(OfficialScripts) && OfficialScripts.Count > 0)
            {
                // This tests that any list type exists; the loops below then index the official
                // key directly.
                if (getListRows().Count > 0)
                {
                    if (StringHelper.IsNullOrEmpty(queryStr))
                    {
                        int rowHeight = 0;
                        // Rows are appended in listRows order, which is the reverse of the order
                        // addToPanel first added them. A WPF element can have only one logical
                        // parent, so this relies on the rows having been removed from the grid by
                        // the clear.
                        foreach (ListRowForOfficial listRow in getListRows()[KEY_TYPE_OFFICIAL])
                        {
                            DragWnd.officialKeysGrid.Children.Add(listRow);
                            rowHeight += (int)listRow.Height;
                            // Repaints after each row so rows appear one by one instead of all at
                            // once.
                            UIRepaint();
                        }
                        DragWnd.officialKeysGrid.Height = rowHeight;
                    }
                    else
                    {
                        int rowHeight = 0;
                        foreach (ListRowForOfficial listRow in getListRows()[KEY_TYPE_OFFICIAL])
                        {
                            // String.Contains is ordinal and case-sensitive, so "abc" does not
                            // match a title "ABC".
                            if (listRow.Title.Contains(queryStr))
                            {
                                DragWnd.officialKeysGrid.Children.Add(listRow);
                                rowHeight += (int)listRow.Height;
                                UIRepaint();
                            }
                        }
                        DragWnd.officialKeysGrid.Height = rowHeight;
                    }
                }
                // The loading state is hidden even when the filter matched no row, leaving the
                // grid at height 0.
                hideLoading(KEY_TYPE_OFFICIAL);
            }
            //没有查询到任何数据
            else if (StringHelper.IsNullOrEmpty(queryStr))
            {
                // Code 11 also shows the search-in-key-center link under the tip.
                doRowTipsHandler(KEY_TYPE_OFFICIAL, 11, officialNoKeysStr);
                dragWnd.officialKeysGrid.Height = (int)DragWnd.officialTip.Height;
            }
            else
            {
                // A search with no cached scripts shows no tip at all.
                hideLoading(KEY_TYPE_OFFICIAL);
            }
            // Called on every path so margins and grid heights match the new children.
            reloadShowPanelSize();
        }

        public void InitLocalDatumRowsForCache(Boolean isNeedClear, String queryStr)
        {
            // Mirrors InitOfficialDatumRowsForCache for the local list, keeping the first two grid
            // children.
            DoClearLocalGrid(isNeedClear);
            //界面渲染
            if (!StringHelper.IsNullOrEmpty(LocalScripts) && LocalScripts.Count > 0)
            {
                if (getListRows().Count > 0)
                {
                    if (StringHelper.IsNullOrEmpty(queryStr))
                    {
                        int rowHeight = 0;
                        // Both the cast to ListRowForLocal and the reversed order follow from
                        // addToListRows, as in the official version.
                        foreach (ListRowForLocal listRow in getListRows()[KEY_TYPE_LOCAL])
                        {
                            DragWnd.localKeysGrid.Children.Add(listRow);
                            rowHeight += (int)listRow.Height;
                            UIRepaint();
                        }
                        DragWnd.localKeysGrid.Height = rowHeight;
                    }
                    else
                    {
                        int rowHeight = 0;
                        foreach (ListRowForLocal listRow in getListRows()[KEY_TYPE_LOCAL])
                        {
                            if (listRow.Title.Contains(queryStr))
                            {
                                DragWnd.localKeysGrid.Children.Add(listRow);
                                rowHeight += (int)listRow.Height;
                                UIRepaint();
                            }
                        }
                        DragWnd.localKeysGrid.Height = rowHeight;
                    }
                }
                hideLoading(KEY_TYPE_LOCAL);
            }
            //没有查询到任何数据
            else if (StringHelper.IsNullOrEmpty(queryStr))
            {
                // Height adds the share grid when it is visible, as in showEmptyTipForLocal.
                doRowTipsHandler(KEY_TYPE_LOCAL, 22, localNoKeysStr);
                if (DragWnd.shareAdvGrid.Visibility == System.Windows.Visibility.Visible)
                {
                    DragWnd.localKeysGrid.Height = DragWnd.localTip.Height + DragWnd.shareAdvGrid.Height;
                }
                else
                {
                    DragWnd.localKeysGrid.Height = DragWnd.localTip.Height;
                }
            }
            else
            {
                hideLoading(KEY_TYPE_LOCAL);
            }
            reloadShowPanelSize();
        }
        /** 在缓存下直接加载 - end */

        #region 屏幕刷新 - start
        private DispatcherFrame frame;
        /// <summary>
        /// Frame and callback are created on the first repaint and reused afterwards.
        /// </summary>
        private DispatcherOperationCallback operationCallback;

        /// <summary>
        /// Runs a nested dispatcher loop that processes pending higher-priority work such as layout
        /// and rendering, then returns; it must be called on the UI thread.
        /// </summary>
        public void UIRepaint()
        {
            // No repaint is forced while the window reports a location change.
            if (DragWnd.IsLocationChange)
            {
                return;
            }
            if (null == frame)
            {
                frame = new DispatcherFrame();
            }
            if (null == operationCallback)
            {
                operationCallback = new DispatcherOperationCallback(ExitFrames);
            }
            // The callback is queued at Background priority, so everything at a higher priority
            // runs before ExitFrames stops the frame.
            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, operationCallback, frame);
            // Blocks here, pumping messages, until ExitFrames sets Continue to false.
            Dispatcher.PushFrame(frame);
        }

        /// <summary>
        /// Ends the nested loop started by UIRepaint; the null return is the value
        /// DispatcherOperationCallback requires.
        /// </summary>
        public object ExitFrames(object f)
        {
            ((DispatcherFrame)f).Continue = false;
            return null;
        }
        #endregion
    }
}
